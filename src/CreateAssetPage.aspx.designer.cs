namespace Welririx.AssetManagement.Roadway {
    
    
    public class CreateAssetPage : Welririx.UI.Web.Controls.Page {
        
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        protected Welririx.UI.Web.Controls.Button button1;
        
        protected Welririx.UI.Web.Controls.Button button2;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
        
        protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
        
        protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
        
        protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
        
        protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
        
        protected Welririx.UI.Web.Controls.EditBox EditBox1;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbFromUOM;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbToUOM;
        
        protected Welririx.UI.Web.Controls.EditBox distEndBox;

        protected Welririx.UI.Web.Controls.EditBox ebExpire;
        
        protected Welririx.UI.Web.Controls.EditBox ebEffective;
        
        protected Welririx.UI.Web.Controls.AssetControl AssetControl1;
        
        protected Welririx.UI.Web.Controls.EditBox ebCrossFrom;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbUOMcrossFrom;
        
        protected Welririx.UI.Web.Controls.EditBox ebCrossTo;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbUOMcrossTo;
        
        protected Welririx.UI.Web.Controls.EditBox distStartBox;
        
        protected Welririx.UI.Web.Controls.EditBox ebROWP;
        
        protected Welririx.UI.Web.Controls.DropDownBox SchmIconDDB;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem4;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem5;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem6;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem7;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem8;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem9;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem10;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbSide;
        
        protected Welririx.UI.Web.Controls.EditBox ebRefPoint;

        protected Welririx.UI.Web.Controls.EditBox ebOffset;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbOffsetUOM;
        
        protected Welririx.UI.Web.Controls.EditBox ebOffsetTo;
        
        protected Welririx.UI.Web.Controls.DropDownBox ddbMeasFrom;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem11;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem12;
        
        protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
        
        private void Page_Load(object sender, System.EventArgs e) {
            string pageTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString(
                    "CreateAsset_TabTitle",
                    ServerApplication.NewComponent(
                            "Welririx.AssetManagement.Roadway.Roadway",this.CurrentUser));
            this.HeaderTitle = pageTitle;
        }
        
        public Welririx.UI.Web.Controls.EditBox DistanceToStartBox {
            get {
                return this.distStartBox;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox DistanceToEndBox {
            get {
                return this.distEndBox;
            }
        }
        
          public Welririx.UI.Web.Controls.DropDownBox DistToEndUOMBox {
            get {
                return this.ddbToUOM;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox DistFromUOMBox {
            get {
                return this.ddbFromUOM;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox CrossRWfromUOMBox {
            get {
                return this.ddbUOMcrossFrom;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox CrossRWtoUOMBox {
            get {
                return this.ddbUOMcrossTo;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox CrossRWtoBox {
            get {
                return this.ebCrossTo;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox CrossRWfromBox {
            get {
                return this.ebCrossFrom;
            }
        }
        
        public Welririx.UI.Web.Controls.AssetControl AssetControlSelector {
            get {
                return this.AssetControl1;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox ROWPBox {
            get {
                return this.ebROWP;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox SchematicIconBox {
            get {
                return this.SchmIconDDB;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox SideDDB {
            get {
                return this.ddbSide;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox RefPointBox {
            get {
                return this.ebRefPoint;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox OffsetUOMBox {
            get {
                return this.ddbOffsetUOM;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox OffsetBox {
            get {
                return this.ebOffset;
            }
        }
        
        public Welririx.UI.Web.Controls.EditBox OffsetToBox {
            get {
                return this.ebOffsetTo;
            }
        }
        
        public Welririx.UI.Web.Controls.DropDownBox MeasureFromBox {
            get {
                return this.ddbMeasFrom;
            }
        }
        
        protected override void OnInit(System.EventArgs e) {
            this.InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            string pageTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString(
                    "CreateAsset_TabTitle",
                    ServerApplication.NewComponent(
                            "Welririx.AssetManagement.Roadway.Roadway",this.CurrentUser));
            this.HeaderTitle = pageTitle;
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
