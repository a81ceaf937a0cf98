using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Summary description for PrefsCDRPlanSection.
    /// </summary>
    public abstract class PrefsCDRPlanSection : System.Web.UI.UserControl
    {
        /// <summary>
        /// Declared for the designer to bind controls in the markup; unused in code.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn featTypeKey;
        protected Welririx.UI.Web.Controls.GridColumn featType;
        protected Welririx.UI.Web.Controls.GridColumn gcOrder;
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
        protected Welririx.UI.Web.Controls.GridColumn featCode;
        protected Welririx.UI.Web.Controls.SearchRange WorkOrderRange;
        protected Welririx.UI.Web.Controls.CheckBox chkShowIncWOs;
        protected Welririx.UI.Web.Controls.CheckBox CheckBox1;
        protected Welririx.UI.Web.Controls.CheckBox cbShowAttachWO;
        protected Welririx.UI.Web.Controls.CheckBox cbShowScheds;
        protected Welririx.UI.Web.Controls.CheckBox cbShowAttScheds;
        protected Welririx.UI.Web.Controls.GridColumn featGroup;
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
    
        /// <summary>
        /// Empty; the section has no server-side load logic.
        /// </summary>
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
