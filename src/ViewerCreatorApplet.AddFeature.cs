using System;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Log;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.Core.UI;
using Welririx.Core.UI.Managers;
using Welririx.Core.Prefs;

using Welririx.UI.Web;
using Welririx.UI.Web.Type;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.UIComponents.Grid;

using Welririx.WorkManagement;
using Welririx.WorkManagement.Inspection;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Inspection;

using Welririx.CRM;

using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.Planning;
using Welririx.CDR.Project;
using Welririx.CDR.Use;
using Welririx.CDR.BusinessLicense;
using Welririx.CDR.Building;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// This applet creates a Linear Asset Viewer which that shows Assets, Attributes, and Elements.
    /// </summary>
    public partial class ViewerCreatorApplet : LinearAssetViewerApplet
    {
 // ########################################################
 // ## web customization code.  refactored.                ##
 // ########################################################

        /// <summary>
        /// setup the SELECT and WHERE clause for the inspection query.
        /// </summary>
        /// <param name="actSelClause">the SELECT clause implementation to augment</param>
        /// <param name="actWhereClauses">the WHERE clause implementaiton to augment</param>
        /// <returns>Success</returns>
        private Result  SetupInspectionLoad(ref DBOperativeCollection actSelClause,
                                            ref DBOperativeCollection actWhereClauses)
        {
            // Default the return code to success
            Result res = Result.Success;

            // RoadwayKey must be set before this runs. A missing value makes the unboxing cast
            // throw.
            int roadwayKey  = (int)this.GetStateValue("RoadwayKey");
            string aliasMain = "AssetManagement";
            string aliasINSP = "AssetInspection";

            // added for showing incomplete facets
            bool showIncomplete = false;
            UserPreferences objUserPreferences = this.CurrentUser.Preferences;
            object oshowIncomplete = objUserPreferences.Get(new string[3]{ "Welririx8", "Roadway", "ShowIncompleteInspection" });
            if( oshowIncomplete != null )
            {
                // The incomplete preference is cast directly to bool, but the completed preference
                // below goes through Convert.ToBoolean. The stored values must match those reads,
                // or the cast throws.
                showIncomplete = (bool)oshowIncomplete;
            }

            // added for showing completed facets
            bool showComplete = false;
            UserPreferences objUserPreferences2 = this.CurrentUser.Preferences;
            object oshowComplete = objUserPreferences2.Get(new string[3]{ "Welririx8", "Roadway", "ShowCompletedInspection" });
            if( oshowComplete != null )
            {
                showComplete = System.Convert.ToBoolean(oshowComplete);
            }
            
            // If neither preference is set, no completion filter is added at all, so both
            // completed and incomplete inspections load. The same happens when both preferences
            // are false.
            if( showIncomplete == true && showComplete == false )
            {
	            //
	            //	AND ( ASSET_INSPECTION.COMPLETED_DATE_TIME IS NULL )
	            //
	            actWhereClauses.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.IsNull, true));
	        }
	        else if( showIncomplete == false && showComplete != false )
	        {
	            //
	            //	AND ( ASSET_INSPECTION.COMPLETED_DATE_TIME IS NOT NULL
                //          OR	( ASSET_INSPECTION.COMPLETED_DATE_TIME >= '(1754-01-01)' 
                //      	    AND ASSET_INSPECTION.COMPLETED_DATE_TIME <= '(2025-06-04)'
                //           )
	            //      )
	            //
                DBOperativeCollection colNested = new DBOperativeCollection();
                colNested.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.IsNotNull, true));
                
                object oInspStart = this.GetStateValue("InspStart");
                if (oInspStart != null)
                {
                    System.DateTime dtInspStart = (System.DateTime)oInspStart;
                    // A state value equal to NullDefault.DateTimeDefault means no start bound was
                    // picked, so no lower limit is added.
                    if( dtInspStart != NullDefault.DateTimeDefault)
                    {
                        colNested.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.GreaterThanEquals, dtInspStart));
                    }
                }
                
                object oInspEnd = this.GetStateValue("InspEnd");
                if (oInspEnd != null)
                {
                    System.DateTime dtInspEnd   = (System.DateTime)oInspEnd;
                    // The default date here stands for "no end bound", and the range stays open at
                    // the top.
                    if( dtInspEnd != NullDefault.DateTimeDefault)
                    {
                        colNested.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.LessThanEquals, dtInspEnd));
                    }
                }
                // Only reached when completed inspections are shown and incomplete ones are
                // hidden. The nest requires a completion date, then narrows it by any set
                // InspStart and InspEnd bounds, all joined with AND.
                actWhereClauses.Add(new IDOpNestCollection(colNested, Concatinator.And, Concatinator.And));
	        }
	        else if( showIncomplete!= false && showComplete != false )
	        {
	            //
	            //	AND ( ASSET_INSPECTION.COMPLETED_DATE_TIME IS NULL OR	( ASSET_INSPECTION.COMPLETED_DATE_TIME >= '(1754-01-01)' 
	            //														      AND ASSET_INSPECTION.COMPLETED_DATE_TIME <= '(2025-06-04)'
	            //													        )
	            //		   )
	            //
	            DBOperativeCollection colNested = new DBOperativeCollection();
                // The IS NOT NULL test is kept inside the ranged group. Without it, a null date
                // could pass the range branch. With it, nulls match only through the IS NULL
                // branch.
                colNested.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.IsNotNull, true));
                
                object oInspStart = this.GetStateValue("InspStart");
                if (oInspStart != null)
                {
                    System.DateTime dtInspStart = (System.DateTime)oInspStart;
                    if( dtInspStart != NullDefault.DateTimeDefault)
                    {
                        colNested.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.GreaterThanEquals, dtInspStart));
                    }
                }
                
                object oInspEnd = this.GetStateValue("InspEnd");
                if (oInspEnd != null)
                {
                    System.DateTime dtInspEnd   = (System.DateTime)oInspEnd;
                    if( dtInspEnd != NullDefault.DateTimeDefault)
                    {
                        colNested.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.LessThanEquals, dtInspEnd));
                    }
                }
                // Both completed and incomplete inspections are shown. The rows match when the
                // completion date is null, or when it is set and inside the date bounds. The
                // ranged group from colNested goes in as the OR branch after the IS NULL test.
                DBOperativeCollection colNested2 = new DBOperativeCollection();
	            colNested2.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".CompletedDateTime", ComparisonOperator.IsNull, true));
	            colNested2.Add(new IDOpNestCollection(colNested,  Concatinator.And, Concatinator.Or));
	            actWhereClauses.Add(new IDOpNestCollection(colNested2, Concatinator.Or,  Concatinator.And )) ;
	        }

            
            // added for showing attached inspection from assets in ROWP etc.
            bool showAttachInsp = false;
            UserPreferences objUserPreferences3 = this.CurrentUser.Preferences;
            object oshowAttach = objUserPreferences3.Get(new string[3]{ "Welririx8", "Roadway", "ShowAttachInspection" });
            if( oshowAttach != null )
            {
                // This preference is read with a direct cast too, so the stored value has to be a
                // boxed bool.
                showAttachInsp = (bool)oshowAttach;
            }
            if ( showAttachInsp == true )
            {
                // add more asset inspections found under ROWP
                // add all those under Assets at the first level
                System.Collections.ArrayList assetKeys = new System.Collections.ArrayList(); // to keep track of asset's key for inspection
                // The segment's own key always heads the IN list. Its own inspections stay
                // included even when loading the attached assets fails.
                assetKeys.Add(roadwayKey);
                
                IRoadwayAssetCollection colAssets = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                if ( colAssets != null)
                {
                    colAssets.Roadway = roadwayKey;
	                // Load results are folded into res, so a failed asset load makes the whole
	                // method report failure. The IN filter with only the segment key is still
	                // added.
	                res += colAssets.Load();
	                if (res.IsSuccess)
	                {
	                    int intAssetKey = 1;
                        foreach (IRoadwayAsset assetItem in colAssets)
                        {
                            // This reads AssociatedAsset with no null check, so every asset on the
                            // roadway must have an associated asset.
                            intAssetKey = assetItem.AssociatedAsset.AssetKey;
                            // Keys of 1 or below are skipped, and Contains keeps the IN list free
                            // of duplicates. This also stops the segment key from being added a
                            // second time.
                            if (intAssetKey > 1 && !assetKeys.Contains(intAssetKey))
                            {
                                assetKeys.Add(intAssetKey);
                            }
                        }
                    }
                }
	            actWhereClauses.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".Asset", ComparisonOperator.In, assetKeys));
            }
            else
            {
                // original filter by Asset key of the ROWP for Inspection
            	actWhereClauses.Add(new IDOperativeByCommonID(aliasMain,aliasINSP+".Asset", ComparisonOperator.Equals, roadwayKey)); // original
            }            
            return res;
        } // end method SetupInspectionLoad()

        /// <summary>
        /// Get all ROWP keys in a given ROWP family
        /// Calls itself if RoadwayROWP collection is valid.
        /// </summary>
        /// <param name="mainROWP">the first ROWP under which other ROWPs may be</param>
        /// <param name="workingList">the ArrayList collecting all those pertinent ROWPs</param>
        protected void GetAllROWPandSubROWPkeys(int mainROWP, System.Collections.ArrayList workingList)
        {
            // add sub ROWP to list first
            workingList.Add(mainROWP);
            
            // NewComponent is not checked for null here, unlike in SetupInspectionLoad.
            IRoadwayROWPCollection colROWP = (IRoadwayROWPCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWPCollection");
            colROWP.ROWPParent = mainROWP;
            Result res = colROWP.Load();
            if (res.IsSuccess)
            {
            	foreach (IRoadwayROWP itemROWP in colROWP)
            	{
            	    // Recursion goes depth-first, and every key is added before its children.
            	    // There is no visited check, so a cycle in the parent links would recurse
            	    // without end. A failed load only stops the descent at that level.
            	    GetAllROWPandSubROWPkeys(itemROWP.ROWPKey, workingList);
            	}
            }
        }

 // ########################################################
 // ## refactored web customization code.                 ##
 // ########################################################

        /// <summary>
        /// Perform the default intialization for this class.  This method is invoked prio to the InitReference.
        /// </summary>
        /// <remarks>
        /// Clears the state variables defined in this class
        /// </remarks>
        protected override  void CleanUpStateSettings()
        {
            // 1 - perform default clean up via the base class
            base.CleanUpStateSettings();

            // 2 - clear our local state variables
            this.ClearStateValue("RoadwayKey");
            // Every key cleared here must match the names used by GetStateValue elsewhere, or old
            // values survive a reset. For example, InspStart and InspEnd feed the inspection date
            // filter.
            this.ClearStateValue("FromFeet");
            this.ClearStateValue("ToFeet");
            this.ClearStateValue("ViewWidth");
            this.ClearStateValue("stateString");
            this.ClearStateValue("ReferencePt");
            this.ClearStateValue("ReferencePtID");
            this.ClearStateValue("WorkOrderStart");
            this.ClearStateValue("WorkOrderEnd");
            this.ClearStateValue("InspStart");
            this.ClearStateValue("InspEnd");
            this.ClearStateValue("ViewDate");
            this.ClearStateValue("ServRequestStartDate");
            this.ClearStateValue("ServRequestEndDate");
            this.ClearStateValue("UsePermitStartDate");
            this.ClearStateValue("UsePermitEndDate");
            this.ClearStateValue("CDRBldgStartDate");
            this.ClearStateValue("CDRBldgEndDate");
            this.ClearStateValue("CDRLicStartDate");
            this.ClearStateValue("CDRLicEndDate");
            this.ClearStateValue("CDRCaseStartDate");
            this.ClearStateValue("CDRCaseEndDate");
            this.ClearStateValue("CDRPlanStartDate");
            this.ClearStateValue("CDRPlanEndDate");
            this.ClearStateValue("CDRProjStartDate");
            this.ClearStateValue("CDRProjEndDate");
             return;
        }

        /// <summary>
        /// Add a new feature to the ROWP
        /// </summary>
        /// <param name="featureType">the feature type</param>
        /// <param name="featureId">the feature detail ID for cross reference by asset page
        /// which will not open for update mode to avoid conflict.
        /// </param>
        /// <returns>Result</returns>
        public Result  AddFeature( string featureType , string featureId )
        {
            Result result = Welririx.Core.Result.Success;
            // featureType is shaped like "Prefix.Key[.rest]". The text between the first and
            // second dot is parsed as the key. For example, "AssetType.42.x" gives 42. A missing
            // or non-numeric segment makes Int32.Parse throw.
            string keyText =  featureType.Substring(featureType.IndexOf(".") + 1);
            int separatorIndex = keyText.IndexOf(".");
            if (separatorIndex > 0)
            {
                keyText = keyText.Substring(0,separatorIndex);
            }
            int key = System.Int32.Parse(keyText);
            int roadwayKey = (int)this.GetStateValue("RoadwayKey");
            // Creator applets get the feature key and the segment key. When a reference point is
            // set, they also get its position and ID as a four-item array; the distance marker
            // dialog always gets the two.
            object[] prms = { key, roadwayKey };
            Object defaultRef = this.GetStateValue("ReferencePt");
            if(defaultRef != null)
            {
                string defaultRefID = (string)this.GetStateValue("ReferencePtID");

                // ReferencePt must be stored as a boxed double, and ReferencePtID as a string, or
                // these casts throw.
                object[] prms2 = { key, roadwayKey, (double)defaultRef, defaultRefID };
                prms = prms2;
            }

            if (featureType.StartsWith("AssetType."))
            {
                result += CallChildApplet("Welririx.AssetManagement.Roadway.CreateAssetApplet", new EventDelegate(RefreshViewer), prms);

            }
            else if (featureType.StartsWith("AttributeType."))
            {
                result += CallChildApplet("Welririx.AssetManagement.Roadway.CreateAttributeApplet", new EventDelegate(RefreshViewer), prms);
            }
            else if (featureType.StartsWith("ElementType."))
            {
                result += CallChildApplet("Welririx.AssetManagement.Roadway.CreateElementApplet", new EventDelegate(RefreshViewer), prms);
            }
            else if (featureType.StartsWith("LaneType."))
            {
                result += CallChildApplet("Welririx.AssetManagement.Roadway.CreateLaneApplet", new EventDelegate(RefreshViewer), prms);
            }
            else if (featureType.StartsWith("MarkingType."))
            {
                result += CallChildApplet("Welririx.AssetManagement.Roadway.CreateMarkingApplet", new EventDelegate(RefreshViewer), prms);
            }
            else if (featureType.StartsWith("DistMarkerType."))
            {
                result += CallChildApplet("Welririx.AssetManagement.Roadway.CreateAttachedDistMarkerApplet", new EventDelegate(RefreshViewer), key, roadwayKey);
            }
            else if (featureType.StartsWith("WorkOrderType."))
            {
                string actCode = "";
                //get the Ativity defintion to find out the CODE of that book, and pass that to the Create Work.
                IActivityDefinition actDef = (IActivityDefinition) NewComponent("Welririx.WorkManagement.ActivityDefinition");
                if (actDef != null )
                {
                    actDef.ActivityDefinitionKey = key;
                    // This assignment replaces any earlier result, so the load status alone
                    // carries forward. The work order screen still opens even if the load fails,
                    // with whatever ActivityCode holds.
                    result = actDef.LoadByKey();
                    actCode = actDef.ActivityCode;
                }
                // if feature ID is UMS, it is coming from the marking, and needs to be directed to Scheduled Maintenance instead.                
                if (featureId.StartsWith("UMS."))
                {
                    // The scheduled maintenance screen takes its arguments in the order segment,
                    // code. The work order screen below takes code, segment. Each order must match
                    // its target's InitView.
                    result += VisualApplet.CallEventProc(null, "Welririx.AssetManagement.CreateScheduledMaintenanceApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), roadwayKey, actCode);                
                } 
                else
                {
                    // not a Scheduled Maintenance which has a different applet
                    result += VisualApplet.CallEventProc(null, "Welririx.WorkManagement.CreateWorkOrderApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), actCode, roadwayKey);
                }                
            }
            else if (featureType.StartsWith("ServInspType."))
            {
                // if feature ID is IS, it is coming from the street asset, and needs to be directed to the Inspection Schedule instead.
                if (featureId.StartsWith("IS."))
                {                
                   // Inspection schedules receive the segment, the type key and the "S" flag.
                   // Other service inspections go to an asset-specific creator applet named from
                   // the key.
                   result += VisualApplet.CallEventProc(null, "Welririx.AssetManagement.CreateInspectionScheduleApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), roadwayKey, key, "S");
                }
                else
                {
                    string assetAppletName = BaseClassUtil.GetAssetCreateInspectionAppletMoniker(key, "S");
                    result += CallChildApplet(assetAppletName, new EventDelegate(RefreshViewer), roadwayKey);
                } 
            }
            else if (featureType.StartsWith("ServiceRequestType."))
            {
               // get the request type text
               string serviceReqType = "";
                IServiceRequestType svcReqType = (IServiceRequestType) NewComponent("Welririx.CRM.ServiceRequestType");
                if (svcReqType != null )
                {
                    svcReqType.RequestTypeKey = key;
                    // Here, unlike the permit branches, the load result is not checked.
                    // TakeACallApplet opens even when no request type was found.
                    result = svcReqType.LoadByKey();
                    // get the request type to pass to child applet  
                    serviceReqType = svcReqType.RequestType;
                    result += VisualApplet.CallEventProc(null, "Welririx.CRM.TakeACallApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), serviceReqType, roadwayKey);
                }
            }
            else if (featureType.StartsWith("UsePermitType."))
            {
               // get the application type text
               string strUseReqType = "";
                Welririx.CDR.Use.IApplicationType useReqType = (Welririx.CDR.Use.IApplicationType) NewComponent("Welririx.CDR.Use.ApplicationType");
                if (useReqType != null )
                {
                    useReqType.ApplicationTypeKey = key;
                    result = useReqType.LoadByKey();
                    // The permit, license, case, planning and project branches all open their
                    // screen only when the type row loaded and exists. Otherwise the load result
                    // is returned and nothing opens.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // get the request type to pass to child applet  
                        strUseReqType = useReqType.ApplicationType;
                        result += VisualApplet.CallEventProc(null, "Welririx.CDR.Use.UseApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), strUseReqType, roadwayKey);
                    }
                }
            }
            else if (featureType.StartsWith("CDRBuildingType."))
            {
               // get the application type text
               string strBldgReqType = "";
                Welririx.CDR.Building.IApplicationType bldgReqType = NewComponent<Welririx.CDR.Building.IApplicationType>();
                if (bldgReqType != null )
                {
                    bldgReqType.ApplicationTypeKey = key;
                    result = bldgReqType.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // get the request type to pass to child applet  
                        strBldgReqType = bldgReqType.ApplicationType;
                        result += VisualApplet.CallEventProc(null, "Welririx.CDR.Building.BuildingApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), strBldgReqType, roadwayKey);
                    }
                }
            }
            else if (featureType.StartsWith("CDRLicenseType."))
            {
               // get the application type text
               string strLicReqType = "";
                Welririx.CDR.BusinessLicense.ILicenseType licReqType = NewComponent<Welririx.CDR.BusinessLicense.ILicenseType>();
                if (licReqType != null )
                {
                    licReqType.LicenseTypeKey = key;
                    result = licReqType.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // get the request type to pass to child applet  
                        strLicReqType = licReqType.LicenseType;
                        result += VisualApplet.CallEventProc(null, "Welririx.CDR.BusinessLicense.BusinessLicenseApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), strLicReqType, roadwayKey);
                    }
                }
            }
            else if (featureType.StartsWith("CDRCaseType."))
            {
               // get the application type text
               string strCaseReqType = "";
                Welririx.CDR.CodeEnforcement.ICaseType caseReqType = NewComponent<Welririx.CDR.CodeEnforcement.ICaseType>();
                if (caseReqType != null )
                {
                    caseReqType.CaseTypeKey = key;
                    result = caseReqType.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // get the request type to pass to child applet  
                        strCaseReqType = caseReqType.CaseType;
                        result += VisualApplet.CallEventProc(null, "Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), strCaseReqType, roadwayKey);
                    }
                }
            }
            else if (featureType.StartsWith("CDRPlanningType."))
            {
               // get the application type text
               string strPlanReqType = "";
                Welririx.CDR.Planning.IApplicationType planReqType = NewComponent<Welririx.CDR.Planning.IApplicationType>();
                if (planReqType != null )
                {
                    planReqType.ApplicationTypeKey = key;
                    result = planReqType.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // get the request type to pass to child applet  
                        strPlanReqType = planReqType.ApplicationType;
                        result += VisualApplet.CallEventProc(null, "Welririx.CDR.Planning.PlanningApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), strPlanReqType, roadwayKey);
                    }
                }
            }
            else if (featureType.StartsWith("CDRProjectType."))
            {
               // get the application type text
               string strProjReqType = "";
                Welririx.CDR.Project.IApplicationType projReqType = NewComponent<Welririx.CDR.Project.IApplicationType>();
                if (projReqType != null )
                {
                    projReqType.ApplicationTypeKey = key;
                    result = projReqType.LoadByKey();
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        // get the request type to pass to child applet  
                        strProjReqType = projReqType.ApplicationType;
                        result += VisualApplet.CallEventProc(null, "Welririx.CDR.Project.ProjectApplet", "InitView", null, null, Page, new EventDelegate(RefreshViewer), strProjReqType, roadwayKey);
                    }
                }
            }

            // An unknown prefix matches no branch, and Success is returned with nothing opened.
            return result;
        }
    }
}
