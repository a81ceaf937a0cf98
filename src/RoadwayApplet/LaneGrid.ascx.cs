using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;

namespace RoadwayApplet
{
	/// <summary>
	///		User control hosting the lane grid.
	/// </summary>
	public abstract class LaneGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
		protected Welririx.UI.Web.Controls.Grid LaneGrid1;
		protected Welririx.UI.Web.Controls.GridColumn gcROWP;
		protected Welririx.UI.Web.Controls.GridColumn gcDistTo;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityKey;

		/// <summary>
		/// No load-time work; the handler is attached only to keep the designer wiring.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so the Load handler is attached before
		/// the Load event fires.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
