/*
 * Code-behind for a page that sets its header title from the localized string
 * "RoadwayInspObsInfo_TabTitle" on each load. It also exposes its two generic drop-down boxes
 * through the read-only properties UOMbox1 and UOMbox2. Page_Load is attached to Load in
 * InitializeComponent, which OnInit calls.
 */
using System;
using Welririx.Core;
using Welririx.Search;
using Welririx.Core.Data;
using Welririx.AssetManagement;
using Welririx.UI.Web;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for RoadwayInspObsInfo.
	/// </summary>
	public class RoadwayInspObsInfo : Welririx.UI.Web.Controls.Page
	{
		#region Controls on the page 

    /// <summary>
    /// ASP.NET fills these fields from markup controls with matching IDs; apart from DropDownBox1
    /// and DropDownBox2, no member of this class reads them.
    /// </summary>
    protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.EditBox inspTypeEditBox;
		protected Welririx.UI.Web.Controls.EditBox obsEditBox;
		protected Welririx.UI.Web.Controls.EditBox measurementEditBox;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
		protected Welririx.UI.Web.Controls.HTMLComments HTMLComments1;
		protected Welririx.UI.Web.Controls.DropDownBox measuredFromDropDownBox;
		protected Welririx.UI.Web.Controls.EditBox offsetEditBox;
		protected Welririx.UI.Web.Controls.EditBox relativeDisFromEditBox;
		protected Welririx.UI.Web.Controls.EditBox relativeDisToEditBox;
		/// <summary>
		/// Only these two controls are reachable from outside the class, through UOMbox1 and
		/// UOMbox2, so renaming either field also means updating its property.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox DropDownBox1;
		protected Welririx.UI.Web.Controls.DropDownBox DropDownBox2;
		protected Welririx.UI.Web.Controls.EditBox widthEditBox;
		protected Welririx.UI.Web.Controls.EditBox sampleUnitEditBox;
		protected Welririx.UI.Web.Controls.EditBox EditBox2;

		#endregion

		#region Event Handlers
		private void Page_Load(object sender, System.EventArgs e)
		{
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("RoadwayInspObsInfo_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", base.CurrentUser));
		}

		/// <summary>
		/// Returns the field itself, not a copy, so callers act on the live control; it is null if
		/// read before ASP.NET has assigned the field.
		/// </summary>
		public Welririx.UI.Web.Controls.DropDownBox UOMbox1
		{
			get { return DropDownBox1;}
		}

		public Welririx.UI.Web.Controls.DropDownBox UOMbox2
		{
			get { return DropDownBox2;}
		}

		#endregion

		#region Web Form Designer generated code

		/// <summary>
		/// OnInit : initialize the element
		/// </summary>
		/// <param name="e">System.EventArgs</param>
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent must run here for Page_Load to be attached; the UOMbox
			// properties do not depend on it.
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
