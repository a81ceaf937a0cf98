using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Applet;
using Welririx.Core.Attributes;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Page behind the dialog opened by DetailPageApplet; the applet reads rbaDetail through its
	/// decorated name.
	/// </summary>
	public class DetailPageDialog : Page
	{
		#region HTML Controls

		protected NavigationBar nbDetail;
		protected RadioButtonArray rbaDetail;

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
