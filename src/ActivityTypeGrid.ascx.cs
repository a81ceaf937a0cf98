using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Code-behind for the inspection type grid control; it has no logic of its own.
    /// </summary>
    public abstract class ActivityTypeGrid : System.Web.UI.UserControl
    {
        private void Page_Load(object sender, System.EventArgs e)
        {}

        #region Web Form Designer generated code
		/// <summary>
		/// The Load handler is attached before base.OnInit runs.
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
