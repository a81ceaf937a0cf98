/*
 * Code-behind for a marking creation page. It declares the page's controls and sets a localized
 * header title, obtained through a Roadway component created for the current user, both during
 * initialization and on load. The read-only properties expose the distance, unit-of-measure,
 * value, right-of-way, reference point, offset and measure-from controls outside the page. They
 * return the control fields themselves, so callers can read or set those controls directly.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.Core.ServerApplication;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.MetaData;
using Welririx.AssetManagement.Security;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.Roadway
{    
    public class CreateMarkingPage : Welririx.UI.Web.Controls.Page
    {
        protected NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected MenuCommand mcAddActivityGroup;
        protected MenuCommand mcAddActivityType;
        protected GroupBox gbCreateActivityDefinition;
        protected DropDownItem hdtDDItem1;
        protected DropDownItem hdtDDItem2;
        protected DropDownItem hdtDDItem3;
        protected EditBox ebMRKtypeCode;
        protected EditBox EditBox1;
        protected DropDownBox ddbFromUOM;
        protected DropDownBox ddbToUOM;
        protected EditBox distEndBox;
        protected EditBox ebValue;
        protected EditBox ebEffective;
        protected EditBox ebExpire;
        protected EditBox distStartBox;
        protected EditBox ebROWP;
        protected EditBox ebRefPoint;
        protected EditBox ebOffset;
        protected DropDownBox ddbOffsetUOM;
        protected EditBox ebOffsetTo;
        protected DropDownBox ddbMeasFrom;
        protected MenuCommand menuCommand1;

        private void Page_Load(object sender, EventArgs e)
        {
            HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateMarking_TabTitle",
                ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
        }
        #region get controls
        /// <summary>
        /// Each accessor returns the protected field itself with no lookup, so it returns null
        /// while the field is unassigned.
        /// </summary>
        public EditBox DistanceToStartBox
        {
            get { return distStartBox; }
        }

        public EditBox DistanceToEndBox
        {
            get { return distEndBox; }
        }

        public DropDownBox DistToEndUOMBox
        {
            get { return ddbToUOM; }
        }

        public DropDownBox DistFromUOMBox
        {
            get { return ddbFromUOM; }
        }

        public EditBox ValueBox
        {
            get { return ebValue; }
        }

        public EditBox ROWPBox
        {
            get { return ebROWP; }
        }

        public EditBox RefPointBox
        {
            get { return ebRefPoint; }
        }

        public DropDownBox OffsetUOMBox
        {
            get { return ddbOffsetUOM; }
        }

        /// <summary>
        /// OffsetFromBox returns ebOffset, while OffsetToBox returns ebOffsetTo.
        /// </summary>
        public EditBox OffsetFromBox
        {
            get { return ebOffset; }
        }

        public EditBox OffsetToBox
        {
            get { return ebOffsetTo; }
        }

        public DropDownBox MeasureFromBox
        {
            get { return ddbMeasFrom; }
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit, so the title is set and the Load
            // handler attached before the base page initializes.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            // Always set the page title
            HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateMarking_TabTitle",
                ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));

            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
