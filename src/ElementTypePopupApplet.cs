/*
 * Shows a modal popup with a tree of roadway types and their element types, and hands the chosen
 * element type key back to the opener. Tree node ids follow the pattern "Root",
 * "RoadwayType.<key>" and "ElementType.<key>"; every handler finds the node kind by checking the
 * id prefix and parses the key from the text after the first dot. LoadChildrenRule fills a node on
 * demand through LoadChildNodes and LoadRWTypeNode, which queue tree commands on the page.
 * OnClickNodeRule runs UpdateInfoPanel and then ShowTaskGrid to show the element grid for a
 * clicked roadway type. SelectElementTypeFromPopup closes the view with the key. All of these
 * share the components that SetDefaultValues registers in CompList under the three ID constants.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Business.Data;
using Welririx.Core.Business.Rules;
using Welririx.Core.Business.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	public class ElementTypePopupApplet : ChildVisualApplet
	{
        #region component and collection variables
		/// <summary>
		/// CompList IDs. UpdateInfoPanel, ShowTaskGrid and SelectElementTypeFromPopup look
		/// components up by these exact strings, and the first and third also serve as tree node id
		/// prefixes.
		/// </summary>
		protected const string bo_ElType		= "ElementType";
		protected const string bo_ElTypeCol		= "ElementTypeCollection";
		protected const string bo_RwType		= "RoadwayType";
		#endregion

		#region constants
		/// <summary>
		/// Must match the id of the tree control declared on ElementTypePopup.aspx, because
		/// FindControl and GetControlValue look it up by this string.
		/// </summary>
		private const string IDC_ELEMENTTYPE_TREE	= "Tree1";
		#endregion

		#region strings
		/// <summary>
		/// Default menu text; SetLabelValues overwrites it with the localized string during
		/// InitialLoad.
		/// </summary>
		private string IDS_CREATE_ACTIVITY          = "Create Activity";
		#endregion
        #region Page initialization
		public ElementTypePopupApplet()
		{
		}

        /// <summary>
        /// Resolves to PagePath + "/ElementTypePopup.aspx", which both InitView overloads open.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return base.PagePath + "/ElementTypePopup.aspx";
            }
        }

        /// <summary>
        /// The key argument is not used, so both overloads open the same 790 by 461 window with the
        /// title "Element Type".
        /// </summary>
        public override Result InitView(object key)
        {
            //InitView must be called for all applets when opening a child view
            return this.OpenModalWindow(this.PageUrl, 790, 461, "Element Type");
        }
        public override Result InitView()
        {
            //InitView must be called for all applets when opening a child view
            return this.OpenModalWindow(this.PageUrl, 790, 461, "Element Type");
        }
        /// <summary>
        /// Sets default values for this applet
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            // The components are registered only when the base defaults succeed; on failure the
            // failed result is returned and CompList stays without these IDs.
            Result res = base.SetDefaultValues();
            if (res.IsSuccess)
            {
                //Roadway type component and collection
                IRoadwayType rdType = (IRoadwayType)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
                rdType.AutoLoad = false;
                rdType.ProcessCollectionsRecursively = true;
                base.CompList.Add(rdType, bo_RwType);

                // Element Type component and collection
                IElementType elType = (IElementType)this.NewComponent("Welririx.AssetManagement.Roadway.ElementType");
                // SelectElementTypeFromPopup writes the chosen key into this registered instance
                // before closing.
                base.CompList.Add(elType, bo_ElType);

                IElementTypeCollection elTypes = (IElementTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
                base.CompList.Add(elTypes, bo_ElTypeCol);
            }
            return res;
        }

        /// <summary>
        /// The result of base.InitialLoad is returned, yet the labels and the tree menu are set up
        /// whether or not it succeeded.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result rc = Result.Success;

            rc = base.InitialLoad();

            // Set label values
            SetLabelValues();
 			
			// SetLabelValues has to run first, because the MenuCommand takes the current text of
			// IDS_CREATE_ACTIVITY when it is built; if the order were swapped, the root menu would
			// show the unlocalized default.
			Tree elTypeTree = (Tree)FindControl(IDC_ELEMENTTYPE_TREE);
            elTypeTree.RootNode.ContextMenu.Add(new MenuCommand(IDS_CREATE_ACTIVITY, "CreateActivityRule"));

            return rc;
        }

        private void SetLabelValues()
        {
            IDS_CREATE_ACTIVITY = ServerApplication.Strings.LoadLocalString("CreateActivity_MenuTitle", ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", base.CurrentUser));
        }

        /// <summary>
        /// Only RoadwayType nodes cause any change, because UpdateInfoPanel ignores every other
        /// prefix; exceptions are shown in an error box rather than thrown.
        /// </summary>
        public void OnClickNodeRule()
        {
            try
            {
                TreeSelectionState ts = GetControlValue(IDC_ELEMENTTYPE_TREE) as TreeSelectionState;
                if (ts != null)
                {
                    UpdateInfoPanel(ts.ActionNodeId);
                }
            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }
        }
        
        public void CreateActivityRule()
        {
        }

        /// <summary>
        /// Always returns Success. Only an ElementType node closes the popup; choosing Root or a
        /// RoadwayType node shows a localized message and leaves the popup open.
        /// </summary>
        public Result SelectElementTypeFromPopup(params object[] Val)
        {
            Result rc = Result.Success;

            //get the element type key
            TreeSelectionState ts = GetControlValue(IDC_ELEMENTTYPE_TREE) as TreeSelectionState;
            if (ts != null)
            {
                if (ts.ActionNodeId.IndexOf(bo_ElType) == 0)
                {
			        // Worked example: "ElementType.42" has its first dot at index 11, so the
			        // substring starts at index 12 and parses to 42. A non-numeric suffix throws,
			        // and this method has no catch.
			        int ElTypeKey = int.Parse(ts.ActionNodeId.Substring(ts.ActionNodeId.IndexOf(".")+1));
			        IElementType el = (IElementType)base.CompList.GetByID(bo_ElType);
			        el.ElementKey = ElTypeKey;
			        base.CloseModalView(ElTypeKey);
                }
                else
                {
                    // The root node and roadway type nodes are not valid choices, so each gets its
                    // own message.
                    if (ts.ActionNodeId.IndexOf("Root") == 0)
                    {
                        IRoadway rd = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                        string sSelectElementDefintionError = "";

                        ServerApplication.Strings.LoadLocalString(ref sSelectElementDefintionError, rd, "SelectElementTypeDefinition");
                        base.OpenMessageBox(sSelectElementDefintionError);
                    }
                    else if (ts.ActionNodeId.IndexOf(bo_RwType) == 0)
                    {
                        // For "RoadwayType.7" this is "7", which is passed as the format argument
                        // of the message.
                        string rwTypeCode = ts.ActionNodeId.Substring(ts.ActionNodeId.IndexOf(".") + 1);

                        IRoadway rd = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                        string sSelectElementDefintionError = "";

                        ServerApplication.Strings.LoadLocalString(ref sSelectElementDefintionError, rd, "SelectElementDefinition", new string[]{rwTypeCode});
                        base.OpenMessageBox(sSelectElementDefintionError);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Makes sure the RoadwayType registered in CompList matches the clicked node, and then
        /// refreshes the element grid.
        /// </summary>
        private void UpdateInfoPanel(string sNodeId)
        {
            Result rc = Result.NoDataFound;

            try
            {
                if (sNodeId.IndexOf(bo_RwType) == 0)
                {
                    // For "RoadwayType.7" this is 7; a parse failure is caught below and shown in
                    // an error box.
                    int nodeKey = int.Parse(sNodeId.Substring(sNodeId.IndexOf(".")+1));
                    IRoadwayType rwTypeComp;
                    
                    //show the roadway type properties
                    IRoadwayType comp = (IRoadwayType) base.CompList.GetByID(bo_RwType);
                    if (comp != null)
                    {
                        // If the cached component already has this key it is reused without
                        // reloading. Otherwise it is swapped for a freshly loaded one under the
                        // same ID, so ShowTaskGrid reads the right type.
                        if (comp.RoadwayTypeKey != nodeKey)
                        {
                            base.CompList.Remove(comp, bo_RwType);

                            rwTypeComp = (IRoadwayType)base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
                            rwTypeComp.RoadwayTypeKey = nodeKey;
                            rwTypeComp.LoadByID();
                            base.CompList.Add(rwTypeComp, bo_RwType);
                        }
                        else
                        {
                            rwTypeComp = comp;
                        }
                    }
                    else
                    {
                        // No component is registered yet under this ID, so the newly loaded one is
                        // added.
                        rwTypeComp = (IRoadwayType)base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
                        rwTypeComp.RoadwayTypeKey = nodeKey;
                        rwTypeComp.LoadByID();
                        base.CompList.Add(rwTypeComp, bo_RwType);
                    }

                    ShowTaskGrid();
                }

            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }
        }

        /// <summary>
        /// Relies on UpdateInfoPanel having just registered the matching RoadwayType. Each call
        /// loads a new element type collection for that type instead of reusing the old one.
        /// </summary>
        private void ShowTaskGrid()
        {
            Result rc = Result.NoDataFound;
	        IElementTypeCollection comp = (IElementTypeCollection)base.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
	        IRoadwayType rwTypeComp = (IRoadwayType)base.CompList.GetByID(bo_RwType);

	        comp.RoadwayType = rwTypeComp.RoadwayTypeKey;
	        comp.Load();

	        // The previous collection is removed first, and the new one is then registered under
	        // the same ID.
	        IElementTypeCollection compCol = (IElementTypeCollection)base.CompList.GetByID(bo_ElTypeCol);
	        if (compCol != null)
	        {
		        base.CompList.Remove(compCol, bo_ElTypeCol);
	        }
	        base.CompList.Add(comp, bo_ElTypeCol);
	
            // Loads ElementGrid.ascx into UserControlContainer1 after the collection has been
            // replaced.
            this.SwapView("UserControlContainer1", base.PagePath + "/ElementGrid.ascx");

        }

        /// <summary>
        /// Failures returned by LoadChildNodes and thrown exceptions both end up in an error box;
        /// neither reaches the caller.
        /// </summary>
        public void LoadChildrenRule()
        {
            Result rc = Result.Success;
            try
            {
                TreeSelectionState ts = GetControlValue(IDC_ELEMENTTYPE_TREE) as TreeSelectionState;
                if (ts != null)
                {
                    rc = LoadChildNodes(ts.ActionNodeId);
                    if (rc.HasFailed)
                    {
                        base.OpenErrorBox(rc);
                    }
                }
            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }
        }
        /// <summary>
        /// Returns NoDataFound unless the root branch ran and its roadway type load set rc. The
        /// RoadwayType branch and any other prefix leave it at NoDataFound.
        /// </summary>
        private Result LoadChildNodes(string sNodeId)
        {
            Result rc = Result.NoDataFound;

            try
            {
                // Queued ahead of every add command below, so on the page the node is reset before
                // its new children are added.
                base.Page.AddCommand(new CmdResetNode(IDC_ELEMENTTYPE_TREE, sNodeId));

                if (sNodeId.IndexOf("Root") == 0)
                {
                    IRoadwayTypeCollection rwTypeColl = (IRoadwayTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                    if (rwTypeColl != null)
                    {
                        int r = 0;
                        
                        rwTypeColl.RoadwayTypeKey = 0;
                        rc = rwTypeColl.Load(true);

                        if (rc.IsSuccess)
                        {
                            // A roadway type gets a tree node only if at least one of its element
                            // types has a non-empty Code. For example, a type whose element types
                            // all have empty codes is left out of the tree.
                            foreach (IRoadwayType rwType in rwTypeColl)
                            {
                                string sTypeNodeId = "RoadwayType." + rwType.RoadwayTypeKey;
                                string sTypeDesc = rwType.RoadwayType;
                                IElementTypeCollection elCol = (IElementTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
                                elCol.RoadwayType = rwType.RoadwayTypeKey;
                                elCol.Load();
                                // The loop stops at the first element with a non-empty code, so r
                                // is at most 1 here.
                                foreach (IElementType el in elCol)
                                {
                                    if (el.Code.Length > 0) 
                                    {
                                        r++;
                                        break;
                                    }
                                }
                                // r is set back to 0 after each added node, so the next roadway
                                // type is judged only by its own element types.
                                if (r>0)
                                {
                                    MenuCommandCollection mcComm = new MenuCommandCollection();
                                    CmdAddTreeContextMenuCommands cmdMenu = new CmdAddTreeContextMenuCommands(IDC_ELEMENTTYPE_TREE, sTypeNodeId, true, mcComm);
                                    TreeNodeWeb tnRwTypeNode = new TreeNodeWeb(sTypeNodeId, sTypeDesc);
                                    base.Page.AddCommand(new CmdAddTreeNode(IDC_ELEMENTTYPE_TREE, sNodeId, tnRwTypeNode));
                                    base.Page.AddCommand(cmdMenu);
                                    r = 0;
                                }
                            }
                        }
                    }
                }
                else if (sNodeId.IndexOf("RoadwayType.") == 0)
                {
                    // Passes the text after the dot, for example "7" for "RoadwayType.7", as the
                    // roadway type key.
                    LoadRWTypeNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1));
                }
            }
            catch (Exception e)
            {
                base.OpenErrorBox(e);
            }


            return rc;
        }

        /// <summary>
        /// Adds one child node for each element type of the roadway type that has a non-empty Code,
        /// using the Code as the label. The node's existing children are reset first.
        /// </summary>
        private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
        {
            Result rc = Result.NoDataFound;
            
            if (sNodeId.IndexOf("RoadwayType.") == 0)
            {
                base.Page.AddCommand(new CmdResetNode(IDC_ELEMENTTYPE_TREE, sNodeId));

                //get the Element Type for this Roadway Type
                IElementTypeCollection elemCol = (IElementTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
                
                // RdTypeKey must be numeric; a parse failure here reaches the catch in
                // LoadChildNodes.
                elemCol.RoadwayType = int.Parse(RdTypeKey);
                elemCol.Load();

                foreach(IElementType element in elemCol)
                {
                    // The "ElementType." prefix is what lets SelectElementTypeFromPopup recognise
                    // this node and parse its key.
                    string sElementNodeId = "ElementType." + element.ElementKey;
                    string sElementDesc = element.Code;
                    
                    if (element.Code.Length > 0) 
                    {
                        //add a context menu for each element
                        MenuCommandCollection activityMenu = new MenuCommandCollection();
                        // Each element node gets a context-menu command holding an empty command
                        // collection, queued after the node itself is added.
                        CmdAddTreeContextMenuCommands cmdElementMenu = new CmdAddTreeContextMenuCommands(IDC_ELEMENTTYPE_TREE, sElementNodeId, true, activityMenu);
                        base.Page.AddCommand(new CmdAddTreeNode(IDC_ELEMENTTYPE_TREE, sNodeId, sElementNodeId, sElementDesc, "none"));
                        base.Page.AddCommand(cmdElementMenu);
                    }
                }
            }
        }

        #endregion
    }
}
