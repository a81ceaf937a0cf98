/*
 * Builds the roadway viewer's work order and inspection rows and places work order and maintenance
 * schedule features on them. Each method first asks DoesGroupFeatureExist whether the "WO" or
 * "INSP" group feature is present, and does nothing when it is not. The activity list comes either
 * from a comma-separated user preference or from the work orders recorded against the roadway and,
 * optionally, its attached assets. The row methods and AddViewerWorkOrderData must build the same
 * "WorkOrderType.<activity key>" id, or features will not land on the rows created for them.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web.Libraries.LinearAsset;
using Welririx.WorkManagement;
using Welririx.Data;
using Welririx.Search.Core;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
	public partial class ViewerCreatorApplet : LinearAssetViewerApplet
	{
		/// <summary>
		/// Adds one viewer row per activity whose work orders may be shown. Every row gets the same
		/// rowOrder reported for the "WO" group feature, and each row has an add command and an
		/// edit command.
		/// </summary>
		private Result AddViewerWorkOrderRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
		{
			Result res = Result.Success;
			bool foundWORow = false;
			int rowOrder = 0;
			// rowOrder comes back by ref and is reused for every asset type added below.
			this.DoesGroupFeatureExist("WO", ref foundWORow, ref rowOrder);
			if (foundWORow)
			{
				int iRWkey = (int)this.GetStateValue("RoadwayKey");
				//local variables to help control what data is loaded and visible in viewer
				bool bLimitedByActivities = false;
				//determine user pref for activity...limit viewing work orders by certain activities
				object objLimitFlag = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowLimitedByActivity");
				// A missing preference leaves the flag false, so activities are derived from
				// existing work orders instead of the preference list.
				if (objLimitFlag != null)
				{
					bLimitedByActivities = System.Convert.ToBoolean(objLimitFlag);
				}
				//setup local activities collection for comparison
				ArrayList AWOlist = new ArrayList(0);
				if (bLimitedByActivities)
				{
					//get preference list as string and convert to int entries on activity list
					object objActList = CurrentUser.Preferences.Get("Welririx8", "Roadway", "WorkOrderTypesToView");
					if (objActList != null)
					{
						string activities = (string)objActList;
						string[] actLst;
						// For example, "12,,7" splits into "12", "", "7"; the empty entry is
						// skipped and AWOlist becomes [12, 7]. A non-numeric entry makes int.Parse
						// throw FormatException.
						actLst = activities.Split(',');
						foreach (string act in actLst)
						{
							if (act.Length > 0)
							{
								int iActy = int.Parse(act);
								AWOlist.Add(iActy);
							}
						}
					}
				}
				else
				{
					//check the attached assets collection first - can include asset related work orders/sched work
					ArrayList alAssetKeys = new ArrayList();
					DBOperativeCollection dboAWO = new DBOperativeCollection();
					// The filter matches work orders whose asset is in alAssetKeys, which always
					// starts with the roadway's own key.
					dboAWO.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.Asset", ComparisonOperator.In, alAssetKeys));
					alAssetKeys.Add(iRWkey);
					// Attached asset keys are collected only when either attached work orders or
					// attached maintenance schedules are enabled.
					bool bAssetAWO = this.CheckAttachedAssetWorkOrders() || this.CheckAttachedAssetMaintSchedules();
					if (bAssetAWO)
					{
						IRoadwayAssetCollection rwaCollection = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
						if (rwaCollection != null)
						{
							rwaCollection.Roadway = iRWkey;
							res = res + rwaCollection.Load();
							if (res.IsSuccess)
							{
								foreach (IRoadwayAsset rwa in rwaCollection)
								{
									// Skips keys already listed, so several roadway assets sharing
									// one associated asset add it once.
									if (!alAssetKeys.Contains(rwa.AssociatedAsset.AssetKey))
									{
										alAssetKeys.Add(rwa.AssociatedAsset.AssetKey);
									}
								}
							}
						}
					}
					IWorkOrderCollection woCollection = (IWorkOrderCollection)NewComponent("Welririx.WorkManagement.WorkOrderCollection");
					// res is combined with every earlier load result, so a failed roadway asset
					// load also skips the activity loop below.
					res = res + woCollection.Load(dboAWO);
					if (res.IsSuccess)
					{
						foreach (IWorkOrder wo in woCollection)
						{
							int iActy = wo.Activity.ActivityDefinitionKey;
							// Keeps each activity key once, however many work orders use it.
							if (!AWOlist.Contains(iActy))
							{
								AWOlist.Add(iActy);
							}
						}
					}
				}
				//now get the IADs of activities to define the asset types that will be listed
				if (AWOlist.Count > 0)
				{
					// Loads the definitions for the collected keys, ordered by ActivityCode
					// ascending, so rows are added in code order.
					IActivityDefinitionCollection idCollection = (IActivityDefinitionCollection)NewComponent("Welririx.WorkManagement.ActivityDefinitionCollection");
					DBOperativeCollection dboWhere = new DBOperativeCollection();
					DBOperativeCollection dboJoin = new DBOperativeCollection();
					DBOperativeCollection dboOrder = new DBOperativeCollection();
					dboJoin.Add(new IDOperativeByCommonID("WorkManagement", "ActivityDefinition"));
					dboWhere.Add(new IDOperative("WorkManagement", "ACTDEFN.ACTKEY", ComparisonOperator.In, AWOlist));
					dboOrder.Add(new IDOperativeByCommonID("WorkManagement", "ActivityDefinition.ActivityCode", OrderByDirection.Ascending));
					res = res + idCollection.Load(dboJoin, dboWhere, dboOrder);
					if (res.IsSuccess)
					{
						//load local strings
						string strAddFeature = "AddFeature";
						string strEditFeature = "EditFeature";
						LoadLocalString(ref strAddFeature, strAddFeature);
						LoadLocalString(ref strEditFeature, strEditFeature);
						foreach (IActivityDefinition ia in idCollection)
						{
							// The false and true flags separate the add command from the edit
							// command. The "WorkOrderType." id must match the one
							// AddViewerWorkOrderData uses when it adds features.
							RWviewer.AddMenuCommand("WorkOrderType." + ia.ActivityDefinitionKey.ToString(), false, strAddFeature, "AddFeature", 8434, MenuParams.None);
							RWviewer.AddMenuCommand("WorkOrderType." + ia.ActivityDefinitionKey.ToString(), true, strEditFeature, "EditFeature", 8435, MenuParams.None);
							RWviewer.AddAssetType("WorkOrderType." + ia.ActivityDefinitionKey.ToString(), ia.ActivityCode, FeatureRowType.WorkOrderType, rowOrder);
						}
					}
				}
			}
			return res;
		}
		/// <summary>
		/// Draws work orders and, when enabled, maintenance schedules as features on the
		/// "WorkOrderType.&lt;key&gt;" rows. Work orders on the roadway itself are positioned by
		/// their own linear range. Items on attached assets are positioned by the matching roadway
		/// asset's range.
		/// </summary>
		private Result AddViewerWorkOrderData(RoadwayViewer RWviewer)
		{
			Result res = Result.Success;
			bool bWORow = false;
			int iWORowOrder = 0;
			DoesGroupFeatureExist("WO", ref bWORow, ref iWORowOrder);
			if (bWORow)
			{
				int iRWkey = (int)GetStateValue("RoadwayKey");
				// Both completion flags default to false. If neither preference is set, no work
				// orders are drawn, although maintenance schedules still can be.
				bool bIncompleteWO = false;
				object objIncompleteWOFlag = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowIncompleteWorkOrders");
				if (objIncompleteWOFlag != null)
				{
					bIncompleteWO = Convert.ToBoolean(objIncompleteWOFlag);
				}
				bool bCompletedWO = false;
				object objCompletedWOFlag = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowCompletedWorkOrders");
				if (objCompletedWOFlag != null)
				{
					bCompletedWO = Convert.ToBoolean(objCompletedWOFlag);
				}
				bool bLimitedByActivities = false;
				object objLimitFlag = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowLimitedByActivity");
				if (objLimitFlag != null)
				{
					bLimitedByActivities = Convert.ToBoolean(objLimitFlag);
				}
				ArrayList AWOlist = new ArrayList();
				ArrayList AWOAssetList = new ArrayList();
				AWOAssetList.Add(iRWkey);
				// Loaded unconditionally because it is needed later to position features on
				// attached assets, not only to collect keys.
				IRoadwayAssetCollection rwaCollection = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
				if (rwaCollection != null)
				{
					rwaCollection.Roadway = iRWkey;
					res = res + rwaCollection.Load();
				}
				if (bLimitedByActivities)
				{
					object objActList = CurrentUser.Preferences.Get("Welririx8", "Roadway", "WorkOrderTypesToView");
					if (objActList != null)
					{
						string activities = (string)objActList;
						string[] actLst;
						actLst = activities.Split(',');
						foreach (string act in actLst)
						{
							if (act.Length > 0)
							{
								int iActy = int.Parse(act);
								AWOlist.Add(iActy);
							}
						}
					}
				}
				else
				{
					DBOperativeCollection dboAWO = new DBOperativeCollection();
					// AWOAssetList already holds the roadway key, which was added before this
					// filter.
					dboAWO.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder.Asset", ComparisonOperator.In, AWOAssetList));
					bool bAssetAWO = CheckAttachedAssetWorkOrders() || CheckAttachedAssetMaintSchedules();
					if (bAssetAWO)
					{
						// This list is also reused by the maintenance schedule query further down.
						foreach (IRoadwayAsset rwa in rwaCollection)
						{
							if (!AWOAssetList.Contains(rwa.AssociatedAsset.AssetKey))
							{
								AWOAssetList.Add(rwa.AssociatedAsset.AssetKey);
							}
						}
					}
					IWorkOrderCollection woCollection = (IWorkOrderCollection)NewComponent("Welririx.WorkManagement.WorkOrderCollection");
					res = res + woCollection.Load(dboAWO);
					if (res.IsSuccess)
					{
						foreach (IWorkOrder wo in woCollection)
						{
							int iActy = wo.Activity.ActivityDefinitionKey;
							if (!AWOlist.Contains(iActy))
							{
								AWOlist.Add(iActy);
							}
						}
					}
				}
				// With no activities, neither work orders nor maintenance schedules are added.
				if (AWOlist.Count > 0)
				{
					if (bCompletedWO || bIncompleteWO)
					{
						IWorkOrderCollection woCollection = (IWorkOrderCollection)NewComponent("Welririx.WorkManagement.WorkOrderCollection");
						DBOperativeCollection dboWhere = new DBOperativeCollection();
						DBOperativeCollection dboJoin = new DBOperativeCollection();
						dboJoin.Add(new IDOperativeByCommonID("WorkManagement", "WorkOrder"));
						// This filters on the work order's activity key, unlike the asset filter
						// used earlier to discover activities.
						dboWhere.Add(new IDOperative("WorkManagement", "HISTORY.ACTKEY", ComparisonOperator.In, AWOlist));
						// SetupWorkOrderLoad receives both collections by reference before the
						// load runs.
						res = res + SetupWorkOrderLoad(ref dboJoin, ref dboWhere);
						res = res + woCollection.Load(dboJoin, dboWhere);
						if (res.IsSuccess)
						{
							foreach (IWorkOrder wo in woCollection)
							{
								string strDateForLabel = "";
								// Picks one of three labels. With a completed date, the label
								// shows that date. With no completion and no scheduled date, it
								// uses the not-scheduled label. Otherwise it shows the scheduled
								// date. Each label also carries the asset ID.
								if (wo.CompletedDateTime != Welririx.Core.Business.NullDefault.DateTimeDefault)
								{
									string strWOCompLabel = "DisplayWorkOrderCompleted";
									LoadLocalString(ref strWOCompLabel, strWOCompLabel, wo.CompletedDateTime.ToString(), wo.Asset.ID);
									strDateForLabel = strWOCompLabel;
								}
								else
								{
									if (wo.ScheduledDateTime == Welririx.Core.Business.NullDefault.DateTimeDefault)
									{
										string strNSchedWO = "DisplayWorkOrderNotScheduled";
										LoadLocalString(ref strNSchedWO, strNSchedWO, wo.Asset.ID);
										strDateForLabel = strNSchedWO;
									}
									else
									{
										string strSchedWO = "DisplayWorkOrderScheduled";
										LoadLocalString(ref strSchedWO, strSchedWO, wo.ScheduledDateTime.ToString(), wo.Asset.ID);
										strDateForLabel = strSchedWO;
									}
								}
								// A work order on the roadway uses its own LinearFromFeet and
								// LinearToFeet. For example, a work order with range 100–250 is
								// drawn from 100 to 250.
								if (wo.Asset.AssetKey == iRWkey)
								{
									RWviewer.AddFeature("WorkOrderType." + wo.Activity.ActivityDefinitionKey.ToString(), wo.WorkOrderNumber.ToString(), wo.LinearFromFeet, wo.LinearToFeet, strDateForLabel);
								}
								else
								{
									// An attached-asset work order takes the first matching
									// roadway asset's FeetFromEntity and FeetToEntity. If no
									// roadway asset matches, the work order is not drawn.
									foreach (IRoadwayAsset rwa in rwaCollection)
									{
										if (rwa.AssociatedAsset.AssetKey == wo.Asset.AssetKey)
										{
											RWviewer.AddFeature("WorkOrderType." + wo.Activity.ActivityDefinitionKey.ToString(), wo.WorkOrderNumber.ToString(), rwa.FeetFromEntity, rwa.FeetToEntity, strDateForLabel);
											break;
										}
									}
								}
							}
						}
					}
					bool bShowSchedule = false;
					object objShowSchedFlag = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowMaintSchedules");
					if (objShowSchedFlag != null)
					{
						// This is a direct cast, not Convert.ToBoolean, so the stored preference
						// must already be a boxed bool or an InvalidCastException is thrown.
						bShowSchedule = (bool)objShowSchedFlag;
					}
					if (bShowSchedule)
					{
						IUnitMaintenanceScheduleCollection ums = (IUnitMaintenanceScheduleCollection)NewComponent("Welririx.AssetManagement.UnitMaintenanceScheduleCollection");
						DBOperativeCollection dboWhere = new DBOperativeCollection();
						DBOperativeCollection dboJoin = new DBOperativeCollection();
						dboJoin.Add(new IDOperativeByCommonID("AssetManagement", "UnitMaintenanceSchedule"));
						dboWhere.Add(new IDOperative("AssetManagement", "SMUNIT.ACTKEY", ComparisonOperator.In, AWOlist));
						// Widens the schedule filter from the roadway alone to the roadway plus
						// every attached asset, skipping keys that were already added.
						if (this.CheckAttachedAssetMaintSchedules())
						{
							foreach (IRoadwayAsset rwa in rwaCollection)
							{
								if (!AWOAssetList.Contains(rwa.AssociatedAsset.AssetKey))
								{
									AWOAssetList.Add(rwa.AssociatedAsset.AssetKey);
								}
							}
							dboWhere.Add(new IDOperative("AssetManagement", "SMUNIT.COMPKEY", ComparisonOperator.In, AWOAssetList));
						}
						else
						{
							// Without attached schedules, only schedules on the roadway itself
							// match.
							dboWhere.Add(new IDOperative("AssetManagement", "SMUNIT.COMPKEY", ComparisonOperator.Equals, iRWkey));
						}
						res = res + ums.Load(dboJoin, dboWhere);
						if (res.IsSuccess)
						{
							foreach (IUnitMaintenanceSchedule umsd in ums)
							{
								string strDateForLabel = "";
								string strSchedUMS = "DisplayMaintSchedule";
								LoadLocalString(ref strSchedUMS, strSchedUMS, umsd.ScheduledDateTime.ToString(), umsd.Asset.ID);
								strDateForLabel = strSchedUMS;
								if (umsd.Asset.AssetKey == iRWkey)
								{
									// The "UMS." prefix keeps schedule feature ids apart from work
									// order numbers that share the same activity row.
									RWviewer.AddFeature("WorkOrderType." + umsd.Activity.ActivityDefinitionKey.ToString(), "UMS." + umsd.UnitScheduleKey.ToString(), umsd.LinearFromFeet, umsd.LinearToFeet, strDateForLabel);
								}
								else
								{
									foreach (IRoadwayAsset rwa in rwaCollection)
									{
										if (rwa.AssociatedAsset.AssetKey == umsd.Asset.AssetKey)
										{
											RWviewer.AddFeature("WorkOrderType." + umsd.Activity.ActivityDefinitionKey.ToString(), "UMS." + umsd.UnitScheduleKey.ToString(), rwa.FeetFromEntity, rwa.FeetToEntity, strDateForLabel);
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
		/// Adds one inspection row per asset type string in siInspsAssetList. The type numbers come
		/// either from an "InspectionTypesToView" preference or from the roadway's own inspections
		/// plus the types of its attached assets.
		/// </summary>
		private Result AddViewerInspectionRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int iViewGroup)
		{
			Result res = Result.Success;
			bool foundInspRow = false;
			int rowOrder = 0;
			DoesGroupFeatureExist("INSP", ref foundInspRow, ref rowOrder);
			if (foundInspRow)
			{
				int iRWkey = (int)this.GetStateValue("RoadwayKey");
				IRoadwayAssetCollection rwaCollection = (IRoadwayAssetCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAssetCollection");
				if (rwaCollection != null)
				{
					rwaCollection.Roadway = iRWkey;
					// Loaded before the branch because the attached-asset step below iterates it.
					res = res + rwaCollection.Load();
				}
				//local variables to help control what data is loaded and visible in viewer
				ArrayList siInspList = new ArrayList(0);
				ArrayList siInspsAssetList = new ArrayList(0);
				bool bLimitedByInspections = false;
				object objLimitFlag = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowLimitedByInspectionType");
				if (objLimitFlag != null)
				{
					bLimitedByInspections = System.Convert.ToBoolean(objLimitFlag);
				}
				if (bLimitedByInspections)
				{
					object objInspList = CurrentUser.Preferences.Get("Welririx8", "Roadway", "InspectionTypesToView");
					if (objInspList != null)
					{
						string inspections = (string)objInspList;
						string[] inspLst;
						inspLst = inspections.Split(',');
						foreach (string insp in inspLst)
						{
							if (insp.Length > 0)
							{
								// For an entry such as "XABC_7", Substring(1) gives "ABC_7" and
								// the part after '_' gives "7". An entry without '_' makes
								// idParts[1] throw IndexOutOfRangeException.
								string strTheID = insp.Substring(1);
								string[] idParts = insp.Split('_');
								siInspList.Add(strTheID);
								if (!siInspsAssetList.Contains(idParts[1]))
								{
									siInspsAssetList.Add(idParts[1]);
								}
							}
						}
					}
				}
				else
				{
					// add inspection types for attached asset for road viewer rows below
					IRoadwayServiceInspectionCollection dcolInspections = (IRoadwayServiceInspectionCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayServiceInspectionCollection");
					if (dcolInspections != null)
					{
						dcolInspections.Asset = iRWkey;
						res = res + dcolInspections.Load();
						if (res.IsSuccess && dcolInspections.Count > 0)
						{
							foreach (IRoadwayServiceInspection rsi in dcolInspections)
							{
								string strInspType = rsi.InspectionType.InspectionType;
								// Roadway inspection ids are built with a fixed "_100" suffix. The
								// matching "100" is added to the asset list once, and only when at
								// least one inspection loaded.
								string strListID = strInspType + "_100";
								if (!siInspList.Contains(strListID))
								{
									siInspList.Add(strListID);
								}
							}
							siInspsAssetList.Add("100");
						}
					}
					bool bShowAttachedInsp = this.CheckAttachedAssetInspections() || this.CheckAttachedAssetInspSchedules();
					if (bShowAttachedInsp)
					{
						foreach (IRoadwayAsset rwa in rwaCollection)
						{
							// Each attached asset contributes its asset type number as a string,
							// kept once, so it can be matched against the Hashtable keys built
							// below.
							int iAssetType = rwa.AssociatedAsset.AssetType.AssetType;
							string strAssetType = iAssetType.ToString();
							if (!siInspsAssetList.Contains(strAssetType))
							{
								siInspsAssetList.Add(strAssetType);
							}
						}
					}
				}
				// When the list is empty, no inspection rows and no asset type lookup are done.
				if (siInspsAssetList.Count > 0)
				{
					string strAddFeature = "AddFeature";
					string strEditFeature = "EditFeature";
					LoadLocalString(ref strAddFeature, strAddFeature);
					LoadLocalString(ref strEditFeature, strEditFeature);
					string strService = "Service";
					LoadLocalString(ref strService, strService);
					Hashtable assetTypeList = new Hashtable();
					// Builds a lookup from asset type number, as a string, to description.
					// Hashtable.Add throws ArgumentException if two types give the same key.
					Welririx.AssetManagement.IAssetTypeCollection atCollection = (Welririx.AssetManagement.IAssetTypeCollection)NewComponent("Welririx.AssetManagement.AssetTypeCollection");
					atCollection.Load();
					foreach (Welririx.AssetManagement.IAssetType aType in atCollection)
					{
						assetTypeList.Add(aType.AssetType.ToString(), aType.Description);
					}
					foreach (string inspAssetType in siInspsAssetList)
					{
						RWviewer.AddMenuCommand("ServInspType." + inspAssetType, false, strAddFeature, "AddFeature", 0, MenuParams.None);
						RWviewer.AddMenuCommand("ServInspType." + inspAssetType, true, strEditFeature, "EditFeature", 0, MenuParams.None);
						// Every listed asset type must exist in the lookup. A missing key returns
						// null, and ToString then throws NullReferenceException. The label reads
						// as the localized "Service" string, " - ", then the description.
						RWviewer.AddAssetType("ServInspType." + inspAssetType, strService + " - " + assetTypeList[inspAssetType].ToString(), FeatureRowType.InspectionType, rowOrder);
					}
				}
			}
			// res reflects the roadway asset and inspection loads. The asset type load result is
			// not added to it.
			return res;
		}
	}
}
