/*
 * Holds the server-side fields of a work order preferences section: grid columns, several check
 * boxes, a search range and a container for a nested user control. It has no logic apart from the
 * designer wiring, where OnInit calls InitializeComponent to attach the empty Page_Load handler
 * before the base initialization. Fields are matched to markup controls by ID, so a rename needs
 * the same change in the markup.
 */
namespace Welririx.AssetManagement.Roadway {
    
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    
    
    /// <summary>
    ///PrefsWorkOrderSection 的摘要说明。
    ///</summary>
    public abstract class PrefsWorkOrderSection : System.Web.UI.UserControl {
        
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
        
        /// <summary>
        /// Container for a nested user control; nothing in this class loads one into it.
        /// </summary>
        protected Welririx.UI.Web.Controls.UserControlContainer UCCActTypeGrid;
        
        private void Page_Load(object sender, System.EventArgs e) {
        }
        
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
