using System;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Server;
using Welririx.Core.ServerApplication;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Layout;
using Welririx.AssetManagement.Roadway;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>

	/// Summary description for SampleSearch.

	/// </summary>

	public class SampleSearch : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Tree Tree1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.Button btnSelect;
		/// <summary>
		/// The search applet reads these two edit boxes by their decorated names, so their IDs must
		/// stay as they are.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox sampleNumEditBox;
		protected Welririx.UI.Web.Controls.EditBox descEditBox;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		/// <summary>
		/// SampleSearchApplet finds this grid by ID and reads its selection to pick the sample
		/// unit.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gSampleUnits;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		/// <summary>
		/// The title is a localized string resolved against a Roadway component.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
			HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("SampleSearch_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		/// <summary>
		/// Exposes the tree to code outside the page.
		/// </summary>
		public Tree AppletTree
		{
			get {return Tree1;}
		}
	
		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//

			// CODEGEN: This call is required by the ASP.NET Web Form Designer.

			//
			InitializeComponent();
			// Load must be hooked before base.OnInit for Page_Load to fire.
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
