/*
 * Maps roadway elements to the RWELM table, each a placed feature tied to an element type. Inquire
 * looks for an element already placed with the same roadway, type, stretch in feet and
 * right-of-way position, so the metre distances are not compared. ElementCollection filters by its
 * roadway and element-type keys.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public interface IElementBase : IPlacedFeature { int ElementKey { get; set; } IElementType ElementDefinition { get; set; } }
	public interface IElement : IElementBase { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWELM")]
	public class Element : PlacedFeature, IElement
	{
		private IElementType definition;

		[Column("ELMKEY", Key = true)] public int ElementKey { get; set; }
		[Column("ELMTYPEKEY")] public IElementType ElementDefinition { get { return Ref(ref definition); } set { definition = value; } }

		/// <summary>Whether an element of the same type is already placed on the roadway over the same stretch at the same right-of-way position.</summary>
		public override Result Inquire() { return PlacedAlready("Roadway", "ElementDefinition", "FeetFromEntity", "FeetToEntity", "RightOfWayPosition"); }
	}

	public interface IElementCollection : IPlacedFeatureCollection { int ElementDefinition { get; set; } }
	public class ElementCollection : ComponentCollection<IElement>, IElementCollection
	{
		/// <summary>
		/// These use the same columns as Element's roadway and type references, but hold plain
		/// integer keys for filtering.
		/// </summary>
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("ELMTYPEKEY")] public int ElementDefinition { get; set; }
	}
}
