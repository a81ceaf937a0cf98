// Stand-in for the host platform (Welririx.AssetManagement): the generic service inspection applets that a module's
// inspection applets derive from, working through the monikers, pages and component ids the module gives: create an
// inspection with its observations, add or edit one observation of a saved inspection, view and update an inspection
// (its tabs), look inspections up in the host's list of asset inspections, read an inspection type's instructions,
// and search an inspection type's observation definitions and their severities. Also the attachments control of their
// pages: the host's document store is not part of this stand-in, so it shows that an inspection has no attachments.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
	/// <summary>
	/// The observation dialog of an inspection (component id "ServiceInspObservation"): its observation and severity are
	/// picked in the searches of the inspection's type; OK keeps it (as the applet does), Cancel leaves it.
	/// </summary>
	public abstract class AssetServiceInspObsDialogApplet : ChildVisualApplet
	{
		protected abstract string m_APP_SEVERSEARCH { get; }
		protected abstract string m_APP_OBSSEARCH { get; }
		protected abstract string m_APP_COMPTYPESEARCH { get; }
		protected abstract string m_MON_SERVINSPTYPEOBS { get; }
		protected abstract string m_MON_SERVINSPTYPESEV { get; }
		protected abstract string m_MON_SERVINSP { get; }
		protected abstract string m_MON_SAMPLEUNIT { get; }

		protected IComponent Observation { get { return CompList.GetByID("ServiceInspObservation"); } }

		private string InspectionType { get { return Converter.CastToString(Observation.GetProperty("InspectionKey.InspectionType.InspectionType")); } }

		/// <summary>Picks the observation among those of the inspection's type; a new observation has no severity yet.</summary>
		public Result ObsSearchRule() { return CallChildApplet(m_APP_OBSSEARCH, new EventDelegate(ObsSearchClosed), InspectionType); }

		public Result ObsSearchClosed(params object[] values)
		{
			Observation.SetProperty("ObservationDefinition", values[0]);
			Observation.SetProperty("Severity", NewComponent(m_MON_SERVINSPTYPESEV));
			return Result.Success;
		}

		/// <summary>Picks the severity among those of the chosen observation (of all the type's observations when none is chosen).</summary>
		public Result SeveritySearchRule()
		{
			return CallChildApplet(m_APP_SEVERSEARCH, new EventDelegate(SeveritySearchClosed), InspectionType,
				Converter.CastToString(Observation.GetProperty("ObservationDefinition.ObservationCode")));
		}

		public Result SeveritySearchClosed(params object[] values)
		{
			Observation.SetProperty("Severity", values[0]);
			return Result.Success;
		}

		public abstract Result ObsInfoOKRule();

		public Result ObsInfoCancelRule() { return CloseModalView(false); }
	}

	/// <summary>
	/// Creates an inspection of an asset (InitView with the asset's key) on the module's page: its type (by code, one the
	/// user may use), dates, and observations kept with it until Save adds it; then back to the caller.
	/// </summary>
	public abstract class AssetCreateServiceInspApplet : AssetServiceInspObsDialogApplet
	{
		protected abstract string m_PAGE_CREATESERVINSP { get; }
		protected abstract string m_PAGE_CREATESERVINSPNAME { get; }
		protected abstract string m_ASSETNAME { get; }
		protected abstract string m_ASSETTYPE { get; }
		protected abstract string m_InspTypeAccessGroupPath { get; }
		protected abstract string m_MON_SERVINSPTYPE { get; }
		protected abstract string m_MON_SERVINSPTYPEDETAIL { get; }
		protected abstract string m_MON_INDXHIST { get; }
		protected abstract string m_MON_SERVINSPTYPEINDX { get; }
		protected abstract string m_MON_SERVINSPOBS { get; }
		protected abstract string m_APP_INFOVIEWER { get; }
		protected abstract string m_APP_INFOBUTTON { get; }

		/// <summary>The pages the applet has shown, the current one on top.</summary>
		protected Stack pageName = new Stack();

		protected IComponent Inspection { get { return CompList.GetByID("ServiceInsp"); } }

		public Result InitView(int assetKey)
		{
			Inspection.SetProperty("Asset.AssetKey", assetKey);
			pageName.Push(m_PAGE_CREATESERVINSPNAME);
			return OpenWindow(m_PAGE_CREATESERVINSP, 800, 600);
		}

		/// <summary>Opens the observation dialog for a new observation (a grid's add command).</summary>
		public abstract Result NewItemOnGrid();
		/// <summary>Opens the observation dialog for the observation of the key (a grid's edit command).</summary>
		public abstract Result UpdateItemOnGrid(object key);

		/// <summary>The dialog's observation goes into the inspection's observations: a new one with a key of its own until it is saved.</summary>
		public override Result ObsInfoOKRule()
		{
			IComponentCollection observations = (IComponentCollection)Inspection.GetProperty("Observations");
			int key = Converter.CastToInt(Observation.GetProperty("ObservationKey"));
			IComponent kept = GetStateValue<bool>("_IsObsAdd") ? null
				: observations.Cast<IComponent>().FirstOrDefault(o => Converter.CastToInt(o.GetProperty("ObservationKey")) == key);
			if (kept == null)
			{
				kept = NewComponent(m_MON_SERVINSPOBS);
				key = -(observations.Count + 1);
				observations.Add(kept);
			}
			kept.CopyFrom(Observation);
			kept.SetProperty("ObservationKey", key);
			kept.SetProperty("InspectionKey", Inspection);
			return CloseModalView(true);
		}

		/// <summary>Shows the instructions of the inspection's type.</summary>
		public Result InfoButtonRule()
		{
			return CallChildApplet(m_APP_INFOBUTTON, null, Converter.CastToString(Inspection.GetProperty("InspectionType.InspectionType")));
		}

		/// <summary>Adds the inspection with its observations, once its type is known and the user may use it.</summary>
		public Result SaveInspectionRule()
		{
			Result r = ValidateChildApplets();
			IComponent type = (IComponent)Inspection.GetProperty("InspectionType");
			string code = Converter.CastToString(type.GetProperty("InspectionType")).Trim();
			type.SetProperty("InspectionType", code);
			if (type.LoadByID().IsNoDataFound) r += Result.Failure + SetValidationMessage("inspTypeEditBox", LoadLocalString("ServInsp_NoSuchType", code));
			else if (!CurrentUser.HasAccess(new List<string> { m_InspTypeAccessGroupPath + code }))
				r += Result.Failure + SetValidationMessage("inspTypeEditBox", LoadLocalString("ServInsp_TypeNotAllowed", code));
			if (r.HasFailed) return r;
			r = Inspection.Add();
			return r.HasFailed ? r : CloseModalView(true);
		}
	}

	/// <summary>Adds (InitView with the inspection's key) or edits (and the observation's key) one observation of a saved inspection.</summary>
	public abstract class AssetCreateServiceInspObsApplet : AssetServiceInspObsDialogApplet
	{
		protected override string PageUrl { get { return PagePath + "/Inspections/AssetFeatureInspObsInfo.aspx"; } }

		public Result InitView(int inspKey) { return InitView(inspKey, 0); }

		public Result InitView(int inspKey, int obsKey)
		{
			Result r;
			if (obsKey > 1)
			{
				Observation.SetProperty("ObservationKey", obsKey);
				r = Observation.LoadByKey();
			}
			else
			{
				IComponent inspection = NewComponent(m_MON_SERVINSP);
				inspection.SetProperty("InspectionNumber", inspKey);
				r = inspection.LoadByKey();
				Observation.SetProperty("InspectionKey", inspection);
			}
			return r + OpenModalWindow(PageUrl, 600, 586, LoadLocalString("AssetFeatureInspObsInfo_TabTitle"));
		}

		public override Result ObsInfoOKRule()
		{
			Result r = Converter.CastToInt(Observation.GetProperty("ObservationKey")) > 1 ? Observation.Update() : Observation.Add();
			return r.HasFailed ? r : CloseModalView(true);
		}
	}

	/// <summary>
	/// Shows an inspection (InitView with its number) in the host's page with the module's view (PageUrl): its tabs, its
	/// observations (added and edited in the module's observation applet), Save and Complete; then back to the caller.
	/// </summary>
	public abstract class AssetUpdateServiceInspApplet : ChildVisualApplet
	{
		protected abstract string m_PAGE_UPDATESERVINSPNAME { get; }
		protected abstract string m_InspTypeAccessGroupPath { get; }
		protected abstract string m_MON_INDXHIST { get; }
		protected abstract string m_MON_SERVINSPTYPEINDX { get; }
		protected abstract string m_MON_SERVINSPTYPEDETAIL { get; }
		protected abstract string m_APP_CREATEOBS { get; }
		protected abstract string m_APP_INFOBUTTON { get; }

		protected IComponent Inspection { get { return CompList.GetByID("ServiceInsp"); } }
		private int Number { get { return Converter.CastToInt(Inspection.GetProperty("InspectionNumber")); } }

		public Result InitView(int inspKey)
		{
			Inspection.SetProperty("InspectionNumber", inspKey);
			if (Inspection.LoadByKey().IsNoDataFound)
			{
				OpenMessageBox(LoadLocalString("ServInsp_NotFound", inspKey));
				return CloseView(false);
			}
			CompList.Add((IComponent)Inspection.GetProperty("InspectionType"), "ServiceInspType");
			SwapView("InspContainer", PageUrl);
			return OpenWindow(SiteUrl("/AssetManagementApplet/Inspections/ServiceInspection.aspx"), 800, 600) + SetViewTabTitle(LoadLocalString("ServInsp_Title", inspKey));
		}

		/// <summary>The tab control (InspTabs) shows its first tab.</summary>
		protected override Result InitialLoad()
		{
			Button tabs = FindControl<Button>("InspTabs");
			MenuCommand first = tabs == null ? null : tabs.ContextMenu.FirstOrDefault();
			if (first == null) return Result.Success;
			VContext.SourceID = tabs.ID;
			return AppletHost.Invoke(this, first.ServerRule, new object[] { first.Parameter });
		}

		/// <summary>Shows the tab's view (the tab of the tab control) in the tab container.</summary>
		protected Result FillTab(string tabControl, string tab, string url)
		{
			SaveStateValue("InspTab", tab);
			return SwapView("InspTabContainer", url);
		}

		/// <summary>The labour, equipment and material used belong to the work-management module, which the stand-in host does not have: none to show.</summary>
		protected Result RefreshResourceUsageGrid() { return Result.Success; }

		public Result InfoButtonRule()
		{
			return CallChildApplet(m_APP_INFOBUTTON, null, Converter.CastToString(Inspection.GetProperty("InspectionType.InspectionType")));
		}

		public Result AddObservationRule() { return CallChildApplet(m_APP_CREATEOBS, new EventDelegate(ObservationSaved), Number); }

		public Result EditObservationRule(int key) { return CallChildApplet(m_APP_CREATEOBS, new EventDelegate(ObservationSaved), Number, key); }

		public Result ObservationSaved(params object[] values) { return ((IComponentCollection)Inspection.GetProperty("Observations")).Load(); }

		public Result UpdateInspectionRule()
		{
			Result r = ValidateChildApplets();
			if (r.HasFailed) return r;
			r = Inspection.Update();
			return r.HasFailed ? r : CloseView(true);
		}

		/// <summary>Completes the inspection now (unless a completed date was entered) and saves it.</summary>
		public Result CompleteInspectionRule()
		{
			if ((System.DateTime)Inspection.GetProperty("CompletedDateTime") == NullDefault.DateTimeDefault)
				Inspection.SetProperty("CompletedDateTime", ServerApp.GetDateNow());
			return UpdateInspectionRule();
		}
	}

	/// <summary>
	/// Looks up the service inspections of an asset type in the host's list of asset inspections: by type, number, asset
	/// and scheduled or completed dates (the to date takes its whole day); a found one is opened in its asset type's
	/// inspection applet or deleted.
	/// </summary>
	public abstract class LookupServiceInspApplet : SearchApplet
	{
		protected abstract int m_AssetType { get; }
		protected abstract Result DeleteInspection(int InspKey);

		private const string Module = "AssetManagement";

		public override Result InitView() { return InitView(false, false, PageUrl); }

		protected override Result SetDefaultValues()
		{
			CompList.Add("Welririx.AssetManagement.AssetInspection", "Criteria");
			return base.SetDefaultValues();
		}

		protected override Result InitialLoad()
		{
			AssetControl asset = FindControl<AssetControl>("acAsset");
			if (asset != null) asset.AssetTypeList = m_AssetType.ToString();
			return base.InitialLoad();
		}

		public override Result PerformSearch()
		{
			DBOperativeCollection ops = new DBOperativeCollection();
			ops.Add(new IDOperativeByCommonID(Module, "AssetInspection.AssetType", ComparisonOperator.Equal, m_AssetType));
			ops.Add(new IDOperativeByCommonID(Module, "AssetInspection.Source", ComparisonOperator.Equal, "S"));
			string type = Converter.CastToString(GetControlValue("inspTypeEditBox")).Trim();
			if (type.Length > 0) ops.Add(new IDOperativeByCommonID(Module, "AssetInspection.InspectionType", ComparisonOperator.InBeginsWith, type));
			int number = Converter.CastToInt(GetControlValue("ebInspNum"));
			if (number > 0) ops.Add(new IDOperativeByCommonID(Module, "AssetInspection.InspectionNumber", ComparisonOperator.Equal, number));
			int asset = ((IAssetInspection)CompList.GetByID("Criteria")).Asset.AssetKey;
			if (asset > 1) ops.Add(new IDOperativeByCommonID(Module, "AssetInspection.Asset", ComparisonOperator.Equal, asset));
			AddDateRange(ops, "srSchedDate", "AssetInspection.ScheduledDateTime");
			AddDateRange(ops, "srCompDate", "AssetInspection.CompletedDateTime");
			return PerformSearch(ops, false);
		}

		private void AddDateRange(DBOperativeCollection ops, string rangeId, string path)
		{
			SearchRange range = FindControl<SearchRange>(rangeId);
			if (range == null) return;
			System.DateTime from = (System.DateTime)Converter.StringToObject(range[0].Text, typeof(System.DateTime));
			System.DateTime to = (System.DateTime)Converter.StringToObject(range[1].Text, typeof(System.DateTime));
			if (from != NullDefault.DateTimeDefault) ops.Add(new IDOperativeByCommonID(Module, path, ComparisonOperator.GreaterThanOrEqual, from));
			if (to != NullDefault.DateTimeDefault)
				ops.Add(to.TimeOfDay.Ticks == 0 ? new IDOperativeByCommonID(Module, path, ComparisonOperator.LessThan, to.AddDays(1))
					: new IDOperativeByCommonID(Module, path, ComparisonOperator.LessThanOrEqual, to));
		}

		public Result OpenInspectionRule(int key)
		{
			return CallChildApplet(BaseClassUtil.GetAssetInspectionAppletMoniker(m_AssetType, "S"), new EventDelegate(InspectionClosed), key);
		}

		public Result InspectionClosed(params object[] values) { return PerformSearch(); }

		public Result DeleteInspectionRule(int key)
		{
			Result r = DeleteInspection(key);
			return r.HasFailed ? r : PerformSearch();
		}
	}

	/// <summary>Shows the instructions of an inspection type (InitView with its code).</summary>
	public abstract class AssetOpenInstructionApplet : ChildVisualApplet
	{
		protected abstract string m_MON_SERVINSP { get; }

		public Result InitView(string inspType)
		{
			IComponent type = NewComponent(m_MON_SERVINSP);
			type.SetProperty("InspectionType", inspType);
			Result r = type.LoadByID();
			CompList.Add(type, "InspectionType");
			return r + OpenModalWindow(SiteUrl("/AssetManagementApplet/Inspections/OpenInstruction.aspx"), 500, 400, LoadLocalString("ServInsp_InstructionsTitle", inspType));
		}
	}

	/// <summary>
	/// Searches an inspection type's observation definitions (m_MONIKER; InitView with the type's code): the subclass's
	/// conditions and the code typed; the chosen row goes back as its component.
	/// </summary>
	public abstract class AssetObsSearchApplet : SearchApplet
	{
		protected abstract string m_MONIKER { get; }
		protected abstract string m_BIND { get; }
		protected string m_ParentKey;

		protected override string PageUrl { get { return SiteUrl("/AssetManagementApplet/Inspections/AssetObsSearch.ascx"); } }

		public Result InitView(string inspType)
		{
			m_ParentKey = inspType;
			return InitView(true, true, PageUrl);
		}

		protected override Result RetrieveStateSettings()
		{
			m_ParentKey = GetStateValue<string>("PARENT_KEY");
			return base.RetrieveStateSettings();
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue("PARENT_KEY", m_ParentKey);
		}

		/// <summary>Searches the subclass's component (m_MONIKER) rather than the grid's.</summary>
		protected new Result PerformSearchAddingWhereOps(DBOperativeCollection operatives)
		{
			System.Type type = ServerApp.FindType(m_MONIKER);
			AddSearchEdits(Page, type.Namespace.Substring(type.Namespace.IndexOf('.') + 1), type.Name, operatives);
			SearchCollection found = new SearchCollection(type);
			Result r = found.Load(operatives);
			CompList.Add(found, SearchResults);
			return r;
		}

		public Result ObsSelectRule(object key)
		{
			Grid grid = FindControl<Grid>("gdSearch");
			IComponentCollection found = (IComponentCollection)CompList.GetByID(SearchResults);
			IComponent chosen = found == null ? null : found.Cast<IComponent>().FirstOrDefault(c => AppletControl.Format(c.GetProperty(grid.KeyColumn)) == AppletControl.Format(key));
			return chosen == null ? OpenMessageBox(LoadLocalString("SelectOnlyOneItem")) : CloseModalView(true, chosen);
		}
	}

	/// <summary>Searches the severities of an inspection type's observations (InitView with the type's code and the observation's code).</summary>
	public abstract class AssetObsSeveritySearchApplet : AssetObsSearchApplet
	{
		protected string m_ObsCode;

		protected override string PageUrl { get { return SiteUrl("/AssetManagementApplet/Inspections/AssetObsSeveritySearch.ascx"); } }

		public Result InitView(string inspType, string obsCode)
		{
			m_ObsCode = obsCode;
			return InitView(inspType);
		}

		protected override Result RetrieveStateSettings()
		{
			m_ObsCode = GetStateValue<string>("ObsCode");
			return base.RetrieveStateSettings();
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue("ObsCode", m_ObsCode);
		}
	}
}

namespace Welririx.UI.Web.Controls
{
	/// <summary>The attachments of a record: the host's document store is not part of this stand-in, so there are none.</summary>
	public class AttachmentsCtl : AppletControl
	{
		protected override void Render(HtmlTextWriter w) { w.Write("<div id=\"" + A(ID) + "\">" + H(ServerApp.Strings.LoadLocalString("Attachments_None", null)) + "</div>"); }
	}
}
