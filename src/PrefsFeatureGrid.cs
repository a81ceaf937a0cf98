/*
 * Declares the server-side fields of a preferences user control with a feature grid and its
 * columns, a group drop-down and a button, and no logic beyond the designer wiring. Being
 * abstract, it is only usable as the base of the class ASP.NET generates from its markup. Each
 * protected field is matched to the markup control with the same ID, so a rename has to be made in
 * both places.
 */
namespace Welririx.AssetManagement.Roadway {
    
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    
    
    /// <summary>
    ///PrefsFeatureGrid 的摘要说明。
    ///</summary>
    public abstract class PrefsFeatureGrid : System.Web.UI.UserControl {
        
        protected Welririx.UI.Web.Controls.GridColumn featTypeKey;
        
        protected Welririx.UI.Web.Controls.GridColumn featType;
        
        protected Welririx.UI.Web.Controls.Grid FeatGrid;
        
        protected Welririx.UI.Web.Controls.GridColumn gcOrder;
        
        protected Welririx.UI.Web.Controls.DropDownBox GroupDDB;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        
        protected Welririx.UI.Web.Controls.Button Button1;
        
        protected Welririx.UI.Web.Controls.GridColumn featCode;
        
        protected Welririx.UI.Web.Controls.GridColumn featGroup;

        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// InitializeComponent attaches the Load handler here, during Init, so it is registered
        /// before the Load phase.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        ///</summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
