/*
 * Code-behind for a lookup user control that declares an inspection-type box, two date-range
 * searches, an inspection-number box, an asset picker, and a results grid with navigation and
 * layout. Apart from wiring the Load event, it adds no behaviour of its own.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Utility.WebControls;

using Welririx.Core;
using Welririx.Core.Business;

using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;

using Welririx.Core.ServerApplication;
using Welririx.AssetManagement;
using Welririx.Core.Querying;
using Welririx.Core.Exceptions;
using Welririx.Core.Diagnostics;
using Welririx.Core.Querying.Filtering;
using Welririx.Core.Querying.Sorting;
using Welririx.Core.Mapping;
using Welririx.Reflection;
using Welririx.Core.SQLMapping;

namespace Welririx.AssetManagement.Roadway
{
	public class RWLookupServiceInsp : System.Web.UI.UserControl
	{
        #region Controls

        protected Welririx.UI.Web.Controls.EditBox inspTypeEditBox;
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;

        protected Welririx.UI.Web.Controls.SearchRange srSchedDate;
        protected Welririx.UI.Web.Controls.SearchRange srCompDate;

        protected Welririx.UI.Web.Controls.Grid gLookupInsp;
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        protected Welririx.UI.Web.Controls.EditBox ebInspNum;
        protected Welririx.UI.Web.Controls.AssetControl acAsset;
        protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
        #endregion

		/// <summary>
		/// Page_Load is attached to Load in InitializeComponent but is empty, so on load the
		/// control does no work beyond what its child controls do themselves.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit, so the Load handler is attached before the
		/// Load event can fire.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
    }
}
