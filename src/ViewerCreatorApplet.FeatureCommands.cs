/*
 * Opens detail, edit, delete, reference-point, history and work-order screens for features picked
 * in a roadway viewer, each as a child applet that gets `RefreshViewer` as its callback. Feature
 * identifiers arrive as dotted strings; the asset type and record key are parsed from them, and
 * the roadway key, footage window and dates are kept in applet state. `RefreshViewer` and
 * `RefreshViewerForNewRoadway` write that state, and `GetFromAndToFeet` widens the footage window
 * before it is saved. `DisplayHistory` later reads the same "RoadwayKey", "FromFeet" and "ToFeet"
 * entries back. Two lookup tables map asset types to work-order security feature IDs.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Security;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
namespace Welririx.AssetManagement.Roadway
{
    public partial class ViewerCreatorApplet : Welririx.AssetManagement.LinearAssetViewerApplet
    {
        #region "Methods"
        /// <summary>
        /// Parses the asset type from the second dot segment of featureType and the key from
        /// featureId, then opens the child applet for the first matching type prefix. Example:
        /// featureType "X.12.7" and featureId "Y.57" give assetType 12 and assetKey 57. If no
        /// prefix matches, no applet opens and Success is returned.
        /// </summary>
        public Result EditFeature( string featureType, string featureId )
        {
            Result result = Result.Success;
            // If featureType has no dot, IndexOf returns -1, so the whole string is kept and
            // passed to Int32.Parse.
            string assetTypeString = featureType.Substring( featureType.IndexOf( "." ) + 1 );

            // Cuts anything after the type number, so "12.7" becomes "12". An endIndex of 0, from
            // a dot right after the first one, is not trimmed.
            int endIndex = assetTypeString.IndexOf( "." );
            if ( endIndex > 0 )
                assetTypeString = assetTypeString.Substring( 0, endIndex );
            // Int32.Parse throws FormatException when the segment is not numeric. No branch below
            // is reached in that case.
            int assetType = Int32.Parse( assetTypeString );
            // The key is everything after the first dot of featureId; "Y.57" gives 57.
            int assetKey = Int32.Parse( featureId.Substring( featureId.IndexOf( "." ) + 1 ) );
            // Unboxing to int requires the roadway key to be in state already. A null value throws
            // before any applet opens.
            int roadwayKey = (int)GetStateValue( Constants.SESS_ROADWAY_KEY );
            object[] param ={ assetType, roadwayKey, assetKey };
            // When a reference point has been stored, the parameter array grows from three to five
            // values. It then carries the point's offset and ID after the asset type, roadway key
            // and asset key.
            object refPointValue = GetStateValue( Constants.SESS_REFERENCE_POINT_VALUE );
            if ( refPointValue != null )
            {
                string pointId = (string)GetStateValue( Constants.SESS_REFERENCE_POINT_ID );
                param = new object[] { assetType, roadwayKey, assetKey, (double)refPointValue, pointId };
            }
            // The branches test prefixes in order and only the first match runs. Where one
            // constant is a prefix of another, this order decides which applet opens.
            if( featureType.StartsWith( Constants.ASSET_TYPE ) )
            {
                // Result's + operator combines the child applet call's result with the running
                // result. The same pattern is used in every branch below.
                result = result + CallChildApplet(
                    Constants.ROADWAY_ERMDB_ASSETPATH, 
                    new EventDelegate( RefreshViewer ),
                    param );
            }
            else if( featureType.StartsWith( Constants.ATTRIBUTE_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.ROADWAY_ERMDB_ATTRIBUTEPATH, 
                    new EventDelegate( RefreshViewer ),
                    param );
            }
            else if( featureType.StartsWith( Constants.ELEMENT_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.ROADWAY_ERMDB_ELEMENTPATH, 
                    new EventDelegate( RefreshViewer ),
                    param );
            }
            else if( featureType.StartsWith( Constants.LANE_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.ROADWAY_ERMDB_LANEPATH, 
                    new EventDelegate( RefreshViewer ),
                    param );
            }
            else if ( featureType.StartsWith( Constants.MARKING_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.ROADWAY_ERMDB_MARKINGPATH, 
                    new EventDelegate( RefreshViewer ),
                    param );
            }
            else if ( featureType.StartsWith( Constants.DIST_MARKER_TYPE ) )
            {
                // This branch passes the three keys directly, so a stored reference point is not
                // sent to this applet.
                result = result + CallChildApplet(
                    Constants.ROADWAY_ERMDB_DI_ATTACHED_MARKER_PATH,
                    new EventDelegate( RefreshViewer ),
                    assetType, roadwayKey, assetKey );
            }
            else if ( featureType.StartsWith( Constants.WORK_ORDER_TYPE ) )
            {
                // A "UMS." featureId picks the scheduled-maintenance viewer. Any other featureId
                // opens the work-order viewer with the parsed assetKey.
                if ( featureId.StartsWith( "UMS." ) )
                {
                    // Replace removes every "UMS." occurrence, not only the leading one. The rest
                    // is converted with Converter.CastToInt.
                    string umsKey = featureId.Replace( "UMS.", "" );
                    result = result + CallChildApplet(
                        ModuleConstants.APPLET_SCHEDULED_MAINT_INFO_VIEWER, 
                        new EventDelegate( RefreshViewer ),
                        new object[] { Converter.CastToInt( umsKey ) } );
                }
                else
                {
                    result = result + CallChildApplet(
                        Constants.WORK_ORDER_ERMDB_VIEWERPATH, 
                        new EventDelegate( RefreshViewer ),
                        assetKey );
                }
            }
            else if ( featureType.StartsWith( Constants.INSP_TYPE ) )
            {
                if ( featureId.StartsWith( "IS." ) )
                {
                    string isKey = featureId.Replace( "IS.", "" );
                    result = result + CallChildApplet(
                        Constants.APPLET_ERMDB_INSPECTION_SCHEDULE_INFO_VIEWER,
                        new EventDelegate( RefreshViewer ),
                        new object[] { Converter.CastToInt( isKey ) } );
                }
                else
                {
                    // The inspection viewer's moniker is looked up from the asset type and the
                    // source constant. Here the type comes from the parsed assetTypeString, not
                    // the assetType integer.
                    string viewerApplet =
                        BaseClassUtil.GetAssetInspectionAppletMoniker(Converter.CastToInt( assetTypeString ), Constants.INITIATE_APP_SOURCE );
                    result = result + CallChildApplet(
                        viewerApplet,
                        new EventDelegate( RefreshViewer ),
                        new object[] { assetKey } );
                }
            }
            else if ( featureType.StartsWith( Constants.SERVICE_REQUEST_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.APPLET_ERMDB_SCS_SRINFO_VIEWER,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey } );
            }
            else if ( featureType.StartsWith( Constants.USEPERMIT_TYPE ) )
            {
                // The application-style viewers below all receive the asset key plus false as
                // their second argument.
                result = result + CallChildApplet(
                    Constants.CDR_USE_APP_APPLET_PATH,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey, false}  );
            }
            else if ( featureType.StartsWith( Constants.CDRBLDG_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CDR_BLDG_APP_APPLET_PATH,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey, false } );
            }
            else if ( featureType.StartsWith( Constants.CDRLIC_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CDR_LIC_APP_APPLET_PATH,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey, false } );
            }
            else if ( featureType.StartsWith( Constants.CDRCASE_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CDR_CASE_APPLET_PATH,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey, false } );
            }
            else if ( featureType.StartsWith( Constants.CDRPLAN_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CDR_PLAN_APP_APPLET_PATH,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey, false } );
            }
            else if ( featureType.StartsWith( Constants.CDRPROJECT_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CDR_PROJ_APP_APPLET_PATH,
                    new EventDelegate( RefreshViewer ),
                    new object[] { assetKey, false } );
            }
            // Holds the combined result of the one branch that ran, or Success when none ran.
            return result;
        }
        /// <summary>
        /// Passes the raw featureType and featureId strings unparsed to the delete applet. Its
        /// callback reloads the viewer once it finishes.
        /// </summary>
        public Result DeleteFeature( string featureType, string featureId )
        {
            return CallChildApplet( Constants.DELETE_FEATURE_APPLET,
                    new EventDelegate( this.RefreshViewer ),
                    featureType, featureId );
        }
        /// <summary>
        /// Opens the reference-point selector with the raw identifiers. RefreshViewer's
        /// three-parameter "RefPoint" case saves a point under "ReferencePt" and "ReferencePtID".
        /// </summary>
        public Result SetReferencePoint( string featureType, string featureId )
        {
            return CallChildApplet( Constants.SESS_REF_POINT_SELECTOR_APPLET,
                new EventDelegate( this.RefreshViewer ),
                featureType, featureId );
        }
        /// <summary>
        /// Loads the roadway-asset link for the parsed key and opens the asset info viewer for the
        /// associated asset. It uses the associated asset's key, not the key taken from featureId.
        /// </summary>
        public Result ViewAssetDefinition( string featureType, string featureId )
        {
            
            // Same parsing as EditFeature: "Y.57" gives 57, and a non-numeric tail throws
            // FormatException.
            int assetKey = Int32.Parse( featureId.Substring( featureId.IndexOf( "." ) + 1 ) );
            IRoadwayAsset roadwayAsset = (IRoadwayAsset)NewComponent( Constants.ROADWAY_ASSET );
            roadwayAsset.AttachedAssetKey = assetKey;
            Result result = roadwayAsset.LoadByKey();
            // The viewer opens only when loading succeeded and found a row. Result.NoDataFound is
            // treated as a success status here, so it is excluded explicitly.
            if ( result.IsSuccess && result != Result.NoDataFound )
                result = result + CallChildApplet(
                    Welririx.AssetManagement.Constants.ASSET_INFO_VIEWER_APPLET,
                    new Welririx.UI.Web.Events.EventDelegate( this.RefreshViewer ),
                    roadwayAsset.AssociatedAsset.AssetKey );

            return result;
        }
        /// <summary>
        /// Loads the roadway-asset link like ViewAssetDefinition, then opens the create-work-order
        /// applet. It passes an empty string first and the associated asset's key second.
        /// </summary>
        public Result CreateWorkOrderForAsset( string featureType, string featureId )
        {
            Result result = Result.Success;
            int assetKey = Int32.Parse( featureId.Substring( featureId.IndexOf( "." ) + 1 ) );

            IRoadwayAsset roadwayAsset = (IRoadwayAsset)NewComponent( Constants.ROADWAY_ASSET );
            roadwayAsset.AttachedAssetKey = assetKey;
            result = roadwayAsset.LoadByKey();
            if ( result.IsSuccess && result != Result.NoDataFound )
                result = result + CallChildApplet(
                    Constants.CREATE_WORK_ORDER_APPLET,
                    new EventDelegate(RefreshViewer),
                    "",
                    roadwayAsset.AssociatedAsset.AssetKey );

            return result;
        }
        /// <summary>
        /// Opens the create-work-order applet for element, lane or marking features, passing the
        /// roadway key, a fixed asset-type constant and the parsed key. Any other prefix returns
        /// Success without opening anything.
        /// </summary>
        public Result CreateWorkOrderForFeature( string featureType, string featureId )
        {
            Result result = Result.Success;
            // Type parsing matches EditFeature. A non-numeric segment throws even though only the
            // prefix checks below pick the branch.
            string assetTypeString = featureType.Substring( featureType.IndexOf( "." ) + 1 );

            int endIndex = assetTypeString.IndexOf( "." );
            if ( endIndex > 0 )
                assetTypeString = assetTypeString.Substring( 0, endIndex );
            int assetType = Int32.Parse( assetTypeString );
            int assetKey = Int32.Parse( featureId.Substring( featureId.IndexOf( "." ) + 1 ) );
            int roadwayKey = (int)GetStateValue( Constants.SESS_ROADWAY_KEY );
            // These are separate if statements, not else-if. Each prefix that matches adds its own
            // applet call to the result.
            if ( featureType.StartsWith( Constants.ELEMENT_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CREATE_WORK_ORDER_APPLET,
                    new EventDelegate(RefreshViewer),
                    roadwayKey, Constants.ASSET_TYPE_ELEMENT, assetKey );
            }
            if ( featureType.StartsWith( Constants.LANE_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CREATE_WORK_ORDER_APPLET,
                    new EventDelegate(RefreshViewer),
                    roadwayKey, Constants.ASSET_TYPE_LANE, assetKey );
            }
            if ( featureType.StartsWith( Constants.MARKING_TYPE ) )
            {
                result = result + CallChildApplet(
                    Constants.CREATE_WORK_ORDER_APPLET,
                    new EventDelegate( RefreshViewer ),
                    roadwayKey, Constants.ASSET_TYPE_MARKING, assetKey );
            }
 
            return result;
        }
        /// <summary>
        /// Opens work-order creation for a span chosen on the viewer's ruler. It passes the loaded
        /// roadway and the start and end footage.
        /// </summary>
        public override Result CreateWorkOrderFromRuler(string startLineage, string endLineage)
        {
            Result result = Result.Success;
          
            // Double.Parse follows the current culture and throws FormatException on text it
            // cannot read.
            double fromFT = Double.Parse(startLineage);
            double toFT = Double.Parse(endLineage);

            int roadwayKey = (int)GetStateValue(Constants.SESS_ROADWAY_KEY);

            //get the roadway, passing it to the work order applet
            IRoadway roadway = (IRoadway)NewComponent(Constants.ROADWAY_BASE_MONIKER);
            // The roadway is loaded by the session roadway key before the child applet is called,
            // so the applet receives a populated object.
            if (roadway != null)
            {
                roadway.AssetKey = roadwayKey;
                result = roadway.LoadByKey();
                
            }
            // A failed load skips the child applet and returns the load result. On success, that
            // result is replaced by the applet call's result rather than combined with it.
            if (result.IsSuccess)
            {
                result = CallChildApplet(
                        Constants.APPLET_CREATE_WORK_ORDER,
                        new EventDelegate(RefreshViewer),
                        new object[] {roadway, fromFT, toFT}
                        );
            }
            return result;
        }
        /// <summary>
        /// Child applets call this back. The number of parameters picks the case: 0–1 saves the
        /// viewer control's state string, 3 with "RefPoint" saves a reference point, and 4 switches
        /// roadway and date filters. Two parameters save nothing and go straight to the refresh.
        /// </summary>
        public Result RefreshViewer( params object[] parameters )
        {
            Result result = Result.Success;
            // Zero or one parameter first stores the current value of the control whose name
            // contains "RoadwayViewer1" under "stateString".
            if ( parameters.Length <= 1 )
            {
                string stateString = (string)GetControlValueContaining( "RoadwayViewer1" );
                SaveStateValue( "stateString", stateString );
                // A single true bool stops after saving the state string, without reloading the
                // linear viewer.
                if ( parameters.Length == 1 && parameters[0] is bool && (bool)parameters[0])
                {
                    return result;
                }
            }
            else if ( parameters.Length == 3 )
            {
                // Three parameters are handled only when the first is the string "RefPoint". The
                // second must be a double and the third a string, or the casts throw
                // InvalidCastException.
                if ( (string)parameters[0] == "RefPoint" )
                {
                    SaveStateValue( "ReferencePt", (double)parameters[1] );
                    SaveStateValue( "ReferencePtID", (string)parameters[2] );
                }
            }
            else if ( parameters.Length == 4 )
            {
                // The first three parameters must be an int and two doubles, or the casts throw.
                // The fourth parameter is not read.
                int newRoadwayKey = (int)parameters[0];
                SaveStateValue( "RoadwayKey", newRoadwayKey );
                double fromFt = (double )parameters[1];
                double toFt = (double )parameters[2];

                // The footage window is adjusted against this roadway's length. A failed load
                // still runs GetFromAndToFeet and still saves the dates, but it blocks the final
                // refresh.
                IRoadway roadway = (IRoadway)NewComponent( "Welririx.AssetManagement.Roadway.Roadway" );
                if ( roadway != null )
                {
                    roadway.AssetKey = newRoadwayKey;
                    result = roadway.LoadByKey();
                    //Prevent From and To being out of bounds or not at least 100 feet in length
                    GetFromAndToFeet( ref fromFt, ref toFt, roadway ); 
                }
                // The parent's "DateRangesValue" list must hold at least 19 dates, index 0 through
                // 18, or the indexing throws ArgumentOutOfRangeException. Index 0 is the view
                // date; the remaining ones are start/end pairs.
                List<DateTime> dateRanges = GetStateValueFromParent<List<DateTime>>( "DateRangesValue" );
                
                // Get values from the container Applet that it saved under the State session
                SaveStateValue( "ViewDate", dateRanges[0] );
                SaveStateValue( "WorkOrderStart", dateRanges[1] );
                SaveStateValue( "WorkOrderEnd", dateRanges[2] );
                SaveStateValue( "InspStart", dateRanges[3] );
                SaveStateValue( "InspEnd", dateRanges[4] );
                SaveStateValue( "ServRequestStartDate", dateRanges[5] );
                SaveStateValue( "ServRequestEndDate", dateRanges[6] );
                SaveStateValue( "UsePermitStartDate", dateRanges[7] );
                SaveStateValue( "UsePermitEndDate", dateRanges[8] );
                SaveStateValue( "CDRBldgStartDate", dateRanges[9] );
                SaveStateValue( "CDRBldgEndDate", dateRanges[10] );
                SaveStateValue( "CDRLicStartDate", dateRanges[11] );
                SaveStateValue( "CDRLicEndDate", dateRanges[12] );
                SaveStateValue( "CDRCaseStartDate", dateRanges[13] );
                SaveStateValue( "CDRCaseEndDate", dateRanges[14] );
                SaveStateValue( "CDRPlanStartDate", dateRanges[15] );
                SaveStateValue( "CDRPlanEndDate", dateRanges[16] );
                SaveStateValue( "CDRProjStartDate", dateRanges[17] );
                SaveStateValue( "CDRProjEndDate", dateRanges[18] );

            }

            // The linear viewer reloads only when every earlier step left a successful result.
            if(result.IsSuccess)
                result = RefreshLinearViewer();
            return result;
        }

        /// <summary>
        /// Switches the viewer to another roadway when given at least three parameters: key,
        /// from-feet and to-feet. With fewer, or with a key of 1 or less, it saves nothing and
        /// returns Success.
        /// </summary>
        public Result RefreshViewerForNewRoadway( params object[] parameters )
        {
            Result result = Result.Success;
            // The defaults hold when a parameter has the wrong runtime type. A boxed long or float
            // fails the is-check and is ignored.
            int roadwayKey = 1;
            double fromFt = 0;
            double toFt = 0;
            // Length must be greater than 2, so exactly three values is the minimum. A null array
            // is accepted and ignored.
            if ( parameters != null && parameters.Length > 2 )
            {
                if ( parameters[0] is int )
                    roadwayKey = Converter.CastToInt( parameters[0] );
                if ( parameters[1] is double )
                    fromFt = Converter.CastToDouble( parameters[1] );
                if ( parameters[2] is double )
                    toFt = Converter.CastToDouble( parameters[2] );
                // The key must be greater than 1. The default of 1 therefore skips the update, and
                // so does an explicit key of 1.
                if ( roadwayKey > 1 )
                {
                    SaveStateValue( "RoadwayKey", roadwayKey );
                    IRoadway roadway = (IRoadway)NewComponent( "Welririx.AssetManagement.Roadway.Roadway" );
                    if ( roadway != null )
                    {
                        roadway.AssetKey = roadwayKey;
                        result = roadway.LoadByKey();
                        //Prevent From and To being out of bounds or not at least 100 feet in length
                        GetFromAndToFeet( ref fromFt, ref toFt, roadway ); 
                    }
                    // Result is still Success here when NewComponent returned null. In that case
                    // the refresh runs without GetFromAndToFeet having saved any footage.
                    if ( result.IsSuccess )
                        result = RefreshLinearViewer();
                }
            }
            return result;
        }

        /// <summary>
        /// Widens a footage window narrower than FT_100 and stores both ends as strings under
        /// "FromFeet" and "ToFeet", which DisplayHistory reads back. Windows at least FT_100 wide
        /// are saved unchanged.
        /// </summary>
        private void GetFromAndToFeet( ref double fromFt, ref double toFt, IRoadway rw  )
        {
            // Make sure from and to feet are 100 feet apart
            double rwFt = toFt - fromFt;

            // A reversed window also enters this branch. Assuming FT_100 is 100, from 300 and to
            // 200 give a span of -100, so 200 feet are needed, and the else branch yields from 200
            // and to 300.
            if ( rwFt < RoadwayAppletConstants.FT_100 )
            {
                // newFt is the shortfall. Assuming FT_100 is 100, a span of 40 feet needs 60 more.
                double newFt = RoadwayAppletConstants.FT_100 - rwFt;      // Amt of feet to add  
                // A window ending at the roadway's end is extended backwards. On a 1000-foot
                // roadway, from 980 to 1000 becomes 900 to 1000. A window from 0 to the full
                // length stays as it is, because the roadway itself is the limit.
                if ( toFt == rw.RoadwayLengthInFeet )
                {
                    // If toFt = the roadway length, decrement fromFt by the new ft value
                    if ( fromFt != 0 )
                        fromFt = Math.Max( 0, fromFt - newFt );
                }
                else if ( fromFt == 0 )
                {
                    // Increment toFt by the new ft value
                    toFt = Math.Min( RoadwayAppletConstants.FT_100, rw.RoadwayLengthInFeet );
                }
                else
                {
                    // The window is centred. Assuming FT_100 is 100 and a 10000-foot roadway, 500
                    // to 540 loses 30 at the front and becomes 470 to 570.
                    fromFt = Math.Max( 0, fromFt - newFt / 2 );
                    // toFt is set from the new fromFt rather than by adding the other half of the
                    // shortfall. This makes the span exactly FT_100 unless the roadway end caps
                    // it.
                    toFt = Math.Min( fromFt + RoadwayAppletConstants.FT_100,
                        rw.RoadwayLengthInFeet );
                    // When the cap was hit, the window is shifted back from the end. On a
                    // 1000-foot roadway, 950 to 990 first becomes 920 to 1000, then 900 to 1000.
                    if ( toFt == rw.RoadwayLengthInFeet )
                    {
                        // Math.Max keeps fromFt at 0 or more when the roadway is shorter than
                        // FT_100.
                        fromFt = Math.Max( 0, toFt - RoadwayAppletConstants.FT_100 );
                    }
                }
            }
            // Values are stored with ToString in the current culture. Readers must parse them back
            // with the same culture.
            SaveStateValue( "FromFeet", fromFt.ToString() );
            SaveStateValue( "ToFeet", toFt.ToString() );
        }

        /// <summary>
        /// Builds an asset-type component for the given type and reports whether the user holds Add
        /// access to work orders for it.
        /// </summary>
        protected bool HasWorkOrderAddAccess( int AssetType )
        {
            Welririx.AssetManagement.IAssetType assetType = NewComponent<Welririx.AssetManagement.IAssetType>();
            assetType.AssetType = AssetType;
            return assetType.HasWorkOrderAccess( AssetTypeAccessType.Add );
        }

        // Translates the Asset Type into a Work Order Add Security Access Feature ID
        protected int AddWorkOrderAccess( int AssetType)
        {
            // Maps an asset type to a fixed feature ID. Both tables cover the same asset types,
            // and any type not listed, such as 1, 2, 5 or 101, returns 0.
            int accessFeatureID = 0;
            switch ( AssetType )
            {
                case 3: accessFeatureID = 3371; break;
                case 4: accessFeatureID = 3375; break;
                case 12: accessFeatureID = 3563; break;
                case 13: accessFeatureID = 3515; break;
                case 14: accessFeatureID = 3519; break;
                case 15: accessFeatureID = 3415; break;
                case 16: accessFeatureID = 3507; break;
                case 18: accessFeatureID = 3367; break;
                case 19: accessFeatureID = 3411; break;
                case 20: accessFeatureID = 3539; break;
                case 21: accessFeatureID = 3419; break;
                case 22: accessFeatureID = 3423; break;
                case 23: accessFeatureID = 3427; break;
                case 24: accessFeatureID = 3435; break;
                case 25: accessFeatureID = 3439; break;
                case 26: accessFeatureID = 3443; break;
                case 28: accessFeatureID = 3459; break;
                case 29: accessFeatureID = 3463; break;
                case 30: accessFeatureID = 3479; break;
                case 31: accessFeatureID = 3475; break;
                case 32: accessFeatureID = 3612; break;
                case 33: accessFeatureID = 3495; break;
                case 34: accessFeatureID = 3379; break;
                case 35: accessFeatureID = 3451; break;
                case 36: accessFeatureID = 3547; break;
                case 37: accessFeatureID = 3335; break;
                case 38: accessFeatureID = 3559; break;
                case 40: accessFeatureID = 3607; break;
                case 41: accessFeatureID = 3567; break;
                case 42: accessFeatureID = 3571; break;
                case 43: accessFeatureID = 3579; break;
                case 44: accessFeatureID = 3585; break;
                case 45: accessFeatureID = 3591; break;
                case 46: accessFeatureID = 3603; break;
                case 48: accessFeatureID = 3491; break;
                case 49: accessFeatureID = 3503; break;
                case 66: accessFeatureID = 3511; break;
                case 67: accessFeatureID = 3595; break;
                case 68: accessFeatureID = 3535; break;
                case 69: accessFeatureID = 3431; break;
                case 70: accessFeatureID = 3575; break;
                case 72: accessFeatureID = 3487; break;
                case 73: accessFeatureID = 3531; break;
                case 74: accessFeatureID = 3527; break;
                case 75: accessFeatureID = 3383; break;
                case 77: accessFeatureID = 3471; break;
                case 78: accessFeatureID = 3587; break;
                case 79: accessFeatureID = 3339; break;
                case 80: accessFeatureID = 3343; break;
                case 81: accessFeatureID = 3347; break;
                case 82: accessFeatureID = 3351; break;
                case 83: accessFeatureID = 3355; break;
                case 84: accessFeatureID = 3359; break;
                case 85: accessFeatureID = 3363; break; 
                case 86: accessFeatureID = 3551; break;
                case 87: accessFeatureID = 3455; break;
                case 88: accessFeatureID = 3483; break;
                case 89: accessFeatureID = 7111; break;
                case 90: accessFeatureID = 7119; break;
                case 91: accessFeatureID = 7115; break;
                case 92: accessFeatureID = 7107; break;
                case 93: accessFeatureID = 7103; break;
                case 94: accessFeatureID = 7099; break;
                case 95: accessFeatureID = 7095; break;
                case 96: accessFeatureID = 3327; break;
                case 97: accessFeatureID = 3523; break;
                case 98: accessFeatureID = 3447; break;
                case 99: accessFeatureID = 3599; break;
                case 100: accessFeatureID = 3644; break;
                case 102: accessFeatureID = 3399; break;
                case 103: accessFeatureID = 3395; break;
                case 104: accessFeatureID = 3407; break;
                case 105: accessFeatureID = 3403; break;
                case 106: accessFeatureID = 3387; break;
                case 107: accessFeatureID = 3391; break;
                case 108: accessFeatureID = 3499; break;
                case 109: accessFeatureID = 3555; break;
                case 110: accessFeatureID = 3331; break;
                case 111: accessFeatureID = 3467; break;
                case 112: accessFeatureID = 3543; break;
                case 113: accessFeatureID = 7154; break;
                case 114: accessFeatureID = 7149; break;
                case 115: accessFeatureID = 7145; break;
                case 116: accessFeatureID = 7141; break;
                case 117: accessFeatureID = 7137; break;
                case 118: accessFeatureID = 7133; break;
                case 119: accessFeatureID = 7129; break;
                case 120: accessFeatureID = 8450; break;
                // A result of 0 signals that this asset type has no work-order add feature ID.
                default: accessFeatureID = 0; break;
            }
            return accessFeatureID;
        }

        // Translates the Asset Type into a Work Order View Security Access Feature ID
        protected int ViewWorkOrderAccess( int AssetType)
        {
            int accessFeatureID = 0;
            // Same asset types as the add table, each mapped to its own view feature ID. Unlisted
            // types return 0.
            switch ( AssetType )
            {
                case 3: accessFeatureID = 3374; break;
                case 4: accessFeatureID = 3378; break;
                case 12: accessFeatureID = 3562; break;
                case 13: accessFeatureID = 3518; break;
                case 14: accessFeatureID = 3522; break;
                case 15: accessFeatureID = 3418; break;
                case 16: accessFeatureID = 3510; break;
                case 18: accessFeatureID = 3370; break;
                case 19: accessFeatureID = 3414; break;
                case 20: accessFeatureID = 3542; break;
                case 21: accessFeatureID = 3422; break;
                case 22: accessFeatureID = 3426; break;
                case 23: accessFeatureID = 3430; break;
                case 24: accessFeatureID = 3438; break;
                case 25: accessFeatureID = 3442; break;
                case 26: accessFeatureID = 3446; break;
                case 28: accessFeatureID = 3462; break;
                case 29: accessFeatureID = 3466; break;
                case 30: accessFeatureID = 3482; break;
                case 31: accessFeatureID = 3478; break;
                case 32: accessFeatureID = 3615; break;
                case 33: accessFeatureID = 3498; break;
                case 34: accessFeatureID = 3382; break;
                case 35: accessFeatureID = 3454; break;
                case 36: accessFeatureID = 3550; break;
                case 37: accessFeatureID = 3338; break;
                case 38: accessFeatureID = 3566; break;
                case 40: accessFeatureID = 3610; break;
                case 41: accessFeatureID = 3570; break;
                case 42: accessFeatureID = 3574; break;
                case 43: accessFeatureID = 3582; break;
                case 44: accessFeatureID = 3586; break;
                case 45: accessFeatureID = 3594; break;
                case 46: accessFeatureID = 3606; break;
                case 48: accessFeatureID = 3494; break;
                case 49: accessFeatureID = 3506; break;
                case 66: accessFeatureID = 3514; break;
                case 67: accessFeatureID = 3598; break;
                case 68: accessFeatureID = 3538; break;
                case 69: accessFeatureID = 3434; break;
                case 70: accessFeatureID = 3578; break;
                case 72: accessFeatureID = 3490; break;
                case 73: accessFeatureID = 3534; break;
                case 74: accessFeatureID = 3530; break;
                case 75: accessFeatureID = 3386; break;
                case 77: accessFeatureID = 3474; break;
                case 78: accessFeatureID = 3590; break;
                case 79: accessFeatureID = 3342; break;
                case 80: accessFeatureID = 3346; break;
                case 81: accessFeatureID = 3350; break;
                case 82: accessFeatureID = 3354; break;
                case 83: accessFeatureID = 3358; break;
                case 84: accessFeatureID = 3362; break;
                case 85: accessFeatureID = 3366; break;
                case 86: accessFeatureID = 3554; break;
                case 87: accessFeatureID = 3458; break;
                case 88: accessFeatureID = 3486; break;
                case 89: accessFeatureID = 7114; break;
                case 90: accessFeatureID = 7122; break;
                case 91: accessFeatureID = 7118; break;
                case 92: accessFeatureID = 7110; break;
                case 93: accessFeatureID = 7106; break;
                case 94: accessFeatureID = 7102; break;
                case 95: accessFeatureID = 7098; break;
                case 96: accessFeatureID = 3330; break;
                case 97: accessFeatureID = 3526; break;
                case 98: accessFeatureID = 3450; break;
                case 99: accessFeatureID = 3602; break;
                case 100: accessFeatureID = 3647; break;
                case 102: accessFeatureID = 3402; break;
                case 103: accessFeatureID = 3398; break;
                case 104: accessFeatureID = 3410; break;
                case 105: accessFeatureID = 3406; break;
                case 106: accessFeatureID = 3390; break;
                case 107: accessFeatureID = 3394; break;
                case 108: accessFeatureID = 3502; break;
                case 109: accessFeatureID = 3558; break;
                case 110: accessFeatureID = 3334; break;
                case 111: accessFeatureID = 3470; break;
                case 112: accessFeatureID = 3546; break;
                case 113: accessFeatureID = 7157; break;
                case 114: accessFeatureID = 7152; break;
                case 115: accessFeatureID = 7148; break;
                case 116: accessFeatureID = 7144; break;
                case 117: accessFeatureID = 7140; break;
                case 118: accessFeatureID = 7136; break;
                case 119: accessFeatureID = 7130; break;
                case 120: accessFeatureID = 8453; break;
                default: accessFeatureID = 0; break;
            }
            return accessFeatureID;
        }

        /// <summary>
        /// Looks up an inspection type key by loading the asset type's inspection-type table row by
        /// its name. It returns 1 when no table moniker exists for the type and source.
        /// </summary>
        private int GetInspectionTypeKey( int AssetType, string InspType, string Source )
        {
            int inspTypeKey = 1;

            string moniker =
                BaseClassUtil.GetAssetInspectionTypeTableMoniker( AssetType, Source );

            // An empty moniker skips the lookup and keeps the default key of 1.
            if ( moniker.Length > 0 )
            {
                IComponent component = NewComponent( moniker );
                component.SetProperty( "InspectionType", InspType );
                // The LoadByKey result is not checked. The key comes from whatever the component
                // holds after the call, converted with Converter.CastToInt.
                component.LoadByKey();
                inspTypeKey = Converter.CastToInt( component.GetProperty( "InspectionTypeKey" ) );
            }

            return inspTypeKey;
        }

        /// <summary>
        /// Opens the roadway history viewer with no callback, so closing it does not refresh this
        /// viewer. It passes the roadway key and footage window from state, the parsed asset type
        /// and the featureType prefix.
        /// </summary>
        public Result DisplayHistory( string featureType, string featureId )
        {
            Result result = Result.Success;
            // Parsing matches EditFeature: "X.12.7" gives asset type 12.
            string assetTypeString = featureType.Substring( featureType.IndexOf( "." ) + 1 );
            int endIndex = assetTypeString.IndexOf( "." );
            if ( endIndex > 0 )
                assetTypeString = assetTypeString.Substring( 0, endIndex );

            int assetType = Int32.Parse( assetTypeString );

            // These keys are written by RefreshViewer, RefreshViewerForNewRoadway and
            // GetFromAndToFeet. FromFeet and ToFeet are stored as strings and converted back here.
            int roadwayKey = Converter.CastToInt(GetStateValue( "RoadwayKey" ));
            double fromFt = Converter.CastToDouble(GetStateValue( "FromFeet" ));
           
            double toFt = Converter.CastToDouble(GetStateValue( "ToFeet" ));
            // The asset name is the text before the first dot, so "X.12.7" gives "X". A
            // featureType with no dot makes Substring(0, -1) throw ArgumentOutOfRangeException.
            string assetName = featureType.Substring( 0, featureType.IndexOf( "." ) );
            object[] param = { roadwayKey, fromFt, toFt, assetType, assetName};
            // The applet is named by a literal type string, not by a shared constant.
            result += CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayHistoryViewerApplet",
                null,
                param);
            
            return result;
        }
        #endregion

    }
}
