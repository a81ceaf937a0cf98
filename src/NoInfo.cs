/*
 * Declares a user control holding a single group box and no behaviour of its own. OnInit runs
 * InitializeComponent before the base initialization, which attaches the empty Page_Load handler
 * to the Load event.
 */
namespace Welririx.AssetManagement.Roadway {
    
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;
    
    
    /// <summary>
    ///NoInfo 的摘要说明。
    ///</summary>
    public class NoInfo : System.Web.UI.UserControl {
        
        /// <summary>
        /// Filled from the markup control with the same ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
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
