using System;

namespace RoadwayApplet
{
	/// <summary>
	/// Code-behind for a grid user control; the protected fields are bound by name to the controls
	/// declared in its markup, so renaming one breaks that binding.
	/// </summary>
	public abstract class RWTypeGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityKey;
		protected Welririx.UI.Web.Controls.Grid ActivityGrid1;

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
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the page lifecycle reaches Load.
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
