using System;
using Welririx.Core.Extensions;

namespace Welririx.AssetManagement.Roadway {
    
    
    /// <summary>
    /// This is the CreateElementApplet class.
    /// 
    /// This class holds the state and logic associated with the corresponding aspx
    /// page used to to attach an element to a roadway based on user input.
    /// </summary>
    public class CreateElementApplet : Welririx.UI.Web.ChildVisualApplet {
        
        /// <summary>ElementType constant</summary>
        protected const string bo_ElementType = "ElementType";
        
        /// <summary>Element constant</summary>
        protected const string bo_Element = "Element";
        
        /// <summary>AssetManagement.Config constant</summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";
        
        #region Construction and Initialization
        /// <summary>
        /// Make sure we have the correct aspx page to serve up.
        /// </summary>
        /// <value>PageUrl</value>
        protected override string PageUrl {
            get {
                // The dialog page sits under the base applet's page path; every OpenWindow and
                // AddPageExtensionCollection call in this class uses this URL.
                return base.PagePath+"/CreateElement.aspx";
            }
        }
        
        /// <summary>
        /// CreateElementApplet applet constructor
        /// </summary>
        public CreateElementApplet() : 
                base() {
        }
        #endregion
        
        #region Event Handler Methods
        /// <summary>
        /// This method takes in the needed parameters (the roadway the element is to
        /// be attached to, and the element type) and gets things started.
        /// </summary>
        /// <param name="ElementTypeKey">The element type key</param>
        /// <param name="roadwayKey">The roadway key</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result InitView(int ElementTypeKey, int roadwayKey) {
            // Starts an attach session for a new element. The edit overload also calls this one
            // after it swaps in the stored element, so this code must not replace the element in
            // CompList.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // GetFromFeet, GetToFeet and the save rule reload the roadway from this key, so it
            // must be saved before any of them run.
            this.SaveStateValue("RoadwayKey", roadwayKey);
            // This is the placeholder element that SetDefaultValues added. In the edit path it is
            // already the loaded element, so only its roadway key is set here.
            Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
            element.Roadway.AssetKey = roadwayKey;
            // The dialog is 800 wide and 500 tall. An element type with a detail page adds 200,
            // which makes it 700 tall.
            const int BASE_HEIGHT = 500;
            int dialogHeightOffset = BASE_HEIGHT;
            // Load the elementtype object to get some property settings from it.
            Welririx.AssetManagement.Roadway.IElementType elementType = ((Welririx.AssetManagement.Roadway.IElementType)(this.NewComponent("Welririx.AssetManagement.Roadway.ElementType")));
            elementType.ElementKey = ElementTypeKey;
            // The Result + operator gathers outcomes, so a failed type load carries through to the
            // caller. A failed load also skips the detail page setup.
            result = result + elementType.LoadByKey();
            if (result.IsSuccess 
                        && ((Welririx.AssetManagement.Roadway.IElementTypeBase)(elementType)).DetailPage.Length > 0) {
                // This extra height leaves room for the detail page extension that InitialLoad
                // adds.
                dialogHeightOffset += 200;
                System.Collections.ArrayList PageNames = new System.Collections.ArrayList(0);
                PageNames.Add(((Welririx.AssetManagement.Roadway.IElementTypeBase)(elementType)).DetailPage);
                Welririx.Core.AgencyPageExtensionColl pageExtensions = default(Welririx.Core.AgencyPageExtensionColl);
                result = result + ServerApplication.GetPageExtensionCollection(PageNames, ref pageExtensions);
                if (result.IsSuccess) {
                    // This is kept in state because InitialLoad runs on a later request.
                    // InitialLoad skips the extension when the value is null.
                    this.SaveStateValue("PageExtensions", pageExtensions);
                }
            }
            Welririx.AssetManagement.Roadway.IRoadway r = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
            // The window opens before the keys below are saved. InitialLoad reads ElementTypeKey
            // and the convert flags, so they still have to be in state before the page loads.
            this.OpenWindow(this.PageUrl, 800, dialogHeightOffset);
            this.SaveStateValue("ElementTypeKey", ElementTypeKey);
            // For a new element the boxes start empty. Changing the unit should not rescale them,
            // so both convert flags start false.
            this.SaveStateValue("ConvertFromOnUnitChange", false);
            this.SaveStateValue("ConvertToOnUnitChange", false);
            return result;
        }
        
        /// <summary>
        /// This method takes in the needed parameters (the roadway the element is to
        /// be attached to, and the element type) and gets things started to modify
        /// an existing element.
        /// </summary>
        /// <param name="ElementTypeKey">The element type key</param>
        /// <param name="roadwayKey">The roadway key</param>
        /// <param name="ElementKey">The element key</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result InitView(int ElementTypeKey, int roadwayKey, int ElementKey) {
            // Edit path. The element is loaded by key first so the form shows the stored
            // positions.
            Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.NewComponent("Welririx.AssetManagement.Roadway.Element")));
            element.ElementKey = ElementKey;
            Welririx.Core.Result result = element.LoadByKey();
            // If no stored row is found, the placeholder element stays in place and the session
            // behaves like a create, except that ElementKey is saved.
            if (!result.IsNoDataFound) {
                // The component IS stored already (we're modifying it), so REPLACE
                // the copy we had (nothing was finalized) with what was stored.
                Welririx.AssetManagement.Roadway.IElement OldElement = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                this.CompList.Remove(OldElement, bo_Element);
                // The list is keyed by bo_Element. Every handler fetches the element through this
                // ID, so the old entry must be removed before the loaded one is added under the
                // same ID.
                this.CompList.Add(element, bo_Element);
            }
            // The inner InitView saves both convert flags as false. This overload must set them to
            // true afterwards, so this order matters.
            result = result + InitView(ElementTypeKey, roadwayKey);
            this.SaveStateValue("ElementKey", ElementKey);
            // Stored values are already shown in the boxes. Changing the unit should rescale them
            // instead of leaving the number unchanged.
            this.SaveStateValue("ConvertFromOnUnitChange", true);
            this.SaveStateValue("ConvertToOnUnitChange", true);
            return result;
        }
        
        /// <summary>
        /// This method takes in the needed parameters (the roadway the element is to
        /// be attached to, and the element type) and gets things started.  Plus,
        /// there's reference point stuff...
        /// </summary>
        /// <param name="ElementTypeKey">The element type key</param>
        /// <param name="roadwayKey">The roadway key</param>
        /// <param name="refPointFeet">The reference point feet</param>
        /// <param name="refPtID">The reference point id</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result InitView(int ElementTypeKey, int roadwayKey, double refPointFeet, string refPtID) {
            // The reference point is saved before the inner InitView runs, so it is in state when
            // InitialLoad shows the reference point box and adds the RPTS/RPTE choices.
            this.SaveStateValue("ReferencePt", refPointFeet);
            this.SaveStateValue("ReferencePtID", refPtID);
            return this.InitView(ElementTypeKey, roadwayKey);
        }
        
        /// <summary>
        /// This method takes in the needed parameters (the roadway the element is to
        /// be attached to, and the element type) and gets things started.  Modifying
        /// an existing element, and there's reference point stuff...
        /// </summary>
        /// <param name="ElementTypeKey">The element type key</param>
        /// <param name="roadwayKey">The roadway key</param>
        /// <param name="ElementKey">The element key</param>
        /// <param name="refPointFeet">The reference point feet</param>
        /// <param name="refPtID">The reference point id</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result InitView(int ElementTypeKey, int roadwayKey, int ElementKey, double refPointFeet, string refPtID) {
            // The state is saved before delegating, for the same reason as the create overload.
            // Here the edit overload's flag setup also runs.
            this.SaveStateValue("ReferencePt", refPointFeet);
            this.SaveStateValue("ReferencePtID", refPtID);
            return this.InitView(ElementTypeKey, roadwayKey, ElementKey);
        }
        
        /// <summary>
        /// This is where we'll specify all the defaults (as needed) for the
        /// components and collections handled in the replicate.
        /// </summary>
        /// <returns>Success or fail result</returns>
        protected override Welririx.Core.Result SetDefaultValues() {
            // The base defaults come first. The element is added only if they succeed.
            Welririx.Core.Result result = base.SetDefaultValues();
            if (result.IsSuccess) {
                Welririx.AssetManagement.Roadway.IElement newElement = ((Welririx.AssetManagement.Roadway.IElement)(this.NewComponent("Welririx.AssetManagement.Roadway.Element")));
                // AutoLoad is off so the empty placeholder is not fetched. The edit InitView loads
                // and replaces it explicitly.
                newElement.AutoLoad = false;
                newElement.ProcessCollectionsRecursively = true;
                this.CompList.Add(newElement, bo_Element);
            }
            return result;
        }
        
        /// <summary>
        /// This method does all the nitty gritty setting of the drop downs and
        /// just generally polishing off the page for load.
        /// </summary>
        /// <returns>Success or fail result</returns>
        protected override Welririx.Core.Result InitialLoad() {
            // Builds the page from the element type, the unit configuration and distance markers,
            // then fills the start and end boxes in the user's preferred unit.
            Welririx.AssetManagement.Roadway.CreateElementPage page = ((Welririx.AssetManagement.Roadway.CreateElementPage)(this.Page));
            Welririx.UI.Web.Controls.DropDownBox startDDB = page.DistFromUOMBox;
            Welririx.UI.Web.Controls.DropDownBox endDDB = page.DistToEndUOMBox;
            Welririx.UI.Web.Controls.DropDownBox offsetDDB = page.OffsetUOMBox;
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            object pageExtensionValue = this.GetStateValue("PageExtensions");
            if ((pageExtensionValue != null)) {
                Welririx.Core.AgencyPageExtensionColl pageExtensions = ((Welririx.Core.AgencyPageExtensionColl)(pageExtensionValue));
                result = result + this.AddPageExtensionCollection(this.PageUrl, pageExtensions);
            }
            Welririx.AssetManagement.Roadway.IElementType elementType = ((Welririx.AssetManagement.Roadway.IElementType)(this.NewComponent("Welririx.AssetManagement.Roadway.ElementType")));
            elementType.ElementKey = ((int)(this.GetStateValue("ElementTypeKey")));
            result = result + elementType.LoadByKey();
            // This compares the object reference to NoDataFound, not IsNoDataFound. Any other
            // result, including a failure, still runs the type-dependent setup.
            if (!object.ReferenceEquals(result, Welririx.Core.Result.NoDataFound)) {
                // PopupROWPSelector and ValidationTablePopup read the type back through
                // bo_ElementType, so it must be registered here.
                this.CompList.Add(elementType, bo_ElementType);
                switch (elementType.AttachmentMethod) {
                    // "P" is a point attachment. Only a start distance and one offset are kept,
                    // and the end box is hidden and not required. The save rule treats "P" the
                    // same way.
                    case "P":
                        page.DistanceToEndBox.Visible = false;
                        page.DistanceToEndBox.Required = false;
                        page.DistToEndUOMBox.IsVisible = false;
                        page.DistToEndUOMBox.Required = false;
                        page.OffsetToBox.Visible = false;
                        page.OffsetFromBox.LabelText = "Offset";
                        page.DistanceToStartBox.LabelText = "Distance";
                        break;
                    // "R" is a range. Both ends are visible and required.
                    case "R":
                        page.DistanceToEndBox.Visible = true;
                        page.DistanceToEndBox.Required = true;
                        page.DistToEndUOMBox.IsVisible = true;
                        page.DistToEndUOMBox.Required = true;
                        page.OffsetToBox.Visible = true;
                        break;
                    // Any other code shows the end fields but leaves them optional. When the end
                    // is left blank, the save rule copies the start.
                    default:
                        page.DistanceToEndBox.Visible = true;
                        page.DistanceToEndBox.Required = false;
                        page.DistToEndUOMBox.IsVisible = true;
                        page.DistToEndUOMBox.Required = false;
                        page.OffsetToBox.Visible = true;
                        break;
                }
                if (elementType.IsValueRequired) {
                    page.ValueBox.Required = true;
                }
                else {
                    page.ValueBox.Required = false;
                }
                // A list key greater than 1 turns on the code lookup popup. The save rule checks
                // entered codes against the same list only under this condition.
                if (elementType.ValidationList > 1) {
                    page.ValueBox.HasPopupButton = true;
                    page.ValueBox.OnPopupSelectedRule = "ValidationTablePopup";
                }
                switch (elementType.RightOfWayPosition) {
                    // With "A", the position box keeps the visibility and required settings from
                    // the page markup.
                    case "A":
                        break;
                    case "R":
                        page.ROWPBox.Visible = true;
                        page.ROWPBox.Required = true;
                        break;
                    case "N":
                        page.ROWPBox.Visible = false;
                        page.ROWPBox.Required = false;
                        break;
                    default:
                        page.ROWPBox.Visible = true;
                        page.ROWPBox.Required = false;
                        break;
                }
                // The reference point choices and box appear only when an InitView overload with a
                // reference point was used.
                object refptPrefValue = this.GetStateValue("ReferencePt");
                page.RefPointBox.Visible = (refptPrefValue != null);
                if ((refptPrefValue != null)) {
                    Welririx.AssetManagement.Roadway.IRoadway tempRoadway = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
                    string startString = "";
                    string endString = "";
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref startString, tempRoadway, "CreateElementApplet_StartRefPoint");
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref endString, tempRoadway, "CreateElementApplet_EndRefPoint");
                    // "RPTS" and "RPTE" are the codes that GetFromFeet and GetToFeet switch on.
                    // They must stay in step with those switches.
                    page.MeasureFromBox.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(startString, "RPTS"));
                    page.MeasureFromBox.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(endString, "RPTE"));
                }
                // The lists are rebuilt on every load so repeated loads do not duplicate entries.
                startDDB.Items.Clear();
                endDDB.Items.Clear();
                offsetDDB.Items.Clear();
                // Grab the units of measure for this roadway from the configuration and load them into
                // the dropdown boxes.
                System.Xml.XmlDocument xmlDom = null;
                // The configured lengths are read from AssetManagement.config under the
                // application path. If the read fails, no linear units are listed.
                result = result + Welririx.Core.XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref xmlDom);
                if (result.IsSuccess) {
                    System.Xml.XmlNodeList configList = xmlDom.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                    foreach (System.Xml.XmlNode uomNode in configList) {
                        Welririx.Core.Configuration.UnitOfMeasure UOM = Welririx.AssetManagement.AssetUnitsOfMeasure.GetConfigUOM("LENGTH", uomNode.Attributes["name"].Value);
                        if ((UOM != null)) {
                            // The value of a linear unit is its feet-per-unit multiplier as text,
                            // for example 3 for yards. The conversion rules parse it back as a
                            // double, so it must stay numeric.
                            string rateValue = ((Welririx.Core.Configuration.LinearUnit)(UOM)).FootMultiplier.ToString();
                            startDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(UOM.UnitName, rateValue));
                            endDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(UOM.UnitName, rateValue));
                            // The offset list is keyed by unit name, not by multiplier, so the
                            // distance conversions never read it.
                            offsetDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(UOM.UnitName, UOM.UnitName));
                        }
                    }
                }
                // Grab the distance marker UOMs for this roadway and load them into the
                // dropdown boxes along with the linear units.
                Welririx.AssetManagement.Roadway.IDistanceMarkerTypeCollection distMarkTypeLst = ((Welririx.AssetManagement.Roadway.IDistanceMarkerTypeCollection)(this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection")));
                // Distance markers of every type are added to the start and end lists with the
                // value "DM:<marker key>". The "DM:" prefix is how every conversion method tells
                // markers apart from linear multipliers.
                result = result + ((Welririx.Core.Business.IReadOnlyComponent)(distMarkTypeLst)).Load();
                if (result.IsSuccess) {
                    foreach (Welririx.AssetManagement.Roadway.IDistanceMarkerType curDistMarkType in distMarkTypeLst) {
                        Welririx.AssetManagement.Roadway.IDistanceMarkerCollection distMarkLst = ((Welririx.AssetManagement.Roadway.IDistanceMarkerCollection)(this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection")));
                        distMarkLst.DistMarkTypeKey = curDistMarkType.DistMarkTypeKey;
                        result = result + ((Welririx.Core.Business.IReadOnlyComponent)(distMarkLst)).Load();
                        if (result.IsSuccess) {
                            foreach (Welririx.AssetManagement.Roadway.IDistanceMarker curDistMark in distMarkLst) {
                                // The marker key is appended with plain + string concatenation.
                                // Code that reads this value parses the text after "DM:" as an
                                // Int32.
                                startDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem((curDistMarkType.Code + ("(" + (curDistMark.Name + ")"))), ("DM:" + curDistMark.DistanceMarkerKey)));
                                endDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem((curDistMarkType.Code + ("(" + (curDistMark.Name + ")"))), ("DM:" + curDistMark.DistanceMarkerKey)));
                            }
                        }
                    }
                }
            }
            Welririx.Core.Prefs.UserPreferences userPreferences = this.CurrentUser.Preferences;
            // The user's preferred roadway unit decides how the stored feet are first shown. It
            // defaults to Feet when no preference is set.
            object prefValue = userPreferences.Get("Welririx8", "Roadway", "UnitOfMeasure");
            string unitOfMeasure;
            if ((prefValue == null)) {
                unitOfMeasure = "Feet";
            }
            else {
                unitOfMeasure = ((string)(prefValue));
            }
            Welririx.UI.Web.Controls.EditBox startBox = page.DistanceToStartBox;
            Welririx.UI.Web.Controls.EditBox endBox = page.DistanceToEndBox;
            Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
            double fromFeet = element.FeetFromEntity;
            double toFeet = element.FeetToEntity;
            double shownFrom = 0.0;
            double shownTo = 0.0;
            // A marker preference is stored as "DM:<marker type key>". It is converted using the
            // first marker of that type.
            if (unitOfMeasure.StartsWith("DM:")) {
                int distanceMarkerTypeKey = ((int)(Welririx.Core.Converter.StringToObject(unitOfMeasure.Substring(3), "System.Int32")));
                Welririx.AssetManagement.Roadway.IDistanceMarkerCollection distMarkLst = ((Welririx.AssetManagement.Roadway.IDistanceMarkerCollection)(this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection")));
                distMarkLst.DistMarkTypeKey = distanceMarkerTypeKey;
                result = result + ((Welririx.Core.Business.IReadOnlyComponent)(distMarkLst)).Load();
                if (result.IsSuccess && distMarkLst.Count > 0) {
                    int startDistanceMarkerKey = 0;
                    int toDistanceMarkerKey = 0;
                    Welririx.AssetManagement.Roadway.IDistanceMarker distanceMarker = ((Welririx.AssetManagement.Roadway.IDistanceMarker)(distMarkLst[0]));
                    // Convert to from feet
                    result = result + Welririx.UI.Web.LinearAssetUtils.GetDistanceMarkerPointFromFeet(element.Roadway.AssetKey, distanceMarker.DistanceMarkerKey, fromFeet, this.CurrentUser, out startDistanceMarkerKey, out shownFrom);
                    result = result + Welririx.UI.Web.LinearAssetUtils.GetDistanceMarkerPointFromFeet(element.Roadway.AssetKey, distanceMarker.DistanceMarkerKey, toFeet, this.CurrentUser, out toDistanceMarkerKey, out shownTo);
                    // Round the value for DM to 4 decimal places.
                    shownFrom = Math.Round(shownFrom, 4);
                    shownTo = Math.Round(shownTo, 4);
                    // The list defaults are set to the chosen markers so they match the boxes. The
                    // current unit state must agree, or GetFromFeet would convert in a different
                    // unit.
                    startDDB.DefaultValue = ("DM:" + startDistanceMarkerKey.ToString());
                    endDDB.DefaultValue = ("DM:" + toDistanceMarkerKey.ToString());
                    // Reset current status vars for the conversion methods.
                    this.SaveStateValue("CurrentFromUnitOfMeasure", ("DM:" + startDistanceMarkerKey.ToString()));
                    this.SaveStateValue("CurrentToUnitOfMeasure", ("DM:" + toDistanceMarkerKey.ToString()));
                }
                else if (result.IsSuccess) {
                    // No markers of this type: the distances are shown in feet.
                    shownFrom = Math.Round(fromFeet, 4);
                    shownTo = Math.Round(toFeet, 4);
                    startDDB.DefaultValue = ((1.0d).ToString());
                    endDDB.DefaultValue = ((1.0d).ToString());
                    this.SaveStateValue("CurrentFromUnitOfMeasure", ((1.0d).ToString()));
                    this.SaveStateValue("CurrentToUnitOfMeasure", ((1.0d).ToString()));
                }
            }
            else {
                // An unknown unit name falls back to Feet with a multiplier of 1, so the boxes
                // still show usable values.
                Welririx.Core.Configuration.LinearUnit linearUnit = Welririx.Core.ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(unitOfMeasure);
                double footMultiplier;
                if ((linearUnit != null)) {
                    footMultiplier = linearUnit.FootMultiplier;
                }
                else {
                    unitOfMeasure = "Feet";
                    footMultiplier = 1.0;
                }
                // The value in feet is divided by feet-per-unit. For example, 1320 ft shown in
                // yards (3) gives 440. Values are rounded to 4 places.
                shownFrom = Math.Round(fromFeet / footMultiplier, 4);
                shownTo = Math.Round(toFeet / footMultiplier, 4);
                // The default is the multiplier text, which matches the linear item values added
                // above.
                startDDB.DefaultValue = (footMultiplier.ToString());
                endDDB.DefaultValue = (footMultiplier.ToString());
                this.SaveStateValue("CurrentFromUnitOfMeasure", (footMultiplier.ToString()));
                this.SaveStateValue("CurrentToUnitOfMeasure", (footMultiplier.ToString()));
            }
            startBox.Text = shownFrom.ToString();
            endBox.Text = shownTo.ToString();
            // The shown values are kept so the convert rules can tell if the user has typed over
            // them. Those rules compare with exact double equality.
            this.SaveStateValue("OriginalFrom", shownFrom);
            this.SaveStateValue("OriginalTo", shownTo);
            // The reference text is worked out from the stored feet, not from the rounded display
            // value.
            this.UpdateReferencePointBox(fromFeet);
            return result;
        }
        #endregion
        
        #region Rule Methods
        /// <summary>
        /// This method takes care of converting the from value entered into a foot
        /// value.
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result ConvertFromUnit() {
            // Runs when the start unit changes. The box is rescaled only while it still holds the
            // last value that was shown. Once the user edits it, the number is kept and only the
            // unit changes.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // Get the new value for convert from box.  Also we need the previous
            // value of this convertFromOnUnitChange
            string displayUnit = ((string)(this.GetControlValue("ddbFromUOM")));
            // This is an unboxing cast. The InitView overloads always save the flag, so it exists
            // for the life of the session.
            bool convert = ((bool)(this.GetStateValue("ConvertFromOnUnitChange")));
            // Only do this conversion if we're not preforming a tab event to move
            // to a different box.
            if (convert) {
                double originalFrom = ((double)(this.GetStateValue("OriginalFrom")));
                // The box value is read as a double. The exact == with OriginalFrom depends on
                // both being rounded to 4 places in the same way.
                double currentFrom = ((double)(this.GetControlValue("distStartBox")));
                // Check to see if we need to convert the from value since the unit
                // was changed.  If the previous value does not match the current
                // value in the textbox, then the value has been changed and no
                // conversion should occur!  Otherwise we will mess up the value,
                // and the user should be able to change the unit.
                if ((originalFrom == currentFrom)) {
                    double newValue;
                    if (displayUnit.StartsWith("DM:")) {
                        Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                        // Feet are worked out with the previous unit from state.
                        // CurrentFromUnitOfMeasure is updated only at the end of this method, so
                        // this must run first.
                        double feetFrom = this.GetFromFeet();
                        int distMarkKey = ((int)(Welririx.Core.Converter.StringToObject(displayUnit.Substring(3), "System.Int32")));
                        int distanceMarkerKey = 0;
                        result = Welririx.UI.Web.LinearAssetUtils.GetDistanceMarkerPointFromFeet(element.Roadway.AssetKey, distMarkKey, feetFrom, this.CurrentUser, out distanceMarkerKey, out newValue);
                        if (result.IsSuccess) {
                            // The helper can pick a different marker than the one chosen, so the
                            // list is reset to the marker that actually covers the point.
                            displayUnit = ("DM:" + distanceMarkerKey.ToString());
                            this.SetControlValue("ddbFromUOM", displayUnit);
                            // Round the value for DM to 4 decimal places.
                            newValue = Math.Round(newValue, 4);
                            this.SetControlValue("distStartBox", newValue);
                            this.SaveStateValue("OriginalFrom", newValue);
                        }
                        else {
                            // Set the validation message and don't allow the value to be converted!
                            Welririx.UI.Web.Controls.CmdSetValidationMsg cmd = new Welririx.UI.Web.Controls.CmdSetValidationMsg("distStartBox", result.Description);
                            this.Page.AddCommand(cmd);
                            // After a failed marker lookup, conversion is turned off for the rest
                            // of the session and later unit changes leave the number as typed.
                            this.SaveStateValue("ConvertFromOnUnitChange", false);
                        }
                    }
                    else {
                        // First convert this to a feet value.
                        double displayUnitMulti = double.Parse(displayUnit);
                        double feetFrom = this.GetFromFeet();
                        newValue = (feetFrom / displayUnitMulti);
                        // Round this value to 4 decimal places.
                        newValue = Math.Round(newValue, 4);
                        this.SetControlValue("distStartBox", newValue);
                        this.SaveStateValue("OriginalFrom", newValue);
                    }
                }
                else {
                    // A value the user typed is never rescaled later. The flag stays false from
                    // now on.
                    this.SaveStateValue("ConvertFromOnUnitChange", false);
                }
            }
            // Save what was the last unit of measure type...
            this.SaveStateValue("CurrentFromUnitOfMeasure", displayUnit);
            // The reference text is updated without a validation message, because a bad marker
            // value here is not yet an error to show.
            this.UpdateReferencePointBox(this.GetFromFeet(false));
            return result;
        }
        
        /// <summary>
        /// This method takes care of converting the to value entered into a foot
        /// value.
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result ConvertToUnit() {
            // This mirrors ConvertFromUnit for the end box, its own flag and its own original
            // value. It does not update the reference point text.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // Get the new value for convert to box.  Also we need the previous
            // value of this convertToOnUnitChange
            string displayUnit = ((string)(this.GetControlValue("ddbToUOM")));
            bool convert = ((bool)(this.GetStateValue("ConvertToOnUnitChange")));
            // Only do this conversion if we're not preforming a tab event to move
            // to a different box.
            if (convert) {
                double originalTo = ((double)(this.GetStateValue("OriginalTo")));
                double currentTo = ((double)(this.GetControlValue("distEndBox")));
                // Check to see if we need to convert the to value since the unit
                // was changed.  If the previous value does not match the current
                // value in the textbox, then the value has been changed and no
                // conversion should occur!  Otherwise we will mess up the value,
                // and the user should be able to change the unit.
                if ((originalTo == currentTo)) {
                    double newValue;
                    if (displayUnit.StartsWith("DM:")) {
                        Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                        double feetTo = this.GetToFeet();
                        int distMarkKey = ((int)(Welririx.Core.Converter.StringToObject(displayUnit.Substring(3), "System.Int32")));
                        int distanceMarkerKey = 0;
                        result = Welririx.UI.Web.LinearAssetUtils.GetDistanceMarkerPointFromFeet(element.Roadway.AssetKey, distMarkKey, feetTo, this.CurrentUser, out distanceMarkerKey, out newValue);
                        if (result.IsSuccess) {
                            displayUnit = ("DM:" + distanceMarkerKey.ToString());
                            this.SetControlValue("ddbToUOM", displayUnit);
                            // Round the value for DM to 4 decimal places.
                            newValue = Math.Round(newValue, 4);
                            this.SetControlValue("distEndBox", newValue);
                            this.SaveStateValue("OriginalTo", newValue);
                        }
                        else {
                            // Set the validation message and don't allow the value to be converted!
                            Welririx.UI.Web.Controls.CmdSetValidationMsg cmd = new Welririx.UI.Web.Controls.CmdSetValidationMsg("distEndBox", result.Description);
                            this.Page.AddCommand(cmd);
                            this.SaveStateValue("ConvertToOnUnitChange", false);
                        }
                    }
                    else {
                        // First convert this to a feet value.
                        double displayUnitMulti = double.Parse(displayUnit);
                        double feetTo = this.GetToFeet();
                        newValue = (feetTo / displayUnitMulti);
                        // Round this value to 4 decimal places.
                        newValue = Math.Round(newValue, 4);
                        this.SetControlValue("distEndBox", newValue);
                        this.SaveStateValue("OriginalTo", newValue);
                    }
                }
                else {
                    this.SaveStateValue("ConvertToOnUnitChange", false);
                }
            }
            // Save what was the last unit of measure type...
            this.SaveStateValue("CurrentToUnitOfMeasure", displayUnit);
            return result;
        }
        
        /// <summary>
        /// Turns the start box value into feet along the roadway using the current start unit and
        /// the "measure from" choice. Without an error, the result is 0.
        /// </summary>
        private double GetFromFeet(bool showValidationError) {
            string fromUOM = ((string)(this.GetStateValue("CurrentFromUnitOfMeasure")));
            double boxValue = ((double)(this.GetControlValue("distStartBox")));
            double fromFeet = 0.0;
            // For marker units, the value is an offset from that marker, and the helper does the
            // conversion. The measure-from choice is ignored.
            if (fromUOM.StartsWith("DM:")) {
                Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                int distMarkKey = ((int)(Welririx.Core.Converter.StringToObject(fromUOM.Substring(3), "System.Int32")));
                Welririx.Core.Result result = Welririx.UI.Web.LinearAssetUtils.GetFeetFromDistanceMarker(element.Roadway.AssetKey, distMarkKey, boxValue, this.CurrentUser, out fromFeet);
                // Only Error severity is shown. Warnings still return the feet the helper gave.
                if ((result.Severity == Welririx.Core.ResultSeverity.Error)) {
                    if (showValidationError) {
                        Welririx.UI.Web.Controls.CmdSetValidationMsg cmd = new Welririx.UI.Web.Controls.CmdSetValidationMsg("distStartBox", result.Description);
                        this.Page.AddCommand(cmd);
                    }
                }
            }
            else {
                string measureFrom = ((string)(this.GetControlValue("ddbMeasFrom")));
                bool addDistances = true;
                double roadwayStart = 0.0;
                double distance = 0.0;
                // "RS" adds the distance to 0. "RE" subtracts it from the roadway's end. "RPTS"
                // subtracts it from the reference point, and "RPTE" adds it to the reference
                // point. Any other code behaves like "RS".
                switch (measureFrom) {
                    case "RS":
                        // Already covered by our default values
                        break;
                    case "RE":
                        Welririx.AssetManagement.Roadway.IRoadway Roadway = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
                        Roadway.AssetKey = ((int)(this.GetStateValue("RoadwayKey")));
                        Roadway.LoadByKey();
                        roadwayStart = Roadway.RoadwayLengthInFeet + Roadway.StartDistanceFeet;
                        addDistances = false;
                        break;
                    case "RPTS":
                        roadwayStart = ((double)(this.GetStateValue("ReferencePt")));
                        addDistances = false;
                        break;
                    case "RPTE":
                        roadwayStart = ((double)(this.GetStateValue("ReferencePt")));
                        break;
                }
                distance = ((double)(Welririx.Core.Converter.StringToObject(fromUOM, "System.Double")));
                // For example, measuring from "RE" on a 5280 ft roadway, 100 yards (3) gives 5280
                // - 300 = 4980 ft.
                distance = (boxValue * distance);
                if (addDistances) {
                    fromFeet = roadwayStart + distance;
                }
                else {
                    fromFeet = roadwayStart - distance;
                }
            }
            return fromFeet;
        }
        
        /// <summary>
        /// Handlers that run during entry show marker errors through this overload.
        /// </summary>
        private double GetFromFeet() {
            return this.GetFromFeet(true);
        }
        
        /// <summary>
        /// This works like GetFromFeet for the end box and the end unit, but it always shows marker
        /// errors.
        /// </summary>
        private double GetToFeet() {
            string toUOM = ((string)(this.GetStateValue("CurrentToUnitOfMeasure")));
            double boxValue = ((double)(this.GetControlValue("distEndBox")));
            double toFeet = 0.0;
            if (toUOM.StartsWith("DM:")) {
                Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                int distMarkKey = ((int)(Welririx.Core.Converter.StringToObject(toUOM.Substring(3), "System.Int32")));
                Welririx.Core.Result result = Welririx.UI.Web.LinearAssetUtils.GetFeetFromDistanceMarker(element.Roadway.AssetKey, distMarkKey, boxValue, this.CurrentUser, out toFeet);
                if ((result.Severity == Welririx.Core.ResultSeverity.Error)) {
                    Welririx.UI.Web.Controls.CmdSetValidationMsg cmd = new Welririx.UI.Web.Controls.CmdSetValidationMsg("distEndBox", result.Description);
                    this.Page.AddCommand(cmd);
                }
            }
            else {
                string measureFrom = ((string)(this.GetControlValue("ddbMeasFrom")));
                bool addDistances = true;
                double roadwayStart = 0.0;
                double distance = 0.0;
                switch (measureFrom) {
                    case "RS":
                        // Already covered by our default values
                        break;
                    case "RE":
                        Welririx.AssetManagement.Roadway.IRoadway Roadway = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
                        Roadway.AssetKey = ((int)(this.GetStateValue("RoadwayKey")));
                        Roadway.LoadByKey();
                        roadwayStart = Roadway.RoadwayLengthInFeet + Roadway.StartDistanceFeet;
                        addDistances = false;
                        break;
                    case "RPTS":
                        roadwayStart = ((double)(this.GetStateValue("ReferencePt")));
                        addDistances = false;
                        break;
                    case "RPTE":
                        roadwayStart = ((double)(this.GetStateValue("ReferencePt")));
                        break;
                }
                distance = ((double)(Welririx.Core.Converter.StringToObject(toUOM, "System.Double")));
                distance = (boxValue * distance);
                if (addDistances) {
                    toFeet = roadwayStart + distance;
                }
                else {
                    toFeet = roadwayStart - distance;
                }
            }
            return toFeet;
        }
        
        /// <summary>
        /// This method handles the Row P return value.
        /// </summary>
        /// <param name="retROWPkey">The row display string</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result ROWPPopupClosed(params object[] retROWPkey) {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // Make sure something was selected
            if (retROWPkey.Length > 0) {
                Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                Welririx.AssetManagement.Roadway.IRoadwayROWP roadwayROWP = ((Welririx.AssetManagement.Roadway.IRoadwayROWP)(this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP")));
                // The popup returns the selected key as a boxed int in the first argument.
                roadwayROWP.ROWPKey = ((int)(retROWPkey[0]));
                result = result + roadwayROWP.LoadByKey();
                element.RightOfWayPosition = roadwayROWP;
            }
            return result;
        }
        
        /// <summary>
        /// This rule handles when the distance calculator popup returns...
        /// </summary>
        /// <param name="feetFrom">The feet used as the from point</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result DistCalcStartClosed(params object[] feetFrom) {
            // The calculator returns a distance in feet. It is shown in whatever unit the start
            // list currently holds.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            if ((feetFrom.Length > 0)) {
                double distFeet = ((double)(feetFrom[0]));
                double distResult = 0.0;
                string displayUnit = ((string)(this.GetControlValue("ddbFromUOM")));
                if (displayUnit.StartsWith("DM:")) {
                    int distMarkKey = ((int)(Welririx.Core.Converter.StringToObject(displayUnit.Substring(3), "System.Int32")));
                    Welririx.AssetManagement.Roadway.IDistanceMarker distMark = ((Welririx.AssetManagement.Roadway.IDistanceMarker)(this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker")));
                    distMark.DistanceMarkerKey = distMarkKey;
                    result = result + distMark.Load();
                    if (result.IsSuccess) {
                        int distanceMarkerKey = 0;
                        // The helper picks the marker that covers the point, which may not be the
                        // one chosen. The list and state both follow it so later conversions
                        // agree.
                        result = result + Welririx.UI.Web.LinearAssetUtils.GetDistanceMarkerPointFromFeet(((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element))).Roadway.AssetKey, distMark.DistanceMarkerKey, distFeet, this.CurrentUser, out distanceMarkerKey, out distResult);
                        // Round the value for DM to 4 decimal places.
                        distResult = Math.Round(distResult, 4);
                        this.SetControlValue("ddbFromUOM", ("DM:" + distanceMarkerKey.ToString()));
                        this.SaveStateValue("CurrentFromUnitOfMeasure", ("DM:" + distanceMarkerKey.ToString()));
                    }
                }
                else {
                    double displayUnitMulti = ((double)(Welririx.Core.Converter.StringToObject(displayUnit, "System.Double")));
                    // For a linear unit, feet are divided by feet-per-unit. For example, 660 ft in
                    // yards gives 220.
                    distResult = Math.Round((distFeet / displayUnitMulti), 4);
                }
                // The box changes only when every step worked. On failure, it keeps its previous
                // value.
                if (result.IsSuccess) {
                    this.SetControlValue("distStartBox", distResult);
                }
            }
            return result;
        }
        
        /// <summary>
        /// This rule handles when the distance calculator popup returns...
        /// </summary>
        /// <param name="feetTo">The feet used as the to point</param>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result DistCalcEndClosed(params object[] feetTo) {
            // This mirrors DistCalcStartClosed for the end box and end unit.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            if ((feetTo.Length > 0)) {
                double distFeet = ((double)(feetTo[0]));
                double distResult = 0.0;
                string displayUnit = ((string)(this.GetControlValue("ddbToUOM")));
                if (displayUnit.StartsWith("DM:")) {
                    int distMarkKey = ((int)(Welririx.Core.Converter.StringToObject(displayUnit.Substring(3), "System.Int32")));
                    Welririx.AssetManagement.Roadway.IDistanceMarker distMark = ((Welririx.AssetManagement.Roadway.IDistanceMarker)(this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker")));
                    distMark.DistanceMarkerKey = distMarkKey;
                    result = result + distMark.Load();
                    if (result.IsSuccess) {
                        int distanceMarkerKey = 0;
                        result = result + Welririx.UI.Web.LinearAssetUtils.GetDistanceMarkerPointFromFeet(((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element))).Roadway.AssetKey, distMark.DistanceMarkerKey, distFeet, this.CurrentUser, out distanceMarkerKey, out distResult);
                        // Round the value for DM to 4 decimal places.
                        distResult = Math.Round(distResult, 4);
                        this.SetControlValue("ddbToUOM", ("DM:" + distanceMarkerKey.ToString()));
                        this.SaveStateValue("CurrentToUnitOfMeasure", ("DM:" + distanceMarkerKey.ToString()));
                    }
                }
                else {
                    double displayUnitMulti = ((double)(Welririx.Core.Converter.StringToObject(displayUnit, "System.Double")));
                    distResult = Math.Round((distFeet / displayUnitMulti), 4);
                }
                if (result.IsSuccess) {
                    this.SetControlValue("distEndBox", distResult);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Writes "&lt;distance&gt; &lt;abbrev&gt; &lt;direction&gt; of &lt;ref id&gt;" into the
        /// reference box. A positive difference, meaning the point is before the reference, uses
        /// the roadway's FromDirection code.
        /// </summary>
        private void UpdateReferencePointBox(double itemFeet) {
            object refpt = this.GetStateValue("ReferencePt");
            if ((refpt != null)) {
                // We have a ref point.  The first step is to grab the reference point ID
                string refPointID = ((string)(this.GetStateValue("ReferencePtID")));
                // Convert the value to a double in the prefs.
                double refPointFeet = ((double)(refpt));
                // For example, with the reference at 1000 ft and the item at 400 ft, the
                // difference is 600. In feet this reads "600 ft <from code> of <id>".
                double diff = (refPointFeet - itemFeet);
                Welririx.Core.Prefs.UserPreferences userPreferences = this.CurrentUser.Preferences;
                object prefValue = userPreferences.Get("Welririx8", "Roadway", "UnitOfMeasure");
                Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
                Welririx.AssetManagement.Roadway.IRoadway roadway = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
                roadway.AssetKey = element.Roadway.AssetKey;
                Welririx.Core.Result result = roadway.LoadByKey();
                string unitOfMeasure;
                if ((prefValue == null)) {
                    unitOfMeasure = "Feet";
                }
                else {
                    unitOfMeasure = ((string)(prefValue));
                }
                // We can't handle distance markers in this context...
                if (unitOfMeasure.StartsWith("DM:")) {
                    Welririx.Core.Prefs.UserPreferences up = this.CurrentUser.Preferences;
                    unitOfMeasure = ((string)(up.Get("Welririx8", "Roadway", "BottomRulerUOM")));
                }
                Welririx.Core.Configuration.LinearUnit configUnit = Welririx.Core.ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(unitOfMeasure);
                // The absolute value is taken because the sign is already expressed by the
                // direction code.
                string newText = ((System.Math.Abs(Math.Round((diff / configUnit.FootMultiplier), 4))).ToString() + (" " + (configUnit.Abbreviation + " ")));
                if ((diff > 0)) {
                    newText = (newText + (roadway.FromDirection.Code + (" of " + refPointID)));
                }
                else {
                    newText = (newText + (roadway.ToDirection.Code + (" of " + refPointID)));
                }
                Welririx.UI.Web.Controls.CmdSetControlValue cmdSetControlValue = new Welririx.UI.Web.Controls.CmdSetControlValue("ebRefPoint", newText);
                result = result + this.Page.AddCommand(cmdSetControlValue);
            }
        }
        
        /// <summary>
        /// Overriden to clean up your own sessions variables that get
        /// stored in the session.
        /// </summary>
        protected override void CleanUpStateSettings() {
            // Every state key this applet saves is cleared here. A new key must be added to this
            // list too, or it carries over into the next session.
            this.ClearStateValue("RoadwayKey");
            this.ClearStateValue("PageExtensions");
            this.ClearStateValue("ElementTypeKey");
            this.ClearStateValue("ElementKey");
            this.ClearStateValue("ConvertFromOnUnitChange");
            this.ClearStateValue("ConvertToOnUnitChange");
            this.ClearStateValue("ReferencePt");
            this.ClearStateValue("ReferencePtID");
            this.ClearStateValue("CurrentFromUnitOfMeasure");
            this.ClearStateValue("CurrentToUnitOfMeasure");
            this.ClearStateValue("OriginalFrom");
            this.ClearStateValue("OriginalTo");
            base.CleanUpStateSettings();
        }
        
        /// <summary>
        /// This method saves the new element based on user input.
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result CreateElementSaveRule() {
            // Works out both ends in feet and meters, checks order, roadway fit, the value code
            // and the position code, then adds or updates inside one transaction.
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // Figure out if we have the correct values, and if so,
            // see if we can save the element
            Welririx.AssetManagement.Roadway.IRoadway tempRoadway = this.NewComponent<Welririx.AssetManagement.Roadway.IRoadway>();
            Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
            // An effective date still at the null default is set to the server's current date.
            if ((element.EffectiveDate == Welririx.Core.Business.NullDefault.DateTimeDefault)) {
                element.EffectiveDate = ServerApplication.GetDateNow();
            }
            Welririx.AssetManagement.Roadway.IElementType elementType = ((Welririx.AssetManagement.Roadway.IElementType)(this.NewComponent("Welririx.AssetManagement.Roadway.ElementType")));
            elementType.ElementKey = ((int)(this.GetStateValue("ElementTypeKey")));
            elementType.LoadByKey();
            string measureFrom = ((string)(this.GetControlValue("ddbMeasFrom")));
            // When measuring from the end, the start box gives the larger position, so it fills
            // the To end and the end box fills the From end.
            if ((measureFrom == "RE")) {
                element.FeetToEntity = this.GetFromFeet();
                // Meters are feet × 0.3048. For example, 100 ft is 30.48 m.
                element.MetersToEntity = (element.FeetToEntity * 0.3048);
            }
            else {
                element.FeetFromEntity = this.GetFromFeet();
                element.MetersFromEntity = (element.FeetFromEntity * 0.3048);
            }
            string displayUnit = ((string)(this.GetControlValueContaining("ddbToUOM")));
            if ((measureFrom == "RE")) {
                // A point attachment has no second end. The other end is set to 0 here and then
                // falls into the copy branch below.
                if ((elementType.AttachmentMethod == "P")) {
                    element.FeetFromEntity = 0.0;
                }
                else {
                    element.FeetFromEntity = this.GetToFeet();
                }
                // An empty unit or a 0 end means the element is a point, so both ends use the same
                // position in feet and meters.
                if (((displayUnit != null) 
                            && ((displayUnit.Length > 0) 
                            && (element.FeetFromEntity != 0)))) {
                    element.MetersFromEntity = (element.FeetFromEntity * 0.3048);
                }
                else {
                    element.FeetFromEntity = element.FeetToEntity;
                    element.MetersFromEntity = element.MetersToEntity;
                }
            }
            else {
                if ((elementType.AttachmentMethod == "P")) {
                    element.FeetToEntity = 0.0;
                }
                else {
                    element.FeetToEntity = this.GetToFeet();
                }
                if (((displayUnit != null) 
                            && ((displayUnit.Length > 0) 
                            && (element.FeetToEntity != 0)))) {
                    element.MetersToEntity = (element.FeetToEntity * 0.3048);
                }
                else {
                    element.FeetToEntity = element.FeetFromEntity;
                    element.MetersToEntity = element.MetersFromEntity;
                }
            }
            // Make sure the end range is larger than the start range.
            bool allClear = true;
            // The check uses a tolerance, so ends that differ only by rounding still count as in
            // order.
            if ((element.FeetToEntity.CompareAbsTolerance(element.FeetFromEntity) < 0)) {
                allClear = false;
                string roadwayErrStr = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateElementApplet_CheckRangeValue", tempRoadway);
                Welririx.UI.Web.Controls.CmdSetValidationMsg cmd = new Welririx.UI.Web.Controls.CmdSetValidationMsg("distEndBox", roadwayErrStr);
                this.Page.AddCommand(cmd);
            }
            // Do they fit on the roadway?
            if (allClear) {
                Welririx.AssetManagement.Roadway.IRoadway RW = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
                RW.AssetKey = ((int)(this.GetStateValue("RoadwayKey")));
                result = RW.LoadByKey();
                // The end must not go past the roadway's start distance plus its length. For
                // example, a start of 1000 and length of 5280 gives a limit of 6280 ft.
                if (element.FeetToEntity.CompareAbsTolerance((RW.RoadwayLengthInFeet 
                                + RW.StartDistanceFeet)) > 0) {
                    allClear = false;
                    this.SetValidationMessage("distEndBox", this.LoadLocalString("NotOnRoadway"));
                }
                // Only one "not on roadway" message is set for the start. The To end is checked
                // against the start distance only when From passed.
                if (element.FeetFromEntity.CompareAbsTolerance(RW.StartDistanceFeet) < 0) {
                    allClear = false;
                    this.SetValidationMessage("distStartBox", this.LoadLocalString("NotOnRoadway"));
                }
                else {
                    if (element.FeetToEntity.CompareAbsTolerance(RW.StartDistanceFeet) < 0) {
                        allClear = false;
                        this.SetValidationMessage("distEndBox", this.LoadLocalString("NotOnRoadway"));
                    }
                }
            }
            // The value code is checked only when the type has a validation list, the earlier
            // result is a success and a code was entered.
            if (((elementType.ValidationList > 1) 
                        && (result.IsSuccess 
                        && !String.IsNullOrWhiteSpace(element.CharacterFieldValue)))) {
                Welririx.MetaData.ITable table = ((Welririx.MetaData.ITable)(this.NewComponent("Welririx.MetaData.Table")));
                table.Key = elementType.ValidationList;
                result = result + table.Load();
                if (result.IsSuccess && !result.IsNoDataFound) {
                    // The lookup component's name is built as owner.family.table, and it is looked
                    // up by its Code field.
                    Welririx.Core.Business.IComponent comp = this.NewComponent((table.ProductFamily.Owner + ("." 
                                    + (table.ProductFamily.Name + ("." + table.CommonID)))));
                    result = result + comp.SetDataValue("Code", element.CharacterFieldValue);
                    result = result + ((Welririx.Core.Business.IReadOnlyComponent)(comp)).Load();
                    // A successful load that finds no data means the entered code is not in the
                    // list.
                    if (result.IsSuccess && result.IsNoDataFound) {
                        result = (result + this.SetValidationMessage("ebValue", this.LoadLocalString("InvalidCode", table.CommonID)));
                        allClear = false;
                    }
                }
                else {
                    // If the table itself cannot be loaded, saving stops without a field message.
                    allClear = false;
                }
            }
            // Do we need a RightOfWayPosition?
            if (allClear) {
                string positionCode = ((string)(this.GetControlValue("ebROWP")));
                // An empty position code skips this step and keeps any position set through the
                // popup.
                if ((positionCode.Length > 0)) {
                    Welririx.Core.Result positionResult = Welririx.Core.Result.Success;
                    Welririx.AssetManagement.Roadway.IRoadwayROWP ROWP = ((Welririx.AssetManagement.Roadway.IRoadwayROWP)(this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP")));
                    ROWP.ROWP = positionCode;
                    Welririx.AssetManagement.Roadway.IRoadway RW = ((Welririx.AssetManagement.Roadway.IRoadway)(this.NewComponent("Welririx.AssetManagement.Roadway.Roadway")));
                    RW.AssetKey = ((int)(this.GetStateValue("RoadwayKey")));
                    RW.LoadByKey();
                    // Position codes are looked up per roadway definition, so the same code can
                    // mean different things on different roadway types.
                    ROWP.RoadwayType = RW.RoadwayDefinition;
                    positionResult = positionResult + ROWP.LoadByID();
                    element.RightOfWayPosition = ROWP;
                    if (!positionResult.IsSuccess || positionResult.IsNoDataFound) {
                        allClear = false;
                        string roadwayErrStr = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateElementApplet_CheckPositioningCode", tempRoadway);
                        Welririx.UI.Web.Controls.CmdSetValidationMsg cmd = new Welririx.UI.Web.Controls.CmdSetValidationMsg("ebROWP", roadwayErrStr);
                        this.Page.AddCommand(cmd);
                    }
                }
            }
            if (allClear) {
                bool update = false;
                // A key above 1 counts as an existing element and is updated. Anything else is
                // added.
                if ((element.ElementKey > 1)) {
                    update = true;
                }
                element.ElementDefinition = elementType;
                // For a new element, Inquire finding a match means the code is already in use.
                result = element.Inquire();
                if ((!update && !result.IsNoDataFound)) {
                    string tmsg = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateElementApplet_ElementCodeTaken", tempRoadway);
                    result = this.Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetValidationMsg("ebMRKtypeCode", tmsg));
                }
                else {
                    // Add or Update runs inside the named transaction. The commit, the rollback
                    // and this call must all use the same name.
                    result = result + element.BeginTransaction("CreateElement");
                    if (result.IsSuccess) {
                        if (update) {
                            result = result + element.Update();
                        }
                        else {
                            result = result + element.Add();
                        }
                    }
                    if (result.IsSuccess) {
                        result = element.CommitTransaction("CreateElement");
                        // The view closes only after a successful add or update, so the user can
                        // correct a failed save.
                        this.CloseView();
                    }
                    else {
                        element.RollBackTransaction("CreateElement");
                        string msg = Welririx.Core.ServerApplication.Strings.LoadLocalString("ElementCreationFailed", tempRoadway);
                        this.OpenMessageBox(msg);
                        // After a rollback, the message box is queued and the failed result is
                        // thrown instead of returned.
                        throw new Welririx.Core.ResultException(result);
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Close the view and tell the parents that we should return back
        /// to the caller...
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result CreateElementCloseRule() {
            // This closes the view modally and tells the caller to return, using the flags
            // CloseModalView takes.
            return this.CloseModalView(true, true);
        }
        
        /// <summary>
        /// This method opens the Row P  popup.
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result PopupROWPSelector() {
            Welririx.AssetManagement.Roadway.IElementType elementType = ((Welririx.AssetManagement.Roadway.IElementType)(this.CompList.GetByID(bo_ElementType)));
            // The popup is limited to positions for the element type's roadway type. Its result
            // comes back through ROWPPopupClosed.
            return this.CallChildApplet("Welririx.AssetManagement.Roadway.ROWPPopupApplet", new Welririx.UI.Web.Events.EventDelegate(this.ROWPPopupClosed), false, elementType.RoadwayType.RoadwayTypeKey);
        }
        
        /// <summary>
        /// This method opens the distance calculator applet for the start distance...
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result DistCalcStartBox() {
            Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
            // The calculator works on the element's roadway. It reports feet to
            // DistCalcStartClosed.
            return this.CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet", new Welririx.UI.Web.Events.EventDelegate(this.DistCalcStartClosed), element.Roadway.AssetKey);
        }
        
        /// <summary>
        /// This method opens the distance calculator applet for the end distance...
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result DistCalcEndBox() {
            Welririx.AssetManagement.Roadway.IElement element = ((Welririx.AssetManagement.Roadway.IElement)(this.CompList.GetByID(bo_Element)));
            return this.CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet", new Welririx.UI.Web.Events.EventDelegate(this.DistCalcEndClosed), element.Roadway.AssetKey);
        }
        
        /// <summary>
        /// This rule is trying to get the Start Box to recalculate the 
        /// msgRefPt value.
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result OnStartBoxChange() {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            // No validation message is shown while the user is still typing the start value.
            double feetFrom = this.GetFromFeet(false);
            this.UpdateReferencePointBox(feetFrom);
            return result;
        }
        
        /// <summary>
        /// This method opens the validation table popup
        /// </summary>
        /// <returns>Success or fail result</returns>
        public Welririx.Core.Result ValidationTablePopup() {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            Welririx.AssetManagement.Roadway.IElementType elementType = ((Welririx.AssetManagement.Roadway.IElementType)(this.CompList.GetByID(bo_ElementType)));
            Welririx.MetaData.ITable table = ((Welririx.MetaData.ITable)(this.NewComponent("Welririx.MetaData.Table")));
            table.Key = elementType.ValidationList;
            result = result + ((Welririx.Core.Business.IReadOnlyComponent)(table)).Load();
            if (result.IsSuccess && !result.IsNoDataFound) {
                // The search is made on the table's Code field, the same field the save rule
                // checks the entered value against.
                result = (result + this.SystemPopupSearch((table.ProductFamily.Owner + ("." 
                                + (table.ProductFamily.Name + ("." + table.CommonID)))), (table.CommonID + ".Code")));
            }
            return result;
        }
        #endregion
    }
}
