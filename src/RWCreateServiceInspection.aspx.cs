/*
 * Code-behind for a page that sets its header title from the localized string
 * "RWCreateServiceInspection_TabTitle" each time it loads. OnInit calls InitializeComponent, which
 * subscribes Page_Load to the Load event, and that handler is the only logic in the class. The
 * protected fields hold the page's controls, among them edit boxes, buttons, grid columns, an
 * asset control and an attachments control. ASP.NET fills them in from the markup, and nothing in
 * this class reads or sets them.
 */
using System;
using Welririx.Core;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for RWCreateServiceInspection.
	/// </summary>
	public class RWCreateServiceInspection : Welririx.UI.Web.Controls.Page
	{
		#region Controls on the page

		/// <summary>
		/// Each field is bound by ASP.NET to the markup control with the same ID; if no such
		/// control exists, the field stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox inspType;
		protected Welririx.UI.Web.Controls.EditBox description;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button saveButton;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button closeButton;
		protected Welririx.UI.Web.Controls.Button previous1Button;
		protected Welririx.UI.Web.Controls.EditBox completedDateEditBox;
		protected Welririx.UI.Web.Controls.EditBox completedByEditBox;
		protected Welririx.UI.Web.Controls.EditBox crewEditBox;
		protected Welririx.UI.Web.Controls.EditBox crewLeaderEditBox;
		protected Welririx.UI.Web.Controls.EditBox expireDateEditBox;
		protected Welririx.UI.Web.Controls.EditBox scheduledDateEditBox;
		protected Welririx.UI.Web.Controls.EditBox startDateEditBox;
		protected Welririx.UI.Web.Controls.GroupBox scheduleGroupBox;
		protected Welririx.UI.Web.Controls.GridColumn gridSampleKey;
		protected Welririx.UI.Web.Controls.GridColumn gridUnitNumber;
		protected Welririx.UI.Web.Controls.GridColumn gridDesc;
		protected Welririx.UI.Web.Controls.GridColumn gridLength;
		protected Welririx.UI.Web.Controls.GridColumn gridWidth;
		protected Welririx.UI.Web.Controls.GridColumn gridArea;
		protected Welririx.UI.Web.Controls.GroupBox CommentGroupBox;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
	  protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.EditBox inspTypeEditBox;
		protected Welririx.UI.Web.Controls.Button infoButton;
		protected Welririx.UI.Web.Controls.EditBox assetWidthEditBox;
		protected Welririx.UI.Web.Controls.EditBox assetLengthEditBox;
		protected Welririx.UI.Web.Controls.DropDownBox ddbLengthUOM;
		protected Welririx.UI.Web.Controls.DropDownBox ddbWidthUOM;
		protected Welririx.UI.Web.Controls.AssetControl ACAsset;
		protected Welririx.UI.Web.Controls.EditBox ebROWP;
		protected Welririx.UI.Web.Controls.EditBox ebPlanKey;
		protected Welririx.UI.Web.Controls.GroupBox InspTypeGroupBox;
		protected Welririx.UI.Web.Controls.EditBox ebServiceRequest;
		#endregion

		#region Event Handlers
		/// <summary>
		/// Called on the first request and on every postback, and it does nothing besides setting
		/// the title.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A fresh Roadway component is created for the current user on each load and passed
			// with the key to LoadLocalString.
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("RWCreateServiceInspection_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", base.CurrentUser));
		}
		#endregion

		#region Web Form Designer generated code

		/// <summary>
		/// OnInit : initialize the element
		/// </summary>
		/// <param name="e">System.EventArgs</param>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Load is subscribed before base.OnInit, which keeps Page_Load wired; removing the
			// InitializeComponent call leaves the header title unset.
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
