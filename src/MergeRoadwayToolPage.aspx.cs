using System;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Security;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Page of the merge roadway tool.
	/// </summary>
	public class MergeRoadwayToolPage : Welririx.UI.Web.Controls.Page
	{
		#region Declarations

		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Tree Tree1;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.Button btnSelect;
        protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
		#endregion

		///	<summary>
		///	Page_Load is the entry point for the page.
		///	Sets the localised header title.
		///	</summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            // The tab title is looked up through a Roadway component created for the current user.
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("MergeRoadwayToolPage_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		/// <summary>
		/// OnInit
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			// The Load handler must be attached before base.OnInit runs.
			InitializeComponent();
			base.OnInit(e);
		}

		#region Web Form Designer generated code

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
