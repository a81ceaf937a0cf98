using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.Core.ServerUtilities;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Code-behind for the distance marker dialog, opened by CreateDistMarkApplet.
	/// </summary>
	public class CreateDistMark : Page
	{
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected MenuCommand mcAddActivityGroup;
		protected MenuCommand mcAddActivityType;
		protected GroupBox gbCreateActivityDefinition;
		protected EditBox ebDescription;
		protected DropDownItem hdtDDItem1;
		protected DropDownItem hdtDDItem2;
		protected DropDownItem hdtDDItem3;
		protected EditBox ebDMname;
		protected MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = Strings.LoadLocalString("CreateDistMark_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so Page_Load is attached in time for the
		/// Load event.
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
		#endregion
	}
}
