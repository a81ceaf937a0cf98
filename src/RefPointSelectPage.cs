/*
 * Page for the reference point popup: it declares the navigation bar, buttons, menu commands and
 * the RefPointArray radio buttons, and sets the page header from a localized string. The title is
 * loaded through a new Roadway component created for the current user, once in InitializeComponent
 * during OnInit and again in Page_Load.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway {
    public class RefPointSelectPage : Welririx.UI.Web.Controls.Page {
        
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        protected Welririx.UI.Web.Controls.Button button1;
        
        protected Welririx.UI.Web.Controls.Button button2;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
        
        protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
        
        protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
        
        protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
        
        protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
        
        protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
        
        /// <summary>
        /// RefPointSelectorApplet.SelectRefPoint reads this control's value under the same ID and
        /// expects S, M or E.
        /// </summary>
        protected Welririx.UI.Web.Controls.RadioButtonArray RefPointArray;
        
        protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
        
        private void Page_Load(object sender, System.EventArgs e) {
            HeaderTitle = ServerApplication.Strings.LoadLocalString( "RefPointSelect_TabTitle" , ServerApplication.NewComponent( "Welririx.AssetManagement.Roadway.Roadway" , CurrentUser ) );
        }
        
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
            HeaderTitle = ServerApplication.Strings.LoadLocalString( "RefPointSelect_TabTitle" , ServerApplication.NewComponent( "Welririx.AssetManagement.Roadway.Roadway" , CurrentUser ) );
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
