/*
 * Runs the tool that divides an existing roadway at a position into a first and a second part,
 * each with its own typed ID. RuleSplitRoadway reads the form and checks that the old roadway
 * exists and is current. It checks that each new ID is either the old ID or not yet used, converts
 * the position to feet with the chosen unit, and rejects duplicate IDs and out-of-range positions.
 * It then looks for open items. With none open it calls SplitRoadway, which passes the stored
 * values to the old roadway's SplitRoadway; otherwise the open-items popup is shown.
 */
using System;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.VersionedRecord;

namespace Welririx.AssetManagement.Roadway
{
    public class SplitRoadwayToolApplet : RoadwayToolsBaseApplet
    {
        /// <summary>
        /// This path is appended to ServerApplication.Path. The file's UOM nodes give the units
        /// listed in ddbUnitType.
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";
        private const double ftToMeter = 0.3048;

        /// <summary>
        /// Split position in feet after unit conversion. SplitRoadway reads it from this field, so
        /// it is saved to and restored from state.
        /// </summary>
        private double m_dSplit;
        /// <summary>
        /// ID typed for the first part. It may equal the old roadway's ID, in which case
        /// m_bUseOldIDForFirstHalf is set.
        /// </summary>
        private string m_sNewRWFirstHalf_ID;
        private string m_sNewRWSecondHalf_ID;
        /// <summary>
        /// True when the first part's ID equals the old roadway ID. That ID is then not checked for
        /// prior use.
        /// </summary>
        private bool m_bUseOldIDForFirstHalf;
        /// <summary>
        /// Same rule as the first-part flag, for the second part's ID.
        /// </summary>
        private bool m_bUseOldIDForSecondHalf;


        public override Result InitView()
        {
            Result result = Result.Success;

            result += SetViewPage(PagePath + "/RoadwayTools/SplitRoadwayToolPage.aspx");

            return result;
        }


        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The unit list is filled only when the tool's own page is the current view.
            if (Page.ViewPage == "SplitRoadwayToolPage.aspx")
            {
                DropDownBox ddbUnitType = (DropDownBox)FindControl("ddbUnitType");
                ddbUnitType.Items.Clear();
                XmlDocument oXMLDoc = null;
                result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref oXMLDoc);
                if (result.IsSuccess)
                {
                    XmlNodeList nodes = oXMLDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                    foreach (XmlNode node in nodes)
                    {
                        // Names in the configuration that give no LENGTH unit are skipped.
                        UnitOfMeasure unit = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", node.Attributes["name"].Value);
                        if (unit != null)
                        {
                            LinearUnit lUnit = (LinearUnit)unit;
                            // The item value is the unit's foot multiplier as text.
                            // RuleSplitRoadway multiplies the split position by it.
                            ddbUnitType.Items.Add(new DropDownItem(lUnit.UnitName, lUnit.FootMultiplier.ToString(), ""));
                        }
                    }
                }
            }

            result += base.InitialLoad();

            return result;
        }


        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result += base.SetDefaultValues();
            result += CompList.Clear();
            // Only the old roadway is registered, under BO_OldRoad. The two new-part components in
            // RuleSplitRoadway come from NewComponent and are only used to look up IDs.
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "BO_OldRoad");

            return result;
        }


        protected override void SaveStateSettings()
        {
            SaveStateValue("m_dSplit", m_dSplit);
            SaveStateValue("m_sNewRWFirstHalf_ID", m_sNewRWFirstHalf_ID);
            SaveStateValue("m_sNewRWSecondHalf_ID", m_sNewRWSecondHalf_ID);
            SaveStateValue("m_bUseOldIDForFirstHalf", m_bUseOldIDForFirstHalf);
            SaveStateValue("m_bUseOldIDForSecondHalf", m_bUseOldIDForSecondHalf);

            base.SaveStateSettings();
        }


        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            // The casts expect the values that SaveStateSettings stored under these keys.
            m_dSplit = (double)GetStateValue("m_dSplit");
            m_sNewRWFirstHalf_ID = (string)GetStateValue("m_sNewRWFirstHalf_ID");
            m_sNewRWSecondHalf_ID = (string)GetStateValue("m_sNewRWSecondHalf_ID");
            m_bUseOldIDForFirstHalf = (bool)GetStateValue("m_bUseOldIDForFirstHalf");
            m_bUseOldIDForSecondHalf = (bool)GetStateValue("m_bUseOldIDForSecondHalf");

            return result;
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("m_dSplit");
            ClearStateValue("m_sNewRWFirstHalf_ID");
            ClearStateValue("m_sNewRWSecondHalf_ID");
            ClearStateValue("m_bUseOldIDForFirstHalf");
            ClearStateValue("m_bUseOldIDForSecondHalf");
        }


        /// <summary>
        /// The checks up to the unit conversion all run even after one fails, with bContinue
        /// recording any failure, so several field messages can appear at once. The duplicate-ID
        /// and position checks run only if bContinue is still true.
        /// </summary>
        public Result RuleSplitRoadway()
        {
            Result result = Result.Success;

            string sOldRoadwayID;
            bool bContinue = true;

            // The three IDs are read with ToString and later compared with ==, which is an exact,
            // case-sensitive match.
            sOldRoadwayID = GetControlValueContaining("ebSplitRoadway").ToString();
            m_sNewRWFirstHalf_ID = GetControlValueContaining("ebRWPart1").ToString();
            m_sNewRWSecondHalf_ID = GetControlValueContaining("ebRWPart2").ToString();

            IRoadway oldRoad = (IRoadway)CompList.GetByID("BO_OldRoad");
            IRoadway newRWFirstHalf = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            IRoadway newRWSecondHalf = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");

            //Check for Valid Roadway
            oldRoad.ID = sOldRoadwayID;
            result += oldRoad.LoadByID();

            // Only a successful load that found a row counts as a valid old roadway. A failed load
            // and a load with no data both give InvalidRoadway.
            if (result.IsSuccess && !result.IsNoDataFound)
            {
                // The default expiry date means none is set. Otherwise a date before today blocks
                // the split, and a roadway expiring today still passes.
                if (oldRoad.ExpireDateTime != Welririx.Core.Business.NullDefault.DateTimeDefault)
                {
                    if (oldRoad.ExpireDateTime.Date < ServerApplication.GetDateToday())
                    {
                        bContinue = false;

                        string sOldRoadway = "ExpiredRoadway";
                        result += LoadLocalString(ref sOldRoadway, sOldRoadway);
                        result += SetValidationMessage("ebSplitRoadway", sOldRoadway);
                    }
                }
            }
            else
            {
                bContinue = false;

                string sInvalidRoadway = "InvalidRoadway";
                result += LoadLocalString(ref sInvalidRoadway, sInvalidRoadway);
                result += SetValidationMessage("ebSplitRoadway", sInvalidRoadway);
            }

            // Check First Half New Roadway ID if it is not same as old one.
            // If it is same as old one, we need do nothing here.
            if (m_sNewRWFirstHalf_ID == sOldRoadwayID)
            {
                // The old ID is known to belong to the old roadway, so it is not tested as a new
                // ID.
                m_bUseOldIDForFirstHalf = true;
            }
            else
            {
                m_bUseOldIDForFirstHalf = false;

                newRWFirstHalf.ID = m_sNewRWFirstHalf_ID;
                // This load's result is added to the messages gathered so far in result.
                Result firstLoadResult = newRWFirstHalf.LoadByID();
                result += firstLoadResult;
                // A successful load that found a row means the ID already names a roadway, so it
                // cannot be given to a new part.
                if (firstLoadResult.IsSuccess && !firstLoadResult.IsNoDataFound)
                {
                    bContinue = false;

                    string sRoadwayIDAlreadyUsed = "RoadwayIDAlreadyUsed";
                    result += LoadLocalString(ref sRoadwayIDAlreadyUsed, sRoadwayIDAlreadyUsed);
                    result += SetValidationMessage("ebRWPart1", sRoadwayIDAlreadyUsed);
                }
            }

            // Check Second Half New Roadway ID if it is not same as old one.
            // If it is same as old one, we need do nothing here.
            if (m_sNewRWSecondHalf_ID == sOldRoadwayID)
            {
                m_bUseOldIDForSecondHalf = true;
            }
            else
            {
                m_bUseOldIDForSecondHalf = false;

                newRWSecondHalf.ID = m_sNewRWSecondHalf_ID;
                // This load's result is also added, so the first-half outcome held in result is kept.
                Result secondLoadResult = newRWSecondHalf.LoadByID();
                result += secondLoadResult;
                if (secondLoadResult.IsSuccess && !secondLoadResult.IsNoDataFound)
                {
                    bContinue = false;

                    string sRoadwayIDAlreadyUsed = "RoadwayIDAlreadyUsed";
                    result += LoadLocalString(ref sRoadwayIDAlreadyUsed, sRoadwayIDAlreadyUsed);
                    result += SetValidationMessage("ebRWPart2", sRoadwayIDAlreadyUsed);
                }
            }

            // A missing split value clears bContinue, which skips the duplicate and position
            // checks below.
            object oValue = GetControlValueContaining("ebSplitAt");
            if (oValue != null)
            {
                m_dSplit = Converter.CastToDouble(oValue.ToString());
            }
            else
            {
                bContinue = false;
            }

            oValue = GetControlValueContaining("ddbUnitType");
            if (oValue != null)
            {
                // For example, with a multiplier of 3, a split typed as 200 becomes 600 feet. It
                // is rounded to 6 decimals before the range check.
                double dTempMultiplier = Converter.CastToDouble(oValue);
                m_dSplit = m_dSplit * dTempMultiplier;
                m_dSplit = Math.Round(m_dSplit, 6);
            }

            //should not use the same string for new ID
            if (bContinue)
            {
                // With old ID A: parts A and A set both reuse flags; parts B and B match each
                // other; parts A and B are allowed, with only B checked for prior use. Any two
                // equal part IDs, including both equal to A, also satisfy the second test.
                if ((m_bUseOldIDForFirstHalf && m_bUseOldIDForSecondHalf) || (m_sNewRWFirstHalf_ID == m_sNewRWSecondHalf_ID))
                {
                    string sDuplicateRoadway = "DuplicateRoadway";

                    result += LoadLocalString(ref sDuplicateRoadway, sDuplicateRoadway);
                    result += SetValidationMessage("ebRWPart2", sDuplicateRoadway);
                }
                else
                {
                    // The split point must be strictly above the start distance and strictly below
                    // the roadway's end, both in feet. Neither end point is accepted.
                    if ((m_dSplit < oldRoad.StartDistanceFeet + oldRoad.RoadwayLengthInFeet) && (m_dSplit > oldRoad.StartDistanceFeet))
                    {
                        //Check to see if the old roadway has any open Work Orders or Service Requests
                        bool bNoneOpen;
                        // For a roadway starting at 0 with 1000 feet of length, a split at 400
                        // reaches this point, while 0 and 1000 are turned away.
                        result += CheckForOpenWO_SR_INSP(oldRoad, out bNoneOpen);
                        //The rule to split the roadway will be checked when the User clicks yes to the warning about open items
                        if (bNoneOpen)
                        {
                            // SplitRoadway reads the fields set above, so it must follow these
                            // checks in the same request or after state has restored them.
                            result += SplitRoadway();
                        }
                    }
                    else
                    {
                        string sInvalidSplitPos = "SplitPositionInvalid";

                        result += LoadLocalString(ref sInvalidSplitPos, sInvalidSplitPos);
                        result += SetValidationMessage("ebSplitAt", sInvalidSplitPos);
                    }
                }
            }

            return result;
        }


        public Result RuleClose()
        {
            Result result = Result.Success;

            result += CloseModalView("SplitRoadway");

            return result;
        }


        public Result OnCancelRule()
        {
            return CloseModalView(false);
        }


        /// <summary>
        /// Zeroes the open-item counters so earlier counts do not carry over, then runs each
        /// GetOpen* lookup for the old roadway.
        /// </summary>
        private Result CheckForOpenWO_SR_INSP(IRoadway oRoad, out bool bNoneOpen)
        {
            Result eResult = Result.Success;
            bNoneOpen = true;

            m_iOpenWO = 0;
            m_iOpenSR = 0;
            m_iOpenInsp = 0;
            m_iOpenUsePermit = 0;
            m_iOpenCDRBuilding = 0;
            m_iOpenCDRLicense = 0;
            m_iOpenCDRCase = 0;
            m_iOpenCDRPlanning = 0;
            m_iOpenCDRProject = 0;

            eResult += GetOpenWorkOrders(oRoad.AssetKey);
            eResult += GetOpenInspections(oRoad);
            eResult += GetOpenServiceRequests(oRoad.AssetKey);
            eResult += GetOpenCDRUse(oRoad.AssetKey);
            eResult += GetOpenCDRBuilding(oRoad.AssetKey);
            eResult += GetOpenCDRLicense(oRoad.AssetKey);
            eResult += GetOpenCDRCase(oRoad.AssetKey);
            eResult += GetOpenCDRPlanning(oRoad.AssetKey);
            eResult += GetOpenCDRProject(oRoad.AssetKey);

            // One nonzero counter blocks the split and opens the popup with the localized
            // OpenItems text.
            if (m_iOpenSR > 0 || m_iOpenWO > 0 || m_iOpenInsp > 0 || m_iOpenUsePermit > 0 || m_iOpenCDRBuilding > 0 || m_iOpenCDRLicense > 0 || m_iOpenCDRCase > 0 || m_iOpenCDRPlanning > 0 || m_iOpenCDRProject > 0)
            {
                bNoneOpen = false;
                //Warn them there are open Service Requests and Workorders, they must
                //complete or cancel these items before the tool can continue
                string sOpenItems = "OpenItems";
                eResult += LoadLocalString(ref sOpenItems, sOpenItems);
                eResult += OpenModalWindow(PagePath + "/RoadwayTools/OpenItemsPopupPage.aspx", 400, 336, sOpenItems);
            }

            return eResult;
        }


        public Result SplitRoadway()
        {
            Result result = Result.Success;

            // The history checkbox value is unboxed straight to bool and passed as the
            // make-historic flag.
            bool bMakeHistoric = (bool)GetControlValueContaining("cbRoadwayHistory");

            IRoadway road = (IRoadway)CompList.GetByID("BO_OldRoad");
            // Passes the split position in feet, both reuse flags and both new IDs. The view
            // closes only if the split succeeds.
            result += road.SplitRoadway(bMakeHistoric, CurrentUser, 
                                        m_dSplit, 
                                        m_bUseOldIDForFirstHalf, m_bUseOldIDForSecondHalf, 
                                        m_sNewRWFirstHalf_ID, m_sNewRWSecondHalf_ID);

            if (result.IsSuccess)
                result += CloseView();

            return result;
        }
    }
}
