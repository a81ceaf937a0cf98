using System;

namespace RoadwayApplet
{
	/// <summary>
	/// Code-behind for the grid that ShowTaskGrid swaps into UserControlContainer1; its fields are
	/// bound by ID to the columns and grid in the markup.
	/// </summary>
	public abstract class ROWPGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcROWP;
		protected Welririx.UI.Web.Controls.GridColumn gcDistTo;
		protected Welririx.UI.Web.Controls.Grid ROWPGrid1;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityKey;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent comes first so Page_Load is hooked before the lifecycle moves
			// on.
			base.OnInit(e);
		}
		
		/// <summary>

		/// Required method for Designer support - do not modify

		/// the contents of this method with the code editor.

		/// </summary>

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
