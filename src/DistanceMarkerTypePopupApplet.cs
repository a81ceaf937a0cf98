/*
 * Drives a popup where the user picks a distance marker type from a tree of roadway types and
 * their marker types, closing with the chosen type's key. SetDefaultValues registers business
 * objects in CompList, InitialLoad adds the root menu, LoadChildrenRule expands nodes by ID
 * prefix, and SelectDistanceMarkerTypeFromPopup closes the view. Marker type nodes are the leaves
 * here. Clicking a roadway type node also loads its marker types into CompList and swaps the grid
 * control into the page's container.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Utility;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class DistanceMarkerTypePopupApplet: ChildVisualApplet
	{
		//
		// The following constants are used to identify the BusinessObjects used 
		// for the Applet.
		// 
		#region BusinessObject Constants

		protected const string bo_mkType		= "DistanceMarkerType";
		/// <summary>
		/// ShowTaskGrid replaces the collection under this ID each time a roadway type node is
		/// clicked.
		/// </summary>
		protected const string bo_mkTypeCol	    = "DistanceMarkerTypeCollection";
		/// <summary>
		/// Also the node ID prefix; without a dot it matches every ID starting with "RoadwayType".
		/// </summary>
		protected const string bo_RwType		= "RoadwayType";
		#endregion
			
		#region Control Member Constants
		private const string IDC_DistanceMarkerType_TREE = "Tree1";
		#endregion

		#region Custom Menu command title variables
		/// <summary>
		/// Default caption until SetLabelValues loads the localized text in InitialLoad.
		/// </summary>
		private string IDS_CREATE_ACTIVITY = "Create Activity";
		#endregion


		public DistanceMarkerTypePopupApplet()
		{
		}

		protected override string PageUrl
		{
			get
			{
				// The page class of this name declares the Tree1 and UserControlContainer1
				// controls that the tree ID and SwapView refer to.
				return PagePath + "/DistMarkTypePopup.aspx";
			}
		}

		/// <summary>
		/// The key is not read; both overloads open the same 790 by 461 window.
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
		/// Handlers fetch these objects by the same bo_ IDs, and they are registered only when the
		/// base defaults succeed.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				IRoadwayType rdTypeBO = (IRoadwayType)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
				rdTypeBO.AutoLoad = false;
				rdTypeBO.ProcessCollectionsRecursively = true;
				CompList.Add(rdTypeBO, bo_RwType);
                
				IDistanceMarkerType mkTypeBO = (IDistanceMarkerType)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
				CompList.Add(mkTypeBO, bo_mkType);

				IDistanceMarkerTypeCollection mkTypeCol = (IDistanceMarkerTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
				CompList.Add(mkTypeCol, bo_mkTypeCol);

			}
			return result;
		}

		protected override Result InitialLoad( )
		{
			Result result = Welririx.Core.Result.Success;
            
			// The caption must be loaded before the MenuCommand below copies it; the base result
			// is returned even if setup continues after a failure.
			result = base.InitialLoad();

			//Set localized text for the menu captions
			SetLabelValues();

			//support for default menu items
			Tree MkTree = (Tree)FindControl(IDC_DistanceMarkerType_TREE);
			MkTree.RootNode.ContextMenu.Add(new MenuCommand(IDS_CREATE_ACTIVITY, "CreateActivityRule"));            
			return result;
		}

		private void SetLabelValues()
		{
        //  load the LDF keys into our class vars
			IDS_CREATE_ACTIVITY =  ServerApplication.Strings.LoadLocalString("CreateActivity_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", this.CurrentUser) );
		}

		/// <summary>
		/// Sends the clicked node ID to UpdateInfoPanel; any exception is shown in an error box.
		/// </summary>
		public void OnClickNodeRule()
		{
			try
			{
				//Get the selected tree node          
 				TreeSelectionState info = GetControlValue(IDC_DistanceMarkerType_TREE) as TreeSelectionState;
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
		/// A DistanceMarkerType node closes the view with its key; root and roadway type nodes show
		/// a localized hint and keep the popup open.
		/// </summary>
		public Result SelectDistanceMarkerTypeFromPopup(params object[] Val)
		{
			Result result = Welririx.Core.Result.Success;			
            
			TreeSelectionState info = GetControlValue(IDC_DistanceMarkerType_TREE) as TreeSelectionState;
			if( info != null)
			{
				// bo_mkType has no dot, so "DistanceMarkerType.7" matches and parses to 7, which
				// is set on the registered marker type before CloseView(7). Nothing here catches
				// exceptions, so a non-numeric key makes int.Parse throw out of this method.
				if ( info.ActionNodeId.IndexOf(bo_mkType) == 0 ) 
				{
					int PrimaryKey = int.Parse( info.ActionNodeId.Substring(info.ActionNodeId.IndexOf(".")+1) );
					IDistanceMarkerType dmType = (IDistanceMarkerType)this.CompList.GetByID(bo_mkType);
					dmType.DistMarkTypeKey = PrimaryKey;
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
					// The raw key text, such as "3", becomes the replacement variable of the
					// DistMarkDefinition message.
					string rwKey = info.ActionNodeId.Substring(info.ActionNodeId.IndexOf(".") + 1); 
					IRoadway rwBO = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string msg = "";
					string[] replacementVariables = {rwKey};
					ServerApplication.Strings.LoadLocalString(ref msg, rwBO, "DistMarkDefinition",replacementVariables);
					OpenMessageBox(msg);
				}
			}
			return result;
		}

		/// <summary>
		/// For a roadway type node, leaves a RoadwayType with the clicked key under bo_RwType,
		/// reusing the current one when keys match and otherwise loading a replacement by ID, then
		/// refreshes the grid. Parse and load exceptions go to an error box.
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
					// applies only if it is absent.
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

		/// <summary>
		/// Reads the RoadwayType that UpdateInfoPanel has just placed under bo_RwType, loads that
		/// type's marker types, stores them under bo_mkTypeCol, then shows DistMarkGrid.ascx in
		/// UserControlContainer1.
		/// </summary>
		private void ShowTaskGrid()
		{
			Result result = Result.NoDataFound;			
			IDistanceMarkerTypeCollection mkTypeCol = (IDistanceMarkerTypeCollection) this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
			IRoadwayType rwType = (IRoadwayType) CompList.GetByID(bo_RwType);
			mkTypeCol.RoadwayType = rwType.RoadwayTypeKey;
			mkTypeCol.Load();

			IDistanceMarkerTypeCollection current = (IDistanceMarkerTypeCollection)CompList.GetByID(bo_mkTypeCol);
			// Removing first keeps the previous roadway type's collection from staying under the
			// ID.
			if(current != null)
			{
				CompList.Remove(current, bo_mkTypeCol);
			}
			CompList.Add(mkTypeCol, bo_mkTypeCol);

			this.SwapView("UserControlContainer1", PagePath + "/DistMarkGrid.ascx");	
		}



		/// <summary>
		/// Hands the selected node ID to LoadChildNodes and reports a failed result or an exception
		/// in an error box.
		/// </summary>
		public void LoadChildrenRule()
		{
			Result result = Welririx.Core.Result.Success;

			try
			{ 
				//Get the selected tree node          
 				TreeSelectionState info = GetControlValue(IDC_DistanceMarkerType_TREE) as TreeSelectionState;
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
		/// Adds the child nodes of the given tree node: roadway types under the root
		/// and distance marker types under a roadway type.
		/// </summary>
		/// <param name="sNodeId"></param>
		/// <returns></returns>
		private Result LoadChildNodes(string sNodeId)
		{
			// Only the root branch overwrites this; a roadway type expansion returns NoDataFound.
			Result result = Result.NoDataFound;			

			try
			{
				Page.AddCommand(new CmdResetNode(IDC_DistanceMarkerType_TREE, sNodeId));
                
				if (sNodeId.IndexOf("Root") == 0 ) 
				{
					string nodeId;
					string nodeLabel;
					IRoadwayTypeCollection rwTypeCol = (IRoadwayTypeCollection) this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
					if(rwTypeCol != null)
					{
						int workCount = 0;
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
			
								// For example, codes "" and "MP" make workCount 1 and the roadway
								// type node is added, while only "" leaves it at 0 and the node is
								// skipped.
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
									CmdAddTreeContextMenuCommands mi = new CmdAddTreeContextMenuCommands(IDC_DistanceMarkerType_TREE, nodeId, true, rightClickMenu);
									Page.AddCommand(new CmdAddTreeNode(IDC_DistanceMarkerType_TREE, sNodeId, nodeId, nodeLabel, "none"));
									Page.AddCommand(mi);
									// Reset so each roadway type is judged on its own marker
									// types.
									workCount = 0;
								}
							}
						}
					}
				}
				else if ( sNodeId.IndexOf("RoadwayType.") == 0 ) 
				{
					LoadRWTypeNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1) ); 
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
		/// of the roadway type, skipping empty codes, and queues CmdNoMoreTreeNodes for each;
		/// LoadChildNodes has no branch for these IDs, so they are the last level. A non-numeric
		/// key throws from int.Parse, which LoadChildNodes catches.
		/// </summary>
		private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
		{
			Result result = Result.NoDataFound;			
			if ( sNodeId.IndexOf("RoadwayType.") == 0 )  
			{
				Page.AddCommand(new CmdResetNode(IDC_DistanceMarkerType_TREE, sNodeId));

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
						CmdAddTreeContextMenuCommands mi = new CmdAddTreeContextMenuCommands(IDC_DistanceMarkerType_TREE, nodeId, true, rightClickMenu);
						Page.AddCommand(new CmdAddTreeNode(IDC_DistanceMarkerType_TREE, sNodeId, nodeId, nodeLabel, "none"));
						Page.AddCommand(new CmdNoMoreTreeNodes(IDC_DistanceMarkerType_TREE, nodeId));
						Page.AddCommand(mi);
					}
				}
			} 
		}
	}
}
