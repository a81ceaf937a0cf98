using System;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>A service inspection of a roadway; it is open until it has a completed date.</summary>
	public interface IRoadwayServiceInspection : IComponent
	{
		int InspectionNumber { get; set; }
		IRoadway Asset { get; set; }
		IServiceInspectionType InspectionType { get; set; }
		DateTime CompletedDateTime { get; set; }
		/// <summary>The stretch of the roadway inspected, in feet.</summary>
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWSERVINSP")]
	public class RoadwayServiceInspection : Component, IRoadwayServiceInspection
	{
		private IRoadway asset;

		[Column("INSPKEY", Key = true)] public int InspectionNumber { get; set; }
		[Column("COMPKEY")] public IRoadway Asset { get { return Ref(ref asset); } set { asset = value; } }
		[Column("INSPTYPEKEY")] public IServiceInspectionType InspectionType { get { return Ref(ref type); } set { type = value; } }
		private IServiceInspectionType type;
		[Column("COMPLETEDDTTM")] public DateTime CompletedDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("FROMFT")] public double LinearFromFeet { get; set; }
		[Column("TOFT")] public double LinearToFeet { get; set; }
	}

	public interface IRoadwayServiceInspectionCollection : IComponentCollection, System.Collections.Generic.IEnumerable<IRoadwayServiceInspection>
	{
		int Asset { get; set; }
	}

	public class RoadwayServiceInspectionCollection : ComponentCollection<IRoadwayServiceInspection>, IRoadwayServiceInspectionCollection
	{
		/// <summary>The inspections of one roadway.</summary>
		[Column("COMPKEY")] public int Asset { get; set; }
	}

	/// <summary>A condition index's value on a stretch of a roadway as one inspection rated it.</summary>
	public interface IConditionIndexHistory : IComponent
	{
		int HistoryKey { get; set; }
		IRoadwayServiceInspection Inspection { get; set; }
		IAssetInspectionIndex Index { get; set; }
		double DistanceFromFeet { get; set; }
		double DistanceToFeet { get; set; }
		double IndexValue { get; set; }
		DateTime InspectionDate { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWCONDHIST")]
	public class ConditionIndexHistory : Component, IConditionIndexHistory
	{
		private IRoadwayServiceInspection inspection;
		private IAssetInspectionIndex index;

		[Column("HISTKEY", Key = true)] public int HistoryKey { get; set; }
		[Column("INSPKEY")] public IRoadwayServiceInspection Inspection { get { return Ref(ref inspection); } set { inspection = value; } }
		[Column("INDEXKEY")] public IAssetInspectionIndex Index { get { return Ref(ref index); } set { index = value; } }
		[Column("FROMFT")] public double DistanceFromFeet { get; set; }
		[Column("TOFT")] public double DistanceToFeet { get; set; }
		[Column("INDEXVALUE")] public double IndexValue { get; set; }
		[Column("INSPDTTM")] public DateTime InspectionDate { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IConditionIndexHistoryCollection : IComponentCollection { int Inspection { get; set; } }

	public class ConditionIndexHistoryCollection : ComponentCollection<IConditionIndexHistory>, IConditionIndexHistoryCollection
	{
		[Column("INSPKEY")] public int Inspection { get; set; }
	}
}
