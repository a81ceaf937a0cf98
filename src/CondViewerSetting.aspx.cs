using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.Search;
using Welririx.UI.Web.Events;
using Label = Welririx.UI.Web.Controls.Label;
using Button = Welririx.UI.Web.Controls.Button;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Summary description for CondViewerSetting.
    /// </summary>
    public class CondViewerSetting : Welririx.UI.Web.Controls.Page
    {
        // Labels and TextBoxes
        protected EditBox roadwayEditBox;
        /// <summary>
        /// Field names must match the control IDs in the markup so the designer can bind them.
        /// </summary>
        protected EditBox fromEditBox;
        protected EditBox toEditBox;
        protected Label Label1;
        protected DropDownBox measureDropDown;
        protected DropDownBox zoomDropDown;
        protected EditBox completedEditBox;
        protected Label Label2;
        // Search Page
        protected Welririx.UI.Web.Controls.Grid inspTypeGrid;

        // Column Headings for grid below
        protected GridColumn gridInspTypeKey;
        protected GridColumn gridInspType;
        protected GridColumn gridInspDesc;
        protected GridColumn gridExpireDate;

        // Save and Cancel Buttons (or OK/Cancel)
        protected NavigationBar NavigationBar1;
        protected Button saveButton;
        protected Button button2;
        protected Button cancelButton;
        /// <summary>
        /// Declared for the designer; not referenced by the shown code.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2000;
        protected DropDownBox DropDownBox1;
        protected DropDownBox DropDownBox2;
        protected GroupBox GroupBox1;

        /// <summary>
        /// Empty on purpose; the applet fills the page's controls from InitialLoad.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {}

        /// <summary>
        /// Exposes the unit drop-down so the applet can fill its items from the config file.
        /// </summary>
        public DropDownBox UOMbox
        {
            get
            {
                return measureDropDown;
            }
        }


        /// <summary>
        /// Unit drop-down for the From distance; its value drives ChangeMeasurement1.
        /// </summary>
        public DropDownBox UOMbox1
        {
            get
            {
                return DropDownBox1;
            }
          
        }


        /// <summary>
        /// Unit drop-down for the To distance; its value drives ChangeMeasurement2.
        /// </summary>
        public DropDownBox UOMbox2
        {
            get
            {
                return DropDownBox2;
            }
           
        }




        #region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit so the Load handler is attached before
			// the page's load phase.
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
