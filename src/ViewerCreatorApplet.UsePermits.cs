
/*
 * Builds the use-permit part of the roadway viewer and opens related child applets from viewer
 * features. AddViewerUsePermitRows and AddViewerUsePermitData each work out the same set of
 * application type keys. The keys come either from the UsePermitTypesToView preference or from the
 * use applications on the roadway, and optionally on its attached assets. The first method turns
 * those types into viewer rows with add and edit menu commands. The second loads matching
 * applications, filtered through SetupUsePermitLoad, and places each one as a linear feature on
 * the row whose id is "UsePermitType." plus its type key. The Create...ForAsset methods resolve a
 * feature id to an asset key through GetAssetKey and open a child applet that calls RefreshViewer
 * when it closes.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Logging;
using Welririx.Core.Prefs;
using Welririx.Core.Security;
using Welririx.Core.SpatialObjects;
using Welririx.Core.URF;

using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web.Events;
using Welririx.Security;

using Welririx.AssetManagement;
using Welririx.Core.Business.Operative;
using Welririx.AssetManagement.Roadway;
using Welririx.AssetManagement.Roadway.Attachment;
using Welririx.CDR.Use;

#endregion Using Directives

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Applet to create Roadway Viewer
    /// </summary>
    public partial class ViewerCreatorApplet : LinearAssetViewerApplet
    {
        /// <summary>
        /// Adds the use permit application types as rows of the roadway viewer
        /// </summary>
        private Result AddViewerUsePermitRows(Welririx.UI.Web.Controls.RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
        {
            // Loads and checks add their outcomes onto this value; if the USE group is missing it
            // is returned unchanged as Success.
            Result oResult = Result.Success;

            // get group level for use
            bool bFound = false;
            int iGroupLevel = 0;
            // Fills bFound and iGroupLevel. When no USE group feature exists, nothing is added;
            // when it does, the found level becomes the level of every permit type row.
            DoesGroupFeatureExist("USE", ref bFound, ref iGroupLevel);

            if (bFound)
            {
                // Unboxing to int requires RoadwayKey to be set in state as a boxed int; a null or
                // other type throws here.
                int RoadwayKey = (int)(GetStateValue("RoadwayKey"));

                //get preferences set for Asset Management - Roadway Viewer icons
                bool bShowLimitedByUsePermitType = false;
                UserPreferences prefs = CurrentUser.Preferences;
                // Read straight from user preferences rather than through GetPreferenceBool; when
                // no value is stored the flag stays false and the types are discovered from the
                // roadway's own permits.
                object prefValue = prefs.Get("Welririx8", "Roadway", "ShowLimitedByUsePermitType");

                if (prefValue != null)
                {
                    bShowLimitedByUsePermitType = Convert.ToBoolean(prefValue);
                }

                // Holds distinct application type keys; if it ends empty, no rows are added and
                // the method returns the current result.
                ArrayList appTypeKeys = new ArrayList(0);

                if (bShowLimitedByUsePermitType == true)
                {		// get the list of options	
                    // The stored preference list replaces the empty list as is, without looking at
                    // which permits the roadway has.
                    appTypeKeys = GetPreferenceArray("UsePermitTypesToView");
                }
                else
                {					// find the right list..
                    // Array of Roadway Keys or Roadway and Attached Asset Keys
                    ArrayList ViewKeysArray = new ArrayList();

                    // If feature of the view is a roadway object
                    DBOperativeCollection usePermitCollectionWhere = new DBOperativeCollection();
                    // Filters use applications by asset key IN ViewKeysArray; the roadway key and
                    // any attached asset keys go into that same list object after this operative
                    // is built.
                    usePermitCollectionWhere.Add(new IDOperativeByCommonID("CDR.Use", "UseApplication.Asset", ComparisonOperator.IN, ViewKeysArray));
                    ViewKeysArray.Add(RoadwayKey);

                    // When set, the attached asset keys are appended to ViewKeysArray after the
                    // roadway key.
                    bool boolShowAttachedAssetsForUsePermits = GetPreferenceBool("ShowAttachedAssetsForUsePermits");
                    // If attached assets are to be shown
                    if (boolShowAttachedAssetsForUsePermits)
                    {
                        // Assigning here replaces the Success start value, so the lookup's outcome
                        // is combined with the load result below before types are collected.
                        oResult = GetAttachedRoadwayAssets(RoadwayKey, ViewKeysArray);
                    }

                    IUseApplicationCollection use = (IUseApplicationCollection)NewComponent("Welririx.CDR.Use.UseApplicationCollection");
                    oResult = oResult + use.Load(usePermitCollectionWhere);

                    // collect the application types
                    if (oResult.IsSuccess)
                    {
                        // Example: permits of types 3, 7 and 3 give appTypeKeys [3, 7]; the
                        // Contains check keeps each key once.
                        foreach (IUseApplication useApp in use)
                        {
                            int iAppTypeKey = useApp.ApplicationType.ApplicationTypeKey;
                            if (appTypeKeys.Contains(iAppTypeKey) == false)
                            {
                                appTypeKeys.Add(iAppTypeKey);
                            }
                        }
                    }
                }


                if (appTypeKeys.Count > 0)
                {
                    // The types are loaded by key and sorted ascending on the ApplicationType
                    // text, which is also the label shown for each row.
                    IApplicationTypeCollection appTypeCollection = (IApplicationTypeCollection)NewComponent("Welririx.CDR.Use.ApplicationTypeCollection");
                    DBOperativeCollection appTypeWhere = new DBOperativeCollection();
                    DBOperativeCollection orderBy = new DBOperativeCollection();

                    // Construct Where clause for ApplicationType collection
                    appTypeWhere.Add(new IDOperativeByCommonID("CDR.Use", "ApplicationType.ApplicationTypeKey", ComparisonOperator.IN, appTypeKeys));

                    // Construct Order By clause for ApplicationType collection
                    orderBy.Add(new IDOperativeByCommonID("CDR.Use", "ApplicationType.ApplicationType", OrderByDirection.ASC));

                    // Load ApplicationType collection
                    oResult = oResult + appTypeCollection.Load(null, appTypeWhere, orderBy);

                    // Rows are built only when the combined result of all earlier steps is a
                    // success.
                    if (oResult.IsSuccess)
                    {
                        // This roadway component serves only as the context for looking up the
                        // localized Add and Edit labels.
                        IRoadway roadway = NewComponent<IRoadway>();

                        String AddLabel = Welririx.Core.ServerApplication.Strings.LoadLocalString("AddFeature", roadway);
                        String EditLabel = Welririx.Core.ServerApplication.Strings.LoadLocalString("EditFeature", roadway);

                        // Check whether the Use template shows assets
                        bool showAsset = CDRTemplateShowAsset(Welririx.CDR.CDRProductFamily.Use);

                        // Each type yields a row id such as "UsePermitType.7";
                        // AddViewerUsePermitData builds feature row ids the same way, so its
                        // features land on these rows.
                        foreach (Welririx.CDR.Use.IApplicationType appType in appTypeCollection)
                        {
                            // The add command appears only when the Use template shows assets and
                            // the user has Start Application access for this type; the edit
                            // command below is added for every type.
                            if (showAsset && HasAccessToAddCDRUse(appType.ApplicationType))
                            {
                                RWviewer.AddMenuCommand("UsePermitType." + appType.ApplicationTypeKey.ToString(), false, AddLabel, "AddFeature", 6474, 0);
                            }

                            //edit feature
                            RWviewer.AddMenuCommand("UsePermitType." + appType.ApplicationTypeKey.ToString(), true, EditLabel, "EditFeature", 0, 0);
                            RWviewer.AddAssetType("UsePermitType." + appType.ApplicationTypeKey.ToString(), appType.ApplicationType, FeatureRowType.Linear, iGroupLevel);
                        }
                    }

                }

            }

            // Returns the combined result of the attached-asset lookup and the loads, or Success
            // when nothing was attempted.
            return oResult;
        }

        /// <summary>
        /// Adds the use permits as features of the roadway viewer
        /// </summary>
        private Result AddViewerUsePermitData(Welririx.UI.Web.Controls.RoadwayViewer RWviewer)
        {
            Result oResult = Result.Success;

            // get group level for use
            bool bFound = false;
            int iGroupLevel = 0;
            // Same guard as in AddViewerUsePermitRows: without a USE group feature no permit data
            // is loaded.
            DoesGroupFeatureExist("USE", ref bFound, ref iGroupLevel);

            if (bFound)
            {
                int RoadwayKey = (int)(GetStateValue("RoadwayKey"));

                //get preferences set for Asset Management - Roadway Viewer icons

                bool boolShowIncompleteUsePermits = GetPreferenceBool("ShowIncompleteUsePermits");
                // Unlike the rows method, all show flags are read here through GetPreferenceBool.
                bool boolShowCompletedUsePermits = GetPreferenceBool("ShowCompletedUsePermits");
                bool boolShowAttachedAssetsForUsePermits = GetPreferenceBool("ShowAttachedAssetsForUsePermits");
                bool boolShowLimitedByUsePermitType = GetPreferenceBool("ShowLimitedByUsePermitType");

                ArrayList appTypeKeys = new ArrayList(0);

                // Type keys are worked out the same way as in AddViewerUsePermitRows so that
                // features match existing rows.
                if (boolShowLimitedByUsePermitType == true)
                {		// get the list of options	
                    appTypeKeys = GetPreferenceArray("UsePermitTypesToView");
                }
                else
                {					// find the right list..
                    // Array of Roadway Keys or Roadway and Attached Asset Keys
                    ArrayList ViewKeysArray = new ArrayList();

                    // If feature of the view is a roadway object
                    DBOperativeCollection usePermitCollectionWhere = new DBOperativeCollection();
                    // As in the rows method, the IN list object is filled with the roadway and
                    // attached asset keys after this operative is added.
                    usePermitCollectionWhere.Add(new IDOperativeByCommonID("CDR.Use", "UseApplication.Asset", ComparisonOperator.IN, ViewKeysArray));
                    ViewKeysArray.Add(RoadwayKey);

                    // If attached assets are to be shown
                    if (boolShowAttachedAssetsForUsePermits)
                    {
                        oResult = GetAttachedRoadwayAssets(RoadwayKey, ViewKeysArray);
                    }

                    IUseApplicationCollection use = (IUseApplicationCollection)NewComponent("Welririx.CDR.Use.UseApplicationCollection");
                    oResult = oResult + use.Load(usePermitCollectionWhere);

                    // collect the application types
                    if (oResult.IsSuccess)
                    {
                        foreach (IUseApplication useApp in use)
                        {
                            int iAppTypeKey = useApp.ApplicationType.ApplicationTypeKey;
                            if (appTypeKeys.Contains(iAppTypeKey) == false)
                            {
                                appTypeKeys.Add(iAppTypeKey);
                            }
                        }
                    }
                }


                if (appTypeKeys.Count > 0)
                {
                    // With both show flags off, no applications are loaded and the rows stay
                    // empty.
                    if (boolShowIncompleteUsePermits || boolShowCompletedUsePermits)
                    {
                        IUseApplicationCollection applicationCollection = (IUseApplicationCollection)NewComponent("Welririx.CDR.Use.UseApplicationCollection");
                        DBOperativeCollection selObj = new DBOperativeCollection();
                        DBOperativeCollection whereClause = new DBOperativeCollection();

                        // set the application type list
                        whereClause.Add(new IDOperativeByCommonID("CDR.Use", "UseApplication.ApplicationType", ComparisonOperator.IN, appTypeKeys));

                        // Adds completion, finalized-date range, expiry and asset-key filters to
                        // the type filter before the load.
                        oResult = oResult + SetupUsePermitLoad(ref selObj, ref whereClause);

                        oResult = oResult + applicationCollection.Load(whereClause);

                        if (oResult.IsSuccess)
                        {
                            // Loads the roadway's asset records so permits filed on attached
                            // assets can be placed at that asset's span along the roadway.
                            IRoadwayAssetCollection associatedAssetCollection = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (associatedAssetCollection != null)
                            {
                                associatedAssetCollection.Roadway = RoadwayKey;
                                oResult = oResult + associatedAssetCollection.Load();
                            }

                            foreach (IUseApplication useApp in applicationCollection)
                            {
                                string strFeatureLabel = "";

                                // The default date marks "no value". Label priority is the
                                // finalized date, then the start date, then a no-start-date label,
                                // and each label also gets the asset ID as a parameter.
                                if (useApp.FinalizedDateTime != NullDefault.DateTimeDefault)
                                {
                                    strFeatureLabel = "DisplayUsePermitFinalized";
                                    LoadLocalString(ref strFeatureLabel, strFeatureLabel, new string[] { useApp.FinalizedDateTime.ToString(), useApp.Asset.ID });
                                }
                                else
                                {
                                    if (useApp.StartDate != NullDefault.DateTimeDefault)
                                    {
                                        strFeatureLabel = "DisplayUsePermitStartDate";
                                        LoadLocalString(ref strFeatureLabel, strFeatureLabel, new string[] { useApp.StartDate.ToString(), useApp.Asset.ID });
                                    }
                                    else
                                    {
                                        strFeatureLabel = "DisplayUsePermitNoStartDate";
                                        LoadLocalString(ref strFeatureLabel, strFeatureLabel, new string[] { useApp.Asset.ID });
                                    }
                                }

                                // Permits filed directly on the roadway use their own linear from
                                // and to feet; continue skips the attached-asset search.
                                if (useApp.Asset.AssetKey == RoadwayKey)
                                {
                                    RWviewer.AddFeature("UsePermitType." + useApp.ApplicationType.ApplicationTypeKey,
                                                        useApp.UseApplicationKey.ToString(),
                                                        useApp.LinearFromFeet,
                                                        useApp.LinearToFeet,
                                                        strFeatureLabel);
                                    continue;
                                }

                                // Otherwise the permit takes the from and to feet of the attached
                                // record whose associated asset matches; if none matches, the
                                // permit gets no feature.
                                foreach (IRoadwayAsset attachedAsset in associatedAssetCollection)
                                {
                                    if (attachedAsset.AssociatedAsset.AssetKey == useApp.Asset.AssetKey)
                                    {
                                        RWviewer.AddFeature("UsePermitType." + useApp.ApplicationType.ApplicationTypeKey,
                                                            useApp.UseApplicationKey.ToString(),
                                                            attachedAsset.FeetFromEntity,
                                                            attachedAsset.FeetToEntity,
                                                            strFeatureLabel);
                                        // Stops at the first match, so each permit yields at most
                                        // one feature.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }

            return oResult;
        }

        /// <summary>
        /// Appends filters to oWhere for the use application load, re-reading the show preferences
        /// itself; oSelect is not changed, and Success is returned on every path.
        /// </summary>
        private Result SetupUsePermitLoad(ref DBOperativeCollection oSelect,
                                          ref DBOperativeCollection oWhere)
        {
            Result oResult = Result.Success;

            int RoadwayKey = (int)(GetStateValue("RoadwayKey"));

            string UsePermitView = "CDR.Use";
            string CompleteField = "UseApplication.FinalizedDateTime";
            string ExpireDateField = "UseApplication.ExpireDateTime";

            bool boolShowIncompleteUsePermits = GetPreferenceBool("ShowIncompleteUsePermits");
            bool boolShowCompletedUsePermits = GetPreferenceBool("ShowCompletedUsePermits");
            bool boolShowAttachedAssetsForUsePermits = GetPreferenceBool("ShowAttachedAssetsForUsePermits");

            // Incomplete only: a single IS test on the finalized field, combined with the rest
            // using AND.
            if (boolShowIncompleteUsePermits && !boolShowCompletedUsePermits)
            {
                DBOperativeCollection usePermitStatusCollection = new DBOperativeCollection();
                usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.IS, true));
                oWhere.Add(new IDOpNestCollection(usePermitStatusCollection, Concatinator.AND, Concatinator.AND));
            }

            // Completed only: an IS_NOT test on the finalized field, narrowed by the optional
            // UsePermitStartDate and UsePermitEndDate state values.
            if (boolShowCompletedUsePermits && !boolShowIncompleteUsePermits)
            {
                DBOperativeCollection usePermitStatusCollection = new DBOperativeCollection();
                usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.IS_NOT, true));

                object oStartDate = GetStateValue("UsePermitStartDate");
                // A null state value or the default date adds no bound; for example, a start date
                // with no end date gives only a finalized >= start test.
                if (oStartDate != null)
                {
                    DateTime dtStartDate = (DateTime)oStartDate;
                    if (dtStartDate != Welririx.Core.Business.NullDefault.DateTimeDefault)
                    {
                        usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.GTHANEQ, dtStartDate));
                    }
                }

                object oEndDate = GetStateValue("UsePermitEndDate");
                if (oEndDate != null)
                {
                    DateTime dtEndDate = (DateTime)oEndDate;
                    if (dtEndDate != Welririx.Core.Business.NullDefault.DateTimeDefault)
                    {
                        usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.LTHANEQ, dtEndDate));
                    }
                }

                oWhere.Add(new IDOpNestCollection(usePermitStatusCollection, Concatinator.AND, Concatinator.AND));
            }

            // Both flags set: the two single-flag branches above are skipped, and this branch
            // builds a combined clause.
            if (boolShowIncompleteUsePermits)
            {
                if (boolShowCompletedUsePermits)
                {
                    DBOperativeCollection usePermitStatusCollection = new DBOperativeCollection();
                    usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.IS_NOT, true));

                    object oStartDate = GetStateValue("UsePermitStartDate");
                    if (oStartDate != null)
                    {
                        DateTime dtStartDate = (DateTime)oStartDate;
                        if (dtStartDate != Welririx.Core.Business.NullDefault.DateTimeDefault)
                        {
                            usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.GTHANEQ, oStartDate));
                        }
                    }

                    object oEndDate = GetStateValue("UsePermitEndDate");
                    if (oEndDate != null)
                    {
                        DateTime dtEndDate = (DateTime)oEndDate;
                        if (dtEndDate != Welririx.Core.Business.NullDefault.DateTimeDefault)
                        {
                            usePermitStatusCollection.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.LTHANEQ, dtEndDate));
                        }
                    }

                    // Joins the IS test of the incomplete-only case with the IS_NOT-plus-range
                    // nest of the completed-only case under Concatinator.OR, so the date range
                    // applies only to the second part.
                    DBOperativeCollection subClause = new DBOperativeCollection();

                    subClause.Add(new IDOperativeByCommonID(UsePermitView, CompleteField, ComparisonOperator.IS, true));
                    subClause.Add(new IDOpNestCollection(usePermitStatusCollection, Concatinator.AND, Concatinator.OR));

                    oWhere.Add(new IDOpNestCollection(subClause, Concatinator.OR, Concatinator.AND));
                }
            }

            // Unboxing requires ViewDate to be set in state as a DateTime.
            DateTime dtViewDate = (DateTime)(GetStateValue("ViewDate"));
            DBOperativeCollection whereClause = new DBOperativeCollection();

            // Return all applications that expire on or after the 'viewing date'
            whereClause.Add(new IDOperativeByCommonID(UsePermitView, ExpireDateField, ComparisonOperator.GTHANEQ, dtViewDate));
            // The IS test on the expire field sits in the same OR-joined nest as the view-date
            // comparison.
            whereClause.Add(new IDOperativeByCommonID(UsePermitView, ExpireDateField, ComparisonOperator.IS, true));
            oWhere.Add(new IDOpNestCollection(whereClause, Concatinator.OR, Concatinator.AND));

            // Limits applications to the roadway alone, or to the roadway plus its attached
            // assets, through the USEAPPL.COMPKEY column.
            if (boolShowAttachedAssetsForUsePermits)
            {
                ArrayList ViewKeysArray = new ArrayList();
                ViewKeysArray.Add(RoadwayKey);
                // Fills ViewKeysArray with attached asset keys after the roadway key before it is
                // used in the IN test.
                GetAttachedRoadwayAssets(RoadwayKey, ViewKeysArray);

                oWhere.Add(new IDOperative(UsePermitView, "USEAPPL.COMPKEY", ComparisonOperator.IN, ViewKeysArray));
            }
            else
            {
                oWhere.Add(new IDOperative(UsePermitView, "USEAPPL.COMPKEY", ComparisonOperator.EQ, RoadwayKey));
            }
            return oResult;
        }

        /// <summary>
        /// Brings up the use application for an asset in the viewer
        /// </summary>
        public Result CreateUseApplicationForAsset(string featureType, string featureId)
        {
            Result oResult = Result.Success;
            int iAssetKey = GetAssetKey(featureId);
            string AppUrl = "Welririx.CDR.Use.UseApplet";
            // RefreshViewer runs when the Use applet returns. The parameters are the asset key and
            // true, and the key is 0 when the feature's record could not be loaded.
            EventDelegate appResult = new EventDelegate(RefreshViewer);
            object[] Params = { iAssetKey, true };
            oResult = CallChildApplet(AppUrl, appResult, Params);
            return oResult;
        }

        /// <summary>
        /// Builds the access path CDR, Use, Application Types, the given type name, Application,
        /// Start Application and asks the current user's HasAccess; it decides whether a type row
        /// gets an Add command.
        /// </summary>
        private bool HasAccessToAddCDRUse(string AppType)
        {
            List<string> AccessList = new List<string>();
            AccessList.Add("CDR");
            AccessList.Add("Use");
            AccessList.Add("Application Types");
            AccessList.Add(AppType);
            AccessList.Add("Application");
            AccessList.Add("Start Application");
            AccessList.Add("Start Application");

            return CurrentUser.HasAccess(AccessList);
        }

        /// <summary>
        /// Loads the template setup for the given product family by key and reports its ShowAsset
        /// flag.
        /// </summary>
        private bool CDRTemplateShowAsset(CDR.CDRProductFamily fam)
        {
            CDR.ITemplateSetup oTemplateSetup = NewComponent<CDR.ITemplateSetup>();
            oTemplateSetup.CDRProductFamily = fam;
            oTemplateSetup.LoadByKey();

            return oTemplateSetup.ShowAsset;
        }

        /// <summary>
        /// Brings up the create inspection tab for an asset in the viewer
        /// </summary>
        public Result CreateInspectionForAsset(string featureType, string featureId)
        {
            Result oResult = Result.Success;
            int iAssetKey = GetAssetKey(featureId);
            // The asset type key is the text after the last dot of featureType; for example
            // "Type.12" gives 12.
            int iAssetTypeKey = Converter.CastToInt(featureType.Substring(featureType.LastIndexOf(".") + 1));

            // The applet to open depends on the asset type key, so different asset types can open
            // different inspection applets.
            string sAppName = AssetManagement.BaseClassUtil.GetAssetCreateInspectionAppletMoniker(iAssetTypeKey, "S");
            EventDelegate appResult = new EventDelegate(RefreshViewer);
            object[] Params = { iAssetKey };
            oResult = CallChildApplet(sAppName, appResult, Params);
            return oResult;
        }

        /// <summary>
        /// Brings up the create service request tab for an asset in the viewer
        /// </summary>
        public Result CreateServiceRequestForAsset(string featureType, string featureId)
        {
            Result oResult = Result.Success;
            int iAssetKey = GetAssetKey(featureId);
            string AppUrl = "Welririx.CRM.TakeACallApplet";
            EventDelegate appResult = new EventDelegate(RefreshViewer);
            // The service request applet gets the same parameter shape as the Use applet, the
            // asset key followed by true.
            object[] Params = { iAssetKey, true };
            oResult = CallChildApplet(AppUrl, appResult, Params);
            return oResult;
        }


        /// <summary>
        /// return the roadway asset key for the featureId(compkey of roadwayasset) passed
        /// </summary>
        private int GetAssetKey(string featureId)
        {
            Result oResult = Result.Success;
            int iAssetKey = 0;
            // The text after the first dot is parsed as the attached asset record key, so "X.1234"
            // gives 1234. Without a dot, IndexOf returns -1 and the whole string is parsed; text
            // that is not a number makes int.Parse throw.
            int iFeatureKey = int.Parse(featureId.Substring(featureId.IndexOf(".") + 1));
            IRoadwayAsset rwAsset = (IRoadwayAsset)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAsset");
            rwAsset.AttachedAssetKey = iFeatureKey;
            oResult = rwAsset.LoadByKey();
            // Returns the associated asset key only when the load succeeded and found a record;
            // otherwise it returns 0.
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                iAssetKey = rwAsset.AssociatedAsset.AssetKey;
            }
            return iAssetKey;
        }

    }
}
