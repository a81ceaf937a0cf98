/*
 * Runs a modal editor where users build named groups of roadway features and then change or delete
 * them. InitView opens the page in a modal window, and InitialLoad resets the remembered group key
 * to -1. InitialLoad then fills the grid with every asset, attribute, element, lane and marking
 * type of every roadway type, and loads the group names into the dropdown. ChangeFeatureGroup
 * rebuilds the grid and stores the chosen key in the "LastSelectedGroup" state value. It also
 * selects the rows that belong to that group and gives them their saved order. ModifyGroup,
 * DeleteGroup and SaveNewGroup read that state value or the dropdown, write each record in its own
 * named transaction, and then refresh the dropdown.
 */
namespace Welririx.AssetManagement.Roadway
{
    using System;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.ServerApplication;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using System.Web;
    using Welririx.UI.Web.Applets;

    /// <summary>
    /// Roadway Data Dictionary Features Group Editor Applet.
    /// </summary>
    public class FeatureGroupEditorApplet : ChildVisualApplet
    {
        #region Properties

        /// <summary>
        /// Gets the URL path for the applet. This URL must be fully qualified with the page's path.
        /// </summary>
        protected override string PageUrl =>
            //Building the Absolute path of the aspx folder
            this.PagePath + "/FeatureGroupEditor.aspx";

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FeatureGroupEditorApplet class.
        /// </summary>
        public FeatureGroupEditorApplet()
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Called when the state of the applet is removed.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Drops the group key saved by InitialLoad, ChangeFeatureGroup, DeleteGroup and
            // SaveNewGroup, so it does not outlive the applet's other state, which the base class
            // removes next.
            this.ClearStateValue("LastSelectedGroup");

            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Initial opening
        /// </summary>
        public override Result InitView()
        {
            Result res = Result.Success;
            // The Roadway component is only used here as the source of the localized window title.
            var roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            var windowTitle = "";
            #region Locals

            // LoadLocalString fills windowTitle through the ref parameter; the initial empty
            // string is only a starting value.
            Strings.LoadLocalString(ref windowTitle, roadway,
                                    "FeatureGroupEditorApplet_GroupEditor");
            #endregion
            // Opens the page as a 650 by 486 modal window. The method returns Success whatever
            // happens to the window, because nothing from this call is added to res.
            this.OpenModalWindow(this.PageUrl, 650, 486, windowTitle);

            return res;
        }

        /// <summary>
        /// Perform initial loading and set state values.
        /// </summary>
        protected override Result InitialLoad()
        {
            // InitialLoad has no failure path of its own and always reports Success.
            Result res = Result.Success;
            var page = this.Page;

            //Default value for Last Selected Group code (-1 is none since none can be a group code)
            this.SaveStateValue("LastSelectedGroup", -1);

            // The key was reset to -1 just before this call, so ModifyGroup skips all database
            // writes until a group is chosen through ChangeFeatureGroup or created through
            // SaveNewGroup.
            LoadDropDownBox();

            return res;
        }

        /// <summary>
        /// Re-load all properties of  window.
        /// </summary>
        private void LoadDropDownBox()
        {
            // If the grid control is not found, no table is built, but the dropdown is still
            // refreshed at the end of the method.
            var fGrid = (Grid)this.FindControl(this.GetDecoratedName("FeatGrid"));
            if (fGrid != null)
            {
                // Only gcOrder gets a type. Columns added by name alone hold strings, which is why
                // the filter in ChangeFeatureGroup quotes featTypeKey.
                var featTable = new DataTable();

                featTable.Columns.Add("featTypeKey");
                featTable.Columns.Add("gcOrder", typeof(int));
                featTable.Columns.Add("featGroup");
                featTable.Columns.Add("rwTypeCode");
                featTable.Columns.Add("featCode");
                featTable.Columns.Add("featType");

                // Roadway types are loaded once. Each type then drives five category lookups, and
                // each lookup is filtered to that type's key.
                var roadTypes = (IRoadwayTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                roadTypes.Load();
                // One counter runs across all roadway types and categories. For example, if the
                // first roadway type has two assets and one attribute, their rows get 1000, 1001
                // and 1002, and the next row continues at 1003.
                var defOrder = 1000; // To ensure all records fall following order configured in the grid
                foreach (IRoadwayType roadType in roadTypes)
                {
                    // Load all Asset Types for this Road Class
                    var assetTypes = (IAssetTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
                    // The roadway filter has to be set before Load, or the collection would not be
                    // limited to this roadway type.
                    assetTypes.RoadwayType = roadType.RoadwayTypeKey;
                    assetTypes.Load();
                    foreach (IAssetType assetType in assetTypes)
                    {
                        // Asset rows get an empty featCode, and their text comes from the
                        // referenced asset type's description rather than from the asset type
                        // itself.
                        featTable.Rows.Add(assetType.AssetTypeKey, defOrder++, "Assets", roadType.RoadwayType, "", assetType.AssetTypeKey_Reference.Description);
                    }

                    // Load all Attribute Types for this Road Class
                    var attributeTypes = (IAttributeTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                    attributeTypes.RoadwayType = roadType.RoadwayTypeKey;
                    attributeTypes.Load();
                    foreach (IAttributeType attributeType in attributeTypes)
                    {
                        featTable.Rows.Add(attributeType.AttributeTypeKey, defOrder++, "Attributes", roadType.RoadwayType, attributeType.Code, attributeType.Description);
                    }

                    var elementTypes = (IElementTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
                    elementTypes.RoadwayType = roadType.RoadwayTypeKey;
                    elementTypes.Load();
                    foreach (IElementType elementType in elementTypes)
                    {
                        featTable.Rows.Add(elementType.ElementKey, defOrder++, "Elements", roadType.RoadwayType, elementType.Code, elementType.Description);
                    }

                    var laneTypes = (ILaneTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
                    laneTypes.RoadwayType = roadType.RoadwayTypeKey;
                    laneTypes.Load();
                    foreach (ILaneType laneType in laneTypes)
                    {
                        featTable.Rows.Add(laneType.LaneKey, defOrder++, "Lanes", roadType.RoadwayType, laneType.Code, laneType.Description);
                    }

                    var markingTypes = (IMarkingTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");
                    markingTypes.RoadwayType = roadType.RoadwayTypeKey;
                    markingTypes.Load();
                    foreach (IMarkingType markingType in markingTypes)
                    {
                        featTable.Rows.Add(markingType.MarkingKey, defOrder++, "Markings", roadType.RoadwayType, markingType.Code, markingType.Description);
                    }
                } // End RoadTypes Loop
                // The finished table is handed to the grid in one call, after every roadway type
                // has been processed.
                fGrid.AddData(featTable);
            }
            // Runs whether or not the grid exists, so the group list is always sent to the page.
            this.RefreshDropDownBox();
        }

        /// <summary>
        /// Reload all group codes used in the Feature Group dropdownbox.
        /// </summary>
        protected Result RefreshDropDownBox()
        {
            Result res = Result.Success;

            // The command targets the "GroupDDB" control, which ChangeFeatureGroup, ModifyGroup,
            // DeleteGroup and SaveNewGroup later read back.
            var cmd = new CmdSetDropDownBoxSelections("GroupDDB");

            var groups = (IFeatureGroupCollection)this.NewComponent("Welririx.AssetManagement.Roadway.FeatureGroupCollection");
            groups.Load();
            foreach (IFeatureGroup group in groups)
            {
                // Groups named "< Current >" are left out of the list. Every other group is listed
                // by name, with its key as a string value. ChangeFeatureGroup and DeleteGroup turn
                // that value back into a number with int.Parse.
                if (group.GroupName != "< Current >")
                    cmd.AddSelection(group.GroupName, group.GroupKey.ToString());
            }

            // The command only takes effect once it is added to the page, and the outcome of
            // adding it becomes the method's result.
            res += this.Page.AddCommand(cmd);

            return res;
        }

        #region Selected Changed Event Functions

        /// <summary>
        /// Reload the feature grid and select the features of the chosen group.
        /// </summary>
        public Result ChangeFeatureGroup()
        {
            Result result = Result.Success;

            // Reads the grid's state, which lets rows be selected on the server side, along with
            // the dropdown's current value and display text.
            GridState fGrid = (GridState)this.GetControlValueContaining("FeatGrid");
            var featureGroup = (DropDownExtendedValue)this.GetControlValueContaining("GroupDDB");
            var groupKey = 0;
            // An empty dropdown value means no group is chosen. In that case nothing is saved or
            // rebuilt, the previous key stays in state, and the method returns Success.
            if (featureGroup.Value.Length > 0)
            {
                // A value that is not an integer makes int.Parse throw, and the method stops
                // before state is touched.
                groupKey = int.Parse(featureGroup.Value);
                // The key is saved before the grid check, so ModifyGroup and DeleteGroup act on
                // this group even when the grid is absent.
                this.SaveStateValue("LastSelectedGroup", groupKey);

                if (fGrid != null)
                {
                    // The table has the same layout as in LoadDropDownBox, so the filter below and
                    // the grid columns read by ModifyGroup and SaveNewGroup find the same names.
                    var featTable = new DataTable();

                    featTable.Columns.Add("featTypeKey");
                    featTable.Columns.Add("gcOrder", typeof(int));
                    featTable.Columns.Add("featGroup");
                    featTable.Columns.Add("rwTypeCode");
                    featTable.Columns.Add("featCode");
                    featTable.Columns.Add("featType");

                    var roadTypes = (IRoadwayTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                    roadTypes.Load();
                    // The counter restarts at 1000 on every rebuild. Rows for unchanged data
                    // therefore get the same default order as in LoadDropDownBox.
                    var defOrder = 1000; // To ensure all records fall following order configured in the grid

                    foreach (IRoadwayType roadType in roadTypes)
                    {
                        // Load all Asset Types for this Road Class
                        var assetTypes = (IAssetTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
                        assetTypes.RoadwayType = roadType.RoadwayTypeKey;
                        assetTypes.Load();
                        foreach (IAssetType assetType in assetTypes)
                        {
                            featTable.Rows.Add(assetType.AssetTypeKey, defOrder++, "Assets", roadType.RoadwayType, "", assetType.AssetTypeKey_Reference.Description);
                        }

                        // Load all Attribute Types for this Road Class
                        var attributeTypes = (IAttributeTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                        attributeTypes.RoadwayType = roadType.RoadwayTypeKey;
                        attributeTypes.Load();
                        foreach (IAttributeType attributeType in attributeTypes)
                        {
                            featTable.Rows.Add(attributeType.AttributeTypeKey, defOrder++, "Attributes", roadType.RoadwayType, attributeType.Code, attributeType.Description);
                        }

                        var elementTypes = (IElementTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
                        elementTypes.RoadwayType = roadType.RoadwayTypeKey;
                        elementTypes.Load();
                        foreach (IElementType elementType in elementTypes)
                        {
                            featTable.Rows.Add(elementType.ElementKey, defOrder++, "Elements", roadType.RoadwayType, elementType.Code, elementType.Description);
                        }

                        var laneTypes = (ILaneTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
                        laneTypes.RoadwayType = roadType.RoadwayTypeKey;
                        laneTypes.Load();
                        foreach (ILaneType laneType in laneTypes)
                        {
                            featTable.Rows.Add(laneType.LaneKey, defOrder++, "Lanes", roadType.RoadwayType, laneType.Code, laneType.Description);
                        }

                        var markingTypes = (IMarkingTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");
                        markingTypes.RoadwayType = roadType.RoadwayTypeKey;
                        markingTypes.Load();
                        foreach (IMarkingType markingType in markingTypes)
                        {
                            featTable.Rows.Add(markingType.MarkingKey, defOrder++, "Markings", roadType.RoadwayType, markingType.Code, markingType.Description);
                        }
                    }
                    // Clearing before adding replaces the grid's rows instead of appending a
                    // second copy of every feature.
                    fGrid.ClearData();
                    fGrid.AddData(featTable);

                    // Loads the features already stored for the chosen group, and folds the load
                    // result into the method's result.
                    var currGroup = (IGroupFeatureCollection)this.NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                    currGroup.GroupKey = groupKey;
                    result += currGroup.Load();
                    var rowCount = currGroup.Count;
                    foreach (IGroupFeature row in currGroup)
                    {
                        var featTypeCat = "";
                        // Maps a stored feature type code to the category label used in the
                        // featGroup column. An unknown code leaves the label empty, so its filter
                        // matches no row and the feature is not selected.
                        switch (row.FeatureType)
                        {
                            case "ASSET":
                                featTypeCat = "Assets";
                                break;

                            case "ATTRIBUTE":
                                featTypeCat = "Attributes";
                                break;

                            case "ELEMENT":
                                featTypeCat = "Elements";
                                break;

                            case "LANE":
                                featTypeCat = "Lanes";
                                break;

                            case "MARKING":
                                featTypeCat = "Markings";
                                break;
                        }
                        // For example, a LANE feature with key 12 gives "featGroup = 'Lanes' AND
                        // featTypeKey = '12'". The key is quoted because featTypeKey is a string
                        // column.
                        var filter = "featGroup = '" + featTypeCat + "' AND featTypeKey = '" + row.FeatureTypeKey + "'";
                        DataRow[] rows = featTable.Select(filter);
                        // Only a single match is acted on. A feature whose type no longer exists,
                        // or whose filter matches more than one row, is skipped silently.
                        if (rows.Length == 1)
                        {
                            // Replaces the row's default order of 1000 or more with the group's
                            // stored ViewOrder, then selects the row in the grid.
                            rows[0]["gcOrder"] = row.ViewOrder;
                            fGrid.SelectRow(rows[0], true);
                        }
                    }
                } // End if fGrid != null
            }
            return result;
        }
        #endregion Selected Changed Event Functions

        #region Dropdown Toolbar Button Event Handlers

        /// <summary>
        /// Rename the last selected group and replace its features with the selected grid rows.
        /// </summary>
        public Result ModifyGroup()
        {
            Result res = Result.Success;

            // The key comes from state, not from the dropdown, because the dropdown text may
            // already hold a new name for the group. A key of -1 skips every write, but the
            // dropdown is still refreshed.
            var groupKey = (int)this.GetStateValue("LastSelectedGroup");
            if (groupKey != -1)
            {
                var featureGroup = (DropDownExtendedValue)this.GetControlValueContaining("GroupDDB");

                // Update Group name in case it changed
                var upFeatGrp = (IFeatureGroup)this.NewComponent("Welririx.AssetManagement.Roadway.FeatureGroup");
                upFeatGrp.GroupKey = groupKey;
                // The stored group is loaded first, so Update writes back all of its existing
                // fields with only the name replaced.
                upFeatGrp.LoadByKey();
                // The new name is the dropdown's display text. For example, renaming group 7 to
                // "Bridges" saves "Bridges" under key 7.
                upFeatGrp.GroupName = featureGroup.DisplayValue;
                // Begin, then Update, then either Commit or RollBack is the transaction pattern
                // every write in this applet follows, each under its own transaction name.
                res += upFeatGrp.BeginTransaction("UpdateFeatureGroup");
                if (res.IsSuccess)
                {
                    res += upFeatGrp.Update();
                    if (res.IsSuccess)
                    {
                        res += upFeatGrp.CommitTransaction("UpdateFeatureGroup");
                    }
                    else
                    {
                        res += upFeatGrp.RollBackTransaction("UpdateFeatureGroup");
                    }
                }
                else
                {
                    res += upFeatGrp.RollBackTransaction("UpdateFeatureGroup");
                }

                // Unfortunately Foreign Keys will not all ow updates so we will just delete and recreate
                var deleteGroup = (IGroupFeatureCollection)this.NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                deleteGroup.GroupKey = groupKey;
                // The old features are loaded whatever happened to the rename, but the deletion
                // loop below runs only if the rename succeeded.
                deleteGroup.Load();
                // This unbraced condition guards the whole foreach that follows. Each old feature
                // is removed in its own transaction.
                if (res.IsSuccess)
                foreach (IGroupFeature gFeat in deleteGroup)
                {
                    res += gFeat.BeginTransaction("DeleteFeatureGroup");
                    if (res.IsSuccess)
                    {
                        res += gFeat.Delete();
                        if (res.IsSuccess)
                        {
                            res += gFeat.CommitTransaction("DeleteFeatureGroup");
                        }
                        else
                        {
                            res += gFeat.RollBackTransaction("DeleteFeatureGroup");
                        }
                    }
                    else
                    {
                        res += gFeat.RollBackTransaction("DeleteFeatureGroup");
                    }
                }

                // The group's new features are exactly the rows selected in the grid when the
                // button was pressed. Rows that are not selected are not re-added.
                var fGrid = (GridState)this.GetControlValueContaining("FeatGrid");
                if (res.IsSuccess && fGrid != null)
                {
                    foreach (GridState.GridRow row in fGrid.SelectedRows)
                    {
                        //Add to database
                        var feat = (IGroupFeature)this.NewComponent("Welririx.AssetManagement.Roadway.GroupFeature");
                        // Every new feature is tied to the remembered group key through the
                        // feature's GroupKey member.
                        feat.GroupKey.GroupKey = groupKey;
                        var featTypeCat = "";
                        // This is the reverse of the mapping in ChangeFeatureGroup: a grid
                        // category label is turned back into the stored type code. An unknown
                        // label leaves FeatureType empty.
                        switch ((string)row.Cells.GetByInternalColumnID("featGroup").Value)
                        {
                            case "Assets":
                                featTypeCat = "ASSET";
                                break;

                            case "Attributes":
                                featTypeCat = "ATTRIBUTE";
                                break;

                            case "Elements":
                                featTypeCat = "ELEMENT";
                                break;

                            case "Lanes":
                                featTypeCat = "LANE";
                                break;

                            case "Markings":
                                featTypeCat = "MARKING";
                                break;
                        }
                        feat.FeatureType = featTypeCat;
                        // The grid cell value is cast straight to int, so the cell must hold a
                        // boxed int for the cast to succeed.
                        feat.FeatureTypeKey = (int)row.Cells.GetByInternalColumnID("featTypeKey").Value;
                        feat.ViewOrder = (int)row.Cells.GetByInternalColumnID("Order").Value;
                        res += feat.BeginTransaction("AddNewFeature");
                        if (res.IsSuccess)
                        {
                            // An exception from Add rolls the open transaction back before being
                            // rethrown, so no transaction is left open while the exception travels
                            // up.
                            try
                            {
                                res += feat.Add();
                                if (res.IsSuccess)
                                {
                                    res += feat.CommitTransaction("AddNewFeature");
                                }
                                else
                                {
                                    res += feat.RollBackTransaction("AddNewFeature");
                                }
                            }
                            catch
                            {
                                res += feat.RollBackTransaction("AddNewFeature");
                                throw;
                            }
                        }
                    }
                }
                // The confirmation uses the dropdown's display text, which is the group's new
                // name.
                if (res.IsSuccess)
                {
                    var windowStrings = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string windowMessage = "";
                    #region Locals
                    string[] localParams = new string[] { featureGroup.DisplayValue };

                    Strings.LoadLocalString(ref windowMessage, windowStrings, "GroupModified", localParams);
                    #endregion

                    this.OpenMessageBox(windowMessage);
                    res += this.RefreshDropDownBox();
                }
            }
            // Runs on every path, including a key of -1 and failed writes, so the dropdown always
            // lists the groups as stored.
            res += this.RefreshDropDownBox();
            return res;
        }

        /// <summary>
        /// Delete the last selected group together with its features.
        /// </summary>
        public Result DeleteGroup()
        {
            Result result = Result.Success;
            // Tracks whether the group row itself was removed. Only then are the dropdown and
            // state reset and the confirmation shown.
            bool groupDeleted = false;

            var featureGroup = (DropDownExtendedValue)this.GetControlValueContaining("GroupDDB");

            var groupKey = (int)this.GetStateValue("LastSelectedGroup");
            // Deletion needs the dropdown's value to match the remembered key. For example, with
            // key 7 in state, a dropdown value of "7" deletes the group, while "" or "9" only
            // refreshes the list.
            if (featureGroup.Value.Length > 0 && int.Parse(featureGroup.Value) == groupKey)
            {
                var testGroup = (IFeatureGroup)this.NewComponent("Welririx.AssetManagement.Roadway.FeatureGroup");
                testGroup.GroupKey = groupKey;
                result += testGroup.LoadByKey();
                // A group that can no longer be loaded is skipped, and nothing is deleted.
                if (result.IsSuccess && !(result.IsNoDataFound))
                {
                    // The group's features are removed before the group row they point to. Each
                    // feature is removed in its own transaction.
                    var grpFeatures = (IGroupFeatureCollection)this.NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                    grpFeatures.GroupKey = groupKey;
                    grpFeatures.Load();
                    foreach (IGroupFeature currFeature in grpFeatures)
                    {
                        result += currFeature.BeginTransaction("DeleteFeature");
                        if (result.IsSuccess)
                        {
                            result += currFeature.Delete();
                            if (result.IsSuccess)
                            {
                                result += currFeature.CommitTransaction("DeleteFeature");
                            }
                            else
                            {
                                result += currFeature.RollBackTransaction("DeleteFeature");
                            }
                        }
                        else
                        {
                            result += currFeature.RollBackTransaction("DeleteFeature");
                        }
                    }

                    // The group row is deleted only if every earlier step left the result
                    // successful.
                    if (result.IsSuccess)
                    {
                        result += testGroup.BeginTransaction("DeleteFeatureGroup");
                        if (result.IsSuccess)
                        {
                            result += testGroup.Delete();
                            if (result.IsSuccess)
                            {
                                result += testGroup.CommitTransaction("DeleteFeatureGroup");
                                groupDeleted = true;
                            }
                            else
                            {
                                result += testGroup.RollBackTransaction("DeleteFeatureGroup");
                            }
                        }
                        else
                        {
                            result += testGroup.RollBackTransaction("DeleteFeatureGroup");
                        }
                    }
                }
            }
            // Refreshes the list whether or not anything was deleted, so a removed group
            // disappears from the dropdown.
            result += this.RefreshDropDownBox();

            if (result.IsSuccess && groupDeleted)
            {
                // Sets the dropdown to value "-1" with empty text and the state key back to -1.
                // ModifyGroup then no longer acts on the deleted key.
                var featureGroupG = new DropDownExtendedValue("-1", "");
                this.SetControlValue("GroupDDB", featureGroupG);
                this.SaveStateValue("LastSelectedGroup", -1);

                var windowStrings = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                string windowMessage = "";
                #region Locals

                // featureGroup still holds the value read before the reset, so the message names
                // the group that was just deleted.
                string[] localParams = new string[] { featureGroup.DisplayValue };

                Strings.LoadLocalString(ref windowMessage, windowStrings, "GroupDeleted", localParams);
                #endregion

                this.OpenMessageBox(windowMessage);
            }

            return result;
        }

        /// <summary>
        /// Add a new group with the selected grid rows as its features, unless the name is already taken.
        /// </summary>
        public Result SaveNewGroup(string groupType)
        {
            Result res = Result.Success;
            // Only "Global" makes a shared group. Any other value, including a different letter
            // case, gives the group to the current user through UserKey.
            bool groupGlobal = groupType == "Global";
            // Get the name of the group from the DropDownBox
            var featureGroup = (DropDownExtendedValue)this.GetControlValueContaining("GroupDDB");

            var feat = (IFeatureGroup)this.NewComponent("Welririx.AssetManagement.Roadway.FeatureGroup");
            if (!groupGlobal)
            {
                feat.UserKey = this.CurrentUser.UserKey;
            }
            feat.GroupName = featureGroup.DisplayValue;

            IFeatureGroup testGroup = (IFeatureGroup)this.NewComponent("Welririx.AssetManagement.Roadway.FeatureGroup");
            testGroup.GroupName = featureGroup.DisplayValue;
            // Checks whether a group with this name already exists. res is assigned here rather
            // than added to, so this lookup's result starts the method's result.
            res = testGroup.LoadByID();
            // A name that is already taken sets a validation message on the dropdown and writes
            // nothing. res is still successful in that case, so the caller sees Success.
            if (res.IsSuccess && !(res.IsNoDataFound))
            {
                string localMessage = "DuplicateGroupName";
                // The message key "DuplicateGroupName" is passed as both the lookup key and the
                // ref target, which receives the localized text.
                this.LoadLocalString(ref localMessage, localMessage);
                this.SetValidationMessage("GroupDDB", localMessage);
            }
            else
            {
                // The group is added before its features, because each feature takes its group key
                // from feat after Add has run.
                res += feat.BeginTransaction("AddFeatureGroup");
                if (res.IsSuccess)
                {
                    res += feat.Add();
                    if (res.IsSuccess)
                    {
                        res += feat.CommitTransaction("AddFeatureGroup");
                    }
                    else
                    {
                        var windowStrings = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                        string windowMessage = "";
                        #region Locals
                        // The group type is lower-cased for the message, so "Global" appears as
                        // "global".
                        string[] localParams = new string[] { groupType.ToLower() };

                        Strings.LoadLocalString(ref windowMessage, windowStrings, "NamingConflict", localParams);
                        #endregion

                        this.OpenMessageBox(windowMessage);
                        // The conflict message is shown before the rollback runs.
                        res += feat.RollBackTransaction("AddFeatureGroup");
                    }
                }
                else
                {
                    res += feat.RollBackTransaction("AddFeatureGroup");
                }

                var fGrid = (GridState)this.GetControlValueContaining("FeatGrid");
                // Features are added only if the group was added successfully, so a failed group
                // add leaves no features without a group.
                if (res.IsSuccess && fGrid != null)
                {
                    foreach (GridState.GridRow row in fGrid.SelectedRows)
                    {
                        //Add to database
                        var currFeat = (IGroupFeature)this.NewComponent("Welririx.AssetManagement.Roadway.GroupFeature");
                        // Uses the key held by feat after Add, which ties the new features to the
                        // group just created.
                        currFeat.GroupKey.GroupKey = feat.GroupKey;
                        var featTypeCat = "";
                        switch ((string)row.Cells.GetByInternalColumnID("featGroup").Value)
                        {
                            case "Assets":
                                featTypeCat = "ASSET";
                                break;

                            case "Attributes":
                                featTypeCat = "ATTRIBUTE";
                                break;

                            case "Elements":
                                featTypeCat = "ELEMENT";
                                break;

                            case "Lanes":
                                featTypeCat = "LANE";
                                break;

                            case "Markings":
                                featTypeCat = "MARKING";
                                break;
                        }
                        currFeat.FeatureType = featTypeCat;
                        currFeat.FeatureTypeKey = (int)row.Cells.GetByInternalColumnID("featTypeKey").Value;
                        currFeat.ViewOrder = (int)row.Cells.GetByInternalColumnID("Order").Value;
                        // Each feature gets its own "AddFeature" transaction, so earlier features
                        // stay committed if a later one fails.
                        res += currFeat.BeginTransaction("AddFeature");
                        if (res.IsSuccess)
                        {
                            res += currFeat.Add();
                            if (res.IsSuccess)
                            {
                                res += currFeat.CommitTransaction("AddFeature");
                            }
                            else
                            {
                                res += currFeat.RollBackTransaction("AddFeature");
                            }
                        }
                        else
                        {
                            res += currFeat.RollBackTransaction("AddFeature");
                        }
                    }
                }
                if (res.IsSuccess)
                {
                    var windowStrings = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string windowMessage = "";
                    #region Locals
                    string[] localParams = new string[] { featureGroup.DisplayValue };

                    Strings.LoadLocalString(ref windowMessage, windowStrings, "GroupAdded", localParams);
                    #endregion

                    this.OpenMessageBox(windowMessage);
                    // Stores the new group's key, so ModifyGroup and DeleteGroup act on the new
                    // group without it being picked again from the dropdown.
                    this.SaveStateValue("LastSelectedGroup", feat.GroupKey);
                    // Refreshes the dropdown so the new group's name appears among the selections.
                    res += this.RefreshDropDownBox();
                }
            }
            return res;
        }

        #endregion Dropdown Toolbar Button Event Handlers

        #endregion Methods
    }
}
