/*
 * Runs the roadway's ReverseRoadway operation for a roadway ID typed into the tool page.
 * SetDefaultValues registers the Roadway component. RuleReverseRoadway loads it by the typed ID,
 * checks that it exists and has not expired, then looks for open items. With none open it calls
 * ReverseRoadway at once, which applies the change and closes the view on success; otherwise the
 * open-items popup is shown. The applet keeps no fields of its own, so its state overrides only
 * pass through to the base class.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.VersionedRecord;

namespace Welririx.AssetManagement.Roadway
{
    public class ReverseRoadwayToolApplet : RoadwayToolsBaseApplet
    {
        public override Result InitView()
        {
            Result result = Result.Success;

            result += SetViewPage(PagePath + "/RoadwayTools/ReverseRoadwayToolPage.aspx");

            return result;
        }


        protected override Result InitialLoad()
        {
            return base.InitialLoad();
        }


        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            result += base.SetDefaultValues();
            result += CompList.Clear();
            // Registered under the key Roadway. RuleReverseRoadway and ReverseRoadway both fetch
            // the component by this key.
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "Roadway");

            return result;
        }


        protected override void SaveStateSettings()
        {
            base.SaveStateSettings();
        }


        protected override Result RetrieveStateSettings()
        {
            return base.RetrieveStateSettings();
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }


        public Result RuleReverseRoadway()
        {
            Result result = Result.Success;

            string sRoadwayID = GetControlValueContaining("ebRoadway").ToString();

            IRoadway road = (IRoadway)CompList.GetByID("Roadway");
            road.ID = sRoadwayID;
            // Only a successful load that found no data is reported as an invalid ID. Every other
            // outcome goes on to the expiry check.
            result += road.LoadByID();

            // Check that the Roadway ID is valid	
            if (result.IsSuccess && result.IsNoDataFound)
            {
                string sInvalidRoadway = "InvalidRoadway";

                result += LoadLocalString(ref sInvalidRoadway, sInvalidRoadway);
                result += SetValidationMessage("ebRoadway", sInvalidRoadway);
            }
            //Check to make sure the roadway is not expired
            else
            {
                // An unset (default) expiry date passes, and so does an expiry of today or later.
                // Only a date before today is rejected.
                if ((road.ExpireDateTime == Welririx.Core.Business.NullDefault.DateTimeDefault) || (road.ExpireDateTime.Date >= ServerApplication.GetDateToday()))
                {
                    //Check to see if the old roadway has any open Work Orders or Service Requests
                    bool bNoneOpen;
                    result += CheckForOpenWO_SR_INSP(road, out bNoneOpen);
                    //The rule to reverse the roadway will be checked when the User clicks yes to the warning about open items
                    if (bNoneOpen)
                    {
                        // Runs here only when no open items were found. Otherwise the popup opened
                        // by CheckForOpenWO_SR_INSP is shown and the roadway is left unchanged.
                        result += ReverseRoadway();
                    }
                }
                else
                {
                    string sOldRoadway = "ExpiredRoadway";

                    result += LoadLocalString(ref sOldRoadway, sOldRoadway);
                    result += SetValidationMessage("ebRoadway", sOldRoadway);
                }
            }

            return result;
        }


        public Result RuleClose()
        {
            Result result = Result.Success;

            result += CloseModalView("ReverseRoadway");

            return result;
        }

        public Result OnCancelRule()
        {
            return CloseModalView(false);
        }


        /// <summary>
        /// Zeroes the open-item counters, runs each GetOpen* lookup for the roadway, and clears
        /// bNoneOpen if any counter ends above zero.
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

            // One nonzero counter is enough to block the reversal and open the popup with the
            // localized OpenItems text.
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


        public Result ReverseRoadway()
        {
            Result result = Result.Success;

            IRoadway road = (IRoadway)CompList.GetByID("Roadway");
            // The first argument is fixed to true here, where the remove and split tools pass the
            // history checkbox value. The view closes only when the call succeeds.
            result += road.ReverseRoadway(true, CurrentUser);

            if (result.IsSuccess)
                result += CloseView();

            return result;
        }

    }

}
