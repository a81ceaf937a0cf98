/*
 * Drives a modal settings dialog for viewing roadway condition. InitView takes a hashtable of
 * roadway info and opens the page. InitialLoad fills in the roadway ID, the from and to distances,
 * zoom, date, the unit drop-downs and a local list of distinct inspection types. SaveSetting
 * writes user preferences, converts the distances back to feet, collects the checked inspection
 * types and hands the updated hashtable to the parent applet. The hashtable and the three current
 * unit names are saved to state and restored between requests, so the unit-change handlers know
 * which unit each box currently holds.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Xml;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Summary description for CondViewerSettingApplet.
    /// </summary>
     public class CondViewerSettingApplet : ChildVisualApplet
    {
        /// <summary>
        /// Path appended to ServerApplication.Path to find the XML file whose
        /// ROADWAY/UNITSOFMEASURE/UOM entries fill the unit drop-downs.
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";

        #region Private Variables

        /// <summary>
        /// Unit names currently shown by the measure, from and to boxes; ChangeMeasurement1 and
        /// ChangeMeasurement2 convert from these, and InitialLoad resets all three to the user's
        /// preferred unit.
        /// </summary>
        private String defMeasure = "feet";
        private String defMeasure1 = "feet";
        private String defMeasure2 = "feet";
        /// <summary>
        /// Hashtable received in InitView and handed back to the parent on save; InitialLoad needs
        /// RoadwayKey as an int and RoadwayStart and RoadwayEnd as doubles in feet, and SaveSetting
        /// adds Completed and Inspections.
        /// </summary>
        private Hashtable roadInfo;

        // the url to load the aspx file
        protected override string PageUrl
        {
            get
            {
                return base.PagePath + "/CondViewerSetting.aspx";
            }
        }


        #endregion

        /// <summary>
        /// Clears and then registers the two collections that InitialLoad later fetches by the IDs
        /// RoadwayServiceInsps and ServiceInspTypes; clearing first keeps a repeat call from adding
        /// them twice. An exception is shown in an error box and the base result is still returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result resultCode = Result.Success;
            try
            {
                resultCode = base.SetDefaultValues();

                if (CompList != null)
                {
                    CompList.Clear();
                }

                // ADD THE COLLECTION
                CompList.Add("Welririx.AssetManagement.Roadway.RoadwayServiceInspectionCollection", "RoadwayServiceInsps");
                CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionTypeCollection", "ServiceInspTypes");
            }
            catch (Exception exp)
            {
                base.OpenErrorBox(exp);
            }

            return resultCode;
        }

        /// <summary>
        /// Restores the roadway hashtable and unit names written by SaveStateSettings, so handlers
        /// on a later request see the values left by the previous one.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result rslt = base.RetrieveStateSettings();
           
            roadInfo = (Hashtable)GetStateValue("RoadInfo");

            defMeasure = (string)(GetStateValue("DefMeasure"));
            defMeasure1 = (string)(GetStateValue("DefMeasure1"));
            defMeasure2 = (string)(GetStateValue("DefMeasure2"));

            return rslt;
        }


        /// <summary>
        /// Stores the same four keys that RetrieveStateSettings reads; a key renamed here must also
        /// be renamed there and in CleanUpStateSettings.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            this.SaveStateValue("RoadInfo", roadInfo);
         

            this.SaveStateValue("DefMeasure", defMeasure);
            this.SaveStateValue("DefMeasure1", defMeasure1);
            this.SaveStateValue("DefMeasure2", defMeasure2);

        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            
            this.ClearStateValue("RoadInfo");
            this.ClearStateValue("DefMeasure");
            this.ClearStateValue("DefMeasure1");
            this.ClearStateValue("DefMeasure2");
            
        }


        /// <summary>
        /// Keeps the caller's hashtable as the shared roadInfo, looks up the dialog title through a
        /// temporary Roadway component, and opens the page as a 700 by 536 modal window.
        /// </summary>
        public Result InitView(Hashtable initInfo)
        {
            String sTitle = "";
            roadInfo = initInfo;

            IRoadway rdyTemp = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
           
            ServerApplication.Strings.LoadLocalString(ref sTitle, rdyTemp, "CondViewerSettingApplet_Setup");
            return OpenModalWindow(this.PageUrl, 700, 536, sTitle);//pass in the title of the page
        }


        /// <summary>
        /// Fills the dialog from roadInfo by loading the roadway and its service inspections; each
        /// later step runs only while rslt is still successful.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result rslt = Result.Success;
            Hashtable activityTypes = new Hashtable();
            int roadwayKey = (int)roadInfo["RoadwayKey"];

            // Roadway keys of 1 or less skip all loading, and the method returns Success with the
            // dialog left unfilled.
            if (roadwayKey > 1)
            {
                IRoadway rdy = (IRoadway)(NewComponent("Welririx.AssetManagement.Roadway.Roadway"));
                rdy.AssetKey = roadwayKey;
                rdy.LoadByKey();

                IRoadwayServiceInspectionCollection roadInspCol = (IRoadwayServiceInspectionCollection)CompList.GetByID("RoadwayServiceInsps");
                roadInspCol.Asset = roadwayKey;
                rslt = roadInspCol.Load();

                if (rslt.IsSuccess && (rslt.Code != Result.NoDataFound.Code))
                {
                    // Collects each inspection's type into a hashtable keyed by InspectionTypeKey,
                    // so each type appears once; inspections of types 4, 4 and 7 give two entries.
                    // After the loop, rslt holds the outcome of the last type load, and the
                    // following steps test that value.
                    foreach (IRoadwayServiceInspection rs in roadInspCol)
                    {
                        // get the type
                        rslt = rs.InspectionType.Load();
                        if (rslt.IsSuccess && (rslt.Code != Result.NoDataFound.Code))
                        {
                            int typeKey = rs.InspectionType.InspectionTypeKey;
                            if (!activityTypes.ContainsKey(typeKey))
                            {
                                activityTypes.Add(typeKey, rs.InspectionType);
                            }
                        }
                    }
                }

                if (rslt.IsSuccess)
                {
                    // create a local Service Inspection type collection
                    IServiceInspectionTypeCollection activityColl = (IServiceInspectionTypeCollection)CompList.GetByID("ServiceInspTypes");

                    // The local type collection is cleared and then refilled from the hashtable,
                    // so it holds only the distinct types of this roadway.
                    rslt = activityColl.Clear();
                    if (rslt.IsSuccess)
                    {
                        IDictionaryEnumerator enumer = activityTypes.GetEnumerator();
                        while (enumer.MoveNext())
                        {
                            activityColl.Add((IServiceInspectionType)(enumer.Value));
                        }
                    }    
                }

                if (rslt.IsSuccess)
                {
                    

                    rslt = SetControlValue("roadwayEditBox", rdy.ID);

                    if (rslt.IsSuccess)
                    {
                        // The zoom preference is kept as a percent while the drop-down uses a
                        // fraction: a stored 150 becomes 1.5, which is shown as the value "1.5".
                        object zoomPercentPref = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ZoomPercent");
                        if (zoomPercentPref != null)
                        {
                            string text = "";
                            double value = (double)zoomPercentPref / 100.0;
                            DropDownExtendedValue dropValue = new DropDownExtendedValue(text, value.ToString());
                            SetControlValue("zoomDropDown", dropValue);
                        }
                       string pref = (string)(CurrentUser.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure"));
                       if (pref == null)
                       {
                           pref = "Feet"; // default to feet
                       }

                       // The roadInfo distances are in feet and are shown in the preferred unit;
                       // all three current-unit fields are set to that unit to match.
                       double fromValue = InspIndexViewerApplet.FromFeet((double)roadInfo["RoadwayStart"], pref);
                       double toValue = InspIndexViewerApplet.FromFeet((double)roadInfo["RoadwayEnd"], pref);

                       defMeasure = pref;
                       defMeasure1 = pref;
                       defMeasure2 = pref;

                       rslt = SetControlValue("fromEditBox", fromValue.ToString());

                       if (rslt.IsSuccess)
                       {
                           rslt = SetControlValue("toEditBox", toValue.ToString());
                       }

                       if (rslt.IsSuccess)
                       {
                           rslt = SetControlValue("completedEditBox", ServerApplication.GetDateNow());
                       }

                    }

                    if (rslt.IsSuccess)
                    {
                        CondViewerSetting p = Page as CondViewerSetting;

                        DropDownBox uomBox = p.UOMbox;
                        DropDownBox fromUomBox = p.UOMbox1;
                        DropDownBox toUomBox = p.UOMbox2;

                        String text;
                        UnitOfMeasure unit;
                        XmlDocument pDoc = null;
                        // The += combines the config load result with the earlier one, so a failed
                        // load stops the drop-downs from being filled.
                        rslt += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref pDoc);

                        if (rslt.IsSuccess)
                        {
                            // Grab the nodelist of devices from the config file
                            XmlNodeList UOMNodeList = pDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");

                            // Go through each device
                            foreach (XmlNode UOMNode in UOMNodeList)
                            {
                                // Each UOM name is looked up as a LENGTH unit; names with no
                                // configured unit are skipped, and the same items go into all
                                // three drop-downs.
                                text = UOMNode.Attributes["name"].Value;

                                // Get the UOM from the ServerApplication object.
                                unit = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", text);
                                if (unit != null)
                                {
                                    uomBox.Items.Add(new DropDownItem(unit.UnitName, text, ""));
                                    fromUomBox.Items.Add(new DropDownItem(unit.UnitName, text, ""));
                                    toUomBox.Items.Add(new DropDownItem(unit.UnitName, text, ""));
                                }
                            }
                        }

                        // Selects each drop-down's current unit; these results are not added to
                        // rslt.
                        SetControlValue(uomBox.ClientID, defMeasure);
                        SetControlValue(fromUomBox.ClientID, defMeasure1);
                        SetControlValue(toUomBox.ClientID, defMeasure2);
                    }

                    if (rslt.IsSuccess)
                    {

                        // show or hide toolbar
                        object showRoadwayMapPref = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowRoadwayMap");

                        if (showRoadwayMapPref != null)
                        {
                            this.SetControlValue("cbShowRoadway", (bool)showRoadwayMapPref);
                        }

                    }

                }



            }

            return rslt;
        }

        

        /// <summary>
        /// Writes the unit and zoom preferences, updates roadInfo and passes it to the parent's
        /// SaveSettingInfo handler. The modal dialog closes only if that handler succeeds, so a
        /// failure leaves it open.
        /// </summary>
        public Result SaveSetting()
        {
            Result rslt = Result.Success;
            string measure = GetControlValContaining<String>("measureDropDown");

            CurrentUser.Preferences.Set(measure, "Welririx8", "Roadway", "UnitOfMeasure");

            string zoomValue = (string)(GetControlValue("zoomDropDown"));

            // Reverses the fraction used for display, so "1.5" is stored as 150.
            CurrentUser.Preferences.Set(double.Parse(zoomValue) * 100.0, "Welririx8", "Roadway", "ZoomPercent");
            ((ObjectPreferences)CurrentUser.Preferences).Save();

            // Each distance is converted back to feet from whatever unit its box now shows, so
            // roadInfo keeps feet whatever the user picked.
            roadInfo["RoadwayStart"] = InspIndexViewerApplet.ToFeet((double)GetControlValue("fromEditBox"), GetControlValContaining<String>("DropDownBox1"));
            roadInfo["RoadwayEnd"] = InspIndexViewerApplet.ToFeet((double)GetControlValue("toEditBox"), GetControlValContaining<String>("DropDownBox2"));
            
            roadInfo["Completed"] = (DateTime)GetControlValue("completedEditBox");

            ArrayList checkedList = new ArrayList();
            GridState activityGrid = (GridState)(GetControlValueContaining("inspTypeGrid"));
            // Only selected grid rows count; their InspectionTypeKey values become an ArrayList
            // under Inspections, which is empty when nothing is selected.
            foreach (GridState.GridRow row in activityGrid.SelectedRows)
            {
                checkedList.Add((int)(row.Cells.GetByInternalColumnID("InspectionTypeKey").Value));
            }

            roadInfo["Inspections"] = checkedList;

            bool showRoadway = (bool)GetControlValueContaining("cbShowRoadway");

            CurrentUser.Preferences.Set(showRoadway, "Welririx8", "Roadway", "ShowRoadwayMap");

            VisualDelegate vD = ParentDelegate;
            rslt = VisualApplet.CallEventProc(vD.AppletID, vD.Moniker, "SaveSettingInfo", null, null, VContext.Page, null, roadInfo);
            if (rslt.IsSuccess)
            {
               
                rslt = CloseModalView(true);
            }

            return rslt;
        }

        /// <summary>
        /// Converts the from value out of the unit in defMeasure1 into the unit just picked in
        /// DropDownBox1, then records that unit so the next change converts from it. Without that
        /// update, a second change would start from the wrong unit.
        /// </summary>
        public Result ChangeMeasurement1()
        {
            Result rslt = Result.Success;

            string toUom = (string)GetControlValue("DropDownBox1");
            double currentValue = (Double)GetControlValue("fromEditBox");
            LinearUnit from = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(defMeasure1);
            LinearUnit to = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(toUom);
            currentValue = LinearUnit.Convert(currentValue, from, to);

            if (rslt.IsSuccess)
            {
                SetControlValue("fromEditBox", currentValue.ToString());
            }
            defMeasure1 = toUom;
            return rslt;
        
        }

        /// <summary>
        /// Does the same conversion as ChangeMeasurement1 for the to box, using DropDownBox2 and
        /// defMeasure2.
        /// </summary>
        public Result ChangeMeasurement2()
        {
            {
                Result rslt = Result.Success;

                string toUom = (string)GetControlValue("DropDownBox2");
                double currentValue = (Double)GetControlValue("toEditBox");
                LinearUnit from = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(defMeasure2);
                LinearUnit to = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(toUom);
                currentValue = LinearUnit.Convert(currentValue, from, to);

                if (rslt.IsSuccess)
                {
                    SetControlValue("toEditBox", currentValue.ToString());
                }
                defMeasure2 = toUom;
                return rslt;
            }

        }

        


    }

}
