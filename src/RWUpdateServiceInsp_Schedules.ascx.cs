using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public partial class RWUpdateServiceInsp_Schedules : System.Web.UI.UserControl
	{
		protected GridColumn gcSafetyMessageKey;
		protected GridColumn gcSortOrder;
		/// <summary>
		/// Six schedule grids are declared on one line; each name must match a grid ID in the
		/// schedules tab markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gEmpSchedule, gRWSchedule, gPeqSchedule, gEqSchedule, gVehSchedule, gFeqSchedule;
		protected TabPage tpInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Same wiring order as the other tabs: handlers first, then the base initialisation.
		/// </summary>
		override protected void	OnInit(EventArgs e)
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
	}
}
