using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// The feature grid of the viewer preferences: ViewerPrefsApplet.cs calls LoadFeatureGrid (when the tab loads and
    /// when another group is chosen) but holds no body for it; this part of the class is that body.
    /// </summary>
    public partial class ViewerPrefsApplet
    {
        /// <summary>
        /// Fills the feature grid (the grid's state, or the grid's own): first the features of the group, in their view
        /// order and checked (through AddGroupFeature, which leaves out types the roadway's type no longer has), then
        /// every other feature type the roadway's type can show, numbered on after them (NextAvailNumber) and unchecked.
        /// Without a group (-1) the viewer shows every feature, so every row starts checked. Each row is key, order,
        /// group label, code, description and a unique id (the grid's key), as AddGroupFeature writes them.
        /// </summary>
        private Result LoadFeatureGrid(Grid grid, GridState state, int prefsGroup)
        {
            if (state == null && grid != null)
                state = grid.State;
            if (state == null)
                return Result.Success;

            DataTable dt = new DataTable();
            dt.Columns.Add("featTypeKey", typeof(int));
            dt.Columns.Add("gcOrder", typeof(int));
            dt.Columns.Add("featGroup", typeof(string));
            dt.Columns.Add("featCode", typeof(string));
            dt.Columns.Add("featType", typeof(string));
            DataColumn colID = dt.Columns.Add("featID", typeof(string));

            ArrayList alAssetTypes = new ArrayList(), alAttributeTypes = new ArrayList(), alElementTypes = new ArrayList(),
                alLaneTypes = new ArrayList(), alMarkingTypes = new ArrayList(), alDistanceMarkerTypes = new ArrayList(),
                alRWInfo = new ArrayList(), alWorkOrders = new ArrayList(), alInspections = new ArrayList(),
                alUsePermits = new ArrayList(), alServiceRequests = new ArrayList(), alCDRBuilding = new ArrayList(),
                alCDRLicense = new ArrayList(), alCDRCase = new ArrayList(), alCDRPlanning = new ArrayList(), alCDRProject = new ArrayList();

            // the group's features, one row per view order
            ArrayList alOrders = new ArrayList();
            if (prefsGroup > 0)
            {
                IGroupFeatureCollection grpFeats = (IGroupFeatureCollection)NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                grpFeats.GroupKey = prefsGroup;
                grpFeats.Load();
                foreach (IGroupFeature grpFeat in grpFeats)
                    if (!alOrders.Contains(grpFeat.ViewOrder))
                        alOrders.Add(grpFeat.ViewOrder);
                alOrders.Sort();
                foreach (int iViewOrder in alOrders)
                    AddGroupFeature(prefsGroup, iViewOrder, ref dt, ref alAssetTypes, ref alAttributeTypes, ref alElementTypes, ref alLaneTypes,
                        ref alMarkingTypes, ref alDistanceMarkerTypes, ref alRWInfo, ref alWorkOrders, ref alInspections, ref alUsePermits,
                        ref alServiceRequests, ref alCDRBuilding, ref alCDRLicense, ref alCDRCase, ref alCDRPlanning, ref alCDRProject);
            }

            int groupRows = dt.Rows.Count;

            // the other feature types of the roadway's type
            IRoadway rw = (IRoadway)CompList.GetByID("Roadway");
            int rwType = rw.RoadwayDefinition.RoadwayTypeKey;
            int next = 1;

            IAssetTypeCollection assetTypes = (IAssetTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
            assetTypes.RoadwayType = rwType;
            assetTypes.Load();
            foreach (IAssetType t in assetTypes)
                AddOtherFeature(dt, alOrders, ref next, alAssetTypes, t.AssetTypeKey, "Assets", "", t.AssetTypeKey_Reference.Description, "Assets");

            IAttributeTypeCollection attributeTypes = (IAttributeTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
            attributeTypes.RoadwayType = rwType;
            attributeTypes.Load();
            foreach (IAttributeType t in attributeTypes)
                AddOtherFeature(dt, alOrders, ref next, alAttributeTypes, t.AttributeTypeKey, "Attributes", t.Code, t.Description, "Attributes");

            IElementTypeCollection elementTypes = (IElementTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
            elementTypes.RoadwayType = rwType;
            elementTypes.Load();
            foreach (IElementType t in elementTypes)
                AddOtherFeature(dt, alOrders, ref next, alElementTypes, t.ElementKey, "Elements", t.Code, t.Description, "Elements");

            ILaneTypeCollection laneTypes = (ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
            laneTypes.RoadwayType = rwType;
            laneTypes.Load();
            foreach (ILaneType t in laneTypes)
                AddOtherFeature(dt, alOrders, ref next, alLaneTypes, t.LaneKey, "Lanes", t.Code, t.Description, "Lanes");

            IMarkingTypeCollection markingTypes = (IMarkingTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");
            markingTypes.RoadwayType = rwType;
            markingTypes.Load();
            foreach (IMarkingType t in markingTypes)
                AddOtherFeature(dt, alOrders, ref next, alMarkingTypes, t.MarkingKey, "Markings", t.Code, t.Description, "Markings");

            IDistanceMarkerTypeCollection dmTypes = (IDistanceMarkerTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
            dmTypes.Load();
            foreach (IDistanceMarkerType t in dmTypes)
                AddOtherFeature(dt, alOrders, ref next, alDistanceMarkerTypes, t.DistMarkTypeKey, "Distance Markers", t.Code, t.Description, "DistanceMarkers");

            // roadway information: description, type and tool history (the keys the viewer knows)
            string[][] rwInfo = { new[] { "Description", "FeatureCode_Description", "RoadwayDescription" },
                new[] { "Type", "FeatureCode_Type", "RoadwayType" }, new[] { "Tool History", "FeatureCode_ToolHistory", "RoadwayToolHistory" } };
            for (int i = 0; i < rwInfo.Length; i++)
            {
                string code = rwInfo[i][0], desc = rwInfo[i][2];
                LoadLocalString(ref code, rwInfo[i][1]);
                LoadLocalString(ref desc, rwInfo[i][2]);
                AddOtherFeature(dt, alOrders, ref next, alRWInfo, 1001 + i, "Roadway Information", code, desc, "RWInfo");
            }

            // rows of other records: inspections always, the others under their licences
            AddOtherFeature(dt, alOrders, ref next, alInspections, 1, "Inspections", "", "", "Inspections");
            if (CurrentUser.HasLicense("Work Management"))
                AddOtherFeature(dt, alOrders, ref next, alWorkOrders, 1, "Work Orders", "", "", "WorkOrders");
            if (CurrentUser.HasLicense("Customer Service"))
                AddOtherFeature(dt, alOrders, ref next, alServiceRequests, 1, "Service Requests", "", "", "ServiceRequest");
            if (CurrentUser.HasLicense("CDR Use"))
                AddOtherFeature(dt, alOrders, ref next, alUsePermits, 1, ServerApplication.Strings.LoadLocalString("CDRUse_FeatureTitle", rw), "", "", "UsePermits");
            if (CurrentUser.HasLicense("CDR Building Permits"))
                AddOtherFeature(dt, alOrders, ref next, alCDRBuilding, 1, ServerApplication.Strings.LoadLocalString("CDRBuilding_FeatureTitle", rw), "", "", "CDRBuilding");
            if (CurrentUser.HasLicense("CDR Licensing"))
                AddOtherFeature(dt, alOrders, ref next, alCDRLicense, 1, ServerApplication.Strings.LoadLocalString("CDRLicense_FeatureTitle", rw), "", "", "CDRLicense");
            if (CurrentUser.HasLicense("CDR Code Enforcement"))
                AddOtherFeature(dt, alOrders, ref next, alCDRCase, 1, ServerApplication.Strings.LoadLocalString("CDRCase_FeatureTitle", rw), "", "", "CDRCase");
            if (CurrentUser.HasLicense("CDR Planning"))
                AddOtherFeature(dt, alOrders, ref next, alCDRPlanning, 1, ServerApplication.Strings.LoadLocalString("CDRPlanning_FeatureTitle", rw), "", "", "CDRPlanning");
            if (CurrentUser.HasLicense("CDR Project"))
                AddOtherFeature(dt, alOrders, ref next, alCDRProject, 1, ServerApplication.Strings.LoadLocalString("CDRProject_FeatureTitle", rw), "", "", "CDRProject");

            // the group's rows come first and are checked; without a group, all are
            ArrayList matchedRows = new ArrayList();
            for (int i = 0; i < dt.Rows.Count; i++)
                if (prefsGroup <= 0 || i < groupRows)
                    matchedRows.Add(dt.Rows[i][colID]);

            return ReorderGrid(dt, matchedRows, state, colID);
        }

        /// <summary>A feature type that the group does not hold: a row with the next free view order.</summary>
        private void AddOtherFeature(DataTable dt, ArrayList alOrders, ref int next, ArrayList alInGroup, int key, string group, string code, string description, string idPrefix)
        {
            if (alInGroup.Contains(key))
                return;
            next = NextAvailNumber(alOrders, next);
            alOrders.Add(next);
            dt.Rows.Add(new object[] { key, next, group, code, description, idPrefix + key });
        }
    }
}
