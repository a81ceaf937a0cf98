/*
 * Adds building-application rows and features to a roadway viewer, driven by user preferences read
 * from the "Welririx8"/"Roadway" section and by state values such as RoadwayKey and ViewDate.
 * AddViewerCDRBldgRows and AddViewerCDRBldgData both go on only when the user's view group holds a
 * "CDRBLDG" feature. They then collect application type keys, either from a preference list or
 * from applications recorded against the roadway and, optionally, its attached assets. The rows
 * method adds menu commands and a label row per type. The data method loads matching applications,
 * using filters built by SetupBldgPermitLoad, and places each one as a feature by linear position;
 * both share the "CDRBuildingType." + key identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web.Events;

using Welririx.CDR.Building;

namespace Welririx.AssetManagement.Roadway {

    public partial class ViewerCreatorApplet : Welririx.AssetManagement.LinearAssetViewerApplet {

        /// <summary>
        /// Reports through the ref parameters whether the feature type is in the user's saved view
        /// group, and at what view order. The outputs are written only on a match, so callers must
        /// set them to defaults first. With no ViewGroupKey preference, a failed load or no data,
        /// they keep the values passed in; the first matching feature wins.
        /// </summary>
        private void DoesGroupFeatureExist(string sGroupCode, ref bool bFound, ref int iViewOrder) {
            Result res = Result.Success;
            int _groupKey = -1;
            IGroupFeatureCollection oFC = null;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", "ViewGroupKey");
            if (prefValue != null) {
                // The stored preference is cast directly, so it must be held as a boxed int.
                _groupKey = (int)prefValue;
                oFC = (IGroupFeatureCollection)NewComponent("Welririx.AssetManagement.Roadway.GroupFeatureCollection");
                oFC.GroupKey = _groupKey;
                res = oFC.Load();
                if (res.IsSuccess && !res.IsNoDataFound) {
                    foreach (IGroupFeature inFeature in oFC) {
                        if (inFeature.FeatureType == sGroupCode) {
                            bFound = true;
                            iViewOrder = inFeature.ViewOrder;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one boolean preference and returns false when it is missing. The direct cast needs
        /// a boxed bool, unlike GetPreferenceBool, which converts; the four methods below follow
        /// the same pattern with other preference names.
        /// </summary>
        private bool CheckAttachedAssetInspections() {
            bool bResult = false;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", "ShowAttachInspection");
            if (prefValue != null) {
                bResult = (bool)prefValue;
            }
            return bResult;
        }

        private bool CheckAttachedAssetInspSchedules() {
            bool bResult = false;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", "ShowAttachInspSched");
            if (prefValue != null) {
                bResult = (bool)prefValue;
            }
            return bResult;
        }

        private bool CheckAttachedAssetWorkOrders() {
            bool bResult = false;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", "ShowAttachedWorkOrders");
            if (prefValue != null) {
                bResult = (bool)prefValue;
            }
            return bResult;
        }

        private bool CheckAttachedAssetMaintSchedules() {
            bool bResult = false;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", "ShowAttachedSchedules");
            if (prefValue != null) {
                bResult = (bool)prefValue;
            }
            return bResult;
        }

        private bool CheckAttachedAssetServiceRequests() {
            bool bResult = false;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", "ShowAttachedAssetsForServiceRequests");
            if (prefValue != null) {
                bResult = (bool)prefValue;
            }
            return bResult;
        }

        /// <summary>
        /// Collects distinct inspection keys for the assets attached to a roadway. It does anything
        /// only when the inspection or inspection-schedule preference is on. Both lists are changed
        /// in place, so entries from earlier calls are kept and never repeated.
        /// </summary>
        private void GetAttachedAssetInspections(ref ArrayList ServTypes, ref ArrayList ServAssetTypes, IRoadwayAssetCollection oRAs) {
            Result res = Result.Success;
            if (CheckAttachedAssetInspections() || CheckAttachedAssetInspSchedules()) {
                foreach (IRoadwayAsset oRA in oRAs) {
                    // The collection component is found by the asset type's inspection table
                    // moniker with "Collection" appended, and each load is restricted to the one
                    // attached asset's key.
                    string sTableMoniker = BaseClassUtil.GetAssetInspectionTableMoniker(oRA.AssociatedAsset.AssetType.AssetType, "S");
                    IComponentCollection oICS = (IComponentCollection)NewComponent(sTableMoniker + "Collection");
                    oICS.SetProperty("Asset", oRA.AssociatedAsset.AssetKey);
                    res = oICS.Load();
                    if (res.IsSuccess && !res.IsNoDataFound) {
                        foreach (IComponent oIC in oICS) {
                            string sInspType = (string)oIC.GetProperty("InspectionType.InspectionType");
                            // Blank inspection types are skipped, so an asset with only blank
                            // types adds nothing to either list.
                            if (sInspType.Trim() != "") {
                                // Pairs the inspection type with the asset type, so the same
                                // inspection on two asset types stays distinct; for example,
                                // "CLEAN" on "SIGN" gives "CLEAN_SIGN". The second list records
                                // each asset type once.
                                string sServType = sInspType + "_" + oRA.AssociatedAsset.AssetType.AssetType;
                                if (!ServTypes.Contains(sServType)) {
                                    ServTypes.Add(sServType);
                                }
                                string sAssocType = oRA.AssociatedAsset.AssetType.AssetType.ToString();
                                if (!ServAssetTypes.Contains(sAssocType)) {
                                    ServAssetTypes.Add(sAssocType);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts with Convert.ToBoolean, so a stored bool, a "True"/"False" string or a number
        /// all work; a missing preference gives false.
        /// </summary>
        private bool GetPreferenceBool(string PreferenceID) {
            bool bReturn = false;
            UserPreferences roadPreferences = CurrentUser.Preferences;
            object prefValue = roadPreferences.Get("Welririx8", "Roadway", PreferenceID);
            if (prefValue != null) {
                bReturn = Convert.ToBoolean(prefValue);
            }
            return bReturn;
        }

        /// <summary>
        /// Parses a comma-separated string preference into an ArrayList of boxed ints; for example,
        /// "12,,7" gives 12 and 7, because empty segments are skipped. A missing preference gives
        /// an empty list, and the stored value must be a string.
        /// </summary>
        private ArrayList GetPreferenceArray(string PreferenceID) {
            ArrayList alReturn = new ArrayList();
            UserPreferences roadPreferences = CurrentUser.Preferences;
            string prefValue = (string)roadPreferences.Get("Welririx8", "Roadway", PreferenceID);
            if (prefValue != null) {
                string[] prefs = prefValue.Split(',');
                foreach (string pref in prefs) {
                    if (pref.Length > 0)
                    {
                        int iPrefID = int.Parse(pref);
                        alReturn.Add(iPrefID);
                    }
                }
            }
            return alReturn;
        }

        /// <summary>
        /// Appends to the caller's list the key of each asset attached to the roadway, skipping
        /// keys already present, and returns the load result. If the collection component cannot be
        /// created, the list is unchanged and success is returned.
        /// </summary>
        private Result GetAttachedRoadwayAssets(int rwKey, ArrayList alAssets) {
            Result res = Result.Success;
            IRoadwayAssetCollection oRAC = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
            if (oRAC != null) {
                oRAC.Roadway = rwKey;
                // The load result is accumulated into res, so a failure here makes the returned
                // result fail.
                res += oRAC.Load();
                if (res.IsSuccess) {
                    foreach (IRoadwayAsset oRA in oRAC) {
                        if (alAssets.Contains(oRA.AssociatedAsset.AssetKey) == false) {
                            alAssets.Add(oRA.AssociatedAsset.AssetKey);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Adds one label row per building application type, with add and edit menu commands, all
        /// placed at the view order of the "CDRBLDG" group feature.
        /// </summary>
        private Result AddViewerCDRBldgRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup) {
            Result res = Result.Success;
            bool grpFound = false;
            int iOrderInGroup = 0;
            // Nothing is added unless "CDRBLDG" is in the view group; the view order found here
            // becomes the order of every row added below.
            DoesGroupFeatureExist("CDRBLDG", ref grpFound, ref iOrderInGroup);
            if (grpFound) {
                int rwKey = (int)GetStateValue("RoadwayKey");
                bool bLimitByType = GetPreferenceBool("CDRBldgShowLimitedByType");
                ArrayList alAppTypeIDs = new ArrayList(0);
                // Types come either from an explicit preference list or from the applications
                // already recorded against this roadway and its assets.
                if (bLimitByType) {
                    alAppTypeIDs = GetPreferenceArray("CDRBldgPermitTypesToView");
                } else {
                    ArrayList alAssets = new ArrayList();
                    // The roadway's own key is included so that applications filed directly on the
                    // roadway count alongside those on attached assets.
                    alAssets.Add(rwKey);
                    bool bAttachedAssets = GetPreferenceBool("CDRBldgShowAttachedAssets");
                    if (bAttachedAssets) {
                        res = GetAttachedRoadwayAssets(rwKey, alAssets);
                    }
                    DBOperativeCollection loadOperatives = new DBOperativeCollection();
                    loadOperatives.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Asset", ComparisonOperator.In, alAssets));
                    IBuildingApplicationCollection oBAC = NewComponent<IBuildingApplicationCollection>();
                    // Combined with the earlier result, so a failed attached-asset load also stops
                    // the type collection below.
                    res += oBAC.Load(loadOperatives);
                    if (res.IsSuccess) {
                        foreach (IBuildingApplication oBA in oBAC) {
                            int iAppTypeKey = oBA.ApplicationType.ApplicationTypeKey;
                            // Each type key is kept once, however many applications use it.
                            if (alAppTypeIDs.Contains(iAppTypeKey) == false) {
                                alAppTypeIDs.Add(iAppTypeKey);
                            }
                        }
                    }
                }
                // With no types, no rows or commands are added and the accumulated result is
                // returned.
                if (alAppTypeIDs.Count > 0) {
                    IApplicationTypeCollection oAppTypes = NewComponent<IApplicationTypeCollection>();
                    DBOperativeCollection opsWhere = new DBOperativeCollection();
                    DBOperativeCollection opsOrderBy = new DBOperativeCollection();
                    opsWhere.Add(new IDOperativeByCommonID("CDR.Building", "ApplicationType.ApplicationTypeKey", ComparisonOperator.In, alAppTypeIDs));
                    // Types are ordered by their name, so rows appear alphabetically rather than
                    // by key.
                    opsOrderBy.Add(new IDOperativeByCommonID("CDR.Building", "ApplicationType.ApplicationType", OrderByDirection.Ascending));
                    res += oAppTypes.Load(null, opsWhere, opsOrderBy);
                    if (res.IsSuccess) {
                        IRoadway oRoadway = NewComponent<IRoadway>();
                        string sAddSubTitle = ServerApplication.Strings.LoadLocalString("AddFeature", oRoadway);
                        string sEditSubTitle = ServerApplication.Strings.LoadLocalString("EditFeature", oRoadway);
                        bool ShowAttachedAssets = CDRTemplateShowAsset(CDRProductFamily.LAB);
                        foreach (IApplicationType oAT in oAppTypes) {
                            // The add command requires both that the LAB template shows assets and
                            // that the user has the start-application permission for this type;
                            // the edit command is added for every type.
                            if (ShowAttachedAssets && HasAccessToAddCDRBldg(oAT.ApplicationType)) {
                                // The command id "CDRBuildingType." + key (for example
                                // "CDRBuildingType.5") is the same id AddViewerCDRBldgData gives
                                // its features, which is how features land on this row.
                                RWviewer.AddMenuCommand("CDRBuildingType." + oAT.ApplicationTypeKey.ToString(), false, sAddSubTitle, "AddFeature", 1007, 0);
                            }
                            RWviewer.AddMenuCommand("CDRBuildingType." + oAT.ApplicationTypeKey.ToString(), true, sEditSubTitle, "EditFeature", 0, 0);
                            RWviewer.AddAssetType("CDRBuildingType." + oAT.ApplicationTypeKey.ToString(), oAT.ApplicationType, FeatureRowType.Label, iOrderInGroup);
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Places each matching building application on the viewer as a feature, on the row created
        /// for its type by AddViewerCDRBldgRows.
        /// </summary>
        private Result AddViewerCDRBldgData(RoadwayViewer RWviewer) {
            Result res = Result.Success;
            bool grpFound = false;
            int iOrderInGroup = 0;
            DoesGroupFeatureExist("CDRBLDG", ref grpFound, ref iOrderInGroup);
            if (grpFound) {
                int rwKey = (int)GetStateValue("RoadwayKey");
                bool bShowNonFinal = GetPreferenceBool("CDRBldgShowNotFinalized");
                bool bShowFinal = GetPreferenceBool("CDRBldgShowFinalized");
                bool ShowAttachedAssets = GetPreferenceBool("CDRBldgShowAttachedAssets");
                bool bLimitByType = GetPreferenceBool("CDRBldgShowLimitedByType");
                ArrayList alAppTypeIDs = new ArrayList(0);
                // Type keys are gathered the same way as in AddViewerCDRBldgRows, so rows and
                // features cover the same types.
                if (bLimitByType) {
                    alAppTypeIDs = GetPreferenceArray("CDRBldgPermitTypesToView");
                } else {
                    ArrayList alAssets = new ArrayList();
                    DBOperativeCollection loadOperatives = new DBOperativeCollection();
                    loadOperatives.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.Asset", ComparisonOperator.In, alAssets));
                    alAssets.Add(rwKey);
                    if (GetPreferenceBool("CDRBldgShowAttachedAssets")) {
                        res = GetAttachedRoadwayAssets(rwKey, alAssets);
                    }
                    IBuildingApplicationCollection oBAC = NewComponent<IBuildingApplicationCollection>();
                    res += oBAC.Load(loadOperatives);
                    if (res.IsSuccess) {
                        foreach (IBuildingApplication oBA in oBAC) {
                            int iAppTypeKey = oBA.ApplicationType.ApplicationTypeKey;
                            if (alAppTypeIDs.Contains(iAppTypeKey) == false) {
                                alAppTypeIDs.Add(iAppTypeKey);
                            }
                        }
                    }
                }
                if (alAppTypeIDs.Count > 0) {
                    // When neither the finalized nor the not-finalized preference is on, no
                    // applications are loaded and no features are added.
                    if (bShowNonFinal || bShowFinal) {
                        IBuildingApplicationCollection oBAC = NewComponent<IBuildingApplicationCollection>();
                        DBOperativeCollection opsWhere = new DBOperativeCollection();
                        DBOperativeCollection opsOrderBy = new DBOperativeCollection();
                        opsWhere.Add(new IDOperativeByCommonID("CDR.Building", "BuildingApplication.ApplicationType", ComparisonOperator.In, alAppTypeIDs));
                        // Adds the finalized, date, expiry and asset filters to opsWhere; only
                        // opsWhere is passed to the load.
                        res += SetupBldgPermitLoad(ref opsOrderBy, ref opsWhere);
                        res += oBAC.Load(opsWhere);
                        if (res.IsSuccess) {
                            // The attached assets are loaded so that applications filed on them
                            // can be positioned by where the asset sits on the roadway.
                            IRoadwayAssetCollection oRAC = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (oRAC != null) {
                                oRAC.Roadway = rwKey;
                                res += oRAC.Load();
                            }
                            IRoadway oRoadway = NewComponent<IRoadway>();
                            string sBuildingDisplayString = "";
                            foreach (IBuildingApplication oBA in oBAC) {
                                // The display text is a localized string built from the
                                // application's formatted asset ID.
                                sBuildingDisplayString = ServerApplication.Strings.LoadLocalString("ViewerDisplay_CDRBuilding", oRoadway, oBA.Asset.GetFormattedAssetID());
                                // Applications on the roadway itself use their own from/to feet.
                                // Those on an attached asset take that asset's from/to feet on the
                                // roadway, using the first match. An application whose asset is
                                // not among the roadway's assets gets no feature.
                                if (oBA.Asset.AssetKey == rwKey) {
                                    RWviewer.AddFeature("CDRBuildingType." + oBA.ApplicationType.ApplicationTypeKey, oBA.BuildingApplicationKey.ToString(), oBA.LinearFromFeet, oBA.LinearToFeet, sBuildingDisplayString);
                                } else {
                                    foreach (IRoadwayAsset rwAsset in oRAC) {
                                        if (rwAsset.AssociatedAsset.AssetKey == oBA.Asset.AssetKey) {
                                            RWviewer.AddFeature("CDRBuildingType." + oBA.ApplicationType.ApplicationTypeKey, oBA.BuildingApplicationKey.ToString(), rwAsset.FeetFromEntity, rwAsset.FeetToEntity, sBuildingDisplayString);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Appends to oWhere the filters for finalized state, finalized date range, expiry against
        /// the view date, and asset scope. oSelect is not changed. Preferences and state values are
        /// read again here, so they must match those the caller used.
        /// </summary>
        private Result SetupBldgPermitLoad(ref DBOperativeCollection oSelect, ref DBOperativeCollection oWhere) {
            Result res = Result.Success;
            int rwKey = (int)GetStateValue("RoadwayKey");
            bool bShowNonFinal = GetPreferenceBool("CDRBldgShowNotFinalized");
            bool bShowFinal = GetPreferenceBool("CDRBldgShowFinalized");
            string tName = "CDR.Building";
            string Final = "BuildingApplication.FinalizedDateTime";
            string Expire = "BuildingApplication.ExpireDateTime";
            //filters based on Finalized & Expired
            if (bShowNonFinal && !bShowFinal) {
                DBOperativeCollection temp = new DBOperativeCollection();
                temp.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.IsNull, true));
                oWhere.Add(new IDOpNestCollection(temp, Concatinator.And, Concatinator.And));
            }
            if (bShowFinal && !bShowNonFinal) {
                DBOperativeCollection temp = new DBOperativeCollection();
                temp.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.IsNotNull, true));
                object sDate = GetStateValue("CDRBldgStartDate");
                if (sDate != null) {
                    DateTime sD = (DateTime)sDate;
                    // A date equal to NullDefault.DateTimeDefault counts as unset, so that end of
                    // the range is left open.
                    if (sD != NullDefault.DateTimeDefault) {
                        temp.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.GreaterThanOrEqual, sD));
                    }
                }
                object eDate = GetStateValue("CDRBldgEndDate");
                if (eDate != null) {
                    DateTime eD = (DateTime)eDate;
                    if (eD != NullDefault.DateTimeDefault) {
                        temp.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.LessThanOrEqual, eD));
                    }
                }
                oWhere.Add(new IDOpNestCollection(temp, Concatinator.And, Concatinator.And));
            }
            if (bShowNonFinal && bShowFinal) {
                DBOperativeCollection temp2 = new DBOperativeCollection();
                temp2.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.IsNotNull, true));
                object sDate = GetStateValue("CDRBldgStartDate");
                if (sDate != null) {
                    DateTime sD = (DateTime)sDate;
                    if (sD != NullDefault.DateTimeDefault) {
                        temp2.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.GreaterThanOrEqual, sDate));
                    }
                }
                object eDate = GetStateValue("CDRBldgEndDate");
                if (eDate != null) {
                    DateTime eD = (DateTime)eDate;
                    if (eD != NullDefault.DateTimeDefault) {
                        temp2.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.LessThanOrEqual, eD));
                    }
                }
                DBOperativeCollection temp3 = new DBOperativeCollection();
                temp3.Add(new IDOperativeByCommonID(tName, Final, ComparisonOperator.IsNull, true));
                // The not-finalized test and the nested finalized-within-range group are joined so
                // that either one is enough for a row to pass.
                temp3.Add(new IDOpNestCollection(temp2, Concatinator.And, Concatinator.Or));
                oWhere.Add(new IDOpNestCollection(temp3, Concatinator.Or, Concatinator.And));
            }
            //filters based on viewdate
            DateTime viewDate = (DateTime)GetStateValue("ViewDate");
            DBOperativeCollection temp4 = new DBOperativeCollection();
            // Keeps applications whose expiry is on or after the view date, or that have no
            // expiry, so that only those still in force on that date show.
            temp4.Add(new IDOperativeByCommonID(tName, Expire, ComparisonOperator.GreaterThanOrEqual, viewDate));
            temp4.Add(new IDOperativeByCommonID(tName, Expire, ComparisonOperator.IsNull, true));
            oWhere.Add(new IDOpNestCollection(temp4, Concatinator.Or, Concatinator.And));
            // With attached assets shown, the key filter covers the roadway plus its attached
            // assets; otherwise it covers the roadway only. The result of the asset load is not
            // added to res.
            if (GetPreferenceBool("CDRBldgShowAttachedAssets")) {
                ArrayList alAssets = new ArrayList();
                alAssets.Add(rwKey);
                GetAttachedRoadwayAssets(rwKey, alAssets);
                oWhere.Add(new IDOperative(tName, "BLDGAPPL.COMPKEY", ComparisonOperator.In, alAssets));
            } else {
                oWhere.Add(new IDOperative(tName, "BLDGAPPL.COMPKEY", ComparisonOperator.Equal, rwKey));
            }
            return res;
        }

        /// <summary>
        /// Resolves the asset key from the feature id, then opens the building applet as a child,
        /// passing the key and true. RefreshViewer is registered as the callback, and the applet
        /// call's result is returned.
        /// </summary>
        public Result CreateBldgApplicationForAsset(string featureType, string featureId) {
            Result res = Result.Success;
            int assetKey = GetAssetKey(featureId);
            string appletName = "Welririx.CDR.Building.BuildingApplet";
            res = CallChildApplet(appletName, new EventDelegate(this.RefreshViewer), new object[] { assetKey, true });
            return res;
        }

        /// <summary>
        /// Builds the permission path from the module and application type name down to starting an
        /// application, and asks whether the current user holds it.
        /// </summary>
        private bool HasAccessToAddCDRBldg(string AppType) {
            List<string> perms = new List<string>();
            perms.Add("CDR");
            perms.Add("Building");
            perms.Add("Application Types");
            perms.Add(AppType);
            perms.Add("Application");
            perms.Add("Start Application");
            perms.Add("Start Application");
            return CurrentUser.HasAccess(perms);
        }
    }
}
