/*
 * Page class for a distance calculator form. It declares the form's controls and exposes the
 * distance unit and direction drop-downs through read-only properties. Its header title is a
 * localized string resolved against the Roadway component.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core.ServerApplication;
using Welririx.Content;
using Welririx.UI.Web;
using Page = Welririx.UI.Web.Controls.Page;
using Button = Welririx.UI.Web.Controls.Button;

namespace Welririx.AssetManagement.Roadway
{
	public class DistanceCalculatorPage : Page
	{
		#region HTML Controls

		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected MenuCommand mcAddActivityGroup;
		protected MenuCommand mcAddActivityType;
		protected GroupBox gbCreateActivityDefinition;
		protected DropDownItem hdtDDItem1;
		protected DropDownItem hdtDDItem2;
		protected DropDownItem hdtDDItem3;
		protected DropDownItem dropDownItem1;
		protected DropDownItem dropDownItem2;
		protected DropDownItem dropDownItem3;
		protected DropDownItem dropDownItem4;
		protected DropDownItem dropDownItem5;
		protected DropDownItem dropDownItem6;
		protected DropDownItem dropDownItem7;
		protected DropDownItem dropDownItem8;

		protected DropDownBox ddbFeatCategory;
		protected DropDownBox ddbFeatType;
		protected EditBox ebDistance;
		protected DropDownBox ddbDistanceUOM;
		protected DropDownBox ddbMeasFrom;
		protected EditBox ebFeatId;
		protected DropDownBox ddbDirection;
		protected MenuCommand menuCommand1;

		#endregion
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			// InitializeComponent already set this title during OnInit with the same key; this
			// call sets it again when the page loads.
			HeaderTitle = Strings.LoadLocalString("DistanceCalculator_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));

		}

        /// <summary>
        /// Only these two drop-downs are exposed publicly; the other controls stay protected.
        /// </summary>
        public DropDownBox DistanceUOMbox
        {
            get { return ddbDistanceUOM; }
        }
       
        public DropDownBox DirectionDDB
        {
            get { return ddbDirection; }
        }

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler and header title
			// are in place before the base initialisation.
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			HeaderTitle = Strings.LoadLocalString("DistanceCalculator_TabTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));

			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
