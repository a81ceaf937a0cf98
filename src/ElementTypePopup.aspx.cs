using System;
using System.Web;
using System.Web.Security;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Popup page for picking an element type from a tree of road types; the paired applet fills
	/// the tree and handles selection.
	/// </summary>
	public class ElementTypePopup : Page
    {
        protected GroupBox GroupBox1;
        protected NavigationBar NavigationBar1;
        protected Button button1;
        protected Button button2;
        protected Tree Tree1;
        protected UserControlContainer UserControlContainer1;
        protected MenuCommand mcAddActivityGroup;
        protected MenuCommand mcAddActivityType;
        protected Button btnSelect;
        protected MenuCommand menuCommand1;
        /// <summary>
        /// Page_Load executes each time the page is requested.
        /// Sets the window title of the page.
        /// </summary>
        /// <param name="sender">The page posting back</param>
        /// <param name="e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Load window title from resource strings
            // The title is loaded on every request, postbacks included, so it always follows the
            // current user's language.
            base.HeaderTitle = ServerApplication.Strings.LoadLocalString("ElementTypePopup_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", base.CurrentUser));
        }

        /// <summary>
        /// InitializeComponent must run before base.OnInit so that Page_Load is hooked up before
        /// the load stage fires.
        /// </summary>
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
	}
}
