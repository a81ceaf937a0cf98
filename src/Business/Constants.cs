/*
 * Holds the roadway viewer's fixed strings: keys for its stored state, row-name prefixes,
 * feature-kind codes, and the full type names of the components and applets its commands create or
 * open. Every member is a compile-time const, so a change takes effect only in code rebuilt
 * against it. RoadwayAppletConstants holds the one numeric setting apart from the strings.
 */
namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// The roadway viewer's names: state keys, the prefixes of its rows ("AssetType.&lt;key&gt;" …) and the applets its
	/// menu commands open.
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// The current roadway and reference point are stored under these keys; the point's value
		/// and its ID are kept under separate keys.
		/// </summary>
		public const string SESS_ROADWAY_KEY = "RoadwayKey";
		public const string SESS_REFERENCE_POINT_VALUE = "ReferencePt";
		public const string SESS_REFERENCE_POINT_ID = "ReferencePtID";

		/// <summary>
		/// Each prefix ends in a dot, so a row name is the prefix followed by the type's key: asset
		/// type key 12 gives "AssetType.12".
		/// </summary>
		public const string ASSET_TYPE = "AssetType.";
		public const string ATTRIBUTE_TYPE = "AttributeType.";
		public const string ELEMENT_TYPE = "ElementType.";
		public const string LANE_TYPE = "LaneType.";
		public const string MARKING_TYPE = "MarkingType.";
		public const string DIST_MARKER_TYPE = "DistMarkerType.";
		public const string WORK_ORDER_TYPE = "WorkOrderType.";
		/// <summary>
		/// The text is "ServInspType.", not "InspType.", so build or match these rows through the
		/// constant rather than by its name.
		/// </summary>
		public const string INSP_TYPE = "ServInspType.";
		public const string SERVICE_REQUEST_TYPE = "ServiceRequestType.";
		public const string USEPERMIT_TYPE = "UsePermitType.";
		public const string CDRBLDG_TYPE = "CDRBuildingType.";
		public const string CDRLIC_TYPE = "CDRLicenseType.";
		public const string CDRCASE_TYPE = "CDRCaseType.";
		public const string CDRPLAN_TYPE = "CDRPlanningType.";
		public const string CDRPROJECT_TYPE = "CDRProjectType.";

		/// <summary>The kinds of roadway feature a work order is created for.</summary>
		public const string ASSET_TYPE_ELEMENT = "ELEMENT";
		public const string ASSET_TYPE_LANE = "LANE";
		public const string ASSET_TYPE_MARKING = "MARKING";
		/// <summary>Inspections started from the roadway viewer are service inspections.</summary>
		public const string INITIATE_APP_SOURCE = "S";

		/// <summary>
		/// These are full type names held as plain strings, so the compiler does not check that a
		/// type of that name exists; a renamed class no longer matches its string here.
		/// </summary>
		public const string ROADWAY_BASE_MONIKER = "Welririx.AssetManagement.Roadway.Roadway";
		public const string ROADWAY_ASSET = "Welririx.AssetManagement.Roadway.RoadwayAsset";
		public const string ROADWAY_ERMDB_ASSETPATH = "Welririx.AssetManagement.Roadway.CreateAssetApplet";
		public const string ROADWAY_ERMDB_ATTRIBUTEPATH = "Welririx.AssetManagement.Roadway.CreateAttributeApplet";
		public const string ROADWAY_ERMDB_ELEMENTPATH = "Welririx.AssetManagement.Roadway.CreateElementApplet";
		public const string ROADWAY_ERMDB_LANEPATH = "Welririx.AssetManagement.Roadway.CreateLaneApplet";
		public const string ROADWAY_ERMDB_MARKINGPATH = "Welririx.AssetManagement.Roadway.CreateMarkingApplet";
		public const string ROADWAY_ERMDB_DI_ATTACHED_MARKER_PATH = "Welririx.AssetManagement.Roadway.CreateAttachedDistMarkerApplet";
		public const string DELETE_FEATURE_APPLET = "Welririx.AssetManagement.Roadway.DeleteFeatureApplet";
		public const string SESS_REF_POINT_SELECTOR_APPLET = "Welririx.AssetManagement.Roadway.RefPointSelectorApplet";

		// The other modules' applets that the viewer's work-order, service-request and CDR rows open.
		public const string CREATE_WORK_ORDER_APPLET = "Welririx.WorkManagement.CreateWorkOrderApplet";
		/// <summary>
		/// Holds the same moniker as CREATE_WORK_ORDER_APPLET, so either name opens the same
		/// applet.
		/// </summary>
		public const string APPLET_CREATE_WORK_ORDER = "Welririx.WorkManagement.CreateWorkOrderApplet";
		public const string WORK_ORDER_ERMDB_VIEWERPATH = "Welririx.WorkManagement.WorkOrderInfoViewerApplet";
		public const string APPLET_ERMDB_INSPECTION_SCHEDULE_INFO_VIEWER = "Welririx.AssetManagement.InspectionScheduleInfoViewerApplet";
		public const string APPLET_ERMDB_SCS_SRINFO_VIEWER = "Welririx.CRM.ServiceRequestInfoViewerApplet";
		public const string CDR_USE_APP_APPLET_PATH = "Welririx.CDR.Use.UseApplet";
		public const string CDR_BLDG_APP_APPLET_PATH = "Welririx.CDR.Building.BuildingApplet";
		public const string CDR_LIC_APP_APPLET_PATH = "Welririx.CDR.BusinessLicense.BusinessLicenseApplet";
		public const string CDR_CASE_APPLET_PATH = "Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet";
		public const string CDR_PLAN_APP_APPLET_PATH = "Welririx.CDR.Planning.PlanningApplet";
		public const string CDR_PROJ_APP_APPLET_PATH = "Welririx.CDR.Project.ProjectApplet";
	}

	/// <summary>
	/// FT_100 is a double, so distances compared with it keep their fractions of a foot: 99.5 ft
	/// falls below it.
	/// </summary>
	public static class RoadwayAppletConstants
	{
		/// <summary>The shortest stretch the viewer shows, in feet.</summary>
		public const double FT_100 = 100;
	}
}
