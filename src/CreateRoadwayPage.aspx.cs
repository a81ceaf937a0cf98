/*
 * Code-behind for the create-roadway page. It declares the roadway entry controls and exposes the
 * length edit box and the unit-of-measure drop-down to the roadway applet through two read-only
 * properties. During init it loads the localized header title and attaches an empty Load handler.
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
using Welririx.Core;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for CreateRoadwayPage.
	/// </summary>
	public class CreateRoadwayPage : Welririx.UI.Web.Controls.Page
	{
		#region controls
		protected Welririx.UI.Web.Controls.NavigationBar NBCreateAsset;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		protected Welririx.UI.Web.Controls.EditBox EBAssetDescription;
		protected Welririx.UI.Web.Controls.UCCBindOverride uccBindOverride1;
		protected Welririx.UI.Web.Controls.EditBox RWID;
		protected Welririx.UI.Web.Controls.DropDownBox RWType;
		/// <summary>
		/// Holds the roadway length in the selected unit. The applet reads and writes it by the ID
		/// "LineageLow".
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox LineageLow;
		/// <summary>
		/// Its item values are foot multipliers, which the applet uses to convert the length to and
		/// from feet.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbUOM; 
		protected Welririx.UI.Web.Controls.DropDownBox ddbDirFrom;
		protected Welririx.UI.Web.Controls.DropDownBox ddbDirTo;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// The applet casts Page to this type and uses these properties to clear and fill the unit
		/// list and show the length.
		/// </summary>
		public Welririx.UI.Web.Controls.EditBox RWLenEdBox	{ get { return this.LineageLow; } }
		public Welririx.UI.Web.Controls.DropDownBox UOMbox	{ get { return this.ddbUOM; } }

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e) 
		{ 
			// Sets the header title and attaches the Load handler before base.OnInit runs the rest
			// of the page lifecycle.
			InitializeComponent(); 
			base.OnInit(e); 
		} 

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Set the Title Header text
			string headerTitle = "CreateRoadway";
			Strings.LoadLocalString(ref headerTitle, ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser), "CreateRoadwayApplet_TabTitle");
			HeaderTitle = headerTitle;

			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
