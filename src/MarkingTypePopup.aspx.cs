/*
 * Code-behind for a popup page that holds a tree, a user-control container, buttons and
 * context-menu commands. Its own code only sets the page header title to a localized string when
 * the page loads.
 */
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Command;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Org;
using Welririx.UI.Web.PL;
using Welririx.UI.Web.State;


using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.AssetManagement.Roadway
{
	public class MarkingTypePopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Tree Tree1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The "MarkingTypePopup_TabTitle" string is resolved against a new Roadway component
			// for the current user.
			HeaderTitle = ServerApplication.Strings.LoadLocalString("MarkingTypePopup_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
		}

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first, so Page_Load is subscribed to Load before the base
			// initialization goes on.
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
