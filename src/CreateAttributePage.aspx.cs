/*
 * A web page that declares the controls of a distance-range form, with distance edit boxes, unit
 * drop-downs, value, reference point and measure-from fields, and exposes several of them through
 * read-only properties so other code can fill and read them. OnInit runs InitializeComponent,
 * which sets the localized header title and attaches Page_Load to the Load event. Page_Load then
 * sets the same title again when the page loads.
 */
using System;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Prefs;
using Welririx.Core.Internationalization;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateAttributePage : Page
	{
		protected NavigationBar NavigationBar1;
		protected Button button1;
		protected Button button2;
		protected MenuCommand mcAddActivityGroup;
		protected MenuCommand mcAddActivityType;
		protected GroupBox gbCreateActivityDefinition;
		protected DropDownItem hdtDDItem1;
		protected DropDownItem hdtDDItem2;
		protected DropDownItem hdtDDItem3;
		protected EditBox ebMRKtypeCode;
		protected EditBox EditBox1;
		protected DropDownBox ddbFromUOM;
		protected DropDownBox ddbToUOM;
		protected EditBox distEndBox;
		protected EditBox ebValue;
		protected EditBox ebEffective;
		protected EditBox ebExpire;
		protected EditBox distStartBox;
		protected EditBox ebRefPoint;
		protected DropDownBox ddbMeasFrom;
		protected MenuCommand menuCommand1;

		/// <summary>
		/// Handles the Page_Load event.
		/// </summary>
		/// <param name="sender">The object that invoked this event.</param>
		/// <param name="e">The event-details.</param>
		private void Page_Load(Object sender, EventArgs e)
		{
			// The title string is looked up with a newly created Roadway component as its context
			// object, the same call InitializeComponent makes.
			HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateAttribute_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}



		/// <summary>
		/// Each of these accessors hands back the control field directly, without creating or
		/// checking it.
		/// </summary>
		public EditBox DistanceToStartBox
		{
			get
			{
				return distStartBox;
			}
		}

		public EditBox DistanceToEndBox
		{
			get
			{
				return distEndBox;
			}
		}

		public DropDownBox DistToEndUOMBox
		{
			get
			{
				return ddbToUOM;
			}
		}

		public DropDownBox DistFromUOMBox
		{
			get
			{
				return ddbFromUOM;
			}
		}
		public EditBox ValueBox
		{
			get
			{
				return ebValue;
			}
		}

		public EditBox RefPointBox
		{
			get
			{
				return ebRefPoint;
			}
		}


		public DropDownBox MeasureFromBox
		{
			get
			{
				return ddbMeasFrom;
			}
		}
		#region Overridden Web Methods

		///	<summary>
		///	Overridden to initialize the component.
		///	</summary>
		///	<param name="e">the parameter not used.</param>
		protected override void OnInit(EventArgs e)
		{
			// Called first so Page_Load is attached during Init, ahead of the Load stage that
			// raises it.
			InitializeComponent();
			base.OnInit(e);
		}

		///	<summary>
		///	Required method for Designer support - do not modify
		///	the contents of this method with the code editor.
		///	</summary>
		private void InitializeComponent()
		{
			HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateAttribute_TabTitle", 
				ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
            this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
	}
}
