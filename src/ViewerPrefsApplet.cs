/*
 * Runs a modal roadway-viewer preferences dialog. InitView stores the roadway key, the from/to
 * range in feet, the ROWP, the preference group and a fixed-order list of 19 dates in applet
 * state, then opens the page. InitialLoad fills the dropdowns, edit boxes, checkboxes and type
 * grids from that state and from the user's Roadway preferences, loading each module tab only when
 * the user holds its license. Checkbox rules swap each type-grid slot between a real grid and an
 * empty placeholder. SavePrefsRule validates the rulers and zoom, rebuilds the user's "< Current
 * >" feature group, writes every preference, hands the dates back to the parent and closes the
 * modal with the roadway key, feet range and view date.
 */
using Welririx.AssetManagement;
using Welririx.CDR.BusinessLicense;
using Welririx.CDR.Building;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.Planning;
using Welririx.CDR.Project;
using Welririx.CDR.Use;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.CRM;
using Welririx.WorkManagement;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Xml;
using System.Web.UI.WebControls;

namespace Welririx.AssetManagement.Roadway
{
    public partial class ViewerPrefsApplet : ChildVisualApplet
    {
        /// <summary>
        /// Relative path appended to ServerApplication.Path in InitialLoad; the XML loaded from it
        /// lists the unit names offered in the four unit dropdowns.
        /// </summary>
        protected const string CONFIGFILENAME = (@"/AssetManagement.config");

        /// <summary>
        /// Component-list ID for the ROWP component. SetDefaultValues registers it under this ID,
        /// and InitialLoad, AfterROWPSelect and SavePrefsRule all fetch it by the same ID, so the
        /// registration and every lookup must use this value.
        /// </summary>
        protected const string bo_ROWP = "ROWP";

        private bool _showAllRows = false;

        #region Applet Code

        /// <summary>
        /// Page opened as the modal window by InitView, relative to the applet's PagePath.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/ViewerPrefs.aspx";
            }
        }

        public ViewerPrefsApplet() : base()
        { }

        /// <summary>
        /// Clears each state key that this applet saves, including the grid-slot names saved by the
        /// LoadAndRestore methods and the unit multipliers saved by InitialLoad, before handing
        /// over to the base class. Any new state key added elsewhere in the class needs a matching
        /// ClearStateValue call here, or it survives into the next use of the applet.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            ClearStateValue("rwKey");
            ClearStateValue("ftFrom");
            ClearStateValue("ftTo");
            ClearStateValue("rowp");
            ClearStateValue("prefsGroup");
            ClearStateValue("woStart");
            ClearStateValue("woEnd");
            ClearStateValue("InspStart");
            ClearStateValue("InspEnd");
            ClearStateValue("CurrentFromUnitOfMeasure");
            ClearStateValue("CurrentToUnitOfMeasure");
            ClearStateValue("ViewDate");
            ClearStateValue("SRStart");
            ClearStateValue("SREnd");
            ClearStateValue("UsePermitStartDate");
            ClearStateValue("UsePermitEndDate");
            ClearStateValue("UCCActivityTypeGridName");
            ClearStateValue("UCCInspectionTypeGridName");
            ClearStateValue("UCCRequestTypeGridName");
            ClearStateValue("UCCPermitTypeGridName");
            ClearStateValue("CDRBuildingStartDate");
            ClearStateValue("CDRBuildingEndDate");
            ClearStateValue("CDRLicenseStartDate");
            ClearStateValue("CDRLicenseEndDate");
            ClearStateValue("CDRCaseStartDate");
            ClearStateValue("CDRCaseEndDate");
            ClearStateValue("CDRPlanningStartDate");
            ClearStateValue("CDRPlanningEndDate");
            ClearStateValue("CDRProjectStartDate");
            ClearStateValue("CDRProjectEndDate");
            ClearStateValue("UCCBuildingTypeGridName");
            ClearStateValue("UCCLicenseTypeGridName");
            ClearStateValue("UCCCaseTypeGridName");
            ClearStateValue("UCCPlanningTypeGridName");
            ClearStateValue("UCCProjectTypeGridName");

            // Base cleanup runs after the applet's own keys are cleared.
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Entry point used by the caller to open the dialog. DateRanges must hold at least 19
        /// entries in a fixed order; a shorter list throws on the index access below. Indexes 9 to
        /// 18 continue the comment's list as start/end pairs for CDR building, license, case,
        /// planning and project. SaveDateRanges builds its list in the same order, so the list
        /// handed back to the parent on save can be passed straight into this method again.
        /// </summary>
        public Result InitView(int RoadwayKey, double feetFrom, double feetTo, string ROWP, int prefsGroupKey, List<DateTime> DateRanges)
        {
            Result rslt = Result.Success;
            //DateRanges: ViewDate, WOStart, WOEnd, InspStart, InspEnd, SRStart, SREnd, UsePermitStart, UsePermitEnd

            SaveStateValue("rwKey", RoadwayKey);
            // Both ends of the range are kept in feet; InitialLoad later divides them by the
            // chosen unit's foot multiplier for display, and GetFromFeet/GetToFeet turn them back
            // into feet on save.
            SaveStateValue("ftFrom", feetFrom);
            SaveStateValue("ftTo", feetTo);
            SaveStateValue("rowp", ROWP);
            SaveStateValue("prefsGroup", prefsGroupKey);

            //save dates
            SaveStateValue("ViewDate", DateRanges[0]);
            SaveStateValue("woStart", DateRanges[1]);
            SaveStateValue("woEnd", DateRanges[2]);
            SaveStateValue("InspStart", DateRanges[3]);
            SaveStateValue("InspEnd", DateRanges[4]);
            SaveStateValue("SRStart", DateRanges[5]);
            SaveStateValue("SREnd", DateRanges[6]);
            SaveStateValue("UsePermitStartDate", DateRanges[7]);
            SaveStateValue("UsePermitEndDate", DateRanges[8]);
            SaveStateValue("CDRBuildingStartDate", DateRanges[9]);
            SaveStateValue("CDRBuildingEndDate", DateRanges[10]);
            SaveStateValue("CDRLicenseStartDate", DateRanges[11]);
            SaveStateValue("CDRLicenseEndDate", DateRanges[12]);
            SaveStateValue("CDRCaseStartDate", DateRanges[13]);
            SaveStateValue("CDRCaseEndDate", DateRanges[14]);
            SaveStateValue("CDRPlanningStartDate", DateRanges[15]);
            SaveStateValue("CDRPlanningEndDate", DateRanges[16]);
            SaveStateValue("CDRProjectStartDate", DateRanges[17]);
            SaveStateValue("CDRProjectEndDate", DateRanges[18]);

            // load roadway
            IRoadway RW = (IRoadway)CompList.GetByID("Roadway");
            // Uses the "Roadway" component that SetDefaultValues registered; loading it here lets
            // LoadInspectionsGrid read the roadway's type later without reloading it.
            RW.AssetKey = RoadwayKey;
            RW.LoadByKey();

            //fire up applet
            string title = "";
            LoadLocalString(ref title, "RoadwayViewerPref");
            // The modal is opened at 800 by 736 with a localized title; InitialLoad then fills the
            // page from the state saved above.
            OpenModalWindow(PageUrl, 800, 736, title);

            return rslt;
        }

        /// <summary>
        /// Registers the two components the rest of the class fetches by ID, but only when the base
        /// defaults succeed.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result rslt = base.SetDefaultValues();

            if (rslt.IsSuccess)
            {
                // ROWPKey 0 with AutoLoad off leaves the component empty until InitialLoad or
                // AfterROWPSelect sets a real key and calls LoadByKey; SavePrefsRule writes
                // whatever key it holds at save time.
                IRoadwayROWP rowp = (IRoadwayROWP)NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
                rowp.ROWPKey = 0; //default - all roadways
                rowp.AutoLoad = false;
                rowp.ProcessCollectionsRecursively = true;
                CompList.Add(rowp, bo_ROWP);

                // Registered empty; InitView sets its key and loads it.
                IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                CompList.Add(roadway, "Roadway");
            }

            return rslt;
        }

        /// <summary>
        /// Fills the dialog in a fixed order: units and zoom from preferences, the saved ROWP, the
        /// unit dropdowns, the from/to edit boxes converted out of feet, the view date, then the
        /// feature tab and the licensed module tabs. The unit multipliers it saves to state are
        /// needed by the conversion methods and by SavePrefsRule. The returned result carries the
        /// config-file and distance-marker load outcomes.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result rslt = Result.Success;
            ViewerPrefs vp = Page as ViewerPrefs;

            //get initial uom
            UserPreferences prefs = CurrentUser.Preferences;
            // Holds the top ruler unit written by SavePrefsRule from ddbRulerUOM. It is either a
            // linear unit name or a "DM:" value built from a distance marker type key; when no
            // preference exists, "Feet" is used.
            object objFromUOM = prefs.Get("Welririx8", "Roadway", "UnitOfMeasure");
            string strFromUOM;
            if (objFromUOM == null)
                strFromUOM = "Feet";
            else
                strFromUOM = (string)objFromUOM;
            // Stays null when the saved unit is a "DM:" value, which makes the bottom ruler unit
            // below supply the multiplier instead.
            LinearUnit fromUOM = null;

            // DM: support
            if (!strFromUOM.StartsWith("DM:"))
                fromUOM = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(strFromUOM);


            //get bottom ruler uom
            object objRuler = prefs.Get("Welririx8", "Roadway", "BottomRulerUOM");
            // Defaults to "Feet" when no bottom ruler preference exists; the value is also used as
            // the bottom ruler dropdown default.
            string strRuler = "Feet";
            if (objRuler != null)
                strRuler = (string)objRuler;
            // Example: top unit "DM:7" leaves fromUOM null, so the bottom ruler unit provides the
            // multiplier; a top unit that is a linear unit name keeps its own multiplier and the
            // bottom ruler is not consulted here.
            if (fromUOM == null) // only get bottom ruler if it's not a DM:
                fromUOM = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(strRuler);

            double feetMult;
            // When neither lookup finds a linear unit, the display falls back to feet with a
            // multiplier of 1, and the ruler default is reset to "Feet" so it matches.
            if (fromUOM != null)
            {
                feetMult = fromUOM.FootMultiplier;
            }
            else
            {
                strFromUOM = "Feet";
                feetMult = 1;
            }

            // get initial zoom pct
            object objZoom = prefs.Get("Welririx8", "Roadway", "ZoomPercent");
            // Stored as a percent; the (double) cast below expects the value as SavePrefsRule
            // writes it, a double. 100 is used when nothing is saved.
            double dZoomPct;
            if (objZoom == null)
                dZoomPct = 100;
            else
                dZoomPct = (double)objZoom;

            //get saved rowp
            object objRowpKey = prefs.Get("Welririx8", "Roadway", "ROWPKey");
            // SavePrefsRule stores the ROWP component's key here; 0 means none was saved, so
            // nothing is loaded and the ROWP box keeps its initial text.
            int intRowpKey;
            if (objRowpKey == null)
                intRowpKey = 0;
            else
                intRowpKey = (int)objRowpKey;
            if (intRowpKey != 0)
            {
                // Loading the registered component, not a new one, means a save without a new
                // selection writes this same key back.
                IRoadwayROWP selected = (IRoadwayROWP)CompList.GetByID(bo_ROWP);
                selected.ROWPKey = intRowpKey;
                selected.LoadByKey();
                vp.ROWPBox.Text = selected.ROWP;
            }

            //points to the UOM dropdowns
            DropDownBox ddbFrom = vp.fromUOMdropDown;
            DropDownBox ddbTo = vp.toUOMdropDown;
            DropDownBox ddbRuler = vp.RulerUOMdropDown;
            DropDownBox ddbBottomRuler = vp.BottomRulerUOMdropDown;
            DropDownBox ddbZoom = vp.ZoomDropDown;

            // The lists are emptied before refilling so a repeated load does not duplicate items.
            ddbFrom.Items.Clear();
            ddbTo.Items.Clear();
            ddbRuler.Items.Clear();
            ddbBottomRuler.Items.Clear();

            XmlDocument Config = null;
            // The result is accumulated into rslt; the distance-marker block below tests the same
            // rslt, so its items depend on this load outcome as well as its own.
            rslt += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref Config);

            // stuff the dropdowns with the relevant info, FeetMult is value, UOMName is text
            if (rslt.IsSuccess)
            {
                // Each UOM node's name attribute is looked up as a LENGTH unit; names with no
                // matching unit are skipped. The from/to lists carry the foot multiplier as their
                // value, while the two ruler lists carry the unit name.
                XmlNodeList nodeList = Config.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                foreach (XmlNode xNode in nodeList)
                {
                    string strUOMName = xNode.Attributes["name"].Value;
                    UnitOfMeasure lu = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", strUOMName);
                    if (lu != null)
                    {
                        // Example: a unit whose FootMultiplier is 3 goes into the from/to lists
                        // with value "3" and into the ruler lists with its configured name as
                        // value.
                        double dFootMult = ((LinearUnit)lu).FootMultiplier;
                        string strFootMult = dFootMult.ToString();
                        ddbFrom.Items.Add(new DropDownItem(lu.UnitName, strFootMult));
                        ddbTo.Items.Add(new DropDownItem(lu.UnitName, strFootMult));
                        ddbRuler.Items.Add(new DropDownItem(lu.UnitName, strUOMName));
                        ddbBottomRuler.Items.Add(new DropDownItem(lu.UnitName, strUOMName));
                    }
                }
            }

            // Distance Markers addition
            {
                // Each distance marker type is added to all four lists with value "DM:" plus its
                // key, for example "DM:7" for key 7; the ruler values are what SavePrefsRule
                // checks with StartsWith("DM:").
                IDistanceMarkerTypeCollection dmtc = (IDistanceMarkerTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
                rslt += dmtc.Load();
                if (rslt.IsSuccess)
                {
                    foreach (IDistanceMarkerType dmt in dmtc)
                    {
                        ddbFrom.Items.Add(new DropDownItem(dmt.Code, "DM:" + dmt.DistMarkTypeKey));
                        ddbTo.Items.Add(new DropDownItem(dmt.Code, "DM:" + dmt.DistMarkTypeKey));
                        ddbRuler.Items.Add(new DropDownItem(dmt.Code, "DM:" + dmt.DistMarkTypeKey));
                        ddbBottomRuler.Items.Add(new DropDownItem(dmt.Code, "DM:" + dmt.DistMarkTypeKey));
                    }
                }
            }

            // default the value of the 2 display dropdowns, home uses bottom ruler, from uses from dde
            ddbFrom.DefaultValue = feetMult.ToString();
            // The from/to defaults are matched by multiplier text, so they agree with
            // feetMult.ToString() used to fill those lists.
            ddbTo.DefaultValue = feetMult.ToString();

            // The top ruler defaults to the saved unit text, which may be a "DM:" value; the
            // bottom ruler defaults to its own saved unit.
            ddbRuler.DefaultValue = strFromUOM;
            ddbBottomRuler.DefaultValue = strRuler;

            // The zoom dropdown value is a fraction of the saved percent: 150 becomes "1.5".
            // SavePrefsRule multiplies it back by 100.
            DropDownExtendedValue zoom = new DropDownExtendedValue("", (dZoomPct / 100).ToString());
            SetControlValue("ddbZoom", zoom);

            //transform the ft values into uom values
            EditBox ebFrom = vp.fromEditBox;
            EditBox ebTo = vp.toEditBox;

            // Read from the values InitView saved, so InitView must run before InitialLoad.
            double dFrom = (double)GetStateValue("ftFrom");
            double dTo = (double)GetStateValue("ftTo");

            // Example: 600 feet with a multiplier of 3 displays as 200; with the multiplier 1 it
            // stays 600.
            double dFromDisplay = dFrom / feetMult;
            double dToDisplay = dTo / feetMult;

            ebFrom.Text = dFromDisplay.ToString();
            ebTo.Text = dToDisplay.ToString();

            // Records which multiplier the edit boxes are now expressed in; GetFromFeet and
            // GetToFeet multiply by it to recover feet, and the Convert methods update it when the
            // unit changes.
            SaveStateValue("CurrentFromUnitOfMeasure", feetMult);
            SaveStateValue("CurrentToUnitOfMeasure", feetMult);

            //get dates
            EditBox ebValueBox = this.FindControl("ebViewDate") as EditBox;
            // Without the view-date box the date is not shown; otherwise the default date value
            // from state is replaced by today's server date.
            if (ebValueBox != null)
            {
                DateTime dt = (DateTime)GetStateValue("ViewDate");

                if( dt == NullDefault.DateTimeDefault)
                    ebValueBox.Text = ServerApplication.GetDateToday().ToShortDateString();
                else
                    ebValueBox.Text = dt.ToShortDateString();
            }

            //Restore the checkboxes
            SetCheckBoxFromPreferences("ShowRoadwayMap", "cbShowRoadway");
            SetCheckBoxFromPreferences("ShowSchematic", "cbShowSchematic");

            // Fills the feature tab for the preference group passed to InitView.
            LoadAndRestoreFeatureSettings(vp.FeaturesTabPage, (int)GetStateValue("prefsGroup"));
            // The inspections tab is loaded without a license check; each other module tab is
            // loaded only when the user holds its license. Unloaded tabs leave their controls
            // absent, which SaveDateRanges and SetPreferencesFromCheckBox handle by skipping the
            // range or treating the checkbox as false.
            if (CurrentUser.HasLicense("Work Management"))
                LoadAndRestoreWorkOrderSettings(vp.WorkOrderTabPage);
            LoadAndRestoreInspectionSettings(vp.InspectionsTabPage);

            if (CurrentUser.HasLicense("Customer Service"))
                LoadAndRestoreServiceRequestSettings(vp.ServiceRequestTabPage);

            if (CurrentUser.HasLicense("CDR Use"))
                LoadAndRestoreUsePermitSettings(vp.UsePermitTabPage);

            if (CurrentUser.HasLicense("CDR Building Permits"))
                LoadAndRestoreBuildingPermitSettings(vp.CDRBuildingTabPage);

            if (CurrentUser.HasLicense("CDR Code Enforcement"))
                LoadAndRestoreCasePermitSettings(vp.CDRCaseTabPage);

            if (CurrentUser.HasLicense("CDR Licensing"))
                LoadAndRestoreLicensePermitSettings(vp.CDRLicenseTabPage);

            if (CurrentUser.HasLicense("CDR Planning"))
                LoadAndRestorePlanningPermitSettings(vp.CDRPlanningTabPage);

            if (CurrentUser.HasLicense("CDR Project"))
                LoadAndRestoreProjectPermitSettings(vp.CDRProjectTabPage);

            return rslt;
        }

        #endregion

        #region UOM Handling

        /// <summary>
        /// Called when the From unit changes. The current value is first turned into feet with the
        /// multiplier saved in state, then divided by the newly chosen multiplier. Example: 30
        /// shown with an old multiplier of 1 is 30 feet; choosing a unit with multiplier 3 shows 10
        /// and saves 3. GetFromFeet must run before the new multiplier is saved, or the old one is
        /// lost.
        /// </summary>
        public Result ConvertFromUnit()
        {
            Result rslt = Result.Success;

            //get current feet value
            double dFeet = GetFromFeet();

            //convert feet to units
            double dUnit = double.Parse((string)GetControlValue("ddbFromUOM"));
            double dResult = dFeet / dUnit;

            SetControlValue("ebRWFrom", dResult);

            //save new uom
            SaveStateValue("CurrentFromUnitOfMeasure", dUnit);

            return rslt;
        }

        /// <summary>
        /// Same conversion as ConvertFromUnit for the To box, using the To multiplier in state and
        /// the To unit dropdown.
        /// </summary>
        public Result ConvertToUnit()
        {
            Result rslt = Result.Success;

            //get current feet value
            double dFeet = GetToFeet();

            //convert feet to units
            double dUnit = double.Parse((string)GetControlValue("ddbToUOM"));
            double dResult = dFeet / dUnit;

            SetControlValue("ebRWTo", dResult);

            //save new uom
            SaveStateValue("CurrentToUnitOfMeasure", dUnit);

            return rslt;
        }

        /// <summary>
        /// Converts the From box back to feet by multiplying the shown value by the multiplier
        /// saved in state; for example 10 at multiplier 3 gives 30. Needs CurrentFromUnitOfMeasure
        /// saved by InitialLoad, and the control value must be a double for the cast.
        /// </summary>
        private double GetFromFeet()
        {
            double uom = (double)GetStateValue("CurrentFromUnitOfMeasure");
            double value = (double)GetControlValue("ebRWFrom");

            double dFeet = value * uom;

            return dFeet;
        }

        /// <summary>
        /// Counterpart of GetFromFeet for the To box and its saved multiplier.
        /// </summary>
        private double GetToFeet()
        {
            double uom = (double)GetStateValue("CurrentToUnitOfMeasure");
            double value = (double)GetControlValue("ebRWTo");

            double dFeet = value * uom;

            return dFeet;
        }

        #endregion

        #region Features

        /// <summary>
        /// Loads every feature of the given preference group and returns, through the ref argument,
        /// the one whose ViewOrder matches. If several share that order the last one in the
        /// collection wins; if none match, the ref argument keeps the value it came in with. The
        /// returned result is the collection load result.
        /// </summary>
        private Result GetFeatureType(int iPrefsGroup, int iViewOrder, ref IGroupFeature oGrpFeature)
        {
            Result rslt = Result.Success;

            IGroupFeatureCollection grpFeatureCol = (IGroupFeatureCollection)NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection"); //This is a collection and  CollectionName is in BORef!
            if (grpFeatureCol != null)
            {
                grpFeatureCol.GroupKey = iPrefsGroup;
                rslt = grpFeatureCol.Load();
                // NoDataFound is tested as well as IsSuccess, so an empty group is treated like a
                // group with no match.
                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                {
                    foreach (IGroupFeature grpFeature in grpFeatureCol)
                    {
                        if (grpFeature.ViewOrder == iViewOrder)
                        {
                            oGrpFeature = grpFeature;
                        }
                    }
                }
            }
            return rslt;
        }

        /// <summary>
        /// Returns the first number at or above iNumber that is not in the list. Example: list {3,
        /// 4, 6} and 3 gives 5. The list is checked with Contains, so the entries must be boxed
        /// ints to match.
        /// </summary>
        private int NextAvailNumber(ArrayList alOrders, int iNumber)
        {
            while (alOrders.Contains(iNumber))
            {
                iNumber = iNumber + 1;
            }
            return iNumber;
        }

        /// <summary>
        /// Appends one row to dtTable for the feature at the given view order in the given group,
        /// and adds the feature's key to the list for its type. Rows have six values: feature key,
        /// view order, group label, code, description, and an id made of a prefix plus the key,
        /// such as "Lanes4". Nothing is added when the group or order is 0, when no feature has
        /// that order, or when an asset, attribute, element, lane, marking or distance marker type
        /// fails to load.
        /// </summary>
        private void AddGroupFeature(int iPrefsGroup, int iViewOrder, ref DataTable dtTable,
            ref ArrayList alAssetTypes, ref ArrayList alAttributeTypes, ref ArrayList alElementTypes, ref ArrayList alLaneTypes,
            ref ArrayList alMarkingTypes, ref ArrayList alDistanceMarkerTypes, ref ArrayList alRWInfo, ref ArrayList alWorkOrders,
            ref ArrayList alInspections, ref ArrayList alUsePermits, ref ArrayList alServiceRequests,
            ref ArrayList alCDRBuilding, ref ArrayList alCDRLicense, ref ArrayList alCDRCase,
            ref ArrayList alCDRPlanning, ref ArrayList alCDRProject)
        {
            Result rslt = Result.Success;

            int rwKey = (int)GetStateValue("rwKey");

            // get rw so we can check layout for asset types
            IRoadway rw = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            rw.AssetKey = rwKey;
            rw.LoadByKey();

            if (iPrefsGroup != 0 && iViewOrder != 0)
            {
                IGroupFeature grpFeature = null;
                GetFeatureType(iPrefsGroup, iViewOrder, ref grpFeature);
                if (grpFeature != null)
                {
                    string FeatureTitle = "";

                    switch (grpFeature.FeatureType)
                    {
                        // Asset types are validated against the roadway's type; the code column is
                        // blank and the description comes from the type's reference.
                        case "ASSET":
                            // make sure its a valid asset type
                            IAssetType assetType = (IAssetType)NewComponent("Welririx.AssetManagement.Roadway.AssetType");
                            if (assetType != null)
                            {
                                assetType.AssetTypeKey = grpFeature.FeatureTypeKey;
                                assetType.RoadwayType = rw.RoadwayDefinition.RoadwayTypeKey;
                                rslt += assetType.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {
                                    // For asset type key 12 the id column reads "Assets12".
                                    dtTable.Rows.Add(new object[] { assetType.AssetTypeKey, iViewOrder, "Assets", "", assetType.AssetTypeKey_Reference.Description, "Assets" + assetType.AssetTypeKey});
                                    alAssetTypes.Add(assetType.AssetTypeKey);
                                }
                            }
                            break;
                        // Attribute, element, lane and marking types follow the same pattern: load
                        // by key, and add a row with code and description only when data is found.
                        case "ATTRIBUTE":
                            // make sure its a valid attribute type
                            IAttributeType attrType = (IAttributeType)NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
                            if (attrType != null)
                            {
                                attrType.AttributeTypeKey = grpFeature.FeatureTypeKey;
                                rslt += attrType.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {
                                    dtTable.Rows.Add(new object[] { attrType.AttributeTypeKey, iViewOrder, "Attributes", attrType.Code, attrType.Description, "Attributes" + attrType.AttributeTypeKey });
                                    alAttributeTypes.Add(attrType.AttributeTypeKey);
                                }
                            }
                            break;
                        case "ELEMENT":
                            // make sure its a valid element type
                            IElementType elementType = (IElementType)NewComponent("Welririx.AssetManagement.Roadway.ElementType");
                            if (elementType != null)
                            {
                                elementType.ElementKey = grpFeature.FeatureTypeKey;
                                rslt += elementType.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {
                                    dtTable.Rows.Add(new object[] { elementType.ElementKey, iViewOrder, "Elements", elementType.Code, elementType.Description, "Elements" + elementType.ElementKey });
                                    alElementTypes.Add(elementType.ElementKey);
                                }
                            }
                            break;
                        case "LANE":
                            // make sure its a valid lane type
                            ILaneType laneType = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
                            if (laneType != null)
                            {
                                laneType.LaneKey = grpFeature.FeatureTypeKey;
                                rslt += laneType.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {
                                    dtTable.Rows.Add(new object[] { laneType.LaneKey, iViewOrder, "Lanes", laneType.Code, laneType.Description, "Lanes" + laneType.LaneKey });
                                    alLaneTypes.Add(laneType.LaneKey);
                                }
                            }
                            break;
                        case "MARKING":
                            // make sure its a valid marking type
                            IMarkingType markingType = (IMarkingType)NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
                            if (markingType != null)
                            {
                                markingType.MarkingKey = grpFeature.FeatureTypeKey;
                                rslt += markingType.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {
                                    dtTable.Rows.Add(new object[] { markingType.MarkingKey, iViewOrder, "Markings", markingType.Code, markingType.Description, "Markings" + markingType.MarkingKey });
                                    alMarkingTypes.Add(markingType.MarkingKey);
                                }
                            }
                            break;
                        // The group label here is "Distance Markers" while the id prefix is
                        // "DistanceMarkers", so the two must not be used interchangeably.
                        case "DISTMARK":
                            IDistanceMarkerType dmType = (IDistanceMarkerType)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
                            if (dmType != null)
                            {
                                dmType.DistMarkTypeKey = grpFeature.FeatureTypeKey;
                                rslt += dmType.LoadByKey();
                                if (rslt.IsSuccess && !rslt.IsNoDataFound)
                                {
                                    dtTable.Rows.Add(new object[] { dmType.DistMarkTypeKey, iViewOrder, "Distance Markers", dmType.Code, dmType.Description, "DistanceMarkers" + dmType.DistMarkTypeKey });
                                    alDistanceMarkerTypes.Add(dmType.DistMarkTypeKey);
                                }
                            }
                            break;
                        // Keys 1001 to 1003 get English code and description text that is then
                        // passed to LoadLocalString by reference; any other key still gets a row,
                        // with empty code and description.
                        case "RWINFO":
                            string FeatgroupCode = "";
                            string FeatgroupDesc = "";
                            if (grpFeature.FeatureTypeKey == 1001) // LANGUAGE-DEPENDENT
                            {
                                FeatgroupCode = "Description";
                                LoadLocalString(ref FeatgroupCode, "FeatureCode_Description");
                                FeatgroupDesc = "RoadwayDescription";
                                LoadLocalString(ref FeatgroupDesc, FeatgroupDesc);
                            }
                            else if (grpFeature.FeatureTypeKey == 1002) // LANGUAGE-DEPENDENT
                            {
                                FeatgroupCode = "Type";
                                LoadLocalString(ref FeatgroupCode, "FeatureCode_Type");
                                FeatgroupDesc = "RoadwayType";
                                LoadLocalString(ref FeatgroupDesc, FeatgroupDesc);
                            }
                            else if (grpFeature.FeatureTypeKey == 1003) // LANGUAGE-DEPENDENT
                            {
                                FeatgroupCode = "Tool History";
                                LoadLocalString(ref FeatgroupCode, "FeatureCode_ToolHistory");
                                FeatgroupDesc = "RoadwayToolHistory";
                                LoadLocalString(ref FeatgroupDesc, FeatgroupDesc);
                            }
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, "Roadway Information", FeatgroupCode, FeatgroupDesc, "RWInfo" + grpFeature.FeatureTypeKey });
                            alRWInfo.Add(grpFeature.FeatureTypeKey);
                            break;
                        // Work orders, inspections and service requests are added without loading
                        // anything, with a fixed English label and blank code and description.
                        case "WO":
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, "Work Orders", "", "", "WorkOrders" + grpFeature.FeatureTypeKey });
                            alWorkOrders.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "INSP":
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, "Inspections", "", "", "Inspections" + grpFeature.FeatureTypeKey });
                            alInspections.Add(grpFeature.FeatureTypeKey);
                            break;
                        // CDR labels come from localized strings. UpdateUsersCurrentGroup maps
                        // grid labels back to feature types by loading the same string names, so
                        // the resource names used here and there must stay in step.
                        case "CDRBLDG":
                            FeatureTitle = ServerApplication.Strings.LoadLocalString("CDRBuilding_FeatureTitle", rw); // LANGUAGE-DEPENDENT
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, FeatureTitle, "", "", "CDRBuilding" + grpFeature.FeatureTypeKey });
                            alCDRBuilding.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "CDRLIC":
                            FeatureTitle = ServerApplication.Strings.LoadLocalString("CDRLicense_FeatureTitle", rw); // LANGUAGE-DEPENDENT
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, FeatureTitle, "", "", "CDRLicense" + grpFeature.FeatureTypeKey });
                            alCDRLicense.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "CDRCASE":
                            FeatureTitle = ServerApplication.Strings.LoadLocalString("CDRCase_FeatureTitle", rw); // LANGUAGE-DEPENDENT
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, FeatureTitle, "", "", "CDRCase" + grpFeature.FeatureTypeKey });
                            alCDRCase.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "CDRPLAN":
                            FeatureTitle = ServerApplication.Strings.LoadLocalString("CDRPlanning_FeatureTitle", rw); // LANGUAGE-DEPENDENT
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, FeatureTitle, "", "", "CDRPlanning" + grpFeature.FeatureTypeKey });
                            alCDRPlanning.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "CDRPROJ":
                            FeatureTitle = ServerApplication.Strings.LoadLocalString("CDRProject_FeatureTitle", rw); // LANGUAGE-DEPENDENT
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, FeatureTitle, "", "", "CDRProject" + grpFeature.FeatureTypeKey });
                            alCDRProject.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "USE":
                            FeatureTitle = ServerApplication.Strings.LoadLocalString("CDRUse_FeatureTitle", rw); // LANGUAGE-DEPENDENT
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, FeatureTitle, "", "", "UsePermits" + grpFeature.FeatureTypeKey });
                            alUsePermits.Add(grpFeature.FeatureTypeKey);
                            break;
                        case "SR":
                            dtTable.Rows.Add(new object[] { grpFeature.FeatureTypeKey, iViewOrder, "Service Requests", "", "", "ServiceRequest" + grpFeature.FeatureTypeKey });
                            alServiceRequests.Add(grpFeature.FeatureTypeKey);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Loads the feature grid control into the tab, fills it for the given preference group,
        /// and lists the selectable feature groups in the group dropdown. When the grid is not
        /// found, neither the grid nor the dropdown is filled.
        /// </summary>
        private void LoadAndRestoreFeatureSettings(TabPage featPage, int prefsGroup)
        {
            Result rslt = Result.Success;

            if (featPage != null)
                featPage.LoadContent(PagePath + "/PrefsFeatureGrid.ascx");

            Grid grdFeat = (Grid)this.FindControl(GetDecoratedName("FeatGrid"));
            if (grdFeat != null)
            {
                LoadFeatureGrid(grdFeat, null, prefsGroup);
                DropDownBox ddbGroup = (DropDownBox)this.FindControl(GetDecoratedName("GroupDDB"));
                IFeatureGroupCollection fgCol = (IFeatureGroupCollection)NewComponent("Welririx.AssetManagement.Roadway.FeatureGroupCollection");
                fgCol.Load();
                foreach (IFeatureGroup fg in fgCol)
                {
                    // The "< Current >" group is the per-user working group that
                    // UpdateUsersCurrentGroup rewrites on save, so it is left out of the choices;
                    // it is matched by this literal name.
                    if (fg.GroupName != "< Current >") // LANGUAGE-DEPENDENT
                        ddbGroup.AddItem(new DropDownItem(fg.GroupName, fg.GroupKey.ToString()));
                }
            }
        }

        #endregion

        #region WorkOrders

        /// <summary>
        /// Restores the work order tab: date range from state, the checkboxes from preferences, and
        /// the activity type grid when limiting by activity is on.
        /// </summary>
        protected void LoadAndRestoreWorkOrderSettings(TabPage woPage)
        {
            if (woPage != null)
                woPage.LoadContent(PagePath + "/PrefsWorkOrderSection.ascx");

            // Items[0] of a SearchRange holds the start text and Items[1] the end; SaveDateRanges
            // reads back the same positions. A date equal to the default leaves the box as the
            // control loaded it.
            SearchRange srWO = (SearchRange)this.FindControl(GetDecoratedName("WorkOrderRange"));
            if (srWO != null)
            {
                DateTime WOStart = (DateTime)GetStateValue("woStart");
                if (WOStart != NullDefault.DateTimeDefault)
                    ((TextBox)srWO.Items[0]).Text = WOStart.Date.ToShortDateString();

                DateTime WOEnd = (DateTime)GetStateValue("woEnd");
                if (WOEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srWO.Items[1]).Text = WOEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("ShowIncompleteWorkOrders", "chkShowIncWOs");
            // attached to assets
            SetCheckBoxFromPreferences("ShowAttachedWorkOrders", "cbShowAttachWO");
            // maintenance schedules
            SetCheckBoxFromPreferences("ShowMaintSchedules", "cbShowScheds");
            // attached to assets
            SetCheckBoxFromPreferences("ShowAttachedSchedules", "cbShowAttScheds");
            // completed
            SetCheckBoxFromPreferences("ShowCompletedWorkOrders", "cbShowCompletedWOs");
            // limited by activity
            bool activities = SetCheckBoxFromPreferences("ShowLimitedByActivity", "cbLimitedByAct");
            // The grid slot name is saved to state for OnLimitedByActivityRule; when it comes back
            // empty, the name saved earlier in state is used instead.
            string strGridName = GetDecoratedName("UCCActTypeGrid");

            if (string.IsNullOrEmpty(strGridName))
                strGridName = GetStateValue("UCCActivityTypeGridName") as string;
            else
                SaveStateValue("UCCActivityTypeGridName", strGridName);

            // The real grid is swapped into the slot only when limiting is on; otherwise the slot
            // keeps whatever the section control placed there.
            if (activities)
            {
                SwapView(strGridName, PagePath + "/ActivityTypeGrid.ascx");
                LoadWorkOrderGrid();
            }
        }

        /// <summary>
        /// Builds the activity type table from all activity definitions, marks the keys saved in
        /// WorkOrderTypesToView, and passes both to ReorderGrid, which puts the saved types first
        /// and preselects them. The grid state comes from the control when it is on the page, or
        /// otherwise from the posted control values.
        /// </summary>
        private void LoadWorkOrderGrid()
        {
            Grid grdAct = (Grid)this.FindControl(GetDecoratedName("ActivityTypeGrid"));
            DataTable dt = new DataTable();
            GridState state = null;
            if (grdAct != null)
            {
                state = grdAct.State;
            }
            else
            {
                state = (GridState)GetControlValueContaining("ActivityTypeGrid");
            }

            // The key column is typed int so both the Select filters below and the Contains checks
            // in ReorderGrid compare whole numbers.
            DataColumn colTypeKey = new DataColumn("actTypeKey", typeof(int));
            dt.Columns.Add(colTypeKey);

            dt.Columns.Add("actCode");
            dt.Columns.Add("actDesc");

            // first copy all work orders into it - CANNOT CHANGE THE ORDER
            IActivityDefinitionCollection actCollection = (IActivityDefinitionCollection)NewComponent("Welririx.WorkManagement.ActivityDefinitionCollection");
            Result rslt = actCollection.Load();
            if (rslt.IsSuccess && !rslt.IsNoDataFound)
            {
                foreach (IActivityDefinition act in actCollection)
                {
                    dt.Rows.Add(new object[] { act.ActivityDefinitionKey, act.ActivityCode, act.Description });
                }
            }

            UserPreferences prefs = CurrentUser.Preferences;
            object objActivity = prefs.Get("Welririx8", "Roadway", "WorkOrderTypesToView");

            ArrayList matchedRows = new ArrayList();
            if (objActivity != null)
            {
                string strActivity = (string)objActivity;
                string[] strActivityKeys = strActivity.Split(',');
                foreach (string actkey in strActivityKeys)
                {
                    if (actkey.Length > 0)
                    {
                        // Example: the preference "12,15," splits into "12", "15" and an empty
                        // entry; the empty one is skipped and "12" becomes the filter "actTypeKey
                        // = 12".
                        string filter = "actTypeKey = " + actkey;
                        DataRow[] matchedRow = dt.Select(filter);
                        // A key is kept only when exactly one row matches; it is stored as a
                        // parsed int so it equals the boxed int in the key column.
                        if (matchedRow.Length == 1)
                            matchedRows.Add(int.Parse(actkey));
                    }
                }
            }

            ReorderGrid(dt, matchedRows, state, colTypeKey);
        }

        /// <summary>
        /// Joins the TypeKey cells of the selected activity rows with commas and trims the last
        /// comma: rows with keys 4 and 9 give "4,9", and no selection gives "". LoadWorkOrderGrid
        /// splits this same format.
        /// </summary>
        protected string GetWorkOrderPrefString()
        {
            string activities = "";
            GridState state = (GridState)GetControlValueContaining("ActivityTypeGrid");
            foreach (GridState.GridRow row in state.SelectedRows)
                activities += row.Cells.GetByInternalColumnID("TypeKey").Value.ToString() + ",";

            if (activities.EndsWith(","))
                activities = activities.Substring(0, activities.Length - 1);

            return activities;
        }

        /// <summary>
        /// Re-runs the limit rule for the named grid after changing its title; the type name is
        /// compared in lower case. An unrecognised type only sets the flag and returns success.
        /// </summary>
        public Result ShowAllGridRows(string type)
        {
            Result rslt = Result.Success;

            _showAllRows = true;

            switch (type.ToLower())
            {
                case "activitytype":
                    Page.AddCommand(new CmdGridChangeTitle("ActivityTypeGrid", "All Activity Types"));
                    rslt = OnLimitedByActivityRule();
                    break;

                case "inspectiontype":
                    rslt = Page.AddCommand(new CmdGridChangeTitle("InspTypeGrid", "All Inspection Types"));
                    rslt = OnLimitedByInspectionTypeRule();
                    break;

                case "feature":
                    rslt = Page.AddCommand(new CmdGridChangeTitle((string)GetStateValue("UCCInspectionTypeGridName"), "All Feature Group"));
                    rslt = ChangeFeatureGroup();
                    break;

                case "requesttype":
                    rslt = Page.AddCommand(new CmdGridChangeTitle("RequestTypeGrid", "All Request Types"));
                    rslt = OnLimitedRequestTypeChangeRule();
                    break;

                case "permittype":
                    rslt = Page.AddCommand(new CmdGridChangeTitle("PermitTypeGrid", "All Permit Types"));
                    rslt = OnLimitedPermitTypeChangeRule();
                    break;
            }
            return rslt;
        }

        #endregion

        #region Inspections

        /// <summary>
        /// Restores the inspection tab. The asset-type inspections are included in the grid when
        /// either "attached" checkbox preference is on.
        /// </summary>
        protected void LoadAndRestoreInspectionSettings(TabPage inspPage)
        {
            if (inspPage != null)
                inspPage.LoadContent(PagePath + "/PrefsInspectionSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("InspectionRange"));
            if (srRange != null)
            {
                DateTime InspStart = (DateTime)GetStateValue("InspStart");
                if (InspStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = InspStart.Date.ToShortDateString();

                DateTime InspEnd = (DateTime)GetStateValue("InspEnd");
                if (InspEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = InspEnd.Date.ToShortDateString();
            }

            //required for all
            bool attInsOn = SetCheckBoxFromPreferences("ShowAttachInspection", "cbShowAttachInsp");
            bool attSchedOn = SetCheckBoxFromPreferences("ShowAttachInspSched", "cbShowAttachIS");
            // Equivalent to attInsOn || attSchedOn.
            bool CheckAssetInspections = attInsOn ? true : attSchedOn;

            // incomplete
            SetCheckBoxFromPreferences("ShowIncompleteInspection", "cbShowIncInsp");
            // schedules
            SetCheckBoxFromPreferences("ShowInspSchedules", "cbShowInspScheds");
            // completed
            SetCheckBoxFromPreferences("ShowCompletedInspection", "cbShowCompletedInsp");

            // assets
            // limited by inspection
            bool inspections = SetCheckBoxFromPreferences("ShowLimitedByInspectionType", "cbLimitedByInspType");
            // The slot name is saved unconditionally, so OnLimitedByInspectionTypeRule can swap
            // the slot later even when limiting starts off.
            string strGridName = GetDecoratedName("UCCInspectionTypeGrid");
            SaveStateValue("UCCInspectionTypeGridName", strGridName);
            if (inspections)
            {
                SwapView(strGridName, PagePath + "/InspectionTypeGrid.ascx");
                LoadInspectionsGrid(CheckAssetInspections);
            }
        }

        /// <summary>
        /// Fills the inspection type grid from a DISTINCT query over asset inspections, marks the
        /// saved types, and hands both to ReorderGrid. Rows get a running number starting at 1 as
        /// their key, so saved preferences are matched on type code, id and asset type code and
        /// then mapped to that number. When no grid state can be found nothing is done and success
        /// is returned.
        /// </summary>
        private Result LoadInspectionsGrid(bool bIncludeAssets)
        {
            Result rslt = Result.Success;
            int iRow = 1;
            GridState state = null;

            DataTable dt = new DataTable();
            Grid grd = (Grid)this.FindControl(GetDecoratedName("InspTypeGrid"));
            if (grd == null)
            {
                state = (GridState)GetControlValueContaining("InspTypeGrid");
            }
            else
                state = grd.State;

            if (state != null)
            {
                // gcPriKey holds the running row number, not a database key; it only identifies
                // rows within this load.
                DataColumn colTypeKey = new DataColumn("gcPriKey", typeof(int));
                dt.Columns.Add(colTypeKey);

                dt.Columns.Add("gcTypeCode", typeof(string));
                dt.Columns.Add("gcAssetTypeCode", typeof(string));
                dt.Columns.Add("gcAssetType", typeof(string));
                dt.Columns.Add("gcID", typeof(string));

                //start off by adding assets
                //If the attached inspection checkboxes are checked, the asset types of this roadway are included too.

                string assetClause = "100";
                // The asset-type list starts as "100"; with assets included, each asset type key
                // for this roadway's type is appended, so keys 12 and 15 give "100,12,15".
                if (bIncludeAssets)
                {
                    // Uses the Roadway component loaded by InitView to get the roadway type.
                    IRoadway rw = (IRoadway)CompList.GetByID("Roadway");
                    IAssetTypeCollection atcol = (IAssetTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
                    atcol.RoadwayType = rw.RoadwayDefinition.RoadwayTypeKey;
                    atcol.Load();
                    foreach (IAssetType at in atcol)
                    {
                        assetClause += "," + at.AssetTypeKey;
                    }
                }

                DataSet ds = null;
                // Selects SRC, INSPTYPE, COMPTYPE and COMPDESC as columns 0 to 3, joined to the
                // type table and limited to rows with COMMONKEY above 1 and a type in the list
                // built above.
                string sql = "SELECT DISTINCT I.SRC, I.INSPTYPE, I.COMPTYPE, C.COMPDESC";
                sql += " FROM ASSETMANAGEMENT.ASSETINSPECTION I INNER JOIN";
                sql += " ASSETMANAGEMENT.COMPTYPE C ON I.COMPTYPE = C.COMPTYPE";
                sql += " WHERE I.COMMONKEY > 1 AND C.COMPTYPE IN (" + assetClause + ")";


                // Runs on the user's default provider; the dataset is only read when the call
                // succeeds and returns rows.
                rslt += DataServices.ExecSQL(CurrentUser.UserInfo.UsersDefaultProvider, sql, null, ref ds);
                if (rslt.IsSuccess && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        //build a unique key - Insp id + asset type code + assetside
                        string strInsp = row[1].ToString();
                        string strAssetTypeCode = row[2].ToString();
                        string strAssetTypeDesc = row[3].ToString();
                        string strID = row[0].ToString();

                        // Values land as: running number, SRC into gcTypeCode, COMPTYPE into
                        // gcAssetTypeCode, COMPDESC into gcAssetType, and INSPTYPE into gcID;
                        // GetInspectionPrefString reads the grid cells in that same arrangement.
                        dt.Rows.Add(new object[] { iRow++, strID, strAssetTypeCode, strAssetTypeDesc, strInsp});
                    }
                }

                UserPreferences prefs = CurrentUser.Preferences;
                object objInspection = prefs.Get("Welririx8", "Roadway", "InspectionTypesToView");

                ArrayList matchedRows = new ArrayList();
                if (objInspection != null)
                {
                    string strInspections = (string)objInspection;
                    string[] strInspectionKeys = strInspections.Split(',');
                    foreach (string inspkey in strInspectionKeys)
                    {
                        if (inspkey.Length > 0)
                        {
                            // Entries without an underscore are ignored. The first character is
                            // the type code and the rest is "id_assettype": "A12_30" gives code
                            // "A", id "12" and asset type "30". The format therefore assumes a
                            // one-character type code.
                            if (inspkey.Contains("_"))
                            {
                                string substrInspKeys = inspkey.Substring(1);
                                string[] idAndAssetTypCode = substrInspKeys.Split('_');
                                string filter = "gcTypeCode = '" + inspkey.Substring(0, 1) + "'";
                                filter += " AND gcAssetTypeCode = '" + idAndAssetTypCode[1] + "'";
                                filter += " AND gcID = '" + idAndAssetTypCode[0] + "'";

                                DataRow[] matchedRow = dt.Select(filter);
                                // Only a single matching row counts; its running number is added,
                                // which is what ReorderGrid compares against.
                                if (matchedRow.Length == 1)
                                    matchedRows.Add(matchedRow[0][colTypeKey]);
                            }
                        }
                    }
                }
                ReorderGrid(dt, matchedRows, state, colTypeKey);
            }
            return rslt;
        }

        /// <summary>
        /// Copies the table so that rows whose key is in matchedRows come first and all others
        /// follow, each part keeping its original order. Example: keys 1 to 5 with matched {4, 2}
        /// come out as 2, 4, 1, 3, 5. The new table is loaded into the grid state and a command is
        /// queued to select the matched keys.
        /// </summary>
        private Result ReorderGrid(DataTable dataTable, ArrayList matchedRows, GridState state, DataColumn keyColumn)
        {
            Result rslt = Result.Success;
            DataTable newTable = new DataTable(dataTable.TableName);

            foreach (DataColumn col in dataTable.Columns)
            {
                newTable.Columns.Add(col.ColumnName, col.DataType);
            }

            ArrayList rmndrTable = new ArrayList();

            foreach (DataRow row in dataTable.Rows)
            {
                if (matchedRows.Contains(row[keyColumn]))
                {
                    newTable.Rows.Add(row.ItemArray);
                }
                else
                {
                    // NewRow makes a row with the new table's schema without adding it; these rows
                    // are held back and appended after every matched row.
                    DataRow myRow = newTable.NewRow();
                    myRow.ItemArray = row.ItemArray;
                    rmndrTable.Add(myRow);
                }
            }

            foreach (object val in rmndrTable)
            {
                newTable.Rows.Add((DataRow)val);
            }

            // The grid state gets the reordered table before the selection command is queued, so
            // the selected keys refer to rows the grid holds.
            rslt = state.AddData(newTable);

            // preselect the already-selected items
            rslt += Page.AddCommand(new CmdSelectMultipleGridRows(state.ID, matchedRows, true, false));
            return rslt;
        }

        /// <summary>
        /// Encodes each selected inspection row as type code, id, underscore, asset type code,
        /// joined by commas with the last comma trimmed; for example "A12_30,B7_31".
        /// LoadInspectionsGrid parses this exact format.
        /// </summary>
        protected string GetInspectionPrefString()
        {
            string rows = "";
            GridState state = (GridState)GetControlValueContaining("InspTypeGrid");

            foreach (GridState.GridRow row in state.SelectedRows)
                rows += row.Cells.GetByInternalColumnID("TypeCode").Value + "" + row.Cells.GetByInternalColumnID("ID").Value + "_" + row.Cells.GetByInternalColumnID("AssetTypeCode").Value + ",";

            if (rows.EndsWith(","))
                rows = rows.Substring(0, rows.Length - 1);

            return rows;
        }

        #endregion

        /// <summary>
        /// Rewrites the user's "&lt; Current &gt;" feature group from the feature grid's selected
        /// rows. If the group exists, all its features are deleted, each in its own transaction; if
        /// not, the group is added. On success every selected row becomes a new group feature with
        /// a type code mapped back from its label, its type key and its view order. newGroupKey is
        /// set only when the group step succeeds.
        /// </summary>
        protected Result UpdateUsersCurrentGroup(ref int newGroupKey)
        {
            //Get the feature grid
            GridState state = (GridState)GetControlValueContaining("FeatGrid");
            IRoadway rw = CompList.GetById<IRoadway>("Roadway");
            // look for a SaveAs group
            IFeatureGroup grp = (IFeatureGroup)NewComponent("Welririx.AssetManagement.Roadway.FeatureGroup");
            grp.UserKey = CurrentUser.UserKey;
            grp.GroupName = "< Current >";
            Result rslt = grp.Load();
            if (rslt.IsSuccess)
            {
                // NoDataFound separates "no current group yet" from a failed load, which skips
                // both branches.
                if (!rslt.IsNoDataFound)
                {
                    // the group exists and we found it, so first, delete all features
                    int grpKey = grp.GroupKey;
                    IGroupFeatureCollection grpFeats = (IGroupFeatureCollection)NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                    grpFeats.GroupKey = grpKey;
                    grpFeats.Load();
                    if (rslt.IsSuccess)
                    {
                        // delete all
                        foreach (IGroupFeature grpFeat in grpFeats)
                        {
                            rslt += grpFeat.BeginTransaction("DeleteFeature");
                            if (rslt.IsSuccess)
                            {
                                rslt += grpFeat.Delete();
                                if (rslt.IsSuccess)
                                {
                                    rslt += grpFeat.CommitTransaction("DeleteFeature");
                                }
                                else
                                {
                                    rslt += grpFeat.RollBackTransaction("DeleteFeature");
                                }
                            }
                            else
                            {
                                rslt += grpFeat.RollBackTransaction("DeleteFeature");
                            }
                        }
                    }
                }
                else
                {
                    // add this group and its collection
                    grp = (IFeatureGroup)NewComponent("Welririx.AssetManagement.Roadway.FeatureGroup");
                    grp.GroupName = "< Current >";
                    grp.UserKey = CurrentUser.UserKey;
                    rslt += grp.BeginTransaction("AddFeatureGroup");
                    if (rslt.IsSuccess)
                    {
                        rslt += grp.Add();
                        if (rslt.IsSuccess)
                        {
                            rslt += grp.CommitTransaction("AddFeatureGroup");
                        }
                        else
                        {
                            rslt += grp.RollBackTransaction("AddFeatureGroup");
                        }
                    }
                    else
                    {
                        rslt += grp.RollBackTransaction("AddFeatureGroup");
                    }
                }
            }
            if (rslt.IsSuccess)
            {
                // For a newly added group the key is read from the same component after its Add.
                newGroupKey = grp.GroupKey;
                //now add the new items as we added them
                foreach (GridState.GridRow row in state.SelectedRows)
                {
                    IGroupFeature newGrpFeat = (IGroupFeature)NewComponent("Welririx.AssetManagement.Roadway.GroupFeature");
                    newGrpFeat.GroupKey.GroupKey = newGroupKey;

                    // convert the grid text back into the FeatureType string..
                    string featuretype = "";
                    // LANGUAGE-DEPENDENT
                    string featuregroup = (string)row.Cells.GetByInternalColumnID("featGroup").Value;
                    // Reverses the labels written by AddGroupFeature; a label matching none of the
                    // cases leaves featuretype empty and the feature is still added with that
                    // empty type.
                    switch (featuregroup)
                    {
                        case "Assets":
                            featuretype = "ASSET";
                            break;
                        case "Attributes":
                            featuretype = "ATTRIBUTE";
                            break;
                        case "Elements":
                            featuretype = "ELEMENT";
                            break;
                        case "Lanes":
                            featuretype = "LANE";
                            break;
                        case "Markings":
                            featuretype = "MARKING";
                            break;
                        case "Distance Markers":
                            featuretype = "DISTMARK";
                            break;
                        case "Roadway Information":
                            featuretype = "RWINFO";
                            break;
                        case "Work Orders":
                            featuretype = "WO";
                            break;
                        case "Inspections":
                            featuretype = "INSP";
                            break;
                        case "Service Requests":
                            featuretype = "SR";
                            break;
                        default:
                            // CDR labels are localized, so they cannot be switch cases and are
                            // compared with the same localized strings AddGroupFeature used.
                            if (featuregroup == ServerApplication.Strings.LoadLocalString("CDRBuilding_FeatureTitle", rw))
                                featuretype = "CDRBLDG";
                            else if (featuregroup == ServerApplication.Strings.LoadLocalString("CDRLicense_FeatureTitle", rw))
                                featuretype = "CDRLIC";
                            else if (featuregroup == ServerApplication.Strings.LoadLocalString("CDRCase_FeatureTitle", rw))
                                featuretype = "CDRCASE";
                            else if (featuregroup == ServerApplication.Strings.LoadLocalString("CDRPlanning_FeatureTitle", rw))
                                featuretype = "CDRPLAN";
                            else if (featuregroup == ServerApplication.Strings.LoadLocalString("CDRProject_FeatureTitle", rw))
                                featuretype = "CDRPROJ";
                            else if (featuregroup == ServerApplication.Strings.LoadLocalString("CDRUse_FeatureTitle", rw))
                                featuretype = "USE";
                            break;
                    }


                    newGrpFeat.FeatureType = featuretype;
                    // this stores the TYPE in the collection
                    newGrpFeat.FeatureTypeKey = (int)row.Cells.GetByInternalColumnID("featTypeKey").Value;
                    // this is the order
                    newGrpFeat.ViewOrder = (int)row.Cells.GetByInternalColumnID("Order").Value;
                    // Each feature is added in its own transaction, rolled back when begin or add
                    // fails.
                    rslt += newGrpFeat.BeginTransaction("AddGroupFeature");
                    if (rslt.IsSuccess)
                    {
                        rslt += newGrpFeat.Add();
                        if (rslt.IsSuccess)
                        {
                            rslt += newGrpFeat.CommitTransaction("AddGroupFeature");
                        }
                        else
                        {
                            rslt += newGrpFeat.RollBackTransaction("AddGroupFeature");
                        }
                    }
                    else
                    {
                        rslt += newGrpFeat.RollBackTransaction("AddGroupFeature");
                    }
                }
            }
            return rslt;
        }

        /// <summary>
        /// Callback run when the group editor closes; rebuilds the group dropdown on the client
        /// through a command, again leaving out "&lt; Current &gt;". The parameters are not read.
        /// </summary>
        public Result RefreshFeatureGroupsDropDownBox(params object[] parms)
        {
            Result rslt = Result.Success;
            // control object to refresh the feature groups dropdown box
            CmdSetDropDownBoxSelections cmd = new CmdSetDropDownBoxSelections(GetDecoratedName("GroupDDB"));
            IFeatureGroupCollection fgCol = (IFeatureGroupCollection)NewComponent("Welririx.AssetManagement.Roadway.FeatureGroupCollection");
            fgCol.Load();
            foreach (IFeatureGroup fg in fgCol)
            {
                // LANGUAGE-DEPENDENT
                if (fg.GroupName != "< Current >")
                    cmd.AddSelection(fg.GroupName, fg.GroupKey.ToString());
            }

            rslt += Page.AddCommand(cmd);

            return rslt;
        }

        /// <summary>
        /// Callback from the ROWP popup with the chosen key as the first parameter. Key 1 clears
        /// the ROWP component instead of loading it; with no parameters nothing changes.
        /// SavePrefsRule later saves whatever key the component holds.
        /// </summary>
        public Result AfterROWPSelect(params object[] parms)
        {
            Result rslt = Result.Success;

            if (parms.Length > 0)
            {
                int rowpKey = (int)parms[0];
                IRoadwayROWP rowp = (IRoadwayROWP)CompList.GetByID(bo_ROWP);
                if (rowpKey != 1)
                {
                    rowp.ROWPKey = rowpKey;
                    rowp.LoadByKey();
                }
                else
                    rowp.Clear();
            }

            return rslt;
        }

        /// <summary>
        /// Reloads the feature grid for the group chosen in the dropdown; -1 falls back to the
        /// preference group from state. The dropdown value must parse as an int, or int.Parse
        /// throws.
        /// </summary>
        public Result ChangeFeatureGroup()
        {
            Result rslt = Result.Success;

            GridState state = (GridState)GetControlValueContaining("FeatGrid");
            int iPrefsGroup = int.Parse((string)GetControlValueContaining("GroupDDB"));
            if (state != null)
            {
                if (iPrefsGroup == -1)
                    iPrefsGroup = (int)GetStateValue("prefsGroup");
                LoadFeatureGrid(null, state, iPrefsGroup);
            }

            return rslt;
        }

        /// <summary>
        /// Validates then saves. Both rulers set to distance markers, a typed zoom of zero or less,
        /// or an unparsable zoom each add a validation message and block saving; any error also
        /// adds the NumericZoomValue message. Example zoom: a selected value of "1.5" becomes 150,
        /// and a typed "2" with no selected value becomes 200. Only the typed path is checked for
        /// values at or below zero.
        /// </summary>
        public Result SavePrefsRule()
        {
            Result rslt = Result.Success;

            bool error = false;

            // check ruler uoms
            string topRulerUom = GetControlValueContaining("ddbRulerUOM").ToString();
            string bottomRulerUom = (string)GetControlValue("ddbBottomRulerUOM");
            // At least one ruler must be a linear unit, since InitialLoad falls back to the bottom
            // ruler for the multiplier when the top one is a distance marker.
            if (topRulerUom.StartsWith("DM:") && bottomRulerUom.StartsWith("DM:"))
            {
                //"Error - Both Ruler UOM and Bottom Ruler UOM cannot be specified as Distance Marker type UOMs";
                string msg = "";
                LoadLocalString(ref msg, "DistanceMarkersSpecifications");
                CmdSetValidationMsg cmdVal = new CmdSetValidationMsg("ddbRulerUOM", msg);
                Page.AddCommand(cmdVal);
                error = true;
            }

            // check zoom
            DropDownExtendedValue zoomVal = (DropDownExtendedValue)GetControlValue("ddbZoom");
            double zoom = 100.0;
            if (zoomVal.Value.Length > 0)
                zoom = double.Parse(zoomVal.Value) * 100;
            else
            {
                try
                {
                    double dDispVal = double.Parse(zoomVal.DisplayValue);
                    zoom = dDispVal * 100;
                    //validate zoom - doesn't work on drop downs, so done server side.
                    if (zoom <= 0)
                    {
                        string msg = "";
                        LoadLocalString(ref msg, "SelectZoomValue");
                        CmdSetValidationMsg cmdVal = new CmdSetValidationMsg("ddbZoom", msg);
                        Page.AddCommand(cmdVal);
                        error = true;
                    }
                }
                catch
                {
                    string msg = "";
                    LoadLocalString(ref msg, "ValidZoomValue");
                    CmdSetValidationMsg cmdVal = new CmdSetValidationMsg("ddbZoom", msg);
                    Page.AddCommand(cmdVal);
                    error = true;
                }
            }

            if (!error)
            {
                // Stays -1 if UpdateUsersCurrentGroup does not reach the point where it assigns
                // the key, and -1 is then what gets saved as ViewGroupKey.
                int newGroupKey = -1;
                // This blasts out the SaveAs/Current feature group and its items.
                // If a new group was saved, that is the new current, otherwise,
                // the existing current will be preserved.
                rslt += UpdateUsersCurrentGroup(ref newGroupKey);
                // get the rowp, or null if the user didn't plug anything in the box
                IRoadwayROWP rowp = (IRoadwayROWP)CompList.GetByID(bo_ROWP);
                string location = (string)GetControlValue("ebROWP");
                // An empty ROWP box clears the component, so its key as saved below no longer
                // names the previous ROWP.
                if (location.Length == 0)
                {
                    rowp.Clear();
                }

                #region Save UOMs and zoom %
                // Save zoom UOM
                if (topRulerUom.Length > 0)
                {
                    // An empty ruler selection leaves the previously saved unit untouched.
                    UserPreferences prefs = CurrentUser.Preferences;
                    prefs.Set(topRulerUom, "Welririx8", "Roadway", "UnitOfMeasure");
                }

                // Save the bottom ruler UOM
                if (bottomRulerUom.Length > 0)
                {
                    // Saved as text; InitialLoad casts this preference to string.
                    CurrentUser.Preferences.Set(bottomRulerUom, "Welririx8", "Roadway", "BottomRulerUOM");
                }

                // Save the zoom percentage
                CurrentUser.Preferences.Set(zoom, "Welririx8", "Roadway", "ZoomPercent");
                #endregion

                // save the viewing group key
                CurrentUser.Preferences.Set(newGroupKey, "Welririx8", "Roadway", "ViewGroupKey");

                // save the rowp
                CurrentUser.Preferences.Set(rowp.ROWPKey, "Welririx8", "Roadway", "ROWPKey");

                // Save the asset preferences
                SetPreferencesFromCheckBox("cbShowRoadway", "ShowRoadwayMap");
                // Each SetPreferencesFromCheckBox writes the checkbox state, saving false when the
                // checkbox is absent.
                SetPreferencesFromCheckBox("cbShowSchematic", "ShowSchematic");

                // save work order settings
                // incomplete
                SetPreferencesFromCheckBox("chkShowIncWOs", "ShowIncompleteWorkOrders");
                // completed
                SetPreferencesFromCheckBox("cbShowCompletedWOs", "ShowCompletedWorkOrders");
                // attached to assets
                SetPreferencesFromCheckBox("cbShowAttachWO", "ShowAttachedWorkOrders");
                // maintenance schedules
                SetPreferencesFromCheckBox("cbShowScheds", "ShowMaintSchedules");
                // attached to assets
                SetPreferencesFromCheckBox("cbShowAttScheds", "ShowAttachedSchedules");
                // limited by activity
                bool activities = SetPreferencesFromCheckBox("cbLimitedByAct", "ShowLimitedByActivity");
                // The type list is written only while limiting is on, so the previous list is kept
                // and reused the next time limiting is switched on.
                if (activities)
                {
                    string actTypes = GetWorkOrderPrefString();
                    UserPreferences prefs = CurrentUser.Preferences;
                    prefs.Set(actTypes, "Welririx8", "Roadway", "WorkOrderTypesToView");
                }

                // save inspection settings
                // completed
                SetPreferencesFromCheckBox("cbShowCompletedInsp", "ShowCompletedInspection");
                // incomplete
                SetPreferencesFromCheckBox("cbShowIncInsp", "ShowIncompleteInspection");
                // schedules
                SetPreferencesFromCheckBox("cbShowInspScheds", "ShowInspSchedules");
                // attached to assets
                SetPreferencesFromCheckBox("cbShowAttachInsp", "ShowAttachInspection");
                SetPreferencesFromCheckBox("cbShowAttachIS", "ShowAttachInspSched");
                // limited by inspection
                bool inspections = SetPreferencesFromCheckBox("cbLimitedByInspType", "ShowLimitedByInspectionType");
                // Same rule as for activities: the inspection type list is rewritten only when
                // limiting by inspection type is on.
                if (inspections)
                {
                    string insTypes = GetInspectionPrefString();
                    UserPreferences prefs = CurrentUser.Preferences;
                    prefs.Set(insTypes, "Welririx8", "Roadway", "InspectionTypesToView");
                }

                //save Service Request
                SetPreferencesFromCheckBox("cbShowIncompleteSR", "ShowIncompleteServiceRequests");
                SetPreferencesFromCheckBox("cbShowCompletedSR", "ShowCompletedServiceRequests");
                SetPreferencesFromCheckBox("cbShowAttachedAssetSR", "ShowAttachedAssetsForServiceRequests");

                // limited by Request Type
                bool requests = SetPreferencesFromCheckBox("cbLimitedByRequestType", "ShowLimitedByServiceRequestType");
                // Same rule for service request types.
                if (requests)
                {
                    string reqTypes = GetRequestTypePreferences();
                    UserPreferences prefs = CurrentUser.Preferences;
                    prefs.Set(reqTypes, "Welririx8", "Roadway", "ServiceRequestTypesToView");
                }

                //save use permit preferences
                SetCDRPreferences();

                // save prefs to db
                ((ObjectPreferences)CurrentUser.Preferences).Save();

                //save dates
                int rwKey = (int)GetStateValue("rwKey");
                // Dates are gathered after the preferences are saved. The modal then closes with
                // the roadway key, the from/to values converted back to feet with the current
                // multipliers, and the view date.
                List<DateTime> DateRanges = SaveDateRanges();
                // The list goes to the parent under "DateRangesValue" in the same order InitView
                // reads it.
                SaveStateValueToParent("DateRangesValue", DateRanges);

                //close this child window, and reload all
                CloseModalView(new object[] { rwKey, GetFromFeet(), GetToFeet(), DateRanges[0] });
            }
            else
            {
                //"Zoom must be a numeric value without any UOM.";
                string msg = "";
                // Added on any validation failure, on the decorated zoom control name, after any
                // specific messages added above.
                LoadLocalString(ref msg, "NumericZoomValue");
                CmdSetValidationMsg cmdVal = new CmdSetValidationMsg(GetDecoratedName("ddbZoom"), msg);
                rslt += Page.AddCommand(cmdVal);
            }

            return rslt;
        }

        /// <summary>
        /// Saves the use permit and the five CDR module groups the same way: three checkboxes, a
        /// limit flag, and, when limiting is on, the selected type keys from that module's grid. A
        /// module whose tab was not loaded has no checkboxes, so its flags are saved as false and
        /// its type list is left alone.
        /// </summary>
        private void SetCDRPreferences()
        {
            //use permits
            SetPreferencesFromCheckBox("cbShowIncompleteUsePermits", "ShowIncompleteUsePermits");
            SetPreferencesFromCheckBox("cbShowCompletedUsePermits", "ShowCompletedUsePermits");
            SetPreferencesFromCheckBox("cbShowAttachedAssetUsePermits", "ShowAttachedAssetsForUsePermits");
            bool bLimitedPermitType = SetPreferencesFromCheckBox("cbLimitedByPermitType", "ShowLimitedByUsePermitType");
            if (bLimitedPermitType)
            {
                // The grid IDs passed here must match those the Load*TypeGrid methods look up, or
                // the selections are not found.
                string permitTypes = GetPermitTypePreferences("PermitTypeGrid");
                UserPreferences prefs = CurrentUser.Preferences;
                prefs.Set(permitTypes, "Welririx8", "Roadway", "UsePermitTypesToView");
            }

            //building permits
            SetPreferencesFromCheckBox("cbShowNotFinalizedBldgPermits", "CDRBldgShowNotFinalized");
            SetPreferencesFromCheckBox("cbShowFinalizedBldgPermits", "CDRBldgShowFinalized");
            SetPreferencesFromCheckBox("cbShowAttachedAssetBldgPermits", "CDRBldgShowAttachedAssets");
            bLimitedPermitType = SetPreferencesFromCheckBox("cbLimitedByBuildingType", "CDRBldgShowLimitedByType");
            if (bLimitedPermitType)
            {
                string permitTypes = GetPermitTypePreferences("CDRBuildingTypeGrid");
                UserPreferences prefs = CurrentUser.Preferences;
                prefs.Set(permitTypes, "Welririx8", "Roadway", "CDRBldgPermitTypesToView");
            }

            //license permits
            SetPreferencesFromCheckBox("cbShowNotExpiredLicense", "CDRLicShowNotFinalized");
            SetPreferencesFromCheckBox("cbShowExpiredLicense", "CDRLicShowFinalized");
            SetPreferencesFromCheckBox("cbShowAttachedAssetLicense", "CDRLicShowAttachedAssets");
            bLimitedPermitType = SetPreferencesFromCheckBox("cbLimitedByLicenseType", "CDRLicShowLimitedByType");
            if (bLimitedPermitType)
            {
                string permitTypes = GetPermitTypePreferences("CDRLicenseTypeGrid");
                UserPreferences prefs = CurrentUser.Preferences;
                prefs.Set(permitTypes, "Welririx8", "Roadway", "CDRLicPermitTypesToView");
            }

            //case permits
            SetPreferencesFromCheckBox("cbShowNotResolvedCase", "CDRCaseShowNotResolved");
            SetPreferencesFromCheckBox("cbShowResolvedCase", "CDRCaseShowResolved");
            SetPreferencesFromCheckBox("cbShowAttachedAssetCase", "CDRCaseShowAttachedAssets");
            bLimitedPermitType = SetPreferencesFromCheckBox("cbLimitedByCaseType", "CDRCaseShowLimitedByType");
            if (bLimitedPermitType)
            {
                string permitTypes = GetPermitTypePreferences("CDRCaseTypeGrid");
                UserPreferences prefs = CurrentUser.Preferences;
                prefs.Set(permitTypes, "Welririx8", "Roadway", "CDRCasePermitTypesToView");
            }

            //planning permits
            SetPreferencesFromCheckBox("cbShowNotFinalizedPlanning", "CDRPlanShowNotFinalized");
            SetPreferencesFromCheckBox("cbShowFinalizedPlanning", "CDRPlanShowFinalized");
            SetPreferencesFromCheckBox("cbShowAttachedAssetPlanning", "CDRPlanShowAttachedAssets");
            bLimitedPermitType = SetPreferencesFromCheckBox("cbLimitedByPlanningType", "CDRPlanShowLimitedByType");
            if (bLimitedPermitType)
            {
                string permitTypes = GetPermitTypePreferences("CDRPlanTypeGrid");
                UserPreferences prefs = CurrentUser.Preferences;
                prefs.Set(permitTypes, "Welririx8", "Roadway", "CDRPlanPermitTypesToView");
            }

            //project permits
            SetPreferencesFromCheckBox("cbShowNotFinalizedProject", "CDRProjShowNotFinalized");
            SetPreferencesFromCheckBox("cbShowFinalizedProject", "CDRProjShowFinalized");
            SetPreferencesFromCheckBox("cbShowAttachedAssetProject", "CDRProjShowAttachedAssets");
            bLimitedPermitType = SetPreferencesFromCheckBox("cbLimitedByProjectType", "CDRProjShowLimitedByType");
            if (bLimitedPermitType)
            {
                string permitTypes = GetPermitTypePreferences("CDRProjTypeGrid");
                UserPreferences prefs = CurrentUser.Preferences;
                prefs.Set(permitTypes, "Welririx8", "Roadway", "CDRProjPermitTypesToView");
            }
        }

        /// <summary>
        /// Reads each module's date range when its control value is present and builds the 19-entry
        /// list InitView expects. Missing ranges keep NullDefault.DateTimeDefault; text that fails
        /// to parse leaves DateTime.MinValue, since TryParse writes that on failure.
        /// </summary>
        private List<DateTime> SaveDateRanges()
        {
            DateTime WOStart = NullDefault.DateTimeDefault; DateTime WOEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("WorkOrderRange") != null)
            {
                SearchRange srWo = (SearchRange)GetControlValueContaining("WorkOrderRange");
                DateTime.TryParse(((TextBox)srWo.Items[0]).Text, out WOStart);
                DateTime.TryParse(((TextBox)srWo.Items[1]).Text, out WOEnd);
            }

            DateTime InspStart = NullDefault.DateTimeDefault; DateTime InspEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("InspectionRange") != null)
            {
                SearchRange srInsp = (SearchRange)GetControlValueContaining("InspectionRange");
                DateTime.TryParse(((TextBox)srInsp.Items[0]).Text, out InspStart);
                DateTime.TryParse(((TextBox)srInsp.Items[1]).Text, out InspEnd);
            }

            DateTime SRStart = NullDefault.DateTimeDefault; DateTime SREnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("ServiceRequestRange") != null)
            {
                SearchRange srSR = (SearchRange)GetControlValueContaining("ServiceRequestRange");
                DateTime.TryParse(((TextBox)srSR.Items[0]).Text, out SRStart);
                DateTime.TryParse(((TextBox)srSR.Items[1]).Text, out SREnd);
            }

            DateTime UseStart = NullDefault.DateTimeDefault; DateTime UseEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("UsePermitRange") != null)
            {
                SearchRange srUsePermit = (SearchRange)GetControlValueContaining("UsePermitRange");
                DateTime.TryParse(((TextBox)srUsePermit.Items[0]).Text, out UseStart);
                DateTime.TryParse(((TextBox)srUsePermit.Items[1]).Text, out UseEnd);
            }

            DateTime BldgStart = NullDefault.DateTimeDefault; DateTime BldgEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("srBldgAppRange") != null)
            {
                SearchRange srBldgAppRange = (SearchRange)GetControlValueContaining("srBldgAppRange");
                DateTime.TryParse(((TextBox)srBldgAppRange.Items[0]).Text, out BldgStart);
                DateTime.TryParse(((TextBox)srBldgAppRange.Items[1]).Text, out BldgEnd);
            }

            DateTime LicStart = NullDefault.DateTimeDefault; DateTime LicEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("srLicAppRange") != null)
            {
                SearchRange srLicAppRange = (SearchRange)GetControlValueContaining("srLicAppRange");
                DateTime.TryParse(((TextBox)srLicAppRange.Items[0]).Text, out LicStart);
                DateTime.TryParse(((TextBox)srLicAppRange.Items[1]).Text, out LicEnd);
            }

            DateTime CaseStart = NullDefault.DateTimeDefault; DateTime CaseEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("srCaseAppRange") != null)
            {
                SearchRange srCaseAppRange = (SearchRange)GetControlValueContaining("srCaseAppRange");
                DateTime.TryParse(((TextBox)srCaseAppRange.Items[0]).Text, out CaseStart);
                DateTime.TryParse(((TextBox)srCaseAppRange.Items[1]).Text, out CaseEnd);
            }

            DateTime PlanStart = NullDefault.DateTimeDefault; DateTime PlanEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("srPlanAppRange") != null)
            {
                SearchRange srPlanAppRange = (SearchRange)GetControlValueContaining("srPlanAppRange");
                DateTime.TryParse(((TextBox)srPlanAppRange.Items[0]).Text, out PlanStart);
                DateTime.TryParse(((TextBox)srPlanAppRange.Items[1]).Text, out PlanEnd);
            }

            DateTime ProjStart = NullDefault.DateTimeDefault; DateTime ProjEnd = NullDefault.DateTimeDefault;
            if (GetControlValueContaining("srProjAppRange") != null)
            {
                SearchRange srProjAppRange = (SearchRange)GetControlValueContaining("srProjAppRange");
                DateTime.TryParse(((TextBox)srProjAppRange.Items[0]).Text, out ProjStart);
                DateTime.TryParse(((TextBox)srProjAppRange.Items[1]).Text, out ProjEnd);
            }

            //get date
            DateTime dtViewDate = (DateTime)GetControlValueContaining("ebViewDate");

            //set return list
            List<DateTime> DateRanges = new List<DateTime>();

            //fill in dates
            DateRanges.Add(dtViewDate);
            // Index 0 is the view date, then start/end pairs for work orders, inspections, service
            // requests, use permits and the CDR building, license, case, planning and project
            // ranges.
            DateRanges.Add(WOStart);
            DateRanges.Add(WOEnd);
            DateRanges.Add(InspStart);
            DateRanges.Add(InspEnd);
            DateRanges.Add(SRStart);
            DateRanges.Add(SREnd);
            DateRanges.Add(UseStart);
            DateRanges.Add(UseEnd);
            DateRanges.Add(BldgStart);
            DateRanges.Add(BldgEnd);
            DateRanges.Add(LicStart);
            DateRanges.Add(LicEnd);
            DateRanges.Add(CaseStart);
            DateRanges.Add(CaseEnd);
            DateRanges.Add(PlanStart);
            DateRanges.Add(PlanEnd);
            DateRanges.Add(ProjStart);
            DateRanges.Add(ProjEnd);

            return DateRanges;
        }

        /// <summary>
        /// Opens the feature group editor with RefreshFeatureGroupsDropDownBox as its callback, so
        /// added or renamed groups appear in the dropdown when it closes.
        /// </summary>
        public Result EditGroupsRule()
        {
            Result rslt = Result.Success;
            int rwKey = (int)GetStateValue("rwKey");
            rslt += CallChildApplet("Welririx.AssetManagement.Roadway.FeatureGroupEditorApplet", new EventDelegate(RefreshFeatureGroupsDropDownBox));

            return rslt;
        }

        /// <summary>
        /// Loads the roadway again to get its type key, which the ROWP popup receives; the chosen
        /// key comes back through AfterROWPSelect.
        /// </summary>
        public Result SelectROWPRule()
        {
            Result rslt = Result.Success;

            // get rw
            int rwKey = (int)GetStateValue("rwKey");
            IRoadway rw = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            rw.AssetKey = rwKey;
            rw.LoadByKey();

            IRoadwayType rwt = rw.RoadwayDefinition;

            // launch
            rslt += CallChildApplet("Welririx.AssetManagement.Roadway.ROWPPopupApplet", new EventDelegate(AfterROWPSelect), true, rwt.RoadwayTypeKey);

            return rslt;
        }

        /// <summary>
        /// Run when an "attached" inspection checkbox changes; reloads the inspection grid so asset
        /// types are added or dropped.
        /// </summary>
        public Result OnChangeInspectionsGrid()
        {
            Result rslt = Result.Success;

            bool bIncludeAssets = CheckIncludedAssetInspections();

            rslt = LoadInspectionsGrid(bIncludeAssets);

            return rslt;
        }

        /// <summary>
        /// True when either attached checkbox is on; both control values must exist and be bools
        /// for the direct casts.
        /// </summary>
        private bool CheckIncludedAssetInspections()
        {
            bool attInsOn = (bool)GetControlValueContaining("cbShowAttachInsp");
            bool attSchedOn = (bool)GetControlValueContaining("cbShowAttachIS");
            return attInsOn ? true : attSchedOn;
        }

        /// <summary>
        /// Swaps the activity slot to the empty placeholder when limiting is off, or to the real
        /// grid and reloads it when on. Nothing happens if no slot name was saved to state.
        /// </summary>
        public Result OnLimitedByActivityRule()
        {
            Result rslt = Result.Success;

            bool Activities = Convert.ToBoolean(GetControlValueContaining("cbLimitedByAct"));
            if (!Activities)
            {
                if (GetStateValue("UCCActivityTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCActivityTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyActivityTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCActivityTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCActivityTypeGridName"));
                    SwapView(strGridName, PagePath + "/ActivityTypeGrid.ascx");
                    LoadWorkOrderGrid();
                }
            }
            return rslt;
        }

        /// <summary>
        /// Same swap for the inspection type slot; when switched on, the grid is reloaded with
        /// assets included according to the attached checkboxes.
        /// </summary>
        public Result OnLimitedByInspectionTypeRule()
        {
            Result rslt = Result.Success;

            bool bInspType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByInspType"));
            if (!bInspType)
            {
                if (GetStateValue("UCCInspectionTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCInspectionTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyInspectionTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCInspectionTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCInspectionTypeGridName"));
                    SwapView(strGridName, PagePath + "/InspectionTypeGrid.ascx");
                    bool attInsOn = Convert.ToBoolean(GetControlValueContaining("cbShowAttachInsp"));
                    bool attSchedOn = Convert.ToBoolean(GetControlValueContaining("cbShowAttachIS"));
                    bool CheckAssetInspections = CheckIncludedAssetInspections();
                    LoadInspectionsGrid(CheckAssetInspections);
                }
            }
            return rslt;
        }

        #region Service Request
        /// <summary>
        /// Restores the service request tab, called only for users with the Customer Service
        /// license; the date range, three checkboxes and the request type grid follow the work
        /// order pattern.
        /// </summary>
        protected void LoadAndRestoreServiceRequestSettings(TabPage tpServiceRequests)
        {
            tpServiceRequests.LoadContent(PagePath + "/PrefsServiceRequestSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("ServiceRequestRange"));
            if (srRange != null)
            {
                DateTime SRStart = (DateTime)GetStateValue("SRStart");
                if (SRStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = SRStart.Date.ToShortDateString();

                DateTime SREnd = (DateTime)GetStateValue("SREnd");
                if (SREnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = SREnd.Date.ToShortDateString();
            }

            //incomplete Service Requests
            SetCheckBoxFromPreferences("ShowIncompleteServiceRequests", "cbShowIncompleteSR");
            //completed Service Requests
            SetCheckBoxFromPreferences("ShowCompletedServiceRequests", "cbShowCompletedSR");
            //has attached element
            SetCheckBoxFromPreferences("ShowAttachedAssetsForServiceRequests", "cbShowAttachedAssetSR");
            // limited by Request type
            bool bRequestType = SetCheckBoxFromPreferences("ShowLimitedByServiceRequestType", "cbLimitedByRequestType");
            string strGridName = GetDecoratedName("UCCRequestTypeGrid");
            // Saved for OnLimitedRequestTypeChangeRule, which swaps this slot later.
            SaveStateValue("UCCRequestTypeGridName", strGridName);
            if (bRequestType)
            {
                SwapView(strGridName, PagePath + "/RequestTypeGrid.ascx");
                LoadRequestTypeGrid();
            }
        }

        /// <summary>
        /// Swaps the request type slot between the empty placeholder and the real grid, reloading
        /// the grid when switched on.
        /// </summary>
        public Result OnLimitedRequestTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bRequestType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByRequestType"));
            if (!bRequestType)
            {
                if (GetStateValue("UCCRequestTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCRequestTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyRequestTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCRequestTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCRequestTypeGridName"));
                    SwapView(strGridName, PagePath + "/RequestTypeGrid.ascx");
                    LoadRequestTypeGrid();
                }
            }
            return rslt;
        }

        /// <summary>
        /// Fills the request type grid with every service request type and preselects the keys
        /// saved in ServiceRequestTypesToView. The saved preference is only read when the types
        /// load with data, so an empty type list leaves the grid untouched.
        /// </summary>
        private void LoadRequestTypeGrid()
        {
            Grid grd = (Grid)this.FindControl(GetDecoratedName("RequestTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("RequestTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcRequestType");
                dt.Columns.Add("gcDescription");

                Result rslt = Result.Success;
                IServiceRequestTypeCollection srTypesCollection = (IServiceRequestTypeCollection)NewComponent("Welririx.CRM.ServiceRequestTypeCollection");
                if (srTypesCollection != null)
                {
                    rslt = srTypesCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (IServiceRequestType rt in srTypesCollection)
                            dt.Rows.Add(new object[] { rt.RequestTypeKey, rt.RequestType, rt.RequestDescription });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object requestTypes = prefs.Get("Welririx8", "Roadway", "ServiceRequestTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (requestTypes != null)
                        {
                            string strRequestTypes = Convert.ToString(requestTypes);
                            string[] strRequestTypesKeys = strRequestTypes.Split(',');
                            foreach (string reqTypeKey in strRequestTypesKeys)
                            {
                                if (reqTypeKey.Length > 0)
                                {
                                    string filter = "gcKey = " + reqTypeKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    // The matched key is taken from the row itself, a boxed int
                                    // from the typed column, so it equals the values ReorderGrid
                                    // compares.
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }

                        ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        /// <summary>
        /// Joins the "Key" cells of the selected request rows with commas and trims the last one,
        /// such as "3,8"; LoadRequestTypeGrid splits this format.
        /// </summary>
        private string GetRequestTypePreferences()
        {
            string requestKeys = "";
            GridState state = (GridState)GetControlValueContaining("RequestTypeGrid");
            foreach (GridState.GridRow row in state.SelectedRows)
                requestKeys += row.Cells.GetByInternalColumnID("Key").Value + ",";

            if (requestKeys.EndsWith(","))
                requestKeys = requestKeys.Substring(0, requestKeys.Length - 1);

            return requestKeys;
        }



        #endregion

        /// <summary>
        /// A missing preference counts as false. The checkbox is set only if present, but the
        /// preference value is returned either way, so callers can still decide whether to load a
        /// type grid.
        /// </summary>
        private bool SetCheckBoxFromPreferences(string PreferenceID, string CheckBoxID)
        {
            bool bCheck = false;
            UserPreferences prefs = CurrentUser.Preferences;
            object objPref = prefs.Get("Welririx8", "Roadway", PreferenceID);
            if (objPref != null)
                bCheck = (bool)objPref;

            Welririx.UI.Web.Controls.CheckBox cb = (Welririx.UI.Web.Controls.CheckBox)FindControl(GetDecoratedName(CheckBoxID));
            if (cb != null)
                cb.Checked = bCheck;

            return bCheck;
        }

        /// <summary>
        /// A missing control is saved as false; the preference is written every time and the saved
        /// value is returned.
        /// </summary>
        private bool SetPreferencesFromCheckBox(string CheckBoxID, string PreferenceID)
        {
            bool Check = (GetControlValueContaining(CheckBoxID) == null) ? false : (bool)GetControlValueContaining(CheckBoxID);
            UserPreferences prefs = CurrentUser.Preferences;
            prefs.Set(Check, "Welririx8", "Roadway", PreferenceID);

            return Check;
        }

        #region UsePermitTabPage

        /// <summary>
        /// Restores the use permit tab for users with the CDR Use license, following the service
        /// request pattern with the permit type grid.
        /// </summary>
        protected void LoadAndRestoreUsePermitSettings(TabPage tpUsePermit)
        {
            tpUsePermit.LoadContent(PagePath + "/PrefsUsePermitSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("UsePermitRange"));
            if (srRange != null)
            {
                DateTime dtStart = (DateTime)GetStateValue("UsePermitStartDate");
                if (dtStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = dtStart.Date.ToShortDateString();

                DateTime dtEnd = (DateTime)GetStateValue("UsePermitEndDate");
                if (dtEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = dtEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("ShowIncompleteUsePermits", "cbShowIncompleteUsePermits");
            // completed
            SetCheckBoxFromPreferences("ShowCompletedUsePermits", "cbShowCompletedUsePermits");
            // has attached asset
            SetCheckBoxFromPreferences("ShowAttachedAssetsForUsePermits", "cbShowAttachedAssetUsePermits");
            // limited by permit type
            bool bPermitType = SetCheckBoxFromPreferences("ShowLimitedByUsePermitType", "cbLimitedByPermitType");
            string strGridName = GetDecoratedName("UCCPermitTypeGrid");

            SaveStateValue("UCCPermitTypeGridName", strGridName);
            if (bPermitType)
            {
                SwapView(strGridName, PagePath + "/PermitTypeGrid.ascx");
                LoadPermitTypeGrid();
            }
        }
        /// <summary>
        /// Swaps the use permit type slot between the empty placeholder and the real grid,
        /// reloading it when switched on.
        /// </summary>
        public Result OnLimitedPermitTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bPermitType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByPermitType"));
            if (!bPermitType)
            {
                if (GetStateValue("UCCPermitTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCPermitTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyPermitTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCPermitTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCPermitTypeGridName"));
                    SwapView(strGridName, PagePath + "/PermitTypeGrid.ascx");
                    LoadPermitTypeGrid();
                }
            }
            return rslt;
        }
        /// <summary>
        /// Fills the use permit type grid from the application type collection and preselects the
        /// keys saved in UsePermitTypesToView.
        /// </summary>
        private void LoadPermitTypeGrid()
        {
            Result rslt = Result.Success;

            Grid grd = (Grid)this.FindControl(GetDecoratedName("PermitTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("PermitTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcPermitType");
                dt.Columns.Add("gcDescription");

                Welririx.CDR.Use.IApplicationTypeCollection ptCollection = (Welririx.CDR.Use.IApplicationTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCollection");
                if (ptCollection != null)
                {
                    rslt = ptCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (Welririx.CDR.Use.IApplicationType pt in ptCollection)
                            dt.Rows.Add(new object[] { pt.ApplicationTypeKey, pt.ApplicationType, pt.Description });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object permitTypes = prefs.Get("Welririx8", "Roadway", "UsePermitTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (permitTypes != null)
                        {
                            string strPermitTypes = Convert.ToString(permitTypes);
                            string[] strPermitTypesKeys = strPermitTypes.Split(',');
                            foreach (string permitKey in strPermitTypesKeys)
                            {
                                if (permitKey.Length > 0)
                                {
                                    string filter = "gcKey = " + permitKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }
                        rslt = ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        #endregion

        #region CDRTabPage

        /// <summary>
        /// Restores the CDR building tab: its date range, three checkboxes, and the building type
        /// grid when limiting is on.
        /// </summary>
        protected void LoadAndRestoreBuildingPermitSettings(TabPage tpBldgPermit)
        {
            tpBldgPermit.LoadContent(PagePath + "/PrefsCDRBuildingSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("srBldgAppRange"));
            if (srRange != null)
            {
                DateTime dtStart = (DateTime)GetStateValue("CDRBuildingStartDate");
                if (dtStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = dtStart.Date.ToShortDateString();

                DateTime dtEnd = (DateTime)GetStateValue("CDRBuildingEndDate");
                if (dtEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = dtEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("CDRBldgShowNotFinalized", "cbShowNotFinalizedBldgPermits");
            // completed
            SetCheckBoxFromPreferences("CDRBldgShowFinalized", "cbShowFinalizedBldgPermits");
            // has attached asset
            SetCheckBoxFromPreferences("CDRBldgShowAttachedAssets", "cbShowAttachedAssetBldgPermits");
            // limited by permit type
            bool bPermitType = SetCheckBoxFromPreferences("CDRBldgShowLimitedByType", "cbLimitedByBuildingType");
            string strGridName = GetDecoratedName("UCCBldgTypeGrid");

            // The slot name is stored under the key OnLimitedBldgTypeChangeRule reads and
            // CleanUpStateSettings clears.
            SaveStateValue("UCCBuildingTypeGridName", strGridName);
            if (bPermitType)
            {
                SwapView(strGridName, PagePath + "/PrefsCDRBldgTypeGrid.ascx");
                LoadBLDGTypeGrid();
            }
        }
        /// <summary>
        /// Swaps the building type slot; all CDR modules share the same empty placeholder control.
        /// </summary>
        public Result OnLimitedBldgTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bPermitType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByBuildingType"));
            if (!bPermitType)
            {
                if (GetStateValue("UCCBuildingTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCBuildingTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyPermitTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCBuildingTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCBuildingTypeGridName"));
                    SwapView(strGridName, PagePath + "/PrefsCDRBldgTypeGrid.ascx");
                    LoadBLDGTypeGrid();
                }
            }
            return rslt;
        }
        /// <summary>
        /// Fills the building application type grid and preselects the keys saved in
        /// CDRBldgPermitTypesToView; the grid ID matches the one SetCDRPreferences reads.
        /// </summary>
        private void LoadBLDGTypeGrid()
        {
            Result rslt = Result.Success;

            Grid grd = (Grid)this.FindControl(GetDecoratedName("CDRBuildingTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("CDRBuildingTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcPermitType");
                dt.Columns.Add("gcDescription");

                Welririx.CDR.Building.IApplicationTypeCollection ptCollection = NewComponent<Welririx.CDR.Building.IApplicationTypeCollection>();
                if (ptCollection != null)
                {
                    rslt = ptCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (Welririx.CDR.Building.IApplicationType pt in ptCollection)
                            dt.Rows.Add(new object[] { pt.ApplicationTypeKey, pt.ApplicationType, pt.Description });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object permitTypes = prefs.Get("Welririx8", "Roadway", "CDRBldgPermitTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (permitTypes != null)
                        {
                            string strPermitTypes = Convert.ToString(permitTypes);
                            string[] strPermitTypesKeys = strPermitTypes.Split(',');
                            foreach (string permitKey in strPermitTypesKeys)
                            {
                                if (permitKey.Length > 0)
                                {
                                    string filter = "gcKey = " + permitKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }
                        rslt = ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the CDR license tab; its checkboxes map to the CDRLic preferences and its slot
        /// name is saved for OnLimitedLicTypeChangeRule.
        /// </summary>
        protected void LoadAndRestoreLicensePermitSettings(TabPage tpLicPermit)
        {
            tpLicPermit.LoadContent(PagePath + "/PrefsCDRLicenseSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("srLicAppRange"));
            if (srRange != null)
            {
                DateTime dtStart = (DateTime)GetStateValue("CDRLicenseStartDate");
                if (dtStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = dtStart.Date.ToShortDateString();

                DateTime dtEnd = (DateTime)GetStateValue("CDRLicenseEndDate");
                if (dtEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = dtEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("CDRLicShowNotFinalized", "cbShowNotExpiredLicense");
            // completed
            SetCheckBoxFromPreferences("CDRLicShowFinalized", "cbShowExpiredLicense");
            // has attached asset
            SetCheckBoxFromPreferences("CDRLicShowAttachedAssets", "cbShowAttachedAssetLicense");
            // limited by permit type
            bool bPermitType = SetCheckBoxFromPreferences("CDRLicShowLimitedByType", "cbLimitedByLicenseType");
            string strGridName = GetDecoratedName("UCCLicTypeGrid");

            SaveStateValue("UCCLicenseTypeGridName", strGridName);
            if (bPermitType)
            {
                SwapView(strGridName, PagePath + "/PrefsCDRLicTypeGrid.ascx");
                LoadLICTypeGrid();
            }
        }
        /// <summary>
        /// Swaps the license type slot between the placeholder and the real grid, reloading it when
        /// switched on.
        /// </summary>
        public Result OnLimitedLicTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bPermitType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByLicenseType"));
            if (!bPermitType)
            {
                if (GetStateValue("UCCLicenseTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCLicenseTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyPermitTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCLicenseTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCLicenseTypeGridName"));
                    SwapView(strGridName, PagePath + "/PrefsCDRLicTypeGrid.ascx");
                    LoadLICTypeGrid();
                }
            }
            return rslt;
        }
        /// <summary>
        /// Fills the license type grid from the license type collection and preselects the keys
        /// saved in CDRLicPermitTypesToView.
        /// </summary>
        private void LoadLICTypeGrid()
        {
            Result rslt = Result.Success;

            Grid grd = (Grid)this.FindControl(GetDecoratedName("CDRLicenseTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("CDRLicenseTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcPermitType");
                dt.Columns.Add("gcDescription");

                ILicenseTypeCollection ptCollection = NewComponent<ILicenseTypeCollection>();
                if (ptCollection != null)
                {
                    rslt = ptCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (ILicenseType pt in ptCollection)
                            dt.Rows.Add(new object[] { pt.LicenseTypeKey, pt.LicenseType, pt.Description });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object permitTypes = prefs.Get("Welririx8", "Roadway", "CDRLicPermitTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (permitTypes != null)
                        {
                            string strPermitTypes = Convert.ToString(permitTypes);
                            string[] strPermitTypesKeys = strPermitTypes.Split(',');
                            foreach (string permitKey in strPermitTypesKeys)
                            {
                                if (permitKey.Length > 0)
                                {
                                    string filter = "gcKey = " + permitKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }
                        rslt = ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the CDR case tab; its checkboxes map to the CDRCase preferences and its slot
        /// name is saved for OnLimitedCaseTypeChangeRule.
        /// </summary>
        protected void LoadAndRestoreCasePermitSettings(TabPage tpCasePermit)
        {
            tpCasePermit.LoadContent(PagePath + "/PrefsCDRCaseSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("srCaseAppRange"));
            if (srRange != null)
            {
                DateTime dtStart = (DateTime)GetStateValue("CDRCaseStartDate");
                if (dtStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = dtStart.Date.ToShortDateString();

                DateTime dtEnd = (DateTime)GetStateValue("CDRCaseEndDate");
                if (dtEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = dtEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("CDRCaseShowNotResolved", "cbShowNotResolvedCase");
            // completed
            SetCheckBoxFromPreferences("CDRCaseShowResolved", "cbShowResolvedCase");
            // has attached asset
            SetCheckBoxFromPreferences("CDRCaseShowAttachedAssets", "cbShowAttachedAssetCase");
            // limited by permit type
            bool bPermitType = SetCheckBoxFromPreferences("CDRCaseShowLimitedByType", "cbLimitedByCaseType");
            string strGridName = GetDecoratedName("UCCCaseTypeGrid");

            SaveStateValue("UCCCaseTypeGridName", strGridName);
            if (bPermitType)
            {
                SwapView(strGridName, PagePath + "/PrefsCDRCaseTypeGrid.ascx");
                LoadCASETypeGrid();
            }
        }
        /// <summary>
        /// Swaps the case type slot between the placeholder and the real grid, reloading it when
        /// switched on.
        /// </summary>
        public Result OnLimitedCaseTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bPermitType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByCaseType"));
            if (!bPermitType)
            {
                if (GetStateValue("UCCCaseTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCCaseTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyPermitTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCCaseTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCCaseTypeGridName"));
                    SwapView(strGridName, PagePath + "/PrefsCDRCaseTypeGrid.ascx");
                    LoadCASETypeGrid();
                }
            }
            return rslt;
        }
        /// <summary>
        /// Fills the case type grid from the case type collection and preselects the keys saved in
        /// CDRCasePermitTypesToView.
        /// </summary>
        private void LoadCASETypeGrid()
        {
            Result rslt = Result.Success;

            Grid grd = (Grid)this.FindControl(GetDecoratedName("CDRCaseTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("CDRCaseTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcPermitType");
                dt.Columns.Add("gcDescription");

                ICaseTypeCollection ptCollection = NewComponent<ICaseTypeCollection>();
                if (ptCollection != null)
                {
                    rslt = ptCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (ICaseType pt in ptCollection)
                            dt.Rows.Add(new object[] { pt.CaseTypeKey, pt.CaseType, pt.Description });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object permitTypes = prefs.Get("Welririx8", "Roadway", "CDRCasePermitTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (permitTypes != null)
                        {
                            string strPermitTypes = Convert.ToString(permitTypes);
                            string[] strPermitTypesKeys = strPermitTypes.Split(',');
                            foreach (string permitKey in strPermitTypesKeys)
                            {
                                if (permitKey.Length > 0)
                                {
                                    string filter = "gcKey = " + permitKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }
                        rslt = ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the CDR planning tab; its checkboxes map to the CDRPlan preferences and its
        /// slot name is saved for OnLimitedPlanTypeChangeRule.
        /// </summary>
        protected void LoadAndRestorePlanningPermitSettings(TabPage tpPlanPermit)
        {
            tpPlanPermit.LoadContent(PagePath + "/PrefsCDRPlanSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("srPlanAppRange"));
            if (srRange != null)
            {
                DateTime dtStart = (DateTime)GetStateValue("CDRPlanningStartDate");
                if (dtStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = dtStart.Date.ToShortDateString();

                DateTime dtEnd = (DateTime)GetStateValue("CDRPlanningEndDate");
                if (dtEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = dtEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("CDRPlanShowNotFinalized", "cbShowNotFinalizedPlanning");
            // completed
            SetCheckBoxFromPreferences("CDRPlanShowFinalized", "cbShowFinalizedPlanning");
            // has attached asset
            SetCheckBoxFromPreferences("CDRPlanShowAttachedAssets", "cbShowAttachedAssetPlanning");
            // limited by permit type
            bool bPermitType = SetCheckBoxFromPreferences("CDRPlanShowLimitedByType", "cbLimitedByPlanningType");
            string strGridName = GetDecoratedName("UCCPlanTypeGrid");

            SaveStateValue("UCCPlanningTypeGridName", strGridName);
            if (bPermitType)
            {
                SwapView(strGridName, PagePath + "/PrefsCDRPlanTypeGrid.ascx");
                LoadPLANTypeGrid();
            }
        }
        /// <summary>
        /// Swaps the planning type slot between the placeholder and the real grid, reloading it
        /// when switched on.
        /// </summary>
        public Result OnLimitedPlanTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bPermitType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByPlanningType"));
            if (!bPermitType)
            {
                if (GetStateValue("UCCPlanningTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCPlanningTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyPermitTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCPlanningTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCPlanningTypeGridName"));
                    SwapView(strGridName, PagePath + "/PrefsCDRPlanTypeGrid.ascx");
                    LoadPLANTypeGrid();
                }
            }
            return rslt;
        }
        /// <summary>
        /// Fills the planning application type grid and preselects the keys saved in
        /// CDRPlanPermitTypesToView.
        /// </summary>
        private void LoadPLANTypeGrid()
        {
            Result rslt = Result.Success;

            Grid grd = (Grid)this.FindControl(GetDecoratedName("CDRPlanTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("CDRPlanTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcPermitType");
                dt.Columns.Add("gcDescription");

                Welririx.CDR.Planning.IApplicationTypeCollection ptCollection = NewComponent<Welririx.CDR.Planning.IApplicationTypeCollection>();
                if (ptCollection != null)
                {
                    rslt = ptCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (Welririx.CDR.Planning.IApplicationType pt in ptCollection)
                            dt.Rows.Add(new object[] { pt.ApplicationTypeKey, pt.ApplicationType, pt.Description });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object permitTypes = prefs.Get("Welririx8", "Roadway", "CDRPlanPermitTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (permitTypes != null)
                        {
                            string strPermitTypes = Convert.ToString(permitTypes);
                            string[] strPermitTypesKeys = strPermitTypes.Split(',');
                            foreach (string permitKey in strPermitTypesKeys)
                            {
                                if (permitKey.Length > 0)
                                {
                                    string filter = "gcKey = " + permitKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }
                        rslt = ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the CDR project tab; its checkboxes map to the CDRProj preferences and its slot
        /// name is saved for OnLimitedProjTypeChangeRule.
        /// </summary>
        protected void LoadAndRestoreProjectPermitSettings(TabPage tpProjPermit)
        {
            tpProjPermit.LoadContent(PagePath + "/PrefsCDRProjSection.ascx");

            SearchRange srRange = (SearchRange)this.FindControl(GetDecoratedName("srProjAppRange"));
            if (srRange != null)
            {
                DateTime dtStart = (DateTime)GetStateValue("CDRProjectStartDate");
                if (dtStart != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[0]).Text = dtStart.Date.ToShortDateString();

                DateTime dtEnd = (DateTime)GetStateValue("CDRProjectEndDate");
                if (dtEnd != NullDefault.DateTimeDefault)
                    ((TextBox)srRange.Items[1]).Text = dtEnd.Date.ToShortDateString();
            }

            // incomplete
            SetCheckBoxFromPreferences("CDRProjShowNotFinalized", "cbShowNotFinalizedProject");
            // completed
            SetCheckBoxFromPreferences("CDRProjShowFinalized", "cbShowFinalizedProject");
            // has attached asset
            SetCheckBoxFromPreferences("CDRProjShowAttachedAssets", "cbShowAttachedAssetProject");
            // limited by permit type
            bool bPermitType = SetCheckBoxFromPreferences("CDRProjShowLimitedByType", "cbLimitedByProjectType");
            string strGridName = GetDecoratedName("UCCProjTypeGrid");

            SaveStateValue("UCCProjectTypeGridName", strGridName);
            if (bPermitType)
            {
                SwapView(strGridName, PagePath + "/PrefsCDRProjTypeGrid.ascx");
                LoadPROJTypeGrid();
            }
        }
        /// <summary>
        /// Swaps the project type slot between the placeholder and the real grid, reloading it when
        /// switched on.
        /// </summary>
        public Result OnLimitedProjTypeChangeRule()
        {
            Result rslt = Result.Success;

            bool bPermitType = Convert.ToBoolean(GetControlValueContaining("cbLimitedByProjectType"));
            if (!bPermitType)
            {
                if (GetStateValue("UCCProjectTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCProjectTypeGridName"));
                    SwapView(strGridName, PagePath + "/EmptyPermitTypeGrid.ascx");
                }
            }
            else
            {
                if (GetStateValue("UCCProjectTypeGridName") != null)
                {
                    string strGridName = Convert.ToString(GetStateValue("UCCProjectTypeGridName"));
                    SwapView(strGridName, PagePath + "/PrefsCDRProjTypeGrid.ascx");
                    LoadPROJTypeGrid();
                }
            }
            return rslt;
        }
        /// <summary>
        /// Fills the project application type grid and preselects the keys saved in
        /// CDRProjPermitTypesToView.
        /// </summary>
        private void LoadPROJTypeGrid()
        {
            Result rslt = Result.Success;

            Grid grd = (Grid)this.FindControl(GetDecoratedName("CDRProjTypeGrid"));
            GridState state = null;
            if (grd != null)
            {
                state = grd.State;
            }
            else
            {
                state = GetControlValContaining("CDRProjTypeGrid") as GridState;
            }

            DataTable dt = new DataTable();
            if (state != null)
            {
                DataColumn colTypeKey = new DataColumn("gcKey", typeof(int));
                dt.Columns.Add(colTypeKey);
                dt.Columns.Add("gcPermitType");
                dt.Columns.Add("gcDescription");

                Welririx.CDR.Project.IApplicationTypeCollection ptCollection = NewComponent<Welririx.CDR.Project.IApplicationTypeCollection>();
                if (ptCollection != null)
                {
                    rslt = ptCollection.Load();
                    if (rslt.IsSuccess && !rslt.IsNoDataFound)
                    {
                        foreach (Welririx.CDR.Project.IApplicationType pt in ptCollection)
                            dt.Rows.Add(new object[] { pt.ApplicationTypeKey, pt.ApplicationType, pt.Description });

                        UserPreferences prefs = CurrentUser.Preferences;
                        object permitTypes = prefs.Get("Welririx8", "Roadway", "CDRProjPermitTypesToView");

                        ArrayList matchedRows = new ArrayList();
                        if (permitTypes != null)
                        {
                            string strPermitTypes = Convert.ToString(permitTypes);
                            string[] strPermitTypesKeys = strPermitTypes.Split(',');
                            foreach (string permitKey in strPermitTypesKeys)
                            {
                                if (permitKey.Length > 0)
                                {
                                    string filter = "gcKey = " + permitKey;
                                    DataRow[] matchedRow = dt.Select(filter);
                                    if (matchedRow.Length == 1)
                                        matchedRows.Add(matchedRow[0][colTypeKey]);
                                }
                            }
                        }
                        rslt = ReorderGrid(dt, matchedRows, state, colTypeKey);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by every permit type grid: joins the "Key" cells of the named grid's selected
        /// rows with commas and trims the last one, so keys 2 and 5 give "2,5". The Load*TypeGrid
        /// methods split the same format.
        /// </summary>
        private string GetPermitTypePreferences(string GridName)
        {
            string permitKeys = "";
            GridState state = (GridState)GetControlValueContaining(GridName);
            foreach (GridState.GridRow row in state.SelectedRows)
                permitKeys += row.Cells.GetByInternalColumnID("Key").Value + ",";

            if (permitKeys.EndsWith(","))
                permitKeys = permitKeys.Substring(0, permitKeys.Length - 1);

            return permitKeys;
        }

        #endregion
    }
}
