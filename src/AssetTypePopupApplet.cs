/*
 * Drives a modal tree popup for picking an asset type, with a root node, roadway type nodes under
 * it, and asset type nodes under each roadway type. Expanding a node runs LoadChildrenRule, which
 * queues tree commands on the page to rebuild that node's children. Clicking a roadway type runs
 * OnClickNodeRule, which caches the chosen RoadwayType in CompList and swaps in AssetGrid.ascx
 * listing its asset types. SelectAssetTypeFromPopup closes the popup with the chosen key, or shows
 * a message for a root or roadway type node. Keys travel inside dot-separated node IDs and are
 * parsed back out of them.
 */
namespace Welririx.AssetManagement.Roadway
{
    using Welririx.AssetManagement;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.ServerApplet;
    using Welririx.Search;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using System;
    using System.Runtime.CompilerServices;

    public class AssetTypePopupApplet : ChildVisualApplet
    {
        /// <summary>
        /// These names match the CompList IDs "AssetType", "AssetTypeCollection" and "RoadwayType",
        /// which the methods below write as string literals.
        /// </summary>
        protected const string bo_mkType = "AssetType";
        protected const string bo_mkTypeCol = "AssetTypeCollection";
        protected const string bo_RwType = "RoadwayType";
        private const string IDC_AssetTYPE_TREE = "Tree1";

        public AssetTypePopupApplet()
        {
        }

        /// <summary>
        /// Handler for expanding a tree node: it loads the children of the node acted on. A missing
        /// selection does nothing, while a failed Result and any exception both open an error box,
        /// so nothing propagates to the caller.
        /// </summary>
        public void LoadChildrenRule()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState controlValue = base.GetControlValue("Tree1") as TreeSelectionState;
                if (controlValue != null)
                {
                    result = this.LoadChildNodes(controlValue.ActionNodeId);
                    if (result.HasFailed)
                    {
                        base.OpenErrorBox(result);
                    }
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
        }

        /// <summary>
        /// Rebuilds one node's children, chosen by the node ID prefix: "Root" lists roadway types
        /// and "RoadwayType.&lt;key&gt;" lists asset types, while any other prefix only queues the
        /// reset. The result is NoDataFound unless the root branch reaches the roadway type load,
        /// in which case it is that load's Result. An exception opens an error box and leaves the
        /// Result as it stood.
        /// </summary>
        private Result LoadChildNodes(string sNodeId)
        {
            Result result = Result.NoDataFound;
            try
            {
                // The reset is queued first, so it comes before any CmdAddTreeNode for this node
                // in the page's command list.
                base.Page.AddCommand(new CmdResetNode("Tree1", sNodeId));
                if (sNodeId.IndexOf("Root") == 0)
                {
                    IRoadwayTypeCollection component = (IRoadwayTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
                    if (component != null)
                    {
                        int assetTypeCount = 0;
                        // The key is set to 0 before Load(true), and each loaded roadway type then
                        // becomes a child of the root.
                        component.RoadwayTypeKey = 0;
                        result = component.Load(true);
                        if (result.IsSuccess)
                        {
                            foreach (IRoadwayType type in component)
                            {
                                // Example: a roadway type with key 7 gets the node ID
                                // "RoadwayType.7", which is later split at the first dot to
                                // recover 7.
                                string nodeId = "RoadwayType." + type.RoadwayTypeKey;
                                string label = type.RoadwayType;
                                // A whole asset type collection is loaded for each roadway type
                                // only to take its Count, so roadway types with no asset types are
                                // left out of the tree.
                                IAssetTypeCollection assetTypes = (IAssetTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
                                assetTypes.RoadwayType = type.RoadwayTypeKey;
                                assetTypes.Load();
                                assetTypeCount = assetTypes.Count;
                                if (assetTypeCount > 0)
                                {
                                    MenuCommandCollection mmc = new MenuCommandCollection();
                                    // Each node gets an empty context menu collection, and the
                                    // node is queued before its context menu command.
                                    CmdAddTreeContextMenuCommands commands2 = new CmdAddTreeContextMenuCommands("Tree1", nodeId, true, mmc);
                                    base.Page.AddCommand(new CmdAddTreeNode("Tree1", sNodeId, nodeId, label, "none"));
                                    base.Page.AddCommand(commands2);
                                    assetTypeCount = 0;
                                }
                            }
                        }
                    }
                }
                else if (sNodeId.IndexOf("RoadwayType.") == 0)
                {
                    // For "RoadwayType.7", the text after the first dot ("7") is passed on as the
                    // roadway type key.
                    this.LoadRWTypeNode(sNodeId, sNodeId.Substring(sNodeId.IndexOf(".") + 1));
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return result;
        }

        /// <summary>
        /// Queues one child node per asset type of the given roadway type. RdTypeKey must parse as
        /// an int; otherwise int.Parse throws to LoadChildNodes, which shows it in an error box.
        /// </summary>
        private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
        {
            Result result = Result.NoDataFound;
            if (sNodeId.IndexOf("RoadwayType.") == 0)
            {
                base.Page.AddCommand(new CmdResetNode("Tree1", sNodeId));
                IAssetTypeCollection assets = (IAssetTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
                assets.RoadwayType = int.Parse(RdTypeKey);
                assets.Load();
                foreach (IAssetType type in assets)
                {
                    string label = type.AssetTypeKey_Reference.Description;
                    // The asset type key comes first and the roadway type key last: asset type 12
                    // under roadway type 7 gives "AssetType.12.7". The label is the description of
                    // the referenced asset type.
                    string nodeId = "AssetType." + type.AssetTypeKey + "." + RdTypeKey;
                    MenuCommandCollection mmc = new MenuCommandCollection();
                    CmdAddTreeContextMenuCommands commands2 = new CmdAddTreeContextMenuCommands("Tree1", nodeId, true, mmc);
                    base.Page.AddCommand(new CmdAddTreeNode("Tree1", sNodeId, nodeId, label, "none"));
                    base.Page.AddCommand(commands2);
                }
            }
        }

        /// <summary>
        /// Handler for a click on a tree node. Only roadway type nodes have an effect, through
        /// UpdateInfoPanel, and any exception opens an error box.
        /// </summary>
        public void OnClickNodeRule()
        {
            try
            {
                TreeSelectionState controlValue = base.GetControlValue("Tree1") as TreeSelectionState;
                if (controlValue != null)
                {
                    this.UpdateInfoPanel(controlValue.ActionNodeId);
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
        }

        /// <summary>
        /// Both overloads open the same modal window at PageUrl, and the key argument is not used.
        /// </summary>
        public override Result InitView(object key)
        {
            return base.OpenModalWindow(this.PageUrl, 790, 0x1cd, "Asset Type");
        }

        public override Result InitView()
        {
            return base.OpenModalWindow(this.PageUrl, 790, 0x1cd, "Asset Type");
        }

        /// <summary>
        /// After the base defaults succeed, registers three components in CompList: a RoadwayType
        /// with AutoLoad off, an AssetType that later receives the selected key, and an
        /// AssetTypeCollection that ShowTaskGrid replaces. If the base call fails, nothing is added
        /// and its Result is returned.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result success = base.SetDefaultValues();
            if (success.IsSuccess)
            {
                IRoadwayType component = (IRoadwayType) base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
                component.AutoLoad = false;
                component.ProcessCollectionsRecursively = true;
                base.CompList.Add(component, "RoadwayType");
                IAssetType type2 = (IAssetType) base.NewComponent("Welririx.AssetManagement.Roadway.AssetType");
                base.CompList.Add(type2, "AssetType");
                IAssetTypeCollection assets = (IAssetTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
                base.CompList.Add(assets, "AssetTypeCollection");
            }
            return success;
        }

        /// <summary>
        /// Handler for the select button, acting on the tree's current selection; the Val arguments
        /// are not read. The three prefix checks are separate ifs, but at most one of "AssetType",
        /// "Root" and "RoadwayType" can begin a given ID. Every path that returns gives Success.
        /// </summary>
        public Result SelectAssetTypeFromPopup(params object[] Val)
        {
            Result success = Result.Success;
            TreeSelectionState controlValue = base.GetControlValue("Tree1") as TreeSelectionState;
            if (controlValue != null)
            {
                if (controlValue.ActionNodeId.IndexOf("AssetType") == 0)
                {
                    // For "AssetType.12.7" the split gives {"AssetType","12","7"}, so the key is
                    // 12. It is stored on the CompList AssetType component and handed back to the
                    // opener through CloseModalView.
                    string[] strArray = controlValue.ActionNodeId.Split(new char[] { '.' });
                    int key = int.Parse(strArray[1]);
                    IAssetType assetType = (IAssetType) base.CompList.GetByID("AssetType");
                    assetType.AssetTypeKey = key;
                    base.CloseModalView(new object[] { key });
                }
                if (controlValue.ActionNodeId.IndexOf("Root") == 0)
                {
                    IRoadway component = (IRoadway) base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string message = "";
                    // Selecting the root shows a localized message and leaves the popup open.
                    ServerApplication.Strings.LoadLocalString(ref message, component, "SelectElementTypeDefinition", new string[0]);
                    base.OpenMessageBox(message);
                }
                if (controlValue.ActionNodeId.IndexOf("RoadwayType") == 0)
                {
                    // The roadway type key text, for example "7" from "RoadwayType.7", is the
                    // substitution value for the localized message.
                    string strKey = controlValue.ActionNodeId.Substring(controlValue.ActionNodeId.IndexOf(".") + 1);
                    IRoadway roadway2 = (IRoadway) base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string message = "";
                    string[] subValues = new string[] { strKey };
                    ServerApplication.Strings.LoadLocalString(ref message, roadway2, "AssetTypePopupApplet_SelectAssetDefinition", subValues);
                    base.OpenMessageBox(message);
                }
            }
            return success;
        }

        /// <summary>
        /// Loads the asset types of the roadway type cached in CompList under "RoadwayType", puts
        /// that collection in place of the "AssetTypeCollection" entry, and swaps AssetGrid.ascx
        /// into UserControlContainer1. It relies on UpdateInfoPanel having stored the selected
        /// roadway type first.
        /// </summary>
        private void ShowTaskGrid()
        {
            Result result = Result.NoDataFound;
            IAssetTypeCollection component = (IAssetTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
            IRoadwayType roadwayType = (IRoadwayType) base.CompList.GetByID("RoadwayType");
            component.RoadwayType = roadwayType.RoadwayTypeKey;
            component.Load();
            IAssetTypeCollection assets2 = (IAssetTypeCollection) base.CompList.GetByID("AssetTypeCollection");
            if (assets2 != null)
            {
                // The old entry is removed before the new one is added, so only the new collection
                // stays under that ID; if none is there, the new one is simply added.
                base.CompList.Remove(assets2, "AssetTypeCollection");
            }
            base.CompList.Add(component, "AssetTypeCollection");
            this.SwapView("UserControlContainer1", base.PagePath + "/AssetGrid.ascx");
        }

        /// <summary>
        /// For a "RoadwayType.&lt;key&gt;" node, makes sure CompList holds a RoadwayType loaded for
        /// that key before ShowTaskGrid reads it. A cached one with the same key is reused, one
        /// with another key is replaced by a freshly loaded one, and a missing one is created.
        /// Example: a cached key 3 with the node "RoadwayType.7" is removed, and a component loaded
        /// by ID 7 is added. Other node IDs do nothing.
        /// </summary>
        private void UpdateInfoPanel(string sNodeId)
        {
            Result result = Result.NoDataFound;
            try
            {
                if (sNodeId.IndexOf("RoadwayType") == 0)
                {
                    int roadwayTypeKey = int.Parse(sNodeId.Substring(sNodeId.IndexOf(".") + 1));
                    IRoadwayType selectedType = null;
                    IRoadwayType roadwayType = (IRoadwayType) base.CompList.GetByID("RoadwayType");
                    if (roadwayType != null)
                    {
                        if (roadwayType.RoadwayTypeKey != roadwayTypeKey)
                        {
                            base.CompList.Remove(roadwayType, "RoadwayType");
                            selectedType = (IRoadwayType) base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
                            selectedType.RoadwayTypeKey = roadwayTypeKey;
                            selectedType.LoadByID();
                            base.CompList.Add(selectedType, "RoadwayType");
                        }
                        else
                        {
                            selectedType = roadwayType;
                        }
                    }
                    else
                    {
                        selectedType = (IRoadwayType) base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
                        selectedType.RoadwayTypeKey = roadwayTypeKey;
                        selectedType.LoadByID();
                        base.CompList.Add(selectedType, "RoadwayType");
                    }
                    this.ShowTaskGrid();
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
        }

        /// <summary>
        /// This is the page that InitView opens as the popup, and its Tree1 and
        /// UserControlContainer1 controls are the ones this applet addresses by ID.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return (base.PagePath + "/AssetTypePopup.aspx");
            }
        }
    }
}
