using System;

namespace RoadwayApplet
{
	/// <summary>

	/// Summary description for RoadwayViewer.

	/// </summary>

	public abstract class RoadwayViewerControl : System.Web.UI.UserControl
	{
		/// <summary>
		/// Bound by name to the viewer declared in the control's markup; the field name must match
		/// the control's ID there.
		/// </summary>
		protected Welririx.UI.Web.Controls.RoadwayViewer RoadwayViewer1;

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
			// The Load handler must be wired before base.OnInit continues the lifecycle, or
			// Page_Load would never run.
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
