/*
 * Declares the controls of the RoadwayAssetPopup.ascx user control that RoadwayAssetPopupApplet
 * opens: a search grid and search layout, a navigation bar, drop-down items, grid columns and a
 * group box with roadway ID and description edit boxes. It has no logic; OnInit calls
 * InitializeComponent, which attaches the empty Page_Load handler, before the base initialization.
 * Each field is matched to the markup control with the same ID.
 */
namespace Welririx.AssetManagement.Roadway {
    
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    
    
    /// <summary>
    ///RoadwayAssetPopup 的摘要说明。
    ///</summary>
    public abstract class RoadwayAssetPopup : System.Web.UI.UserControl {
        
        protected Welririx.UI.Web.Controls.Grid gdSearch;
        
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
        
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem4;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
        
        protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
        
        protected Welririx.UI.Web.Controls.GridColumn fromFt;
        
        protected Welririx.UI.Web.Controls.GridColumn elmTypeCode;
        
        protected Welririx.UI.Web.Controls.GridColumn elmFrom;
        
        protected Welririx.UI.Web.Controls.GridColumn elmTo;
        
        protected Welririx.UI.Web.Controls.GroupBox GBRoadwayPopup;
        
        protected Welririx.UI.Web.Controls.EditBox ebRoadwayID;
        
        protected Welririx.UI.Web.Controls.EditBox ebDescription;
        
        protected Welririx.UI.Web.Controls.GridColumn toFt;

        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// The Load handler is attached inside InitializeComponent, which has to run here in OnInit
        /// so the handler is in place before the Load phase.
        /// </summary>
        override protected void OnInit(EventArgs e) {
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
