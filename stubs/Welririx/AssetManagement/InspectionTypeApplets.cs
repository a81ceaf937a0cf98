// Stand-in for the host platform (Welririx.AssetManagement): the administration of an asset type's inspection types.
// The tree of the types (AssetInspectionTypeApplet, its subclass builds the nodes) shows beside it the panel of the node
// clicked: the types, one type with its instructions, its condition indexes, its detail pages, its observation
// definitions, an observation's severities, one of the host's condition indexes (INSPINDEX). The dialogs link a detail
// page to a type: the detail page popup of a business object (the inspections, their observations) and the page
// selection, which picks one of its detail pages or makes a new one. The host's inspection resources and safety
// messages are stand-in pages. The panels work on the module's components through the monikers and component ids
// the subclasses give, by the property names those components have.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
	/// <summary>The host's asset types, by their codes.</summary>
	public enum AssetTypes { ROADWAY = 100 }

	/// <summary>Whether inspections of a type record observations.</summary>
	public enum InspectionObservation { NoObservationRequired, ObservationOptional, ObservationRequired }

	/// <summary>The pages of the inspection-type administration, and a refusal shown beside a control.</summary>
	internal static class InspectionTypePages
	{
		public static string Url(string file) { return VisualApplet.SiteUrl("/AssetManagementApplet/Inspections/" + file); }

		public static Result Refuse(VisualApplet applet, string controlId, string key, params object[] args)
		{
			applet.SetValidationMessage(controlId, applet.LoadLocalString(key, args));
			return Result.Failure;
		}

		/// <summary>The item of a loaded collection whose property has the key.</summary>
		public static IComponent Item(IComponent collection, string keyProperty, int key)
		{
			return ((IComponentCollection)collection).Cast<IComponent>().FirstOrDefault(c => Converter.CastToInt(c.GetProperty(keyProperty)) == key);
		}
	}

	/// <summary>
	/// The tree of an asset type's inspection types (condInspTree) with the panel of the node clicked beside it
	/// (InspectionDetailContainer). A click posts OnClickNodeRule (GetNodeInformation), an expand LoadChildrenRule
	/// (ExpandOneNode); a type, an observation definition and an index of a type offer Delete.
	/// </summary>
	public abstract class AssetInspectionTypeApplet : AssetManagementApplet
	{
		public const string TreeID = "condInspTree";
		public const string DetailContainer = "InspectionDetailContainer";

		protected abstract int m_AssetType { get; }
		protected abstract string m_MON_SERVINSPTYPEOBS { get; }
		protected abstract string m_MON_SERVINSPTYPESEV { get; }
		protected abstract string m_MON_SERVINSPTYPE { get; }
		protected abstract string m_MON_SERVINSPTYPENDX { get; }
		protected abstract string m_APP_SERVINSPINFO { get; }
		protected abstract string m_APP_SERVINSPTYPEINFO { get; }
		protected abstract string m_APP_SERVINSPTYPENDXINFO { get; }
		protected abstract string m_APP_SERVINSPTYPEDETAIL { get; }
		protected abstract string m_APP_SERVINSPTYPEOBSINFO { get; }
		protected abstract string m_APP_SERVINSPTYPEOBSDETAIL { get; }
		protected abstract string m_APP_SERVINSPTYPESEVINFO { get; }

		/// <summary>The host's condition index that an index node shows.</summary>
		protected override Result SetDefaultValues()
		{
			return CompList.Add("Welririx.AssetManagement.AssetInspectionIndex", "AssetInspectionIndex");
		}

		public override Result InitView()
		{
			return OpenWindow(InspectionTypePages.Url("InspectionTypes.aspx"), 800, 600) + SetViewTabTitle(LoadLocalString("InspType_Title"));
		}

		/// <summary>The tree starts from its root node; no panel is shown yet.</summary>
		protected override Result InitialLoad()
		{
			return ExpandOneNode("Root") + ClearDetailInfo();
		}

		public abstract Result GetNodeInformation();
		public abstract Result ExpandOneNode(string nodeId);

		private string ActionNode
		{
			get { TreeSelectionState s = GetControlValue(TreeID) as TreeSelectionState; return s == null ? null : s.ActionNodeId; }
		}

		public Result OnClickNodeRule() { return GetNodeInformation(); }
		public Result LoadChildrenRule() { return ExpandOneNode(ActionNode); }

		protected TreeNodeWeb BuildOneTreeNode(string nodeId, string text, string icon)
		{
			TreeNodeWeb node = new TreeNodeWeb(nodeId, text) { IconUrl = icon };
			if (icon == "SIT" || icon == "OBS" || icon == "INDX") node.ContextMenu.Add(new MenuCommand(LoadLocalString("InspType_Delete"), "DeleteNodeRule"));
			return node;
		}

		/// <summary>
		/// Shows a panel applet in the container, given the value at the key path of this applet's components (where there
		/// is one) and the other arguments. Another part of the host (not a panel) opens as a child window instead.
		/// </summary>
		protected Result AddChildAppletEx(object caller, string moniker, string container, string keyPath, params object[] args)
		{
			List<object> values = new List<object>();
			if (!string.IsNullOrEmpty(keyPath)) values.Add(CompList.GetValue(keyPath));
			values.AddRange(args ?? new object[0]);
			System.Type t = ServerApp.FindType(moniker);
			if (t == null || !typeof(InspectionTypePanelApplet).IsAssignableFrom(t)) return CallChildApplet(moniker, null, values.ToArray());
			ClosePanels();
			Views.Remove(container);
			InspectionTypePanelApplet panel = (InspectionTypePanelApplet)Host.Create(moniker, this);
			panel.Container = container;
			panel.EmbeddedIn = this;
			Embedded.Add(panel);
			Result r = panel.InvokeInitView(values.ToArray());
			if (Host.IsOpen(panel)) panel.SaveStateSettingsInternal();
			return r;
		}

		private void ClosePanels()
		{
			foreach (VisualApplet panel in Embedded.OfType<InspectionTypePanelApplet>().ToList())
			{
				Embedded.Remove(panel);
				Host.Close(panel);
			}
		}

		/// <summary>No panel: the container is empty.</summary>
		protected Result ClearDetailInfo()
		{
			ClosePanels();
			return SwapView(DetailContainer, InspectionTypePages.Url("NoDetail.ascx"));
		}

		/// <summary>The node's children are built again from what is stored.</summary>
		internal Result RefreshNode(string nodeId)
		{
			Page.AddCommand(new CmdResetNode(TreeID, nodeId));
			return ExpandOneNode(nodeId);
		}

		private static TreeNodeWeb ParentOf(TreeNodeWeb node, string id)
		{
			foreach (TreeNodeWeb c in node.Children)
			{
				if (c.NodeId == id) return node;
				TreeNodeWeb p = ParentOf(c, id);
				if (p != null) return p;
			}
			return null;
		}

		/// <summary>
		/// Deletes what the node acted on stands for: a type ("key_SIT") or an observation definition ("key_OBS"), with
		/// what belongs to them, or an index of a type ("index_SINDX_type": the type no longer rates it). The node's
		/// parent is built again and the panel closes.
		/// </summary>
		public Result DeleteNodeRule()
		{
			string nodeId = ActionNode ?? "";
			string[] parts = nodeId.Split('_');
			int key = Converter.CastToInt(parts[0]);
			IComponent doomed = null;
			if (parts.Length == 2 && parts[1] == "SIT")
			{
				doomed = NewComponent(m_MON_SERVINSPTYPE);
				doomed.SetProperty("InspectionTypeKey", key);
			}
			else if (parts.Length == 2 && parts[1] == "OBS")
			{
				doomed = NewComponent(m_MON_SERVINSPTYPEOBS);
				doomed.SetProperty("ObservationDefinitionKey", key);
			}
			else if (parts.Length == 3 && parts[1] == "SINDX")
			{
				IComponent links = NewComponent(m_MON_SERVINSPTYPENDX + "Collection");
				links.SetProperty("InspectionType", Converter.CastToInt(parts[2]));
				links.Load();
				doomed = InspectionTypePages.Item(links, "Index.InspectionIndexKey", key);
			}
			if (doomed == null || doomed.LoadByKey().IsNoDataFound) return Result.Success;
			Result r = doomed.Delete();
			if (r.HasFailed)
			{
				OpenMessageBox(r.Description);
				return r;
			}
			TreeNodeWeb parent = ParentOf(Tree.Model(this, TreeID, null), nodeId);
			r = ClearDetailInfo();
			return parent == null ? r : r + RefreshNode(parent.NodeId);
		}
	}

	/// <summary>A panel that the inspection-type tree shows beside it: its view is a user control in the tree's container.</summary>
	public abstract class InspectionTypePanelApplet : ChildVisualApplet
	{
		internal string Container = AssetInspectionTypeApplet.DetailContainer;

		protected Result ShowPanel(string file) { return SwapView(Container, InspectionTypePages.Url(file)); }

		/// <summary>The tree shows what the panel saved: the node's children are built again.</summary>
		protected Result RefreshTreeNode(string nodeId)
		{
			AssetInspectionTypeApplet tree = EmbeddedIn as AssetInspectionTypeApplet;
			return tree == null ? Result.Success : tree.RefreshNode(nodeId);
		}

		protected Result Refuse(string controlId, string key, params object[] args) { return InspectionTypePages.Refuse(this, controlId, key, args); }

		protected int InspectionTypeKey { get { return GetStateValue<int>("InspTypeKey"); } set { SaveStateValue("InspTypeKey", value); } }

		/// <summary>A code as typed, without the spaces around it.</summary>
		protected static string Code(IComponent component, string property)
		{
			string code = Converter.CastToString(component.GetProperty(property)).Trim();
			component.SetProperty(property, code);
			return code;
		}
	}

	/// <summary>The inspection types (in the root node's panel), and a new one: its code and description.</summary>
	public abstract class AssetServiceInspTypeInfoApplet : InspectionTypePanelApplet
	{
		/// <summary>The access group under which the types are filed, by its key and by its path.</summary>
		protected abstract int m_InspTypeParentAccessGroupKey { get; }
		protected abstract string m_InspTypeAccessGroupPath { get; }
		protected abstract string m_MON_SERVINSPTYPE { get; }

		public Result InitView(int inspectionTypeKey)
		{
			return LoadTypes() + ShowPanel("InspTypeInfo.ascx");
		}

		private Result LoadTypes()
		{
			((IComponentCollection)CompList.GetByID("InspTypes")).Load();
			return Result.Success;
		}

		/// <summary>The user may add types who has the right to their access group, by its key or its path.</summary>
		private bool MayAdd()
		{
			return CurrentUser.HasAccess(m_InspTypeParentAccessGroupKey)
				|| CurrentUser.HasAccess(m_InspTypeAccessGroupPath.Split('/').Where(p => p.Length > 0).ToList());
		}

		/// <summary>Adds the new type; its code is required and no other type may have it.</summary>
		public Result AddInspTypeRule()
		{
			IComponent type = CompList.GetByID("InspType");
			string code = Code(type, "InspectionType");
			if (!MayAdd()) return Refuse("ebInspType", "InspType_NoRight");
			if (code.Length == 0) return Refuse("ebInspType", "InspType_CodeRequired");
			if (type.Inquire() == Result.Success) return Refuse("ebInspType", "InspType_Duplicate", code);
			Result r = type.Add();
			if (r.HasFailed) return r;
			CompList.Add(m_MON_SERVINSPTYPE, "InspType");
			return LoadTypes() + RefreshTreeNode("RootNode");
		}
	}

	/// <summary>One inspection type: its code, description, instructions and whether its inspections record observations.</summary>
	public abstract class AssetServInspTypeDetailApplet : InspectionTypePanelApplet
	{
		public Result InitView(int inspectionTypeKey)
		{
			IComponent type = CompList.GetByID("InspType");
			type.SetProperty("InspectionTypeKey", inspectionTypeKey);
			InspectionTypeKey = inspectionTypeKey;
			return type.LoadByKey() + ShowPanel("InspTypeDetail.ascx");
		}

		/// <summary>Saves the type; its code is required and no other type may have it. The tree shows the type again.</summary>
		public Result SaveInspTypeRule()
		{
			IComponent type = CompList.GetByID("InspType");
			string code = Code(type, "InspectionType");
			if (code.Length == 0) return Refuse("ebInspType", "InspType_CodeRequired");
			if (type.Inquire() == Result.Success) return Refuse("ebInspType", "InspType_Duplicate", code);
			Result r = type.Update();
			if (r.HasFailed) return r;
			return RefreshTreeNode("RootNode") + RefreshTreeNode(InspectionTypeKey + "_SIT");
		}
	}

	/// <summary>The host's condition indexes of the asset type that an inspection type rates; another can be added.</summary>
	public abstract class AssetServiceInspIndexInfoApplet : InspectionTypePanelApplet
	{
		protected abstract int m_AssetType { get; }
		protected abstract string m_MON_SERVINSPNDX { get; }

		/// <summary>The asset type's indexes to choose from, and the index link being added.</summary>
		protected override Result SetDefaultValues()
		{
			return CompList.Add("Welririx.AssetManagement.AssetInspectionIndexCollection", "AssetIndexes") + CompList.Add(m_MON_SERVINSPNDX, "NewIndex");
		}

		public Result InitView(int inspectionTypeKey, int assetType)
		{
			InspectionTypeKey = inspectionTypeKey;
			CompList.GetByID("AssetIndexes").SetProperty("AssetType", m_AssetType);
			((IComponentCollection)CompList.GetByID("AssetIndexes")).Load();
			return LoadIndexes() + ShowPanel("InspTypeIndexes.ascx");
		}

		private Result LoadIndexes()
		{
			IComponent indexes = CompList.GetByID("InspIndexes");
			indexes.SetProperty("InspectionType", InspectionTypeKey);
			((IComponentCollection)indexes).Load();
			return Result.Success;
		}

		/// <summary>The type rates the index chosen as well; it rates an index once.</summary>
		public Result AddIndexRule()
		{
			IComponent link = CompList.GetByID("NewIndex");
			link.SetProperty("InspectionType.InspectionTypeKey", InspectionTypeKey);
			if (Converter.CastToInt(link.GetProperty("Index.InspectionIndexKey")) <= 1) return Refuse("ddbIndex", "InspType_IndexRequired");
			if (link.Inquire() == Result.Success) return Refuse("ddbIndex", "InspType_IndexLinked", link.GetProperty("Index.InspectionIndex"));
			Result r = link.Add();
			if (r.HasFailed) return r;
			CompList.Add(m_MON_SERVINSPNDX, "NewIndex");
			return LoadIndexes() + RefreshTreeNode("Index_" + InspectionTypeKey);
		}
	}

	/// <summary>One of the host's condition indexes: its name, range and whether its life history shows.</summary>
	public class AssetCondInspTypeIndexDetailApplet : InspectionTypePanelApplet
	{
		protected override Result SetDefaultValues()
		{
			return CompList.Add("Welririx.AssetManagement.AssetInspectionIndex", "AssetInspectionIndex");
		}

		public Result InitView(int indexKey, string nodeKind)
		{
			IComponent index = CompList.GetByID("AssetInspectionIndex");
			index.SetProperty("InspectionIndexKey", indexKey);
			return index.LoadByKey() + ShowPanel("InspIndexDetail.ascx");
		}
	}

	/// <summary>The detail pages an inspection type shows; Add links another (the create applet), Delete unlinks one.</summary>
	public abstract class AssetServiceTypeDetailPageApplet : InspectionTypePanelApplet
	{
		protected abstract string m_APP_CREATESERVDETAIL { get; }

		public Result InitView(int inspectionTypeKey)
		{
			InspectionTypeKey = inspectionTypeKey;
			return LoadLinks() + ShowPanel("InspTypeDetailPages.ascx");
		}

		private Result LoadLinks()
		{
			IComponent links = CompList.GetByID("DetailLinks");
			links.SetProperty("InspectionType", InspectionTypeKey);
			((IComponentCollection)links).Load();
			return Result.Success;
		}

		public Result AddDetailLinkRule()
		{
			return CallChildApplet(m_APP_CREATESERVDETAIL, new EventDelegate(DetailLinkAdded), InspectionTypeKey);
		}

		public Result DetailLinkAdded(params object[] values) { return LoadLinks(); }

		public Result RemoveDetailLinkRule(int detailLinkKey)
		{
			IComponent link = InspectionTypePages.Item(CompList.GetByID("DetailLinks"), "DetailLinkKey", detailLinkKey);
			Result r = link == null ? Result.Success : link.Delete();
			return r + LoadLinks();
		}
	}

	/// <summary>Links a detail page to an inspection type: the page is chosen in the detail page popup.</summary>
	public abstract class AssetCreateServiceTypeDetailApplet : ChildVisualApplet
	{
		protected abstract string m_MON_SERVINSPTYPEDETAIL { get; }
		protected abstract string m_APP_SERVDETAILPOP { get; }

		/// <summary>The link being made.</summary>
		protected override Result SetDefaultValues()
		{
			return CompList.Add(m_MON_SERVINSPTYPEDETAIL, "DetailLink");
		}

		public Result InitView(int inspectionTypeKey) { return InitView(inspectionTypeKey, 0); }

		/// <summary>For the type, with the detail page already chosen where its key is given.</summary>
		public Result InitView(int inspectionTypeKey, int detailKey)
		{
			CompList.GetByID("DetailLink").SetProperty("InspectionType.InspectionTypeKey", inspectionTypeKey);
			Result r = detailKey > 1 ? DetailChosen(detailKey) : Result.Success;
			return r + OpenModalWindow(InspectionTypePages.Url("CreateServiceTypeDetail.aspx"), 500, 300, LoadLocalString("InspType_AddDetailTitle"));
		}

		public Result ChooseDetailRule()
		{
			return CallChildApplet(m_APP_SERVDETAILPOP, new EventDelegate(DetailChosen));
		}

		/// <summary>The popup's choice: the detail page's key.</summary>
		public Result DetailChosen(params object[] values)
		{
			IComponent detail = CompList.GetByID("ServiceInspDetail");
			detail.SetProperty("DetailKey", Converter.CastToInt(values[0]));
			return detail.LoadByKey();
		}

		/// <summary>Links the chosen page to the type (once) and returns the link's key.</summary>
		public Result SaveDetailLinkRule()
		{
			IComponent link = CompList.GetByID("DetailLink");
			int detailKey = Converter.CastToInt(CompList.GetValue("ServiceInspDetail.DetailKey"));
			if (detailKey <= 1) return InspectionTypePages.Refuse(this, "ebDetailPage", "InspType_DetailRequired");
			link.SetProperty("Detail.DetailKey", detailKey);
			if (link.Inquire() == Result.Success) return InspectionTypePages.Refuse(this, "ebDetailPage", "InspType_DetailLinked", CompList.GetValue("ServiceInspDetail.DetailPage"));
			Result r = link.Add();
			return r.HasFailed ? r : CloseModalView(true, link.GetProperty("DetailLinkKey"));
		}

		public Result CancelDetailLinkRule() { return CloseModalView(false); }
	}

	/// <summary>
	/// The detail pages of a business object: it opens the page selection, which returns the page picked (or made). Called
	/// for an inspection type (its key given), the page is then linked to the type by the create applet; else the page's
	/// key goes back to the caller.
	/// </summary>
	public abstract class InspectionDetailPopApplet : ChildVisualApplet
	{
		/// <summary>The moniker of the business object whose detail pages these are.</summary>
		protected abstract string DetailsOf { get; }
		protected abstract string m_APP_SERVINSPDETAILPAGESEL { get; }
		protected abstract string m_APP_SERVINSPCREATEDETAIL { get; }

		public override Result InitView() { return InitView(0); }

		public Result InitView(int inspectionTypeKey)
		{
			SaveStateValue("InspTypeKey", inspectionTypeKey);
			Result r = OpenModalWindow(InspectionTypePages.Url("ServiceDetailPop.aspx"), 400, 300, LoadLocalString("InspType_DetailPopTitle"));
			return r + ChoosePageRule();
		}

		protected override Result InitialLoad() { return SetControlValue("lbBusinessObject", DetailsOf); }

		public Result ChoosePageRule()
		{
			return CallChildApplet(m_APP_SERVINSPDETAILPAGESEL, new EventDelegate(PageChosen), DetailsOf);
		}

		public Result PageChosen(params object[] values)
		{
			int detailKey = Converter.CastToInt(values[0]);
			int typeKey = GetStateValue<int>("InspTypeKey");
			if (typeKey <= 1) return CloseModalView(true, detailKey);
			return CallChildApplet(m_APP_SERVINSPCREATEDETAIL, new EventDelegate(DetailLinked), typeKey, detailKey);
		}

		public Result DetailLinked(params object[] values) { return CloseModalView(true, values); }

		public Result CancelDetailPopRule() { return CloseModalView(false); }
	}

	/// <summary>The detail pages of the service inspections.</summary>
	public abstract class AssetServiceDetailPopApplet : InspectionDetailPopApplet
	{
		protected abstract string m_MON_SERVINSPDETAIL { get; }
		protected override string DetailsOf { get { return m_MON_SERVINSPDETAIL; } }
	}

	/// <summary>The detail pages of the inspections' observations.</summary>
	public abstract class AssetServiceObsDetailPopApplet : InspectionDetailPopApplet
	{
		protected abstract string m_MON_SERVINSPOBS { get; }
		protected override string DetailsOf { get { return m_MON_SERVINSPOBS; } }
	}

	/// <summary>
	/// Picks a detail page of a business object, or makes a new one (its page and description; a business object has a
	/// page once), and returns its key. The detail component (m_MONIKER) is bound as m_BIND: the caller's, where it has one.
	/// </summary>
	public abstract class AssetServiceDetailPageSelectApplet : ChildVisualApplet
	{
		protected abstract string m_MONIKER { get; }
		protected abstract string m_BIND { get; }

		protected override Result SetDefaultValues() { return CompList.Add(m_MONIKER, m_BIND); }

		public Result InitView(string businessObject)
		{
			IComponent shared = Parent == null ? null : Parent.CompList.GetByID(m_BIND);
			if (shared != null && shared.MonikerName == m_MONIKER) CompList.Add(shared, m_BIND);
			IComponent detail = CompList.GetByID(m_BIND);
			detail.Clear();
			detail.SetProperty("BusinessObject", businessObject);
			IComponent details = NewComponent(m_MONIKER + "Collection");
			details.SetProperty("BusinessObject", businessObject);
			((IComponentCollection)details).Load();
			CompList.Add(details, "Details");
			return OpenModalWindow(InspectionTypePages.Url("ServiceDetailPageSelect.aspx"), 500, 400, LoadLocalString("InspType_PageSelectTitle"));
		}

		public Result SelectDetailRule(int detailKey)
		{
			IComponent detail = CompList.GetByID(m_BIND);
			detail.SetProperty("DetailKey", detailKey);
			Result r = detail.LoadByKey();
			return r.HasFailed ? r : CloseModalView(true, detailKey);
		}

		public Result AddDetailRule()
		{
			IComponent detail = CompList.GetByID(m_BIND);
			string page = Converter.CastToString(detail.GetProperty("DetailPage")).Trim();
			detail.SetProperty("DetailPage", page);
			if (page.Length == 0) return InspectionTypePages.Refuse(this, "ebDetailPage", "InspType_PageRequired");
			if (detail.Inquire() == Result.Success) return InspectionTypePages.Refuse(this, "ebDetailPage", "InspType_PageExists", page);
			Result r = detail.Add();
			return r.HasFailed ? r : CloseModalView(true, detail.GetProperty("DetailKey"));
		}

		public Result CancelPageSelectRule() { return CloseModalView(false); }
	}

	/// <summary>An inspection type's observation definitions, and a new one: its code and description.</summary>
	public abstract class AssetServiceInspTypeObsInfoApplet : InspectionTypePanelApplet
	{
		protected abstract string m_MON_SERVINSPTYPEOBS { get; }
		protected abstract string m_APP_SERVDETAILPOP { get; }
		/// <summary>The ids of the type's observation definitions and of the one being added.</summary>
		protected string m_CL_SERVINSPTYPEOBS { get { return "ServInspTypeObservations"; } }
		protected string m_CL_OBSERVATION { get { return "ServInspTypeObservation"; } }

		public Result InitView(int inspectionTypeKey)
		{
			InspectionTypeKey = inspectionTypeKey;
			return LoadObservations() + ShowPanel("InspTypeObservations.ascx");
		}

		private Result LoadObservations()
		{
			IComponent observations = CompList.GetByID(m_CL_SERVINSPTYPEOBS);
			observations.SetProperty("InspectionType", InspectionTypeKey);
			((IComponentCollection)observations).Load();
			return Result.Success;
		}

		/// <summary>Adds the observation definition; its code is required, and unique within the type.</summary>
		public Result AddObservationRule()
		{
			IComponent observation = CompList.GetByID(m_CL_OBSERVATION);
			string code = Code(observation, "ObservationCode");
			observation.SetProperty("InspectionType.InspectionTypeKey", InspectionTypeKey);
			if (code.Length == 0) return Refuse("ebObsCode", "InspType_CodeRequired");
			if (observation.Inquire() == Result.Success) return Refuse("ebObsCode", "InspType_ObsDuplicate", code);
			Result r = observation.Add();
			if (r.HasFailed) return r;
			CompList.Add(m_MON_SERVINSPTYPEOBS, m_CL_OBSERVATION);
			return LoadObservations() + RefreshTreeNode("Observation_" + InspectionTypeKey);
		}

		/// <summary>Links a detail page of the observations to the type (the detail page popup).</summary>
		public Result ObservationDetailPagesRule()
		{
			return CallChildApplet(m_APP_SERVDETAILPOP, null, InspectionTypeKey);
		}
	}

	/// <summary>One observation definition: its code and description.</summary>
	public abstract class AssetServiceInspTypeObsDetailApplet : InspectionTypePanelApplet
	{
		public Result InitView(int observationDefinitionKey, string nodeKind)
		{
			IComponent observation = CompList.GetByID("InspTypeObs");
			observation.SetProperty("ObservationDefinitionKey", observationDefinitionKey);
			Result r = observation.LoadByKey();
			InspectionTypeKey = Converter.CastToInt(observation.GetProperty("InspectionType.InspectionTypeKey"));
			return r + ShowPanel("InspTypeObservation.ascx");
		}

		/// <summary>Saves the observation definition; its code is required, and unique within the type.</summary>
		public Result SaveObservationRule()
		{
			IComponent observation = CompList.GetByID("InspTypeObs");
			string code = Code(observation, "ObservationCode");
			if (code.Length == 0) return Refuse("ebObsCode", "InspType_CodeRequired");
			if (observation.Inquire() == Result.Success) return Refuse("ebObsCode", "InspType_ObsDuplicate", code);
			Result r = observation.Update();
			return r.HasFailed ? r : RefreshTreeNode("Observation_" + InspectionTypeKey);
		}
	}

	/// <summary>An observation definition's severities; a new one (code and description) is added, one deleted.</summary>
	public abstract class AssetServiceInspTypeObsSevInfoApplet : InspectionTypePanelApplet
	{
		protected abstract string m_MON_SERVINSPTYPEOBSEV { get; }

		protected override Result SetDefaultValues() { return CompList.Add(m_MON_SERVINSPTYPEOBSEV, "NewSeverity"); }

		private int ObservationDefinitionKey { get { return GetStateValue<int>("ObsDefKey"); } }

		public Result InitView(int observationDefinitionKey, string nodeKind)
		{
			SaveStateValue("ObsDefKey", observationDefinitionKey);
			CompList.GetByID("NewSeverity").SetProperty("ObservationDefinitionKey.ObservationDefinitionKey", observationDefinitionKey);
			return LoadSeverities() + ShowPanel("InspTypeSeverities.ascx");
		}

		private Result LoadSeverities()
		{
			IComponent severities = CompList.GetByID("ObsSeverity");
			severities.SetProperty("ObservationDefinitionKey", ObservationDefinitionKey);
			((IComponentCollection)severities).Load();
			return Result.Success;
		}

		/// <summary>Adds the severity; its code is required, and unique within the observation definition.</summary>
		public Result AddSeverityRule()
		{
			IComponent severity = CompList.GetByID("NewSeverity");
			string code = Code(severity, "SeverityCode");
			severity.SetProperty("ObservationDefinitionKey.ObservationDefinitionKey", ObservationDefinitionKey);
			if (code.Length == 0) return Refuse("ebSevCode", "InspType_CodeRequired");
			if (severity.Inquire() == Result.Success) return Refuse("ebSevCode", "InspType_SevDuplicate", code);
			Result r = severity.Add();
			if (r.HasFailed) return r;
			CompList.Add(m_MON_SERVINSPTYPEOBSEV, "NewSeverity");
			CompList.GetByID("NewSeverity").SetProperty("ObservationDefinitionKey.ObservationDefinitionKey", ObservationDefinitionKey);
			return LoadSeverities();
		}

		public Result DeleteSeverityRule(int severityKey)
		{
			IComponent severity = InspectionTypePages.Item(CompList.GetByID("ObsSeverity"), "SeverityKey", severityKey);
			Result r = severity == null ? Result.Success : severity.Delete();
			return r + LoadSeverities();
		}
	}

	/// <summary>The host's resources (labour, tools, vehicles …) of an inspection type; stands behind the Work Management licence.</summary>
	public class InspectionResourceApplet : StandInApplet { }

	/// <summary>The host's safety messages of an inspection type.</summary>
	public class InspSafetyMessageApplet : StandInApplet { }
}
