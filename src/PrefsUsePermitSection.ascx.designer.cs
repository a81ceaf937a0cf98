namespace Welririx.AssetManagement.Roadway {
    
    
    public abstract class PrefsUsePermitSection : System.Web.UI.UserControl {
        
        protected Welririx.UI.Web.Controls.GridColumn featTypeKey;
        
        protected Welririx.UI.Web.Controls.GridColumn featType;
        
        protected Welririx.UI.Web.Controls.GridColumn gcOrder;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        
        protected Welririx.UI.Web.Controls.GridColumn featCode;
        
        protected Welririx.UI.Web.Controls.SearchRange WorkOrderRange;
        
        protected Welririx.UI.Web.Controls.CheckBox chkShowIncWOs;
        
        protected Welririx.UI.Web.Controls.CheckBox CheckBox1;
        
        protected Welririx.UI.Web.Controls.CheckBox cbShowAttachWO;
        
        protected Welririx.UI.Web.Controls.CheckBox cbShowScheds;
        
        protected Welririx.UI.Web.Controls.CheckBox cbShowAttScheds;
        
        protected Welririx.UI.Web.Controls.GridColumn featGroup;
        
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        
        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        protected override void OnInit(System.EventArgs e) {
            this.InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
