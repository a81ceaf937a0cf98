using System;
using System.Web;
using System.Web.Security;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Page for editing feature groups. A drop-down picks the group and the grid lists feature
	/// codes with their road type codes.
	/// </summary>
	public class FeatureGroupEditor  : Page
	{	
		protected NavigationBar NavigationBar1;
		protected Button button3;
		protected Button button4;
		protected Button button1;
		protected MenuCommand menuCommand1;
		protected MenuCommand menuCommand2;
		protected MenuCommand menuCommand3;
		protected DropDownBox  GroupDDB;
		protected Grid FeatGrid;
		protected GridColumn featCode;
		protected GridColumn rwTypeCode;
		protected MenuCommand menuCommand4;

		private void Page_Load(object sender, System.EventArgs e)
		{

		}

        /// <summary>
        /// InitializeComponent has to run before base.OnInit, or the Page_Load handler would miss
        /// the load event.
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
	}
}
