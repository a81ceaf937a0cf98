/*
 * A user control with no behaviour of its own: its code only attaches a Page_Load handler, and
 * that handler's body is empty, so the control renders whatever its markup holds.
 */
namespace Welririx.AssetManagement.Roadway {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.UI.Web.Controls;	
	
    public abstract class BlankTabContent : System.Web.UI.UserControl {

		private void Page_Load(object sender, System.EventArgs e) {
		}
		
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e) {
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
