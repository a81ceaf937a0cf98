/*
 * Drives a modal popup that defines a lane type under a roadway type. InitView opens the window
 * and keeps the tree node ID in state. SetDefaultValues and InitialLoad put a lane type and a
 * metadata table into the component list under the keys LaneType and Table. CreateLaneTypeSaveRule
 * reads both back to check for a duplicate, then adds or updates and commits. Child popups for
 * copying a lane type, picking a validation list and editing a detail page report back through
 * callbacks that replace or change the same entries. The state values treeNodeID and PageToDelete
 * carry data between requests and are cleared on cleanup.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.ServerApplication;
using Welririx.Core.Business;
using Welririx.Core.Printing;
using Welririx.Core.Printing.Output;
using Welririx.Core.Messaging;
using Welririx.Core.Messaging.Events;
using Welririx.UI.Web;
using Welririx.UI.Web.Printing;
using Welririx.UI.Web.Util;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.MetaData;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    ///     Child applet that creates or edits a lane type of a roadway type.
    /// </summary>
    public class CreateLaneTypeApplet : Welririx.UI.Web.ChildVisualApplet
    {
        public static readonly string AppletName = typeof(CreateLaneTypeApplet).FullName;
        #region Properties
        protected override string PageUrl { get { return this.PagePath + "/CreateLaneType.aspx"; } }
        /// <summary>
        /// Keys under which the lane type and the metadata table are stored in CompList; every
        /// method here looks the components up by these two keys.
        /// </summary>
        protected const string bo_LaneType = "LaneType";
        protected const string bo_DBTable = "Table";
        #endregion

        public CreateLaneTypeApplet() : base()
        {
        }

        /// <summary>
        /// Clean up any states that we are concerned about.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // InitView writes treeNodeID and DetailPageAppletClosed writes PageToDelete; clearing
            // them keeps a later popup from seeing an old tree node or a pending page deletion.
            ClearStateValue("treeNodeID");
            ClearStateValue("PageToDelete");

            base.CleanUpStateSettings();
        }

        public Result InitView(string treeNodeID)
        {
            Result Result = Result.Success;

            // Open the popup.
            IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            string title = "";
            // A Roadway component is created here and passed as the owner for the localized title
            // lookup.
            ServerApplication.Strings.LoadLocalString(ref title, roadway, "CreateLaneTypeApplet_LaneTypeDef");

            // Opens the page as a 640 by 279 modal window and stores the node ID so the save and
            // close rules can read it on later requests.
            OpenModalWindow(PageUrl, 640, 279, title);
            SaveStateValue("treeNodeID", treeNodeID);

            return Result;
        }

        public Result InitView(string treeNodeID, ILaneType laneType)
        {
            // Remove old bo, then replace with new bo - ILaneType.
            ILaneType oldbo = (ILaneType)CompList.GetByID(bo_LaneType);
            CompList.Remove(oldbo, bo_LaneType);

            CompList.Add(laneType, bo_LaneType);

            return InitView(treeNodeID);
        }

        /// <summary>
        /// Sets up the default component, collection, or simple type parameter values with non-Result values.
        /// Default values may come from the component types of the collections
        /// or may have been defined within the applet.
        /// </summary>
        protected override Welririx.Core.Result SetDefaultValues()
        {
            Welririx.Core.Result Result = base.SetDefaultValues();

            if (Result.IsSuccess)
            {
                // Registers a fresh lane type and a metadata table under their keys; InitialLoad
                // and the save rule expect both entries to exist.
                ILaneType laneType = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
                laneType.AutoLoad = false;
                laneType.ProcessCollectionsRecursively = true;
                CompList.Add(laneType, bo_LaneType);

                CompList.Add("Welririx.MetaData.Table", bo_DBTable);
            }

            return Result;
        }

        protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result Result = Welririx.Core.Result.Success;

            ILaneType laneType = (ILaneType)CompList.GetByID(bo_LaneType);
            ITable dbTable = (ITable)CompList.GetByID(bo_DBTable);
            // The lane type's ValidationList value serves as the table key, so the table it refers
            // to is loaded; an error from Load is added to the result rather than thrown.
            dbTable.Key = laneType.ValidationList;

            Result += dbTable.Load();

            return Result;
        }

        public Result CreateLaneTypeSaveRule()
        {
            // Get the bo roadway type key
            string treeNodeID = (String)GetStateValue("treeNodeID");

            Result Result = Result.Success;
            ILaneType laneType = (ILaneType)CompList.GetByID(bo_LaneType);
            ITable dbTable = (ITable)CompList.GetByID(bo_DBTable);

            // The validation list is reset first. It ends up non-zero only if the table ID entered
            // on the page loads a table, so an empty ID or a lookup with no data clears the link.
            laneType.ValidationList = 0;

            if (dbTable.CommonID.Length > 0)
            {
                Result += dbTable.LoadByID();
                if (Result.IsSuccess && !Result.IsNoDataFound)
                {
                    laneType.ValidationList = dbTable.Key;
                }
            }

            // Check if the lane type already has a lane type key assigned.
            bool allowEdit = false;
            bool alreadyExists = false;
            // A lane key above 1 is treated as an existing record to update. Otherwise the lane
            // types of the roadway type are loaded and compared by Code to find a duplicate.
            if (laneType.LaneKey > 1)
            {
                allowEdit = true;
            }
            else
            {
                ILaneTypeCollection laneTypeCollection = (ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
                // The roadway type key is the text after the first dot of the node ID, so "RT.12"
                // gives 12. With no dot, IndexOf returns -1 and the whole string is parsed;
                // non-numeric text makes Int32.Parse throw.
                laneTypeCollection.RoadwayType = Int32.Parse(treeNodeID.Substring(treeNodeID.IndexOf(".") + 1));

                Result += laneTypeCollection.Load();
                foreach (ILaneType item in laneTypeCollection)
                {
                    if (item.Code == laneType.Code)
                    {
                        alreadyExists = true;
                    }
                }
            }

            // Runs for both add and update, so the saved lane type is tied to the roadway type of
            // the current tree node.
            laneType.RoadwayType.RoadwayTypeKey = Int32.Parse(treeNodeID.Substring(treeNodeID.IndexOf(".") + 1));

            // Check for duplicate
            if (!allowEdit && alreadyExists)
            {
                string message = "";
                ServerApplication.Strings.LoadLocalString(ref message,
                    NewComponent("Welririx.AssetManagement.Roadway.Roadway"),
                    "CreateLaneTypeApplet_CodeAlreadyTaken",
                    laneType.Code);

                // A duplicate is reported as a validation message on the code edit box, and
                // nothing is saved or closed, so the user can change the code.
                Result = this.Page.AddCommand(new CmdSetValidationMsg("ebMRKtypeCode", message));
            }
            else
            {
                // The add or update runs inside the named transaction. It is committed only if the
                // begin and the write both succeeded; otherwise it is rolled back.
                Result += laneType.BeginTransaction("CreateLaneType");

                if (Result.IsSuccess)
                {
                    if (allowEdit)
                    {
                        Result += laneType.Update();
                    }
                    else
                    {
                        Result += laneType.Add();
                    }
                }

                if (Result.IsSuccess)
                {
                    Result = laneType.CommitTransaction("CreateLaneType");

                    // PageToDelete is set by DetailPageAppletClosed when the detail page action
                    // was a delete.
                    object detailPage = GetStateValue("PageToDelete");
                    if (detailPage != null && ((String)detailPage).Length > 0)
                    {
                        RemoveAgencyPageExtension((String)detailPage);
                    }

                    // Closes the popup and passes the tree node ID back to the caller.
                    CloseModalView(true, treeNodeID);
                }
                else
                {
                    laneType.RollBackTransaction("CreateLaneType");
                    IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string message = "";
                    ServerApplication.Strings.LoadLocalString(ref message, roadway, "LaneTypeCreationFailed", laneType.Code);
                    OpenMessageBox(message);
                    // The failure message is shown, and then the result is thrown as a
                    // ResultException, so this branch never returns normally.
                    throw new ResultException(Result);
                }

            }
            return Result;
        }

        public Result CreateLaneTypeCloseRule()
        {
            string treeNodeID = (string)GetStateValue("treeNodeID");
            // Closes without saving, passing back the same tree node ID as a successful save.
            return CloseModalView(true, treeNodeID);
        }

        public Result LaneTypePopupSearch()
        {
            // The single true argument goes to the lane type popup applet, and its return values
            // arrive in LaneTypePopupClosed.
            object[] parameters = { true };
            return CallChildApplet("Welririx.AssetManagement.Roadway.LaneTypePopupApplet",
                new Welririx.UI.Web.Events.EventDelegate(LaneTypePopupClosed), parameters);
        }

        public Result LaneTypePopupClosed(params object[] val)
        {
            Result result = Welririx.Core.Result.Success;

            if (val.Length > 0)
            {
                ILaneType laneTypeTemplate = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
                // val[0] is cast to the key of the chosen lane type. That lane type is loaded as a
                // template and copied, and the copy's key is reset to 0, so the save rule takes
                // the add path instead of updating the template.
                laneTypeTemplate.LaneKey = (int)val[0];
                result = laneTypeTemplate.LoadByKey();
                if (!result.IsNoDataFound)
                {
                    ILaneType newLaneType = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
                    newLaneType.CopyFrom(laneTypeTemplate);
                    newLaneType.LaneKey = 0;
                    newLaneType.RoadwayType = null;

                    ILaneType oldbo = (ILaneType)CompList.GetByID(bo_LaneType);
                    // Removes the old entry only if one is present, then stores the copy under the
                    // same key.
                    if (oldbo != null)
                    {
                        CompList.Remove(oldbo, bo_LaneType);
                    }
                    CompList.Add(newLaneType, bo_LaneType);
                }
            }

            return result;
        }

        public Result DetailPageAppletClosed(params object[] val)
        {
            Result result = Result.Success;
            ILaneType laneType = (ILaneType)CompList.GetByID(bo_LaneType);

            if (val.Length > 0)
            {
                // val[0] holds the detail page value and val[1] the action. Add and edit only set
                // DetailPage. A delete also stores val[2] as PageToDelete when it is non-empty and
                // clears it otherwise; the save rule reads it after committing.
                if ((int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Add ||//Add
                    (int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Edit)//Update
                {
                    laneType.DetailPage = (string)val[0];
                }
                if ((int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Delete)//Delete -> need to remove
                {
                    laneType.DetailPage = (string)val[0];
                    if (((String)val[2]).Length > 0)
                    {
                        SaveStateValue("PageToDelete", val[2]);
                    }
                    else
                    {
                        ClearStateValue("PageToDelete");
                    }
                }
            }

            return result;
        }

        public Result CallDetailPagePopup()
        {
            // Passes "Lane" and the current lane type to the detail page applet; its results
            // arrive in DetailPageAppletClosed.
            return CallChildApplet("Welririx.AssetManagement.Roadway.DetailPageApplet",
                       new Welririx.UI.Web.Events.EventDelegate(DetailPageAppletClosed),
                       "Lane",
                       (ILaneType)CompList.GetByID(bo_LaneType));
        }

        [Obsolete("This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(string PageClass)
        {
            Result result = Result.Success;

            return result;
        }

        /// <summary>
        /// Opens the validation list popup applet with the current table id.
        /// </summary>
        /// <returns></returns>
        public Result ValidationListPopup()
        {
            Result Result = Result.Success;
            ITable dbTable = (ITable)CompList.GetByID(bo_DBTable);
            // Hands the current table ID to the validation list popup; the chosen key returns
            // through OnReturnFromValidationListPopup.
            Result += CallChildApplet("Welririx.AssetManagement.Roadway.ValidationListPopupApplet",
                                     new Welririx.UI.Web.Events.EventDelegate(OnReturnFromValidationListPopup),
                                     dbTable.CommonID);
            return Result;
        }

        /// <summary>
        /// Event Receiver.  Called by the popup applet to inform validation list data.
        /// </summary>
        /// <param name="parameter">
        /// The parameters:
        /// a) key of the validation list
        /// </param>
        /// <returns>The Result</returns>
        public Result OnReturnFromValidationListPopup(params object[] parameter)
        {
            Result Result = Result.Success;
            // Only an int first parameter is used. A null, empty or non-int parameter leaves the
            // table unchanged and returns success.
            if (parameter != null && parameter.Length > 0 && parameter[0] is int)
            {
                ITable dbTable = (ITable)CompList.GetByID(bo_DBTable);
                // Loads the table by the chosen key and writes its ID into the ebDBTableID control
                // on the page.
                dbTable.Key = Converter.CastToInt(parameter[0]);
                Result += dbTable.LoadByKey();
                Result += SetControlValueContaining("ebDBTableID", dbTable.CommonID);
            }
            return Result;
        }
    }
}
