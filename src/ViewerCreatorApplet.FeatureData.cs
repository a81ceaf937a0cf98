/*
 * Gathers roadway features in a viewed footage window and sends them to a RoadwayViewer.
 * AddViewerData reads the user's routeway and view-group preferences once, turns them into a key
 * list and a loaded group collection, and passes both to each feature loader, adding every
 * returned Result into one. The asset-type, attribute, element and lane loaders each read the
 * roadway key, view date and from/to footage from base state. They query features that overlap
 * that window and are in force on the view date. They keep only features in the view group, if one
 * is set, and add each one to the viewer with a tooltip from TooltipDisplay, in units chosen by
 * GetRoadwayDisplayUnits.
 */
using System;
using System.Collections;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using System.IO;
using System.Xml;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.Core.Multilingual;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Map.Web;

namespace Welririx.AssetManagement.Roadway
{
    public partial class ViewerCreatorApplet : Welririx.AssetManagement.LinearAssetViewerApplet
    {
        #region AddViewerData
        /// <summary>
        /// Runs the loaders in a fixed sequence, summing their results with +=, so a failing loader
        /// does not stop the later ones from adding their features. The work order, service
        /// request, use permit and other permit loaders run only when the user holds the matching
        /// licence; inspection data is always added.
        /// </summary>
        private Result AddViewerData(RoadwayViewer RWviewer)
        {
            Result result = Result.Success;

            #region restricting features ids based on configured filter group or routewayp - begin
            // restricting features to be sent to the viewer by filtering
            // based on viewergroup configured in the user defined view or
            // based on the configured routeway in the user defined view
            ArrayList allViewedROWPkeys = new ArrayList(0);

            // A routeway key of 0 means no routeway restriction. The preference is unboxed
            // straight to int, so it must have been stored as an int or the cast throws.
            int routewayKey = 0;
            object routewayPref = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ROWPKey");
            if (routewayPref != null)
            {
                routewayKey = (int)routewayPref;
            }

            // When no routeway is set, allViewedROWPkeys stays empty. The asset, element and lane
            // loaders read an empty list as no routeway filter at all.
            if (routewayKey != 0)
            {
                // The list is handed over for GetAllROWPandSubROWPkeys to fill; the loaders only
                // read its Count and pass it on as the key set.
                GetAllROWPandSubROWPkeys(routewayKey, allViewedROWPkeys);
            }
            #endregion

            #region view group object - begin

            // -1 is the marker every loader checks for "no view group". grpFeats stays null in
            // that case, and the loaders' short-circuit test never reaches IsFeatureInGroup with
            // the null.
            int viewGroupKey = -1;
            IGroupFeatureCollection grpFeats = null;

            object viewGroupPref = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ViewGroupKey");
            if (viewGroupPref != null)
            {
                viewGroupKey = (int)viewGroupPref;
                // The group collection is created through the component factory and loaded here,
                // before any loader runs, so each loader tests membership against the same loaded
                // set.
                grpFeats = (IGroupFeatureCollection)NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                grpFeats.GroupKey = viewGroupKey;
                grpFeats.Load();
            }
            #endregion

            // Add Asset Type data
            result += AddViewerAssetTypeData(RWviewer, allViewedROWPkeys, grpFeats, viewGroupKey);

            // Add Attribute data
            result += AddViewerAttributesData(RWviewer, allViewedROWPkeys, grpFeats, viewGroupKey);

            // Add Element data
            result += AddViewerElementData(RWviewer, allViewedROWPkeys, grpFeats, viewGroupKey);

            // Add Lane data
            result += AddViewerLaneData(RWviewer, allViewedROWPkeys, grpFeats, viewGroupKey);

            // Add Marking data
            result += AddViewerMarkingData(RWviewer, allViewedROWPkeys, grpFeats, viewGroupKey);

            // Add Distance Marker data
            result += AddViewerDistanceMarkerData(RWviewer, allViewedROWPkeys, grpFeats, viewGroupKey);

            // Add roadway data
            result += AddViewerRoadwaysData(RWviewer);

            // Add Asset summary by roadway
            result += AddViewerRoadwayAttributesData(RWviewer);

            // Add Work Order data
            if (CurrentUser.HasLicense("Work Management"))
                result += AddViewerWorkOrderData(RWviewer);

            // Add Inspection data
            result += AddViewerInspectionData(RWviewer);

            // Service Request data
            if (CurrentUser.HasLicense("Customer Service"))
                result += AddViewerServiceRequestData(RWviewer);

            // Add Use Permit data
            if (CurrentUser.HasLicense("CDR Use"))
                result += AddViewerUsePermitData(RWviewer);

            // Add CDR Bldg Permits data
            if (CurrentUser.HasPurchasedServerLicense("CDR Building Permits"))
                result += AddViewerCDRBldgData(RWviewer);

            // Add CDR Licenses data
            if (CurrentUser.HasPurchasedServerLicense("CDR Licensing"))
                result += AddViewerCDRLicData(RWviewer);

            // Add CDR Cases data
            if (CurrentUser.HasPurchasedServerLicense("CDR Code Enforcement"))
                result += AddViewerCDRCaseData(RWviewer);

            // Add CDR Planning data
            if (CurrentUser.HasPurchasedServerLicense("CDR Planning"))
                result += AddViewerCDRPlanData(RWviewer);

            // Add CDR Project data
            if (CurrentUser.HasPurchasedServerLicense("CDR Project"))
                result += AddViewerCDRProjData(RWviewer);

            return result;
        }
        #endregion

        #region AddViewerAssetTypeData
        /// <summary>
        /// Loads roadway assets for the current roadway and footage window and adds one viewer
        /// feature per attached asset. The feature id is built from the asset type and its unit
        /// type.
        /// </summary>
        private Result AddViewerAssetTypeData(RoadwayViewer RWviewer, ArrayList allViewedROWPkeys, IGroupFeatureCollection grpFeats, int viewGroup)
        {
            Result result = Result.Success;
            int featGroupKey = 0;
            // These state values are unboxed or cast directly, so RoadwayKey, ViewDate, FromFeet
            // and ToFeet must all be set in state before the viewer data is built.
            int roadwayKey = (int)base.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)base.GetStateValue("ViewDate");
            string fromFeetRange = (string)base.GetStateValue("FromFeet");
            string toFeetRange = (string)base.GetStateValue("ToFeet");

            IRoadwayAssetCollection rwAssets = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
            rwAssets.ProcessCollectionsRecursively = true;

            DBOperativeCollection opCol = new DBOperativeCollection();
            // Overlap test: a record is kept when it starts before the window's end and ends after
            // its start. For a window of 100 to 500, an asset from 450 to 600 is kept, while one
            // from 500 to 700 is dropped because 500 is not less than 500.
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.FeetFromEntity", ComparisonOperator.LessThan, toFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.FeetToEntity", ComparisonOperator.GreaterThan, fromFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.Roadway", ComparisonOperator.Equals, roadwayKey));

            DBOperativeCollection innerCol1 = new DBOperativeCollection();
            DBOperativeCollection innerCol2 = new DBOperativeCollection();
            // Comparing against the view date plus one day admits anything effective at any time
            // up to the end of that day when the view date holds midnight. The nested group ORs
            // this with a null effective date and ANDs the pair into the outer query, so a missing
            // date counts as always effective.
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.EffectiveDate", ComparisonOperator.LessThan, viewDate.AddDays(1.0)));
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.EffectiveDate", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol1, Concatinator.Or, Concatinator.And));
            // Expiry must fall strictly after the view date, or be null for records that never
            // expire. An asset expiring exactly at the view date is therefore hidden.
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.ExpireDateTime", ComparisonOperator.GreaterThan, viewDate));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.ExpireDateTime", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol2, Concatinator.Or, Concatinator.And));

            // With routeway keys present, the ROWP key condition is added to the query. A second
            // collection naming the RoadwayAsset entity goes to the two-argument Load overload;
            // otherwise the plain overload is used.
            if (allViewedROWPkeys.Count > 0)
            {
                DBOperativeCollection routewayFilterCol = new DBOperativeCollection();
                routewayFilterCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset"));
                opCol.Add(new IDOperative("AssetManagement.Roadway", "RWCOMP.ROWP", ComparisonOperator.InTableKeys, allViewedROWPkeys));

                result += rwAssets.Load(routewayFilterCol, opCol);
            }
            else
            {
                result += rwAssets.Load(opCol);
            }

            // The unit is resolved once per loader and reused for every tooltip in the loop.
            string displayUnits = GetRoadwayDisplayUnits();
            foreach (IRoadwayAsset rwAsset in rwAssets)
            {
                // The associated asset must be loaded before the group test and before its unit
                // type, description and ID are read below.
                rwAsset.AssociatedAsset.Load();
                if (viewGroup == -1 || IsFeatureInGroup(grpFeats, rwAsset, out featGroupKey))
                {
                    // The dot separator is dropped when the unit type is blank. Type Sign with
                    // unit Stop gives AssetType.Sign.Stop, while a blank unit gives
                    // AssetType.Sign.
                    string featDesc1 = ".";
                    string featDesc2 = rwAsset.AssociatedAsset.UnitType.Trim();
                    if (featDesc2 == "")
                        featDesc1 = "";
                    // The tooltip is the formatted asset ID, then " Description: " plus the
                    // description only when it has visible text, then the converted footage range.
                    string tooltip = rwAsset.AssociatedAsset.GetFormattedAssetID();
                    if (!String.IsNullOrWhiteSpace(rwAsset.AssociatedAsset.UnitDesc))
                    {
                        tooltip += " Description: " + rwAsset.AssociatedAsset.UnitDesc;
                    }
                    tooltip += TooltipDisplay(displayUnits, rwAsset.FeetFromEntity, rwAsset.FeetToEntity);
                    RWviewer.AddFeature("AssetType." + rwAsset.AssociatedAsset.AssetType.AssetType + featDesc1 + featDesc2, rwAsset.AttachedAssetKey.ToString(), rwAsset.FeetFromEntity, rwAsset.FeetToEntity, tooltip);
                }
            }

            return result;
        }

        /// <summary>
        /// Converts a footage range into the display unit and formats it through the localized
        /// UOMToolTip string, with the from value, the unit name and the to value as arguments.
        /// </summary>
        private string TooltipDisplay(string displayUnits, double fromFeet, double toFeet)
        {
            string strTooltip = String.Empty;

            LinearUnit displayUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(displayUnits);
            string unitLabel = displayUnit.UnitName;
            double footMultiplier = displayUnit.FootMultiplier;

            // Footage is divided by the unit's FootMultiplier and rounded to four decimals. With a
            // multiplier of 3, 100 feet becomes 33.3333; with the default feet unit the multiplier
            // is presumably 1, leaving values unchanged.
            fromFeet = fromFeet / footMultiplier;
            fromFeet = Math.Round(fromFeet, 4);
            toFeet = toFeet / footMultiplier;
            toFeet = Math.Round(toFeet, 4);

            // ToString uses the current culture, so the decimal separator in the tooltip follows
            // the request's culture.
            strTooltip = LoadLocalString("UOMToolTip", fromFeet.ToString(), unitLabel, toFeet.ToString());
            return strTooltip;
        }

        /// <summary>
        /// Chooses the linear unit name for tooltips: a string user preference wins, then the
        /// configured default, and otherwise "feet".
        /// </summary>
        private string GetRoadwayDisplayUnits()
        {
            string viewerDisplayUnit = "feet";

            object viewerPref = CurrentUser.Preferences.Get("Welririx8", "AssetPreferences", "RWDisplayUnit");

            // A preference stored as any non-string type is ignored and falls through to the
            // configuration file.
            if (viewerPref != null && viewerPref is string)
            {
                viewerDisplayUnit = (string)viewerPref;
            }
            else
            {
                // The path is the server application path joined with this name, and the file is
                // read again on each call.
                string fileName = "/AssetManagement.config";
                XmlDocument configDoc = null;
                Result fileresult = XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + fileName, ref configDoc);
                if (fileresult.IsSuccess)
                {
                    // The name attribute of the DEFAULTDISPLAYUNIT element under ROADWAY supplies
                    // the default. An empty attribute keeps "feet", and a failed file load also
                    // leaves "feet".
                    XmlNode DefaultDisplayUnitNode = configDoc.SelectSingleNode("//ROADWAY/DEFAULTDISPLAYUNIT");
                    string displayUnit = DefaultDisplayUnitNode.Attributes["name"].Value;
                    if (displayUnit != "")
                    {
                        viewerDisplayUnit = displayUnit;
                    }
                }
            }
            return viewerDisplayUnit;
        }
        #endregion

        #region AddViewerAttributesData
        /// <summary>
        /// Loads roadway attribute records for the roadway, footage window and view date, and adds
        /// one viewer feature per record, keyed by attribute type. The routeway key list is
        /// accepted but this query goes through the single-argument Load without it.
        /// </summary>
        private Result AddViewerAttributesData(RoadwayViewer RWviewer, ArrayList allViewedROWPkeys, IGroupFeatureCollection grpFeats, int viewGroup)
        {
            Result result = Result.Success;
            int featGroupKey = 0;

            int roadwayKey = (int)base.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)base.GetStateValue("ViewDate");
            string fromFeetRange = (string)base.GetStateValue("FromFeet");
            string toFeetRange = (string)base.GetStateValue("ToFeet");

            IRWAttributeCollection attrCol = (IRWAttributeCollection)NewComponent("Welririx.AssetManagement.Roadway.RWAttributeCollection");

            DBOperativeCollection opCol = new DBOperativeCollection();
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.FeetFromEntity", ComparisonOperator.LessThan, toFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.FeetToEntity", ComparisonOperator.GreaterThan, fromFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.Roadway", ComparisonOperator.Equals, roadwayKey));

            DBOperativeCollection innerCol1 = new DBOperativeCollection();
            DBOperativeCollection innerCol2 = new DBOperativeCollection();
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.EffectiveDate", ComparisonOperator.LessThan, viewDate.AddDays(1.0)));
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.EffectiveDate", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol1, Concatinator.Or, Concatinator.And));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.ExpireDateTime", ComparisonOperator.GreaterThan, viewDate));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.ExpireDateTime", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol2, Concatinator.Or, Concatinator.And));

            result += attrCol.Load(opCol);

            string displayUnits = GetRoadwayDisplayUnits();

            foreach (IRWAttribute attrib in attrCol)
            {
                string featDesc = "";
                // The tooltip text comes from whichever typed field matches the attribute type,
                // compared case-insensitively. Any type other than these four leaves the text
                // empty.
                switch (attrib.AttributeType.ToUpper())
                {
                    case "DATE":
                        featDesc = attrib.DateFieldValue.ToString();
                        break;
                    case "TEXT":
                    case "LIST":
                        featDesc = attrib.CharacterFieldValue;
                        break;
                    case "NUMBER":
                        featDesc = attrib.FloatFieldValue.ToString();
                        break;
                }
                if (viewGroup == -1 || IsFeatureInGroup(grpFeats, attrib, out featGroupKey))
                {
                    // An empty value, whether from an unknown type or a blank field, falls back to
                    // the attribute definition's code, so the tooltip never starts blank.
                    if (featDesc.Length <= 0)
                    {
                        featDesc = attrib.AttributeDefinition.Code;
                    }
                    string tooltip = featDesc;
                    tooltip += TooltipDisplay(displayUnits, attrib.FeetFromEntity, attrib.FeetToEntity);
                    // All attributes of one type share the AttributeType. feature id, while the
                    // roadway attribute key identifies the individual record.
                    RWviewer.AddFeature("AttributeType." + attrib.AttributeDefinition.AttributeTypeKey, attrib.RoadwayAttributeKey.ToString(), attrib.FeetFromEntity, attrib.FeetToEntity, tooltip);
                }
            }
            return result;
        }
        #endregion

        #region AddViewerElementData
        /// <summary>
        /// Loads roadway elements with the same footage, roadway and effective-date conditions and
        /// adds one viewer feature per element. The element's character value, or else its
        /// definition code, starts the tooltip.
        /// </summary>
        private Result AddViewerElementData(RoadwayViewer RWviewer, ArrayList allViewedROWPkeys, IGroupFeatureCollection grpFeats, int viewGroup)
        {
            Result result = Result.Success;
            int featGroupKey = 0;
            int roadwayKey = (int)base.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)base.GetStateValue("ViewDate");
            string fromFeetRange = (string)base.GetStateValue("FromFeet");
            string toFeetRange = (string)base.GetStateValue("ToFeet");

            IElementCollection elementCol = (IElementCollection)NewComponent("Welririx.AssetManagement.Roadway.ElementCollection");

            DBOperativeCollection opCol = new DBOperativeCollection();
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetFromEntity", ComparisonOperator.LessThan, toFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetToEntity", ComparisonOperator.GreaterThan, fromFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.Roadway", ComparisonOperator.Equals, roadwayKey));

            DBOperativeCollection innerCol1 = new DBOperativeCollection();
            DBOperativeCollection innerCol2 = new DBOperativeCollection();
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.EffectiveDate", ComparisonOperator.LessThan, viewDate.AddDays(1.0)));
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.EffectiveDate", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol1, Concatinator.Or, Concatinator.And));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.ExpireDateTime", ComparisonOperator.GreaterThan, viewDate));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.ExpireDateTime", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol2, Concatinator.Or, Concatinator.And));

            // The routeway restriction for elements uses the RWELM ROWP key in the same
            // InTableKeys form as the asset query, paired with a collection naming the Element
            // entity.
            if (allViewedROWPkeys.Count > 0)
            {
                DBOperativeCollection routewayFilterCol = new DBOperativeCollection();
                routewayFilterCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Element"));
                opCol.Add(new IDOperative("AssetManagement.Roadway", "RWELM.ROWP", ComparisonOperator.InTableKeys, allViewedROWPkeys));

                result += elementCol.Load(routewayFilterCol, opCol);
            }
            else
            {
                result += elementCol.Load(opCol);
            }

            string displayUnits = GetRoadwayDisplayUnits();

            foreach (IElement element in elementCol)
            {
                if (viewGroup == -1 || IsFeatureInGroup(grpFeats, element, out featGroupKey))
                {
                    string featDesc = "";
                    // A non-empty character value is preferred; only an empty one falls back to
                    // the definition code.
                    if (element.CharacterFieldValue.Length > 0)
                    {
                        featDesc = element.CharacterFieldValue;
                    }
                    else
                    {
                        featDesc = element.ElementDefinition.Code;
                    }
                    string tooltip = featDesc;
                    tooltip += TooltipDisplay(displayUnits, element.FeetFromEntity, element.FeetToEntity);
                    // The feature id uses the definition's ElementKey, so all elements of one
                    // definition group together; the element's own ElementKey is the item key.
                    RWviewer.AddFeature("ElementType." + element.ElementDefinition.ElementKey, element.ElementKey.ToString(), element.FeetFromEntity, element.FeetToEntity, tooltip);
                }
            }
            return result;
        }
        #endregion

        #region AddViewerLaneData
        /// <summary>
        /// Loads roadway lanes the same way as elements, grouping viewer features by lane
        /// definition and labelling each with its character value or the definition code.
        /// </summary>
        private Result AddViewerLaneData(RoadwayViewer RWviewer, ArrayList allViewedROWPkeys, IGroupFeatureCollection grpFeats, int viewGroup)
        {
            Result result = Result.Success;
            int featGroupKey = 0;
            int roadwayKey = (int)base.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)base.GetStateValue("ViewDate");
            string fromFeetRange = (string)base.GetStateValue("FromFeet");
            string toFeetRange = (string)base.GetStateValue("ToFeet");

            ILaneCollection laneCol = (ILaneCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneCollection");

            #region First Query
            DBOperativeCollection opCol = new DBOperativeCollection();
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetFromEntity", ComparisonOperator.LessThan, toFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetToEntity", ComparisonOperator.GreaterThan, fromFeetRange));
            opCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.Roadway", ComparisonOperator.Equals, roadwayKey));

            DBOperativeCollection innerCol1 = new DBOperativeCollection();
            DBOperativeCollection innerCol2 = new DBOperativeCollection();
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.EffectiveDate", ComparisonOperator.LessThan, viewDate.AddDays(1.0)));
            innerCol1.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.EffectiveDate", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol1, Concatinator.Or, Concatinator.And));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.ExpireDateTime", ComparisonOperator.GreaterThan, viewDate));
            innerCol2.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.ExpireDateTime", ComparisonOperator.IsNull, true));
            opCol.Add(new IDOpNestCollection(innerCol2, Concatinator.Or, Concatinator.And));
            #endregion

            // The lane routeway restriction matches on the RWLN ROWP key and applies only when the
            // routeway list is non-empty.
            if (allViewedROWPkeys.Count > 0)
            {
                DBOperativeCollection routewayFilterCol = new DBOperativeCollection();
                routewayFilterCol.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane"));
                opCol.Add(new IDOperative("AssetManagement.Roadway", "RWLN.ROWP", ComparisonOperator.InTableKeys, allViewedROWPkeys));

                result += laneCol.Load(routewayFilterCol, opCol);
            }
            else
            {
                result += laneCol.Load(opCol);
            }

            string displayUnits = GetRoadwayDisplayUnits();

            foreach (ILane lane in laneCol)
            {
                // The group check runs before the description is built, so lanes outside the view
                // group never reach the viewer.
                if (viewGroup == -1 || IsFeatureInGroup(grpFeats, lane, out featGroupKey))
                {
                    string featDesc = "";
                    if (lane.CharacterFieldValue.Length > 0)
                    {
                        featDesc = lane.CharacterFieldValue;
                    }
                    else
                    {
                        featDesc = lane.LaneDefinition.Code;
                    }
                    string tooltip = featDesc;
                    tooltip += TooltipDisplay(displayUnits, lane.FeetFromEntity, lane.FeetToEntity);
                    // LaneType. plus the definition's LaneKey groups lanes by definition, while
                    // RoadwayLaneKey identifies the individual lane record.
                    RWviewer.AddFeature("LaneType." + lane.LaneDefinition.LaneKey, lane.RoadwayLaneKey.ToString(), lane.FeetFromEntity, lane.FeetToEntity, tooltip);
                }
            }

            // The result holds only the lane Load outcome, which AddViewerData adds to the totals
            // from the other loaders.
            return result;
        }
        #endregion
    }
}
