using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>

	/// Summary description for ValidationListPopup.

	/// </summary>

	public class ValidationListPopup : System.Web.UI.UserControl
	{
		#region  Event Handlers

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}

		#region Web Form Designer generated code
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
		#endregion

		#endregion Event Handlers
	}
}
