/*
 * Web page for the roadway type dialog; its own code only sets the header title from a localized
 * string looked up against a new Roadway component for the current user, while the applet that
 * opens this page holds the data and business rules.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateRoadwayType : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
		
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebRWtypeCode;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateRoadwayType_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			// InitializeComponent runs before base.OnInit, so the title is already set during
			// init, and Page_Load assigns the same value again once Load fires.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateRoadwayType_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
