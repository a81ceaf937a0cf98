/*
 * Code-behind for the CreateAttributeType.aspx dialog: declares its controls and sets the header
 * title from the localized CreateAttributeType_TabTitle string, using a Roadway component created
 * for the current user.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.Core.ServerUtilities;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateAttributeType : Page
	{
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected MenuCommand mcAddActivityGroup;
		protected MenuCommand mcAddActivityType;
		protected GroupBox gbCreateActivityDefinition;
		protected EditBox ebDescription;
		protected DropDownBox ddbHasDistTo;
		protected CheckBox chkValRequired;
		protected DropDownItem hdtDDItem1;
		protected DropDownItem hdtDDItem2;
		protected DropDownItem hdtDDItem3;
		/// <summary>
		/// CreateAttributeTypeApplet shows its name-taken validation message on this box when a new
		/// record's code matches one already loaded for that roadway type.
		/// </summary>
		protected EditBox ebMRKtypeCode;
		protected DropDownItem dropDownItem1;
		protected EditBox EditBox1;
		protected EditBox EditBox2;
		/// <summary>
		/// When the loaded attribute type is blank, the applet reads this box's value to pick which
		/// fields to show; for example NUMBER shows EditBox1 and EditBox2, and DATE hides both.
		/// </summary>
		protected DropDownBox ddbAttrDataType;
		protected EditBox ebDetailPage;
		protected MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = Strings.LoadLocalString("CreateAttributeType_TabTitle", 
								ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.HeaderTitle = Strings.LoadLocalString("CreateAttributeType_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
