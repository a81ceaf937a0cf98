/*
 * Defines the web form for entering an element type. It declares control fields that the page
 * markup binds to, and sets a header title from a localized string. The title is set twice per
 * request: first in InitializeComponent during OnInit, then again when the Load event runs
 * Page_Load. Both use the same string key and a Roadway component created for the current user.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Converter = Welririx.Core.Converter;
using Welririx.MetaData;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateElementType : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebELMtypeCode;
		protected Welririx.UI.Web.Controls.DropDownBox ddbHasDistTo;
		protected Welririx.UI.Web.Controls.DropDownBox ddbROWPos;
		protected Welririx.UI.Web.Controls.CheckBox chkValRequired;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
		protected Welririx.UI.Web.Controls.EditBox ebDetailPage;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, EventArgs e)
		{
			// Loads the localized tab title with a new Roadway component bound to CurrentUser as
			// the context for the string lookup.
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateElementType_TabTitle", ServerApplication.NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName, CurrentUser));
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the title and the Load handler are
			// in place before the base class raises its Init event.
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{   
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateElementType_TabTitle", ServerApplication.NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName, CurrentUser));
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
