namespace Welririx.AssetManagement.Roadway {
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    
    
    /// <summary>
    ///DistMarkTypePopup class.
    ///</summary>
    public class DistMarkTypePopup : global::Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        ///GroupBox1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        /// <summary>
        ///NavigationBar1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        /// <summary>
        ///button1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.Button button1;
        
        /// <summary>
        ///button2 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.Button button2;
        
        /// <summary>
        ///Tree1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.Tree Tree1;
        
        /// <summary>
        ///UserControlContainer1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        
        /// <summary>
        ///mcAddActivityGroup control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
        
        /// <summary>
        ///mcAddActivityType control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
        
        /// <summary>
        ///btnSelect control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.Button btnSelect;
        
        /// <summary>
        ///menuCommand1 control.
        ///</summary>
        /// <remarks>
        ///Auto-generated field.
        ///</remarks>
        protected global::Welririx.UI.Web.Controls.MenuCommand menuCommand1;

        /// <summary>
        /// Sets the window title from a localized string. The Roadway component is created only as
        /// the context for looking up that string.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The key "DistMarkTypePopup_TabTitle" has to exist in the string resources or the
            // title will not show the intended text.
            this.HeaderTitle = ServerApplication.Strings.LoadLocalString("DistMarkTypePopup_TabTitle",  ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser) );
        }

        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent wires Page_Load, so it must run before base.OnInit lets the Load
        /// event fire.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // The base Page finishes its setup only after the handler has been attached.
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
