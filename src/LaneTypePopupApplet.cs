/*
 * Shows a modal picker that lists roadway types and their lane types in a tree and returns the
 * chosen lane type key to the caller. The tree fills on demand: expanding the root queues nodes
 * for roadway types that have at least one lane type with a code, and expanding a roadway type
 * node adds its lane type nodes. Node ids carry a type prefix and a key after the dot, such as
 * "RoadwayType.3" or "LaneType.12", and the handlers choose what to do from that prefix. Clicking
 * a roadway type node caches that type in the component list and swaps in a grid of its lane
 * types. Selecting a lane type node closes the modal view with its key.
 */
using System;
using Welririx.Core;
using Welririx.Core.SQLConversion;
using Welririx.Core.Adapter;
using Welririx.Core.Business;
using Welririx.Core.Exceptions;
using Welririx.UI.Web;
using Welririx.UI.Web.Org;
using Welririx.UI.Web.PL;
using Welririx.UI.Web.State;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Command;
using Welririx.UI.Web.Controls;
using System.Web.UI;

namespace Welririx.AssetManagement.Roadway
{
	public class LaneTypePopupApplet : ChildVisualApplet
	{
		// Component collection centricBindingContext for the applet
		protected const string bo_mkType = "LaneType";
		/// <summary>
		/// These strings key the components stored in CompList, and bo_mkType and bo_RwType also
		/// serve as the node id prefixes that the tree handlers match against.
		/// </summary>
		protected const string bo_mkTypeCol = "LaneTypeCollection";
		protected const string bo_RwType = "RoadwayType";

		// Control names
		private const string IDC_LaneTYPE_TREE				="Tree1";

		/// <summary>
		/// The literal is only a default caption, because SetLabelValues replaces it with a
		/// localized string before InitialLoad builds the menu item.
		/// </summary>
		private string IDS_CREATE_ACTIVITY = "Create Activity";

		public LaneTypePopupApplet()
		{
		}

		//HELPER PROPERTIES SECTION
		protected override string PageUrl
		{
			get
			{return base.PagePath+"/LaneTypePopup.aspx";}
		}

		#region APPLET LIFE CYCLE METHODS
		/// <summary>
		/// Both InitView overloads ignore any key and open the same page as a 790 by 461 modal
		/// window titled "Lane Type".
		/// </summary>
		public override Result InitView(object key)
		{
			return OpenModalWindow(PageUrl, 790, 461, "Lane Type");
		}

		public override Result InitView()
		{
			return OpenModalWindow(PageUrl, 790, 461, "Lane Type");
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			// The three components are registered only when the base defaults succeed, and later
			// handlers fetch them back by these IDs.
			if (result.IsSuccess)
			{
				IRoadwayType boRW = (IRoadwayType)NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
				// AutoLoad is turned off here, and the roadway type is loaded explicitly with
				// LoadByID in UpdateInfoPanel once a node supplies its key.
				boRW.AutoLoad = false;
				boRW.ProcessCollectionsRecursively = true;
				CompList.Add(boRW,  bo_RwType);

				ILaneType boLaneType = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
				CompList.Add(boLaneType, bo_mkType);

				ILaneTypeCollection colLaneTypes =
					(ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
				CompList.Add(colLaneTypes, bo_mkTypeCol);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result = base.InitialLoad();

			// Sets Dynamic Labels
			SetLabelValues();

			Tree treeCtl = (Tree)this.FindControl(IDC_LaneTYPE_TREE);
			// The caption passed here is the localized one because SetLabelValues ran just above,
			// and the command names CreateActivityRule as its handler.
			treeCtl.RootNode.ContextMenu.Add(new MenuCommand(IDS_CREATE_ACTIVITY, "CreateActivityRule"));

			return result;
		}
		#endregion

		private void SetLabelValues()
		{
			// The "CreateActivity_MenuTitle" string is resolved against a new Roadway component
			// for the current user.
			IDS_CREATE_ACTIVITY = ServerApplication.Strings.LoadLocalString("CreateActivity_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser));
		}

		public void OnClickNodeRule()
		{
			try
			{
				// The tree's posted state names the node acted on in ActionNodeId, and a null
				// state leaves nothing to handle.
				TreeSelectionState treeState = (TreeSelectionState)GetControlValue(IDC_LaneTYPE_TREE);
				if (treeState != null)
				{
                    UpdateInfoPanel(treeState.ActionNodeId);
				}
			}
			catch (Exception e)
			{
				// Any failure while showing the clicked node opens an error box instead of
				// propagating.
				OpenErrorBox(e);
			}
		}

		

		public void CreateActivityRule()
		{
		}


        public Result SelectLaneTypeFromPopup(params Object[] Val)
        {
            Result result = Result.Success;

            TreeSelectionState treeState = (TreeSelectionState)GetControlValue(IDC_LaneTYPE_TREE);

            if (treeState != null)
            {
                // Only the node id prefix decides the outcome: a lane type node closes the popup
                // with its key, while root and roadway type nodes only show a localized message.
                if (treeState.ActionNodeId.IndexOf(bo_mkType) == 0)
                {
                    // For example, in "LaneType.12" the dot is at index 8, so Substring(9) gives
                    // "12" and iMTKey is 12.
                    int iMTKey = int.Parse(treeState.ActionNodeId.Substring(treeState.ActionNodeId.IndexOf(".") + 1));

                    ILaneType boLaneType = (ILaneType)this.CompList.GetByID(bo_mkType);

                    // The key is set on the cached lane type component before the same key is
                    // handed back through CloseModalView.
                    boLaneType.LaneKey = iMTKey;

                    this.CloseModalView(new Object[1] { iMTKey });
                }
                else if (treeState.ActionNodeId.IndexOf("Root") == 0)
                {
                    IRoadway boRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string sMessage = "";
                    ServerApplication.Strings.LoadLocalString(ref sMessage, boRoadway, "SelectLaneTypeDefinition");
                    OpenMessageBox(sMessage);
                }
                else if (treeState.ActionNodeId.IndexOf(bo_RwType) == 0)
                {
                    // The roadway type key stays as text and is passed as the single filter value
                    // for the "SelectLaneDefinition" string.
                    string sRWTypeKey = treeState.ActionNodeId.Substring(treeState.ActionNodeId.IndexOf(".") + 1);
                    IRoadway boRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string sMessage = "";
                    string[] sFilters = { sRWTypeKey };
                    ServerApplication.Strings.LoadLocalString(ref sMessage, boRoadway, "SelectLaneDefinition", sFilters);
                    OpenMessageBox(sMessage);
                }
            }


            return result;

        }


        
		/// <summary>
		/// Update the info panel with the proper information when a tree node is clicked.
		/// </summary>
		/// <param name="sNodeId">Receives the node id to process to decide which detail to display</param>
		private void UpdateInfoPanel(string sNodeId)
		{
			Result result = Result.NoDataFound;

			try
			{
				// Only roadway type nodes change the panel, and any other node id does nothing
				// here.
				if (sNodeId.IndexOf(bo_RwType) == 0)
				{
					int iRoadwayTypeKey	= int.Parse(sNodeId.Substring(sNodeId.IndexOf(".")+ 1));

					IRoadwayType boRoadwayType = null;
					IRoadwayType boRW = (IRoadwayType)CompList.GetByID(bo_RwType);
					if (boRW != null)
					{
						// A cached roadway type is reused when its key matches the clicked node;
						// otherwise it is removed, and a new one is loaded by ID and registered
						// under the same component ID.
						if (boRW.RoadwayTypeKey != iRoadwayTypeKey)
						{
							CompList.Remove(boRW, bo_RwType);
							boRoadwayType = (IRoadwayType)NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
							boRoadwayType.RoadwayTypeKey = iRoadwayTypeKey;
							boRoadwayType.LoadByID();
							CompList.Add(boRoadwayType, bo_RwType);
						}
						else
							boRoadwayType = boRW;
					}
					else
					{
						// This branch runs when no roadway type is registered yet, and loads it
						// the same way as above.
						boRoadwayType = (IRoadwayType)NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
						boRoadwayType.RoadwayTypeKey = iRoadwayTypeKey;
						boRoadwayType.LoadByID();
						CompList.Add(boRoadwayType, bo_RwType);
					}
					// ShowTaskGrid reads the roadway type back from CompList, so it must run after
					// the component above is registered.
					ShowTaskGrid();
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}

		private void ShowTaskGrid()
		{
			Result result = Result.NoDataFound;

			// A new lane type collection is built for each call, filtered by the registered
			// roadway type's key.
			ILaneTypeCollection colLaneTypes =
				(ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");

			IRoadwayType boRW = (IRoadwayType)CompList.GetByID(bo_RwType);

			colLaneTypes.RoadwayType = boRW.RoadwayTypeKey;
			
			colLaneTypes.Load();

			ILaneTypeCollection boOldLaneTypes = (ILaneTypeCollection)CompList.GetByID(bo_mkTypeCol);
			// The previous collection is removed before the new one is added, so bo_mkTypeCol
			// refers to the collection just loaded.
			if (boOldLaneTypes != null)
				CompList.Remove(boOldLaneTypes, bo_mkTypeCol);

			CompList.Add(colLaneTypes, bo_mkTypeCol);

			// The lane grid control is swapped into UserControlContainer1 only after its
			// collection has been registered.
			SwapView("UserControlContainer1", PagePath + "/LaneGrid.ascx");
		}


		public void LoadChildrenRule()
		{
			Result result = Result.Success;
			try
			{
				TreeSelectionState treeState = (TreeSelectionState)GetControlValue(IDC_LaneTYPE_TREE);
				if (treeState != null)
				{
					// The expanded node's id decides which children load, and both a failed Result
					// and an exception open an error box.
					result = LoadChildNodes(treeState.ActionNodeId);
					if (result.HasFailed)
						OpenErrorBox(result);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
		}

		private Result LoadChildNodes(string sNodeId)
		{
			Result result = Result.NoDataFound;

			try
			{
				// The reset command is queued first, so it comes before any add-node commands that
				// this call queues for the same node.
				Page.AddCommand(new CmdResetNode(IDC_LaneTYPE_TREE, sNodeId));
				if (sNodeId.IndexOf("Root") == 0)
				{
                    IRoadwayTypeCollection colRWTypes = (IRoadwayTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                    if (colRWTypes != null)
                    {
                        int iCounter = 0;

                        colRWTypes.RoadwayTypeKey = 0; // this is added to ensure we get inactive types
                        result = colRWTypes.Load(true);
                        if (result.IsSuccess)
                        {
                            foreach (IRoadwayType boRWByType in colRWTypes)
                            {
                                string sNodeID = "RoadwayType." + boRWByType.RoadwayTypeKey;
                                string sNodeName = boRWByType.RoadwayType;

                                ILaneTypeCollection colLaneTypes = (ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
                                colLaneTypes.RoadwayType = boRWByType.RoadwayTypeKey;
                                colLaneTypes.Load();

                                foreach (ILaneType boLaneType in colLaneTypes)
                                {
                                    // The loop stops at the first lane type with a non-empty code;
                                    // for example, codes "" and "A1" set iCounter to 1, and the
                                    // roadway type gets a node.
                                    if (boLaneType.Code.Length > 0)
                                    {
                                        // we have at least one valid lane type, which means we can go ahead
                                        // and add this node
                                        iCounter++;
                                        break;
                                    }
                                }

                                // We need to make sure that there is at least one lane type using
                                // this roadway type, otherwise, don't add it
                                if (iCounter > 0)
                                {
                                    MenuCommandCollection mcCollection = new MenuCommandCollection();
                                    CmdAddTreeContextMenuCommands cmdCommands = new CmdAddTreeContextMenuCommands(IDC_LaneTYPE_TREE, sNodeID, true, mcCollection);

                                    // The new child gets the id "RoadwayType.<key>" under the
                                    // expanded root and is labelled with the roadway type name,
                                    // and its context-menu command is queued after it.
                                    Page.AddCommand(new CmdAddTreeNode(IDC_LaneTYPE_TREE, sNodeId, sNodeID, sNodeName, "none"));

                                    Page.AddCommand(cmdCommands);

                                    // reset to 0
                                    iCounter = 0;
                                }
                            }
                        }
                    }
				}
                else if (sNodeId.IndexOf("RoadwayType.") == 0)
                {
                    // nodeID value will be in this format: RoadwayType.RoadwayTypeKey
                    string sRwTypeKey = sNodeId.Substring(sNodeId.IndexOf(".") + 1);
                    // The key text after the dot is passed on, and LoadRWTypeNode parses it, so a
                    // non-numeric key throws into the catch below and opens an error box.
                    LoadRWTypeNode(sNodeId, sRwTypeKey);
                }
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;
		}
		/// <summary>
		/// Adds one "LaneType.&lt;LaneKey&gt;" node for each lane type that has a non-empty code,
		/// labelled with that code, and these are the ids that SelectLaneTypeFromPopup parses.
		/// </summary>
		private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
		{
			Result result = Result.NoDataFound;

			if (sNodeId.IndexOf("RoadwayType.") == 0)
			{
				Page.AddCommand(new CmdResetNode(IDC_LaneTYPE_TREE, sNodeId));

				ILaneTypeCollection colLaneTypes =
					(ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
				colLaneTypes.RoadwayType = int.Parse(RdTypeKey);
				colLaneTypes.Load();

				foreach (ILaneType boLaneType in colLaneTypes)
				{
					string sNodeID = "LaneType."+boLaneType.LaneKey;
					string sNodeName = boLaneType.Code;

					// Only lane types that have a code are added
					if (boLaneType.Code.Length > 0)
					{
						MenuCommandCollection mcCollection = new MenuCommandCollection();
						CmdAddTreeContextMenuCommands cmdCommands = new CmdAddTreeContextMenuCommands(IDC_LaneTYPE_TREE, sNodeID, true, mcCollection);

						Page.AddCommand(new CmdAddTreeNode(IDC_LaneTYPE_TREE, sNodeId, sNodeID, sNodeName, "none"));
						Page.AddCommand(cmdCommands);
					}
				}
			}
		}
	}
}
