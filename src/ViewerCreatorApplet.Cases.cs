/*
 * Places code enforcement cases and planning applications on a roadway viewer as features and
 * rows. The case and plan data methods run the same steps. They stop unless their group feature
 * exists, then work out which types to show: either a stored preference list, or the distinct
 * types of records on the roadway and, optionally, its attached assets. Next they load matching
 * records with filters built by a setup method and add one feature per record at a linear
 * position. AddViewerCDRPlanRows registers the planning rows and menu commands under the same
 * "CDRPlanningType.<key>" strings that AddViewerCDRPlanData later uses for features. All of them
 * read the "RoadwayKey" state value and user preferences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Resources;
using Welririx.Core.Auth;
using Welririx.Core.Data;
using Welririx.Core.Business.BatchReport;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.CDR;
using Welririx.CDR.CodeEnforcement;
using Welririx.CDR.Planning;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;

namespace Welririx.AssetManagement.Roadway
{
	public partial class ViewerCreatorApplet : Welririx.AssetManagement.LinearAssetViewerApplet
	{

		/// <summary>
		/// Returns Result.Success and adds nothing when the "CDRCASE" group feature is absent;
		/// otherwise results from each load are combined with += so a later failure check sees
		/// every earlier step.
		/// </summary>
		private Result AddViewerCDRCaseData(RoadwayViewer RWviewer) 
		{
			Result oResult = Result.Success;
            bool appExists = false;
            int appKey = 0;
            // Both flags are filled through ref; appKey is not read afterwards in this method.
            DoesGroupFeatureExist("CDRCASE", ref appExists, ref appKey);

            if (appExists)
            {
                //Get AssetKey
                int assetKey = (int)GetStateValue("RoadwayKey");

                bool showNotResolved = this.GetPreferenceBool("CDRCaseShowNotResolved");
                bool showResolved = this.GetPreferenceBool("CDRCaseShowResolved");
                bool showAttachedAssets = this.GetPreferenceBool("CDRCaseShowAttachedAssets");
                bool showCaseTypes = this.GetPreferenceBool("CDRCaseShowLimitedByType");
                // Starts empty; the limited-by-type branch replaces it with the preference array
                // instead of adding to it.
                ArrayList oCaseTypesToDisplay = new ArrayList(0);

                if (showCaseTypes == true)
                {
                    // The preference list is used as stored, without checking whether any case of
                    // those types exists on the roadway.
                    oCaseTypesToDisplay = this.GetPreferenceArray("CDRCasePermitTypesToView");
                }
                else
                {
                    // Without a type limit, the types come from the cases actually recorded
                    // against the roadway or its attached assets.
                    ArrayList oAssetList = new ArrayList();
                    // make the oWherePlan DBOperativeCollection for grabbing types
                    DBOperativeCollection oWhere1 = new DBOperativeCollection();
                    oWhere1.Add(new IDOperativeByCommonID(
                        "CDR.CodeEnforcement", // product name
                        "Case.Asset", // field name
                        ComparisonOperator.In, // operator 
                        oAssetList
                ));
                    // The roadway key is added after the operative is built with this list, and
                    // attached asset keys are appended after it.
                    oAssetList.Add(assetKey);

                    // With "Show Attached Assets" on, records on attached assets are included, not only those on the roadway.
                    if (this.GetPreferenceBool("CDRCaseShowAttachedAssets") == true)
                    {
                        //Add all the attached assets to the asset list
                        oResult = GetAttachedRoadwayAssets(assetKey, oAssetList);
                    }

                    ICaseCollection oCollection = this.NewComponent<ICaseCollection>();
                    // The type list is built only if the combined result, including the
                    // attached-asset lookup, is still a success.
                    oResult += oCollection.Load(oWhere1);

                    if (oResult.IsSuccess == true)
                    {
                        foreach (ICase oCase in oCollection)
                        {
                            int iCaseTypeKey = oCase.CaseType.CaseTypeKey;
                            // ArrayList.Contains compares boxed ints by value, so duplicates are
                            // skipped: cases of types 5, 5 and 7 give the list [5, 7].
                            if ((oCaseTypesToDisplay.Contains(iCaseTypeKey) == false))
                            {
                                oCaseTypesToDisplay.Add(iCaseTypeKey);
                            }
                        }
                    }
                }

                


                // An empty type list, from no matching cases or an empty preference, adds no
                // features and returns the result so far.
                if (oCaseTypesToDisplay.Count > 0)
				{
					// With both resolution preferences off, no cases are loaded at all.
					if ((showNotResolved || showResolved))
					{
                        ICaseCollection oCollection = this.NewComponent<ICaseCollection>();
						DBOperativeCollection oSelect = new DBOperativeCollection();
                        DBOperativeCollection oWhereDisplay = new DBOperativeCollection();
                        // The case type filter comes first in oWhereDisplay.
                        oWhereDisplay.Add(new IDOperativeByCommonID(
                            "CDR.CodeEnforcement", // product name
                            "Case.CaseType", // field name
                            ComparisonOperator.In, // operator 
                            oCaseTypesToDisplay
                    ));
						// The resolution, expiry and asset filters are appended to oWhereDisplay,
						// after the case type filter. oSelect is passed but is not used by the
						// setup method.
						oResult += SetupCasePermitLoad(ref oSelect, ref oWhereDisplay);																	  
						
						// Only the where collection is passed, so the load uses no select or
						// ordering from this method.
						oResult += oCollection.Load(oWhereDisplay);
						// This check also covers the type lookup and the setup call, since all
						// were accumulated into oResult.
						if (oResult.IsSuccess)
						{

                            // Load attached asset collection.
                            IRoadwayAssetCollection oAttachedAssets = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (oAttachedAssets != null)
                            {
                                // Restricting the collection to this roadway means each entry
                                // gives an associated asset plus its FeetFromEntity/FeetToEntity
                                // extent along the roadway.
                                oAttachedAssets.Roadway = assetKey;
                                oResult += oAttachedAssets.Load();
                            }
							
							// An empty roadway component, used only as an argument to
							// LoadLocalString below.
							IRoadway oA = this.NewComponent<IRoadway>();
							
							String sFormat = "";
							foreach (ICase oCase in oCollection)
							{
								// The label is rebuilt for every case from the formatted ID of
								// that case's own asset.
								sFormat = ServerApplication.Strings.LoadLocalString("ViewerDisplay_CDRCase", oA, oCase.Asset.GetFormattedAssetID());
								
								// First try to get an exmatch on roadway asset.
								if (oCase.Asset.AssetKey == assetKey)
								{
									// Feature type is "CDRCaseType." plus the type key (type 12
									// gives "CDRCaseType.12"), the feature ID is the case key, and
									// the case's own linear from/to feet set its position.
									RWviewer.AddFeature("CDRCaseType." + oCase.CaseType.CaseTypeKey, oCase.CaseKey.ToString(), oCase.LinearFromFeet, oCase.LinearToFeet, sFormat);
								}
								else
								{
									// Otherwise, check if it's one of the attached assets.
                                    foreach (IRoadwayAsset oAttachedAsset in oAttachedAssets)
                                    {
                                        // A case on an attached asset is drawn over that attached
                                        // asset's extent on the roadway, not its own linear range.
                                        if (oAttachedAsset.AssociatedAsset.AssetKey == oCase.Asset.AssetKey)
                                        {
                                            RWviewer.AddFeature("CDRCaseType." + oCase.CaseType.CaseTypeKey, oCase.CaseKey.ToString(), oAttachedAsset.FeetFromEntity,
                                                oAttachedAsset.FeetToEntity, sFormat);
                                            // Only the first matching attached asset is used; a
                                            // case whose asset matches none adds no feature.
                                            break;
                                        }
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
        /// Appends to oWhere, in order: a resolution-date group chosen by the two resolution
        /// preferences, an expiry group against "ViewDate", and an asset key filter. It returns
        /// Result.Success on every path shown, and oSelect is not touched.
        /// </summary>
        private Result SetupCasePermitLoad(ref DBOperativeCollection oSelect, ref DBOperativeCollection oWhere)
		{
			Result oResult = Result.Success;
            int iRoadwayKey = (int)this.GetStateValue("RoadwayKey");

            string sProductName = "CDR.CodeEnforcement";
            string sResolvedDateMem = "Case.ResolvedDateTime";
            string sExpireDateMem = "Case.ExpireDateTime";
            bool bShowNotResolved = this.GetPreferenceBool("CDRCaseShowNotResolved");
            bool bShowResolved = this.GetPreferenceBool("CDRCaseShowResolved");

			// Only-unresolved case: a nested group requiring ResolvedDateTime to be null.
			if (bShowNotResolved && !bShowResolved)
			{
				DBOperativeCollection oShowNotResolved = new DBOperativeCollection();
                oShowNotResolved.Add(new IDOperativeByCommonID(
                    sProductName, // product name
                    sResolvedDateMem, // field name
                    ComparisonOperator.IsNull, // operator
                    true));
                oWhere.Add(new IDOpNestCollection(oShowNotResolved)); // default is and
			}

			// Only-resolved case: ResolvedDateTime must be set, optionally narrowed by the start
			// and end dates held in state.
			if (!bShowNotResolved && bShowResolved)
			{
                DBOperativeCollection oShowResolved = new DBOperativeCollection();
                oShowResolved.Add(new IDOperativeByCommonID(
                    sProductName, // product name
                    sResolvedDateMem, // field name
                    ComparisonOperator.IsNotNull, // operator
                    true));
				
				// A missing state value or NullDefault.DateTimeDefault means no lower bound is
				// applied.
				object oStartDate = GetStateValue("CDRCaseStartDate");
				if (oStartDate != null)
				{
					DateTime dStartDate = (DateTime) oStartDate;
					if (dStartDate != NullDefault.DateTimeDefault)
					{
                        // Strict greater-than, so a case resolved exactly at the start instant is
                        // excluded.
                        oShowResolved.Add(new IDOperativeByCommonID(
                            sProductName, // product name
                            sResolvedDateMem, // field name
                            ComparisonOperator.Greater, // operator
                            dStartDate));
					}
				}

                object oEndDate = GetStateValue("CDRCaseEndDate");
				if (oEndDate != null)
				{
					DateTime dEndDate = (DateTime) oEndDate;
					if (dEndDate != NullDefault.DateTimeDefault)
					{
                        // Less-or-equal, so a case resolved exactly at the end instant is
                        // included.
                        oShowResolved.Add(new IDOperativeByCommonID(
                            sProductName, // product name
                            sResolvedDateMem, // field name
                            ComparisonOperator.LessEqual, // operator
                            dEndDate));
					}
				}
                oWhere.Add(new IDOpNestCollection(oShowResolved)); // default is and
			}

			// When both preferences are on, an unresolved test and a resolved-with-window group
			// are nested together into one group and added to oWhere.
			if (bShowNotResolved && bShowResolved)
			{
                DBOperativeCollection oShowResolved = new DBOperativeCollection();
                oShowResolved.Add(new IDOperativeByCommonID(
                    sProductName, // product name
                    sResolvedDateMem, // field name
                    ComparisonOperator.IsNotNull, // operator
                    true));

				// Same optional date window as the resolved-only branch, built into a fresh
				// collection.
				object oStartDate = GetStateValue("CDRCaseStartDate");
				if (oStartDate != null)
				{
					DateTime dStartDate = (DateTime) oStartDate;
					if (dStartDate != NullDefault.DateTimeDefault)
					{
                        oShowResolved.Add(new IDOperativeByCommonID(
                            sProductName, // product name
                            sResolvedDateMem, // field name
                            ComparisonOperator.Greater, // operator
                            oStartDate));
					}
				}

                object oEndDate = GetStateValue("CDRCaseEndDate");
				if (oEndDate != null)
				{
					DateTime dEndDate = (DateTime) oEndDate;
					if (dEndDate != NullDefault.DateTimeDefault)
					{
                        oShowResolved.Add(new IDOperativeByCommonID(
                            sProductName, // product name
                            sResolvedDateMem, // field name
                            ComparisonOperator.LessEqual, // operator
                            dEndDate));
					}
				}

                DBOperativeCollection oBothResolvedOrNot = new DBOperativeCollection();
                oBothResolvedOrNot.Add(new IDOperativeByCommonID(
                    sProductName, // product name
                    sResolvedDateMem, // field name
                    ComparisonOperator.IsNull, // operator
                    true));
                // The resolved group is nested after the null test with Concatinator.None and
                // Concatinator.And, rather than being added as a flat operative.
                oBothResolvedOrNot.Add(new IDOpNestCollection(oShowResolved, Concatinator.None, Concatinator.And));

                // The combined group is added to oWhere with Concatinator.And before it and
                // Concatinator.None after.
                oWhere.Add(new IDOpNestCollection(oBothResolvedOrNot, Concatinator.And, Concatinator.None));
			}

			DBOperativeCollection oShowValid = new DBOperativeCollection();
			// "ViewDate" is unboxed directly, so it must be present in state or this throws.
			DateTime dViewDate = (DateTime) GetStateValue("ViewDate");

            // The expiry group holds two tests on ExpireDateTime: later than the view date, and
            // null.
            oShowValid.Add(new IDOperativeByCommonID(
                sProductName, // product name
                sExpireDateMem, // field name
                ComparisonOperator.Greater, // operator
                dViewDate));
            oShowValid.Add(new IDOperativeByCommonID(
                sProductName, // product name
                sExpireDateMem, // field name
                ComparisonOperator.IsNull, // operator
                true));
            oWhere.Add(new IDOpNestCollection(oShowValid, Concatinator.And, Concatinator.None));
            
			// The asset filter uses IDOperative on the "CASEINFO.COMPKEY" column instead of a
			// common-ID field; the roadway key always comes first in the list.
			if (this.GetPreferenceBool("CDRCaseShowAttachedAssets") == true)
			{
                //Get the list of attahced assets and roadway asset for the case entity
                ArrayList assetList = new ArrayList();
                assetList.Add(iRoadwayKey);
				// Attached asset keys are appended to assetList, so with two attached assets the
				// In filter holds three keys.
				GetAttachedRoadwayAssets(iRoadwayKey, assetList);
                oWhere.Add(new IDOperative(sProductName, "CASEINFO.COMPKEY", ComparisonOperator.In, assetList));				
			}
			else
			{
                // Without attached assets, only cases on the roadway itself match.
                oWhere.Add(new IDOperative(sProductName, "CASEINFO.COMPKEY", ComparisonOperator.Equal, iRoadwayKey));
			}
			return oResult;
		}

		/// <summary>
		/// Resolves the asset key from the feature ID and opens the code enforcement creation
		/// applet with arguments { true, key }, registering RefreshViewer as the callback; returns
		/// the result of that call.
		/// </summary>
		public Result CreateCaseApplicationForAsset(string featureType, string featureId)
		{
			Result oResult = Result.Success;

			int iRoadwayKey = this.GetAssetKey(featureId);
            oResult = this.CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", new EventDelegate(this.RefreshViewer), new Object[] { true, iRoadwayKey });
			return oResult;
		}

        /// <summary>
        /// Checks the current user's access against a seven-element menu path, with the given
        /// application type as the fourth element.
        /// </summary>
        private bool HasAccessToAddCDRCase(string AppType)
        {
                var menuCaseXref = new List<string> { "CDR", "Code Enforcement", "Case Types", AppType, "Case", "Start Case", "Start Case" };
                return CurrentUser.HasAccess(menuCaseXref);
        }

        /// <summary>
        /// Registers one viewer row per planning application type, sorted by type name, with an
        /// edit command for each and an add command when allowed. The type selection matches
        /// AddViewerCDRPlanData, so rows and features line up on the same keys.
        /// </summary>
        private Result AddViewerCDRPlanRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
        {
            Result oResult = Result.Success;
            bool appExists = false;
            int appKey = 0;
            DoesGroupFeatureExist("CDRPLAN", ref appExists, ref appKey);
            // Nothing is registered unless the "CDRPLAN" group feature exists; appKey from this
            // call ties each row to that feature.
            if (appExists)
            {
                int assetKey = (int)GetStateValue("RoadwayKey");
                bool showLimitedByType = this.GetPreferenceBool("CDRPlanShowLimitedByType");
                ArrayList oAppTypesToDisplay = new ArrayList(0);

                if (showLimitedByType == true)
                {
                    // With a type limit, rows appear for the preferred types even if no
                    // application of that type exists on the roadway.
                    oAppTypesToDisplay = this.GetPreferenceArray("CDRPlanPermitTypesToView");
                }
                else
                {
                    // Otherwise types are taken from applications on the roadway and, if the
                    // preference is on, its attached assets.
                    ArrayList oAssetList = new ArrayList();
                    // make the oWherePlan DBOperativeCollection for grabbing types
                    DBOperativeCollection oWhere1 = new DBOperativeCollection();
                    oWhere1.Add(new IDOperativeByCommonID(
                        "CDR.Planning", // product name
                        "PlanningApplication.Asset", // field name
                        ComparisonOperator.In, // operator 
                        oAssetList
                    ));
                    oAssetList.Add(assetKey);

                    // With "Show Attached Assets" on, records on attached assets are included, not only those on the roadway.
                    if (this.GetPreferenceBool("CDRPlanShowAttachedAssets") == true)
                    {                        
                        //Add all the attached assets to the asset list
                        oResult = GetAttachedRoadwayAssets(assetKey, oAssetList);
                    }
                                       
                    IPlanningApplicationCollection oCollection = this.NewComponent<IPlanningApplicationCollection>();
                    oResult += oCollection.Load(oWhere1);

                    if (oResult.IsSuccess == true)
                    {
                        foreach (IPlanningApplication oPlanningApplication in oCollection)
                        {
                            int iTypeKey = oPlanningApplication.ApplicationType.ApplicationTypeKey;
                            // Duplicate type keys are skipped, so each type yields a single row.
                            if (oAppTypesToDisplay.Contains(iTypeKey) == false)
                            {
                                oAppTypesToDisplay.Add(iTypeKey);
                            }
                        }
                    }
                }

                // No types means no rows or commands are added.
                if (oAppTypesToDisplay.Count > 0)
                {
                    IApplicationTypeCollection oCollection2 = this.NewComponent<IApplicationTypeCollection>();
                    DBOperativeCollection oWhere2 = new DBOperativeCollection();
                    oWhere2.Add(new IDOperativeByCommonID(
                        "CDR.Planning", // product name
                        "ApplicationType.ApplicationTypeKey", // field name
                        ComparisonOperator.In, // operator 
                        oAppTypesToDisplay
                    ));
                    DBOperativeCollection oOrderBy = new DBOperativeCollection();
                    oOrderBy.Add(new IDOperativeByCommonID(
                        "CDR.Planning", // product name
                        "ApplicationType.ApplicationType", // field name
                        OrderByDirection.Ascending
                    ));
                    // Null is passed for the select collection; ordering by ApplicationType name
                    // ascending sets the row order in the viewer.
                    oResult += oCollection2.Load(null, oWhere2, oOrderBy);

                    if (oResult.IsSuccess == true)
                    {
                        IRoadway oAsset = this.NewComponent<IRoadway>();
                        String sAddFeature = ServerApplication.Strings.LoadLocalString("AddFeature", oAsset);
                        String sEditFeature = ServerApplication.Strings.LoadLocalString("EditFeature", oAsset);

                        // Computed once for the planning family rather than per type.
                        bool bShowAsset = this.CDRTemplateShowAsset(CDRProductFamily.Planning);
                        foreach (IApplicationType oApplicationType in oCollection2)
                        {
                            // add features to toolbar
                            if (bShowAsset == true && HasAccessToAddCDRPlan(oApplicationType.ApplicationType) == true)
                                RWviewer.AddMenuCommand("CDRPlanningType." + oApplicationType.ApplicationTypeKey.ToString(), false, sAddFeature, "AddFeature", 1601, 0);
                            // The edit command is registered for every type regardless of access.
                            RWviewer.AddMenuCommand("CDRPlanningType." + oApplicationType.ApplicationTypeKey.ToString(), true, sEditFeature, "EditFeature", 0, 0);
                            // The key "CDRPlanningType.<key>" must match the feature type used in
                            // AddViewerCDRPlanData, e.g. type 4 gives "CDRPlanningType.4" in both
                            // places.
                            RWviewer.AddAssetType("CDRPlanningType." + oApplicationType.ApplicationTypeKey.ToString(), oApplicationType.ApplicationType,
                                FeatureRowType.Normal, appKey);
                        }
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Places planning applications on the viewer, following the same steps as the case method
        /// but filtered by finalized flags and positioned on the roadway or an attached asset.
        /// </summary>
        private Result AddViewerCDRPlanData(RoadwayViewer RWviewer)
        {
            Result oResult = Result.Success;
            bool appExists = false;
            int appKey = 0;
            DoesGroupFeatureExist("CDRPLAN", ref appExists, ref appKey);
            if (appExists)
            {
                //Get the selected Roadway's AssetKey
                int assetKey = (int)GetStateValue("RoadwayKey");

                // showAttachedAssets is read here, but the branch below reads the preference again
                // directly.
                bool showNotFinalized = this.GetPreferenceBool("CDRPlanShowNotFinalized");
                bool showFinalized = this.GetPreferenceBool("CDRPlanShowFinalized");
                bool showAttachedAssets = this.GetPreferenceBool("CDRPlanShowAttachedAssets");
                bool showLimitedByType = this.GetPreferenceBool("CDRPlanShowLimitedByType");
                ArrayList oAppTypesToDisplay = new ArrayList(0);

                if (showLimitedByType == true)
                {
                    // The preference list replaces the empty list outright.
                    oAppTypesToDisplay = this.GetPreferenceArray("CDRPlanPermitTypesToView");
                }
                else
                {
                    ArrayList oAssetList = new ArrayList();
                    // make the oWherePlan DBOperativeCollection for grabbing types
                    DBOperativeCollection oWhere1 = new DBOperativeCollection();
                    oWhere1.Add(new IDOperativeByCommonID(
                        "CDR.Planning", // product name
                        "PlanningApplication.Asset", // field name
                        ComparisonOperator.In, // operator 
                        oAssetList
                    ));
                    oAssetList.Add(assetKey);

                    // With "Show Attached Assets" on, records on attached assets are included, not only those on the roadway.
                    if (this.GetPreferenceBool("CDRPlanShowAttachedAssets") == true)
                    {
                        //Add all the attached assets to the asset list
                        oResult = GetAttachedRoadwayAssets(assetKey, oAssetList);
                    }
                    
                    IPlanningApplicationCollection oCollection = this.NewComponent<IPlanningApplicationCollection>();
                    oResult += oCollection.Load(oWhere1);
                    if (oResult.IsSuccess == true)
                    {
                        foreach (IPlanningApplication oPlanningApplication in oCollection)
                        {
                            int iTypeKey = oPlanningApplication.ApplicationType.ApplicationTypeKey;
                            if (oAppTypesToDisplay.Contains(iTypeKey) == false)
                            {
                                oAppTypesToDisplay.Add(iTypeKey);
                            }
                        }
                    }
                }

                if (oAppTypesToDisplay.Count > 0)
                {
                    // With both finalized preferences off, no applications are loaded.
                    if ((showNotFinalized || showFinalized))
                    {
                        IPlanningApplicationCollection oCollection = this.NewComponent<IPlanningApplicationCollection>();
                        DBOperativeCollection oSelect = new DBOperativeCollection();
                        DBOperativeCollection oWhereDisplay = new DBOperativeCollection();
                        oWhereDisplay.Add(new IDOperativeByCommonID(
                            "CDR.Planning", // product name
                            "PlanningApplication.ApplicationType", // field name
                            ComparisonOperator.In, // operator 
                            oAppTypesToDisplay
                        ));
                        // Extra filters are appended to oWhereDisplay after the type filter.
                        oResult += SetupPlanPermitLoad(ref oSelect, ref oWhereDisplay);
                        // The load runs with the type filter plus whatever SetupPlanPermitLoad
                        // appended.
                        oResult += oCollection.Load(oWhereDisplay);
                        if (oResult.IsSuccess)
                        {
                            // Load attached asset collection.
                            IRoadwayAssetCollection oAttachedAssets = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
                            if (oAttachedAssets != null)
                            {
                                // Scoping to this roadway gives the attached assets' extents used
                                // for positioning below.
                                oAttachedAssets.Roadway = assetKey;
                                oResult += oAttachedAssets.Load();
                            }

                            IRoadway oA = this.NewComponent<IRoadway>();

                            String sFormat = "";
                            foreach (IPlanningApplication oPlanningApplication in oCollection)
                            {
                                // The label shows the formatted ID of the application's own asset,
                                // which may be an attached asset rather than the roadway.
                                sFormat = ServerApplication.Strings.LoadLocalString("ViewerDisplay_CDRPlanning", oA, oPlanningApplication.Asset.GetFormattedAssetID());

                                // First try to get an exact match for this roadway asset
                                if (oPlanningApplication.Asset.AssetKey == assetKey)
                                {
                                    // Feature ID is the planning application key; the
                                    // application's own linear from/to feet are used.
                                    RWviewer.AddFeature("CDRPlanningType." + oPlanningApplication.ApplicationType.ApplicationTypeKey, oPlanningApplication.PlanningApplicationKey.ToString(), oPlanningApplication.LinearFromFeet, oPlanningApplication.LinearToFeet, sFormat);
                                }
                                else
                                {
                                    // Otherwise, check if it's one of the attached assets.
                                    foreach (IRoadwayAsset oAsset in oAttachedAssets)
                                    {
                                        // Matching is by AssociatedAsset key, and the attached
                                        // asset's FeetFromEntity/FeetToEntity replace the
                                        // application's own range.
                                        if (oAsset.AssociatedAsset.AssetKey == oPlanningApplication.Asset.AssetKey)
                                        {
                                            RWviewer.AddFeature("CDRPlanningType." + oPlanningApplication.ApplicationType.ApplicationTypeKey, oPlanningApplication.PlanningApplicationKey.ToString(), oAsset.FeetFromEntity, oAsset.FeetToEntity, sFormat);
                                            // The first matching attached asset wins; applications
                                            // on unmatched assets are not shown.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Returns the accumulated result, which is Success when the group feature is absent or
            // no types were found.
            return oResult;
        }
    }
}
