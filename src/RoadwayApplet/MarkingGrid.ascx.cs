using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System.Web.UI;
using Welririx.UI.Web.Org;
using Welririx.UI.Web.PL;
using Welririx.UI.Web.State;
using Welririx.UI.Web.Command;
using Welririx.UI.Web.Events;
using Welririx.AssetManagement.Roadway;

namespace RoadwayApplet
{
	using System;
	using Welririx.Core;

	/// <summary>
	/// Code-behind for the marking grid; its fields map to markup controls by name.
	/// </summary>
	public abstract class MarkingGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
		protected Welririx.UI.Web.Controls.Grid MarkingGrid1;
		protected Welririx.UI.Web.Controls.GridColumn gcROWP;
		protected Welririx.UI.Web.Controls.GridColumn gcDistTo;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityKey;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// The Load handler is attached before base.OnInit.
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
