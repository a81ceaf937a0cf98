/*
 * A marking placed on a roadway, with its marking type. Inquire reports a marking of the same type
 * already on the same roadway and stretch, and MarkingCollection loads one roadway's markings,
 * optionally of one type.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public interface IMarkingBase : IPlacedFeature { int RoadwayMarkingKey { get; set; } IMarkingType MarkingDefinition { get; set; } }
	public interface IMarking : IMarkingBase { }

	[Table("ASSETMANAGEMENT_ROADWAY.RWMRK")]
	public class Marking : PlacedFeature, IMarking
	{
		private IMarkingType definition;

		[Column("MRKKEY", Key = true)] public int RoadwayMarkingKey { get; set; }
		/// <summary>
		/// Observations read the code by the path "Marking" + "Definition.Code", so this name must
		/// stay.
		/// </summary>
		[Column("MRKTYPEKEY")] public IMarkingType MarkingDefinition { get { return Ref(ref definition); } set { definition = value; } }

		/// <summary>Whether a marking of the same type is already placed on the roadway over the same stretch.</summary>
		public override Result Inquire() { return PlacedAlready("Roadway", "MarkingDefinition", "FeetFromEntity", "FeetToEntity"); }
	}

	public interface IMarkingCollection : IPlacedFeatureCollection { int MarkingDefinition { get; set; } }
	public class MarkingCollection : ComponentCollection<IMarking>, IMarkingCollection
	{
		/// <summary>
		/// Roadway.Markings sets this filter by name through SetProperty("Roadway").
		/// </summary>
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("MRKTYPEKEY")] public int MarkingDefinition { get; set; }
	}
}
