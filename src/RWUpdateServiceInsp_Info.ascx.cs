using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public partial class RWUpdateServiceInsp_Info : System.Web.UI.UserControl
	{
		/// <summary>
		/// Field names must match the control IDs in the markup of the info tab, or they stay null.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid GridIndexes;
		protected GridColumn gcSafetyMessageKey;
		protected GridColumn gcSortOrder;
		protected EditBox ebPlanKey;
		protected EditBox completedByEditBox;
		protected EditBox crewLeaderEditBox;
		protected EditBox expireDateEditBox;
		protected EditBox completedDateEditBox;
		protected EditBox startDateEditBox;
		protected EditBox crewEditBox;
		protected EditBox scheduledDateEditBox;
		protected GroupBox scheduleGroupBox;
		protected TabPage tpInfo;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The handler is wired before base.OnInit so Page_Load runs during the load phase.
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
