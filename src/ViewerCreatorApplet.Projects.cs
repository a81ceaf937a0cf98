/*
 * Fills a roadway linear-asset viewer with CDR project applications and builds the database
 * filters used for planning and project application loads. AddViewerCDRProjRows decides which
 * project application types get a viewer row, either from a preference list or from the types of
 * applications found on the roadway and, optionally, its attached assets. AddViewerCDRProjData
 * loads the matching applications through SetupProjPermitLoad and places each one as a feature on
 * the row keyed "CDRProjectType." plus its type key. The planning and project setup methods apply
 * the same rules: a status filter from the finalized and not-finalized preferences, an issue date
 * range from view state, an expiry check against ViewDate, and an asset key filter. The create and
 * access helpers launch the matching child applet or check a per-type permission path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.CDR;
using Welririx.CDR.Planning;
using Welririx.CDR.Project;
using Welririx.CDR.Utility;
using Welririx.Core;
using Welririx.Core.Authentication;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.Security;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
    public partial class ViewerCreatorApplet : LinearAssetViewerApplet
    {
        /// <summary>
        /// Appends planning application conditions to the caller's oWhere, after whatever the
        /// caller has already put there. The conditions come from the CDRPlan preferences and the
        /// applet's state. Up to three entries are added: a finalized-status group, an expiry group
        /// and an asset key condition.
        /// </summary>
        private Result SetupPlanPermitLoad(ref DBOperativeCollection oSelect, ref DBOperativeCollection oWhere)
        {
            Result result = Result.Success;

            //Display permits based on the status.
            int intRoadwayKey = (int)GetStateValue("RoadwayKey");
            string sPlanningCS = "CDR.Planning";
            string sFinalizedDateCS = "PlanningApplication.FinalizedDateTime";
            string sExpirationDateCS = "PlanningApplication.ExpireDateTime";
            // The two preferences give four cases. Only not-finalized adds FinalizedDateTime IS
            // NULL. Only finalized adds IS NOT NULL with the optional date range. Both combine the
            // two with Or. Neither adds no status condition, so rows of any status pass to the
            // remaining filters.
            bool bShowNotFinalized = GetPreferenceBool("CDRPlanShowNotFinalized");
            bool bShowFinalized = GetPreferenceBool("CDRPlanShowFinalized");

            if (bShowNotFinalized && !bShowFinalized)
            {
                DBOperativeCollection collection1 = new DBOperativeCollection();
                collection1.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.IsNull, true));
                oWhere.Add(new IDOpNestCollection(collection1, Concatinator.And, Concatinator.And));
            }
            else if (bShowFinalized && !bShowNotFinalized)
            {

                DBOperativeCollection collection3 = new DBOperativeCollection();
                collection3.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.IsNotNull, true));

                // Start-end range is used as "Issued in range"
                object oStartDate = GetStateValue("CDRPlanStartDate");
                // Each bound of the range is optional. A value missing from state, or one equal to
                // NullDefault.DateTimeDefault, leaves that side open. For example, a start date
                // with no end keeps rows finalized on or after the start.
                if (oStartDate != null)
                {
                    DateTime dtStartDate = (DateTime)oStartDate;
                    if (dtStartDate != NullDefault.DateTimeDefault)
                    {
                        //Filter the Issue Date.
                        collection3.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.GreaterThanEqualTo, dtStartDate));
                    }
                }

                object oEndDate = GetStateValue("CDRPlanEndDate");
                if (oEndDate != null)
                {
                    DateTime dtEndDate = (DateTime)oEndDate;
                    if (dtEndDate != NullDefault.DateTimeDefault)
                    {
                        //Filter the Issue Date.
                        collection3.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.LessThanEqualTo, dtEndDate));
                    }
                }

                // The group is appended with And, so every condition inside it must hold for a row
                // to pass.
                oWhere.Add(new IDOpNestCollection(collection3, Concatinator.And, Concatinator.And));

            }

            // The following is called if both bShowNotFinalized and bShowFinalized are true
            if (bShowNotFinalized)
            {
                // The finalized-within-range group is nested under collection5 with Or, next to
                // FinalizedDateTime IS NULL. A row therefore passes when it is not finalized, or
                // when it is finalized on a date inside whatever bounds are set.
                if (bShowFinalized)
                {
                    DBOperativeCollection collection2 = new DBOperativeCollection();

                    // Finalized permits are filtered on the issue date range
                    collection2.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.IsNotNull, true));
                    object oStartDate = GetStateValue("CDRPlanStartDate");
                    if (oStartDate != null)
                    {
                        DateTime dtStartDate = (DateTime)oStartDate;
                        if (dtStartDate != NullDefault.DateTimeDefault)
                        {
                            //Filter the Issue Date.
                            collection2.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.GreaterThanEqualTo, oStartDate));
                        }
                    }

                    object oEndDate = GetStateValue("CDRPlanEndDate");
                    if (oEndDate != null)
                    {
                        DateTime dtEndDate = (DateTime)oEndDate;
                        if (dtEndDate != NullDefault.DateTimeDefault)
                        {
                            //Filter the Issue Date.
                            collection2.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.LessThanEqualTo, dtEndDate));
                        }
                    }

                    // Not finalized permits need no date filter
                    DBOperativeCollection collection5 = new DBOperativeCollection();
                    collection5.Add(new IDOperativeByCommonID(sPlanningCS, sFinalizedDateCS, ComparisonOperator.IsNull, true));
                    collection5.Add(new IDOpNestCollection(collection2, Concatinator.And, Concatinator.Or));
                    oWhere.Add(new IDOpNestCollection(collection5, Concatinator.Or, Concatinator.And));
                }
            }

            // The expiry group is added whatever the status preferences are. A row passes if its
            // ExpireDateTime is on or after ViewDate or is empty, so an application that expired
            // before the viewed date drops out. ViewDate must be in state as a DateTime, or the
            // cast throws.
            DateTime viewDate = (DateTime)GetStateValue("ViewDate");
            DBOperativeCollection collection4 = new DBOperativeCollection();
            collection4.Add(new IDOperativeByCommonID(sPlanningCS, sExpirationDateCS, ComparisonOperator.GreaterThanEqualTo, viewDate));
            collection4.Add(new IDOperativeByCommonID(sPlanningCS, sExpirationDateCS, ComparisonOperator.IsNull, true));
            oWhere.Add(new IDOpNestCollection(collection4, Concatinator.Or, Concatinator.And));

            // The roadway key is added to the list before the attached assets, so the In list
            // holds at least that key even when GetAttachedRoadwayAssets adds nothing.
            if (GetPreferenceBool("CDRPlanShowAttachedAssets"))
            {
                // Get existing attached assets and the current road
                ArrayList arrAssets = new ArrayList();
                arrAssets.Add(intRoadwayKey);
                GetAttachedRoadwayAssets(intRoadwayKey, arrAssets);
                // If attached assets exist, allow them to be added to viewer
                oWhere.Add(new IDOperative(sPlanningCS, "PLANAPPL.COMPKEY", ComparisonOperator.In, arrAssets));
            }
            else
            {
                // Otherwise just allow the current asset
                oWhere.Add(new IDOperative(sPlanningCS, "PLANAPPL.COMPKEY", ComparisonOperator.Equal, intRoadwayKey));
            }

            return result;

        }

        /// <summary>
        /// This method launches the Planning Application applet.
        /// </summary>
        /// <param name="featureType">The string representing type</param>
        /// <param name="featureId">The Currently selected Asset ID</param>
        /// <returns></returns>
        public Result CreatePlanApplicationForAsset(string featureType, string featureId)
        {

            Result rslt = Result.Success;
            // GetAssetKey turns the selected feature ID into the asset key that is passed on to
            // the child applet.
            int iAssetKey = GetAssetKey(featureId);
            string childAppletName = "Welririx.CDR.Planning.PlanningApplet";
            // RefreshViewer is wrapped as the event handler that is handed to CallChildApplet
            // along with the planning applet name.
            EventDelegate hb = new EventDelegate(RefreshViewer);

            // The result of CallChildApplet replaces the initial Success and is returned
            // unchanged.
            rslt = CallChildApplet(childAppletName, hb, iAssetKey, true);

            return rslt;

        }

        /// <summary>
        /// Checks whether current user has access to add new CDR Plan.
        /// </summary>
        /// <param name="AppType">Application Type (Planning application type).</param>
        /// <returns></returns>
        private bool HasAccessToAddCDRPlan(string AppType)
        {
            // The permission path goes from CDR and Planning through the application types branch
            // to the given type, so access is checked separately for each planning application
            // type, with AppType as the fourth element.
            return CurrentUser.HasAccess(new List<string> { "CDR", "Planning", "Application Types", AppType, "Application", "Start Application", "Start Application" });
        }

        /// <summary>
        /// Registers one viewer row per CDR project application type, together with its Add and
        /// Edit menu commands. Nothing is added unless the CDRPROJ group feature exists, and that
        /// group's order position becomes the order of every row added here.
        /// </summary>
        private Result AddViewerCDRProjRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
        {
            Result rs = Result.Success;

            bool bExists = false;
            int iProjGroupOrder = 0;
            // DoesGroupFeatureExist reports through its ref arguments whether the CDRPROJ group is
            // configured and at which order position.
            DoesGroupFeatureExist("CDRPROJ", ref bExists, ref iProjGroupOrder);
            if (bExists)
            {
                int intRoadwayKey = (int)GetStateValue("RoadwayKey");
                bool bShowLimitedByType = GetPreferenceBool("CDRProjShowLimitedByType");
                ArrayList applicationTypeList = new ArrayList(0);

                // When CDRProjShowLimitedByType is set, the type keys come straight from the
                // CDRProjPermitTypesToView preference and no applications are queried. Otherwise
                // the types are gathered from applications that exist on the roadway.
                if (bShowLimitedByType)
                {
                    applicationTypeList = GetPreferenceArray("CDRProjPermitTypesToView");
                }
                else
                {
                    ArrayList arrAssets = new ArrayList();

                    // Start by including current asset
                    arrAssets.Add(intRoadwayKey);
                    if (GetPreferenceBool("CDRProjShowAttachedAssets"))
                    {
                        // Get existing attached assets and the current road
                        rs = GetAttachedRoadwayAssets(intRoadwayKey, arrAssets);
                    }

                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.Project", "ProjectApplication.Asset", ComparisonOperator.In, arrAssets));

                    // Get all the project Application types related to roadway associated assets.
                    IProjectApplicationCollection oApplications = NewComponent<IProjectApplicationCollection>();
                    // Result values combine with +, so a failure from either the attached-asset
                    // lookup or this load makes rs fail, and the type collection is skipped.
                    rs = rs + oApplications.Load(oWhere);
                    if (rs.IsSuccess)
                    {
                        foreach (IProjectApplication oApplication in oApplications)
                        {
                            int applicationType = oApplication.ApplicationType.ApplicationTypeKey;
                            // ArrayList.Contains compares boxed ints by value, so each type key is
                            // kept once. For applications of types 4, 4 and 7, the list becomes 4,
                            // 7.
                            if (!(applicationTypeList.Contains(applicationType)))
                            {
                                applicationTypeList.Add(applicationType);
                            }
                        }
                    }
                }

                // With no type keys, no rows or commands are added and rs is returned as it
                // stands.
                if (applicationTypeList.Count > 0)
                {
                    Welririx.CDR.Project.IApplicationTypeCollection oTypes = NewComponent<Welririx.CDR.Project.IApplicationTypeCollection>();
                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    DBOperativeCollection oOrder = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.Project", "ApplicationType.ApplicationTypeKey", ComparisonOperator.In, applicationTypeList));
                    oOrder.Add(new IDOperativeByCommonID("CDR.Project", "ApplicationType.ApplicationType", OrderByDirection.Ascending));
                    // The type records are ordered by type name ascending, and that is the order
                    // in which rows and their commands are added.
                    rs += oTypes.Load(null, oWhere, oOrder);
                    if (rs.IsSuccess)
                    {
                        IRoadway oRoadwayComponent = NewComponent<IRoadway>();
                        string sAddFeature = Strings.LoadLocalString("AddFeature", oRoadwayComponent);
                        string sEditFeature = Strings.LoadLocalString("EditFeature", oRoadwayComponent);
                        // CDRTemplateShowAsset is checked once for the roadway product family. The
                        // Add command is offered only when it is true and the user holds the
                        // start-application permission for the type's name.
                        bool bprojShowTemplate = CDRTemplateShowAsset(CDRProductFamily.Roadway);
                        foreach (Welririx.CDR.Project.IApplicationType oApplicationType in oTypes)
                        {
                            if (bprojShowTemplate && HasAccessToAddCDRProj(oApplicationType.ApplicationType))
                            {
                                RWviewer.AddMenuCommand("CDRProjectType." + oApplicationType.ApplicationTypeKey, false, sAddFeature, "AddFeature", 3007, 0);
                            }
                            // The Edit command and the row are added for every loaded type,
                            // whatever the user's access. The "CDRProjectType." key ties this row
                            // to the features that AddViewerCDRProjData places on it.
                            RWviewer.AddMenuCommand("CDRProjectType." + oApplicationType.ApplicationTypeKey, true, sEditFeature, "EditFeature", 0, 0);
                            RWviewer.AddAssetType("CDRProjectType." + oApplicationType.ApplicationTypeKey, oApplicationType.ApplicationType, FeatureRowType.CDRProj, iProjGroupOrder);
                        }
                    }
                }
            }

            return rs;
        }

        /// <summary>
        /// Loads the project applications for the current roadway and draws each one as a feature
        /// on its type's row. Nothing is drawn unless the CDRPROJ group exists and at least one
        /// type key is found.
        /// </summary>
        private Result AddViewerCDRProjData(RoadwayViewer RWviewer)
        {
            Result rs = Result.Success;

            bool bExists = false;
            int iProjGroupOrder = 0;
            DoesGroupFeatureExist("CDRPROJ", ref bExists, ref iProjGroupOrder);
            if (bExists)
            {
                int intRoadwayKey = (int)GetStateValue("RoadwayKey");
                bool bShowNotFinalized = GetPreferenceBool("CDRProjShowNotFinalized");
                bool bShowFinalized = GetPreferenceBool("CDRProjShowFinalized");
                bool bShowAttachedAssets = GetPreferenceBool("CDRProjShowAttachedAssets");
                bool bShowLimitedByType = GetPreferenceBool("CDRProjShowLimitedByType");
                ArrayList applicationTypeList = new ArrayList(0);

                // Type keys are chosen as in AddViewerCDRProjRows: from the preference when the
                // view is limited by type, otherwise from the applications on the roadway and, if
                // the preference is set, on its attached assets.
                if (bShowLimitedByType)
                {
                    applicationTypeList = GetPreferenceArray("CDRProjPermitTypesToView");
                }
                else
                {
                    ArrayList arrAssets = new ArrayList();

                    DBOperativeCollection oWhere = new DBOperativeCollection();
                    oWhere.Add(new IDOperativeByCommonID("CDR.Project", "ProjectApplication.Asset", ComparisonOperator.In, arrAssets));

                    // Start by including current asset
                    arrAssets.Add(intRoadwayKey);
                    if (GetPreferenceBool("CDRProjShowAttachedAssets"))
                    {
                        // Get existing attached assets and the current road
                        rs = GetAttachedRoadwayAssets(intRoadwayKey, arrAssets);
                    }

                    IProjectApplicationCollection oApplications = NewComponent<IProjectApplicationCollection>();
                    rs = rs + oApplications.Load(oWhere);
                    if (rs.IsSuccess)
                    {
                        foreach (IProjectApplication oApplication in oApplications)
                        {
                            int applicationType = oApplication.ApplicationType.ApplicationTypeKey;
                            if (!(applicationTypeList.Contains(applicationType)))
                            {
                                applicationTypeList.Add(applicationType);
                            }
                        }
                    }
                }

                if (applicationTypeList.Count > 0)
                {
                    // No applications are loaded unless at least one status preference is set, so
                    // SetupProjPermitLoad's case with neither preference set is not reached from
                    // here.
                    if (bShowNotFinalized | bShowFinalized)
                    {
                        IProjectApplicationCollection oApps = NewComponent<IProjectApplicationCollection>();

                        DBOperativeCollection oSelect = new DBOperativeCollection();
                        DBOperativeCollection oWhere = new DBOperativeCollection();
                        oWhere.Add(new IDOperativeByCommonID("CDR.Project", "ProjectApplication.ApplicationType", ComparisonOperator.In, applicationTypeList));
                        // SetupProjPermitLoad appends the status, date range, expiry and asset key
                        // conditions after the type condition already in oWhere.
                        rs += SetupProjPermitLoad(ref oSelect, ref oWhere);

                        rs += oApps.Load(oWhere);
                        if (rs.IsSuccess)
                        {
                            // The roadway's asset associations supply the from and to footage for
                            // applications filed against an attached asset rather than against the
                            // roadway itself.
                            IRoadwayAssetCollection oRoadwayAssetCollection = (IRoadwayAssetCollection)NewComponent(typeof(RoadwayAssetCollection).FullName);
                            if (oRoadwayAssetCollection != null)
                            {
                                oRoadwayAssetCollection.Roadway = intRoadwayKey;
                                rs += oRoadwayAssetCollection.Load();
                            }

                            IRoadway oRoadwayComponent = NewComponent<IRoadway>();
                            string sRoadwayDisplay = "";
                            foreach (IProjectApplication oProj in oApps)
                            {
                                // The display text is formatted from the application's own asset
                                // ID, so features for attached assets show that asset's ID and not
                                // the roadway's.
                                sRoadwayDisplay = Strings.LoadLocalString("ViewerDisplay_CDRProject", oRoadwayComponent, oProj.Asset.GetFormattedAssetID());
                                // Applications on the roadway itself are placed at their own
                                // LinearFromFeet and LinearToFeet.
                                if (oProj.Asset.AssetKey == intRoadwayKey)
                                {
                                    RWviewer.AddFeature("CDRProjectType." + oProj.ApplicationType.ApplicationTypeKey, oProj.ProjectApplicationKey.ToString(), oProj.LinearFromFeet, oProj.LinearToFeet, sRoadwayDisplay);
                                }
                                else
                                {
                                    // otherwise loop through roadway associated assets and find the matching key
                                    foreach (IRoadwayAsset oRoadwayAsset in oRoadwayAssetCollection)
                                    {
                                        if (oRoadwayAsset.AssociatedAsset.AssetKey == oProj.Asset.AssetKey)
                                        {
                                            RWviewer.AddFeature("CDRProjectType." + oProj.ApplicationType.ApplicationTypeKey, oProj.ProjectApplicationKey.ToString(), oRoadwayAsset.FeetFromEntity, oRoadwayAsset.FeetToEntity, sRoadwayDisplay);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return rs;
        }

        /// <summary>
        /// This is the project counterpart of SetupPlanPermitLoad, with the same filter structure.
        /// It is built against CDR.Project, using FinalizedDateTime, ExpireDateTime and
        /// PROJAPPL.COMPKEY, and is driven by the CDRProj preferences and the CDRProjStartDate and
        /// CDRProjEndDate state values. It appends to the oWhere that AddViewerCDRProjData passes
        /// in.
        /// </summary>
        private Result SetupProjPermitLoad(ref DBOperativeCollection oSelect, ref DBOperativeCollection oWhere)
        {
            Result result = Result.Success;

            //Display permits based on the status.
            int intRoadwayKey = (int)GetStateValue("RoadwayKey");
            string sProjectCS = "CDR.Project";
            string sFinalizedDateCS = "ProjectApplication.FinalizedDateTime";
            string sExpirationDateCS = "ProjectApplication.ExpireDateTime";
            // These preferences give the same four cases as the planning version: IS NULL alone,
            // IS NOT NULL with a range, both joined by Or, or no status condition at all.
            bool bShowNotFinalized = GetPreferenceBool("CDRProjShowNotFinalized");
            bool bShowFinalized = GetPreferenceBool("CDRProjShowFinalized");

            if (bShowNotFinalized && !bShowFinalized)
            {
                DBOperativeCollection collection1 = new DBOperativeCollection();
                collection1.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.IsNull, true));
                oWhere.Add(new IDOpNestCollection(collection1, Concatinator.And, Concatinator.And));
            }
            else if (bShowFinalized && !bShowNotFinalized)
            {

                DBOperativeCollection collection3 = new DBOperativeCollection();
                collection3.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.IsNotNull, true));

                // Start-end range is used as "Issued in range"
                object oStartDate = GetStateValue("CDRProjStartDate");
                // Each bound is skipped when it is absent from state or equal to
                // NullDefault.DateTimeDefault, so either side of the range can stay open.
                if (oStartDate != null)
                {
                    DateTime dtStartDate = (DateTime)oStartDate;
                    if (dtStartDate != NullDefault.DateTimeDefault)
                    {
                        //Filter the Issue Date.
                        collection3.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.GreaterThanEqualTo, dtStartDate));
                    }
                }

                object oEndDate = GetStateValue("CDRProjEndDate");
                if (oEndDate != null)
                {
                    DateTime dtEndDate = (DateTime)oEndDate;
                    if (dtEndDate != NullDefault.DateTimeDefault)
                    {
                        //Filter the Issue Date.
                        collection3.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.LessThanEqualTo, dtEndDate));
                    }
                }

                // The group is appended with And, so a row must be finalized and lie inside any
                // bounds that are set.
                oWhere.Add(new IDOpNestCollection(collection3, Concatinator.And, Concatinator.And));

            }

            // The following is called if both bShowNotFinalized and bShowFinalized are true
            if (bShowNotFinalized)
            {
                // When both preferences are set, a row passes if it is not finalized, or if it is
                // finalized within the bounds of collection2.
                if (bShowFinalized)
                {
                    DBOperativeCollection collection2 = new DBOperativeCollection();

                    // Finalized permits are filtered on the issue date range
                    collection2.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.IsNotNull, true));
                    object oStartDate = GetStateValue("CDRProjStartDate");
                    if (oStartDate != null)
                    {
                        DateTime dtStartDate = (DateTime)oStartDate;
                        if (dtStartDate != NullDefault.DateTimeDefault)
                        {
                            //Filter the Issue Date.
                            collection2.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.GreaterThanEqualTo, oStartDate));
                        }
                    }

                    object oEndDate = GetStateValue("CDRProjEndDate");
                    if (oEndDate != null)
                    {
                        DateTime dtEndDate = (DateTime)oEndDate;
                        if (dtEndDate != NullDefault.DateTimeDefault)
                        {
                            //Filter the Issue Date.
                            collection2.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.LessThanEqualTo, dtEndDate));
                        }
                    }

                    // Not finalized permits need no date filter
                    DBOperativeCollection collection5 = new DBOperativeCollection();
                    collection5.Add(new IDOperativeByCommonID(sProjectCS, sFinalizedDateCS, ComparisonOperator.IsNull, true));
                    collection5.Add(new IDOpNestCollection(collection2, Concatinator.And, Concatinator.Or));
                    oWhere.Add(new IDOpNestCollection(collection5, Concatinator.Or, Concatinator.And));
                }
            }

            // A project application that expired before ViewDate is excluded, and one with no
            // expiry date is kept. ViewDate must be in state as a DateTime, or the cast throws.
            DateTime viewDate = (DateTime)GetStateValue("ViewDate");
            DBOperativeCollection collection4 = new DBOperativeCollection();
            collection4.Add(new IDOperativeByCommonID(sProjectCS, sExpirationDateCS, ComparisonOperator.GreaterThanEqualTo, viewDate));
            collection4.Add(new IDOperativeByCommonID(sProjectCS, sExpirationDateCS, ComparisonOperator.IsNull, true));
            oWhere.Add(new IDOpNestCollection(collection4, Concatinator.Or, Concatinator.And));

            // The roadway key is added to the list first, so the In condition includes the roadway
            // even if no attached assets are found.
            if (GetPreferenceBool("CDRProjShowAttachedAssets"))
            {
                // Get existing attached assets and the current road
                ArrayList arrAssets = new ArrayList();
                arrAssets.Add(intRoadwayKey);
                GetAttachedRoadwayAssets(intRoadwayKey, arrAssets);
                // If attached assets exist, allow them to be added to viewer
                oWhere.Add(new IDOperative(sProjectCS, "PROJAPPL.COMPKEY", ComparisonOperator.In, arrAssets));
            }
            else
            {
                // Otherwise just allow the current asset
                oWhere.Add(new IDOperative(sProjectCS, "PROJAPPL.COMPKEY", ComparisonOperator.Equal, intRoadwayKey));
            }

            return result;

        }

        /// <summary>
        /// This method launches the Project Application applet.
        /// </summary>
        /// <param name="featureType">The string representing type</param>
        /// <param name="featureId">The Currently selected Asset ID</param>
        /// <returns></returns>
        public Result CreateProjApplicationForAsset(string featureType, string featureId)
        {

            Result rslt = Result.Success;
            // The selected feature ID is converted to the asset key that is passed on to the
            // project applet.
            int iAssetKey = GetAssetKey(featureId);
            string childAppletName = "Welririx.CDR.Project.ProjectApplet";
            EventDelegate hb = new EventDelegate(RefreshViewer);

            // RefreshViewer is handed to CallChildApplet as the event handler, and the call's
            // result is what this method returns.
            rslt = CallChildApplet(childAppletName, hb, iAssetKey, true);

            return rslt;
        }

        /// <summary>
        /// Checks whether current user has access to add new CDR Project.
        /// </summary>
        /// <param name="AppType">Application Type (Project application type).</param>
        /// <returns></returns>
        private bool HasAccessToAddCDRProj(string AppType)
        {
            // Access is checked per project application type, using the type name as the fourth
            // element of the path, which is the value AddViewerCDRProjRows passes in.
            return CurrentUser.HasAccess(new List<string> { "CDR", "Project", "Application Types", AppType, "Application", "Start Application", "Start Application" });
        }
    }
}
