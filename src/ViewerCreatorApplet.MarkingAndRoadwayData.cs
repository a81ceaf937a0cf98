/*
 * Fills a RoadwayViewer with the items that lie on one stretch of roadway on one date. The roadway
 * key, view date and foot range are all read from applet state. Each method builds a list of
 * filters that are joined with AND: the record's range must overlap the window, the roadway must
 * match, and two nested OR groups require the record to be in effect on the view date. Each method
 * then loads a collection created by NewComponent and adds its records to the viewer. Markings and
 * distance markers become features, filtered by group unless viewGroup is -1. Roadway assets and
 * roadway attributes become intersection nodes.
 */
namespace Welririx.AssetManagement.Roadway
{
    using System;
    using System.Collections;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core.Data;
    using Welririx.AssetManagement;
    using Welririx.AssetManagement.Roadway;
    using Welririx.Core.Business;
    using Welririx.Core;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Controls.LinearAsset;

    /// <summary>
    /// Creates a viewer.
    /// </summary>
    public partial class ViewerCreatorApplet : LinearAssetViewerApplet
    {
        #region Viewer State Data Methods (USER CODE ALLOWED BELOW)

        /// <summary>
        /// Populates the viewer with specified data. 
        /// </summary>
        /// <returns>The status of the AddViewerMarkingData method.</returns>
        private Result AddViewerMarkingData(RoadwayViewer RWviewer, ArrayList allViewedROWPkeys, 
            IGroupFeatureCollection grpFeats, int viewGroup)
        {
            // The status starts as Success, and the load results are combined into it with +=, so
            // a failed load can change what is returned.
            Result result = Result.Success;
            // This only receives the out value from IsFeatureInGroup.
            int groupNum = 0;

            // The casts need the state to hold an int, a DateTime and two strings under these
            // keys. A value of any other type throws an InvalidCastException.
            int roadwayKey = (int)this.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)this.GetStateValue("ViewDate");
            string sFromFeet = (string)this.GetStateValue("FromFeet");
            string sToFeet = (string)this.GetStateValue("ToFeet");

            // The type name string must name a type that implements IMarkingCollection, or this
            // cast fails.
            IMarkingCollection segMarkings = (IMarkingCollection)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingCollection");

            DBOperativeCollection ops = new DBOperativeCollection();
            // These two tests find records that overlap the window. A record qualifies when its
            // start is at or before the window's end and its end is at or after the window's
            // start. For example, with a window from 100 to 200, a marking from 150 to 400 and one
            // from 50 to 100 both qualify. A marking from 250 to 300 does not.
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetFromEntity", ComparisonOperator.LTEQ, sToFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetToEntity", ComparisonOperator.GTEQ, sFromFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.Roadway", ComparisonOperator.Equal, roadwayKey));

            var orDate1Ops = new DBOperativeCollection();
            var orDate2Ops = new DBOperativeCollection();

            // The record passes this group if its effective date is no later than one day after
            // the view date, or if it has no effective date. For a view date at 00:00, a record
            // that takes effect at 15:30 the same day still passes. So does one that takes effect
            // at exactly the next midnight.
            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.EffectiveDate", ComparisonOperator.LTEQ, viewDate.AddDays(1)));
            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.EffectiveDate", ComparisonOperator.ISNULL, true));

            // The two effective-date tests become one OR clause, which is then joined to the
            // earlier filters with AND.
            ops.Add(new IDOpNestCollection(orDate1Ops, Concatinator.OR, Concatinator.AND));

            // The record passes this group if it expires on or after the view date, or if it never
            // expires. Together with the effective-date group, this keeps only records in force on
            // the view date.
            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.ExpireDateTime", ComparisonOperator.GTEQ, viewDate));
            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.ExpireDateTime", ComparisonOperator.ISNULL, true));
    
            ops.Add(new IDOpNestCollection(orDate2Ops, Concatinator.OR, Concatinator.AND));

            // Filtering by row keys happens only when the caller supplies keys. With an empty
            // list, every marking that matches the range, roadway and date filters is loaded.
            if (allViewedROWPkeys.Count > 0)
            {
                DBOperativeCollection restrictedLoad = new DBOperativeCollection();
                restrictedLoad.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking"));
                // The IN filter is added to ops only in this branch. It is used with the
                // restricted Load overload, which also takes the restrictedLoad list.
                ops.Add(new IDOperative("AssetManagement.Roadway", "RWMRK.ROWP", ComparisonOperator.IN, allViewedROWPkeys));
                result += segMarkings.Load(restrictedLoad, ops);
            }
            else
            {
                result += segMarkings.Load(ops);
            }
            

            //Adds marking records to viewer.
            string sUnits = this.GetRoadwayDisplayUnits();
            // Each loaded marking is checked against the group filter before it is added.
            foreach (IMarking marking in segMarkings)
            {
                //add group features that are visible by group.
                if (viewGroup == -1 || IsFeatureInGroup(grpFeats, marking, out groupNum))
                {
                    string tooltip = "";
                    // The tooltip prefers the marking's character value and falls back to its
                    // definition code. Length requires CharacterFieldValue to be non-null.
                    if (marking.CharacterFieldValue.Length > 0)
                    {
                        tooltip = marking.CharacterFieldValue;
                    }
                    else
                    {
                        tooltip = marking.MarkingDefinition.Code;
                    }
                    // TooltipDisplay appends the from and to range, using the display units read
                    // once before the loop.
                    string fullTooltip = tooltip + TooltipDisplay(sUnits, marking.FeetFromEntity, marking.FeetToEntity);
                    // The feature type joins a prefix with the definition key, so key 7 gives
                    // "MarkingType.7". The feature id is the marking's own key as text.
                    RWviewer.AddFeature(String.Concat("MarkingType.", marking.MarkingDefinition.MarkingKey), marking.RoadwayMarkingKey.ToString(),
                        marking.FeetFromEntity, marking.FeetToEntity, fullTooltip);
                }
            }
            // This returns the combined status of the Load call.
            return result;
        }

        /// <summary>
        /// Populates the viewer with specified data. 
        /// </summary>
        /// <returns>The status of the AddViewerDistanceMarkerData method.</returns>
        private Result AddViewerDistanceMarkerData(RoadwayViewer RWviewer, ArrayList allViewedROWPkeys,
            IGroupFeatureCollection grpFeats, int viewGroup)
        {
            Result result = Result.Success;
            int groupNum = 0;

            int roadwayKey = (int)this.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)this.GetStateValue("ViewDate");
            string sFromFeet = (string)this.GetStateValue("FromFeet");
            string sToFeet = (string)this.GetStateValue("ToFeet");

            // The type name string must name a type that implements
            // IAttachedDistanceMarkerCollection.
            IAttachedDistanceMarkerCollection segDistanceMarkers = (IAttachedDistanceMarkerCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarkerCollection");

            DBOperativeCollection ops = new DBOperativeCollection();
            // These use the same overlap, roadway and date filters as the marking query, but with
            // no row key restriction.
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.FeetFromEntity", ComparisonOperator.LTEQ, sToFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.FeetToEntity", ComparisonOperator.GTEQ, sFromFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.Roadway", ComparisonOperator.Equal, roadwayKey));

            var orDate1Ops = new DBOperativeCollection();
            var orDate2Ops = new DBOperativeCollection();

            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.EffectiveDate", ComparisonOperator.LTEQ, viewDate.AddDays(1)));
            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.EffectiveDate", ComparisonOperator.ISNULL, true));

            ops.Add(new IDOpNestCollection(orDate1Ops, Concatinator.OR, Concatinator.AND));

            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.ExpireDateTime", ComparisonOperator.GTEQ, viewDate));
            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "AttachedDistanceMarker.ExpireDateTime", ComparisonOperator.ISNULL, true));
    
            ops.Add(new IDOpNestCollection(orDate2Ops, Concatinator.OR, Concatinator.AND));

            // A single Load with ops is used, and its status is added to the result.
            result += segDistanceMarkers.Load(ops);


            //Adds Distance Marker records to viewer.
            foreach (IAttachedDistanceMarker distMarker in segDistanceMarkers)
            {
                //add group features that are visible by group.
                if (viewGroup == -1 || IsFeatureInGroup(grpFeats, distMarker.DistanceMarkerType, out groupNum))
                {
                    // The group check above is made against the marker's type, not the marker
                    // itself. The tooltip is the marker name followed by its from and to values; a
                    // marker named A running from 3 to 4 reads "A (3-4)".
                    RWviewer.AddFeature(string.Concat("DistMarkerType.", distMarker.DistanceMarkerType.DistMarkTypeKey),
                        distMarker.AttachedDistMarkKey.ToString(), distMarker.FeetFromEntity, distMarker.FeetToEntity, 
                        distMarker.DistanceMarker.Name 
                        + " ("
                        + distMarker.DistanceMarkerFrom.ToString()
                        + "-" + distMarker.DistanceMarkerTo.ToString()
                        + ")");
                }
            }
            // This returns the combined status of the distance marker load.
            return result;

        }

        /// <summary>
        /// Populates the viewer with specified data. 
        /// </summary>
        /// <returns>The status of the AddViewerRoadwaysData method.</returns>
        private Result AddViewerRoadwaysData(RoadwayViewer RWviewer)
        {
            Result result = Result.Success;

            int roadwayKey = (int)this.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)this.GetStateValue("ViewDate");
            string sFromFeet = (string)this.GetStateValue("FromFeet");
            string sToFeet = (string)this.GetStateValue("ToFeet");



            // The type name string must name a type that implements IRoadwayAssetCollection.
            IRoadwayAssetCollection RWAs = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");


            DBOperativeCollection ops = new DBOperativeCollection();
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.FeetFromEntity", ComparisonOperator.LTEQ, sToFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.FeetToEntity", ComparisonOperator.GTEQ, sFromFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.Roadway", ComparisonOperator.Equal, roadwayKey));

            DBOperativeCollection orTypeOps = new DBOperativeCollection();
            // These two tests form an OR group that keeps only assets whose associated asset type
            // is 100 or 68. The group is ANDed with the range and roadway filters.
            orTypeOps.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.AssetType.AssetType", ComparisonOperator.Equal, 100));
            orTypeOps.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.AssetType.AssetType", ComparisonOperator.Equal, 68));
            ops.Add(new IDOpNestCollection(orTypeOps, Concatinator.OR, Concatinator.AND));

            var orDate1Ops = new DBOperativeCollection();
            var orDate2Ops = new DBOperativeCollection();

            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.EffectiveDate", ComparisonOperator.LTEQ, viewDate.AddDays(1)));
            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.EffectiveDate", ComparisonOperator.ISNULL, true));

            ops.Add(new IDOpNestCollection(orDate1Ops, Concatinator.OR, Concatinator.AND));

            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.ExpireDateTime", ComparisonOperator.GTEQ, viewDate));
            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.ExpireDateTime", ComparisonOperator.ISNULL, true));
    
            ops.Add(new IDOpNestCollection(orDate2Ops, Concatinator.OR, Concatinator.AND));

            // The status of this Load is not added to result.
            RWAs.Load(ops);



            //loop through collections of intersections and 
            //check to see it a schematic icon exist
            //if the icon exist add the renderintersection
            foreach (IRoadwayAsset RWA in RWAs)
            {
                // Only the exact upper-case text NONE skips an asset. The switch below compares
                // the text after upper-casing it.
                if (RWA.SchematicIcon != "NONE")
                {
                    // Intersection is the starting value, so any icon text that is not listed
                    // below is drawn as a plain intersection.
                    IntersectionType isectype = IntersectionType.Intersection;
                    switch (RWA.SchematicIcon.ToUpper())
                    {
                        case "INTERSECTION":
                            isectype = IntersectionType.Intersection;
                            break;
                        case "INTERCHANGE":
                            isectype = IntersectionType.Interchange;
                            break;
                        case "OVERPASS":
                            isectype = IntersectionType.Overpass;
                            break;
                        case "UNDERPASS":
                            isectype = IntersectionType.Underpass;
                            break;
                        case "SIGNALIZED":
                            isectype = IntersectionType.Signalized;
                            break;
                        case "ROUNDABOUT":
                            isectype = IntersectionType.Roundabout;
                            break;
                    }

                    NodeSide nodeSide = NodeSide.Both;
                    // Side letters B, L and R are matched after upper-casing. Any other text falls
                    // to Both. ToUpper needs Side to be non-null.
                    switch (RWA.Side.ToUpper())
                    {
                        case "B":
                            nodeSide = NodeSide.Both;
                            break;
                        case "L":
                            nodeSide = NodeSide.Left;
                            break;
                        case "R":
                            nodeSide = NodeSide.Right;
                            break;
                        default:
                            nodeSide = NodeSide.Both;
                            break;
                    }
                    // The node is placed at the asset's starting foot and labelled with the
                    // associated asset's ID.
                    RWviewer.AddIntersection(RWA.FeetFromEntity, isectype, nodeSide, RWA.AssociatedAsset.ID);
                }

            }
            return result;
        }

        /// <summary>
        /// Populates the roadway attribute viewer with specified data. 
        /// </summary>
        /// <returns>The status of the AddViewerRoadwayAttributesData method.</returns>
        private Result AddViewerRoadwayAttributesData(RoadwayViewer RWviewer)
        {
            Result result = Result.Success;

            int roadwayKey = (int)this.GetStateValue("RoadwayKey");
            DateTime viewDate = (DateTime)this.GetStateValue("ViewDate");
            string sFromFeet = (string)this.GetStateValue("FromFeet");
            string sToFeet = (string)this.GetStateValue("ToFeet");



            // The type name string must name a type that implements IRWAttributeCollection.
            IRWAttributeCollection RWAs = (IRWAttributeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttributeCollection");


            DBOperativeCollection ops = new DBOperativeCollection();
            // These apply the same overlap, roadway and date filters to roadway attributes, with
            // no asset type restriction.
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.FeetFromEntity", ComparisonOperator.LTEQ, sToFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.FeetToEntity", ComparisonOperator.GTEQ, sFromFeet));
            ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.Roadway", ComparisonOperator.Equal, roadwayKey));

            var orDate1Ops = new DBOperativeCollection();
            var orDate2Ops = new DBOperativeCollection();

            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.EffectiveDate", ComparisonOperator.LTEQ, viewDate.AddDays(1)));
            orDate1Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.EffectiveDate", ComparisonOperator.ISNULL, true));

            ops.Add(new IDOpNestCollection(orDate1Ops, Concatinator.OR, Concatinator.AND));

            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.ExpireDateTime", ComparisonOperator.GTEQ, viewDate));
            orDate2Ops.Add(new IDOperativeByCommonID("AssetManagement.Roadway", "RWAttribute.ExpireDateTime", ComparisonOperator.ISNULL, true));
    
            ops.Add(new IDOpNestCollection(orDate2Ops, Concatinator.OR, Concatinator.AND));

            // As with assets, the status of this Load is not added to result.
            RWAs.Load(ops);



            //loop through collections of roadway attributes and 
            //check to see it a schematic icon exist
            //if the icon exist add the renderintersection
            foreach (IRWAttribute RWA in RWAs)
            {
                // Attributes whose icon is exactly NONE are skipped. Every other attribute becomes
                // a node.
                if (RWA.SchematicIcon != "NONE")
                {
                    // Icons that are not listed below, including intersection-style names, fall
                    // back to IntersectionType.Intersection.
                    IntersectionType isectype = IntersectionType.Intersection;
                    switch (RWA.SchematicIcon.ToUpper())
                    {
                        case "RRCROSSING":
                            isectype = IntersectionType.RailwayCrossing;
                            break;
                        case "WATERWAY":
                            isectype = IntersectionType.Water;
                            break;
                        case "BOUNDARY":
                            isectype = IntersectionType.Boundary;
                            break;
                        case "EXIT":
                            isectype = IntersectionType.Exit;
                            break;
                        case "FACILITY":
                            isectype = IntersectionType.Facility;
                            break;
                        case "MISCELLANEOUS":
                            isectype = IntersectionType.Miscellaneous;
                            break;
                    }

                    // The side is not read from the attribute record. Every attribute node gets
                    // the enum's zero value.
                    NodeSide nodeSide = default(NodeSide);

                    // Attribute nodes sit at the midpoint of the attribute's range. An attribute
                    // from 100 to 300 is drawn at 200.
                    double isectlocation = (RWA.FeetFromEntity + RWA.FeetToEntity) / 2;
                    // The label starts as the definition code and is replaced by the first usable
                    // value below.
                    string sText = RWA.AttributeDefinition.Code;


                    // The order of precedence is the character value, then the date, then the
                    // float. A non-empty character value wins even when a date or float is also
                    // set.
                    if (RWA.CharacterFieldValue.Length > 0)
                    {
                        sText = RWA.CharacterFieldValue;
                    }
                    else
                    {
                        // A date counts as set only when it is later than
                        // NullDefault.DateTimeDefault.
                        if (RWA.DateFieldValue > NullDefault.DateTimeDefault)
                        {
                            sText = RWA.DateFieldValue.ToString();
                        }
                        else
                        {
                            // Only a positive float replaces the code. A value of zero or a
                            // negative value leaves the definition code as the label.
                            if (RWA.FloatFieldValue > 0)
                            {
                                sText = RWA.FloatFieldValue.ToString();
                            }
                        }
                    }

                    // The chosen label text is passed to AddIntersection at the midpoint location.
                    RWviewer.AddIntersection(isectlocation, isectype, nodeSide, sText);
                }

            }
            // This always returns the Success set at the start, because neither this method nor
            // the roadway asset method adds its Load status to the result.
            return result;
        }

        #endregion Viewer State Data Methods (USER CODE ALLOWED BELOW)
    }
}
