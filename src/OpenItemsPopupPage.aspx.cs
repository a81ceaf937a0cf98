/*
 * Code-behind for the popup that the roadway tool applets open in a modal window when a roadway
 * still has open items. It declares the page's controls and, during init, attaches an empty Load
 * handler.
 */
using System;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    public class OpenItemsPopupPage : Welririx.UI.Web.Controls.Page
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
        }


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
