namespace RoadwayApplet {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;

    using Welririx.Core;
    using Welririx.UI.Web.Controls;
	
    /// <summary>
    /// User control that holds the asset grid. It is swapped into UserControlContainer1 by the
    /// applet, and its columns are bound from the markup.
    /// </summary>
    public abstract class AssetGrid : System.Web.UI.UserControl {
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
        protected Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
        protected Welririx.UI.Web.Controls.Grid AssetGrid1;
        protected Welririx.UI.Web.Controls.GridColumn gcROWP;
        protected Welririx.UI.Web.Controls.GridColumn gcDistTo;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
        protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
        protected Welririx.UI.Web.Controls.GridColumn gcActivityKey;

		private void Page_Load(object sender, System.EventArgs e) {
		}
		
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e) {
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs first so that Page_Load is subscribed before base
			// initialisation raises any events.
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
