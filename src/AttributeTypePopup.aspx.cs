/*
 * Code-behind for the modal popup page that AttributeTypePopupApplet opens through its PageUrl. It
 * only sets the page header. The applet fills the Tree1 tree and swaps AttributeGrid.ascx into
 * UserControlContainer1 by those control IDs.
 */
namespace Welririx.AssetManagement.Roadway
{
	using System;
	using System.Web;
	using System.Web.Security;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using Welririx.AssetManagement;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.ServerApplet;	

	public class AttributeTypePopup : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		/// <summary>
		/// The applet reads this tree's selection and adds nodes to it through the ID "Tree1", so
		/// the field and its markup ID have to keep that name.
		/// </summary>
		protected Welririx.UI.Web.Controls.Tree Tree1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // The header text comes from the localized key AttributeTypePopup_TabTitle, looked up
            // with a new Roadway component created for the current user as context.
            HeaderTitle = ServerApplication.Strings.LoadLocalString("AttributeTypePopup_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so Page_Load is attached before this
			// request's Load event is raised.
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
