/*
 * Adds inspection and inspection-schedule features to a roadway viewer and builds the work-order
 * filter clauses for the roadway held in state under "RoadwayKey". AddViewerInspectionData reads
 * user preferences to choose the source-and-type pairs to show. It runs a vendor-specific
 * free-form SQL filter over asset inspections and places each one either on the roadway's own
 * linear range or on the range of the attached asset it belongs to. It can then load inspection
 * schedules and place them the same way. SetupWorkOrderLoad appends completion-status, date-range
 * and asset-key clauses to caller-supplied operative collections.
 */
#region Usings

using System;
using System.Collections;
using System.Text;

using Welririx.Core;
using Welririx.Core.Formats;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.AssetManagement;
using Welririx.AssetManagement.LinearLocation;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Utilities;

#endregion

namespace Welririx.AssetManagement.Roadway
{
    public partial class ViewerCreatorApplet : LinearAssetViewerApplet
    {       
        /// <summary>
        /// Returns the combined load result, and adds features to RWviewer as a side effect. When
        /// the "INSP" group feature is absent, nothing is loaded and Result.Success is returned
        /// unchanged.
        /// </summary>
        private Result AddViewerInspectionData(RoadwayViewer RWviewer)
        {
            Result rslt = Result.Success;

            bool bHasService = false;
            int iGroupFeatureTypeKey = 0;
            // Only bHasService is read afterwards; it is filled through the ref argument.
            DoesGroupFeatureExist("INSP", ref bHasService, ref iGroupFeatureTypeKey);

            if (bHasService)
            {
                int routeKey = (int)GetStateValue("RoadwayKey");

                #region Get All Attached Linear Assets

                // Holds every asset attached to the roadway. Later, inspections on those assets
                // take their position on the roadway from these entries.
                IRoadwayAssetCollection lColl = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                if (lColl != null)
                {
                    lColl.Roadway = routeKey;
                    // Each load outcome is folded into rslt with +=, and the later IsSuccess
                    // checks read that running value.
                    rslt += lColl.Load();
                }
                #endregion

                #region Build filter prefences region

                ArrayList filterInspTypes = new ArrayList();
                ArrayList filterRecordTypes = new ArrayList();

                //** Inspection Filters preferences
                bool BlnShowIncomplete = false;
                // A preference that was never stored comes back null, so each of these flags
                // defaults to false.
                object oInspStatus = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowIncompleteInspection");
                if (oInspStatus != null)
                {
                    BlnShowIncomplete = Convert.ToBoolean(oInspStatus);
                }

                bool BlnShowCompleted = false;
                oInspStatus = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowCompletedInspection");
                if (oInspStatus != null)
                {
                    BlnShowCompleted = Convert.ToBoolean(oInspStatus);
                }

                bool BlnInspLimitedByFilter = false;
                oInspStatus = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowLimitedByInspectionType");
                if (oInspStatus != null)
                {
                    BlnInspLimitedByFilter = Convert.ToBoolean(oInspStatus);
                }

                //** Inspection filters by or pref.
                if (BlnInspLimitedByFilter)
                {
                    object osInspTypesToView = CurrentUser.Preferences.Get("Welririx8", "Roadway", "InspectionTypesToView");

                    if (osInspTypesToView != null)
                    {
                        string sInspectionsToView = (string)osInspTypesToView;

                        // Each entry must contain '_' and must have at least one character before
                        // it. typeIdParts[1] throws for an entry without '_'. Empty entries,
                        // such as one after a trailing comma, are skipped.
                        string[] sInspTypeIDs = sInspectionsToView.Split(new char[] { ',' });
                        foreach (string sInspTypeID in sInspTypeIDs)
                        {
                            if (sInspTypeID.Length > 0)
                            {
                                // The first character of each entry is dropped before it is
                                // stored. For example, "XC_3" is stored as "C_3" and contributes
                                // record type "3", which later becomes the filter literal 'S3C'.
                                string Src = sInspTypeID.Substring(1);
                                string[] typeIdParts = sInspTypeID.Split(new char[] { '_' });
                                filterInspTypes.Add(Src);

                                // Record types are kept unique, while the stripped entries in
                                // filterInspTypes are not deduplicated on this path.
                                if (!filterRecordTypes.Contains(typeIdParts[1]))
                                {
                                    filterRecordTypes.Add(typeIdParts[1]);
                                }
                            }
                        }
                    }
                }
                else
                {
                    #region Service Inspection region

                    //Load RoadwayServiceInspections for Filtering           
                    IRoadwayServiceInspectionCollection iServInspColl = (IRoadwayServiceInspectionCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayServiceInspectionCollection");
                    if (iServInspColl != null)
                    {
                        // Service inspections are looked up by the roadway key used as an asset
                        // key.
                        iServInspColl.Asset = routeKey;
                        rslt += iServInspColl.Load();

                        if (rslt.IsSuccess && iServInspColl.Count > 0)
                        {
                            foreach (IRoadwayServiceInspection iInsp in iServInspColl)
                            {
                                string src = iInsp.InspectionType.InspectionType;

                                // Service inspections always carry record type 100, so inspection
                                // type "C" becomes "C_100" and later the literal 'S100C'.
                                string filter = src + "_100";
                                if (!filterInspTypes.Contains(filter))
                                {
                                    filterInspTypes.Add(filter);
                                }
                            }

                            // "100" is added once, after the loop, and only when at least one
                            // service inspection loaded.
                            filterRecordTypes.Add("100");
                        }
                    }

                    // Both lists are passed by ref so inspection types found on the assets in
                    // lColl can be appended to the ones gathered above.
                    GetAttachedAssetInspections(ref filterInspTypes, ref filterRecordTypes, lColl);

                    #endregion
                }

                #endregion
                #region Impliment the filter logic and get the collections

                // With no types selected, neither inspections nor schedules are added to the
                // viewer.
                if (filterInspTypes.Count > 0)
                {

                    #region Schedule filter preferences

                    bool ShowSchedules = false;
                    object oShowSchedules = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowInspSchedules");
                    if (oShowSchedules != null)
                    {
                        // An unboxing cast, unlike the Convert.ToBoolean calls above, so the
                        // stored preference must be a boxed bool; a string value would throw
                        // InvalidCastException.
                        ShowSchedules = (bool)oShowSchedules;
                    }
                    #endregion

                    #region Build Inspection filter and params

                    // This method uses the completed and incomplete flags only as a gate: the
                    // inspection query runs when at least one of them is on. Schedules below are
                    // governed by ShowSchedules alone.
                    if ((BlnShowCompleted || BlnShowIncomplete) && (rslt.IsSuccess))
                    {

                        StringBuilder sFilterBuilder = new StringBuilder();

                        foreach (string filter in filterInspTypes)
                        {
                            string[] srcType = filter.Split(new char[] { '_' });
                            // Each entry "C_3" yields 'S3C',. Single quotes inside either part are
                            // doubled so the literal stays well formed inside the IN list.
                            sFilterBuilder.Append("'S" + srcType[1].Replace("'", "''") + srcType[0].Replace("'", "''") + "',");  // FORMAT    'S3C'
                        }

                        // Drops the trailing comma. The builder cannot be empty here, because
                        // filterInspTypes.Count > 0 and each entry appends at least five
                        // characters.
                        string sFilter = sFilterBuilder.ToString(0, sFilterBuilder.Length - 1);


                        IAssetInspectionCollection iInspColl = (IAssetInspectionCollection)NewComponent("Welririx.AssetManagement.AssetInspectionCollection");
                        DBOperativeCollection actSelectClauses = new DBOperativeCollection();
                        DBOperativeCollection actWhereClauses = new DBOperativeCollection();
                        actSelectClauses.Add(new IDOperativeByCommonID("AssetManagement", "AssetInspection"));

                        string sWhere = "";
                        CDBProvider df = ((IReadOnlyComponent)CurrentUser).GetProvider();
                        // The concatenation order of SRC, COMPTYPE and INSPTYPE matches the
                        // literal order 'S' + record type + inspection type. COMPTYPE is cast to
                        // text so it can be concatenated; Oracle uses || and VARCHAR2, while SQL
                        // Server uses + and VARCHAR. Any other vendor leaves sWhere as an empty
                        // string.
                        if (df.PlatformVendor == PlatformVendor.Oracle)
                        {
                            sWhere = " ( ( ASSETINSPECTION.SRC || CAST( ASSETINSPECTION.COMPTYPE AS VARCHAR2(4) ) || ASSETINSPECTION.INSPTYPE )";
                            sWhere += " IN ( " + sFilter + " ) )";
                        }
                        else if (df.PlatformVendor == PlatformVendor.Microsoft)
                        {
                            sWhere = " ( ( ASSETINSPECTION.SRC + CAST( ASSETINSPECTION.COMPTYPE AS VARCHAR ) + ASSETINSPECTION.INSPTYPE )";
                            sWhere += " IN ( " + sFilter + " ) )";
                        }

                        actWhereClauses.Add(new IDOpFreeForm(sWhere));

                        // Called after the type filter is added and before Load, so whatever
                        // clauses it contributes go into the same query.
                        rslt += SetupInspectionLoad(ref actSelectClauses, ref actWhereClauses);

                        #endregion

                        rslt += iInspColl.Load(actSelectClauses, actWhereClauses);

                        if (rslt.IsSuccess)
                        {
                            foreach (IAssetInspection iInsp in iInspColl)
                            {
                                #region Status Formatting

                                string tooltip = "";

                                // Tooltip precedence: a completed date wins, then a missing
                                // scheduled date gives the not-scheduled text, and otherwise the
                                // scheduled date is shown. NullDefault.DateTimeDefault stands for
                                // "no date".
                                if (iInsp.CompletedDateTime != NullDefault.DateTimeDefault)
                                {
                                    string resource = "DisplayInspCompleted";
                                    // The resource name is passed by ref and replaced with the
                                    // localized text, so the same variable goes in as the key and
                                    // comes out as the tooltip.
                                    LoadLocalString(ref resource, resource, iInsp.CompletedDateTime.ToString(), iInsp.Asset.ID, iInsp.InspectionType);
                                    tooltip = resource;
                                }
                                else
                                {
                                    if (iInsp.ScheduledDateTime == NullDefault.DateTimeDefault)
                                    {
                                        string resource = "DisplayInspNotScheduled";
                                        LoadLocalString(ref resource, resource, iInsp.Asset.ID, iInsp.InspectionType);
                                        tooltip = resource;
                                    }
                                    else
                                    {
                                        string resource = "DisplayInspScheduled";
                                        LoadLocalString(ref resource, resource, iInsp.ScheduledDateTime.ToString(), iInsp.Asset.ID, iInsp.InspectionType);
                                        tooltip = resource;
                                    }
                                }
                                #endregion

                                #region ADD SERVICE INSPECTIONS

                                // An inspection on the roadway itself uses its own linear from and
                                // to feet. An inspection on another asset takes the FeetFromEntity
                                // and FeetToEntity of the first attached entry whose associated
                                // asset key matches. When nothing matches, no feature is added.
                                if (iInsp.Asset.AssetKey == routeKey)
                                {
                                    // The feature group is "ServInspType." plus the asset type,
                                    // and the feature name is the inspection number.
                                    RWviewer.AddFeature("ServInspType." + iInsp.AssetType.AssetType.ToString(), iInsp.InspectionNumber.ToString(), iInsp.LinearFromFeet, iInsp.LinearToFeet, tooltip);
                                }
                                else
                                {
                                    foreach (IRoadwayAsset attachedAsset in lColl)
                                    {
                                        if (attachedAsset.AssociatedAsset.AssetKey == iInsp.Asset.AssetKey)
                                        {
                                            RWviewer.AddFeature("ServInspType." + iInsp.AssetType.AssetType.ToString(), iInsp.InspectionNumber.ToString(), attachedAsset.FeetFromEntity, attachedAsset.FeetToEntity, tooltip);
                                            break;
                                        }
                                    }
                                }

                                #endregion
                            }
                        }
                    }

                    #endregion
                    #region Inspection Schedule Viewer

                    // Runs only if every earlier load succeeded, because rslt carries failures
                    // from the inspection query as well.
                    if (ShowSchedules && rslt.IsSuccess)
                    {

                        #region Schedule Load

                        IInspectionScheduleCollection iInspSchedColl = (IInspectionScheduleCollection)NewComponent("Welririx.AssetManagement.InspectionScheduleCollection");
                        DBOperativeCollection actSchedSelClauses = new DBOperativeCollection();
                        DBOperativeCollection actSchedWhereClauses = new DBOperativeCollection();
                        actSchedSelClauses.Add(new IDOperativeByCommonID("AssetManagement", "InspectionSchedule"));

                        StringBuilder sFilterBuilder = new StringBuilder();
                        foreach (string filter in filterInspTypes)
                        {
                            string[] srcType = filter.Split(new char[] { '_' });
                            // Schedules filter on source and inspection type only, so "C_3"
                            // becomes 'SC', with no record type.
                            sFilterBuilder.Append("'S" + srcType[0].Replace("'", "''") + "',");  // FORMAT    'SC'
                        }

                        string sFilter = sFilterBuilder.ToString(0, sFilterBuilder.Length - 1);

                        string sWhere = "";
                        CDBProvider df = ((IReadOnlyComponent)CurrentUser).GetProvider();
                        if (df.PlatformVendor == PlatformVendor.Oracle)
                        {
                            // INSPSOURCE and INSPTYPECODE are concatenated without a cast,
                            // matching the 'SC' literal shape.
                            sWhere = " ( ( INSPSCHED.INSPSOURCE || INSPSCHED.INSPTYPECODE )";
                            sWhere += " IN ( " + sFilter + " ) )";
                        }
                        else if (df.PlatformVendor == PlatformVendor.Microsoft)
                        {
                            sWhere = " ( ( INSPSCHED.INSPSOURCE + INSPSCHED.INSPTYPECODE )";
                            sWhere += " IN ( " + sFilter + " ) )";
                        }
                        actSchedWhereClauses.Add(new IDOpFreeForm(sWhere));

                        #endregion
                        #region Attached assets preferences

                        //*** Attached assets preferences.
                        bool ShowAttachedAssets = false;
                        // Read only when schedules are shown. It widens the asset filter from the
                        // roadway alone to the roadway plus its attached assets.
                        object oShowAttachedAssets = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowAttachInspSched");
                        if (oShowAttachedAssets != null)
                        {
                            ShowAttachedAssets = (bool)oShowAttachedAssets;
                        }

                        #endregion
                        #region Build asset filter
                        if (ShowAttachedAssets)
                        {
                            ArrayList AssetKeys = new ArrayList();
                            // The roadway key is always the first entry, so the IN list is never
                            // empty.
                            AssetKeys.Add(routeKey);

                            IRoadwayAssetCollection iLinearColl = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (iLinearColl != null)
                            {
                                iLinearColl.Roadway = routeKey;
                                rslt += iLinearColl.Load();

                                if (rslt.IsSuccess)
                                {
                                    // The initial value is overwritten on every pass. Keys of 1 or
                                    // less are skipped, and duplicates are added once.
                                    int Key = 1;
                                    foreach (IRoadwayAsset rwAsset in iLinearColl)
                                    {
                                        Key = rwAsset.AssociatedAsset.AssetKey;

                                        if (Key > 1 && !AssetKeys.Contains(Key))
                                        {
                                            AssetKeys.Add(Key);
                                        }
                                    }
                                }
                            }

                            //* Allocate the where clause based on the assetkey              
                            actSchedWhereClauses.Add(new IDOperativeByCommonID("AssetManagement", "InspectionSchedule.Asset", ComparisonOperator.In, AssetKeys));
                        }
                        else
                        {
                            //* Allocate the where clause based on the assetkey              
                            actSchedWhereClauses.Add(new IDOperativeByCommonID("AssetManagement", "InspectionSchedule.Asset", ComparisonOperator.Equal, routeKey));
                        }

                        #endregion

                        rslt += iInspSchedColl.Load(actSchedSelClauses, actSchedWhereClauses);

                        if (rslt.IsSuccess)
                        {
                            // A separate attached-asset load used only to position schedules on
                            // attached assets, in the same way inspections use lColl.
                            IRoadwayAssetCollection linearColl = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (linearColl != null)
                            {
                                linearColl.Roadway = routeKey;
                                rslt += linearColl.Load();
                            }

                            foreach (IInspectionSchedule iInspSchedule in iInspSchedColl)
                            {
                                string schedRsx = "";
                                string schedRsxTT = "DisplayInspSchedule";
                                LoadLocalString(ref schedRsxTT, schedRsxTT, iInspSchedule.ScheduledDateTime.ToString(), iInspSchedule.Asset.ID, iInspSchedule.InspectionTypeCode);
                                // The localized schedule text is used as the feature tooltip.
                                schedRsx = schedRsxTT;

                                //--- -------------------------------------------------------------
                                //----- SERVICE INSPECTION SCHEDULE LINEAR LOCATIONS
                                //--- -------------------------------------------------------------
                                if (iInspSchedule.Asset.AssetKey == routeKey)
                                {
                                    // SET NAME USING INSPECTION LINEAR LOCATIONS
                                    RWviewer.AddFeature("ServInspType." + iInspSchedule.Asset.AssetType.AssetType.ToString(), "IS." + iInspSchedule.InspectionScheduleKey.ToString(), iInspSchedule.LinearFromFeet, iInspSchedule.LinearToFeet, schedRsx);                                                                                
                                }
                                else
                                {
                                    // The first attached entry whose associated asset matches
                                    // supplies the span. Schedules on unmatched assets are not
                                    // drawn.
                                    foreach (IRoadwayAsset attachedAsset in linearColl)
                                    {
                                        if (attachedAsset.AssociatedAsset.AssetKey == iInspSchedule.Asset.AssetKey)
                                        {
                                            // Schedule features share the inspection group but
                                            // take the name "IS." plus the schedule key, which
                                            // keeps them apart from inspection numbers in the same
                                            // group.
                                            RWviewer.AddFeature("ServInspType." + iInspSchedule.Asset.AssetType.AssetType.ToString(), "IS." + iInspSchedule.InspectionScheduleKey.ToString(), attachedAsset.FeetFromEntity, attachedAsset.FeetToEntity, schedRsx);
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                    #endregion
                }

            }
             
            // Failures from any collection load are reported here, while features added before a
            // failure stay in the viewer.
            return rslt;
        }
        /// <summary>
        /// Appends clauses to actWhereClauses in place: an optional completion-status group, then
        /// exactly one asset-key clause on HISTORY.COMPKEY. The two status preferences select one
        /// of four cases, and with neither set, no status clause is added.
        /// </summary>
        private Result SetupWorkOrderLoad(ref DBOperativeCollection actSelClause, ref DBOperativeCollection actWhereClauses)
        {
            Result rslt = Result.Success;
            int assetKey = (int)GetStateValue("RoadwayKey");

            bool openWOStatus = false;
            object oWOStatus = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowIncompleteWorkOrders");
            if (oWOStatus != null)
            {
                // Unboxing cast: the preference must be stored as a boxed bool. The closed flag
                // below goes through Convert.ToBoolean instead.
                openWOStatus = (bool)oWOStatus;
            }

            bool closedWOStatus = false;
            oWOStatus = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowCompletedWorkOrders");
            if (oWOStatus != null)
            {
                closedWOStatus = Convert.ToBoolean(oWOStatus);
            }

            #region Work Order Filter Pref

            // Open orders only: keep rows whose completed date is empty, with no date range.
            if (openWOStatus && !closedWOStatus)
            {
                DBOperativeCollection subWhere = new DBOperativeCollection();
                subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.Empty, true));
                actWhereClauses.Add(new IDOpNestCollection(subWhere, Concatinator.And, Concatinator.And));

            }
            // Closed orders only: the completed date must be set, optionally bounded by the
            // WorkOrderStart and WorkOrderEnd state values.
            if (closedWOStatus && !openWOStatus)
            {
                DBOperativeCollection subWhere = new DBOperativeCollection();
                subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.NotEmpty, true));

                object oStartDate = GetStateValue("WorkOrderStart");
                // Each bound is added only when the state value exists and is not DateTimeDefault.
                // For example, setting only WorkOrderStart yields a completed date not empty and
                // at or after that start, with no upper bound.
                if (oStartDate != null)
                {
                    // The state value must be a boxed DateTime, or the cast throws.
                    DateTime dtStartDate = (DateTime)oStartDate;
                    if (dtStartDate != NullDefault.DateTimeDefault)
                    {
                        subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.GreaterThanOrEqual, dtStartDate));
                    }
                }

                object oEndDate = GetStateValue("WorkOrderEnd");
                if (oEndDate != null)
                {
                    DateTime dtEndDate = (DateTime)oEndDate;
                    if (dtEndDate != NullDefault.DateTimeDefault)
                    {
                        subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.LessThanOrEqual, dtEndDate));
                    }
                }

                actWhereClauses.Add(new IDOpNestCollection(subWhere, Concatinator.And, Concatinator.And));

            }
            // Both statuses: the closed-order group with its optional range is built as above,
            // then nested with the empty-date test.
            if (openWOStatus && closedWOStatus)
            {
                DBOperativeCollection subWhere = new DBOperativeCollection();
                subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.NotEmpty, true));

                object oStartDate = GetStateValue("WorkOrderStart");
                if (oStartDate != null)
                {
                    DateTime dtStartDate = (DateTime)oStartDate;
                    if (dtStartDate != NullDefault.DateTimeDefault)
                    {
                        subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.GreaterThanOrEqual, dtStartDate));
                    }
                }

                object oEndDate = GetStateValue("WorkOrderEnd");
                if (oEndDate != null)
                {
                    DateTime dtEndDate = (DateTime)oEndDate;
                    if (dtEndDate != NullDefault.DateTimeDefault)
                    {
                        subWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.LessThanOrEqual, dtEndDate));
                    }
                }

                DBOperativeCollection nestedWhere = new DBOperativeCollection();
                nestedWhere.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.CompletedDateTime", ComparisonOperator.Empty, true));
                // The range group joins the empty-date test through Or concatenators, so open
                // orders match together with closed orders in the range.
                nestedWhere.Add(new IDOpNestCollection(subWhere, Concatinator.And, Concatinator.Or));

                actWhereClauses.Add(new IDOpNestCollection(nestedWhere, Concatinator.Or, Concatinator.And));
            }
            #endregion
            #region Work Order Attached Assets Pref

            // As with schedules, this widens the asset filter from the roadway alone to the
            // roadway plus its attached assets.
            bool showAttachWorkOrders = false;
            object oShowAttachWorkOrders = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowAttachedWorkOrders");
            if (oShowAttachWorkOrders != null)
            {
                showAttachWorkOrders = (bool)oShowAttachWorkOrders;
            }

            if (showAttachWorkOrders)
            {
                ArrayList AssetKeys = new ArrayList();
                // The roadway key is seeded first. Attached keys above 1 are added once each, so
                // the IN list holds at least the roadway.
                AssetKeys.Add(assetKey);

                IRoadwayAssetCollection iLinearColl = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                if (iLinearColl != null)
                {
                    iLinearColl.Roadway = assetKey;
                    // A failed load is folded into rslt and leaves only the roadway key in the
                    // list, but the IN clause is still added.
                    rslt += iLinearColl.Load();

                    if (rslt.IsSuccess)
                    {
                        int Key = 1;
                        foreach (IRoadwayAsset rwAsset in iLinearColl)
                        {
                            Key = rwAsset.AssociatedAsset.AssetKey;

                            if (Key > 1 && !AssetKeys.Contains(Key))
                            {
                                AssetKeys.Add(Key);
                            }
                        }
                    }
                }

                //* Allocate the where clause based on the assetkey   
                actWhereClauses.Add(new IDOperative("WorkManagement", "HISTORY.COMPKEY", ComparisonOperator.In, AssetKeys));
            }
            else
            {
                //* Allocate the where clause based on the assetkey   
                actWhereClauses.Add(new IDOperative("WorkManagement", "HISTORY.COMPKEY", ComparisonOperator.Equal, assetKey));
            }
            #endregion

            // The returned result reflects only the attached-asset load; the where clauses are
            // delivered through actWhereClauses.
            return rslt;
        }
    }
}
