/*
 * Adds business license and code enforcement case rows and features to a roadway's linear viewer.
 * The row builders find a set of type keys, either from a user preference or from the applications
 * or cases recorded against the roadway and, optionally, its attached assets. They then register
 * one viewer row per type, with Add and Edit menu commands. AddViewerCDRLicData reloads license
 * applications for those types, filtered by SetupLicPermitLoad, and places each one as a feature
 * at a from/to span. All these methods read the same state values (RoadwayKey, ViewDate,
 * CDRLicStartDate, CDRLicEndDate), and the row and data methods link through the shared
 * "CDRLicenseType.<key>" identifier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.AssetManagement;
using Welririx.AssetManagement.CorridorNamingConvention;
using Welririx.AssetManagement.CorridorNamingConvention.GenerationSchemeMapping;
using Welririx.AssetManagement.FieldNaming;
using Welririx.CDR;
using Welririx.CDR.BusinessLicense;
using Welririx.CDR.CodeEnforcement;
using Welririx.Core;
using Welririx.Core.BusinessComponents.OperativeFactories;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
    public partial class ViewerCreatorApplet : LinearAssetViewerApplet
    {

        #region private methods

        /// <summary>
        /// Registers one viewer row per license type, with its menu commands, and returns the
        /// accumulated Result; it adds no features itself.
        /// </summary>
        private Result AddViewerCDRLicRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
        {
            Result rslt = Result.Success;
            bool bConfigOK = false;
            int iLicUsageKey = 0;
            // DoesGroupFeatureExist fills both ref values; when the CDRLIC group feature is not
            // configured, bConfigOK stays false and the method returns Success without adding
            // anything.
            DoesGroupFeatureExist("CDRLIC", ref bConfigOK, ref iLicUsageKey);
            if (bConfigOK)
            {
                // The unboxing cast assumes the RoadwayKey state holds an int.
                int iRoadwayKey = (int)GetStateValue("RoadwayKey");

                bool bLimitByType = GetPreferenceBool("CDRLicShowLimitedByType");
                ArrayList alLicTypes = new ArrayList(0);

                // Types come either straight from the user's saved list or from the license
                // applications found on the roadway and its assets.
                if (bLimitByType) 
                {
                    // Get the license types the user wants to see
                    alLicTypes = GetPreferenceArray("CDRLicPermitTypesToView");
                }
                else
                {
                    // Need to have the license types first
                    ArrayList alAssets = new ArrayList();
                    // The roadway's own key is always in the list, so its own applications are
                    // found even when it has no attached assets.
                    alAssets.Add(iRoadwayKey);
                    if (GetPreferenceBool("CDRLicShowAttachedAssets"))
                    {
                        // The attachment lookup appends attached asset keys to alAssets, and its
                        // Result is combined with the load Result below.
                        rslt = this.GetAttachedRoadwayAssets(iRoadwayKey, alAssets);
                    }

                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.Asset",
                        ComparisonOperator.In, alAssets));
                    ILicenseApplicationCollection licApps = NewComponent<ILicenseApplicationCollection>();

                    // Loads every license application whose asset is in alAssets; types are
                    // collected only if the combined Result is a success.
                    rslt = rslt + licApps.Load(oWhere);
                    if (rslt.IsSuccess)
                    {
                        int iLicTypeKey;
                        foreach (ILicenseApplication licApp in licApps)
                        {
                            iLicTypeKey = licApp.LicenseType.LicenseTypeKey;
                            // The Contains check removes duplicates, so applications with type
                            // keys 5, 5 and 7 yield the list [5, 7].
                            if (!alLicTypes.Contains(iLicTypeKey))
                            {
                                alLicTypes.Add(iLicTypeKey);
                            }
                        }
                    }
                }


                //Get the types data     
                if (alLicTypes.Count > 0)
                {
                    // An empty type list, from an empty preference or from no applications, skips
                    // row creation, and the method still returns rslt.
                    ILicenseTypeCollection licTypes = NewComponent<ILicenseTypeCollection>();

                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    DBOperativeCollection oSelect = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseType.LicenseTypeKey", ComparisonOperator.In, alLicTypes));

                    // sort license types alpha
                    oSelect.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseType.LicenseType", OrderByDirection.Ascending));

                    // The select collection carries the ascending order on the type name, so rows
                    // appear alphabetically by license type.
                    rslt = rslt + licTypes.Load(null, oWhere, oSelect);
                    if (rslt.IsSuccess)
                    {
                        // The IRoadway instance is used only as the context for looking up the
                        // localized menu labels.
                        IRoadway roadway = NewComponent<IRoadway>();
                        string strAddLabel = ServerApplication.Strings.LoadLocalString("AddFeature", roadway);
                        string strEditLabel = ServerApplication.Strings.LoadLocalString("EditFeature", roadway);
                        // The template check is done once per call and applies to every license
                        // type in the loop.
                        bool showAsset = CDRTemplateShowAsset(CDRProductFamily.Licensing);
                        foreach (ILicenseType licType in licTypes)
                        {
                            // The Add command needs both the template setting and the user's
                            // access to start this type; otherwise the row gets only the Edit
                            // command.
                            if (showAsset && HasAccessToAddCDRLic(licType.LicenseType))
                            {
                                RWviewer.AddMenuCommand("CDRLicenseType." + licType.LicenseTypeKey.ToString(), false, strAddLabel, "AddFeature",
                                    4543 // Add CDR Licence Application privilege key
                                    , 0);
                            }
                            // The Edit command is registered for every type, whatever the user's
                            // add rights.
                            RWviewer.AddMenuCommand("CDRLicenseType." + licType.LicenseTypeKey.ToString(), true, strEditLabel, "EditFeature", 0, 0);

                            // Row ids take the form "CDRLicenseType." plus the key, so type 12
                            // becomes "CDRLicenseType.12"; AddViewerCDRLicData builds the same
                            // string so its features land on this row.
                            RWviewer.AddAssetType("CDRLicenseType." + licType.LicenseTypeKey.ToString(),
                                licType.LicenseType, FeatureRowType.Activity, iLicUsageKey);
                        }
                    }
                }
            }
            return rslt;
        }  // AddViewerCDRLicRows

        /// <summary>
        /// Places license applications as features on the rows that AddViewerCDRLicRows registered,
        /// using the same type resolution and the finalized filters from SetupLicPermitLoad.
        /// </summary>
        private Result AddViewerCDRLicData(RoadwayViewer RWviewer)
        {
            Result rslt = Result.Success;
            bool bConfigOK = false;
            int iLicUsageKey = 0;
            DoesGroupFeatureExist("CDRLIC", ref bConfigOK, ref iLicUsageKey);
            if (bConfigOK)
            {
                int iRoadwayKey = (int)GetStateValue("RoadwayKey");


                // These two flags decide whether any applications load and, inside
                // SetupLicPermitLoad, which expiry clause is built.
                bool bShowNotFinal = GetPreferenceBool("CDRLicShowNotFinalized");
                bool bShowFinal = GetPreferenceBool("CDRLicShowFinalized");
                bool bShowAttached = GetPreferenceBool("CDRLicShowAttachedAssets");
                bool bLimitByType = GetPreferenceBool("CDRLicShowLimitedByType");

                // Add the License apps for Roadway
                ArrayList alLicTypes = new ArrayList(0);

                // The type resolution repeats AddViewerCDRLicRows, so with unchanged preferences,
                // features target the same row ids that were registered there.
                if (bLimitByType)
                {
                    alLicTypes = GetPreferenceArray("CDRLicPermitTypesToView");
                }
                else
                {
                    // Need to have the license types first
                    ArrayList alAssets = new ArrayList();
                    // The asset filter here covers the roadway key and, when the preference is
                    // set, its attached assets; it is used only to collect type keys.
                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.Asset",
                        ComparisonOperator.In, alAssets));
                    alAssets.Add(iRoadwayKey);

                    if (GetPreferenceBool("CDRLicShowAttachedAssets"))
                    {
                        rslt = GetAttachedRoadwayAssets(iRoadwayKey, alAssets);
                    }

                    ILicenseApplicationCollection licApps = NewComponent<ILicenseApplicationCollection>();

                    rslt = rslt + licApps.Load(oWhere);
                    if (rslt.IsSuccess)
                    {
                        int iLicTypeKey;
                        foreach (ILicenseApplication licApp in licApps)
                        {
                            iLicTypeKey = licApp.LicenseType.LicenseTypeKey;
                            if (!alLicTypes.Contains(iLicTypeKey))
                            {
                                alLicTypes.Add(iLicTypeKey);
                            }
                        }
                    }
                }


                //Get the types data     
                if (alLicTypes.Count > 0)
                {
                    // With neither finalized nor not-finalized selected, no applications are
                    // loaded, and the rows stay empty.
                    if (bShowNotFinal || bShowFinal)
                    {
                        ILicenseApplicationCollection licApps = NewComponent<ILicenseApplicationCollection>();

                        DBOperativeCollection oWhere = new DBOperativeCollection();
                        DBOperativeCollection oSelect = new DBOperativeCollection();
                        oWhere.Add(new IDOperativeByCommonID("CDR.BusinessLicense", "LicenseApplication.LicenseType",
                            ComparisonOperator.In, alLicTypes));

                        // Filter for showning not finalized only
                        // otherwise ignore and get all
                        rslt = rslt + SetupLicPermitLoad(ref oSelect, ref oWhere);

                        // At this point oWhere holds the type filter plus the expiry, inactive and
                        // asset clauses added by SetupLicPermitLoad; only oWhere is passed to
                        // Load.
                        rslt = rslt + licApps.Load(oWhere);
                        if (rslt.IsSuccess)
                        {
                            // The roadway asset collection, created by class name and loaded for
                            // this roadway, supplies the linear spans of attached assets.
                            IRoadwayAssetCollection roadwayAssets = (IRoadwayAssetCollection)
                                base.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (roadwayAssets != null)
                            {
                                roadwayAssets.Roadway = iRoadwayKey;
                                rslt = rslt + roadwayAssets.Load();
                            }


                            IRoadway roadway = NewComponent<IRoadway>();
                            // The label is rebuilt for each application from the localized format
                            // and the application's formatted asset ID.
                            string strLabel = "";
                            foreach (ILicenseApplication licApp in licApps)
                            {
                                strLabel = ServerApplication.Strings.LoadLocalString("ViewerDisplay_CDRLicense", roadway, licApp.Asset.GetFormattedAssetID());

                                // An application on the roadway itself uses its own
                                // LinearFromFeet/LinearToFeet; an application on an attached asset
                                // takes that asset's span on the roadway.
                                if (licApp.Asset.AssetKey == iRoadwayKey)
                                {
                                    // The feature id is the license key as a string, and the row
                                    // id matches the one registered for the application's license
                                    // type.
                                    RWviewer.AddFeature("CDRLicenseType." + licApp.LicenseType.LicenseTypeKey, licApp.LicenseKey.ToString(),
                                            licApp.LinearFromFeet, licApp.LinearToFeet, strLabel);
                                }
                                else
                                {
                                    // Linear search over the roadway's assets; an application
                                    // whose asset is not found adds no feature.
                                    foreach (IRoadwayAsset roadAsset in roadwayAssets)
                                    {
                                        if (roadAsset.AssociatedAsset.AssetKey == licApp.Asset.AssetKey)
                                        {

                                            RWviewer.AddFeature("CDRLicenseType." + licApp.LicenseType.LicenseTypeKey, licApp.LicenseKey.ToString(),
                                                roadAsset.FeetFromEntity, roadAsset.FeetToEntity, strLabel);
                                            // Stopping at the first match gives one feature per
                                            // application, even if the asset appears more than
                                            // once.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return rslt;
        }

        // Called from viewer applet
        private Result SetupLicPermitLoad(ref DBOperativeCollection oSelect, ref DBOperativeCollection oWhere)
        {
            Result rslt = Result.Success;
            int iRoadwayKey = (int)GetStateValue("RoadwayKey");
            // Every clause uses the CDR.BusinessLicense class, and expiry is judged only by
            // LicenseApplication.ExpireDateTime.
            string strClassName = "CDR.BusinessLicense";
            string strExpiredCol = "LicenseApplication.ExpireDateTime";
            string strInactiveCol = "LicenseApplication.InactiveDateTime";
            bool bShowNotFinal = GetPreferenceBool("CDRLicShowNotFinalized");
            bool bShowFinal = GetPreferenceBool("CDRLicShowFinalized");

            // Show not finalized, only this date, no others
            if (bShowNotFinal)
            {
                // Not-finalized only: the expiry date must be null, meaning the application has
                // not expired.
                if (!bShowFinal)
                {
                    DBOperativeCollection oExpired = new DBOperativeCollection();
                    oExpired.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.IsNull, true));
                    // The nested collection is joined to the rest of oWhere with And, which makes
                    // this clause a required condition.
                    oWhere.Add(new IDOpNestCollection(oExpired, Concatinator.And, Concatinator.And));
                }
            }

            // Limit to the View Date
            if (bShowFinal)
            {
                // Finalized only: the application must have an expiry date, optionally bounded by
                // the start and end dates held in state.
                if (!bShowNotFinal)
                {
                    DBOperativeCollection oFinal = new DBOperativeCollection();
                    oFinal.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.IsNotNull, true));
                    object objStart = GetStateValue("CDRLicStartDate");
                    if (objStart != null)
                    {
                        System.DateTime dtStart = (System.DateTime)objStart;
                        // A start date equal to NullDefault.DateTimeDefault counts as unset, and
                        // its bound is dropped.
                        if (dtStart != Welririx.Core.Business.NullDefault.DateTimeDefault)
                        {
                            // The bounds use Greater and Lower, so with both set, an application
                            // expiring exactly on either bound is left out.
                            oFinal.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.Greater, dtStart));
                        }
                    }

                    object objEnd = GetStateValue("CDRLicEndDate");
                    if (objEnd != null)
                    {
                        System.DateTime dtEnd = (System.DateTime)objEnd;
                        if (dtEnd != Welririx.Core.Business.NullDefault.DateTimeDefault)
                        {
                            oFinal.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.Lower, dtEnd));
                        }
                    }

                    // The finalized conditions are And-ed together inside the nest, which is then
                    // And-ed to oWhere.
                    oWhere.Add(new IDOpNestCollection(oFinal, Concatinator.And, Concatinator.And));
                }
            }

            if (bShowNotFinal)
            {
                // When both are selected, the clause becomes "expiry null OR (expiry not null AND
                // within the optional date bounds)".
                if (bShowFinal)
                {
                    // OR Expired 
                    DBOperativeCollection oFinal = new DBOperativeCollection();
                    oFinal.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.IsNotNull, true));       // Expired
                    object objStart = GetStateValue("CDRLicStartDate");
                    if (objStart != null)
                    {
                        System.DateTime dtStart = (System.DateTime)objStart;
                        if (dtStart != Welririx.Core.Business.NullDefault.DateTimeDefault)
                        {
                            // This bound passes the boxed state value rather than the unboxed
                            // DateTime; the comparison is otherwise the same as in the
                            // finalized-only case.
                            oFinal.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.Greater, objStart));
                        }
                    }

                    object objEnd = GetStateValue("CDRLicEndDate");
                    if (objEnd != null)
                    {
                        System.DateTime dtEnd = (System.DateTime)objEnd;
                        if (dtEnd != Welririx.Core.Business.NullDefault.DateTimeDefault)
                        {
                            oFinal.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.Lower, dtEnd));
                        }
                    }

                    DBOperativeCollection oNested = new DBOperativeCollection();
                    oNested.Add(new IDOperativeByCommonID(strClassName, strExpiredCol, ComparisonOperator.IsNull, true));   // Not Expired
                    // The dated nest is And-ed internally and Or-ed onto the preceding IsNull
                    // test.
                    oNested.Add(new IDOpNestCollection(oFinal, Concatinator.And, Concatinator.Or));
                    // The outer nest is Or-ed internally and And-ed to oWhere, so one of the two
                    // branches must hold.
                    oWhere.Add(new IDOpNestCollection(oNested, Concatinator.Or, Concatinator.And));
                }
            }

            // Inactive null, or Inactive date after the view date
            DateTime dtView = (DateTime)GetStateValue("ViewDate");
            // The inactive clause is added on every call: an application passes if it has no
            // inactive date or if that date falls after the view date.
            DBOperativeCollection oInactive = new DBOperativeCollection();
            oInactive.Add(new IDOperativeByCommonID(strClassName,
                strInactiveCol, ComparisonOperator.Greater, dtView));
            oInactive.Add(new IDOperativeByCommonID(strClassName, strInactiveCol, ComparisonOperator.IsNull, true));
            oWhere.Add(new IDOpNestCollection(oInactive, Concatinator.Or, Concatinator.And));

            // Only ones related to this asset
            if (GetPreferenceBool("CDRLicShowAttachedAssets"))
            {
                // get the roadway assets
                ArrayList alAssets = new ArrayList();
                // With attached assets shown, applications on the roadway or on any asset attached
                // to it qualify.
                alAssets.Add(iRoadwayKey);

                // Get the assets related to this one
                this.GetAttachedRoadwayAssets(iRoadwayKey, alAssets);
                // This filter uses the raw LICAPPL.COMPKEY column through IDOperative, not a
                // common-ID field.
                oWhere.Add(new IDOperative(strClassName, "LICAPPL.COMPKEY", ComparisonOperator.In, alAssets));
            }
            else
            {
                // Without attached assets, only applications whose asset is the roadway itself
                // qualify.
                oWhere.Add(new IDOperative(strClassName, "LICAPPL.COMPKEY", ComparisonOperator.Equal, iRoadwayKey));
            }

            return rslt;
        }

        /// <summary>
        /// Opens the business license applet as a child applet for the asset resolved from
        /// featureId, passing the asset key and true. RefreshViewer is registered to run
        /// afterwards, and the Result from CallChildApplet is returned.
        /// </summary>
        public Result CreateLicApplicationForAsset(string featureType, string featureId)
        {

            Result rslt = Result.Success;
            int iAssetKey = GetAssetKey(featureId);

            string strMyAppletName = "Welririx.CDR.BusinessLicense.BusinessLicenseApplet";
            EventDelegate laAfter = new EventDelegate(RefreshViewer);
            rslt = CallChildApplet(strMyAppletName, laAfter, new object[2] { iAssetKey, true });
            return rslt;
        }

        /// <summary>
        /// Checks the user's access on a permission path in which the license type name is the
        /// fourth element, so each type has its own permission node under CDR, Business License,
        /// Application Types.
        /// </summary>
        private bool HasAccessToAddCDRLic(string AppType)
        {
            List<string> alAccessPath = new List<string>(new string[]{ 
                                        "CDR",
                                        "Business License",
                                        "Application Types",
                                        AppType,                                                                                   
                                        "License",  
                                        "Start License",
                                        "Start License"});

            return (base.CurrentUser.HasAccess(alAccessPath));

        }
        #endregion

        #region CDRCASE
        /// <summary>
        /// Mirrors AddViewerCDRLicRows for code enforcement cases. It uses the CDRCASE group
        /// feature, the "CDRCase..." preferences, row ids "CDRCaseType.&lt;key&gt;" and the
        /// ActivityWithAssociatedAsset row type.
        /// </summary>
        private Result AddViewerCDRCaseRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
        {
            Result rslt = Result.Success;
            bool bConfigOK = false;
            int iCaseUsageKey = 0;
            // When the CDRCASE group feature is not configured, no case rows are added and Success
            // is returned.
            DoesGroupFeatureExist("CDRCASE", ref bConfigOK, ref iCaseUsageKey);
            if (bConfigOK)
            {
                int iRoadwayKey = (int)GetStateValue("RoadwayKey");

                bool bLimitByType = GetPreferenceBool("CDRCaseShowLimitedByType");
                ArrayList alCaseTypes = new ArrayList(0);

                // The type keys come from the user's saved case type list, or else from the cases
                // found on the roadway and, optionally, its attached assets.
                if (bLimitByType)
                {
                    alCaseTypes = GetPreferenceArray("CDRCasePermitTypesToView");
                }
                else
                {
                    // Need to have the case types first
                    ArrayList alAssets = new ArrayList();
                    // The roadway key always seeds the asset list, so cases on the roadway itself
                    // are included.
                    alAssets.Add(iRoadwayKey);
                    if (GetPreferenceBool("CDRCaseShowAttachedAssets"))
                    {
                        rslt = this.GetAttachedRoadwayAssets(iRoadwayKey, alAssets);
                    }

                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "Case.Asset",
                        ComparisonOperator.In, alAssets));
                    ICaseCollection cases = NewComponent<ICaseCollection>();

                    // Case types are collected only if the attachment lookup and the case load
                    // together give a successful Result.
                    rslt = rslt + cases.Load(oWhere);
                    if (rslt.IsSuccess)
                    {
                        int iCaseTypeKey;
                        foreach (ICase oCase in cases)
                        {
                            iCaseTypeKey = oCase.CaseType.CaseTypeKey;
                            // Case type keys are added only once, however many cases share a type.
                            if (!alCaseTypes.Contains(iCaseTypeKey))
                            {
                                alCaseTypes.Add(iCaseTypeKey);
                            }
                        }
                    }
                }

                //Get the types data                     
                if (alCaseTypes.Count > 0)
                {

                    // With no case type keys, this block is skipped and no case rows appear.
                    ICaseTypeCollection CaseTypes = NewComponent<ICaseTypeCollection>();

                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    DBOperativeCollection oSelect = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseType.CaseTypeKey", ComparisonOperator.In, alCaseTypes));

                    // sort case types alpha
                    oSelect.Add(new IDOperativeByCommonID("CDR.CodeEnforcement", "CaseType.CaseType", OrderByDirection.Ascending));

                    // The case types load sorted by name, so case rows appear alphabetically.
                    rslt = rslt + CaseTypes.Load(null, oWhere, oSelect);

                    if (rslt.IsSuccess)
                    {
                        IRoadway roadway = NewComponent<IRoadway>();
                        string strAddLabel = ServerApplication.Strings.LoadLocalString("AddFeature", roadway);
                        string strEditLabel = ServerApplication.Strings.LoadLocalString("EditFeature", roadway);
                        // The template check uses the CodeEnforcement product family, separate
                        // from the Licensing check used for license rows.
                        bool showAsset = CDRTemplateShowAsset(CDRProductFamily.CodeEnforcement);
                        foreach (ICaseType CaseType in CaseTypes)
                        {
                            // The Add command requires both the template setting and add access
                            // for this case type name; Edit is always registered.
                            if (showAsset && HasAccessToAddCDRCase(CaseType.CaseType))
                            {
                                RWviewer.AddMenuCommand("CDRCaseType." + CaseType.CaseTypeKey.ToString(), false, strAddLabel, "AddFeature",
                                    1349 // Add CDR Case privilege key
                                    , 0);
                            }
                            RWviewer.AddMenuCommand("CDRCaseType." + CaseType.CaseTypeKey.ToString(), true, strEditLabel, "EditFeature", 0, 0);

                            // The row id is built from the case type key, for example
                            // "CDRCaseType.3", and the row is tied to the usage key returned for
                            // CDRCASE.
                            RWviewer.AddAssetType("CDRCaseType." + CaseType.CaseTypeKey.ToString(),
                                CaseType.CaseType, FeatureRowType.ActivityWithAssociatedAsset, iCaseUsageKey);
                        }
                    }
                }
            }
            return rslt;
        }  // AddViewerCDRCaseRows

        #endregion


    }
}
