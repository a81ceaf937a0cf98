/*
 * Sets the page's header title from a localized string when the page loads. OnInit registers the
 * load handler before base initialization, and Page_Load then looks up the tab title through the
 * server application.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Button = Welririx.UI.Web.Controls.Button;


namespace Welririx.AssetManagement.Roadway
{
	public class RoadwayInfoViewer : InfoViewerPage
	{
		protected GroupBox GroupBox1;
		protected UserControlContainer RoadwayViewerContainer;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected MenuCommand menuCommand1;
		protected Button button4;
		protected MenuCommand menuCommand2;
		protected MenuCommand menuCommand3;
		protected MenuCommand menuCommand4;
		protected MenuCommand menuCommand5;
		protected MenuCommand menuCommand6;
		protected MenuCommand menuCommand7;
		protected MenuCommand menuCommand8;
		protected NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			string infoViewerTabTitle = "";
			// The title starts empty and is filled only through the ref argument, so the header
			// stays empty unless the lookup writes a value.
			ServerApplication.Strings.LoadLocalString(ref infoViewerTabTitle, ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway",CurrentUser), "RoadwayInfoViewer_TabTitle", null); 
			HeaderTitle = infoViewerTabTitle; 
		}

		protected override void OnInit(EventArgs e)
		{
			// Page_Load is attached here, so it runs once the page raises Load.
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
