/*
 * Page that declares a tree, a user control container, buttons, a navigation bar and menu
 * commands, and sets its header title on load. Page_Load fetches the localized
 * RoadwayTypePage_TabTitle string through a Roadway component created for the current user,
 * passing null as the argument list, and assigns it to HeaderTitle.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway {
    
    
    public class RoadwayTypePage : Welririx.UI.Web.Controls.Page {
        
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        protected Welririx.UI.Web.Controls.Button button1;
        
        protected Welririx.UI.Web.Controls.Button button2;
        
        protected Welririx.UI.Web.Controls.Tree Tree1;
        
        protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
        
        protected Welririx.UI.Web.Controls.MenuCommand menuCommand2;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcCRT;
        
        protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

        private void Page_Load(object sender, System.EventArgs e) {
            string m = "";
            ServerApplication.Strings.LoadLocalString( ref m , ServerApplication.NewComponent( "Welririx.AssetManagement.Roadway.Roadway" , CurrentUser ) , "RoadwayTypePage_TabTitle" , null );
            HeaderTitle = m;
        }
        
        /// <summary>
        /// InitializeComponent attaches Page_Load, so it has to run during Init for the title to be
        /// set on Load.
        /// </summary>
        override protected void OnInit(EventArgs e) {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        ///</summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
