/*
 * Maps RWTOOLHIST rows, the log that the roadway tools write. Roadway.Log fills in the roadway,
 * the current time, the stretch in feet and a localized message, then adds the entry.
 * RoadwayToolHistoryCollection loads the entries whose COMPKEY equals its Roadway key.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>What a roadway tool did to a roadway (split, merge, reverse …), when, and on which stretch.</summary>
	public interface IRoadwayToolHistory : IComponent
	{
		int ToolHistoryKey { get; set; }
		IRoadway Roadway { get; set; }
		string Message { get; set; }
		DateTime OperationDate { get; set; }
		double DistanceFrom { get; set; }
		double DistanceTo { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWTOOLHIST")]
	public class RoadwayToolHistory : Component, IRoadwayToolHistory
	{
		private IRoadway roadway;

		[Column("TOOLHISTKEY", Key = true)] public int ToolHistoryKey { get; set; }
		[Column("COMPKEY")] public IRoadway Roadway { get { return Ref(ref roadway); } set { roadway = value; } }
		[Column("MESSAGE")] public string Message { get; set; } = "";
		[Column("OPDTTM")] public DateTime OperationDate { get; set; } = NullDefault.DateTimeDefault;
		/// <summary>
		/// For split and merge, both ends hold the same point, and AlterRoadwayStart logs the new
		/// start at both.
		/// </summary>
		[Column("FROMFT")] public double DistanceFrom { get; set; }
		[Column("TOFT")] public double DistanceTo { get; set; }
	}

	public interface IRoadwayToolHistoryCollection : IComponentCollection { int Roadway { get; set; } }

	public class RoadwayToolHistoryCollection : ComponentCollection<IRoadwayToolHistory>, IRoadwayToolHistoryCollection
	{
		[Column("COMPKEY")] public int Roadway { get; set; }
	}
}
