using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

// Welririx Specific
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Applet;
using Welririx.Core;
using Welririx.Core.Attributes;
using Page = Welririx.UI.Web.Controls.Page;
using Button = Welririx.UI.Web.Controls.Button;


namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Page behind DetailsPopupApplet; the applet fills DetailTypeGrid with the distinct detail
	/// pages in use.
	/// </summary>
	public class DetailsPopup : Page
	{
		#region HTML Controls

		protected GridColumn intName;
		protected NavigationBar PageNavBar;
		protected Button button1;
		protected Button button2;
		protected Button button3;
		protected GridColumn gridColumn1;
		protected GridColumn gridColumn2;
		protected GridColumn gridColumn3;
		protected GridColumn gridColumn4;
		protected GridColumn gridColumn5;
		protected Grid DetailTypeGrid;
		protected GridColumn gridColumn6;

		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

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
	}
}
