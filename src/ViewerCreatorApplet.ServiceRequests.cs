/*
 * Builds the service-request and roadway-information rows of a linear roadway viewer for the
 * roadway whose key is held in the "RoadwayKey" state value. AddViewerServiceRequestRows registers
 * one asset type and add/edit menu commands per service request type. AddViewerServiceRequestData
 * then places individual requests as features under the same "ServiceRequestType.<key>" strings,
 * so the two must build those keys alike. Both pick the request types either from a
 * comma-separated user preference or from requests already recorded against the roadway and,
 * optionally, its attached assets. SetupServiceRequestLoad appends resolved-date and asset filters
 * to the request query, and AddViewerRoadwayInformationRows adds description, type and
 * tool-history rows spanning the whole roadway.
 */
namespace Welririx.AssetManagement.Roadway
{
	using System;
	using System.Collections;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.AssetManagement;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Controls.LinearAsset;
	using Welririx.CRM;
	using Welririx.Core.Prefs;
	

	public partial class ViewerCreatorApplet : Welririx.AssetManagement.LinearAssetViewerApplet
	{		
		#region Service Request Events

		/// <summary>
		/// Registers the service request rows of the viewer. Nothing is added unless
		/// DoesGroupFeatureExist reports an "SR" group feature, and the view order it returns by
		/// ref is used for every row added. grpFeats, rwType and iViewGroup are not read here.
		/// </summary>
		private Welririx.Core.Result AddViewerServiceRequestRows(Welririx.UI.Web.Controls.RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
		{
			// The loads below are combined into this value with +=, and the IsSuccess checks that
			// follow read the combined value.
			Welririx.Core.Result oResult = Welririx.Core.Result.Success;

			bool boolSRGroupFound = false;
			int intSRGroupViewOrder = 0;

			//determine whether or not service request viewer is on for this roadway type
			//This is done by ensuring the the viewType created was set up
			DoesGroupFeatureExist("SR", ref boolSRGroupFound, ref intSRGroupViewOrder);

			if (boolSRGroupFound)
			{
				// The state value must hold a boxed int, because the unboxing cast throws if it is
				// null or of another type.
				int iRoadway = (int)this.GetStateValue("RoadwayKey");

				//get preference
				bool boolLimitByServiceRequestType = false;
				// A missing preference leaves the flag false, so by default the types come from
				// existing requests rather than from the stored list.
				object objObjLimitByServiceRequestType = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowLimitedByServiceRequestType");
				if (objObjLimitByServiceRequestType != null)
				{
					boolLimitByServiceRequestType = System.Convert.ToBoolean(objObjLimitByServiceRequestType);
				}//end if valid object type

				ArrayList alPreferredRequestTypes = new ArrayList();
				// With the limit preference on, types come only from the stored list and existing
				// requests are not consulted.
				if (boolLimitByServiceRequestType)
				{
					// get service request type(s) (or group key) that we should be concerned with
					// if we have more than one requestTypeKey, then build a collection of requestTypeKeys by iterating through the string in the retrieved preference
					object objObjServiceRequestTypesToView = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ServiceRequestTypesToView");
					if (objObjServiceRequestTypesToView != null)
					{
						string strServiceRequestTypes = (string)objObjServiceRequestTypesToView;
						// For example, "3,,7" splits into "3", "" and "7". The empty piece is
						// skipped and the list becomes 3 and 7. int.Parse throws on a non-numeric
						// piece, and duplicates are kept as given.
						foreach (string strRequestType in strServiceRequestTypes.Split(new char[]{','}))
						{
							if (strRequestType.Length > 0)
							{
								int iRequestType = int.Parse(strRequestType);
								alPreferredRequestTypes.Add(iRequestType);
							}
						}
					}//end if the preferred request types object is valid
				}
				else
				{	//get all the service request types that have been created for this asset
					//and any attached assets
					ArrayList alRoadways = new ArrayList();
					// Filters on ServiceRequest.Asset IN alRoadways. The list is filled after it
					// is passed to the filter, starting with the roadway itself.
					DBOperativeCollection dbWhereRoadways = new DBOperativeCollection();
					dbWhereRoadways.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.Asset", ComparisonOperator.OP_IN, alRoadways));
					alRoadways.Add(iRoadway);
					// CheckAttachedAssetServiceRequests decides whether requests on attached
					// assets also count toward the type list.
					bool boolShowAttachedAssets = CheckAttachedAssetServiceRequests();
					if(boolShowAttachedAssets)
					{
						IRoadwayAssetCollection iRoadwayAssetCol = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
						if(iRoadwayAssetCol != null)
						{
							iRoadwayAssetCol.Roadway = iRoadway;
							oResult += iRoadwayAssetCol.Load();
							if(oResult.IsSuccess)
							{
								// Each attached asset's key is added once, so the IN list holds no
								// repeats.
								foreach(IRoadwayAsset cRoadwayAsset in iRoadwayAssetCol)
								{
									if(!alRoadways.Contains(cRoadwayAsset.AssociatedAsset.AssetKey))
									{
										alRoadways.Add(cRoadwayAsset.AssociatedAsset.AssetKey);
									}
								}//end foreach
							}
						}
					}


					// Loads every request on the collected assets and keeps each distinct type
					// key. For example, requests of types 5, 5 and 9 give 5 and 9.
					IServiceRequestCollection iSRCol = (IServiceRequestCollection)this.NewComponent("Welririx.CRM.ServiceRequestCollection");
					oResult += iSRCol.Load(dbWhereRoadways);
					if (oResult.IsSuccess)
					{
						foreach (IServiceRequest iSR in iSRCol)
						{
							int requestTypeKey = iSR.RequestType.RequestTypeKey;
							if (!alPreferredRequestTypes.Contains(requestTypeKey))
							{
								alPreferredRequestTypes.Add(requestTypeKey);
							}
						}
					}
				}//end else preference is not valid

				// An empty list, from no preference entries or no requests found, adds no rows at
				// all.
				if (alPreferredRequestTypes.Count > 0)
				{
					//Collection to hold service request types to display
					IServiceRequestTypeCollection irsCol = (IServiceRequestTypeCollection)this.NewComponent("Welririx.CRM.ServiceRequestTypeCollection");

					DBOperativeCollection dboWhereSR = new DBOperativeCollection();
					DBOperativeCollection dboOrdbySR = new DBOperativeCollection();

					// The types are loaded in ascending order of their RequestType name, which
					// sets the order in which rows and menu commands are added.
					dboWhereSR.Add(new IDOperativeByCommonID("CRM", "ServiceRequestType.RequestTypeKey", ComparisonOperator.OP_IN, alPreferredRequestTypes));
					dboOrdbySR.Add(new IDOperativeByCommonID("CRM", "ServiceRequestType.RequestType", OrderByDirection.ASC));

					oResult += irsCol.Load(null, dboWhereSR, dboOrdbySR);

					if (oResult.IsSuccess)
					{
						string strMenuNameAdd = "AddFeature";
						string strMenuNameEdit = "EditFeature";
						// The captions start as resource names and are passed by ref to
						// LoadLocalString to receive their localized text.
						this.LoadLocalString(ref strMenuNameAdd, strMenuNameAdd);
						this.LoadLocalString(ref strMenuNameEdit, strMenuNameEdit);

						foreach (IServiceRequestType iSRType in irsCol)
						{
							//Create the Virtual Assets that determine the context menu for each SR Type

							RWviewer.AddMenuCommand("ServiceRequestType." + iSRType.RequestTypeKey.ToString(), false, strMenuNameAdd, "AddFeature", 1143, 0);
							RWviewer.AddMenuCommand("ServiceRequestType." + iSRType.RequestTypeKey.ToString(), true, strMenuNameEdit, "EditFeature", 1189, 0);
						
							// "ServiceRequestType.<RequestTypeKey>" is the same string that
							// AddViewerServiceRequestData passes to AddFeature to place requests
							// of this type.
							RWviewer.AddAssetType("ServiceRequestType." + iSRType.RequestTypeKey.ToString(), iSRType.RequestType, FeatureRowType.SR_FEATURE_0, intSRGroupViewOrder);
						}//foreach
					}//if load OK
				}//if preference has items
			}

			return oResult;

		}//AddViewerServiceRequestRows

		/// <summary>
		/// Places individual service requests on the viewer as features. Like the rows method, it
		/// does nothing without an "SR" group feature.
		/// </summary>
		private Welririx.Core.Result AddViewerServiceRequestData(Welririx.UI.Web.Controls.RoadwayViewer RWviewer)
		{
			Welririx.Core.Result oResult = Welririx.Core.Result.Success;

			bool boolSRGroupFound = false;
			int intSRGroupViewOrder = 0;

			//determine whether or not service request viewer is on for this roadway type
			//This is done by ensuring the the viewType created was set up
			DoesGroupFeatureExist("SR", ref boolSRGroupFound, ref intSRGroupViewOrder);

			if(boolSRGroupFound)
			{
				int iRoadway = (int)this.GetStateValue("RoadwayKey");
			
				//get preference
				bool boolShowIncompleteServiceRequests = false;
				// Both the incomplete and the completed flags default to false when unset, and
				// with both false no requests are drawn.
				object objObjShowIncompleteServiceRequests = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowIncompleteServiceRequests");
				if (objObjShowIncompleteServiceRequests != null)
				{
					boolShowIncompleteServiceRequests = System.Convert.ToBoolean(objObjShowIncompleteServiceRequests);
				}//end if valid object type

				bool boolShowCompletedServiceRequests = false;
				object objObjShowCompletedServiceRequests = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowCompletedServiceRequests");
				if (objObjShowCompletedServiceRequests != null)
				{
					boolShowCompletedServiceRequests = System.Convert.ToBoolean(objObjShowCompletedServiceRequests);
				}//end if valid object type

				object objObjShowAttachedAssets = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowAttachedAssetsForServiceRequests");
				if(objObjShowAttachedAssets != null)
				{
					System.Convert.ToBoolean(objObjShowAttachedAssets);
				}

				bool boolLimitByServiceRequestType = false;
				object objObjLimitByServiceRequestType = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowLimitedByServiceRequestType");
				if (objObjLimitByServiceRequestType != null)
				{
					boolLimitByServiceRequestType = System.Convert.ToBoolean(objObjLimitByServiceRequestType);
				}//end if valid object type

				// Types are collected as in AddViewerServiceRequestRows, except that the
				// attached-asset loop is also skipped when the asset load reports no data.
				ArrayList alPreferredRequestTypes = new ArrayList();
				if (boolLimitByServiceRequestType)
				{
					// get service request type(s) (or group key) that we should be concerned with
					// if we have more than one requestTypeKey, then build a collection of requestTypeKeys by iterating through the string in the retrieved preference
					object objObjServiceRequestTypesToView = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ServiceRequestTypesToView");
					if (objObjServiceRequestTypesToView != null)
					{
						string strServiceRequestTypes = (string)objObjServiceRequestTypesToView;
						foreach (string strRequestType in strServiceRequestTypes.Split(new char[]{','}))
						{
							if (strRequestType.Length > 0)
							{
								int iRequestType = int.Parse(strRequestType);
								alPreferredRequestTypes.Add(iRequestType);
							}
						}
					}//end if the preferred request types object is valid
				}
				else
				{	//get all the service request types that have been created for this asset
					//and any attached assets
					ArrayList alRoadways = new ArrayList();
					DBOperativeCollection dboSelectRoadwaySRTypes = new DBOperativeCollection();
					dboSelectRoadwaySRTypes.Add(new IDOperativeByCommonID("CRM","ServiceRequest.Asset", ComparisonOperator.OP_IN, alRoadways));
					alRoadways.Add(iRoadway);
					bool boolShowAttachedAssets = CheckAttachedAssetServiceRequests();
					if(boolShowAttachedAssets)
					{
						IRoadwayAssetCollection iRoadwayAssetCol = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
						if(iRoadwayAssetCol != null)
						{
							iRoadwayAssetCol.Roadway = iRoadway;
							oResult += iRoadwayAssetCol.Load();
							if(oResult.IsSuccess && !oResult.IsNoDataFound)
							{
								foreach(IRoadwayAsset cRoadwayAsset in iRoadwayAssetCol)
								{
									if(!alRoadways.Contains(cRoadwayAsset.AssociatedAsset.AssetKey))
									{
										alRoadways.Add(cRoadwayAsset.AssociatedAsset.AssetKey);
									}
								}//end foreach
							}
						}
					}

					IServiceRequestCollection iSRCol = (IServiceRequestCollection)this.NewComponent("Welririx.CRM.ServiceRequestCollection");
					oResult += iSRCol.Load(dboSelectRoadwaySRTypes);
					if (oResult.IsSuccess)
					{
						foreach (IServiceRequest iSR in iSRCol)
						{
							int iSRTypeKey = iSR.RequestType.RequestTypeKey;
							if (!alPreferredRequestTypes.Contains(iSRTypeKey))
							{
								alPreferredRequestTypes.Add(iSRTypeKey);
							}
						}
					}
				}//end else preference is not valid

				if (alPreferredRequestTypes.Count > 0)
				{
					//Sample collection to hold results
					if (boolShowIncompleteServiceRequests || boolShowCompletedServiceRequests)
					{
						IServiceRequestCollection iSRCol = (IServiceRequestCollection)this.NewComponent("Welririx.CRM.ServiceRequestCollection");

						DBOperativeCollection dboWhereSR = new DBOperativeCollection();
						DBOperativeCollection dboSelectSR = new DBOperativeCollection();

						// Selects ServiceRequest columns and filters on CUSTPROB.PROB IN the
						// collected type keys. SetupServiceRequestLoad then appends the
						// resolved-date and asset filters to dboWhereSR.
						dboSelectSR.Add(new IDOperativeByCommonID("CRM", "ServiceRequest"));
						dboWhereSR.Add(new IDOperative("CRM", "CUSTPROB.PROB", ComparisonOperator.OP_IN, alPreferredRequestTypes));

						oResult += SetupServiceRequestLoad(ref dboSelectSR, ref dboWhereSR);

						oResult += iSRCol.Load(dboSelectSR, dboWhereSR);

						if (oResult.IsSuccess)
						{
							//Create a collection of assets for attached asset requests
							IRoadwayAssetCollection iRoadwayAssetCol = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
							if(iRoadwayAssetCol != null)
							{
								iRoadwayAssetCol.Roadway = iRoadway;
								oResult += iRoadwayAssetCol.Load();
							}

							foreach (IServiceRequest iSR in iSRCol)
							{
								//for each service request look up the detail info
								//for each detail row create a summary row
								string strFeatureLabel = "";

								// A set resolved date gives the resolved text with that date and
								// the asset ID. Otherwise, a missing scheduled start gives the
								// not-scheduled text, and a set one gives the scheduled text with
								// the start date. NullDefault.DateTimeDefault marks "no date".
								if(iSR.ResolvedDateTime != NullDefault.DateTimeDefault)
								{
									string strFeatDescResolved = "DisplayServiceRequestResolved";
									LoadLocalString(ref strFeatDescResolved, strFeatDescResolved, new string[]{iSR.ResolvedDateTime.ToString(), iSR.Asset.ID});
									strFeatureLabel = strFeatDescResolved;
								}
								else if(iSR.ScheduledStartDateTime == NullDefault.DateTimeDefault)
								{
									string strFeatDescNS = "DisplayServiceRequestNotScheduled";
									LoadLocalString(ref strFeatDescNS, strFeatDescNS, new string[]{iSR.Asset.ID});
									strFeatureLabel = strFeatDescNS;
								}
								else
								{
									string strFeatDescSC = "DisplayServiceRequestScheduled";
									LoadLocalString(ref strFeatDescSC, strFeatDescSC, new string[]{iSR.ScheduledStartDateTime.ToString(), iSR.Asset.ID});
									strFeatureLabel = strFeatDescSC;
								}

								// A request on the roadway itself is drawn over its own
								// LinearFromFeet to LinearToFeet span.
								if(iSR.Asset.AssetKey == iRoadway)
								{
									RWviewer.AddFeature("ServiceRequestType." + iSR.RequestType.RequestTypeKey.ToString(), iSR.ServiceRequestNumber.ToString(), iSR.LinearFromFeet, iSR.LinearToFeet, strFeatureLabel);
								}
								else
								{
									// A request on an attached asset is drawn over that asset's
									// FeetFromEntity to FeetToEntity span, using the first
									// matching entry. When no entry matches, the request is not
									// drawn.
									foreach(IRoadwayAsset iRoadwayAsset in iRoadwayAssetCol)
									{
										if(iRoadwayAsset.AssociatedAsset.AssetKey == iSR.Asset.AssetKey)
										{
											RWviewer.AddFeature("ServiceRequestType." + iSR.RequestType.RequestTypeKey.ToString(), iSR.ServiceRequestNumber.ToString(), iRoadwayAsset.FeetFromEntity, iRoadwayAsset.FeetToEntity, strFeatureLabel);
											break;
										}
									}
								}
							}//all the SR's
						}//if load OK
					}//if incomplete or completed requests are shown
				}//if preference has items
			}

			return oResult;

		}//AddViewerServiceRequestData

		/// <summary>
		/// Appends to oWhere a resolved-date filter chosen by the incomplete/completed preferences
		/// and an asset filter chosen by the attached-assets preference. oSelect is not changed,
		/// and the returned result carries the asset load's outcome.
		/// </summary>
		private Welririx.Core.Result SetupServiceRequestLoad(ref DBOperativeCollection oSelect, ref DBOperativeCollection oWhere)
		{
			Welririx.Core.Result oResult = Welririx.Core.Result.Success;

			int iRoadway = (int)this.GetStateValue("RoadwayKey");

			//get incomplete preference
			bool boolShowIncompleteServiceRequests = false;
			object objObjShowIncompleteServiceRequests = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowIncompleteServiceRequests");
			if (objObjShowIncompleteServiceRequests != null)
			{
				boolShowIncompleteServiceRequests = System.Convert.ToBoolean(objObjShowIncompleteServiceRequests);
			}//end if valid object type

			bool boolShowCompletedServiceRequests = false;
			object objObjShowCompletedServiceRequests = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowCompletedServiceRequests");
			if (objObjShowCompletedServiceRequests != null)
			{
				boolShowCompletedServiceRequests = System.Convert.ToBoolean(objObjShowCompletedServiceRequests);
			}//end if valid object type

			// Incomplete only gives ResolvedDateTime IS NULL. Completed only gives IS NOT NULL,
			// optionally bounded by the state dates. Both on is handled further down, and with
			// neither on no date filter is added.
			if (boolShowIncompleteServiceRequests && !boolShowCompletedServiceRequests)
			{
				DBOperativeCollection dbWhereSRType1 = new DBOperativeCollection();
				dbWhereSRType1.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_IS_NULL, true));
				oWhere.Add(new IDOpNestCollection(dbWhereSRType1, Concatinator.OP_AND, Concatinator.OP_AND));
			}
			else if (boolShowCompletedServiceRequests && !boolShowIncompleteServiceRequests)
			{
				DBOperativeCollection dbWhereSRType1a = new DBOperativeCollection();
				dbWhereSRType1a.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_IS_NOT_NULL, true));
				

				//if start and end date is supplied use them here
				object objSRStartDate = this.GetStateValue("ServRequestStartDate");
				// The state dates are optional. A missing value or the default date adds no bound,
				// so a start date alone gives ResolvedDateTime >= start with no upper limit.
				if(objSRStartDate != null)
				{
					DateTime dateSRStartDate = (DateTime)objSRStartDate;
					if(dateSRStartDate != NullDefault.DateTimeDefault)
					{
						dbWhereSRType1a.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_GE, dateSRStartDate));
					}
				}

				object objSREndDate = this.GetStateValue("ServRequestEndDate");
				if(objSREndDate != null)
				{
					DateTime dateSREndDate = (DateTime)objSREndDate;
					if(dateSREndDate != NullDefault.DateTimeDefault)
					{
						dbWhereSRType1a.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_LE, dateSREndDate));
					}
				}

				oWhere.Add(new IDOpNestCollection(dbWhereSRType1a, Concatinator.OP_AND, Concatinator.OP_AND));
			}
			// The two branches above fire only when exactly one flag is on, so this block alone
			// handles the case where both are on.
			if (boolShowIncompleteServiceRequests)
			{
				if(boolShowCompletedServiceRequests)	//need to populate both
				{
					DBOperativeCollection dbWhereSRType1a = new DBOperativeCollection();
					dbWhereSRType1a.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_IS_NOT_NULL, true));

					//if start and end date is supplied use them here
					object objSRStartDate = this.GetStateValue("ServRequestStartDate");
					if(objSRStartDate != null)
					{
						DateTime dateSRStartDate = (DateTime)objSRStartDate;
						if(dateSRStartDate != NullDefault.DateTimeDefault)
						{
							dbWhereSRType1a.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_GE, objSRStartDate));
						}
					}

					object objSREndDate = this.GetStateValue("ServRequestEndDate");
					if(objSREndDate != null)
					{
						DateTime dateSREndDate = (DateTime)objSREndDate;
						if(dateSREndDate != NullDefault.DateTimeDefault)
						{
							dbWhereSRType1a.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_LE, objSREndDate));
						}
					}

					DBOperativeCollection dbWhereSRType1OR = new DBOperativeCollection();
					dbWhereSRType1OR.Add(new IDOperativeByCommonID("CRM", "ServiceRequest.ResolvedDateTime", ComparisonOperator.OP_IS_NULL, true));
					// The IS NULL test is joined with OP_OR to the dated IS NOT NULL group, and
					// the pair is nested into oWhere with OP_AND.
					dbWhereSRType1OR.Add(new IDOpNestCollection(dbWhereSRType1a, Concatinator.OP_AND, Concatinator.OP_OR));
					oWhere.Add(new IDOpNestCollection(dbWhereSRType1OR, Concatinator.OP_OR, Concatinator.OP_AND));
				}
			}

			//determine if we should show attached assets
			bool boolShowAttachedAssets = false;
			// This preference is read here directly rather than through
			// CheckAttachedAssetServiceRequests. The direct cast requires the stored value to be a
			// boxed bool.
			object objObjShowAttachedAssets = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowAttachedAssetsForServiceRequests");
			if(objObjShowAttachedAssets != null)
			{
				boolShowAttachedAssets = (bool)objObjShowAttachedAssets;
			}

			if(boolShowAttachedAssets)
			{
				ArrayList alRoadways = new ArrayList();
				alRoadways.Add(iRoadway);
				IRoadwayAssetCollection iRoadwayAssetCol = (IRoadwayAssetCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
				if(iRoadwayAssetCol != null)
				{
					iRoadwayAssetCol.Roadway = iRoadway;
					oResult += iRoadwayAssetCol.Load();
					if(oResult.IsSuccess)
					{
						int iAssetKey = 1;	//dummy value
						// Only asset keys above 1 are added, each once, after the roadway key.
						// With the preference off, the filter is COMPKEY equal to the roadway key
						// alone.
						foreach(IRoadwayAsset cRoadwayAsset in iRoadwayAssetCol)
						{
							iAssetKey = cRoadwayAsset.AssociatedAsset.AssetKey;
							if((iAssetKey > 1) && (!alRoadways.Contains(iAssetKey)))
							{
								alRoadways.Add(iAssetKey);
							}
						}//end foreach
					}
				}
				oWhere.Add(new IDOperative("CRM", "CUSTPROB.COMPKEY", ComparisonOperator.OP_IN, alRoadways));
			}
			else
			{
				oWhere.Add(new IDOperative("CRM", "CUSTPROB.COMPKEY", ComparisonOperator.OP_EQUALS, iRoadway));
			}

			return oResult;
		}

		#endregion

		#region Roadway Information Data Events

		/// <summary>
		/// Adds one row per "RWINFO" group feature, each spanning the full roadway. Nothing is
		/// added when grpFeats is null or empty or when the roadway fails to load. rwType and
		/// iViewGroup are not read.
		/// </summary>
		private Welririx.Core.Result AddViewerRoadwayInformationRows(Welririx.UI.Web.Controls.RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
		{
			Welririx.Core.Result oResult = Welririx.Core.Result.Success;

			if ((grpFeats != null) && (grpFeats.Count > 0))
			{
				int iRoadway = (int)this.GetStateValue("RoadwayKey");
				IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				roadway.AssetKey = iRoadway;
				oResult = roadway.LoadByKey();

				if (oResult.IsSuccess && !oResult.IsNoDataFound)
				{
					foreach (IGroupFeature iGrpFeat in grpFeats)
					{
						if(iGrpFeat.FeatureType == "RWINFO")
						{
							string strTypeLabel = "";
							string strTypeValue = "";
							// Feature type keys 1001, 1002 and 1003 select description, roadway
							// type and tool history. Any other RWINFO key leaves label and value
							// empty, which gives the asset type key ".<key>".
							if (iGrpFeat.FeatureTypeKey == 1001)
							{
								strTypeLabel = "Description";
								this.LoadLocalString(strTypeLabel, "FeatureCode_Description");
								strTypeValue = roadway.UnitDesc;
							}
							else if (iGrpFeat.FeatureTypeKey == 1002)
							{
								strTypeLabel = "Type";
								this.LoadLocalString(strTypeLabel, "FeatureCode_Type");
								strTypeValue = roadway.RoadwayDefinition.RoadwayType;
							}
							else if (iGrpFeat.FeatureTypeKey == 1003)
							{
								strTypeLabel = "Tool History";
								this.LoadLocalString(strTypeLabel, "FeatureCode_ToolHistory");
							}//else iGrpFeat.FeatureTypeKey

							// The asset type key is the label, a dot and the feature type key, for
							// example "Type.1002", and AddFeature below uses the same string.
							RWviewer.AddAssetType(strTypeLabel + "." + iGrpFeat.FeatureTypeKey.ToString(), strTypeLabel, FeatureRowType.RWINFORMATION_FEATURE_1, iGrpFeat.ViewOrder);
							if(iGrpFeat.FeatureTypeKey == 1003)
							{
								// Tool history adds one feature per entry, ordered by
								// OperationDate ascending, each spanning the whole roadway with
								// the entry's message as its text.
								IRoadwayToolHistoryCollection roadwayToolHistoryCol = (IRoadwayToolHistoryCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayToolHistoryCollection");
								if(roadwayToolHistoryCol != null)
								{
									roadwayToolHistoryCol.Roadway = iRoadway;
									oResult += roadwayToolHistoryCol.SetOrderBy("OperationDate", OrderByDirection.ASC);
									oResult = roadwayToolHistoryCol.Load();
									if(oResult.IsSuccess && !oResult.IsNoDataFound)
									{
										foreach(IRoadwayToolHistory iRWToolHist in roadwayToolHistoryCol)
										{
											// The span runs from StartDistanceFeet to
											// StartDistanceFeet plus RoadwayLengthInFeet, so a
											// start of 100 and a length of 500 give 100 to 600.
											// The group key is passed as the second argument.
											RWviewer.AddFeature(strTypeLabel + "." + iGrpFeat.FeatureTypeKey.ToString(), iGrpFeat.GroupKey.GroupKey.ToString(), roadway.StartDistanceFeet, roadway.StartDistanceFeet + roadway.RoadwayLengthInFeet,  iRWToolHist.Message);
										}
									}
								}
							}
							else
							{
								RWviewer.AddFeature(strTypeLabel + "." + iGrpFeat.FeatureTypeKey.ToString(), iGrpFeat.GroupKey.GroupKey.ToString(), roadway.StartDistanceFeet, roadway.StartDistanceFeet + roadway.RoadwayLengthInFeet,  strTypeValue);
							}

						}
					}//foreach
				}//if roadway load OK
			}//if groups valid

			return oResult;
		}//AddViewerRoadwayInformationRows
		#endregion
	}
}
