using System;
using System.Web;
using System.Web.Security;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway 
{
	/// <summary>
	/// Modal page listing the handlers of one business event; the applet reads and fills its grid
	/// through SelectionGrid.
	/// </summary>
	public class EventNames : Page
	{
		protected Grid			calcGrid;
		protected GridColumn    gridHandlerKey;
		protected NavigationBar NavigationBar1;
		protected Button		selectButton;
		protected Button		cancelButton;
        protected Button button1;
        protected GridColumn gridHandlerName;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

        public Grid SelectionGrid { get { return calcGrid; } }

        /// <summary>
        /// InitializeComponent runs before base.OnInit so that the Load handler is attached in
        /// time.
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
