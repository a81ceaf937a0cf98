/*
 * Runs a modal popup in which the user picks a ROWP entry of a roadway type from a tree, and
 * returns its key to the opener. InitView stores the "RWType" and "CanSelectRoot" state values and
 * opens ROWPPopup.aspx. InitialLoad then builds the first tree level, and LoadChildrenRule fills
 * in children as nodes expand. SelectROWPFromPopup reads the selected node and closes the window
 * with a key, or shows a message. Node ids carry the keys: "RoadwayType.<typeKey>" for a type,
 * "RoadwayType.<typeKey>.<rowpKey>" for an entry, and an id starting with "Root" for the root
 * node.
 */
using System;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.Core.Data;
using Welririx.Core.Diagnostics;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement.Roadway;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>

	/// Summary description for ROWPPopupApplet.

	/// </summary>

	public class ROWPPopupApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region  Data variables

		/// <summary>
		/// Ids under which SetDefaultValues registers components in CompList; SelectROWPFromPopup
		/// reads bo_mkType back and ShowTaskGrid reads the other two.
		/// </summary>
		protected const string bo_mkType		= "ROWP";
		protected const string bo_mkTypeCol		= "ROWPCollection";
		protected const string bo_RwType		= "RoadwayType";
		/// <summary>
		/// Control id of the tree on ROWPPopup, used for reading the selection and as the target of
		/// every tree command; it must match the page's Tree1 field.
		/// </summary>
		private const string IDC_ROWP_TREE      = "Tree1";

		#endregion

		#region Constructor
		public ROWPPopupApplet() 
		{
		}
		#endregion Constructor


		#region Properties
		protected override string PageUrl
		{
			get
			{
				return PagePath + "/ROWPPopup.aspx";
			}
		}
		#endregion

		#region Initialization
		/// <summary>
		/// Calls the other overload, which stores 0 and opens the window, then overwrites "RWType"
		/// with key. InitialLoad unboxes this value with (int), so key must be a boxed int or an
		/// InvalidCastException follows.
		/// </summary>
		public Result InitView(bool canSelectRWTypeRoot, object key)
		{
			Result result = InitView(canSelectRWTypeRoot);
			this.SaveStateValue("RWType", key);
			return result;
		}

		/// <summary>
		/// A zero "RWType" tells InitialLoad to list all roadway types under a visible root. The
		/// window opens at 790 by 461.
		/// </summary>
		public Result InitView(bool canSelectRWTypeRoot)
		{
			this.SaveStateValue("RWType", 0);
			this.SaveStateValue("CanSelectRoot", canSelectRWTypeRoot);
			return OpenModalWindow(PageUrl, 790, 461);
		}

		/// <summary>
		/// Registers a roadway type, an entry and an entry collection only when the base setup
		/// succeeded. The type has AutoLoad off, so nothing is read from it here.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			//				On Default Values you must call the base class
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				IRoadwayType rwType = (IRoadwayType) NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
				rwType.AutoLoad = false;
				rwType.ProcessCollectionsRecursively = true;
				CompList.Add(rwType, bo_RwType);

				IRoadwayROWP rowp = (IRoadwayROWP) NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				CompList.Add(rowp, bo_mkType);  

				IRoadwayROWPCollection mkCol = (IRoadwayROWPCollection) NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
				CompList.Add(mkCol, bo_mkTypeCol);  
			}

			return result;
		}

		/// <summary>
		/// Builds the first tree level in one of two modes, chosen by the "RWType" state value.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			int id= (int) this.GetStateValue("RWType");


			ROWPPopup view = this.Page as ROWPPopup;
			Tree oTree = view.AppletTree;
			// Single-type mode hides the root and shows the type as one expanded node; its
			// top-level entries are added beneath it through page commands.
			if (id != 0)
			{
				IRoadwayType RwType = (IRoadwayType) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
				RwType.RoadwayTypeKey = id;
				RwType.LoadByKey();
			
				oTree.ShowRootNode = false;
				oTree.RootNode.IsInitiallyExpanded = true;
				oTree.RootNode.IsSortedByText = true;
				// For type key 7 the node id is "RoadwayType.7", which SelectROWPFromPopup later
				// parses.
				string sNodeId   = "RoadwayType." + id.ToString();
				string sNodeText = RwType.RoadwayType; 
				TreeNodeWeb child = new TreeNodeWeb(sNodeId, sNodeText);
				child.IconUrl = "none";
				child.IsInitiallyExpanded = true;
				oTree.RootNode.Children.Add(child);
			
				IRoadwayROWPCollection mkCol = (IRoadwayROWPCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
				mkCol.RoadwayType = id;
				mkCol.Load();
				foreach(IRoadwayROWP model in mkCol)
				{
					// Only entries whose parent key is 1 count as top level here; deeper entries
					// are loaded by LoadRWTypeNode when a node expands. With type 7 and entry key
					// 12 the child id is "RoadwayType.7.12".
					if(model.ROWPParent.ROWPKey == 1)
					{
						string sNode = "RoadwayType." + id.ToString()+"."+model.ROWPKey;
						string sNodeTxt =model.ROWP;

						// Entries with empty text get no node.
						if(model.ROWP.Length > 0) 
						{
							MenuCommandCollection rightClickMenu  = new MenuCommandCollection();
							CmdAddTreeContextMenuCommands mLocalContextCommand =
								new CmdAddTreeContextMenuCommands(IDC_ROWP_TREE,sNode, true, rightClickMenu);
						
							// The child is added through a page command, not directly to Children,
							// together with a context-menu command that carries an empty menu
							// collection.
							this.Page.AddCommand(new CmdAddTreeNode(IDC_ROWP_TREE, sNodeId, sNode, sNodeTxt, "none"));

							this.Page.AddCommand(mLocalContextCommand );
						}
					}
				}
			}
			else
			{
				// Window Root Selection
				oTree.RootNode.DisplayText = "Roadway Types";
				// All-types mode shows the root and adds one node per roadway type that has at
				// least one entry with non-empty text.
				oTree.ShowRootNode = true;
				oTree.RootNode.IsInitiallyExpanded = true;
				IRoadwayTypeCollection RoadwayTypeCollection = (IRoadwayTypeCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                // If the collection component cannot be created, the tree keeps only its root and
                // the result stays Success.
                if (RoadwayTypeCollection != null)
                {
                    int hasTypes = 0;

				    // The result of this load is what InitialLoad returns.
				    result = RoadwayTypeCollection.Load(true);
				    foreach(IRoadwayType Type in RoadwayTypeCollection)
				    {
					    string sNodeId   = "RoadwayType." + Type.RoadwayTypeKey;
					    string sNodeText = Type.RoadwayType;

					    IRoadwayROWPCollection mkCol = (IRoadwayROWPCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
					    mkCol.RoadwayType = Type.RoadwayTypeKey;
					    mkCol.Load();
					    // The loop stops at the first non-empty entry, so hasTypes is 0 or 1. It
					    // is reset after a node is added so that the next type starts from zero.
					    foreach(IRoadwayROWP model in mkCol)
					    {
						    if(model.ROWP.Length > 0) 
						    {
							    hasTypes++;
							    break;
						    }
					    }
				
					    if (hasTypes > 0)
					    {
						    TreeNodeWeb child = new TreeNodeWeb(sNodeId, sNodeText);
						    child.IconUrl = "none";
						    oTree.RootNode.Children.Add(child); 
                            hasTypes = 0;
					    }
				    }
                }
                else
                {
                    // Do not exit with an error, RoadwayType is an optional Component
                }
            }

			return result;
		}

		/// <summary>
		/// Clears the two values stored by InitView before the base cleanup runs.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			this.ClearStateValue("RWType");
			this.ClearStateValue("CanSelectRoot");
			base.CleanUpStateSettings ();
		}
		#endregion

		/// <summary>
		/// Click handler for tree nodes. Errors are shown in an error box and not rethrown;
		/// UpdateInfoPanel has an empty body.
		/// </summary>
		public void OnClickNodeRule() 
		{
			try
			{
				// Retrieve state from the selected tree
				TreeSelectionState newState = GetControlValue(IDC_ROWP_TREE) as TreeSelectionState;

				if (newState != null)
				{
					// Retrieve tree node Id 
					UpdateInfoPanel(newState.ActionNodeId);
				}
			}
			catch (Exception Original)
			{
				OpenErrorBox(Original);
			}
		}

	
		/// <summary>
		/// Parses the selected node id. "RoadwayType.7.12" gives stype "7.12" and closes the window
		/// with 12. "RoadwayType.7" gives stype "7": it closes with 1 if CanSelectRoot is set, and
		/// otherwise shows a message naming type 7. A root id shows a different message. Any other
		/// id does nothing and returns Success.
		/// </summary>
		public Welririx.Core.Result SelectROWPFromPopup(params object[] Val) 
		{
			Result result = Result.Success;
			// Retrieve state from the selected tree
			TreeSelectionState newState = GetControlValue(IDC_ROWP_TREE) as TreeSelectionState;
			if (newState != null)
			{
				if(newState.ActionNodeId.IndexOf("RoadwayType.") == 0)
				{
					// Check if we can select Root
					bool canSelectRoot = (bool) this.GetStateValue("CanSelectRoot");
					string stype = newState.ActionNodeId.Substring(newState.ActionNodeId.IndexOf(".")+1);
					if(stype.IndexOf(".") != -1)
					{
						// Selected a ROWP 
						int rowpKey = int.Parse(stype.Substring(stype.IndexOf(".")+1));
						
						IRoadwayROWP rowp = (IRoadwayROWP) CompList.GetByID(bo_mkType);
						rowp.ROWPKey = rowpKey;

						CloseModalView(rowpKey);
					}
					else if (canSelectRoot)
					{
						// Selected a Whole RoadwayType
						CloseModalView(1);
					}
					else
					{
						// Cannot select whole Type, please select activity
						string stype1 = newState.ActionNodeId.Substring(newState.ActionNodeId.IndexOf(".")+1);
						// The result of LoadByKey becomes the method's return value; the loaded
						// type name fills the localized "SelectRoadwayDefinition" message.
						IRoadwayType RwType = (IRoadwayType) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
						RwType.RoadwayTypeKey = Converter.CastToInt(stype1);
						result = RwType.LoadByKey();

						IRoadway modelcomp = (IRoadway) this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						string message = "";
						Welririx.Core.ServerApplication.Strings.LoadLocalString(ref message,modelcomp, "SelectRoadwayDefinition", RwType.RoadwayType);
						this.OpenMessageBox(message);
					}
				}
				else if(newState.ActionNodeId.IndexOf("Root") == 0)
				{
					// Cannot select all RoadwayTypes 
					Welririx.AssetManagement.Roadway.IRoadway modelcomp = (IRoadway) this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string message = "";
					// Tells the user to expand the root and pick a roadway definition, because the
					// root cannot be returned as a selection.
					Welririx.Core.ServerApplication.Strings.LoadLocalString(ref message,modelcomp, "ExpandRootNodeSelectRoadwayDefinition");
					this.OpenMessageBox(message);
				}
			}
			return result;
		}


		/// <summary>
		/// Empty body, so node clicks change nothing on the page.
		/// </summary>
		private void UpdateInfoPanel(string sNodeId)
		{
		}

		/// <summary>
		/// Loads the entries of the type registered under bo_RwType, puts them under bo_mkTypeCol
		/// in CompList, and swaps ROWPGrid.ascx into UserControlContainer1.
		/// </summary>
		private void ShowTaskGrid()
		{
			Result result = Result.NoDataFound;
			IRoadwayROWPCollection mkCol = (IRoadwayROWPCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
			IRoadwayType RwType = (IRoadwayType) this.CompList.GetByID(bo_RwType);
			mkCol.RoadwayType = RwType.RoadwayTypeKey;
			mkCol.Load();
			
			IRoadwayROWPCollection mkCol1 = (IRoadwayROWPCollection) this.CompList.GetByID(bo_mkTypeCol);
			// Removes any collection already under that id, so only the new one is registered.
			if(mkCol1 != null)
				this.CompList.Remove(mkCol1, bo_mkTypeCol);
			this.CompList.Add(mkCol, bo_mkTypeCol);

			this.SwapView("UserControlContainer1", PagePath + "/ROWPGrid.ascx"); 
		}

		// Sent from parent applet for loading of child notes
		public void LoadChildrenRule() 
		{
			Result result = Result.Success;
		
			try
			{
				// Retrieve state from the selected tree
				TreeSelectionState newState = GetControlValue(IDC_ROWP_TREE) as TreeSelectionState;

				if (newState != null)
				{
					// A failed result goes to an error box, and exceptions are caught below, so
					// nothing propagates to the caller.
					result = LoadChildNodes(newState.ActionNodeId);

					if (result.HasFailed)
						OpenErrorBox(result);
				}
			}
			catch (Exception Original)
			{
				OpenErrorBox(Original);
			}
		}

		/// <summary>
		/// Sends a reset command for the expanded node, then adds page commands for its children.
		/// For a root id it lists the types that have entries, filtered by the stored "RWType" key;
		/// for a type or entry id it passes the id without the "RoadwayType." prefix to
		/// LoadRWTypeNode.
		/// </summary>
		private Result LoadChildNodes(string sNodeId)
		{
			Result result = Result.NoDataFound;
		
			try
			{
				this.Page.AddCommand( new CmdResetNode(IDC_ROWP_TREE, sNodeId));

				if(sNodeId.IndexOf("Root") == 0)
				{
					string sNodeIdac;
					string sNodeTexac;

					int id= (int) this.GetStateValue("RWType");
					
					IRoadwayTypeCollection RoadwayTypeCollection = (IRoadwayTypeCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                    if (RoadwayTypeCollection != null)
                    {
                        int hasTypes = 0;
						RoadwayTypeCollection.RoadwayTypeKey = id;
						result = RoadwayTypeCollection.Load(true);
						// Types are added only when the load succeeded; that result is returned.
						if(result.IsSuccess)
						{
							foreach(IRoadwayType Type in RoadwayTypeCollection)
							{
								sNodeIdac   = "RoadwayType." + Type.RoadwayTypeKey;
								sNodeTexac = Type.RoadwayType;

								IRoadwayROWPCollection mkCol = (IRoadwayROWPCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
								mkCol.RoadwayType = Type.RoadwayTypeKey;
								mkCol.Load();
								foreach(IRoadwayROWP model in mkCol)
								{
									if(model.ROWP.Length > 0) 
									{
										hasTypes++;
										break;
									}
								}
				
								if (hasTypes > 0)
								{
									MenuCommandCollection rightClickMenu  = new MenuCommandCollection();
									CmdAddTreeContextMenuCommands mLocalContextCommand =
										new CmdAddTreeContextMenuCommands(IDC_ROWP_TREE, sNodeIdac, true, rightClickMenu);
									this.Page.AddCommand(new CmdAddTreeNode(IDC_ROWP_TREE, sNodeId, sNodeIdac, sNodeTexac, "none"));
									this.Page.AddCommand(mLocalContextCommand );
									hasTypes = 0;
								}
							}
						}
                    }
                    else
                    {
                        // Do not exit with an error, RoadwayType is an optional Component
                    }
                }
				else if(sNodeId.IndexOf("RoadwayType.") == 0)
				{
					// Load Sub Roadway Types
					// Remove 'RoadwayType.'
					LoadRWTypeNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".")+1));
				}
			}
			catch(Exception exception)
			{
				this.OpenErrorBox(exception);
			}
			return result;
		}

		/// <summary>
		/// RdTypeKey "7" loads the top-level entries of type 7. "7.12" loads type 7 with parent 12
		/// and keeps every entry returned. Child ids are always built from the type key and the
		/// entry key, so an entry 15 under "RoadwayType.7.12" becomes "RoadwayType.7.15". Expanding
		/// that node then loads parent 15.
		/// </summary>
		private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
		{
			Result result = Result.NoDataFound;
			if(sNodeId.IndexOf("RoadwayType.") == 0)
			{
				this.Page.AddCommand( new CmdResetNode(IDC_ROWP_TREE, sNodeId));

				bool topLevel = true;
				string sNodeIdac;
				string sNodeTexac;

				IRoadwayROWPCollection ROWPCollection = (IRoadwayROWPCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
				if(RdTypeKey.IndexOf( "." )==-1)
				{
					ROWPCollection.RoadwayType = int.Parse(RdTypeKey);
				}
				else
				{
					topLevel = false;
					ROWPCollection.RoadwayType = int.Parse(RdTypeKey.Substring(0,RdTypeKey.IndexOf(".")));
					ROWPCollection.ROWPParent = int.Parse(RdTypeKey.Substring(RdTypeKey.IndexOf(".")+1));;
				}
				ROWPCollection.Load();
				foreach(IRoadwayROWP model in ROWPCollection)
				{
					// In top-level mode only entries with parent key 1 pass; in nested mode every
					// loaded entry is kept.
					if((topLevel && model.ROWPParent.ROWPKey == 1) || !topLevel)
					{
						sNodeIdac   = "RoadwayType." + ROWPCollection.RoadwayType+"."+model.ROWPKey;
						sNodeTexac =model.ROWP;

						// Entries with empty text are skipped here as well.
						if(model.ROWP.Length > 0) 
						{
							MenuCommandCollection rightClickMenu  = new MenuCommandCollection();
							CmdAddTreeContextMenuCommands mLocalContextCommand =
								new CmdAddTreeContextMenuCommands(IDC_ROWP_TREE, sNodeIdac, true, rightClickMenu);
							this.Page.AddCommand(new CmdAddTreeNode(IDC_ROWP_TREE, sNodeId, sNodeIdac, sNodeTexac, "none"));

							this.Page.AddCommand(mLocalContextCommand );
						}
					}
				}
		
			}
		}
	}
}
