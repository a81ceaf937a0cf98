/*
 * Code-behind for the page that creates a marking type. It sets the page's tab title from the
 * localized string "CreateMarkingType_TabTitle", looked up through a Roadway component for the
 * current user. It also declares the controls that the markup binds by ID.
 */
using Welririx.Core;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for CreateMarkingType.
	/// </summary>
	public class CreateMarkingType : global::Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Runs on each Load event once InitializeComponent has attached it, and assigns the same
		/// localized title again.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Set the HeaderTitle
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString(
				"CreateMarkingType_TabTitle",
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		protected override void OnInit(EventArgs e) 
		{ 
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the page lifecycle raises Load.
			InitializeComponent(); 
			base.OnInit(e); 
		} 

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Set the HeaderTitle
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString(
				"CreateMarkingType_TabTitle",
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		/// <summary>
		/// Protected fields that ASP.NET binds to the markup controls with matching IDs.
		/// </summary>
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected MenuCommand mcAddActivityGroup;
		protected MenuCommand mcAddActivityType;
		protected GroupBox gbCreateActivityDefinition;
		protected EditBox ebDescription;
		protected DropDownBox ddbHasDistTo;
		protected DropDownBox ddbROWPos;
		protected CheckBox chkValRequired;
		protected DropDownItem hdtDDItem1;
		protected DropDownItem hdtDDItem2;
		protected DropDownItem hdtDDItem3;
		/// <summary>
		/// The applet's save rule places its code-already-taken validation message on this control
		/// by its ID.
		/// </summary>
		protected EditBox ebMRKtypeCode;
		protected EditBox ebDetailPage;
		protected MenuCommand menuCommand1;
	}
}
