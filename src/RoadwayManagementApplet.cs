/*
 * Drives a tree-and-grid page for maintaining roadway reference data: roadway types with their
 * asset, attribute, element, lane, marking and right-of-way-position (ROWP) types, plus distance
 * marker types and distance markers. Each tree node id says what the node is, as a prefix followed
 * by keys separated by dots. Nearly every rule reads the current tree selection, parses its id,
 * and then loads child nodes, shows the grid for that category or opens a child applet. Create and
 * edit rules put a business object in CompList under a fixed id before calling the child applet.
 * The applet's callback, RefreshFromChildAppletRule, redraws the info panel and reloads ROWP and
 * distance marker type nodes. Tree and grid changes go to the browser as page commands queued on
 * Page, and most rules show errors in an error box rather than letting them propagate.
 */
#region Using Directives

using System;
using System.Collections;
using System.Web.UI;
using System.Resources;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Business;

using Welririx.AssetManagement.Roadway;

#endregion

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for RoadwayManagement.
	/// </summary>
	public class RoadwayManagementApplet: VisualApplet
	{
		#region Creator-Written Code

		// Business Object ids used on page
		protected const string bo_RoadwayType = "RoadwayType";
		protected const string bo_RoadwayTypeCol = "RoadwayTypeCol";

		protected const string bo_ElementType = "ElementType";
		protected const string bo_ElementTypeCol = "ElementTypeCol";

		protected const string bo_MarkingType = "MarkingType";
		protected const string bo_MarkingTypeCol = "MarkingTypeCol";

		protected const string bo_LaneType = "LaneType";
		protected const string bo_LaneTypeCol = "LaneTypeCol";

		protected const string bo_AttType = "AttributeType";
		protected const string bo_AttTypeCol = "AttributeTypeCol";

		protected const string bo_AssetType = "AssetType";
		protected const string bo_AssetTypeCol = "AssetTypeCol";

		protected const string bo_ROWP = "ROWP";
		protected const string bo_ROWPCol = "ROWPCol";

		/// <summary>
		/// bo_DM is the CompList id for a single distance marker; unlike the other ids above it has
		/// no matching collection id next to it.
		/// </summary>
		protected const string bo_DMType = "DMType";
		protected const string bo_DM = "DistanceMarker";

		/// <summary>
		/// Control id of the only tree on the page; every selection read and every tree command in
		/// this class targets it.
		/// </summary>
		private const string IDC_ROADWAY_TYPE_TREE = "Tree1";

		/// <summary>
		/// Appended to PagePath to form PageUrl, which is the page InitView shows.
		/// </summary>
		protected const string m_constDefaultPage = "/RoadwayDefinition.aspx";

		#endregion

		#region Instance Variables
		/// <summary>
		/// English default menu captions. SetLabelValues overwrites them with localized strings, so
		/// any menu built before that call would show these defaults.
		/// </summary>
		private string IDS_CREATE_ROADWAY_TYPE = "Create Roadway Type";
		private string IDS_DELETE_ROADWAY_TYPE = "Delete Roadway Type";
		private string IDS_EDIT_ROADWAY_TYPE = "Edit Roadway Type";

		private string IDS_CREATE_ELEMENT_TYPE = "Create Element Type";

		private string IDS_CREATE_MARKING_TYPE = "Create Marking Type";

		private string IDS_CREATE_LANE_TYPE = "Create Lane Type";

		private string IDS_CREATE_ATTRIBUTE_TYPE = "Create Attribute Type";

		private string IDS_CREATE_ASSET_TYPE = "Create Asset Type";

		private string IDS_CREATE_ROWP_TYPE = "Create Right Of Way Position Type";

		/// <summary>
		/// IDS_CREATE_DISTMARK_TYPE captions the menu on the DMTroot node; IDS_CREATE_DISTMARK
		/// captions the menu on each distance marker type node.
		/// </summary>
		private string IDS_CREATE_DISTMARK_TYPE = "Create Distance Marker Type";
		private string IDS_CREATE_DISTMARK = "Create Distance Marker";

		#endregion

		#region Overidden VisualApplet Methods

		protected override string PageUrl
		{
			get
			{
				// For example, a PagePath of /Roadway gives /Roadway/RoadwayDefinition.aspx.
				return this.PagePath + m_constDefaultPage;
			}
		}

		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			try
			{
				// Base initialization runs first. The labels are localized before any menu below
				// is built, so the captions are not the English defaults.
				res = base.InitialLoad();
				SetLabelValues();

				if (res.IsSuccess)
				{
					// Loads the children of whatever node the tree reports as its action node, and
					// only when base initialization succeeded.
					LoadChildrenRule();
				}

				// Two fixed top-level nodes go under the tree root: RWTroot for roadway types and
				// DMTroot for distance marker types. LoadChildNodes, UpdateInfoPanel and
				// RefreshFromChildAppletRule dispatch on these ids, so both must stay in step with
				// them.
				Tree oTree = (Tree) this.FindControl(IDC_ROADWAY_TYPE_TREE);
				MenuCommandCollection oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_ROADWAY_TYPE, "CreateRoadwayTypeRule"));
				string displayName = ServerApplication.Strings.LoadLocalString("RoadwayType_TreeNodeTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));

				TreeNodeWeb childNode = new TreeNodeWeb();
				childNode.NodeId = "RWTroot";
				childNode.DisplayText = displayName;
				childNode.IsThreeStateSpecialChild = false;
				childNode.AllowUserCut = false;
				childNode.CheckedState = TreeCheckedState.UncheckedNotSet;
				childNode.IsSortedByText = true;
				childNode.IsThreeStateParent = false;
				childNode.HasCheckBox = false;
				// The node is marked as possibly having children but starts collapsed; its
				// children come from LoadChildNodes("RWTroot").
				childNode.MightHaveChildren = true;
				childNode.IsInitiallyExpanded = false;
				childNode.AllowUserPaste = false;

				oTree.RootNode.Children.Add(childNode);

				// The context menu is addressed by the node id, so it attaches to the RWTroot node
				// queued above and names CreateRoadwayTypeRule as the rule its single item runs.
				CmdAddTreeContextMenuCommands oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					"RWTroot",
					true,
					oCommands);
				this.Page.AddCommand(oChildMenu);

				// A new collection is built so that the DMTroot menu holds only the distance
				// marker type item.
				oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_DISTMARK_TYPE, "CreateDMTypeRule"));
				displayName = ServerApplication.Strings.LoadLocalString("DMType_TreeNodeTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));

				childNode = new TreeNodeWeb();
				childNode.NodeId = "DMTroot";
				childNode.DisplayText = displayName;
				childNode.IsThreeStateSpecialChild = false;
				childNode.AllowUserCut = false;
				childNode.CheckedState = TreeCheckedState.UncheckedNotSet;
				childNode.IsSortedByText = true;
				childNode.IsThreeStateParent = false;
				childNode.HasCheckBox = false;
				childNode.MightHaveChildren = true;
				childNode.IsInitiallyExpanded = false;
				childNode.AllowUserPaste = false;

				oTree.RootNode.Children.Add(childNode);

				oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					"DMTroot",
					true,
					oCommands);
				this.Page.AddCommand(oChildMenu);
			}
			catch (Exception err)
			{
				// Exceptions are shown in an error box. res still holds the base result, so a
				// failure after base initialization does not change the return value.
				OpenErrorBox(err);
			}

			return res;
		}

		/// <summary>
		/// Replaces each English caption with its localized string. Each lookup creates a new
		/// Roadway component, which LoadLocalString takes as the context for the resource. This
		/// runs in InitialLoad and again at the start of every LoadChildNodes call.
		/// </summary>
		private void SetLabelValues()
		{
			IDS_CREATE_ROADWAY_TYPE = ServerApplication.Strings.LoadLocalString("CreateRoadwayType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_DELETE_ROADWAY_TYPE = ServerApplication.Strings.LoadLocalString("DeleteRoadwayType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_EDIT_ROADWAY_TYPE = ServerApplication.Strings.LoadLocalString("EditRoadwayType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_ELEMENT_TYPE = ServerApplication.Strings.LoadLocalString("CreateElementType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_MARKING_TYPE = ServerApplication.Strings.LoadLocalString("CreateMarkingType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_LANE_TYPE = ServerApplication.Strings.LoadLocalString("CreateLaneType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_ATTRIBUTE_TYPE = ServerApplication.Strings.LoadLocalString("CreateAttributeType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_ASSET_TYPE = ServerApplication.Strings.LoadLocalString("CreateAssetType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_ROWP_TYPE = ServerApplication.Strings.LoadLocalString("CreateRowp_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_DISTMARK_TYPE = ServerApplication.Strings.LoadLocalString("CreateDistmarkType_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
			IDS_CREATE_DISTMARK = ServerApplication.Strings.LoadLocalString("CreateDistmark_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser));
		}

		/// <summary>
		/// Shows the page given by PageUrl.
		/// </summary>
		public override Result InitView()
		{
			return this.SetViewPage(this.PageUrl);
		}

		protected override Result SetDefaultValues()
		{
			// When the base defaults succeed, an empty roadway type and an empty roadway type
			// collection are registered under bo_RoadwayType and bo_RoadwayTypeCol. On the type,
			// AutoLoad is switched off and ProcessCollectionsRecursively is switched on.
			Result res = base.SetDefaultValues();

			if (res.IsSuccess)
			{
				//Initialize roadway type
				IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
				rwType.AutoLoad = false;
				rwType.ProcessCollectionsRecursively = true;
				this.CompList.Add(rwType, bo_RoadwayType);

				IRoadwayTypeCollection rwTypeCollection = (IRoadwayTypeCollection)NewComponent(RoadwayTypeCollection.ComponentName);
				this.CompList.Add(rwTypeCollection, bo_RoadwayTypeCol);

			}
			return res;
		}

		/// <summary>
		/// Shows the grid or blank view that matches the tree's current action node. Create, delete
		/// and edit rules call this afterwards to redraw the info panel with fresh data.
		/// </summary>
		public void OnClickNodeRule()
		{
			Result res = Result.Success;
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				// A null selection, for example when the tree value is not a TreeSelectionState,
				// leaves the panel as it is.
				if (sel != null)
				{
					this.UpdateInfoPanel(sel.ActionNodeId);
				}
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Callback for the roadway type child applet. It rebuilds the RWTroot children so that
		/// added or renamed types appear, and it ignores its arguments.
		/// </summary>
		public Result RefreshRoadwayTypesRule(params object[] temps)
		{
			return this.LoadChildNodes("RWTroot");
		}

		/// <summary>
		/// Callback for the other child applets. temps[0] must be the node id string: an empty
		/// array or a non-string first argument throws, and nothing here catches it.
		/// </summary>
		public Result RefreshFromChildAppletRule(params object[] temps)
		{
			Result res = Result.Success;

			// Get Node ID
			string nodeId = (string)temps[0];

			// The info panel is always redrawn. The tree is reloaded only for ROWP and DMTroot
			// nodes, because only their children are data rows; the category nodes under a roadway
			// type are leaves. For example, ROWP.12 reloads and Elements.12 does not.
			OnClickNodeRule();

			if ((nodeId.StartsWith("ROWP.")) || (nodeId.StartsWith("DMTroot")))
			{
				LoadChildNodes(nodeId);
			}

			return res;
		}

		/// <summary>
		/// Loads the children of the tree's action node. A failed Result and any exception are both
		/// shown in an error box.
		/// </summary>
		public void LoadChildrenRule()
		{
			Result res = Result.Success;
			try
			{
				TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				if (info != null)
				{
					res = this.LoadChildNodes(info.ActionNodeId);

					if (res.HasFailed)
					{
						OpenErrorBox(res);
					}
				}
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Works like LoadChildrenRule, except that the Result from LoadChildNodes is not examined;
		/// only exceptions are shown.
		/// </summary>
		public void RefreshNodeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				if (sel != null)
					this.LoadChildNodes(sel.ActionNodeId);

			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Reads the action node and, for ids that begin with Activity, takes the text after the
		/// first dot into a local string.
		/// </summary>
		public void OpenActivityNodeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				if (sel != null)
				{
					string nodeId = sel.ActionNodeId;

					if (nodeId.IndexOf("Activity") == 0)
					{
						string IDS_ACTIVITY_CODE = nodeId.Substring(nodeId.IndexOf(".")+1);
					}
				}
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// The new modifier hides the base CloseRule, so calls through this class reach
		/// DefaultCloseRule.
		/// </summary>
		public new Result CloseRule()
		{
			return DefaultCloseRule();
		}

		/// <summary>
		/// FinishRule and CancelRule pass straight through to the default handlers.
		/// </summary>
		public Result FinishRule()
		{
			return DefaultFinishRule();
		}

		public Result CancelRule()
		{
			return DefaultCancelRule();
		}

		#endregion

		/// <summary>
		/// Starts creating a roadway type. Any roadway type already under bo_RoadwayType is removed
		/// so CompList keeps one entry for that id. A blank one with an empty name and key 0 is
		/// then added for the child applet to fill in.
		/// </summary>
		public void CreateRoadwayTypeRule()
		{
			try
			{
				//Remove old roadway type
				IRoadwayType roadwayType = (IRoadwayType)CompList.GetByID(bo_RoadwayType);
				if (roadwayType != null)
				{
					this.CompList.Remove(roadwayType, bo_RoadwayType);
				}

				roadwayType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
				roadwayType.AutoLoad = false;
				roadwayType.RoadwayType = "";
				roadwayType.RoadwayTypeKey = 0;
				this.CompList.Add(roadwayType, bo_RoadwayType);

				// RefreshRoadwayTypesRule is passed as the refresh callback, so the RWTroot list
				// is rebuilt through it.
				this.CallChildApplet(CreateRoadwayTypeApplet.AppletName,
					new EventDelegate(RefreshRoadwayTypesRule));
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes the roadway type of the selected node, whose id has the form
		/// Roadway.&lt;key&gt;, but only when no roadway uses that type. Whenever a selection
		/// exists, the RWTroot list is reloaded at the end.
		/// </summary>
		public Result DeleteRoadwayTypeRule()
		{
			Result res = Result.Success;

			TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			if (sel != null)
			{
				string nodeId = sel.ActionNodeId;
				// Any other selected node skips the delete and only reloads RWTroot. For
				// Roadway.12, the text after the 8-character prefix Roadway. is 12.
				if (nodeId.IndexOf("Roadway.") == 0)
				{
					// Int32.Parse throws on a non-numeric key. This method has no try block, so
					// that exception leaves the method.
					int iRoadwayTypeID = Int32.Parse(nodeId.Substring("Roadway.".Length));

					IRoadwayType rwType = (IRoadwayType)this.NewComponent(RoadwayType.ComponentName);
					rwType.RoadwayTypeKey = iRoadwayTypeID;
					res = rwType.Load();

					//make sure at least it exist...
					if (res != Result.NoDataFound)
					{
                        //Make sure it is not been used by any component at all! 
                        IRoadwayCollection rwTypeTreeLookupCollection = (IRoadwayCollection)this.NewComponent(RoadwayCollection.ComponentName);
                        // Looks up roadways whose RoadwayDefinition is this type's key. The lookup
                        // result is added into res, so the test below sees both loads.
                        rwTypeTreeLookupCollection.RoadwayDefinition = iRoadwayTypeID;
                        res += rwTypeTreeLookupCollection.Load();

						// Deletion runs only when the combined result is a success that equals
						// NoDataFound, meaning no roadway using this type was loaded. If the
						// lookup succeeded with rows, the else branch shows the localized
						// CannotDeleteExistingRoadwayType message instead.
						if (res.IsSuccess && res == Result.NoDataFound)
						{
							// Begin, delete and commit share the transaction name DeleteRoadway. A
							// failed delete or an exception rolls back under the same name.
							res += rwType.BeginTransaction("DeleteRoadway");
							try
							{
								res += rwType.Delete();
								if (res.IsSuccess)
								{
									// The commit happens only after a successful delete; RWTroot
									// is then reloaded here and again after the branch.
									res += rwType.CommitTransaction("DeleteRoadway");

									//Refresh tree
									res += (this.LoadChildNodes("RWTroot"));
								}
								else
								{
									res += rwType.RollBackTransaction("DeleteRoadway");
								}
							}
							catch
							{
								res += rwType.RollBackTransaction("DeleteRoadway");
							}
						}
                        else if (res.IsSuccess)
                        {
                           // A Roadway component is created only as the context for loading the
                           // localized message text.
                           IRoadway roadway = (IRoadway)NewComponent(Roadway.ComponentName);
                           string msg = "";
                           ServerApplication.Strings.LoadLocalString(ref msg, roadway, "CannotDeleteExistingRoadwayType");
                           res += this.OpenMessageBox(msg);
                        }
					}
				}

				// Runs for every selection, even when nothing was deleted, so the list matches
				// what is stored.
				res += this.LoadChildNodes("RWTroot");
			}

			return res;
		}

		/// <summary>
		/// Reloads the selected roadway type into CompList under bo_RoadwayType and opens the same
		/// child applet used for creation, passing it the loaded object. The key is the text after
		/// the first dot, so Roadway.12 gives 12.
		/// </summary>
		public Result EditRoadwayTypeRule()
		{
			Result res = Result.Success;
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				// With no selection this line throws, and the catch block shows the error box.
				string nodeId = sel.ActionNodeId;

				// Obtains the current type on screen 
				IRoadwayType rwType = (IRoadwayType)CompList.GetByID(bo_RoadwayType);
				if (rwType != null)
				{
					this.CompList.Remove(rwType, bo_RoadwayType);
				}
				rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
				rwType.RoadwayTypeKey = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				rwType.Load();
				this.CompList.Add(rwType, bo_RoadwayType);

				res = this.CallChildApplet(CreateRoadwayTypeApplet.AppletName,
					new EventDelegate(this.RefreshRoadwayTypesRule),
					rwType);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}

			return res;
		}

		#region Element Type Rules
		/// <summary>
		/// Prepares an unsaved element type tied to the roadway type of the selected Elements node,
		/// then opens its child applet. For Elements.12, the text after the first dot, 12, becomes
		/// the roadway type key. A non-numeric suffix throws FormatException, which ends in the
		/// error box.
		/// </summary>
		public void CreateElementTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				IElementType et = (IElementType)CompList.GetByID(bo_ElementType);
				if (et != null)
				{
					this.CompList.Remove(et, bo_ElementType);
				}
				et = (IElementType)NewComponent(ElementType.ComponentName);
				et.AutoLoad = false;
				et.RoadwayType.RoadwayTypeKey = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				this.CompList.Add(et, bo_ElementType);

				// The node id is passed along with RefreshFromChildAppletRule, which expects a
				// node id as its first argument.
				this.CallChildApplet(CreateElementTypeApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes the element type in the first entry of ElementGrid1's DeletedKeys; any further
		/// deleted keys are ignored. The grid state is found by a control key containing
		/// ElementGrid1. When no key was deleted, only the panel is redrawn.
		/// </summary>
		public void DeleteElementTypeRule()
		{
			Result res = Result.Success;

			GridState sel = (GridState)this.GetControlValueContaining("ElementGrid1");
			if (sel.DeletedKeys.Count > 0)
			{
				IElementType et = (IElementType)NewComponent(ElementType.ComponentName);
				// The key is unboxed as Int32, so the grid must hold int keys; any other boxed
				// type throws InvalidCastException.
				et.ElementKey = (System.Int32)sel.DeletedKeys[0];
				res = et.Load();

				// A key whose row is gone (NoDataFound) skips the delete. Otherwise delete and
				// commit run in one named transaction, which is rolled back when the delete fails
				// or throws.
				if (res != Result.NoDataFound)
				{
					res += et.BeginTransaction("DeleteElementType");
					try
					{
						res += et.Delete();
						if (res.IsSuccess)
						{
							res += et.CommitTransaction("DeleteElementType");
						}
						else
						{
							res += et.RollBackTransaction("DeleteElementType");
						}
					}
					catch
					{
						res += et.RollBackTransaction("DeleteElementType");
					}
				}
			}

			// The info panel is redrawn in every case so the grid shows the remaining rows.
			OnClickNodeRule();
		}

		/// <summary>
		/// Loads the element type with the given key, adds it to CompList under bo_ElementType,
		/// opens the element type applet with the selected node id and the loaded object, and then
		/// redraws the panel.
		/// </summary>
		public void EditElementTypeRule(int keyOfElementTypeToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)this.GetControlValueContaining("ElementGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IElementType et = (IElementType)NewComponent(ElementType.ComponentName);
			et.ElementKey = keyOfElementTypeToEdit;
			et.Load();

			this.CompList.Add(et, bo_ElementType);

			this.CallChildApplet(CreateElementTypeApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, et);
			OnClickNodeRule();
		}

		#endregion

		#region Marking Type Rules
		/// <summary>
		/// Same flow as CreateElementTypeRule, for a Markings.&lt;key&gt; node. The previous
		/// marking type under bo_MarkingType is dropped, and a fresh one is tied to the parsed
		/// roadway type key.
		/// </summary>
		public void CreateMarkingTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				IMarkingType mt = (IMarkingType)CompList.GetByID(bo_MarkingType);
				if (mt != null)
				{
					CompList.Remove(mt, bo_MarkingType);
				}
				mt = (IMarkingType)NewComponent(MarkingType.ComponentName);
				mt.AutoLoad = false;
				mt.RoadwayType.RoadwayTypeKey = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				CompList.Add(mt, bo_MarkingType);

				CallChildApplet(CreateMarkingTypeApplet.AppletName,
					new EventDelegate(RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes the first key in MarkingGrid1's DeletedKeys inside a DeleteMarkingType
		/// transaction, then redraws the panel; it follows the same steps as DeleteElementTypeRule.
		/// </summary>
		public void DeleteMarkingTypeRule()
		{
			Result res = Result.Success;

			GridState sel = (GridState)GetControlValueContaining("MarkingGrid1");
			if (sel.DeletedKeys.Count > 0)
			{
				IMarkingType mt = (IMarkingType)NewComponent(MarkingType.ComponentName);
				mt.MarkingKey = (System.Int32)sel.DeletedKeys[0];
				res = mt.Load();

				if (res != Result.NoDataFound)
				{
					res += mt.BeginTransaction("DeleteMarkingType");
					try
					{
						res += mt.Delete();
						if (res.IsSuccess)
						{
							res += mt.CommitTransaction("DeleteMarkingType");
						}
						else
						{
							res += mt.RollBackTransaction("DeleteMarkingType");
						}
					}
					catch
					{
						res += mt.RollBackTransaction("DeleteMarkingType");
					}
				}
			}

			OnClickNodeRule();
		}

		/// <summary>
		/// Loads marking type keyOfMarkingTypeToEdit, registers it under bo_MarkingType, and opens
		/// the marking type applet with the node id and that object before redrawing the panel.
		/// </summary>
		public void EditMarkingTypeRule(int keyOfMarkingTypeToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)GetControlValueContaining("MarkingGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IMarkingType mt = (IMarkingType)NewComponent(MarkingType.ComponentName);
			mt.MarkingKey = keyOfMarkingTypeToEdit;
			mt.Load();

			CompList.Add(mt, bo_MarkingType);

			CallChildApplet(CreateMarkingTypeApplet.AppletName,
				new EventDelegate(RefreshFromChildAppletRule),
				nodeId, mt);
			OnClickNodeRule();
		}

		#endregion

		#region Lane Type Rules

		/// <summary>
		/// Lane type version of the create flow: from Lanes.12, roadway type key 12 is set on the
		/// new lane type's RoadwayType.
		/// </summary>
		public void CreateLaneTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				ILaneType lt = (ILaneType)CompList.GetByID(bo_LaneType);
				if (lt != null)
				{
					this.CompList.Remove(lt, bo_LaneType);
				}
				lt = (ILaneType)NewComponent(LaneType.ComponentName);
				lt.AutoLoad = false;
				lt.RoadwayType.RoadwayTypeKey = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				this.CompList.Add(lt, bo_LaneType);

				this.CallChildApplet(CreateLaneTypeApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes the first deleted key of LaneGrid1 inside a DeleteLaneType transaction; with no
		/// deleted keys only the panel is redrawn.
		/// </summary>
		public void DeleteLaneTypeRule()
		{
			Result res = Result.Success;

			GridState sel = (GridState)this.GetControlValueContaining("LaneGrid1");
			if (sel.DeletedKeys.Count > 0)
			{
				ILaneType lt = (ILaneType)NewComponent(LaneType.ComponentName);
				lt.LaneKey = (System.Int32)sel.DeletedKeys[0];
				res = lt.Load();

				if (res != Result.NoDataFound)
				{
					res += lt.BeginTransaction("DeleteLaneType");
					try
					{
						res += lt.Delete();
						if (res.IsSuccess)
						{
							res += lt.CommitTransaction("DeleteLaneType");
						}
						else
						{
							res += lt.RollBackTransaction("DeleteLaneType");
						}
					}
					catch
					{
						res += lt.RollBackTransaction("DeleteLaneType");
					}
				}
			}

			OnClickNodeRule();
		}

		/// <summary>
		/// Loads lane type keyOfLaneTypeToEdit, registers it under bo_LaneType, and hands it to the
		/// lane type applet together with the selected node id.
		/// </summary>
		public void EditLaneTypeRule(int keyOfLaneTypeToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)this.GetControlValueContaining("LaneGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			ILaneType lt = (ILaneType)NewComponent(LaneType.ComponentName);
			lt.LaneKey = keyOfLaneTypeToEdit;
			lt.Load();

			this.CompList.Add(lt, bo_LaneType);

			this.CallChildApplet(CreateLaneTypeApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, lt);
			OnClickNodeRule();
		}

		#endregion

		#region Attribute Type Rules

		/// <summary>
		/// Attribute type create flow for an Attributes.&lt;key&gt; node; the roadway type key
		/// comes from the text after the first dot.
		/// </summary>
		public void CreateAttributeTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				IAttributeType at = (IAttributeType)CompList.GetByID(bo_AttType);
				if (at != null)
				{
					this.CompList.Remove(at, bo_AttType);
				}

				at = (IAttributeType)NewComponent(AttributeType.ComponentName);
				at.AutoLoad = false;
				at.RoadwayType.RoadwayTypeKey = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				this.CompList.Add(at, bo_AttType);

				this.CallChildApplet(CreateAttributeTypeApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes the first deleted key of AttributeGrid1 inside a DeleteAttributeType
		/// transaction, then redraws the panel.
		/// </summary>
		public void DeleteAttributeTypeRule()
		{
			Result res = Result.Success;

			GridState sel = (GridState)this.GetControlValueContaining("AttributeGrid1");
			if (sel.DeletedKeys.Count > 0)
			{
				IAttributeType at = (IAttributeType)NewComponent(AttributeType.ComponentName);
				at.AttributeTypeKey = (System.Int32)sel.DeletedKeys[0];
				res = at.Load();

				if (res != Result.NoDataFound)
				{
					res += at.BeginTransaction("DeleteAttributeType");
					try
					{
						res += at.Delete();
						if (res.IsSuccess)
						{
							res += at.CommitTransaction("DeleteAttributeType");
						}
						else
						{
							res += at.RollBackTransaction("DeleteAttributeType");
						}
					}
					catch
					{
						res += at.RollBackTransaction("DeleteAttributeType");
					}
				}
			}

			OnClickNodeRule();
		}

		/// <summary>
		/// Loads attribute type keyOfAttributeTypeToEdit into CompList under bo_AttType and opens
		/// the attribute type applet with it.
		/// </summary>
		public void EditAttributeTypeRule(int keyOfAttributeTypeToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)this.GetControlValueContaining("AttributeGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IAttributeType at = (IAttributeType)NewComponent(AttributeType.ComponentName);
			at.AttributeTypeKey = keyOfAttributeTypeToEdit;
			at.Load();

			this.CompList.Add(at, bo_AttType);

			this.CallChildApplet(CreateAttributeTypeApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, at);
			OnClickNodeRule();
		}
		#endregion

		#region Asset Type Rules

		/// <summary>
		/// Asset type create flow for an Assets.&lt;key&gt; node. Unlike the other types,
		/// RoadwayType is set here directly as an int, not through a nested RoadwayType object.
		/// </summary>
		public void CreateAssetTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				IAssetType at = (IAssetType)CompList.GetByID(bo_AssetType);
				if (at != null)
				{
					this.CompList.Remove(at, bo_AssetType);
				}
				at = (IAssetType)NewComponent(AssetType.ComponentName);
				at.AutoLoad = false;
				at.RoadwayType = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				this.CompList.Add(at, bo_AssetType);

				this.CallChildApplet(CreateAssetTypeApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Asset type delete. Besides the first deleted key of AssetGrid1, the roadway type key
		/// parsed from the selected node is set before Load, so both values are on the object when
		/// it is loaded and deleted. The selection is read first, so a null selection throws here
		/// and, with no try block, leaves the method.
		/// </summary>
		public void DeleteAssetTypeRule()
		{
			TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = sel.ActionNodeId;

			Result res = Result.Success;

			GridState ats = (GridState)this.GetControlValueContaining("AssetGrid1");
			if (ats.DeletedKeys.Count > 0)
			{
				IAssetType at = (IAssetType)NewComponent(AssetType.ComponentName);
				at.AssetTypeKey = (System.Int32)ats.DeletedKeys[0];
				at.RoadwayType = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				res = at.Load();

				if (res != Result.NoDataFound)
				{
					res += at.BeginTransaction("DeleteAssetType");
					try
					{
						res += at.Delete();
						if (res.IsSuccess)
						{
							res += at.CommitTransaction("DeleteAssetType");
						}
						else
						{
							res += at.RollBackTransaction("DeleteAssetType");
						}
					}
					catch
					{
						res += at.RollBackTransaction("DeleteAssetType");
					}
				}
			}

			OnClickNodeRule();
		}

		/// <summary>
		/// Edit flow for asset types. Like the delete, it sets both the asset type key and the
		/// roadway type key from the node id before Load.
		/// </summary>
		public void EditAssetTypeRule(int keyOfAssetTypeToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)this.GetControlValueContaining("AssetGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IAssetType at = (IAssetType)NewComponent(AssetType.ComponentName);
			at.AssetTypeKey = keyOfAssetTypeToEdit;
			at.RoadwayType = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
			at.Load();

			this.CompList.Add(at, bo_AssetType);

			this.CallChildApplet(CreateAssetTypeApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, at);
			OnClickNodeRule();
		}

		#endregion

		#region ROWP Type Rules
		/// <summary>
		/// Creates a right-of-way position under either a roadway type's ROWP node or an existing
		/// ROWP node; both id forms must yield the roadway type key.
		/// </summary>
		public void CreateROWPTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				IRoadwayROWP rowp = (IRoadwayROWP)CompList.GetByID(bo_ROWP);
				if (rowp != null)
				{
					this.CompList.Remove(rowp, bo_ROWP);
				}

				rowp = (IRoadwayROWP)NewComponent(RoadwayROWP.ComponentName);
				rowp.AutoLoad = false;

				// ROWP is four characters long, so a last dot at index 4 means the id has one dot.
				// For example, ROWP.12 gives key 12 from the text after that dot.
				if (nodeId.LastIndexOf(".") == 4) //it means it's top level node
				{
					rowp.RoadwayType.RoadwayTypeKey = System.Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				}
				else
				{
					// Nested form ROWP.<roadwayKey>.<rowpKey>: for ROWP.12.7 the last dot is at
					// index 7, so Substring(5, 2) yields 12.
					rowp.RoadwayType.RoadwayTypeKey = System.Int32.Parse(nodeId.Substring(5, nodeId.LastIndexOf(".") - 5));
				}
				this.CompList.Add(rowp, bo_ROWP);

				// Because the node id starts with ROWP., the callback reloads this node's children
				// as well as the panel.
				this.CallChildApplet(CreateROWPApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes a ROWP after all of its descendants, depth first. Children are found by
		/// ROWPParent, and each one is cascaded before the parent is deleted in its own DeleteROWP
		/// transaction. Each level commits separately, so child deletions already committed stay
		/// committed if a later step fails.
		/// </summary>
		private Result CascadeDeleteROWP(IRoadwayROWP parentROWP)
		{
			Result res = Result.Success;

			IRoadwayROWPCollection childROWPs = (IRoadwayROWPCollection)NewComponent(RoadwayROWPCollection.ComponentName);
			childROWPs.ROWPParent = parentROWP.ROWPKey;
			// The load result is not consulted; an empty collection just skips the loop.
			childROWPs.Load();

			foreach (IRoadwayROWP child in childROWPs)
			{
				res += CascadeDeleteROWP(child);
			}

			// The parent is deleted unless the accumulated result equals NoDataFound. With no
			// children, res is still Success at this point.
			if (res != Result.NoDataFound)
			{
				res += parentROWP.BeginTransaction("DeleteROWP");
				try
				{
					res += parentROWP.Delete();
					if (res.IsSuccess)
					{
						res += parentROWP.CommitTransaction("DeleteROWP");
					}
					else
					{
						res += parentROWP.RollBackTransaction("DeleteROWP");
					}
				}
				catch
				{
					res += parentROWP.RollBackTransaction("DeleteROWP");
				}
			}

			return res;
		}

		/// <summary>
		/// Deletes the first deleted key of ROWPGrid1 together with every ROWP below it.
		/// DeletedKeys[0] is read without a count check, so an empty list throws, and no try block
		/// catches it.
		/// </summary>
		public Result DeleteROWPTypeRule()
		{
			GridState sel = (GridState)GetControlValueContaining("ROWPGrid1");

			int rowpKey = (System.Int32)sel.DeletedKeys[0];

			IRoadwayROWP rowp = (IRoadwayROWP)NewComponent(RoadwayROWP.ComponentName);
			rowp.ROWPKey = rowpKey;
			Result res = rowp.Load();

			res += CascadeDeleteROWP(rowp);

			//refresh grid
			OnClickNodeRule();

			//reload roadway grid...
			TreeSelectionState sel2 = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			// The selected node must be a ROWP node. The text after ROWP. becomes the key
			// argument; for example, ROWP.12.7 gives 12.7, which LoadROWPNode splits again.
			this.LoadROWPNode(sel2.ActionNodeId, sel2.ActionNodeId.Substring("ROWP.".Length));

			return res;
		}

		/// <summary>
		/// Loads ROWP keyOfROWPToEdit, registers it under bo_ROWP, opens the ROWP applet, redraws
		/// the panel, and then rebuilds the selected ROWP node's children.
		/// </summary>
		public void EditROWPTypeRule(int keyOfROWPToEdit)
		{
			Result res = Result.Success;

			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IRoadwayROWP rowp = (IRoadwayROWP)NewComponent(RoadwayROWP.ComponentName);
			rowp.ROWPKey = keyOfROWPToEdit;
			rowp.Load();

			this.CompList.Add(rowp, bo_ROWP);

			this.CallChildApplet(CreateROWPApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, rowp);
			OnClickNodeRule();

			//reload roadway parent...
			this.LoadROWPNode(info.ActionNodeId, info.ActionNodeId.Substring("ROWP.".Length));
		}
		#endregion

		#region Distance Marker Type Rules

		/// <summary>
		/// Creates an unsaved distance marker type; no key is parsed, since these types are not
		/// tied to a roadway type. The menu for this rule sits on DMTroot, so the node id passed on
		/// starts with DMTroot, and the callback reloads that list.
		/// </summary>
		public void CreateDMTypeRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				IDistanceMarkerType dm = (IDistanceMarkerType)CompList.GetByID(bo_DMType);
				if (dm != null)
				{
					this.CompList.Remove(dm, bo_DMType);
				}
				dm = (IDistanceMarkerType)NewComponent(DistanceMarkerType.ComponentName);
				dm.AutoLoad = false;
				this.CompList.Add(dm, bo_DMType);

				this.CallChildApplet(CreateDistMarkTypeApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes a distance marker type after first deleting each marker of that type, each
		/// marker in its own DeleteDM transaction. The type itself is deleted only when loading the
		/// markers succeeded. Afterwards DMTroot and the panel are refreshed.
		/// </summary>
		public void DeleteDMTypeRule()
		{
			Result res = Result.Success;

			GridState sel = (GridState)GetControlValueContaining("DMTGrid1");
			if (sel.DeletedKeys.Count > 0)
			{
				IDistanceMarkerType dm = (IDistanceMarkerType)NewComponent(DistanceMarkerType.ComponentName);
				dm.DistMarkTypeKey = (System.Int32)sel.DeletedKeys[0];
				res = dm.Load();

				if (res != Result.NoDataFound)
				{
					IDistanceMarkerCollection dms = (IDistanceMarkerCollection)NewComponent(DistanceMarkerCollection.ComponentName);
					dms.DistMarkTypeKey = (System.Int32)sel.DeletedKeys[0];
					res += dms.Load();

					if (res.IsSuccess)
					{
						foreach (IDistanceMarker curDm in dms)
						{
							res += curDm.BeginTransaction("DeleteDM");
							try
							{
								res += curDm.Delete();
								if (res.IsSuccess)
								{
									res += curDm.CommitTransaction("DeleteDM");
								}
								else
								{
									res += curDm.RollBackTransaction("DeleteDM");
								}
							}
							catch
							{
								res += curDm.RollBackTransaction("DeleteDM");
							}
						}

						// The type is deleted in a separate DeleteDMType transaction, which starts
						// only after the marker loop has finished.
						res += dm.BeginTransaction("DeleteDMType");
						try
						{
							res += dm.Delete();
							if (res.IsSuccess)
							{
								res += dm.CommitTransaction("DeleteDMType");
							}
							else
							{
								res += dm.RollBackTransaction("DeleteDMType");
							}
						}
						catch
						{
							res += dm.RollBackTransaction("DeleteDMType");
						}
					}
				}
			}

			this.LoadChildNodes("DMTroot");
			OnClickNodeRule();
		}

		/// <summary>
		/// Loads distance marker type keyOfDMTypeToEdit into CompList under bo_DMType and opens the
		/// type applet with it.
		/// </summary>
		public void EditDMTypeRule(int keyOfDMTypeToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)GetControlValueContaining("DMTGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IDistanceMarkerType dmType = (IDistanceMarkerType)NewComponent(DistanceMarkerType.ComponentName);
			dmType.DistMarkTypeKey = keyOfDMTypeToEdit;
			dmType.Load();

			this.CompList.Add(dmType, bo_DMType);

			this.CallChildApplet(CreateDistMarkTypeApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, dmType);
			OnClickNodeRule();
		}
		#endregion

		#region Distance Marker Rules

		/// <summary>
		/// Creates an unsaved distance marker for the type of the selected DistMarkType.&lt;key&gt;
		/// node. DistMarkType.5 gives type key 5, which is set through the nested DistMarkTypeKey
		/// object.
		/// </summary>
		public void CreateDMRule()
		{
			try
			{
				TreeSelectionState sel = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
				string nodeId = sel.ActionNodeId;

				// nodeId should be "DistMarkType.Key"
				IDistanceMarker dm = (IDistanceMarker)CompList.GetByID(bo_DM);
				if (dm != null)
				{
					this.CompList.Remove(dm, bo_DM);
				}
				dm = (IDistanceMarker)NewComponent(DistanceMarker.ComponentName);
				dm.AutoLoad = false;
				dm.DistMarkTypeKey.DistMarkTypeKey = Int32.Parse(nodeId.Substring(nodeId.IndexOf(".") + 1));
				CompList.Add(dm, bo_DM);

				this.CallChildApplet(CreateDistMarkApplet.AppletName,
					new EventDelegate(this.RefreshFromChildAppletRule),
					nodeId);
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Deletes the first deleted key of DMGrid1 in a DeleteDM transaction, then redraws the
		/// panel; for a DistMarkType node that reloads the marker grid.
		/// </summary>
		public void DeleteDMRule()
		{
			Result res = Result.Success;

			GridState sel = (GridState)GetControlValueContaining("DMGrid1");
			if (sel.DeletedKeys.Count > 0)
			{
				IDistanceMarker dm = (IDistanceMarker)NewComponent(DistanceMarker.ComponentName);
				dm.DistanceMarkerKey = (System.Int32)sel.DeletedKeys[0];
				res = dm.Load();

				if (res != Result.NoDataFound)
				{
					res += dm.BeginTransaction("DeleteDM");
					try
					{
						res += dm.Delete();
						if (res.IsSuccess)
						{
							res += dm.CommitTransaction("DeleteDM");
						}
						else
						{
							res += dm.RollBackTransaction("DeleteDM");
						}
					}
					catch
					{
						res += dm.RollBackTransaction("DeleteDM");
					}
				}
			}

			OnClickNodeRule();
		}

		/// <summary>
		/// Loads marker keyOfDMToEdit, registers it under bo_DM, and opens the marker applet with
		/// the node id and the object.
		/// </summary>
		public void EditDMRule(int keyOfDMToEdit)
		{
			Result res = Result.Success;
			GridState sel = (GridState)GetControlValueContaining("DMGrid1");
			TreeSelectionState info = GetControlValue(IDC_ROADWAY_TYPE_TREE) as TreeSelectionState;
			string nodeId = info.ActionNodeId;

			IDistanceMarker dm = (IDistanceMarker)NewComponent(DistanceMarker.ComponentName);
			dm.DistanceMarkerKey = keyOfDMToEdit;
			dm.Load();

			CompList.Add(dm, bo_DM);

			CallChildApplet(CreateDistMarkApplet.AppletName,
				new EventDelegate(this.RefreshFromChildAppletRule),
				nodeId, dm);
			OnClickNodeRule();
		}

		#endregion

		#region Tree Loading

		/// <summary>
		/// Rebuilds the children of one tree node, chosen by id prefix. RWTroot lists roadway
		/// types, DMTroot lists distance marker types, Roadway.&lt;key&gt; adds the fixed category
		/// nodes, and ROWP.&lt;...&gt; lists right-of-way positions. The result is the list load
		/// result for the two root ids and NoDataFound for every other id.
		/// </summary>
		private Result LoadChildNodes(string sNodeId)
		{
			// Captions are refreshed first so that the context menus built below carry localized
			// text.
			SetLabelValues();

			Result res = Result.NoDataFound;

			try
			{
				//Clear the node first 
				//Otherwise, will have "Load More"
				this.Page.AddCommand(new CmdResetNode(IDC_ROADWAY_TYPE_TREE, sNodeId));

				// IndexOf == 0 is a prefix test; since RWTroot and DMTroot are fixed ids, in
				// practice the whole id matches.
				if (sNodeId.IndexOf("RWTroot") == 0)
				{
					//Load the children...
					IRoadwayTypeCollection rwTypes = (IRoadwayTypeCollection)NewComponent(RoadwayTypeCollection.ComponentName);
					if (rwTypes != null)
					{
						res = rwTypes.Load();
						if (res.IsSuccess)
						{
							foreach (IRoadwayType rt in rwTypes)
							{
								// Child ids have the form Roadway.<key>, for example Roadway.12,
								// which DeleteRoadwayTypeRule, EditRoadwayTypeRule and the
								// Roadway. branch below all parse.
								string nodeId = "Roadway." + rt.RoadwayTypeKey;
								string nodeName = rt.RoadwayType;

								MenuCommandCollection oCommands = new MenuCommandCollection();
								oCommands.Add(new MenuCommand(this.IDS_DELETE_ROADWAY_TYPE, "DeleteRoadwayTypeRule"));
								oCommands.Add(new MenuCommand(this.IDS_EDIT_ROADWAY_TYPE, "EditRoadwayTypeRule"));

								CmdAddTreeContextMenuCommands oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
									nodeId,
									true,
									oCommands);

								// The node is queued before its menu command; both are addressed
								// by the same nodeId.
								this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
									sNodeId,
									nodeId,
									nodeName,
									"page"));
								this.Page.AddCommand(oChildMenu);
							}
						}
					}
				}
				else if (sNodeId.IndexOf("DMTroot") == 0)
				{
					IDistanceMarkerTypeCollection dmTypes = (IDistanceMarkerTypeCollection)NewComponent(DistanceMarkerTypeCollection.ComponentName);
					if (dmTypes != null)
					{
						res = dmTypes.Load();
						if (res.IsSuccess)
						{
							foreach (IDistanceMarkerType dmType in dmTypes)
							{
								// DistMarkType.<key> is the form that CreateDMRule and
								// UpdateInfoPanel parse; the node's label is the type's Code.
								string nodeId = "DistMarkType." + dmType.DistMarkTypeKey;
								string nodeName = dmType.Code;

								MenuCommandCollection dmCommands = new MenuCommandCollection();
								dmCommands.Add(new MenuCommand(this.IDS_CREATE_DISTMARK, "CreateDMRule"));

								CmdAddTreeContextMenuCommands dmMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
									nodeId,
									true,
									dmCommands);

								this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
									sNodeId,
									nodeId,
									nodeName,
									"page"));
								this.Page.AddCommand(dmMenu);
								//Don't expand it to the next level of tree
								this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, nodeId));
							}
						}
					}
				}
				else if (sNodeId.IndexOf("Roadway.") == 0)
				{
					// Passes the text after the first dot, for example 12 for Roadway.12.
					this.LoadRoadwayTypeCategoryNodes(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1));
				}
				else if (sNodeId.IndexOf("ROWP.") == 0)
				{
					// For ROWP.12.7 this passes 12.7; for ROWP.12 it passes 12.
					this.LoadROWPNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1));
				}
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}

			return res;
		}

		/// <summary>
		/// Adds one node per roadway type under sNodeId, labeled by Description, with a menu item
		/// that runs OpenActivityNodeRule. An empty collection instead marks sNodeId as having no
		/// more children.
		/// </summary>
		private void DisplayActivitiesofGroup(string sNodeId, string group_code, IRoadwayTypeCollection roadway_types)
		{
			if (roadway_types.Count > 0)
			{
				foreach (IRoadwayType rwType in roadway_types)
				{
					string nodeId = "Roadway." + rwType.RoadwayTypeKey;
					string sActivityDescription = rwType.Description;

					MenuCommandCollection oCommands = new MenuCommandCollection();
					oCommands.Add(new MenuCommand(this.IDS_DELETE_ROADWAY_TYPE, "OpenActivityNodeRule"));

					CmdAddTreeContextMenuCommands oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
						nodeId,
						true,
						oCommands);

					this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
						sNodeId,
						nodeId,
						sActivityDescription,
						"page"));
					this.Page.AddCommand(oChildMenu);
				}
			}
			else
			{
				this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, sNodeId));
			}
		}

		/// <summary>
		/// Chooses the content of UserControlContainer1 from the node id prefix. The category
		/// prefixes load the roadway type from the key after the first dot and show that category's
		/// grid. Ids with no matching prefix, such as RWTroot or Roadway.12, show a blank tab. A
		/// non-numeric key throws FormatException, which is shown in the error box.
		/// </summary>
		private void UpdateInfoPanel(string sNodeId)
		{
			Result res = Result.NoDataFound;

			try
			{
				if (sNodeId.IndexOf("Elements.") == 0)
				{
					//example: Elements.Key1
					string roadwayTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
					rwType.RoadwayTypeKey = Int32.Parse(roadwayTypeKey);
					rwType.Load();

					this.ShowElementTypeGrid(rwType);
				}
				else if (sNodeId.IndexOf("Markings.") == 0)
				{
					//example: Markings.Key1
					string roadwayTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
					rwType.RoadwayTypeKey = Int32.Parse(roadwayTypeKey);
					rwType.Load();

					this.ShowRoadwayMarkingTypeGrid(rwType);
				}
				else if (sNodeId.IndexOf("Lanes.") == 0)
				{
					//example: Lanes.Key1
					string roadwayTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
					rwType.RoadwayTypeKey = Int32.Parse(roadwayTypeKey);
					rwType.Load();

					this.ShowRoadwayLaneTypeGrid(rwType);
				}
				else if (sNodeId.IndexOf("Attributes.") == 0)
				{
					//example: Attributes.Key1
					string roadwayTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
					rwType.RoadwayTypeKey = Int32.Parse(roadwayTypeKey);
					rwType.Load();

					this.ShowRoadwayAttributeTypeGrid(rwType);
				}
				else if (sNodeId.IndexOf("Assets.") == 0)
				{
					//example: Assets.Key1
					string roadwayTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
					rwType.RoadwayTypeKey = Int32.Parse(roadwayTypeKey);
					rwType.Load();

					this.ShowRoadwayAssetTypeGrid(rwType);
				}
				else if (sNodeId.IndexOf("ROWP.") == 0)
				{
					//example: ROWP.Key1.RowpKey
					string rowpKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
					// parentROWP stays 0 for a ROWP.<key> node and is passed as 0 to ShowROWPGrid.
					int parentROWP = 0;

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);
					// rowpKey is the text after ROWP. A value of 12 has no dot and sets only the
					// roadway type, while 12.7 splits into roadway type 12 and parent ROWP 7.
					if (rowpKey.IndexOf(".") == -1)
					{
						rwType.RoadwayTypeKey = System.Int32.Parse(rowpKey);
					}
					else
					{
						rwType.RoadwayTypeKey = System.Int32.Parse(rowpKey.Substring(0, rowpKey.IndexOf(".")));
						parentROWP = System.Int32.Parse(rowpKey.Substring(rowpKey.IndexOf(".") + 1));
					}
					rwType.Load();

					this.ShowROWPGrid(rwType, parentROWP);
				}
				else if (sNodeId.IndexOf("DMTroot") == 0)
				{
					string dmTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IRoadwayType rwType = (IRoadwayType)NewComponent(RoadwayType.ComponentName);

					// DMTroot shows every distance marker type.
					this.ShowDistanceMarkerTypeGrid();
				}
				else if (sNodeId.IndexOf("DistMarkType.") == 0)
				{
					string dmTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);

					IDistanceMarkerType dm = (IDistanceMarkerType)NewComponent(DistanceMarkerType.ComponentName);
					dm.DistMarkTypeKey = System.Int32.Parse(dmTypeKey);
					// The marker grid shown next is filtered by this type's DistMarkTypeKey.
					dm.LoadByKey();

					this.ShowDistanceMarkerGrid(dm);
				}
				else
				{
					// Any other id blanks the content area.
					this.SwapView("UserControlContainer1", this.PagePath + "/BlankTabContent.ascx");
				}
			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}
		}

		/// <summary>
		/// Adds the fixed category nodes under a roadway type. Each id is
		/// "&lt;Category&gt;.&lt;roadwayTypeKey&gt;", and that form is what the Create…Rule methods
		/// parse with the text after the first dot.
		/// </summary>
		private void LoadRoadwayTypeCategoryNodes(string sNodeId, string roadwayTypeKey)
		{
			//only show inside of roadway type
			if (sNodeId.IndexOf("Roadway.") == 0)
			{
				// Only ids that start with Roadway. get category nodes. The node is reset here
				// before the six category nodes are queued.
				this.Page.AddCommand(new CmdResetNode(IDC_ROADWAY_TYPE_TREE, sNodeId));

				//Assets
				string assetId = "Assets." + roadwayTypeKey;
				MenuCommandCollection oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_ASSET_TYPE, "CreateAssetTypeRule"));
				CmdAddTreeContextMenuCommands oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					assetId,
					true,
					oCommands);

				this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
					sNodeId,
					assetId,
					ServerApplication.Strings.LoadLocalString("ChildNodeDisplay_Assets", this),
					"none"));
				// Assets, Attributes, Elements, Lanes and Markings are marked as leaves, so
				// selecting one only changes the info panel.
				this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, assetId));
				this.Page.AddCommand(oChildMenu);

				//Attributes
				string attrId = "Attributes." + roadwayTypeKey;
				oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_ATTRIBUTE_TYPE, "CreateAttributeTypeRule"));
				oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					attrId,
					true,
					oCommands);

				this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
					sNodeId,
					attrId,
					ServerApplication.Strings.LoadLocalString("ChildNodeDisplay_Attributes", this),
					"none"));
				this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, attrId));
				this.Page.AddCommand(oChildMenu);

				//Elements
				string elementId = "Elements." + roadwayTypeKey;
				oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_ELEMENT_TYPE, "CreateElementTypeRule"));
				oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					elementId,
					true,
					oCommands);

				this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
					sNodeId,
					elementId,
					ServerApplication.Strings.LoadLocalString("ChildNodeDisplay_Elements", this),
					"none"));
				this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, elementId));
				this.Page.AddCommand(oChildMenu);

				//Lanes
				string laneId = "Lanes." + roadwayTypeKey;
				oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_LANE_TYPE, "CreateLaneTypeRule"));
				oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					laneId,
					true,
					oCommands);

				this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
					sNodeId,
					laneId,
					ServerApplication.Strings.LoadLocalString("ChildNodeDisplay_Lanes", this),
					"none"));
				this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, laneId));
				this.Page.AddCommand(oChildMenu);

				//Markings
				string markingId = "Markings." + roadwayTypeKey;
				oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_MARKING_TYPE, "CreateMarkingTypeRule"));
				oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					markingId,
					true,
					oCommands);

				this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
					sNodeId,
					markingId,
					ServerApplication.Strings.LoadLocalString("ChildNodeDisplay_Markings", this),
					"none"));
				this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, markingId));
				this.Page.AddCommand(oChildMenu);

				// ROWP is the only category not marked as a leaf. Expanding it reaches the ROWP.
				// branch of LoadChildNodes and then LoadROWPNode.
				string rowpId = "ROWP." + roadwayTypeKey;
				oCommands = new MenuCommandCollection();
				oCommands.Add(new MenuCommand(this.IDS_CREATE_ROWP_TYPE, "CreateROWPTypeRule"));
				oChildMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
					rowpId,
					true,
					oCommands);

				this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
					sNodeId,
					rowpId,
					ServerApplication.Strings.LoadLocalString("ChildNodeDisplay_ROWP", this),
					"none"));
				this.Page.AddCommand(oChildMenu);
			}
		}

		/// <summary>
		/// Lists the right-of-way positions below a ROWP node. For ROWP.&lt;key&gt;, it loads the
		/// roadway type's positions and keeps only those whose parent ROWPKey equals 1. For
		/// ROWP.&lt;key&gt;.&lt;rowpKey&gt;, it loads the children of rowpKey. Child ids always
		/// take the nested form ROWP.&lt;roadwayKey&gt;.&lt;rowpKey&gt;.
		/// </summary>
		private void LoadROWPNode(string sNodeId, string roadwayTypeKey)
		{
			bool topLevel = false;
			this.Page.AddCommand(new CmdResetNode(IDC_ROADWAY_TYPE_TREE, sNodeId));
			this.Page.AddCommand(new CmdNoMoreTreeNodes(IDC_ROADWAY_TYPE_TREE, sNodeId));

			// As in CreateROWPTypeRule, a last dot at index 4 means the single-dot, top-level
			// form.
			if (sNodeId.LastIndexOf(".") == 4)
			{
				topLevel = true;
			}

			IRoadwayROWPCollection rowps = (IRoadwayROWPCollection)NewComponent(RoadwayROWPCollection.ComponentName);

			if (topLevel)
			{
				rowps.RoadwayType = System.Int32.Parse(roadwayTypeKey);
				rowps.Load();

				foreach (IRoadwayROWP rowp in rowps)
				{
					if (rowp.ROWPParent.ROWPKey == 1)
					{
						string nodeId = "ROWP." + roadwayTypeKey + "." + rowp.ROWPKey;
						MenuCommandCollection rowpCommands = new MenuCommandCollection();
						rowpCommands.Add(new MenuCommand(this.IDS_CREATE_ROWP_TYPE, "CreateROWPTypeRule"));

						CmdAddTreeContextMenuCommands rowpMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
							nodeId,
							true,
							rowpCommands);

						this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
							sNodeId,
							nodeId,
							rowp.ROWP,
							"page"));
						this.Page.AddCommand(rowpMenu);
					}
				}
			}
			else
			{
				// For ROWP.12.7 the parent is 7 and roadwayTypeKey arrives as 12.7. The part
				// before its dot, 12, is reused in the child ids, so a child with key 9 becomes
				// ROWP.12.9.
				int rowpParent = Int32.Parse(sNodeId.Substring(sNodeId.LastIndexOf(".") + 1));
				rowps.ROWPParent = rowpParent;
				rowps.Load();
				foreach (IRoadwayROWP rowp in rowps)
				{
					string nodeId = "ROWP." + roadwayTypeKey.Substring(0, roadwayTypeKey.IndexOf(".")) + "." + rowp.ROWPKey;
					MenuCommandCollection rowpCommands = new MenuCommandCollection();
					rowpCommands.Add(new MenuCommand(this.IDS_CREATE_ROWP_TYPE, "CreateROWPTypeRule"));

					CmdAddTreeContextMenuCommands rowpMenu = new CmdAddTreeContextMenuCommands(IDC_ROADWAY_TYPE_TREE,
						nodeId,
						true,
						rowpCommands);

					this.Page.AddCommand(new CmdAddTreeNode(IDC_ROADWAY_TYPE_TREE,
						sNodeId,
						nodeId,
						rowp.ROWP,
						"page"));
					this.Page.AddCommand(rowpMenu);
				}
			}
		}

		#endregion

		/// <summary>
		/// Registers the given collection under bo_RoadwayType, replacing any earlier entry under
		/// that id, and shows RoadwayTypeGrid.ascx.
		/// </summary>
		private void ShowRoadwayTypeGrid(IRoadwayTypeCollection RoadwayType)
		{
			Result res = Result.NoDataFound;

			IRoadwayTypeCollection rwTypes = (IRoadwayTypeCollection)CompList.GetByID(bo_RoadwayType);
			if (rwTypes != null)
			{
				this.CompList.Remove(rwTypes, bo_RoadwayType);
			}

			this.CompList.Add(RoadwayType, bo_RoadwayType);

			this.SwapView("UserControlContainer1", PagePath + "/RoadwayTypeGrid.ascx");
		}

		#region Overidden VisualApplet Methods
		/// <summary>
		/// Clears ActivityCode and ActivityKey from state after the base cleanup has run.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			this.ClearStateValue("ActivityCode");
			this.ClearStateValue("ActivityKey");
		}

		/// <summary>
		/// Queues a CmdModifyGrid for the named grid and returns the result of queueing it.
		/// </summary>
		public Result RefreshGrid(string grid)
		{
			return this.Page.AddCommand(new CmdModifyGrid(grid));
		}

		/// <summary>
		/// Shows the localized SessionExpiry message and closes the view only if the message box
		/// call succeeded.
		/// </summary>
		protected Result HandleSessionExpiration()
		{
			Result res = Result.Success;
			IRoadway rwRoadway = (IRoadway)NewComponent(Roadway.ComponentName);
			string msg = "";
			ServerApplication.Strings.LoadLocalString(ref msg, rwRoadway, "SessionExpiry");
			res = OpenMessageBox(msg);
			if (res.IsSuccess)
				res = CloseView();
			return res;
		}
		#endregion

		/// <summary>
		/// Sets BoundDataUpdated on the TasksGrid1 grid state when that control's value is a
		/// GridState. The returned Result is always Success, since exceptions go to the error box.
		/// </summary>
		private Result SetTaskGridStateProperty()
		{
			Result res = Result.Success;

			try
			{
				string controlName = this.GetControlName("TasksGrid1");
				GridState gridState = this.GetControlValue(controlName) as GridState;
				if (gridState != null)
					gridState.BoundDataUpdated = true;

			}
			catch (Exception err)
			{
				OpenErrorBox(err);
			}

			return res;
		}
		/// <summary>
		/// Returns the first control-value key that ends with sName, such as a key ending in
		/// TasksGrid1, or an empty string when none matches. If several keys match, the
		/// dictionary's enumeration order decides which one is returned.
		/// </summary>
		private string GetControlName(string sName)
		{
			string controlName = "";
			IDictionaryEnumerator ctls = this.VContext.ControlValues.GetEnumerator();
			if (ctls != null)
			{
				while (ctls.MoveNext())
				{
					if (ctls.Key.ToString().EndsWith(sName))
					{
						controlName = ctls.Key.ToString();
						break;
					}
				}
			}
			return controlName;
		}

		/// <summary>
		/// Returns the text of the first cell whose column has an ID and a Bind equal to sBind,
		/// compared with String.CompareTo, which is culture-sensitive. An empty string means no
		/// column matched.
		/// </summary>
		private string GetGridCellString(string sBind, GridState.GridRow theRow)
		{
			string result = "";
			foreach (GridState.GridCell cell in theRow.Cells)
			{
				if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo(sBind) == 0))
				{
					result = cell.Value.ToString();
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Uses the same column match as GetGridCellString but returns the raw cell value, or null
		/// when no column matches.
		/// </summary>
		private object GetGridCellValue(string sBind, GridState.GridRow theRow)
		{
			foreach (GridState.GridCell cell in theRow.Cells)
			{
				if ((cell.Column.ID != null) && (cell.Column.Bind.CompareTo(sBind) == 0))
				{
					return cell.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Loads the element types of the given roadway type and registers them under ElementTypes,
		/// removing any earlier collection so only one sits under that id. It then swaps
		/// ElementGrid.ascx into the content area.
		/// </summary>
		private void ShowElementTypeGrid(IRoadwayType rwType)
		{
			Result res = Result.NoDataFound;

			// Load and set Element means required
			IElementTypeCollection ets = (IElementTypeCollection)this.NewComponent(ElementTypeCollection.ComponentName);
			ets.RoadwayType = rwType.RoadwayTypeKey;
			ets.Load();

			IElementTypeCollection curEts = (IElementTypeCollection)CompList.GetByID("ElementTypes");
			if (curEts != null)
			{
				CompList.Remove(curEts, "ElementTypes");
			}

			CompList.Add(ets, "ElementTypes");

			SwapView("UserControlContainer1", PagePath + "/ElementGrid.ascx");
		}

		/// <summary>
		/// Same steps for marking types: filter by roadway type key, replace the MarkingTypes
		/// entry, show MarkingGrid.ascx.
		/// </summary>
		private void ShowRoadwayMarkingTypeGrid(IRoadwayType rwType)
		{
			Result res = Result.NoDataFound;

			// Load and set Marking means required
			IMarkingTypeCollection mts = (IMarkingTypeCollection)NewComponent(MarkingTypeCollection.ComponentName);
			mts.RoadwayType = rwType.RoadwayTypeKey;
			mts.Load();

			IMarkingTypeCollection curMts = (IMarkingTypeCollection)this.CompList.GetByID("MarkingTypes");
			if (curMts != null)
			{
				CompList.Remove(curMts, "MarkingTypes");
			}

			CompList.Add(mts, "MarkingTypes");

			SwapView("UserControlContainer1", PagePath + "/MarkingGrid.ascx");
		}

		/// <summary>
		/// Same steps for lane types under LaneTypes, with LaneGrid.ascx as the view.
		/// </summary>
		private void ShowRoadwayLaneTypeGrid(IRoadwayType rwType)
		{
			Result res = Result.NoDataFound;

			// Load and set Lane means required
			ILaneTypeCollection lts = (ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
			lts.RoadwayType = rwType.RoadwayTypeKey;
			lts.Load();

			ILaneTypeCollection curLts = (ILaneTypeCollection)CompList.GetByID("LaneTypes");
			if (curLts != null)
			{
				CompList.Remove(curLts, "LaneTypes");
			}

			CompList.Add(lts, "LaneTypes");

			SwapView("UserControlContainer1", PagePath + "/LaneGrid.ascx");
		}

		/// <summary>
		/// Same steps for attribute types under AttributeTypes, with AttributeGrid.ascx as the
		/// view.
		/// </summary>
		private void ShowRoadwayAttributeTypeGrid(IRoadwayType rwType)
		{
			Result res = Result.NoDataFound;

			// Load and set Grid
			IAttributeTypeCollection ats = (IAttributeTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
			ats.RoadwayType = rwType.RoadwayTypeKey;
			ats.Load();

			IAttributeTypeCollection curAts = (IAttributeTypeCollection)CompList.GetByID("AttributeTypes");
			if (curAts != null)
			{
				CompList.Remove(curAts, "AttributeTypes");
			}

			CompList.Add(ats, "AttributeTypes");

			SwapView("UserControlContainer1", PagePath + "/AttributeGrid.ascx");
		}

		/// <summary>
		/// Same steps for asset types under AssetTypes, with AssetGrid.ascx as the view.
		/// </summary>
		private void ShowRoadwayAssetTypeGrid(IRoadwayType rwType)
		{
			Result res = Result.NoDataFound;

			// Load and set Asset means required
			IAssetTypeCollection ats = (IAssetTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
			ats.RoadwayType = rwType.RoadwayTypeKey;
			ats.Load();

			IAssetTypeCollection curAts = (IAssetTypeCollection)CompList.GetByID("AssetTypes");
			if (curAts != null)
			{
				CompList.Remove(curAts, "AssetTypes");
			}

			CompList.Add(ats, "AssetTypes");

			SwapView("UserControlContainer1", PagePath + "/AssetGrid.ascx");
		}

		/// <summary>
		/// Loads ROWPs filtered by both roadway type and parent key, where a parentROWP of 0 comes
		/// from a ROWP.&lt;key&gt; node. The result replaces ROWPTypes before ROWPGrid.ascx is
		/// shown.
		/// </summary>
		private void ShowROWPGrid(IRoadwayType rwType, int parentROWP)
		{
			Result res = Result.NoDataFound;

			// Load and set ROWP means required
			IRoadwayROWPCollection rowps = (IRoadwayROWPCollection)NewComponent(RoadwayROWPCollection.ComponentName);
			rowps.RoadwayType = rwType.RoadwayTypeKey;
			rowps.ROWPParent = parentROWP;
			rowps.Load();

			IRoadwayROWPCollection curRowps = (IRoadwayROWPCollection)CompList.GetByID("ROWPTypes");
			if (curRowps != null)
			{
				CompList.Remove(curRowps, "ROWPTypes");
			}

			CompList.Add(rowps, "ROWPTypes");

			SwapView("UserControlContainer1", PagePath + "/ROWPGrid.ascx");
		}

		/// <summary>
		/// Loads every distance marker type, with no filter, into DistMarkerTypes and shows
		/// DistMarkTypeGrid.ascx.
		/// </summary>
		private void ShowDistanceMarkerTypeGrid()
		{
			Result res = Result.NoDataFound;

			IDistanceMarkerTypeCollection dmTypes = (IDistanceMarkerTypeCollection)NewComponent(DistanceMarkerTypeCollection.ComponentName);
			dmTypes.Load();

			IDistanceMarkerTypeCollection curDmTypes = (IDistanceMarkerTypeCollection)CompList.GetByID("DistMarkerTypes");
			if (curDmTypes != null)
			{
				this.CompList.Remove(curDmTypes, "DistMarkerTypes");
			}

			CompList.Add(dmTypes, "DistMarkerTypes");

			this.SwapView("UserControlContainer1", this.PagePath + "/DistMarkTypeGrid.ascx");
		}

		/// <summary>
		/// Loads the markers of dmType into DistMarkers, replacing any earlier collection, and
		/// shows DistMarkGrid.ascx.
		/// </summary>
		private void ShowDistanceMarkerGrid(IDistanceMarkerType dmType)
		{
			Result res = Result.NoDataFound;

			IDistanceMarkerCollection dms = (IDistanceMarkerCollection)NewComponent(DistanceMarkerCollection.ComponentName);
			dms.DistMarkTypeKey = dmType.DistMarkTypeKey;
			dms.Load();

			IDistanceMarkerCollection curDms = (IDistanceMarkerCollection)CompList.GetByID("DistMarkers");
			if (curDms != null)
			{
				this.CompList.Remove(curDms, "DistMarkers");
			}

			CompList.Add(dms, "DistMarkers");

			this.SwapView("UserControlContainer1", PagePath + "/DistMarkGrid.ascx");
		}
	}
}
