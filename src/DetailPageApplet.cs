using System;
using Welririx.Core;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Applet;
using Welririx.Core.Attributes;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data;
using Welririx.Core.Business.EnhancedAttributes;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Child applet that lets an administrator create, edit, select or clear the detail page of one
	/// feature type, returning the choice through CloseModalView.
	/// </summary>
	public class DetailPageApplet : ChildVisualApplet
	{
        private const string m_CREATEPAGETITLE = "Create Detail Page";
        private const string m_EDITPAGETITLE = "Edit Detail Page";
        private const string m_DEFAULTPATH = "AssetManagement/Roadway/";

        //used in summary detection checking
        private const string m_FEATTYPEFOUND = "Page is used by: \r\n\r\n";

		public DetailPageApplet()
		{
		}

        protected override Welririx.Core.Result InitialLoad()
        {
            Result myResult = Result.Success;

            // The radio button starts from the state InitView saved: 1 when the feature type has
            // no detail page yet, 2 when it already has one.
            this.SetControlValue("rbaDetail", (string)GetStateValue("RadioBtnSetting"));

            myResult = base.InitialLoad();

            return myResult;
        }

        /// <summary>
        /// Clears every state value InitView saved, so a later InitView for another feature type
        /// starts from nothing carried over.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue("RadioBtnSetting");
            this.ClearStateValue("PageName");
            this.ClearStateValue("featCat");
            this.ClearStateValue("FeatTypeKey");
            this.ClearStateValue("LinkedBO");
        }

        /// <summary>
        /// featCategory must be asset, attribute, element, lane or marking (any case), and val must
        /// be the matching type interface, or the cast throws.
        /// </summary>
        public Result InitView(string featCategory, object val)
        {
            Result myResult = Result.Success;

            IRoadway roadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            string title = "";

            try
            {
                /// <summary>
                /// The feature types currently may be using a detail page specified for feature attributes. 
                /// To create a new detail page for a feature type, we need to determine its current associated detail page
                /// This function acts to do this, taking a feature category and the feature object as parameters.
                /// <summary>

                string page = "";
                int key = 0;
                // Completed below with the business object name for the category, for example
                // "Welririx.AssetManagement.Roadway." + "Lane" for a lane; the create wizard uses
                // it as the linked object.
                string linkedBO = "Welririx.AssetManagement.Roadway.";

                //Determine the current detail page for the feature type chosen
                switch(featCategory.ToLower())
                {
                    case "asset":
                        IAssetType asset = (IAssetType) val;
                        page = asset.DetailPage;
                        key = asset.AssetTypeKey;
                        linkedBO += "RoadwayAsset";
                        break;
                    case "attribute":
                        IAttributeType attribute = (IAttributeType) val;
                        page = attribute.DetailPage;
                        key = attribute.AttributeTypeKey;
                        linkedBO += "RWAttribute";
                        break;
                    case "element":
                        IElementType element = (IElementType) val;
                        page = element.DetailPage;
                        key = element.ElementKey;
                        linkedBO += "Element";
                        break;
                    case "lane":
                        ILaneType lane = (ILaneType) val;
                        page = lane.DetailPage;
                        key = lane.LaneKey;
                        linkedBO += "Lane";
                        break;
                    case "marking":
                        IMarkingType marking = (IMarkingType) val;
                        page = marking.DetailPage;
                        key = marking.MarkingKey;
                        linkedBO += "Marking";
                        break;
                }

                //Determine the current radio button value to display based on the prior determination of the detail page use.
                int rbSetting = 1;
                // An unknown category leaves page empty, so the dialog opens on option 1 with key
                // 0.
                if (page.Length > 0)
                {
                    rbSetting = 2; //detail page attributed to be used already, so match this radio button setting
                }

                //store all the state settings to Save on reloads etc
                this.SaveStateValue("RadioBtnSetting", rbSetting.ToString());
                this.SaveStateValue("PageName", page);
                this.SaveStateValue("featCat", featCategory);
                this.SaveStateValue("FeatTypeKey", key);
                this.SaveStateValue("LinkedBO", linkedBO);

                //Load the title of the window
                ServerApplication.Strings.LoadLocalString(ref title, roadway, "DetailPageApplet_FeatureTypeDetail");

                // Any exception thrown here is caught and dropped, and the method still returns
                // Success with no window opened.
                myResult = this.OpenModalWindow(PagePath + "/" + "DetailPageDialog.aspx", 320, 236, title);

            }
            catch (Exception ex)
            {
            }

            return myResult;
        }

        /// <summary>
        /// True when a feature type of the same category other than the current one (FeatTypeKey)
        /// uses this page, or when the check cannot be completed; the matching text gathered in
        /// SummaryCheck is never returned.
        /// </summary>
        private bool IsPageInUse(string page)
        {
            bool myResult = false;
            Result result = Result.Success;
            string SummaryCheck = "";

            IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");

            string keyString = "";
            string descString = "";
            string[] key = new string[1];
            string[] desc = new string[1];

            try
            {
                string featCat = (string)GetStateValue("featCat");
                // Unboxing to int needs the value InitView saved; if the state is gone this
                // throws, the catch drops it, and the method returns true.
                int featKey = (int)GetStateValue("FeatTypeKey");

                SummaryCheck = m_FEATTYPEFOUND;

                switch(featCat.ToLower())
                {
                    case "asset":
                        IAssetTypeCollection assets = (IAssetTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");

                        result = assets.Load();

                        // The null check comes after Load has already been called on the
                        // collection, so it can never catch a missing component.
                        if (result.IsSuccess && assets != null)
                        {
                            //Check for assets that have this unique page, but dont return ones that match itself.
                            foreach (IAssetType asset in assets)
                            {
                                // Leaving out the current key means a page used only by the
                                // feature type being edited counts as not in use.
                                if (asset.DetailPage == page && asset.AssetTypeKey != featKey)
                                {
                                    //Add the unique name to the summary check string
                                    key[0] = asset.AssetTypeKey.ToString();
                                    desc[0] = asset.AssetTypeKey_Reference.Description;

                                    // The key and the description are each formatted through a
                                    // localized string with a single argument held in the
                                    // one-element arrays above.
                                    ServerApplication.Strings.LoadLocalString(ref keyString, roadway, "DetailPageApplet_AssetKey", key);
                                    ServerApplication.Strings.LoadLocalString(ref descString, roadway, "DetailPageApplet_AssetType", desc);

                                    SummaryCheck += keyString;
                                    SummaryCheck += descString;

                                    // Reset so a failed load of the next string cannot append this
                                    // entry's text a second time.
                                    keyString = "";
                                    descString = "";

                                    myResult = true;
                                }
                            }
                        }
                        break;
                    case "attribute":
                        IAttributeTypeCollection attributes = (IAttributeTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");

                        result = attributes.Load();

                        if (result.IsSuccess && attributes != null)
                        {
                            //Check for attributes that have this unique page, but dont return ones that match itself.
                            foreach (IAttributeType att in attributes)
                            {
                                if (att.DetailPage == page && att.AttributeTypeKey != featKey)
                                {
                                    //Add the unique name to the summary check string
                                    key[0] = att.AttributeTypeKey.ToString();
                                    desc[0] = att.Code;

                                    ServerApplication.Strings.LoadLocalString(ref keyString, roadway, "DetailPageApplet_AttributeKey", key);
                                    ServerApplication.Strings.LoadLocalString(ref descString, roadway, "DetailPageApplet_AttributeType",  desc);

                                    SummaryCheck += keyString;
                                    SummaryCheck += descString;

                                    keyString = "";
                                    descString = "";

                                    myResult = true;
                                }
                            }
                        }
                        break;
                    case "element":
                        IElementTypeCollection elements = (IElementTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");

                        result = elements.Load();

                        if (result.IsSuccess && elements != null)
                        {
                            //Check for elementss that have this unique page, but dont return ones that match itself.
                            foreach (IElementType elem in elements)
                            {
                                if (elem.DetailPage == page && elem.ElementKey != featKey)
                                {
                                    //Add the unique name to the summary check string
                                    key[0] = elem.ElementKey.ToString();
                                    desc[0] = elem.Code;

                                    ServerApplication.Strings.LoadLocalString(ref keyString, roadway, "DetailPageApplet_ElementKey", key);
                                    ServerApplication.Strings.LoadLocalString(ref descString, roadway, "DetailPageApplet_ElementType", desc);

                                    SummaryCheck += keyString;
                                    SummaryCheck += descString;

                                    keyString = "";
                                    descString = "";

                                    myResult = true;
                                }
                            }
                        }
                        break;
                    case "lane":
                        ILaneTypeCollection lanes = (ILaneTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");

                        result = lanes.Load();

                        if (result.IsSuccess && lanes != null)
                        {
                            //Check for lanes that have this unique page, but dont return ones that match itself.
                            foreach (ILaneType lane in lanes)
                            {
                                if (lane.DetailPage == page && lane.LaneKey != featKey)
                                {
                                    //Add the unique name to the summary check string
                                    key[0] = lane.LaneKey.ToString();
                                    desc[0] = lane.Code;

                                    ServerApplication.Strings.LoadLocalString(ref keyString, roadway, "DetailPageApplet_LaneKey", key);
                                    ServerApplication.Strings.LoadLocalString(ref descString, roadway, "DetailPageApplet_LaneType", desc);

                                    SummaryCheck += keyString;
                                    SummaryCheck += descString;

                                    keyString = "";
                                    descString = "";

                                    myResult = true;
                                }
                            }
                        }
                        break;
                    case "marking":
                        IMarkingTypeCollection markings = (IMarkingTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");

                        result = markings.Load();

                        if (result.IsSuccess && markings != null)
                        {
                            //Check for markings that have this unique page, but dont return ones that match itself.
                            foreach (IMarkingType mark in markings)
                            {
                                if (mark.DetailPage == page && mark.MarkingKey != featKey)
                                {
                                    //Add the unique name to the summary check string
                                    key[0] = mark.MarkingKey.ToString();
                                    desc[0] = mark.Code;

                                    ServerApplication.Strings.LoadLocalString(ref keyString, roadway, "DetailPageApplet_MarkingKey", key);
                                    ServerApplication.Strings.LoadLocalString(ref descString, roadway, "DetailPageApplet_MarkingType",  desc);


                                    SummaryCheck += keyString;
                                    SummaryCheck += descString;

                                    keyString = "";
                                    descString = "";

                                    myResult = true;
                                }
                            }
                        }
                        break;
                }

                if (!result.IsSuccess)
                {
                    myResult = true;
                }
            }
            catch (Exception ex)
            {
                myResult = true;
            }

            return myResult;
        }

        /// <summary>
        /// The radio value is the step: 1 create, 2 edit, 3 select, 4 clear. Creating and selecting
        /// close this dialog from their callbacks; clearing closes it here.
        /// </summary>
        public Result OnNext()
        {
            Result myResult = Result.Success;

            string path = m_DEFAULTPATH;

            //If radio button settings change, add to this select case.

            int selectedRB = int.Parse((string)GetControlValue(GetDecoratedName("rbaDetail")));
            string page = (string) GetStateValue("PageName");
            string title = "No description yet.";

            string linkedBO = (string) GetStateValue("LinkedBO");
            string fCat = (string)GetStateValue("featCat");



            switch(selectedRB)
            {
                case 1:    //Create a new page
                    myResult = this.CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new EventDelegate(DetailCreatePageClosed), m_CREATEPAGETITLE, linkedBO, "Welririx.AssetManagement.Roadway.DetailsPopupApplet", path);
                    break;
                case 2:    //Edit a page
                    // Editing needs an existing page, so with an empty PageName nothing happens
                    // and the dialog stays open.
                    if (page.Length > 0)   //Only if something is selected
                    {
                        myResult = this.CallChildApplet("Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), false, page, m_EDITPAGETITLE, title);
                    }
                    break;
                case 3:   //Select a page
                    myResult = this.CallChildApplet("Welririx.AssetManagement.Roadway.DetailsPopupApplet", new EventDelegate(SelectDetailPageClosed), fCat);
                    break;
                case 4:   //Clear the page entry if supplied
                    if (page.Length > 0)
                    {
                        // Slot 0 stays empty to clear the reference, slot 1 is the process code 4,
                        // and slot 2 is the page name, filled only when no other feature type uses
                        // it.
                        object[] dataReturn = new object[3] { "", (int)Enumerators.eDetailPageUpdateActions.Delete, "" }; //0 is the detail page to update in the feature type, 1 is the process (1, 2, 3, 4 as
                                                                            //created, edit, select, clear
                        if (!IsPageInUse(page))
                        {
                            dataReturn[2] = page;
                        }

                        base.CloseModalView(dataReturn);
                    }
                    break;
            }

            return myResult;
        }

        /// <summary>
        /// Editing changes only the page content, not which page the feature type points to, so
        /// there is nothing to return.
        /// </summary>
        public Result DetailEditPageClosed(params object[] val)
        {
            Result myResult = Result.Success;

            //no need to do anything here, edit only opens the existing page and does apply any change to it itself.  No detail page
            //reference changed here.

            return myResult;
        }
 
        public Result SelectDetailPageClosed(params object[] val)
        {
            Result myResult = Result.Success;
            object[] dataReturn = new object[2] { "", (int)Enumerators.eDetailPageUpdateActions.Edit};

            // val[1] is read once val has at least one entry; a one-element reply makes it throw
            // IndexOutOfRangeException.
            if (val.Length > 0 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
            {
                // Joins the two parts with a dot; for example "Roadway" and "Detail" give
                // "Roadway.Detail". The selection popup splits DETAILPG at its last dot in the
                // same way.
                dataReturn[0] = val[0].ToString() + '.' + val[1].ToString(); //0 is the detail page to update in the feature type, 1 is the process (1, 2, 3 as
                                                                             //created, edit, select
                base.CloseModalView(dataReturn);
            }

            return myResult;
        }

        /// <summary>
        /// Called when the create wizard closes; it returns process code 1 with the new page name
        /// joined in the same way as a selected page.
        /// </summary>
        public Result DetailCreatePageClosed(params object[] val)
        {
            Result myResult = Result.Success;
            object[] dataReturn = new object[2] { "", (int)Enumerators.eDetailPageUpdateActions.Add };

            // An empty reply, for example from a cancelled wizard, leaves the dialog open.
            if (val.Length > 0 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
            {
                dataReturn[0] = val[0].ToString() + '.' + val[1].ToString(); //0 is the detail page to update in the feature type, 1 is the process (1, 2, 3 as
                                                                             //created, edit, select
                base.CloseModalView(dataReturn);
            }
            return myResult;
        }
    }
}
