// Stand-in for the host platform (Welririx.AssetManagement): the host's asset inspections and inspection schedules
// (ASSETMANAGEMENT.ASSETINSPECTION, ASSETMANAGEMENT.INSPSCHED), the maintenance schedules of the work-management
// module (declarations only: they stand behind its licence), and where an asset type's inspections live.
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.WorkManagement;

namespace Welririx.AssetManagement
{
	/// <summary>An inspection of a host asset: its source (S service …), asset type and inspection type code.</summary>
	public interface IAssetInspection : IComponent
	{
		int InspectionNumber { get; set; }
		IAsset Asset { get; set; }
		IAssetTypeBase AssetType { get; set; }
		string InspectionType { get; set; }
		DateTime ScheduledDateTime { get; set; }
		DateTime CompletedDateTime { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
	}

	[Table("ASSETMANAGEMENT.ASSETINSPECTION")]
	public class AssetInspection : Component, IAssetInspection
	{
		private IAsset asset;
		private IAssetTypeBase assetType;

		[Column("INSPKEY", Key = true)] public int InspectionNumber { get; set; }
		[Column("COMPKEY")] public IAsset Asset { get { return Ref(ref asset); } set { asset = value; } }
		[Column("COMPTYPE")] public IAssetTypeBase AssetType { get { return Ref(ref assetType); } set { assetType = value; } }
		[Column("SRC")] public string Source { get; set; } = "S";
		[Column("INSPTYPE")] public string InspectionType { get; set; } = "";
		/// <summary>The key of the module's own record of the inspection (service inspections: the inspection number).</summary>
		[Column("COMMONKEY")] public int CommonKey { get; set; }
		[Column("SCHEDDTTM")] public DateTime ScheduledDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("COMPLETEDDTTM")] public DateTime CompletedDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("FROMFT")] public double LinearFromFeet { get; set; }
		[Column("TOFT")] public double LinearToFeet { get; set; }
	}

	public interface IAssetInspectionCollection : IComponentCollection { }
	public class AssetInspectionCollection : ComponentCollection<IAssetInspection>, IAssetInspectionCollection { }

	/// <summary>An inspection scheduled for a host asset.</summary>
	public interface IInspectionSchedule : IComponent
	{
		int InspectionScheduleKey { get; set; }
		IAsset Asset { get; set; }
		string InspectionTypeCode { get; set; }
		DateTime ScheduledDateTime { get; set; }
		double LinearFromFeet { get; set; }
		double LinearToFeet { get; set; }
	}

	[Table("ASSETMANAGEMENT.INSPSCHED")]
	public class InspectionSchedule : Component, IInspectionSchedule
	{
		private IAsset asset;

		[Column("INSPSCHEDKEY", Key = true)] public int InspectionScheduleKey { get; set; }
		[Column("COMPKEY")] public IAsset Asset { get { return Ref(ref asset); } set { asset = value; } }
		[Column("INSPSOURCE")] public string Source { get; set; } = "S";
		[Column("INSPTYPECODE")] public string InspectionTypeCode { get; set; } = "";
		[Column("SCHEDDTTM")] public DateTime ScheduledDateTime { get; set; } = NullDefault.DateTimeDefault;
		[Column("FROMFT")] public double LinearFromFeet { get; set; }
		[Column("TOFT")] public double LinearToFeet { get; set; }
	}

	public interface IInspectionScheduleCollection : IComponentCollection { }
	public class InspectionScheduleCollection : ComponentCollection<IInspectionSchedule>, IInspectionScheduleCollection { }

	/// <summary>A condition index of an asset type's inspections (a rating from LowRange to HighRange).</summary>
	public interface IAssetInspectionIndex : IComponent
	{
		int InspectionIndexKey { get; set; }
		string InspectionIndex { get; set; }
		double LowRange { get; set; }
		double HighRange { get; set; }
		bool ShowLifeHistory { get; set; }
		/// <summary>The order the indexes are calculated and listed in.</summary>
		int CalculationOrder { get; set; }
		/// <summary>Whether an inspection shows its ratings of the index.</summary>
		bool ShowInspection { get; set; }
	}

	[Table("ASSETMANAGEMENT.INSPINDEX")]
	public class AssetInspectionIndex : Component, IAssetInspectionIndex
	{
		[Column("INDEXKEY", Key = true)] public int InspectionIndexKey { get; set; }
		[Column("COMPTYPE")] public int AssetType { get; set; }
		[Column("INSPINDEX")] public string InspectionIndex { get; set; } = "";
		[Column("LOWRANGE")] public double LowRange { get; set; }
		[Column("HIGHRANGE")] public double HighRange { get; set; }
		[Column("LIFEHIST")] public bool ShowLifeHistory { get; set; }
		[Column("CALCORDER")] public int CalculationOrder { get; set; }
		[Column("SHOWINSP")] public bool ShowInspection { get; set; } = true;
	}

	public interface IAssetInspectionIndexCollection : IComponentCollection { int AssetType { get; set; } }

	public class AssetInspectionIndexCollection : ComponentCollection<IAssetInspectionIndex>, IAssetInspectionIndexCollection
	{
		[Column("COMPTYPE")] public int AssetType { get; set; }
	}

	/// <summary>Declaration: a maintenance schedule of the work-management module.</summary>
	public interface IUnitMaintenanceSchedule : IComponent
	{
		int UnitScheduleKey { get; }
		IAsset Asset { get; }
		IActivityDefinition Activity { get; }
		DateTime ScheduledDateTime { get; }
		double LinearFromFeet { get; }
		double LinearToFeet { get; }
	}

	public interface IUnitMaintenanceScheduleCollection : IComponentCollection { }

	/// <summary>Where the host keeps an asset type's inspections: roadways (100) have the Roadway module's.</summary>
	public static class BaseClassUtil
	{
		private static bool Roadway(int assetType) { return assetType == 100; }

		public static string GetAssetCreateInspectionAppletMoniker(int assetType, string source)
		{
			return Roadway(assetType) ? "Welririx.AssetManagement.Roadway.RWCreateServiceInspApplet" : "Welririx.AssetManagement.AssetCreateServiceInspApplet";
		}

		public static string GetAssetInspectionAppletMoniker(int assetType, string source)
		{
			return Roadway(assetType) ? "Welririx.AssetManagement.Roadway.RWUpdateServiceInspApplet" : "Welririx.AssetManagement.AssetUpdateServiceInspApplet";
		}

		public static string GetAssetInspectionTableMoniker(int assetType, string source)
		{
			return Roadway(assetType) ? "Welririx.AssetManagement.Roadway.RoadwayServiceInspection" : "Welririx.AssetManagement.AssetInspection";
		}

		public static string GetAssetInspectionTypeTableMoniker(int assetType, string source)
		{
			return Roadway(assetType) ? "Welririx.AssetManagement.Roadway.ServiceInspectionType" : "Welririx.AssetManagement.AssetInspectionType";
		}
	}

	/// <summary>Monikers of the host's applets.</summary>
	public static class ModuleConstants
	{
		public const string APPLET_SCHEDULED_MAINT_INFO_VIEWER = "Welririx.WorkManagement.ScheduledMaintenanceInfoViewerApplet";
	}
}
