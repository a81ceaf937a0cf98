/*
 * Backs a page that loads its tab header title from a localized string when the page loads and
 * exposes two edit boxes and two drop-downs to outside code. OnInit runs InitializeComponent
 * before base.OnInit. InitializeComponent only attaches Page_Load to the Load event, so the title
 * is set once, at load time, and not during initialization.
 */
using System;
using Welririx.Core;

using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;

	namespace Welririx.AssetManagement.Roadway
	{
		public class CreateAttDistMarkPage : Welririx.UI.Web.Controls.Page
		{
			protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
			protected Welririx.UI.Web.Controls.Button button1;
			protected Welririx.UI.Web.Controls.Button button2;
			protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
			protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
			protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
			protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
			protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
			protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
			protected Welririx.UI.Web.Controls.EditBox ebMRKtypeCode;
			protected Welririx.UI.Web.Controls.EditBox EditBox1;
			protected Welririx.UI.Web.Controls.DropDownBox ddbFromUOM;
			protected Welririx.UI.Web.Controls.DropDownBox ddbToUOM;
			protected Welririx.UI.Web.Controls.EditBox distEndBox;
			protected Welririx.UI.Web.Controls.EditBox ebExpire;
			protected Welririx.UI.Web.Controls.EditBox ebEffective;
			
			protected Welririx.UI.Web.Controls.EditBox distStartBox;
			protected Welririx.UI.Web.Controls.DropDownBox ddbDM;
			protected Welririx.UI.Web.Controls.EditBox ebDMInc;
			protected Welririx.UI.Web.Controls.EditBox ebDMEndNum;
			protected Welririx.UI.Web.Controls.EditBox ebDMStarNum;
			protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

			void Page_Load(object sender, System.EventArgs e)
			{
				// The localized lookup takes the key together with a roadway component created for
				// the current user.
				this.HeaderTitle = ServerApplication.Strings.LoadLocalString ("CreateAttachedDistMarker_TabTitle", ServerApplication.NewComponent ("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			}

			/// <summary>
			/// Each accessor returns the designer field itself, so callers read and change the live
			/// control. DistanceToStartBox maps to distStartBox and DistanceToEndBox maps to
			/// distEndBox.
			/// </summary>
			public EditBox DistanceToStartBox
			{
				get{return distStartBox;}
			}

			public EditBox DistanceToEndBox
			{
				get{return distEndBox;}
			}

			/// <summary>
			/// The unit drop-downs pair by direction: DistToEndUOMBox returns ddbToUOM and
			/// DistFromUOMBox returns ddbFromUOM.
			/// </summary>
			public DropDownBox DistToEndUOMBox
			{
				get{return ddbToUOM;}
			}

			public DropDownBox DistFromUOMBox
			{
				get{return ddbFromUOM;}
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
				this.Load += new System.EventHandler(Page_Load);
			}
			#endregion
		}
}
