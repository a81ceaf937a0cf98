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
		DateTime CompletedDateTime { get; set; }
	}

	[Table("ASSETMANAGEMENT_ROADWAY.RWSERVINSP")]
	public class RoadwayServiceInspection : Component, IRoadwayServiceInspection
	{
		private IRoadway asset;

		[Column("INSPKEY", Key = true)] public int InspectionNumber { get; set; }
		[Column("COMPKEY")] public IRoadway Asset { get { return Ref(ref asset); } set { asset = value; } }
		[Column("COMPLETEDDTTM")] public DateTime CompletedDateTime { get; set; } = NullDefault.DateTimeDefault;
	}

	public interface IRoadwayServiceInspectionCollection : IComponentCollection
	{
		int Asset { get; set; }
	}

	public class RoadwayServiceInspectionCollection : ComponentCollection<IRoadwayServiceInspection>, IRoadwayServiceInspectionCollection
	{
		/// <summary>The inspections of one roadway.</summary>
		[Column("COMPKEY")] public int Asset { get; set; }
	}
}
