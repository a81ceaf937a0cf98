/*
 * Code-behind for an inspection update user control. It declares the server controls the markup
 * provides, such as date, crew and asset fields, grids, attachments and comments. It has no logic
 * beyond wiring an empty Load handler during initialization.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Roadway
{
	public partial class RWUpdateServiceInsp : System.Web.UI.UserControl
	{
		#region DESIGNER GENERATED

		/// <summary>
		/// These protected fields are matched by control ID to the markup, so a renamed control
		/// must keep the same name here.
		/// </summary>
		protected EditBox inspTypeEditBox;
		protected AssetControl ACAsset;
		protected EditBox assetLengthEditBox;
		protected DropDownBox ddbLengthUOM;
		protected EditBox assetWidthEditBox;
		protected DropDownBox ddbWidthUOM;
		protected Welririx.UI.Web.Controls.Button infoButton;
		protected EditBox scheduledDateEditBox;
		protected EditBox crewEditBox;
		protected EditBox startDateEditBox;
		protected EditBox completedDateEditBox;
		protected EditBox expireDateEditBox;
		protected EditBox crewLeaderEditBox;
		protected EditBox completedByEditBox;
		protected GroupBox GroupBox2;
		protected Welririx.UI.Web.Controls.Grid GridIndexes;
		protected AttachmentsCtl AttachmentsCtl1;
		protected HTMLComments HTMLComments1;
		protected EditBox ebROWP;
		protected EditBox ebInspKey;
		protected GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.Grid gdSafetyMessage;
		protected EditBox ebPlanKey;
		protected GroupBox CommentGroupBox;

		#endregion DESIGNER GENERATED


		/// <summary>
		/// Empty handler, subscribed to Load in InitializeComponent.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		override protected void	OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load subscription exists before
			// the page reaches its Load phase.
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
	}
}
