/*
 * Drives a modal tree popup for picking an attribute type, with a root node, roadway type nodes
 * under it, and attribute type nodes under each roadway type, labelled by their Code. Expanding a
 * node runs LoadChildrenRule, which queues tree commands on the page to rebuild its children.
 * Clicking a roadway type node runs OnClickNodeRule, which caches that RoadwayType in CompList and
 * swaps in AttributeGrid.ascx for its attribute types. SelectAttributeTypeFromPopup closes the
 * popup with the chosen key, or shows a message for root and roadway type nodes. Keys travel
 * inside dot-separated node IDs.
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

    public class AttributeTypePopupApplet : ChildVisualApplet
    {
        /// <summary>
        /// These names match the CompList IDs "AttributeType", "AttributeTypeCollection" and
        /// "RoadwayType", which the methods below write as string literals.
        /// </summary>
        protected const string bo_mkType = "AttributeType";
        protected const string bo_mkTypeCol = "AttributeTypeCollection";
        protected const string bo_RwType = "RoadwayType";
        private const string IDC_AttributeTYPE_TREE = "Tree1";

        public AttributeTypePopupApplet()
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
        /// Rebuilds one node's children by the node ID prefix: "Root" lists roadway types and
        /// "RoadwayType.&lt;key&gt;" lists attribute types, while any other prefix only queues the
        /// reset. The result is NoDataFound unless the root branch reaches the roadway type load,
        /// in which case it is that load's Result. An exception opens an error box.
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
                        int num = 0;
                        // The key is set to 0 before Load(true), and each loaded roadway type is
                        // then checked for attribute types.
                        component.RoadwayTypeKey = 0;
                        result = component.Load(true);
                        if (result.IsSuccess)
                        {
                            foreach (IRoadwayType type in component)
                            {
                                string nodeId = "RoadwayType." + type.RoadwayTypeKey;
                                string label = type.RoadwayType;
                                IAttributeTypeCollection attributeTypes = (IAttributeTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                                attributeTypes.RoadwayType = type.RoadwayTypeKey;
                                attributeTypes.Load();
                                // Only attribute types with a non-empty Code count, and the loop
                                // stops at the first one, so num is 0 or 1. A roadway type appears
                                // only if it has at least one coded attribute type.
                                foreach (IAttributeType type2 in attributeTypes)
                                {
                                    if (type2.Code.Length > 0)
                                    {
                                        num++;
                                        break;
                                    }
                                }
                                if (num > 0)
                                {
                                    MenuCommandCollection mmc = new MenuCommandCollection();
                                    CmdAddTreeContextMenuCommands commands2 = new CmdAddTreeContextMenuCommands("Tree1", nodeId, true, mmc);
                                    base.Page.AddCommand(new CmdAddTreeNode("Tree1", sNodeId, nodeId, label, "none"));
                                    base.Page.AddCommand(commands2);
                                    // num is reset after each added node, so the next roadway type
                                    // starts from 0; when no node is added it is already 0.
                                    num = 0;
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
        /// Queues one child node per attribute type of the given roadway type that has a Code.
        /// RdTypeKey must parse as an int; otherwise int.Parse throws to LoadChildNodes, which
        /// shows it in an error box.
        /// </summary>
        private void LoadRWTypeNode(string sNodeId, string RdTypeKey)
        {
            Result noDataFound = Result.NoDataFound;
            if (sNodeId.IndexOf("RoadwayType.") == 0)
            {
                base.Page.AddCommand(new CmdResetNode("Tree1", sNodeId));
                string nodeId = "";
                string label = "";
                IAttributeTypeCollection attributeTypes = (IAttributeTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                attributeTypes.RoadwayType = int.Parse(RdTypeKey);
                attributeTypes.Load();
                foreach (IAttributeType type in attributeTypes)
                {
                    // Example: attribute type 5 gives "AttributeType.5". Unlike asset type nodes,
                    // no roadway type key is appended, and the label is the Code.
                    nodeId = "AttributeType." + type.AttributeTypeKey;
                    label = type.Code;
                    // Attribute types with an empty Code get no node, matching the count in
                    // LoadChildNodes that decides whether the roadway type is shown at all.
                    if (type.Code.Length > 0)
                    {
                        MenuCommandCollection mmc = new MenuCommandCollection();
                        CmdAddTreeContextMenuCommands commands2 = new CmdAddTreeContextMenuCommands("Tree1", nodeId, true, mmc);
                        base.Page.AddCommand(new CmdAddTreeNode("Tree1", sNodeId, nodeId, label, "none"));
                        base.Page.AddCommand(commands2);
                    }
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
            return base.OpenModalWindow(this.PageUrl, 790, 0x1cd, "Attribute Type");
        }

        public override Result InitView()
        {
            return base.OpenModalWindow(this.PageUrl, 790, 0x1cd, "Attribute Type");
        }

        /// <summary>
        /// After the base defaults succeed, registers three components in CompList: a RoadwayType
        /// with AutoLoad off, an AttributeType that later receives the selected key, and an
        /// AttributeTypeCollection that ShowTaskGrid replaces. If the base call fails, nothing is
        /// added and its Result is returned.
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
                IAttributeType type2 = (IAttributeType) base.NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
                base.CompList.Add(type2, "AttributeType");
                IAttributeTypeCollection attributeTypes = (IAttributeTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                base.CompList.Add(attributeTypes, "AttributeTypeCollection");
            }
            return success;
        }

        /// <summary>
        /// Handler for the select button, acting on the tree's current selection; the Val arguments
        /// are not read. At most one of the prefixes "AttributeType", "Root" and "RoadwayType" can
        /// begin a given ID, so only one branch runs. Every path that returns gives Success.
        /// </summary>
        public Result SelectAttributeTypeFromPopup(params object[] Val)
        {
            Result success = Result.Success;
            TreeSelectionState controlValue = base.GetControlValue("Tree1") as TreeSelectionState;
            if (controlValue != null)
            {
                if (controlValue.ActionNodeId.IndexOf("AttributeType") == 0)
                {
                    // For "AttributeType.5", everything after the first dot ("5") is parsed as the
                    // key. It is stored on the CompList AttributeType component and returned to
                    // the opener by CloseModalView.
                    int key = int.Parse(controlValue.ActionNodeId.Substring(controlValue.ActionNodeId.IndexOf(".") + 1));
                    IAttributeType attributeType = (IAttributeType) base.CompList.GetByID("AttributeType");
                    attributeType.AttributeTypeKey = key;
                    base.CloseModalView(new object[] { key });
                }
                if (controlValue.ActionNodeId.IndexOf("Root") == 0)
                {
                    IRoadway component = (IRoadway) base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string str = "";
                    // Selecting the root shows a localized message and leaves the popup open.
                    ServerApplication.Strings.LoadLocalString(ref str, component, "AttributeTypePopupApplet_ExpandRootNode", new string[0]);
                    base.OpenMessageBox(str);
                }
                if (controlValue.ActionNodeId.IndexOf("RoadwayType") == 0)
                {
                    // The roadway type key text, for example "7" from "RoadwayType.7", is the
                    // substitution value for the localized message.
                    string strKey = controlValue.ActionNodeId.Substring(controlValue.ActionNodeId.IndexOf(".") + 1);
                    IRoadway roadway2 = (IRoadway) base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string str3 = "";
                    string[] subValues = new string[] { strKey };
                    ServerApplication.Strings.LoadLocalString(ref str3, roadway2, "AttributeTypePopupApplet_RoadwayType", subValues);
                    base.OpenMessageBox(str3);
                }
            }
            return success;
        }

        /// <summary>
        /// Loads the attribute types of the roadway type cached in CompList under "RoadwayType",
        /// puts that collection in place of the "AttributeTypeCollection" entry, and swaps
        /// AttributeGrid.ascx into UserControlContainer1. It relies on UpdateInfoPanel having
        /// stored the selected roadway type first.
        /// </summary>
        private void ShowTaskGrid()
        {
            Result noDataFound = Result.NoDataFound;
            IAttributeTypeCollection component = (IAttributeTypeCollection) base.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
            IRoadwayType roadwayType = (IRoadwayType) base.CompList.GetByID("RoadwayType");
            component.RoadwayType = roadwayType.RoadwayTypeKey;
            component.Load();
            IAttributeTypeCollection attributeTypes = (IAttributeTypeCollection) base.CompList.GetByID("AttributeTypeCollection");
            if (attributeTypes != null)
            {
                // The old entry is removed before the new one is added, so only the new collection
                // stays under that ID.
                base.CompList.Remove(attributeTypes, "AttributeTypeCollection");
            }
            base.CompList.Add(component, "AttributeTypeCollection");
            this.SwapView("UserControlContainer1", base.PagePath + "/AttributeGrid.ascx");
        }

        /// <summary>
        /// For a roadway type node, makes sure CompList holds a RoadwayType loaded for that key
        /// before ShowTaskGrid reads it. A cached one with the same key is reused, one with another
        /// key is replaced by a freshly loaded one, and a missing one is created. Example: a cached
        /// key 3 with "RoadwayType.7" is swapped for a component loaded by ID 7. Other node IDs do
        /// nothing.
        /// </summary>
        private void UpdateInfoPanel(string sNodeId)
        {
            Result noDataFound = Result.NoDataFound;
            try
            {
                if (sNodeId.IndexOf("RoadwayType") == 0)
                {
                    // For "RoadwayType.7", the Substring after the first dot yields "7". The
                    // prefix check includes no dot, so text after it that is not an int throws and
                    // is shown in an error box.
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
                return (base.PagePath + "/AttributeTypePopup.aspx");
            }
        }
    }
}
