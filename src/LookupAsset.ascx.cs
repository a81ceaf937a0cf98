using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Org;
using Welririx.UI.Web.PL;
using System.Web.UI;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.State;
using Welririx.UI.Web.Command;

namespace Welririx.AssetManagement.Roadway
{
	using System;
	using Welririx.Core;

	/// <summary>
	/// Code-behind for the asset lookup search control. The fields are bound by name to the markup
	/// controls, so renaming one breaks that binding.
	/// </summary>
	public abstract class LookupAsset : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupBox GBWaterHydrantLookup;
		protected Welririx.UI.Web.Controls.Grid gdSearch;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn fromFt;
		protected Welririx.UI.Web.Controls.EditBox ebID;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.GridColumn toFt;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the page raises Load.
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
