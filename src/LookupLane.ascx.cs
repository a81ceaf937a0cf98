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
	/// Code-behind for the lane lookup search control; its field names must match the control ids
	/// in the markup.
	/// </summary>
	public abstract class LookupLane : System.Web.UI.UserControl
	{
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
		protected Welririx.UI.Web.Controls.EditBox ebTo;
		protected Welririx.UI.Web.Controls.EditBox ebFrom;
		protected Welririx.UI.Web.Controls.EditBox ebType;
		protected Welririx.UI.Web.Controls.EditBox ebValue;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFromUOM;
		protected Welririx.UI.Web.Controls.DropDownBox ddbToUOM;
		protected Welririx.UI.Web.Controls.GroupBox GBLaneLookup;
		protected Welririx.UI.Web.Controls.GridColumn toFt;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

	

	// this will expose ebFrom to other applets
    public Welririx.UI.Web.Controls.EditBox FromBox
	{
        // FromBox and ToBox return the live controls, so callers can change them directly.
        get { return ebFrom; }
	}

	// this will expose ebTo to other applets
	public Welririx.UI.Web.Controls.EditBox ToBox
	{
	    get { return ebTo; }
	}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run before base.OnInit for Page_Load to be attached.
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
