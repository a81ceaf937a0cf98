/*
 * Code-behind for a page whose only logic sets its header title: OnInit subscribes Page_Load to
 * the Load event, and on each load Page_Load fetches the localized text for key
 * "AssetFeatureInspObsInfo_TabTitle" and assigns it to HeaderTitle. The controls declared below
 * are held as fields, but no code in this class reads or changes them.
 */
using System;
using Welririx.Core;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for AssetFeatureInspObsInfo.
	/// </summary>
	public class AssetFeatureInspObsInfo : Welririx.UI.Web.Controls.Page
	{
		#region Controls on the page

		/// <summary>
		/// ASP.NET assigns each of these protected fields from the markup control whose ID matches
		/// the field name, so renaming a field without renaming its control leaves the field null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox inspTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox measurementEditBox;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox ebObservation;
		protected Welririx.UI.Web.Controls.EditBox ebSeverity;
		protected Welririx.UI.Web.Controls.DropDownBox measuredFromDropDownBox;
		protected Welririx.UI.Web.Controls.EditBox relativeDisFromEditBox;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFromUOM;
		protected Welririx.UI.Web.Controls.EditBox relativeDisToEditBox;
		protected Welririx.UI.Web.Controls.DropDownBox ddbToUOM;
		protected Welririx.UI.Web.Controls.EditBox widthEditBox;
		protected Welririx.UI.Web.Controls.DropDownBox ddbWidthUOM;
		protected Welririx.UI.Web.Controls.EditBox offsetEditBox;
		protected Welririx.UI.Web.Controls.DropDownBox ddbOffsetUOM;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
    protected Welririx.UI.Web.Controls.AttachmentsCtl AttachmentsCtl1;
		protected Welririx.UI.Web.Controls.EditBox ebFeatureValue;
		protected Welririx.UI.Web.Controls.EditBox ebFeatureType;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeature;
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		#endregion

		#region Event Handlers
		/// <summary>
		/// Runs on the first request and on every postback, because InitializeComponent attaches it
		/// to Load.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// A new Roadway component is created for the current user on each load and passed to
			// LoadLocalString together with the key.
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("AssetFeatureInspObsInfo_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", base.CurrentUser));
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
			// InitializeComponent runs first so the Load subscription exists before the Load event
			// fires; without that call Page_Load never runs and the title stays unset.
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
