namespace RoadwayApplet {
    using System;
    
    
    /// <summary>
    ///DistMarkTypeGrid class.
    ///</summary>
    public abstract class DistMarkTypeGrid : System.Web.UI.UserControl {
        
        /// <summary>
        ///gcExpirationDate control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcExpirationDate;
        
        /// <summary>
        ///gcActivityGroup control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcActivityGroup;
        
        /// <summary>
        ///gcROWP control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcROWP;
        
        /// <summary>
        ///gcDistTo control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcDistTo;
        
        /// <summary>
        ///DMTGrid1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.Grid DMTGrid1;
        
        /// <summary>
        ///gcActivityKey control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcActivityKey;

        /// <summary>
        /// Nothing is done on load; the columns are set up in markup.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent has to run before base.OnInit so that Page_Load is attached before
        /// the Load event can fire.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The base class finishes control initialization after the handler has been wired.
            base.OnInit(e);
        }
        
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
