/*
 * A lane placed on a roadway, with its lane type and with start and end widths stored as separate
 * feet and meter columns that nothing here converts between. Inquire reports a lane of the same
 * type already on the same roadway and stretch, and LaneCollection loads one roadway's lanes,
 * optionally of one lane type.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public interface ILaneBase : IPlacedFeature { int RoadwayLaneKey { get; set; } ILaneType LaneDefinition { get; set; } }
	public interface ILane : ILaneBase
	{
		double StartWidthFeet { get; set; }
		double EndWidthFeet { get; set; }
		double StartWidthMeters { get; set; }
		double EndWidthMeters { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWLN")]
	public class Lane : PlacedFeature, ILane
	{
		private ILaneType definition;

		[Column("LANEKEY", Key = true)] public int RoadwayLaneKey { get; set; }
		/// <summary>
		/// Observations read a lane's code by the path "Lane" + "Definition.Code", so this property
		/// must keep the name LaneDefinition.
		/// </summary>
		[Column("LANETYPEKEY")] public ILaneType LaneDefinition { get { return Ref(ref definition); } set { definition = value; } }
		[Column("STARTWFT")] public double StartWidthFeet { get; set; }
		[Column("ENDWFT")] public double EndWidthFeet { get; set; }
		[Column("STARTWM")] public double StartWidthMeters { get; set; }
		[Column("ENDWM")] public double EndWidthMeters { get; set; }

		/// <summary>Whether a lane of the same type is already placed on the roadway over the same stretch.</summary>
		public override Result Inquire() { return PlacedAlready("Roadway", "LaneDefinition", "FeetFromEntity", "FeetToEntity"); }
	}

	public interface ILaneCollection : IPlacedFeatureCollection { int LaneDefinition { get; set; } }
	public class LaneCollection : ComponentCollection<ILane>, ILaneCollection
	{
		/// <summary>
		/// Roadway.Lanes sets this filter by name through SetProperty("Roadway"), so it must keep
		/// this name.
		/// </summary>
		[Column("COMPKEY")] public int Roadway { get; set; }
		[Column("LANETYPEKEY")] public int LaneDefinition { get; set; }
	}
}
