using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Summary description for PrefsCDRPlanTypeGrid.
    /// </summary>
    public abstract class PrefsCDRPlanTypeGrid : System.Web.UI.UserControl
    {
        /// <summary>
        /// Empty stub; the grid control has no server-side logic.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {}

        #region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs first so the Load handler is attached before base.OnInit.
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
