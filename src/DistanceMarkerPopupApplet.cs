/*
 * Drives a popup where the user picks a distance marker from a tree of roadway types, distance
 * marker types and distance markers that is expanded one level at a time, then closes with the
 * chosen key. SetDefaultValues registers business objects in CompList under the bo_ IDs, and
 * InitialLoad adds the root context menu. Each expand request reaches LoadChildrenRule, which
 * reads the tree selection and dispatches on the node ID prefix to queue add-node commands through
 * Page.AddCommand. Node IDs carry the record key after the first dot, as in "RoadwayType.3", and
 * every handler parses it back from there.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class DistanceMarkerPopupApplet: ChildVisualApplet
	{
		//
		// The following constants are used to identify the BusinessObjects used 
		// for the Applet.
		// 
		#region BusinessObject Constants

		protected const string bo_mkType		= "DistanceMarker";
		protected const string bo_mkTypeCol	    = "DistanceMarkerCollection";
		/// <summary>
		/// Also used as the node ID prefix in SelectDistanceMarkerFromPopup and UpdateInfoPanel;
		/// having no trailing dot, it matches any ID that begins with "RoadwayType".
		/// </summary>
		protected const string bo_RwType		= "RoadwayType";
		#endregion
			
		#region Control Member Constants
		/// <summary>
		/// Every rule reads the selection and queues node commands through this control ID.
		/// </summary>
		private const string IDC_DistanceMarker_TREE = "Tree1";
		#endregion

		#region Custom Menu command title variables
		/// <summary>
		/// Holds the default caption until SetLabelValues replaces it with localized text during
		/// InitialLoad.
		/// </summary>
		private string IDS_CREATE_ACTIVITY = "Create Activity";
		#endregion


		public DistanceMarkerPopupApplet()
		{
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/DistMarkPopup.aspx";
			}
		}

		/// <summary>
		/// The key argument is not read; both overloads open the same 790 by 461 window.
		/// </summary>
		public override Result InitView( object key )
		{
			return OpenWindow(PageUrl, 790, 461);
		}
		public override Result InitView()
		{
			return OpenWindow(PageUrl, 790, 461);
		}

		/// <summary>
		/// The objects are registered only when the base defaults succeed, and later handlers fetch
		/// them with CompList.GetByID using the same bo_ IDs, so the IDs here and there must match.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				IRoadwayType rdTypeBO = (IRoadwayType)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
				// No key is set on this entry; UpdateInfoPanel replaces it with a loaded one when
				// a roadway type node with a different key is clicked.
				rdTypeBO.AutoLoad = false;
				rdTypeBO.ProcessCollectionsRecursively = true;
				CompList.Add(rdTypeBO, bo_RwType);
                
				IDistanceMarker markerBO = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
				CompList.Add(markerBO, bo_mkType);

				IDistanceMarkerCollection markerCol = (IDistanceMarkerCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
				CompList.Add(markerCol, bo_mkTypeCol);

			}
			return result;
		}

		protected override Result InitialLoad( )
		{
			Result result = Welririx.Core.Result.Success;
            
			// The base result is what gets returned, but the caption and menu setup below still
			// run when it failed.
			result = base.InitialLoad();

			//Set localized text for the menu captions
			SetLabelValues();

			//support for default menu items
			Tree MkTree = (Tree)FindControl(IDC_DistanceMarker_TREE);
			// SetLabelValues has to run first because the caption is copied into the MenuCommand
			// here; the second argument is the name of the rule method.
			MkTree.RootNode.ContextMenu.Add(new MenuCommand(IDS_CREATE_ACTIVITY, "CreateActivityRule"));            
			return result;
		}

		/// <summary>
		/// A Roadway component created for the current user is passed as the source of the
		/// localized string.
		/// </summary>
		private void SetLabelValues()
		{
        //  load the LDF keys into our class vars
			IDS_CREATE_ACTIVITY =  ServerApplication.Strings.LoadLocalString("CreateActivity_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser) );
		}

		/// <summary>
		/// Passes the clicked node ID to UpdateInfoPanel and shows any exception in an error box
		/// instead of letting it escape.
		/// </summary>
		public void OnClickNodeRule()
		{
			try
			{
				//Get the selected tree node          
				TreeSelectionState info = GetControlValue(IDC_DistanceMarker_TREE) as TreeSelectionState;
				if( info != null)
				{
					UpdateInfoPanel(info.ActionNodeId);
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}
        
		public void CreateActivityRule()
		{
            
		}

		/// <summary>
		/// A DistanceMarker node closes the view with its key, while root, roadway type and
		/// distance marker type nodes only show a localized hint and leave the popup open.
		/// Exceptions are not caught here, so a key that is not an integer makes int.Parse throw
		/// out of this method.
		/// </summary>
		public Result SelectDistanceMarkerFromPopup(params object[] Val)
		{
			Result result = Welririx.Core.Result.Success;			
            
			TreeSelectionState info = GetControlValue(IDC_DistanceMarker_TREE) as TreeSelectionState;
			if( info != null)
			{
				// "DistanceMarkerType.5" fails this test because its fifteenth character is T, not
				// the dot, so the type branch below still handles it.
				if ( info.ActionNodeId.IndexOf( "DistanceMarker.") == 0 ) 
				{
					// Takes the text after the first dot: "DistanceMarker.42" gives 42, which is
					// stored on the registered marker and passed to CloseView.
					int PrimaryKey = int.Parse( info.ActionNodeId.Substring(info.ActionNodeId.IndexOf(".")+1) );
					IDistanceMarker dmType = (IDistanceMarker)this.CompList.GetByID(bo_mkType);
					dmType.DistanceMarkerKey = PrimaryKey;
					CloseView(PrimaryKey); 
				} 
				else if ( info.ActionNodeId.IndexOf( "Root") == 0 ) 
				{
					IRoadway rwBO = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string msg = "";
					ServerApplication.Strings.LoadLocalString(ref msg, rwBO, "SelectDistanceMarkerDefinition");
					OpenMessageBox(msg);
				}							   
				else if ( info.ActionNodeId.IndexOf(bo_RwType) == 0 )
				{
					// The raw key text, such as "3" from "RoadwayType.3", is substituted into the
					// DistMarkDefinition message.
					string rwKey = info.ActionNodeId.Substring(info.ActionNodeId.IndexOf(".") + 1); 
					IRoadway rwBO = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string msg = "";
					string[] replacementVariables = {rwKey};
					ServerApplication.Strings.LoadLocalString(ref msg, rwBO, "DistMarkDefinition",replacementVariables);
					OpenMessageBox(msg);
				}
				else if ( info.ActionNodeId.IndexOf("DistanceMarkerType") == 0 ) 
				{
					string dmtypeKey = info.ActionNodeId.Substring(info.ActionNodeId.IndexOf(".") + 1); 
					IRoadway rwBO = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string msg = "";
					ServerApplication.Strings.LoadLocalString(ref msg, rwBO, "DistMarkTypeDefinition");
					OpenMessageBox(msg);
				}

			}
			return result;
		}

		/// <summary>
		/// For a roadway type node, leaves a loaded RoadwayType with the clicked key under
		/// bo_RwType: the current entry is reused when its key matches, otherwise it is removed and
		/// replaced by one loaded by ID. Other node IDs are ignored, and parse or load exceptions
		/// go to an error box.
		/// </summary>
		private void UpdateInfoPanel( string sNodeId)
		{
			Result result = Result.NoDataFound;

			try
			{ 
				if ( sNodeId.IndexOf(bo_RwType) == 0 ) 
				{
					int rwKey = int.Parse(sNodeId.Substring(sNodeId.IndexOf(".")+1) );
					IRoadwayType rwBO = null;
					IRoadwayType current = (IRoadwayType)this.CompList.GetByID(bo_RwType);
					// SetDefaultValues already registers an entry under this ID, so this branch
					// applies only when that entry is absent.
					if(current == null)
					{
						rwBO = (IRoadwayType)NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
						rwBO.RoadwayTypeKey = rwKey;
						rwBO.LoadByID();
						CompList.Add(rwBO, bo_RwType);
					}
					else
					{
						if( current.RoadwayTypeKey != rwKey)
						{
							// The old entry is removed before the new one is added under the same
							// ID.
							CompList.Remove(current, bo_RwType);
							rwBO = (IRoadwayType)NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
							rwBO.RoadwayTypeKey = rwKey;
							rwBO.LoadByID();			   
							CompList.Add(rwBO, bo_RwType);
						}
						else
						{
							rwBO = current;
						}
					}

					ShowTaskGrid();						   
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}			
		}

		private void ShowTaskGrid()
		{
		}


		/// <summary>
		/// Hands the selected node ID to LoadChildNodes and shows either a failed result or an
		/// exception in an error box.
		/// </summary>
		public void LoadChildrenRule()
		{
			Result result = Welririx.Core.Result.Success;

			try
			{ 
				//Get the selected tree node          
				TreeSelectionState info = GetControlValue(IDC_DistanceMarker_TREE) as TreeSelectionState;
				if( info != null)
				{
					result = LoadChildNodes(info.ActionNodeId);
					if(result.HasFailed)
					{
						OpenErrorBox(result);
					}
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
		}
        
		/// <summary>
		/// Adds the child nodes of the given tree node: roadway types under the root,
		/// distance marker types under a roadway type and distance markers under a
		/// distance marker type.
		/// </summary>
		/// <param name="sNodeId"></param>
		/// <returns></returns>
		private Result LoadChildNodes(string sNodeId)
		{
			// Only the root branch overwrites this, so for the other prefixes the method returns
			// NoDataFound.
			Result result = Result.NoDataFound;			

			try
			{
				// Queued before any child node, so the reset is applied ahead of the additions
				// below.
				Page.AddCommand(new CmdResetNode(IDC_DistanceMarker_TREE, sNodeId));
                
				if (sNodeId.IndexOf("Root") == 0 ) 
				{
					string nodeId;
					string nodeLabel;
					IRoadwayTypeCollection rwTypeCol = (IRoadwayTypeCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
					if(rwTypeCol != null)
					{
						int workCount = 0;
						// The collection is loaded with RoadwayTypeKey set to 0, and nodes are
						// added only after a successful load.
						rwTypeCol.RoadwayTypeKey = 0; 
						result = rwTypeCol.Load(true);
						if(result.IsSuccess)
						{
							foreach ( IRoadwayType rwType in rwTypeCol)  
							{	
								nodeId = "RoadwayType." + rwType.RoadwayTypeKey;
								nodeLabel = rwType.RoadwayType;
			
								IDistanceMarkerTypeCollection mkTypeCol;
								mkTypeCol = (IDistanceMarkerTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
								mkTypeCol.RoadwayType = rwType.RoadwayTypeKey;
								mkTypeCol.Load();
			
								// A roadway type is shown only if one of its marker types has a
								// non-empty Code: with codes "" and "MP", workCount becomes 1 and
								// the node is added; with only "", it stays 0 and the roadway type
								// is skipped.
								foreach(IDistanceMarkerType mkType in mkTypeCol)
								{
									if (mkType.Code.Length > 0) 
									{
										workCount++;
										break;
									}
								}
			
								if (workCount > 0)
								{
									MenuCommandCollection rightClickMenu = new MenuCommandCollection();
									CmdAddTreeContextMenuCommands mi = new CmdAddTreeContextMenuCommands(IDC_DistanceMarker_TREE, nodeId, true, rightClickMenu);
									Page.AddCommand(new CmdAddTreeNode(IDC_DistanceMarker_TREE, sNodeId, nodeId, nodeLabel, "none"));
									Page.AddCommand(mi);
									// Reset so the next roadway type is judged on its own marker
									// types alone.
									workCount = 0;
								}
							}
						}
					}
				}
				else if ( sNodeId.IndexOf("RoadwayType.") == 0 ) 
				{
					// The key text after the first dot, such as "3", is parsed inside
					// LoadRWTypeNode.
					LoadRWTypeNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1) ); 
				}
				else if(sNodeId.IndexOf("DistanceMarkerType.") == 0)
				{
					LoadDMTypeNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1));
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
            
			return result;
		}

		/// <summary>
		/// Adds a DistanceMarkerType.&lt;key&gt; child labelled with its Code for each marker type
		/// of the roadway type, skipping empty codes. No CmdNoMoreTreeNodes is queued for these,
		/// and LoadChildNodes expands them through LoadDMTypeNode. A non-numeric key throws from
		/// int.Parse, which LoadChildNodes catches.
		/// </summary>
		private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
		{
			Result result = Result.NoDataFound;			
			if ( sNodeId.IndexOf("RoadwayType.") == 0 )  
			{
				Page.AddCommand(new CmdResetNode(IDC_DistanceMarker_TREE, sNodeId));

				string nodeId;
				string nodeLabel;
				IDistanceMarkerTypeCollection mkTypeCol = (IDistanceMarkerTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
				mkTypeCol.RoadwayType = int.Parse(RdTypeKey);
				mkTypeCol.Load();

				foreach(IDistanceMarkerType mkType in mkTypeCol)
				{
					nodeId = "DistanceMarkerType." + mkType.DistMarkTypeKey;
					nodeLabel = mkType.Code;
					if (mkType.Code.Length > 0) 
					{
						MenuCommandCollection rightClickMenu = new MenuCommandCollection();
						CmdAddTreeContextMenuCommands mi = new CmdAddTreeContextMenuCommands(IDC_DistanceMarker_TREE, nodeId, true, rightClickMenu);
						Page.AddCommand(new CmdAddTreeNode(IDC_DistanceMarker_TREE, sNodeId, nodeId, nodeLabel, "none"));
						Page.AddCommand(mi);
					}
				}
			} 
		}

		/// <summary>
		/// Adds a DistanceMarker.&lt;key&gt; child labelled with its Name for each marker of the
		/// type, skipping empty names, and queues CmdNoMoreTreeNodes for each; LoadChildNodes has
		/// no branch for DistanceMarker IDs, so markers are the last level.
		/// </summary>
		private void LoadDMTypeNode(string sNodeId, string DMTypeKey)
		{
			Result result = Result.NoDataFound;			
			if ( sNodeId.IndexOf("DistanceMarkerType.") == 0 )  
			{
				Page.AddCommand(new CmdResetNode(IDC_DistanceMarker_TREE, sNodeId));

				string nodeId;
				string nodeLabel;
				IDistanceMarkerCollection markerCol = (IDistanceMarkerCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
				markerCol.DistMarkTypeKey = int.Parse(DMTypeKey);
				markerCol.Load();

				foreach(IDistanceMarker marker in markerCol)
				{
					nodeId = "DistanceMarker." + marker.DistanceMarkerKey;
					nodeLabel = marker.Name;
					if (marker.Name.Length > 0) 
					{
						MenuCommandCollection rightClickMenu = new MenuCommandCollection();
						CmdAddTreeContextMenuCommands mi = new CmdAddTreeContextMenuCommands(IDC_DistanceMarker_TREE, nodeId, true, rightClickMenu);
						Page.AddCommand(new CmdAddTreeNode(IDC_DistanceMarker_TREE, sNodeId, nodeId, nodeLabel, "none"));
						Page.AddCommand(new CmdNoMoreTreeNodes(IDC_DistanceMarker_TREE, nodeId));
						Page.AddCommand(mi);
					}
				}
			} 
		}

	}
}
