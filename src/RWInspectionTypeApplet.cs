/*
 * Drives the roadway inspection-type tree (control condInspTree) and the detail pane beside it
 * (container InspectionDetailContainer). Node IDs encode what each node is: RootNode, '<key>_SIT'
 * for an inspection type, groups such as 'Observation_<key>' or 'Index_<key>', items such as
 * '<key>_OBS' or '<key>_SINDX_<typeKey>', and '<CODE>-Resource_<key>' for resource kinds.
 * ExpandOneNode builds a node's children by queuing tree commands on the page. GetNodeInformation
 * sets a key on a registered component, opens the matching child applet, then resets and
 * re-expands that node. Both methods depend on the components registered in SetDefaultValues and
 * on the roadway names returned by the overridden properties.
 */
using System;
using System.Collections;
using Welririx.Utility.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Querying;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Applet;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// The roadway type and applet names returned below are the strings that NewComponent and
	/// AddChildAppletEx receive, so renaming a roadway class means changing its string here too.
	/// </summary>
	public class RWInspectionTypeApplet:AssetInspectionTypeApplet
	{
        /// <summary>
        /// Roadway asset type, passed as an extra argument to the index, resource and
        /// safety-message child applets.
        /// </summary>
        protected override int m_AssetType
        {
            get
            {
                return (int)AssetTypes.ROADWAY;
            }
        }
        /// <summary>
        /// Business type names; ExpandOneNode appends 'Collection' to the observation, type and
        /// index names to create the collections it queries by reflection.
        /// </summary>
        protected override string m_MON_SERVINSPTYPEOBS
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation"; }
        }
        protected override string m_MON_SERVINSPTYPESEV
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverity"; }
        }
        protected override string m_MON_SERVINSPTYPE
        {
            get { return "Welririx.AssetManagement.Roadway.ServiceInspectionType"; }
        }
        protected override string m_MON_SERVINSPTYPENDX
        {
            get { return "Welririx.AssetManagement.Roadway.ServiceInspectionTypeIndex"; }
        }
        /// <summary>
        /// Applet type names opened into InspectionDetailContainer by GetNodeInformation: info for
        /// the root node, detail for an inspection type, index info, detail page, observation info
        /// and detail, and severity info.
        /// </summary>
        protected override string m_APP_SERVINSPINFO
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspTypeInfoApplet"; }
        }
        protected override string m_APP_SERVINSPTYPEINFO
        {
            get { return "Welririx.AssetManagement.Roadway.RWServInspTypeDetailApplet"; }
        }
        protected override string m_APP_SERVINSPTYPENDXINFO
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspIndexInfoApplet"; }
        }
        protected override string m_APP_SERVINSPTYPEDETAIL
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceTypeDetailPageApplet"; }
        }
        protected override string m_APP_SERVINSPTYPEOBSINFO
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspTypeObsInfoApplet"; }
        }
        protected override string m_APP_SERVINSPTYPEOBSDETAIL
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspTypeObsDetailApplet"; }
        }
        protected override string m_APP_SERVINSPTYPESEVINFO
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspTypeObsSevInfoApplet"; }
        }

        /// <summary>
        /// Runs the base defaults first, then registers the three components that
        /// GetNodeInformation fetches by ID: ServInspTypeObs, ServInspTypeSev and ServiceInspType.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation", "ServInspTypeObs");
            base.CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverity", "ServInspTypeSev");
            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionType", "ServiceInspType");
            return myResult;
        }

        /// <summary>
        /// Opens the detail applet for the node the user acted on. The ID is split on '_' and its
        /// first part picks the branch. For example, 'Severities_7' sets ObservationDefinitionKey
        /// to 7 on the severity component and opens severity info, while '12_SIT' sets
        /// InspectionTypeKey to 12 and opens the inspection-type detail applet. The node is reset
        /// and re-expanded only if that step succeeded.
        /// </summary>
        public override Result GetNodeInformation()
        {
            Result myResult = Result.Success;

            // ActionNodeId supplies the node ID that every branch below inspects.
            TreeSelectionState selectedState = this.GetControlValue("condInspTree") as TreeSelectionState;
            string actionId = selectedState.ActionNodeId;
            int iNodeKey = 0;
            string strType = null;

            // IndexOf > 0 requires an underscore after at least one character, so 'RootNode',
            // which has none, falls through to the checks further down.
            if (actionId.IndexOf("_") > 0)
            {
                string[] strNodes = actionId.Split('_');

                //if observation node
                if (strNodes[0].Equals("Observation"))
                {
                    iNodeKey = int.Parse(strNodes[1]);

                    IComponent compTemp = CompList.GetByID("ServInspTypeObs");
                    if (compTemp != null)
                    {
                        compTemp.SetProperty("InspectionType.InspectionTypeKey", iNodeKey);
                        // The fourth argument is the component ID followed by the property path
                        // just set, so it refers to the same key value.
                        myResult = base.AddChildAppletEx(null, m_APP_SERVINSPTYPEOBSINFO, "InspectionDetailContainer"
                                                         , "ServInspTypeObs.InspectionType.InspectionTypeKey"
                            );

                    }
                }
                else if (strNodes[0].Equals("Index"))
                {
                    iNodeKey = int.Parse(strNodes[1]);

                    IComponent compTemp = CompList.GetByID("ServiceInspType");
                    compTemp.SetProperty("InspectionTypeKey", iNodeKey);

                    // Index groups also pass the roadway asset type after the property path.
                    myResult = base.AddChildAppletEx(null, m_APP_SERVINSPTYPENDXINFO, "InspectionDetailContainer"
                                                     , "ServiceInspType.InspectionTypeKey",
                                                     m_AssetType
                        );
                }
                else if (strNodes[0].Equals("Severities"))
                {
                    iNodeKey = int.Parse(strNodes[1]);

                    IComponent compTemp = CompList.GetByID("ServInspTypeSev");
                    compTemp.SetProperty("ObservationDefinitionKey.ObservationDefinitionKey", iNodeKey);

                    // Severity info is opened with the extra code 'ODEF', the same code passed for
                    // observation items.
                    myResult = base.AddChildAppletEx(null, m_APP_SERVINSPTYPESEVINFO, "InspectionDetailContainer"
                                                     , "ServInspTypeSev.ObservationDefinitionKey.ObservationDefinitionKey",
                                                     "ODEF"
                        );
                    
                }
                else if (strNodes[0].Equals("Details"))
                {
                    iNodeKey = int.Parse(strNodes[1]);

                    IComponent compTemp = CompList.GetByID("ServiceInspType");
                    // Clearing the shared ServiceInspType component first drops values left from
                    // an earlier selection. The key is set and the detail page opened only if
                    // Clear succeeds; otherwise its failed Result is returned and the node is not
                    // re-expanded.
                    myResult = compTemp.Clear();
                    if (myResult.IsSuccess)
                    {
                        compTemp.SetProperty("InspectionTypeKey", iNodeKey);

                        myResult = base.AddChildAppletEx(null, m_APP_SERVINSPTYPEDETAIL, "InspectionDetailContainer"
                                                         , "ServiceInspType.InspectionTypeKey"
                            );
                    }
                }
                else if (actionId.IndexOf("Resource") > -1)
                {
                    // Reached for resource IDs. For example, 'TOOL-Resource_12' splits into
                    // 'TOOL-Resource' and '12', then into 'TOOL' and 'Resource', so the resource
                    // applet gets the asset type, '12' and 'TOOL'. The bare group 'Resource_12'
                    // yields one part and opens nothing, leaving Success.
                    string[] strAssetType = strNodes[0].Split('-');
                    if (strAssetType.Length > 1)
                    {
                        // The + operator folds the applet's Result into the current one, which is
                        // still Success at this point.
                        myResult = myResult + base.AddChildAppletEx(null
                                                                    , "Welririx.AssetManagement.InspectionResourceApplet"
                                                                    , "InspectionDetailContainer", null,
                                                                    m_AssetType, strNodes[1], strAssetType[0]
                            );
                    }
                }
                else if (actionId.IndexOf("SafetyMessage") > -1)
                {
                    // For 'SafetyMessage_12' the inspection type key '12' is passed on as a string
                    // rather than parsed.
                    string strDetailID = strNodes[1];

                    myResult = myResult + base.AddChildAppletEx(null
                                                                , "Welririx.AssetManagement.InspSafetyMessageApplet",
                                                                "InspectionDetailContainer", null,
                                                                m_AssetType, strDetailID
                        );
                }
                else
                {
                    // The remaining IDs carry the key first and the kind second, e.g. '12_SIT',
                    // '7_OBS' or '3_SINDX_12'; int.Parse throws if the first part is not a number.
                    iNodeKey = int.Parse(strNodes[0]);
                    strType = strNodes[1];

                    if (strType.Equals("SIT"))
                    {
                        IComponent compTemp = CompList.GetByID("ServiceInspType");
                        if (compTemp != null)
                        {
                            compTemp.SetProperty("InspectionTypeKey", iNodeKey);

                            // The detail applet is opened only when a non-empty applet name is
                            // configured; with none, the key is still set and the result stays
                            // Success.
                            if (m_APP_SERVINSPTYPEINFO != null && m_APP_SERVINSPTYPEINFO.Length > 0)
                            {
                                myResult = base.AddChildAppletEx(null, m_APP_SERVINSPTYPEINFO, "InspectionDetailContainer"
                                                                 , "ServiceInspType.InspectionTypeKey"
                                    );
                            }
                        }
                    }
                    else if (strType.Equals("OBS"))
                    {
                        IComponent compTemp = CompList.GetByID("ServInspTypeObs");
                        compTemp.SetProperty("ObservationDefinitionKey", iNodeKey);

                        myResult = base.AddChildAppletEx(null, m_APP_SERVINSPTYPEOBSDETAIL, "InspectionDetailContainer",
                                                         "ServInspTypeObs.ObservationDefinitionKey", "ODEF"
                            );
                    }
                    else if (strType.Equals("SINDX"))
                    {
                        // Index items use the component registered as AssetInspectionIndex through
                        // its typed interface instead of SetProperty; the parent type key after
                        // the second '_' is not read here.
                        IAssetInspectionIndex aIndex = (IAssetInspectionIndex)CompList.GetByID("AssetInspectionIndex");
                        aIndex.InspectionIndexKey = iNodeKey;

                        myResult = base.AddChildAppletEx(null, "Welririx.AssetManagement.AssetCondInspTypeIndexDetailApplet",
                                                         "InspectionDetailContainer", "AssetInspectionIndex.InspectionIndexKey"
                                                         , "INDX"
                            );
                    }
                    else
                    {
                        // Unknown kinds clear the detail pane, and the Result of that clear
                        // decides whether the node is re-expanded.
                        myResult = ClearDetailInfo();
                    }
                }
            }
            else if (actionId.Equals("RootNode"))
            {
                IComponent compTemp = CompList.GetByID("ServiceInspType");
                // The root binds the fixed key 1 on the shared ServiceInspType component before
                // opening the info applet.
                compTemp.SetProperty("InspectionTypeKey", 1);

                myResult = base.AddChildAppletEx(null, m_APP_SERVINSPINFO, "InspectionDetailContainer", "ServiceInspType.InspectionTypeKey");
            }
            else
            {
                myResult = ClearDetailInfo();
            }

            if (myResult.IsSuccess)
            {
                //Reset the node so it calls the ExpandOneNode method
                Page.AddCommand(new CmdResetNode("condInspTree", actionId));

                // Re-expansion uses the same ID, so selecting a node also rebuilds its children,
                // and this happens only after the detail step succeeded.
                myResult = ExpandOneNode(actionId);
            }

            return myResult;
        }

        /// <summary>
        /// Adds the children of one tree node by queuing CmdAddTreeNode commands, or
        /// CmdNoMoreTreeNodes when it has none. 'Root' gets the single RootNode, and RootNode lists
        /// the inspection types. An inspection type gets its group nodes, Observation and Index
        /// groups list items from their collections, and Resource gets seven fixed kinds. The
        /// returned Result changes only when an inspection type is loaded.
        /// </summary>
        public override Result ExpandOneNode(string nodeId)
        {
            Result myResult = Result.Success;

            int iServInspTypeKey = 0;
            string strType = null;

            // 'Root' is the tree's own top ID and differs from 'RootNode', the visible node that
            // the else branch below adds under it.
            if (nodeId != "Root")
            {
                string[] strTemp = nodeId.Split('_');

                if (strTemp[0].Equals("RootNode"))
                {
                    // The search method is found by reflection on the collection built from the
                    // type name plus 'Collection'; it is called with false and a Hashtable that
                    // maps keys to descriptions.
                    System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
                    object[] objParams = new object[2];

                    objParams[0] = false;
                    objParams[1] = hashTable;

                    IComponentCollection colTemp = (IComponentCollection)NewComponent(m_MON_SERVINSPTYPE + "Collection", base.CurrentUser);
                    System.Type typeTemp = colTemp.GetType();
                    System.Reflection.MethodInfo[] methods = typeTemp.GetMethods();

                    foreach (System.Reflection.MethodInfo m in methods)
                    {
                        // Several methods can share this name, so the one whose second parameter
                        // type name contains 'Hashtable' is chosen, and the loop stops at the
                        // first match.
                        if (m.Name == "GetServiceInspTypes" && m.GetParameters().Length > 0 && m.GetParameters()[1].ParameterType.FullName.IndexOf("Hashtable") != -1)
                        {
                            m.Invoke(colTemp, objParams);
                            // Reading objParams[1] back picks up a replacement table if the method
                            // sets it through a by-ref parameter, because Invoke writes by-ref
                            // results into the argument array.
                            hashTable = (System.Collections.Hashtable)objParams[1];
                            break;
                        }
                    }

                    if (myResult.IsSuccess)
                    {
                        if (hashTable.Count > 0)
                        {
                            System.Collections.IDictionaryEnumerator myDE = hashTable.GetEnumerator();

                            while (myDE.MoveNext())
                            {
                                // Each inspection type becomes '<key>_SIT'; key 12 gives '12_SIT',
                                // which the key-first branches here and in GetNodeInformation
                                // parse.
                                string strKey = myDE.Key.ToString() + "_SIT";
                                string strDescription = (string)myDE.Value;

                                TreeNodeWeb node = this.BuildOneTreeNode(strKey, strDescription, "SIT");
                                Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                            }
                        }
                        else
                        {
                            // With no inspection types, the node is told it has no children.
                            Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                        }
                    }
                }
                else if (strTemp[0].Equals("Observation"))
                {
                    iServInspTypeKey = int.Parse(strTemp[1]);

                    System.Collections.Hashtable hashTable = new Hashtable();
                    object[] objParams = new object[2];

                    objParams[0] = iServInspTypeKey;
                    objParams[1] = hashTable;

                    IComponentCollection colTemp = (IComponentCollection)NewComponent(m_MON_SERVINSPTYPEOBS + "Collection", base.CurrentUser);
                    if (colTemp != null)
                    {
                        Type typeTemp = colTemp.GetType();
                        // If the collection has no GetObservationsByInspKey method, the table
                        // stays empty and the group reports no children.
                        System.Reflection.MethodInfo method = typeTemp.GetMethod("GetObservationsByInspKey");
                        if (method != null)
                        {
                            method.Invoke(colTemp, objParams);
                            hashTable = (Hashtable)objParams[1];
                        }

                        if (myResult.IsSuccess)
                        {
                            if (hashTable.Count > 0)
                            {
                                System.Collections.IDictionaryEnumerator myDE = hashTable.GetEnumerator();

                                while (myDE.MoveNext())
                                {
                                    // Observations become '<key>_OBS', which later expand to a
                                    // single Severities node.
                                    string strKey = myDE.Key.ToString() + "_OBS";
                                    string strDescription = (string)myDE.Value;

                                    TreeNodeWeb node = this.BuildOneTreeNode(strKey, strDescription, "OBS");
                                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                                }
                            }
                            else
                            {
                                Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                            }
                        }
                    }
                }
                else if (strTemp[0].Equals("Index"))
                {
                    iServInspTypeKey = int.Parse(strTemp[1]);

                    System.Collections.Hashtable hashTable = new Hashtable();
                    object[] objParams = new object[2];

                    objParams[0] = iServInspTypeKey;
                    objParams[1] = hashTable;

                    IComponentCollection colTemp = (IComponentCollection)NewComponent(m_MON_SERVINSPTYPENDX + "Collection", base.CurrentUser);

                    Type typeTemp = colTemp.GetType();
                    System.Reflection.MethodInfo method = typeTemp.GetMethod("GetIndexByInspKey");
                    if (method != null)
                    {
                        method.Invoke(colTemp, objParams);
                        hashTable = (Hashtable)objParams[1];
                    }

                    if (myResult.IsSuccess)
                    {
                        if (hashTable.Count > 0)
                        {
                            System.Collections.IDictionaryEnumerator myDE = hashTable.GetEnumerator();

                            while (myDE.MoveNext())
                            {
                                // Index items keep the parent type key after a second '_'; index 3
                                // under type 12 gives '3_SINDX_12', and GetNodeInformation reads
                                // only parts 0 and 1.
                                string strKey = myDE.Key.ToString() + "_SINDX_" + iServInspTypeKey;
                                string strDescription = (string)myDE.Value;

                                TreeNodeWeb node = this.BuildOneTreeNode(strKey, strDescription, "INDX");
                                // Marked as a leaf so the tree offers no expansion for index
                                // items.
                                node.MightHaveChildren = false;
                                Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                            }
                        }
                        else
                        {
                            Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                        }
                    }
                }
                else if (strTemp[0].Equals("Severities"))
                {
                    // Severities and SafetyMessage nodes have no children in the tree; their
                    // content appears only in the detail pane opened by GetNodeInformation.
                    Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                }
                else if (strTemp[0].Equals("SafetyMessage"))
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                }
                else if (strTemp[0].Equals("Resource"))
                {
                    // sSystemName goes in by ref so LoadLocalString can replace the X:-prefixed
                    // default with the localized label for the given key.
                    string sSystemName = "X:Labor";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Labor");
                    // Each resource kind prefixes the group ID with a code and '-', e.g.
                    // 'LABR-Resource_12'; GetNodeInformation splits on '-' to pass that code to
                    // the resource applet.
                    string strKey = "LABR-" + nodeId;
                    TreeNodeWeb node = this.BuildOneTreeNode(strKey, sSystemName, "LABR");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                    sSystemName = "X:Tool";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Tool");
                    strKey = "TOOL-" + nodeId;
                    node = this.BuildOneTreeNode(strKey, sSystemName, "TOOL");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                    sSystemName = "X:Vehicle";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Vehicle");
                    strKey = "VEH-" + nodeId;
                    node = this.BuildOneTreeNode(strKey, sSystemName, "VEH");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                    sSystemName = "X:Extra Item";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_ExtraItem");
                    strKey = "EXTRAITEM-" + nodeId;
                    node = this.BuildOneTreeNode(strKey, sSystemName, "ExtraItem");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                    
                    sSystemName = "X:Plant Equipment";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_PlantEquipment");
                    strKey = "PEQ-" + nodeId;
                    node = this.BuildOneTreeNode(strKey, sSystemName, "PEQ");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                    
                    sSystemName = "X:Fleet Equipment";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_FleetEquipment");
                    strKey = "FEQ-" + nodeId;
                    node = this.BuildOneTreeNode(strKey, sSystemName, "FEQ");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                    
                    sSystemName = "X:Contractor";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Contractor");
                    strKey = "CONT-" + nodeId;
                    node = this.BuildOneTreeNode(strKey, sSystemName, "CONT");
                    Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                }
                else if (strTemp[0].IndexOf("Resource") > 0)
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                }
                else if (strTemp[0].Equals("Details"))
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                }
                else if (strTemp[0].Equals("CompDef"))
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                }
                else
                {
                    // An empty first part, as in an ID starting with '_', leaves strType null, so
                    // the node ends as a leaf below.
                    if (strTemp[0] != null && strTemp[0] != "")
                    {
                        iServInspTypeKey = Converter.CastToInt(strTemp[0]);
                        strType = strTemp[1];
                    }

                    // Show the node type so that the node can be added properly
                    if (strType == "SIT")
                    {
                        IComponent compTemp = CompList.GetByID("ServiceInspType");
                        if (compTemp != null)
                        {
                            compTemp.SetProperty("InspectionTypeKey", iServInspTypeKey);
                            // Loading the type lets ObservationSetting be read below; the load
                            // Result is added into the one returned, and the child nodes are added
                            // either way.
                            myResult += compTemp.LoadByKey();

                            string sSystemName = "X:Detail Page";
                            Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_DetailPage");
                            // Group IDs reuse the type key. Type 12 gets 'Details_12', 'Index_12',
                            // 'Observation_12', 'SafetyMessage_12' and possibly 'Resource_12',
                            // each matched by prefix in GetNodeInformation and in this method.
                            string strKey = "Details_" + iServInspTypeKey;
                            TreeNodeWeb node = this.BuildOneTreeNode(strKey, sSystemName, "DTL");
                            Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                            sSystemName = "X:Index";
                            Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Index");
                            strKey = "Index_" + iServInspTypeKey;
                            node = this.BuildOneTreeNode(strKey, sSystemName, "NDXG");
                            Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                            InspectionObservation observationFlag =
                                (InspectionObservation)compTemp.GetProperty("ObservationSetting");

                            // The Observation group is added only when the loaded type's setting
                            // is anything other than NoObservationRequired.
                            if (observationFlag != InspectionObservation.NoObservationRequired)
                            {
                                sSystemName = "X:Observation";
                                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Observation");
                                strKey = "Observation_" + iServInspTypeKey;
                                node = this.BuildOneTreeNode(strKey, sSystemName, "DEFG");
                                Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                            }

                            sSystemName = "X:Safety Messages";
                            Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_SafetyMessages");
                            strKey = "SafetyMessage_" + iServInspTypeKey;
                            node = this.BuildOneTreeNode(strKey, sSystemName, "SFTY");
                            Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));

                            // The Resources group is added only when the current user passes the
                            // server licence check for the named module.
                            if (CurrentUser.HasPurchasedServerLicense
                                    ("Work Management"))
                            {
                                sSystemName = "X:Resources";
                                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Resources");
                                strKey = "Resource_" + iServInspTypeKey;
                                node = this.BuildOneTreeNode(strKey, sSystemName, "RSRC");
                                Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                            }
                        }
                    }
                    else if (strType == "OBS")
                    {
                        string sSystemName = "X:Severities";
                        Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_Severities");
                        // Severity groups are keyed by the observation key; '7_OBS' yields
                        // 'Severities_7', which GetNodeInformation uses as
                        // ObservationDefinitionKey.
                        string strKey = "Severities_" + iServInspTypeKey;
                        TreeNodeWeb node = this.BuildOneTreeNode(strKey, sSystemName, "ODG");
                        node.MightHaveChildren = false;
                        Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
                    }
                    else
                    {
                        // Any other kind, including 'SINDX' items, gets no children.
                        Page.AddCommand(new CmdNoMoreTreeNodes("condInspTree", nodeId));
                    }
                }
            }
            else
            {
                // Expanding 'Root' adds the single RootNode, labelled with the localized
                // inspection-types text.
                string sSystemName = "X:Inspection Types";
                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref sSystemName, this, "ChildNodeDisplay_InspectionTypes");
                TreeNodeWeb node = this.BuildOneTreeNode("RootNode", sSystemName, "ROOT");
                Page.AddCommand(new CmdAddTreeNode("condInspTree", nodeId, node));
            }

            return myResult;
        }

	}
}
