/*
 * Web page for the delete-feature confirmation dialog; it sets a localized header title and
 * exposes its confirmation label so that DeleteFeatureApplet's InitialLoad can write the question
 * text into it.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class DeleteFeaturePage : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
		protected Welririx.UI.Web.Controls.Label ConfirmLabel;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("DeleteFeature_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			
		}

		/// <summary>
		/// Read-only access to ConfirmLabel for DeleteFeatureApplet, which fills it with the
		/// localized prefix followed by the noun for the feature type.
		/// </summary>
		public Welririx.UI.Web.Controls.Label ConfLabel
		{
			get{ return ConfirmLabel;}
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the header title is set during init, and
		/// the same value is assigned again when Page_Load runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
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
			this.HeaderTitle = Welririx.Core.ServerApplication.Strings.LoadLocalString("DeleteFeature_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
