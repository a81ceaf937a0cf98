/*
 * Opens a roadway viewer page for one roadway section and hosts a child applet that renders it.
 * SetDefaultValues must run first so that CompList holds the roadway component. InitView then
 * loads that roadway by key, clamps the requested footage range to its length and saves the range,
 * view width, feature type and today's date as state values before switching to the viewer page.
 * InitialLoad later reads those values back, passes them to the child applet and removes several
 * predefined buttons from the navigation bar.
 */
using System;
using Welririx.Core;
using Welririx.Core.UI;
using Welririx.Core.Business;
using Welririx.Core.Search;
using Welririx.Core.Workflow;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Collections.Generic;
// Base Types
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway {
    public class RoadwayHistoryViewerApplet : AssetInfoViewerApplet {

        #region AppletResultCodes Settings

        /// <summary>
        /// Codes for the error results InitView adds: one when the roadway is missing from
        /// CompList, one when loading it by key fails.
        /// </summary>
        public struct AppletResultCodes {
            public const long NULLComponent = 0L;
            public const long FAILEDLoad = 1L;
        }

        #endregion // AppletResultCodes Settings

        #region Constants

        private const string m_ROADWAY = "Roadway";
        private const string m_ASSET = "Asset";

        // Moniker for roadway components
        private const string m_ROADWAY_Moniker = "Welririx.AssetManagement.Roadway.Roadway";
        private const string m_ASSET_Moniker = "Welririx.AssetManagement.Asset";

        // Monikers
        private const string m_HISTORYVIEWCREATOR_Moniker = "Welririx.AssetManagement.Roadway.RoadwayHistoryViewerCreatorApplet";

        // Page name
        private const string m_ROADWAYHISTORYVIEWER_Page = "RoadwayInfoViewer.aspx";

        // State value name
        private const string m_SVROADWAYKEY = "RoadwayKey";
        /// <summary>
        /// InitView writes these state names, InitialLoad reads them and CleanUpStateSettings
        /// clears them, so a name changed in only one of those places breaks the handoff.
        /// </summary>
        private const string m_SVVIEWWIDTH = "ViewWidth";
        private const string m_SVFEATURETYPEKEY = "FeatureTypeKey";
        private const string m_SVFEATURETYPE = "FeatureType";
        private const string m_SVRWSTART = "RWStart";
        private const string m_SVRWEND = "RWEnd";
        private const string m_SVVIEWDATE = "ViewDate";
        #endregion Constants

        #region Property Overrides

        /// <summary>
        /// Joins the applet's page path and the viewer page name; InitView passes this to
        /// SetViewPage.
        /// </summary>
        protected override string PageUrl {
            get {
                return (this.PagePath + "/" + m_ROADWAYHISTORYVIEWER_Page);
            }
        }

        #endregion Property Overrides

        #region Public Methods

        /// <summary>
        /// Rebuilds CompList from scratch with a fresh roadway component under the id "Roadway" and
        /// an asset under "Asset". An exception opens an error box, and the base result is still
        /// returned.
        /// </summary>
        protected override Result SetDefaultValues() {
            Result res = Result.Success;
            try {
                res = base.SetDefaultValues();

                //initial components
                if (this.CompList != null) this.CompList.Clear();

                // A component that does not cast to IRoadway is not added, and InitView will then
                // report NULLComponent.
                IRoadway roadway = NewComponent(m_ROADWAY_Moniker, this.CurrentUser) as IRoadway;
                if (roadway != null) {
                    this.CompList.Add(roadway, m_ROADWAY);
                }

                IAsset asset = NewComponent(m_ASSET_Moniker, this.CurrentUser) as IAsset;
                this.CompList.Add(asset, m_ASSET);
            } catch (Exception ex) {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Runs the base cleanup first, then clears the seven values InitView saved.
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();

            ClearStateValue(m_SVROADWAYKEY);
            ClearStateValue(m_SVVIEWWIDTH);
            ClearStateValue(m_SVFEATURETYPEKEY);
            ClearStateValue(m_SVFEATURETYPE);
            ClearStateValue(m_SVRWSTART);
            ClearStateValue(m_SVRWEND);
            ClearStateValue(m_SVVIEWDATE);
        }

        /// <summary>
        /// Values are saved only after the roadway loads, because InitialLoad needs them to build
        /// the child applet.
        /// </summary>
        public Result InitView(int objKey, double startpoint, double endpoint, int iFeatureTypeKey, string sFeatureType) {
            Result res = Result.Success;

            try {
                int roadwayKey = objKey;

                IRoadway roadway = this.CompList.GetByID(m_ROADWAY) as IRoadway;
                if (roadway != null) {
                    roadway.AssetKey = roadwayKey;
                    // The load result is merged into res, so the IsSuccess check below covers both
                    // the starting result and the load.
                    res += roadway.LoadByKey();

                    if (res.IsSuccess) {
                        this.SaveStateValue(m_SVROADWAYKEY, roadwayKey);
                        this.SaveStateValue(m_SVVIEWWIDTH, this.Page.ViewWidth);
                        this.SaveStateValue(m_SVFEATURETYPEKEY, iFeatureTypeKey);
                        this.SaveStateValue(m_SVFEATURETYPE, sFeatureType);

                        // An end of zero means the whole length. For example, on a 5280-foot
                        // roadway an end of 0 or 6000 both become 5280.
                        if (endpoint == 0 || endpoint > roadway.RoadwayLengthInFeet)
                            endpoint = roadway.RoadwayLengthInFeet;

                        // A reversed range falls back to the full roadway. With a start of 3000
                        // and an end of 2000 on a 5280-foot roadway, the range becomes 0 to 5280.
                        if (endpoint < startpoint) {
                            startpoint = 0;
                            endpoint = roadway.RoadwayLengthInFeet;
                        }

                        this.SaveStateValue(m_SVRWSTART, startpoint);
                        this.SaveStateValue(m_SVRWEND, endpoint);
                        this.SaveStateValue(m_SVVIEWDATE, ServerApplication.GetDateToday());

                        // The page switch comes after every state value is stored, so the page's
                        // load can read them.
                        res += this.SetViewPage(PageUrl);
                    } else {
                        res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, "Error loading Roadway in InitView().");
                    }
                } else {
                    res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Roadway component is null in InitView().");
                }
            } catch (Exception ex) {
                // After an exception the result gathered up to that point is returned.
                OpenErrorBox(ex);
            }
            return res;
        }

        protected override Result InitialLoad() {
            Result res = Result.Success;
            res += base.InitialLoad();

            if (res.IsSuccess) {
                // This assignment replaces the accumulated result with the outcome of setting the
                // tab title.
                res = this.SetViewTabTitle("Roadway History Viewer");
            }

            if (res.IsSuccess) {
                int iRoadwayKey = Converter.CastToInt(GetStateValue(m_SVROADWAYKEY));
                double dRWStart = Converter.CastToDouble(GetStateValue(m_SVRWSTART));
                double dRWEnd = Converter.CastToDouble(GetStateValue(m_SVRWEND));
                int iViewWidth = Converter.CastToInt(GetStateValue(m_SVVIEWWIDTH));
                // Unlike the Converter calls, this direct cast needs a DateTime stored under
                // ViewDate. A missing value or a value of another type throws here.
                DateTime dtViewDate = (DateTime)GetStateValue(m_SVVIEWDATE);
                int iFeatureTypeKey = Converter.CastToInt(GetStateValue(m_SVFEATURETYPEKEY));
                string sFeatureType = Converter.CastToString(GetStateValue(m_SVFEATURETYPE));

                string sKey = null;
                // The child applet gets the saved values in this exact order. The key variable
                // starts as null and is passed by reference.
                res += base.AddChildApplet(m_HISTORYVIEWCREATOR_Moniker, ref sKey, null, null, iRoadwayKey, dRWStart, dRWEnd, iViewWidth, dtViewDate, iFeatureTypeKey, sFeatureType);

                // Customize display
                if (res.IsSuccess) {
                    // The asset code is set to the roadway type only when the child applet was
                    // added successfully.
                    base.m_AssetCode = (int)AssetTypes.ROADWAY; //Roadway
                    System.Web.UI.Page page = this.Page as System.Web.UI.Page;
                    if (page != null) {
                        if (page.Controls.Count > 0) {
                            System.Web.UI.HtmlControls.HtmlForm htmlform = null;
                            // Only the top-level page controls are searched, and the first
                            // HtmlForm found is used. Without one, the navigation bar is left
                            // untouched.
                            foreach (object ctrl in page.Controls) {
                                htmlform = ctrl as System.Web.UI.HtmlControls.HtmlForm;
                                if (htmlform != null) break;
                            }
                            if (htmlform != null) {
                                // Get NavigationBar Reference
                                NavigationBar naviBar = this.Page.FindNaviBar();
                                if (naviBar != null) {
                                    // Search Predefined Buttons for Ad Hoc, Cancel, Filter, and Help
                                    Welririx.UI.Web.Controls.Button btnAdHoc = null, btnCancel = null, btnFilter = null, btnHelp = null;
                                    // References are collected during the scan and removed
                                    // afterwards, because removing items inside this foreach would
                                    // modify the collection being enumerated. If several buttons
                                    // share a type, only the last one found is removed. The
                                    // eLevelDown button is the one treated as Filter.
                                    foreach (Welririx.UI.Web.Controls.Button btn in naviBar.Items) {
                                        if (btn.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.eCancel) {
                                            btnCancel = btn;
                                        }
                                        if (btn.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.eAdHoc) {
                                            btnAdHoc = btn;
                                        }
                                        if (btn.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.eLevelDown) {
                                            btnFilter = btn;
                                        }
                                        if (btn.PredefinedType == Welririx.UI.Web.Controls.Button.PredefinedButtons.eHelp) {
                                            btnHelp = btn;
                                        }
                                    }
                                    // Remove Ad Hoc, Cancel, Filter and Help if they exist
                                    if (btnAdHoc != null) {
                                        naviBar.Items.Remove(btnAdHoc);
                                    }
                                    if (btnCancel != null) {
                                        naviBar.Items.Remove(btnCancel);
                                    }
                                    if (btnFilter != null) {
                                        naviBar.Items.Remove(btnFilter);
                                    }
                                    if (btnHelp != null) {
                                        naviBar.Items.Remove(btnHelp);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The result reflects the title step, the child applet step and any base-load failure;
            // the button removal does not affect it.
            return res;
        }
        #endregion Public Methods
    }
}
