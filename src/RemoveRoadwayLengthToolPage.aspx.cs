/*
 * Code-behind for the remove-length tool's view page. During init it attaches a Load handler that
 * sets the page header from a localized title string.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    public class RemoveRoadwayLengthToolPage : Welririx.UI.Web.Controls.Page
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


        private void Page_Load(object sender, EventArgs e)
        {
            // The title key and a Roadway component created for the current user are passed to the
            // string lookup.
            HeaderTitle = ServerApplication.Strings.LoadLocalString("RemoveRoadwayLengthToolPage_TabTitle",
                ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
        }


        /// <summary>
        /// InitializeComponent runs during init so Page_Load is attached before the page's Load
        /// event fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }


        private void InitializeComponent()
        {
            this.Load += new EventHandler(Page_Load);
        }
    }
}
