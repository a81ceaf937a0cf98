/*
 * Code-behind for the CreateDistMarkType.aspx dialog: declares its controls, sets the header title
 * from the localized CreateDistMarkType_TabTitle string on Load, and exposes the unit-of-measure
 * drop-down through UOMbox.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.Core.ServerUtilities;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateDistMarkType : Page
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
		protected EditBox ebDMTcode;
		protected DropDownBox ddbDMTuom;
		protected MenuCommand menuCommand1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = Strings.LoadLocalString("CreateDistMarkType_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		/// <summary>
		/// Lets code outside the page reach the protected ddbDMTuom drop-down.
		/// </summary>
		public DropDownBox UOMbox
		{
			get
			{
				return ddbDMTuom;
			}
		}

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent attaches Page_Load before base.OnInit runs, so the title is set
			// when the Load event fires.
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
