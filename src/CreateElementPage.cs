using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Create Element Page class
    /// </summary>
    public class CreateElementPage : Page
    {
        #region Fields

        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Button button1, button2;
        protected MenuCommand mcAddActivityGroup;
        protected MenuCommand mcAddActivityType;
        protected GroupBox gbCreateActivityDefinition;
        protected DropDownItem hdtDDItem1;
        protected DropDownItem hdtDDItem2;
        protected DropDownItem hdtDDItem3;
        protected EditBox ebMRKtypeCode;
        protected EditBox EditBox1;
        protected DropDownBox ddbFromUOM, ddbToUOM;
        protected EditBox distEndBox;
        protected EditBox ebValue, ebExpire;
        protected EditBox ebEffective;
        protected EditBox distStartBox;
        protected EditBox ebROWP, ebRefPoint, ebOffset;
        protected DropDownBox ddbOffsetUOM;
        protected EditBox ebOffsetTo;
        protected DropDownBox ddbMeasFrom;
        protected MenuCommand menuCommand1;

        #endregion Fields

        #region Event Handling
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The title is loaded in both InitializeComponent and Page_Load. The one set here, at
            // load time, is the value that stays.
            this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateElement_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
        }

        #endregion Event Handling

        #region Properties

        /// <summary>
        /// Gets the DistanceToStartBox which is an EditBox
        /// </summary>
        public EditBox DistanceToStartBox
        {
            get
            {
                return this.distStartBox;
            }
        }

        /// <summary>
        /// Gets the DistanceToEndBox which is an EditBox
        /// </summary>
        public EditBox DistanceToEndBox
        {
            get
            {
                return this.distEndBox;
            }
        }

        /// <summary>
        /// Gets the DistToEndUOMBox which is a DropDownBox
        /// </summary>
        public DropDownBox DistToEndUOMBox
        {
            get
            {
                return this.ddbToUOM;
            }
        }

        /// <summary>
        /// Gets the DistFromUOMBox which is a DropDownBox
        /// </summary>
        public DropDownBox DistFromUOMBox
        {
            get
            {
                return this.ddbFromUOM;
            }
        }

        /// <summary>
        /// Gets the ValueBox which is a EditBox
        /// </summary>
        public EditBox ValueBox
        {
            get
            {
                return this.ebValue;
            }
        }

        /// <summary>
        /// Gets the ROWPBox which is a EditBox
        /// </summary>
        public EditBox ROWPBox
        {
            get
            {
                return this.ebROWP;
            }
        }

        /// <summary>
        /// Gets the RefPointBox which is a EditBox
        /// </summary>
        public EditBox RefPointBox
        {
            get
            {
                return this.ebRefPoint;
            }
        }

        /// <summary>
        /// Gets the OffsetUOMBox which is a DropDownBox
        /// </summary>
        public DropDownBox OffsetUOMBox
        {
            get
            {
                return this.ddbOffsetUOM;
            }
        }

        /// <summary>
        /// Gets the OffsetFromBox which is a EditBox
        /// </summary>
        public EditBox OffsetFromBox
        {
            get
            {
                return this.ebOffset;
            }
        }

        /// <summary>
        /// Gets the OffsetToBox which is a EditBox
        /// </summary>
        public EditBox OffsetToBox
        {
            get
            {
                return this.ebOffsetTo;
            }
        }

        /// <summary>
        /// Gets the MeasureFromBox which is a DropDownBox
        /// </summary>
        public DropDownBox MeasureFromBox
        {
            get
            {
                return this.ddbMeasFrom;
            }
        }

        #region Initialize Overrides

        /// <summary>
        /// InitializeComponent has to run before base.OnInit so the Load handler is attached before
        /// the page lifecycle raises Load.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// This sets the header title early and attaches Page_Load. The Roadway component is
        /// created for CurrentUser and used only to scope the string lookup.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateElement_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        #endregion
    }
}
