/*
 * Code-behind for the lane type popup page. It declares the page's controls, including
 * ebMRKtypeCode, where the applet posts its duplicate-code message, and sets the localized header
 * title through a Roadway component created for the current user.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Welririx.Core.ServerApplication;
using Welririx.Core.Business;
using Welririx.Core;
using Welririx.MetaData;
using Welririx.AssetManagement.Security;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.Roadway
{    
    public class CreateLaneType : Welririx.UI.Web.Controls.Page
    {
        protected NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.Button button1;
        protected Welririx.UI.Web.Controls.Button button2;
        protected MenuCommand mcAddActivityGroup;
        protected MenuCommand mcAddActivityType;
        protected GroupBox gbCreateActivityDefinition;
        protected EditBox ebDescription;
        protected DropDownBox ddbHasDistTo;
        protected DropDownBox ddbROWPos;
        protected Welririx.UI.Web.Controls.CheckBox chkValRequired;
        protected DropDownItem hdtDDItem1;
        protected DropDownItem hdtDDItem2;
        protected DropDownItem hdtDDItem3;
        protected EditBox ebMRKtypeCode;
        protected EditBox ebDetailPage;
        protected MenuCommand menuCommand1;

        private void Page_Load(object sender, EventArgs e)
        {
            // Sets the title again on load, using the same string key as InitializeComponent.
            HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateLaneType_TabTitle",
                ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
        }

        protected override void OnInit(EventArgs e)
        {
            // InitializeComponent runs before base.OnInit, so the title is set and the Load
            // handler attached before the base page initializes.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            // Always set the page title
            HeaderTitle =
                ServerApplication.Strings.LoadLocalString("CreateLaneType_TabTitle",
                 ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));

            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
