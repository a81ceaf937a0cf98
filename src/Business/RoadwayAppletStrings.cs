namespace Welririx.AssetManagement.Roadway
{
	/// <summary>Names the module's applets share: component monikers and the units configuration's keys.</summary>
	public static class RoadwayAppletStrings
	{
		public const string BO_ROADWAY = "Welririx.AssetManagement.Roadway.Roadway";
		public const string BO_DISTANCE_MARKER = "Welririx.AssetManagement.Roadway.DistanceMarker";
		public const string BO_DISTANCE_MARKER_COLLECTION = "Welririx.AssetManagement.Roadway.DistanceMarkerCollection";
		/// <summary>The kind of unit the roadway's units of measure are (AssetUnitsOfMeasure.GetConfigUOM).</summary>
		public const string UNIT_UOM = "LENGTH";
		/// <summary>The attribute of a UOM node of AssetManagement.config that names the unit.</summary>
		public const string SEARCH_NAME = "name";
	}

	/// <summary>What the detail page dialog did, as the second value it closes with (DetailPageApplet: 1 created, 3 selected, 4 cleared).</summary>
	public static class Enumerators
	{
		public enum eDetailPageUpdateActions { Add = 1, Edit = 3, Delete = 4 }
	}

	/// <summary>The same codes as seen by the marking type dialog: a page set (1, 3) or cleared (4).</summary>
	public enum PageResultState { AGENCY_EXTENSION = 1, BUILTIN = 3, CREATENEW = 4 }
}
