/*
 * Backs the asset-type creation page. It sets the tab header title from a localized string and
 * exposes the asset type drop-down so the applet showing this page can fill it. OnInit runs
 * InitializeComponent before base.OnInit. InitializeComponent sets the title and attaches
 * Page_Load, which sets the same title again when the page loads.
 */
using System;
using Welririx.Core;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;

	namespace Welririx.AssetManagement.Roadway
	{
		public class CreateAssetType : Welririx.UI.Web.Controls.Page
		{
			protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
			protected Welririx.UI.Web.Controls.Button button1;
			protected Welririx.UI.Web.Controls.Button button2;
			protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
			protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
			protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
			protected Welririx.UI.Web.Controls.DropDownBox ddbHasDistTo;
			protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
			protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
			protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
			
			protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
			protected Welririx.UI.Web.Controls.DropDownBox DropDownBox1;
			protected Welririx.UI.Web.Controls.DropDownBox ddbAssetTypes;
			protected Welririx.UI.Web.Controls.EditBox ebDetailPage;
			protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

			void Page_Load(object sender, System.EventArgs e)
			{
				this.HeaderTitle = ServerApplication.Strings.LoadLocalString ("CreateAssetType_TabTitle", ServerApplication.NewComponent ("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			}

			/// <summary>
			/// CreateAssetTypeApplet.InitialLoad casts the page to this type and uses this property
			/// to clear and refill the box. It adds the purchased asset types plus a blank item
			/// whose value "1" becomes the default.
			/// </summary>
			public DropDownBox AssetTypeBox
			{
				get
				{
					return (this.ddbAssetTypes);
				}
			}

			#region Web Form Designer generated code
			override protected void OnInit(EventArgs e)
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
				// To customize the HeaderTitle of the tab
				this.HeaderTitle = ServerApplication.Strings.LoadLocalString ("CreateAssetType_TabTitle", ServerApplication.NewComponent ("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
				this.Load += new System.EventHandler(Page_Load);
			}
			#endregion
		}
	}
