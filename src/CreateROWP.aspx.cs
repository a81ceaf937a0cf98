using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Modal page for defining a right-of-way position on a roadway type.
	/// </summary>
	public class CreateROWP : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebROWPCode;
		/// <summary>
		/// Three fixed drop-down items are declared by the page.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
		protected Welririx.UI.Web.Controls.EditBox ebELMtypeCode;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The title is looked up through a Roadway component because localized strings resolve
			// against it.
			this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateROWP_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			

		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Base OnInit runs after InitializeComponent so the Load handler is already attached.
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
