#region Using directives

using System;
using Welririx.Core.Security;
using Welririx.Core.Prefs;
using Welririx.UI.Web.Controls;
using Welririx.Core.Security.Preferences;
using Welririx.Core.Logging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls.Preferences;
using Welririx.Core;

#endregion Using directives

namespace Welririx.AssetManagement.Roadway
{
	///********************************************************************
	///	ViewerPrefs.aspx.cs:	Class that is intended to assists in the
	///							retrieval and manual of ROW View Preferences.
	///********************************************************************
	public class ViewerPrefs : Welririx.UI.Web.Controls.Page
    {
        #region controls

        protected Welririx.UI.Web.Controls.EditBox ebRoadway;
        protected Welririx.UI.Web.Controls.EditBox ebROWP;
        protected Welririx.UI.Web.Controls.DropDownBox ddbRulerUOM;
        protected Welririx.UI.Web.Controls.EditBox ebRWFrom;
        protected Welririx.UI.Web.Controls.DropDownBox ddbFromUOM;
        protected Welririx.UI.Web.Controls.EditBox ebRWTo;
        protected Welririx.UI.Web.Controls.DropDownBox ddbToUOM;
        protected Welririx.UI.Web.Controls.NavigationBar navbarViewerPrefs;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected Welririx.UI.Web.Controls.TabPane TabPane1;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem4;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem5;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem6;
        protected Welririx.UI.Web.Controls.DropDownBox ddbZoom;
        protected Welririx.UI.Web.Controls.TabPage tpFeatures;
        protected Welririx.UI.Web.Controls.TabPage tpWorkOrders;
        protected Welririx.UI.Web.Controls.TabPage tpSchedules;
        protected Welririx.UI.Web.Controls.TabPage tpAccidents;
        protected Welririx.UI.Web.Controls.TabPage tpInspections;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem7;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem8;
        protected Welririx.UI.Web.Controls.Button button3;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem9;
        protected Welririx.UI.Web.Controls.DropDownBox ddbBottomRulerUOM;
        protected Welririx.UI.Web.Controls.EditBox ebViewDate;
        protected Welririx.UI.Web.Controls.CheckBox cbShowRoadway;
        protected Welririx.UI.Web.Controls.CheckBox cbShowSchematic;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        protected Welririx.UI.Web.Controls.TabPage tpServiceRequests;
        protected Welririx.UI.Web.Controls.TabPage tpUsePermits;
        protected Welririx.UI.Web.Controls.TabPage tpCDRPlanning;
        protected Welririx.UI.Web.Controls.TabPage tpCDRProject;
        protected Welririx.UI.Web.Controls.TabPage tpCDRBuilding;
        protected Welririx.UI.Web.Controls.TabPage tpCDRCase;
        protected Welririx.UI.Web.Controls.TabPage tpCDRLicense;

        #endregion controls

        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent must run before base.OnInit so the Page_Load handler is attached
        /// before the page's load event fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}

        #endregion Web Form Designer generated code

        #region public properties
        /// <summary>
        /// Property for the Viewer Ruler UOM drop-down.
        /// </summary>
        public Welririx.UI.Web.Controls.DropDownBox RulerUOMdropDown
        {
            get
            {
                return ddbRulerUOM;
            }
        }

        /// <summary>
        /// Property for the Viewer Bottom Ruler UOM drop-down.
        /// </summary>
        public Welririx.UI.Web.Controls.DropDownBox BottomRulerUOMdropDown
        {
            get
            {
                return ddbBottomRulerUOM;
            }
        }

        /// <summary>
        /// Property for the Viewer From UOM drop-down.
        /// </summary>
        public Welririx.UI.Web.Controls.DropDownBox fromUOMdropDown
        {
            get
            {
                return ddbFromUOM;
            }
        }

        /// <summary>
        /// Property for the Viewer To UOM drop-down.
        /// </summary>
        public Welririx.UI.Web.Controls.DropDownBox toUOMdropDown
        {
            get
            {
                return ddbToUOM;
            }
        }

        /// <summary>
        /// Property for the Viewer Zoom drop-down.
        /// </summary>
        public Welririx.UI.Web.Controls.DropDownBox ZoomDropDown
        {
            get
            {
                return ddbZoom;
            }
        }

        /// <summary>
        /// Property for the Viewer From textbox.
        /// </summary>
        public Welririx.UI.Web.Controls.EditBox fromEditBox
        {
            get
            {
                return ebRWFrom;
            }
        }

        /// <summary>
        /// Property for the Viewer To textbox.
        /// </summary>
        public Welririx.UI.Web.Controls.EditBox toEditBox
        {
            get
            {
                return ebRWTo;
            }
        }

        /// <summary>
        /// Property for the Viewer Features Tab Page.
        /// </summary>
		public Welririx.UI.Web.Controls.TabPage FeaturesTabPage
		{
			get
			{
				return tpFeatures;
			}
		}

        /// <summary>
        /// Property for the Viewer Work Orders Tab Page.
        /// </summary>
		public Welririx.UI.Web.Controls.TabPage WorkOrderTabPage
		{
			get
			{
				return tpWorkOrders;
			}
		}

        /// <summary>
        /// Property for the Viewer Schedules Tab Page.
        /// </summary>
		public Welririx.UI.Web.Controls.TabPage SchedulesTabPage
		{
			get
			{
				return tpSchedules;
			}
		}

        /// <summary>
        /// Property for the Viewer Accidents Tab Page.
        /// </summary>
		public Welririx.UI.Web.Controls.TabPage AccidentsTabPage
		{
			get
			{
				return tpAccidents;
			}
		}

        /// <summary>
        /// Property for the Viewer Inspections Tab Page.
        /// </summary>
		public Welririx.UI.Web.Controls.TabPage InspectionsTabPage
		{
			get
			{
				return tpInspections;
			}
		}

        /// <summary>
        /// Property for the Right of Way Properties Edit box .
        /// </summary>
		public Welririx.UI.Web.Controls.EditBox ROWPBox
		{
			get
			{
				return ebROWP;
			}
		}

        /// <summary>
        /// Property for the Viewer Service Requests Tab Page.
        /// </summary>
        public Welririx.UI.Web.Controls.TabPage ServiceRequestTabPage
        {
            get
            {
                return tpServiceRequests;
            }
        }

        /// <summary>
        /// Property for the Viewer Use Permits Tab Page.
        /// </summary>
        public Welririx.UI.Web.Controls.TabPage UsePermitTabPage
        {
            get
            {
                return tpUsePermits;
            }
        }

        /// <summary>
        /// The CDR tab pages are exposed the same way as the other tab pages, one property for each
        /// product family tab.
        /// </summary>
        public Welririx.UI.Web.Controls.TabPage CDRPlanningTabPage
        {
            get
            {
                return tpCDRPlanning;
            }
        }

        public Welririx.UI.Web.Controls.TabPage CDRProjectTabPage
        {
            get
            {
                return this.tpCDRProject;
            }
        }
        public Welririx.UI.Web.Controls.TabPage CDRBuildingTabPage
        {
            get
            {
                return this.tpCDRBuilding;
            }
        }

        public Welririx.UI.Web.Controls.TabPage CDRCaseTabPage
        {
            get
            {
                return this.tpCDRCase;
            }
        }

        public Welririx.UI.Web.Controls.TabPage CDRLicenseTabPage
        {
            get
            {
                return this.tpCDRLicense;
            }
        }

        #endregion public properties

        #region private methods

        /// <summary>
        /// The page does no work of its own on load; the values in its controls are read and set
        /// through the public properties.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
		{
		}

        #endregion private methods
    }
}
