/*
 * Drives a modal popup for defining a distance marker type. InitView opens the window and
 * remembers the tree node, SetDefaultValues puts a blank marker type in CompList under the
 * "DMType" key, and InitialLoad fills the page's unit-of-measure list from the configuration file.
 * The save rule adds or updates that CompList entry in a transaction. If a source type was picked
 * through the search popup, it then copies that type's distance markers onto the saved one. The
 * popup's close callback records the picked key and swaps in a keyless copy of that type, which
 * the save rule then treats as new.
 */
using System.Xml;
using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Description of CreateDistMarkTypeApplet.
    /// </summary>
    public class CreateDistMarkTypeApplet : Welririx.UI.Web.ChildVisualApplet
    {
        public static readonly string AppletName = typeof(CreateDistMarkTypeApplet).FullName;
        /// <summary>
        /// Key of the marker type being edited in CompList; the save rule and both swap methods
        /// depend on it naming the same entry.
        /// </summary>
        protected const string bo_DMType = "DMType";
        /// <summary>
        /// Appended directly to ServerApplication.Path in InitialLoad, so the leading slash
        /// supplies the separator.
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";

        /// <summary>
        /// Returns the URL for this applet
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return (this.PagePath + "/CreateDistMarkType.aspx");
            }
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public CreateDistMarkTypeApplet()
            : base()
        {
        }

        /// <summary>
        /// Sets up the applet to appear as a popup window
        /// </summary>
        public Result InitView(string treeNodeID)
        {
            Result result = Result.Success;
            // The Roadway component only serves as the context for looking up the localized window
            // title.
            IRoadway dataComp = (IRoadway)this.NewComponent(RoadwayAppletStrings.BO_ROADWAY);
            string title = "";
            Welririx.Core.ServerApplication.Strings.LoadLocalString(ref title, dataComp, "CreateDistMarkTypeApplet_DistMarkTypeDef");

            this.OpenModalWindow(PageUrl, 660, 306, title);

            // Kept in state so the save and close rules can pass the same node to CloseModalView
            // on later requests.
            this.SaveStateValue("treeNodeID", treeNodeID);

            return result;
        }

        /// <summary>
        /// Lets a caller supply an already prepared marker type, which replaces the default one
        /// before the window opens.
        /// </summary>
        public Result InitView(string treeNodeID, IDistanceMarkerType dmType)
        {
            // replace the dmtype in complist with the one from distancemarkertypeapplet
            IDistanceMarkerType compDMType = (IDistanceMarkerType)this.CompList.GetByID(bo_DMType);
            // Removing before adding keeps a single object under bo_DMType.
            this.CompList.Remove(compDMType, bo_DMType);
            this.CompList.Add(dmType, bo_DMType);

            return InitView(treeNodeID);
        }

        protected override Result SetDefaultValues()
        {
            // The marker type is created only if the base defaults succeed.
            Result result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
                // Creating the business object and disable its auto-loading functionality
                IDistanceMarkerType dmType = (IDistanceMarkerType)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
                // With auto-loading off, the new object stays blank until the page fills it.
                dmType.AutoLoad = false;
                dmType.ProcessCollectionsRecursively = true;
                // Adding the business object into the complist
                this.CompList.Add(dmType, bo_DMType);
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;
            // The as-cast gives null on any other page type, and the next line would then throw.
            CreateDistMarkType appletPage = this.Page as CreateDistMarkType;
            DropDownBox ddbUOM = appletPage.UOMbox;

            // Clear UOM combo box items
            ddbUOM.Items.Clear();

            XmlDocument data = null;
            // Load the xml document to read UOMs from
            result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref data);
            if (result.IsSuccess)
            {
                // The leading double slash matches this path at any depth in the document.
                XmlNodeList uomNodeList = data.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");

                foreach (XmlNode node in uomNodeList)
                {
                    // Each UOM node must carry the attribute named by SEARCH_NAME; its value is
                    // resolved against the configured units.
                    Welririx.Core.Configuration.UnitOfMeasure uom = AssetUnitsOfMeasure.GetConfigUOM(RoadwayAppletStrings.UNIT_UOM, node.Attributes[RoadwayAppletStrings.SEARCH_NAME].Value);

                    // Names that do not resolve are skipped; a resolved unit's name serves as both
                    // the item text and the item value.
                    if (uom != null)
                    {
                        // Add items to UOM combo box
                        ddbUOM.Items.Add(new DropDownItem(uom.UnitName, uom.UnitName, string.Empty));
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Called when the Applet is Closed.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Both keys are cleared so a later opening neither returns to an old node nor copies
            // markers from an earlier source.
            this.ClearStateValue("treeNodeID");

            this.ClearStateValue("SourceDMType");

            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Create DistMarkType Save Rule.
        /// </summary>
        /// <returns>Result</returns>
        public Result CreateDistMarkTypeSaveRule()
        {
            string treeNodeID = (string)GetStateValue("treeNodeID");
            Result result = Result.Success;
            IDistanceMarkerType dmType = (IDistanceMarkerType)CompList.GetByID(bo_DMType);

            // Check weather bo has set the key to itself or it is a new component
            // If set then it is an existing one
            bool isExisting = false;

            // Keys above 1 count as existing; a copy taken from the popup has key 0, so it is
            // added rather than updated.
            if (dmType.DistMarkTypeKey > 1)
                isExisting = true;

            result = dmType.Inquire();
            // For a new type, any Inquire result other than no data found is reported as the code
            // already being taken.
            if (!isExisting && !result.IsNoDataFound)
            {
                IRoadway dataComp = (IRoadway)this.NewComponent(RoadwayAppletStrings.BO_ROADWAY);
                string informationMsg = "";
                string[] param = { dmType.Code };
                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref informationMsg, dataComp, "CreateDistMarkTypeApplet_NameAlreadyTaken", param);
                // The message is attached to the code edit box and the method returns without
                // opening a transaction.
                result = Page.AddCommand(new CmdSetValidationMsg("ebDMTcode", informationMsg));
                return result;
            }

            // The transaction name must match the commit and rollback calls below.
            result += dmType.BeginTransaction("CreateDistMarker");

            if (result.IsSuccess)
            {
                if (isExisting == true)
                {
                    result += dmType.Update();
                }
                else
                {
                    result += dmType.Add();
                }
            }

            // Commit the changes
            if (result.IsSuccess)
            {
                // The commit outcome replaces the accumulated result.
                result = dmType.CommitTransaction("CreateDistMarker");
                // Present only after a type was picked in the search popup.
                object sourceKey = GetStateValue("SourceDMType");

                if (sourceKey != null)
                {
                    IDistanceMarkerCollection dmColl = (IDistanceMarkerCollection)NewComponent(RoadwayAppletStrings.BO_DISTANCE_MARKER_COLLECTION);
                    // Loads every marker that belongs to the source type.
                    dmColl.DistMarkTypeKey = (int)sourceKey;
                    dmColl.Load();

                    foreach (IDistanceMarker dM in dmColl)
                    {
                        IDistanceMarker newDistanceMarker = (IDistanceMarker)NewComponent(RoadwayAppletStrings.BO_DISTANCE_MARKER);
                        // Each copy is linked to the newly saved type; only Description and Name
                        // are carried over from the source marker.
                        newDistanceMarker.DistMarkTypeKey = dmType;
                        newDistanceMarker.Description = dM.Description;
                        newDistanceMarker.Name = dM.Name;

                        // Each copied marker commits or rolls back in its own transaction, after
                        // the marker type itself has already been committed.
                        result += newDistanceMarker.BeginTransaction("AddNewDM");

                        if (result.IsSuccess)
                        {
                            result += newDistanceMarker.Add();

                            if (result.IsSuccess)
                            {
                                result += newDistanceMarker.CommitTransaction("AddNewDM");
                            }
                            else
                            {
                                result += newDistanceMarker.RollBackTransaction("AddNewDM");
                            }
                        }
                        else
                        {
                            result += newDistanceMarker.RollBackTransaction("AddNewDM");
                        }
                    }
                }

                // Close the Modal window
                CloseModalView(true, treeNodeID);
            }
            else
            {
                // After rolling back and showing the localized message, the failure is raised as a
                // ResultException.
                dmType.RollBackTransaction("CreateDistMarker");
                IRoadway dataComp = (IRoadway)this.NewComponent(RoadwayAppletStrings.BO_ROADWAY);
                string errormessage = "";
                string[] param = { dmType.Code };
                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref errormessage, dataComp, "DistanceMarkerTypeCreationFailed", param);
                this.OpenMessageBox(errormessage);
                throw new ResultException(result);
            }

            return result;
        }

        /// <summary>
        /// CreateDistMarkType close Rule
        /// </summary>
        /// <returns>Result</returns>
        public Welririx.Core.Result CreateDistMarkTypeCloseRule()
        {
            string treeNodeID = (string)GetStateValue("treeNodeID");
            // Closing without saving also returns to the node stored by InitView.
            return this.CloseModalView(true, treeNodeID);
        }

        /// <summary>
        /// DistanceMarkerTypePopupSearch.
        /// </summary>
        /// <returns>Result</returns>
        public Result DistMarkTypePopupSearch()
        {
            object[] parms = { true };
            // When the search popup closes, control comes back through DistMarkTypePopupClosed.
            return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceMarkerTypePopupApplet", new EventDelegate(DistMarkTypePopupClosed), parms);
        }

        /// <summary>
        /// DistanceMarkerTypePopup Closed.
        /// </summary>
        /// <param name="val"></param>
        /// <returns>Result</returns>
        public Result DistMarkTypePopupClosed(params object[] val)
        {
            Result result = Result.Success;
            // An empty argument list means nothing was picked, so state and CompList stay
            // unchanged.
            if (val.Length > 0)
            {
                // The picked key is stored first, so the save rule copies that type's markers even
                // if the load below finds no data.
                this.SaveStateValue("SourceDMType", val[0]);
                IDistanceMarkerType compItem = (IDistanceMarkerType)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
                // The first argument must be a boxed int, or the cast throws.
                compItem.DistMarkTypeKey = (int)val[0];
                result = compItem.LoadByKey();
                if (!result.IsNoDataFound)
                {
                    IDistanceMarkerType newDMType = (IDistanceMarkerType)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
                    newDMType.CopyFrom(compItem);
                    // Resetting the key to 0 makes the save rule add the copy as a new type; the
                    // roadway type is cleared and left for the user.
                    newDMType.DistMarkTypeKey = 0;
                    newDMType.RoadwayType = null;

                    IDistanceMarkerType compDMType = (IDistanceMarkerType)this.CompList.GetByID(bo_DMType);
                    // The null check allows for no entry being present yet.
                    if (compDMType != null)
                    {
                        this.CompList.Remove(compDMType, bo_DMType);
                    }
                    this.CompList.Add(newDMType, bo_DMType);
                }
            }
            return result;
        }
    }
}
