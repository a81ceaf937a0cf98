using System;

using Welririx.Core;

using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Browse for roadways using search criteria.
	/// </summary>
	public abstract class RoadwayLookupControl : System.Web.UI.UserControl
	{
        /// <summary>
        /// The field name keeps the designer ID that the markup uses for this group box, so
        /// renaming it would break the binding.
        /// </summary>
        protected GroupBox GBWaterHydrantLookup;
		
		protected Grid gdSearch;
		protected EditBox ebDescription;
		protected NavigationBar NavigationBar1;
		protected SearchGridLayout SearchGridLayout1;
		protected DropDownBox ddbRoadwayType;
		protected DropDownBox ddbCriteria1Type;
		protected DropDownBox ddbCriteria2Type;
		protected DropDownBox ddbCriteria3Type;
		protected DropDownBox ddbCriteria4Type;
		protected DropDownBox ddbFeatureType1;
		protected DropDownBox ddbFeatureType2;
		protected DropDownBox ddbFeatureType3;
		protected DropDownBox ddbFeatureType4;
		protected DropDownItem dropDownItem1;
		protected DropDownItem dropDownItem2;
		protected DropDownItem dropDownItem3;
		protected DropDownItem dropDownItem4;
		protected EditBox ebCrit1;
		protected EditBox ebCrit2;
		protected EditBox ebCrit3;
		protected EditBox ebCrit4;
		protected GridColumn gridColumn4;
        protected GridColumn gridColumn5;
		/// <summary>
		/// The lineage From and To boxes pair with their own unit-of-measure dropdowns,
		/// ddbLineageFromUOM and ddbLineageToUOM.
		/// </summary>
		protected EditBox RWlineageFrom;
		protected EditBox RWlineageTo;
		protected DropDownBox ddbLineageFromUOM;
		protected DropDownBox ddbLineageToUOM;
		protected GridColumn fromFt;
		protected GridColumn toFt;
		protected DropDownBox ddbRWStatus;
		protected DropDownItem dropDownItem85;
		protected DropDownItem dropDownItem86;
		protected DropDownItem dropDownItem87;
        /// <summary>
        /// These controls use fully qualified type names so they resolve to the Welririx controls.
        /// </summary>
        protected Welririx.UI.Web.Controls.CheckBox cbSegment;
        protected Welririx.UI.Web.Controls.EditBox ebRWID;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
        /// <summary>
        /// The containing page reads this property to fill or query the roadway-type list, because
        /// the field itself is protected.
        /// </summary>
        public DropDownBox RWTypesDDB
        {
            get { return ddbRoadwayType; }
        }

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: this call is required by the Web Form Designer.
			// Do not modify it with the code editor.
			InitializeComponent();
			// Handlers are attached before base.OnInit, matching the order used in the page
			// code-behind.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method of the designer support - do not change the content of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		
	}
}
