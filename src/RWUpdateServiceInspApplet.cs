/*
 * Configures the roadway variant of the service-inspection update applet and fills its tabs. The
 * property overrides and SetDefaultValues supply page paths, monikers, applet names and the
 * ServiceInsp, IndexHistories and ServiceInspType components that the handlers read from CompList.
 * Each SwapRule_ handler loads one tab's control through FillTab, using keys[0] as the tab
 * identifier. The Information tab also fills a grid with the inspection's condition index history,
 * and the Usage tab refreshes the resource usage grid. The right-of-way pair, ROWPPopupSearch and
 * ROWPPopupClosed, follows the same flow as in the create applet.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Common;
using Welririx.AssetManagement;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class RWUpdateServiceInspApplet : AssetUpdateServiceInspApplet
	{
		protected override string PageUrl
		{
			get { return PagePath + "/Inspections/RWUpdateServiceInsp.ascx"; }
		}

		protected override string m_PAGE_UPDATESERVINSPNAME
		{
			get { return  "RWUpdateServiceInsp.ascx"; }
		}

		protected override string m_InspTypeAccessGroupPath
		{
			get { return "Asset Management/Roadway/Inspections/"; }
		}

		protected override string m_MON_INDXHIST
		{
			get { return "Welririx.AssetManagement.Roadway.ConditionIndexHistory"; }
		}

		protected override string m_MON_SERVINSPTYPEINDX
		{
			get { return "Welririx.AssetManagement.Roadway.ServiceInspectionTypeIndex"; }
		}

		protected override string m_MON_SERVINSPTYPEDETAIL
		{
			get { return "Welririx.AssetManagement.Roadway.ServiceInspTypeDetailLink"; }
		}

		protected override string m_APP_CREATEOBS
		{
			get { return "Welririx.AssetManagement.Roadway.RWCreateServiceInspObsApplet"; }
		}
		protected override string m_APP_INFOBUTTON
		{
			get { return "Welririx.AssetManagement.Roadway.RWOpenInstructionApplet"; }
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			this.CompList.Add("Welririx.AssetManagement.Roadway.RoadwayServiceInspection", "ServiceInsp");		
			this.CompList.Add("Welririx.AssetManagement.Roadway.ConditionIndexHistoryCollection", "IndexHistories");
			this.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionType", "ServiceInspType");

			return result;
		}

		/// <summary>
		/// Validates the child applets, then opens the right-of-way popup only for a roadway whose
		/// definition has a type key above 1.
		/// </summary>
		public Result ROWPPopupSearch()
		{
			Result myResult			= Result.Success;
			object[] keyData		= new object[] {true};

			IRoadway roadway		= (IRoadway)ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser);
			IComponent ServiceInsp	= CompList.GetByID("ServiceInsp");

			myResult = this.ValidateChildApplets();
			if(myResult.IsSuccess && myResult.Severity==Welririx.Core.ResultSeverity.Information)
			{
				ServiceInsp.ProcessCollectionsRecursively = true;
			}

			roadway.AssetKey		= Welririx.Core.Converter.CastToInt(ServiceInsp.GetProperty("Asset.AssetKey"));
			myResult				= roadway.LoadByKey();

			if(roadway.RoadwayDefinition!=null && roadway.RoadwayDefinition.RoadwayTypeKey>1)
			{
				myResult				= myResult + CallChildApplet(
					"Welririx.AssetManagement.Roadway.ROWPPopupApplet", 
					new EventDelegate (this.ROWPPopupClosed), keyData);
			}
			return myResult;
		}

		/// <summary>
		/// Loads the selected right-of-way position into the inspection when the popup returns an
		/// int key above 1; otherwise nothing changes.
		/// </summary>
		public Result ROWPPopupClosed(params object[] val)
		{
			Result myResult			= Result.Success;
			if(val.Length>0)
			{
				IRoadwayServiceInspection serviceInsp	=(IRoadwayServiceInspection)CompList.GetByID("ServiceInsp");

				int rowpKey						= (int)val[0];
				if(rowpKey>1)
				{
					serviceInsp.RightofWayPosition.ROWPKey	= rowpKey;
					myResult			= myResult + serviceInsp.RightofWayPosition.LoadByKey();
				}
			}
			
			return myResult;
		}

		/// <summary>
		/// Fills the Information tab, then builds a table of the inspection's condition index
		/// histories for the GridIndexes grid.
		/// </summary>
		public Result SwapRule_Information(params object[] keys)
		{
			Result myResult					= Result.Success;
			myResult						= FillTab(VContext.SourceID, (string)keys[0],PagePath + "/Inspections/RWUpdateServiceInsp_Info.ascx");
			// The grid is looked up after FillTab has filled the tab.
			Grid theGrid					= (Grid)FindControl("GridIndexes");
			
			// The Rows.Add arguments below must follow the order and types of these seven columns.
			DataTable theTable				= new DataTable();
			theTable.Columns.Add("gridIndexKey",		typeof(int));
			theTable.Columns.Add("gridOrder",			typeof(int));
			theTable.Columns.Add("gridIndexType",		typeof(string));
			theTable.Columns.Add("gridRating",			typeof(string));
			theTable.Columns.Add("gcFrom",				typeof(double));
			theTable.Columns.Add("gcTo",				typeof(double));
			theTable.Columns.Add("gcUOM",				typeof(string));

			IRoadwayServiceInspection serviceInsp			= (IRoadwayServiceInspection)CompList.GetByID("ServiceInsp");
			IConditionIndexHistoryCollection inspIndHist	= (IConditionIndexHistoryCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ConditionIndexHistoryCollection");
			DBOperativeCollection operatives				= new DBOperativeCollection();

			string aid = "AssetManagement.Roadway";
			string filter;

			// Only histories of this inspection whose index has ShowInspection equal to 'Y' are
			// loaded.
			filter = "ConditionIndexHistory.Inspection";
			operatives.Add(new IDOperativeByCommonID(aid, filter, ComparisonOperator.Equals, serviceInsp.InspectionNumber));
			
			filter = "ConditionIndexHistory.Index.ShowInspection";
			operatives.Add(new IDOperativeByCommonID(aid, filter, ComparisonOperator.Equals, 'Y'));

			myResult			= myResult + ((IComponent)inspIndHist).Load(operatives);

			// Distances are stored in feet and shown in the roadway's display unit by dividing
			// each by the unit's FootMultiplier. For example, a span from 500 to 1500 feet with a
			// multiplier of 2 shows as 250 to 750.
			string uomName							= serviceInsp.Asset.GetRoadwayDisplayUnits();
			Welririx.Core.Configuration.LinearUnit lu = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(uomName);
			string theUnit							= lu.UnitName;
			double theMultiplier					= lu.FootMultiplier;
			
			foreach(IConditionIndexHistory curHistory in inspIndHist)
			{
				theTable.Rows.Add(
					curHistory.IndexHistoryKey,
					curHistory.Index.CalculationOrder,
					curHistory.Index.InspectionIndex,
					curHistory.IndexValue, 
					curHistory.DistanceFromFeet/theMultiplier,
					curHistory.DistanceToFeet/theMultiplier,
					theUnit);
			}

			// All rows go to the grid in one call; an empty history list adds an empty table.
			myResult						= myResult + theGrid.AddData(theTable);

			
			return myResult;
		}

		/// <summary>
		/// This handler and the remaining tab handlers only load their own control into the tab
		/// named by keys[0].
		/// </summary>
		public Result SwapRule_Attachments(params object[] keys)
		{
			Result myResult					= Result.Success;
			myResult						= FillTab(VContext.SourceID, (string)keys[0],PagePath + "/Inspections/RWUpdateServiceInsp_Attach.ascx");

			return myResult;
		}

		public Result SwapRule_Comments(params object[] keys)
		{
			Result myResult					= Result.Success;
			myResult						= FillTab(VContext.SourceID, (string)keys[0],PagePath + "/Inspections/RWUpdateServiceInsp_Comments.ascx");

			return myResult;
		}

		public Result SwapRule_Usage(params object[] keys)
		{
			Result myResult					= Result.Success;
			myResult						= FillTab(VContext.SourceID, (string)keys[0],PagePath + "/Inspections/RWUpdateServiceInsp_Usage.ascx");
			// The resource usage grid is refreshed only if the tab loaded successfully.
			if(myResult.IsSuccess)
			{
				myResult	= myResult + RefreshResourceUsageGrid();
			}
			return myResult;
		}

		public Result SwapRule_Schedules(params object[] keys)
		{
			Result myResult					= Result.Success;
			myResult						= FillTab(VContext.SourceID, (string)keys[0],PagePath + "/Inspections/RWUpdateServiceInsp_Schedules.ascx");

			return myResult;
		}

		public Result SwapRule_Safety(params object[] keys)
		{
			Result myResult					= Result.Success;
			myResult						= FillTab(VContext.SourceID, (string)keys[0],PagePath + "/Inspections/RWUpdateServiceInsp_Safety.ascx");

			return myResult;
		}

	}
}
