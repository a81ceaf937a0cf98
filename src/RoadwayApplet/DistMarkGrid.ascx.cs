namespace RoadwayApplet
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.AssetManagement;

	
	/// <summary>
	///		User control holding the distance marking grid.
	/// </summary>
	public abstract class DistMarkGrid : System.Web.UI.UserControl
	{
		/// <summary>
		/// Designer-declared grid and columns. Their names must match the control IDs in the markup
		/// so they bind at runtime.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
		protected Welririx.UI.Web.Controls.GridColumn gcROWP;
		protected Welririx.UI.Web.Controls.GridColumn gcDistTo;
		protected Welririx.UI.Web.Controls.Grid DMGrid1;
		protected Welririx.UI.Web.Controls.GridColumn gcActivityKey;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
		}


		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent has to run before base.OnInit so that the Load handler is attached
		/// before the Load event is raised.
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
