namespace RoadwayApplet {
    using System;
    
    
    /// <summary>
    ///ElementGrid class.
    ///</summary>
    public abstract class ElementGrid : System.Web.UI.UserControl {
        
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
        ///ElementGrid1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.Grid ElementGrid1;
        
        /// <summary>
        ///gcHasROWPtrait control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcHasROWPtrait;
        
        /// <summary>
        ///gcHasDistanceToTrait control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcHasDistanceToTrait;
        
        /// <summary>
        ///gcActivityKey control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GridColumn gcActivityKey;

        /// <summary>
        /// Grid columns are defined in markup, so nothing is done on load.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent attaches Page_Load, so it must run before base.OnInit lets the Load
        /// event fire.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The base control finishes initialization only after the handler is attached.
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
