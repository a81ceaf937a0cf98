using System;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Prefs;
using Welririx.Core.Security;
using Welririx.Core.WorkUnitBuilder;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Web.UI;
using Welririx.UI.Web.Controls.ErrorHandling;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// This is the code-behind class for LaneTypePopup.aspx. 
	/// </summary>
	public class LaneTypePopup : Welririx.UI.Web.Controls.Page
	{

		#region Web Form Designer generated code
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
    
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The title is localized through a Roadway component, so it comes from the roadway
			// string resources.
			HeaderTitle = ServerApplication.Strings.LoadLocalString("LaneTypePopup_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent has to run before base.OnInit, or Page_Load is never attached and
		/// the header title stays unset.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
