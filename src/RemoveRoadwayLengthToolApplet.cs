/*
 * Runs the tool that removes a stretch of a roadway's length. The user gives a roadway ID, a start
 * position and a length in a chosen unit. InitialLoad fills the unit list from the asset
 * configuration, and SetDefaultValues registers the roadway component that the rule methods fetch
 * by ID. The state overrides carry the converted start and length between requests.
 * RuleRemoveRoadwayLength checks, in order, that the roadway exists, has not expired, contains the
 * start, and contains the end of the stretch. It then looks for open items and either calls
 * RemoveRoadwayLength at once or opens the open-items popup instead.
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
    public class RemoveRoadwayLengthToolApplet : RoadwayToolsBaseApplet
    {
        /// <summary>
        /// This path is appended to ServerApplication.Path. The file's ROADWAY/UNITSOFMEASURE/UOM
        /// nodes list the units offered in ddbUnitType.
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";
        private const double ftToMeter = 0.3048;

        /// <summary>
        /// Start of the stretch to remove, in feet after conversion. RemoveRoadwayLength reads this
        /// field rather than the form, so it is saved and restored with the applet state.
        /// </summary>
        private double m_dStart;
        /// <summary>
        /// Length of the stretch to remove, converted to feet the same way as m_dStart and kept in
        /// state alongside it.
        /// </summary>
        private double m_dLength;


        public override Result InitView()
        {
            Result result = Result.Success;

            result += SetViewPage(PagePath + "/RoadwayTools/RemoveRoadwayLengthToolPage.aspx");

            return result;
        }


        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            // The form defaults and unit list are set only when the tool's own page is the current
            // view.
            if (Page.ViewPage == "RemoveRoadwayLengthToolPage.aspx")
            {
                EditBox ebStart = (EditBox)FindControl("ebStart");
                if (ebStart != null)
                {
                    ebStart.Text = "0.0";
                }

                DropDownBox ddbUnitType = (DropDownBox)FindControl("ddbUnitType");
                ddbUnitType.Items.Clear();
                XmlDocument oXMLDoc = null;
                // If the configuration file does not load, the unit list is left cleared.
                result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref oXMLDoc);
                if (result.IsSuccess)
                {
                    XmlNodeList nodes = oXMLDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                    foreach (XmlNode node in nodes)
                    {
                        // Each UOM node's name attribute is looked up as a LENGTH unit. Names that
                        // give no unit are skipped.
                        UnitOfMeasure unit = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", node.Attributes["name"].Value);
                        if (unit != null)
                        {
                            LinearUnit lUnit = (LinearUnit)unit;
                            // The item text is the unit name and the item value is the unit's foot
                            // multiplier as text. RuleRemoveRoadwayLength multiplies the inputs by
                            // this value to get feet.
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
            // One Roadway component is registered under BO_Roadway. RuleRemoveRoadwayLength and
            // RemoveRoadwayLength both fetch it by that key, so the key must match in all three
            // places.
            result += CompList.Clear();
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "BO_Roadway");

            return result;
        }


        protected override void SaveStateSettings()
        {
            SaveStateValue("m_dStart", m_dStart);
            SaveStateValue("m_dLength", m_dLength);

            base.SaveStateSettings();
        }


        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();

            // The unboxing casts expect the doubles that SaveStateSettings stored under these
            // keys.
            m_dStart = (double)GetStateValue("m_dStart");
            m_dLength = (double)GetStateValue("m_dLength");

            return result;
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            ClearStateValue("m_dStart");
            ClearStateValue("m_dLength");
        }


        /// <summary>
        /// Reads the form, converts start and length to feet, loads the roadway and runs the
        /// checks. Each failed check puts a validation message on the field at fault and skips the
        /// remaining checks.
        /// </summary>
        public Result RuleRemoveRoadwayLength()
        {
            Result result = Result.Success;

            // These values stay when the start or length box gives no value. With a positive unit
            // multiplier, a start of -1 fails the start range check for any roadway that starts at
            // 0 or later.
            m_dStart = -1;
            m_dLength = 0;

            string sRoadwayID = Converter.CastToString(GetControlValueContaining("ebRoadway"));

            object oValue = GetControlValueContaining("ebStart");
            if (oValue != null)
            {
                m_dStart = Converter.CastToDouble(oValue.ToString());
            }

            oValue = GetControlValueContaining("ebLength");
            if (oValue != null)
            {
                m_dLength = Converter.CastToDouble(oValue.ToString());
            }

            oValue = GetControlValueContaining("ddbUnitType");
            if (oValue != null)
            {
                // Both values are scaled by the selected unit's foot multiplier and rounded to 6
                // decimals. For example, with a multiplier of 2.5, a start of 4 and a length of
                // 1.2 become 10 and 3 feet.
                double dTempMultiplier = Converter.CastToDouble(oValue);
                m_dLength = m_dLength * dTempMultiplier;
                m_dLength = Math.Round(m_dLength, 6);
                m_dStart = m_dStart * dTempMultiplier;
                m_dStart = Math.Round(m_dStart, 6);
            }

            // This loads the component registered in SetDefaultValues by the typed ID, so
            // RemoveRoadwayLength later works on this loaded record.
            IRoadway road = (IRoadway)CompList.GetByID("BO_Roadway");
            road.ID = sRoadwayID;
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
                // A roadway with the default (unset) expiry date counts as current, and so does
                // one expiring today or later. Only an expiry date before today is rejected.
                if ((road.ExpireDateTime == Welririx.Core.Business.NullDefault.DateTimeDefault) || (road.ExpireDateTime.Date >= ServerApplication.GetDateToday()))
                {
                    //Make sure the new Start Position is somewhere between the current roadway's startdistance and end distance
                    if (((road.StartDistanceFeet + road.RoadwayLengthInFeet) > m_dStart) && (road.StartDistanceFeet <= m_dStart))
                    {
                        //Check to make sure the new length is equal to, or shorter than, the old length
                        if ((road.StartDistanceFeet + road.RoadwayLengthInFeet) >= (m_dLength + m_dStart))
                        {
                            //Check to see if the old roadway has any open Work Orders or Service Requests
                            bool bNoneOpen;
                            // Reaching here means start distance <= start < start distance plus
                            // length, and start plus length does not pass that end. For a roadway
                            // starting at 100 feet with 500 feet of length, start 550 with length
                            // 50 passes, length 60 (ending at 610) does not, and start 600 is
                            // rejected. A length of 0 passes.
                            result += CheckForOpenWO_SR_INSP(road, out bNoneOpen);
                            //The rule to delete length will be checked when the User clicks yes to the warning about open items
                            if (bNoneOpen)
                            {
                                // The removal runs here only when no open items were found.
                                // Otherwise the popup opened by CheckForOpenWO_SR_INSP is shown
                                // and the roadway is not changed.
                                result += RemoveRoadwayLength();
                            }
                        }
                        else
                        {
                            // Reached when the stretch would end past the roadway's end distance.
                            string sInvalidLengthPos = "LengthPositionInvalid";

                            result += LoadLocalString(ref sInvalidLengthPos, sInvalidLengthPos);
                            result += SetValidationMessage("ebLength", sInvalidLengthPos);
                        }
                    }
                    else
                    {
                        // Reached when the start lies before the roadway's start distance, or at
                        // or beyond its end.
                        string sInvalidStartPos = "StartPositionInvalid";

                        result += LoadLocalString(ref sInvalidStartPos, sInvalidStartPos);
                        result += SetValidationMessage("ebStart", sInvalidStartPos);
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

            result += CloseModalView("RemoveRoadwayLength");

            return result;
        }


        public Result OnCancelRule()
        {
            return CloseModalView(false);
        }


        /// <summary>
        /// Zeroes the nine open-item counters so that counts from an earlier check do not carry
        /// over, then runs the GetOpen* lookups for the roadway's asset key (the inspection lookup
        /// takes the roadway itself).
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

            // One nonzero count is enough to block the tool and open the popup with the localized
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


        /// <summary>
        /// Uses the start and length held in the fields, so those must come from
        /// RuleRemoveRoadwayLength in this request or be restored from state.
        /// </summary>
        public Result RemoveRoadwayLength()
        {
            Result result = Result.Success;

            // The history checkbox value is unboxed straight to bool and passed as the
            // make-historic flag.
            bool bMakeHistoric = (bool)GetControlValueContaining("cbRoadwayHistory");

            IRoadway road = (IRoadway)CompList.GetByID("BO_Roadway");
            result += road.RemoveRoadwayLength(bMakeHistoric, CurrentUser, m_dLength, m_dStart);

            // The view closes only after a successful removal. A failure leaves the form open.
            if (result.IsSuccess)
                result += CloseView();

            return result;
        }
    }
}
