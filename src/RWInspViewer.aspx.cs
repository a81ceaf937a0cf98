using System;

using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// RoadwayInspViewer is the codebehind page for RoadwayInspViewerApplet.
    /// </summary>
    public class RoadwayInspViewer : Welririx.UI.Web.Controls.Page
    {
        protected UserControlContainer RoadwayInspContainer;

        protected NavigationBar NavigationBar1;
        protected GroupBox GroupBox1;

        private void Page_Load(object sender, System.EventArgs e)
        {
            //Get the Header Title String
            string title = "";
            // The component passed here only tells the string loader which resources to look in;
            // if the key is not found, title stays empty and the header is blank.
            ServerApplication.Strings.LoadLocalString(ref title, ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser), "RoadwayInspViewer_TabTitle", null);

            //Set the header title with the loaded string
            HeaderTitle = title;
        }
        #region Web Form Designer generated code
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: Diese Methode ist für die Unterstützung des Web-Form-Designers erforderlich.
            // Der Code kann durch den Code-Editor geändert werden.
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load handler is attached before
            // the Load event fires.
            base.OnInit(e);
        }

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt dieser Methode mit dem Code-Editor nicht ändern.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }//end of class RoadwayInspViewer
}
