/*
 * Defines the web form for entering a lane. It holds control fields bound from the page markup,
 * plus public read-only properties that expose the distance, unit-of-measure, value, right-of-way,
 * reference-point, offset, measure-from and width controls under descriptive names. Other code can
 * read or fill these controls through the properties without reaching the protected fields. The
 * header title is a localized string, loaded first during OnInit through InitializeComponent and
 * again when Load fires Page_Load.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateLanePage : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityGroup;
		protected Welririx.UI.Web.Controls.MenuCommand mcAddActivityType;
		protected Welririx.UI.Web.Controls.GroupBox gbCreateActivityDefinition;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem1;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem2;
		protected Welririx.UI.Web.Controls.DropDownItem hdtDDItem3;
		protected Welririx.UI.Web.Controls.EditBox ebMRKtypeCode;
		protected Welririx.UI.Web.Controls.EditBox EditBox1;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFromUOM;
		protected Welririx.UI.Web.Controls.DropDownBox ddbToUOM;
		protected Welririx.UI.Web.Controls.EditBox distEndBox;
		protected Welririx.UI.Web.Controls.EditBox ebValue;
		protected Welririx.UI.Web.Controls.EditBox ebExpire;
		protected Welririx.UI.Web.Controls.EditBox ebEffective;
		protected Welririx.UI.Web.Controls.EditBox distStartBox;
		protected Welririx.UI.Web.Controls.EditBox ebROWP;
		protected Welririx.UI.Web.Controls.EditBox ebRefPoint;
		protected Welririx.UI.Web.Controls.EditBox ebOffset;
		protected Welririx.UI.Web.Controls.DropDownBox ddbOffsetUOM;
		protected Welririx.UI.Web.Controls.EditBox ebOffsetTo;
		protected Welririx.UI.Web.Controls.DropDownBox ddbMeasFrom;
		protected Welririx.UI.Web.Controls.EditBox ebStartWidth;
		protected Welririx.UI.Web.Controls.DropDownBox ddbStartWidth;
		protected Welririx.UI.Web.Controls.EditBox ebEndWidth;
		protected Welririx.UI.Web.Controls.DropDownBox ddbEndWidth;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;

		private void Page_Load(object sender, EventArgs e)
		{
			// Loads the localized title under the CreateLane key, using a Roadway component
			// created for CurrentUser as the lookup context.
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateLane_TabTitle", ServerApplication.NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName, CurrentUser));
		}

		/// <summary>
		/// Each property below returns the control field itself rather than a copy, so any value
		/// set through it changes the control rendered on this page.
		/// </summary>
		public EditBox DistanceToStartBox
		{
			get { return distStartBox; }
		}

		public EditBox DistanceToEndBox
		{
			get { return distEndBox; }
		}

		public DropDownBox DistToEndUOMBox
		{
			get { return ddbToUOM; }
		}

		/// <summary>
		/// The unit-of-measure pairing is DistFromUOMBox to ddbFromUOM and DistToEndUOMBox to
		/// ddbToUOM.
		/// </summary>
		public DropDownBox DistFromUOMBox
		{
			get { return ddbFromUOM; }
		}

		public EditBox ValueBox
		{
			get { return ebValue; }
		}

		public EditBox ROWPBox
		{
			get { return ebROWP; }
		}

		public EditBox RefPointBox
		{
			get { return ebRefPoint; }
		}

		public DropDownBox OffsetUOMBox
		{
			get { return ddbOffsetUOM; }
		}

		/// <summary>
		/// OffsetFromBox returns ebOffset, whose field name has no From suffix, while OffsetToBox
		/// returns ebOffsetTo.
		/// </summary>
		public EditBox OffsetFromBox
		{
			get { return ebOffset; }
		}

		public EditBox OffsetToBox
		{
			get { return ebOffsetTo; }
		}

		public DropDownBox MeasureFromBox
		{
			get { return ddbMeasFrom; }
		}

		/// <summary>
		/// Each width end uses two controls: StartWidthBox and EndWidthBox return the drop-down
		/// boxes, while StartWidthVal and EndWidthVal return the edit boxes with the same base
		/// names.
		/// </summary>
		public DropDownBox StartWidthBox
		{
			get { return ddbStartWidth; }
		}

		public DropDownBox EndWidthBox
		{
			get { return ddbEndWidth; }
		}

		public EditBox StartWidthVal
		{
			get { return ebStartWidth; }
		}

		public EditBox EndWidthVal
		{
			get { return ebEndWidth; }
		}

		#region Web Form Designer generated code

		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load handler is attached before
			// the base class raises its Init event.
			base.OnInit(e);
		}
		
		private void InitializeComponent()
		{    
			this.HeaderTitle = ServerApplication.Strings.LoadLocalString("CreateLane_TabTitle", ServerApplication.NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName, CurrentUser));
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
