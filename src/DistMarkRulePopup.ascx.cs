namespace Welririx.AssetManagement.Roadway
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
	using Welririx.UI.Web.Controls;
	using Welririx.AssetManagement;

	/// <summary>
	///		Popup page for distance markings.
	/// </summary>
	public class DistMarkPopup : Welririx.UI.Web.Controls.Page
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
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;


		#region Listeners
		#region Event Handlers

		/// <summary>
		/// The tab title is looked up under a Roadway component created for the current user, so
		/// the localized string table for roadway text is the one used.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			HeaderTitle = ServerApplication.Strings.LoadLocalString("DistMarkPopup_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser)); 
		}
		#endregion
		#endregion


		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent has to run before base.OnInit so that Page_Load is hooked up and the
		/// header title gets set during Load.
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
