using System;
using System.IO;
using System.Xml;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.Security.ServerApplets;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    ///		Applet to support adding roadway length to roadway.
    /// </summary>
    public class AddRoadwayLengthToolApplet : RoadwayToolsBaseApplet
    {
        // Config File location variable
        /// <summary>
        /// Config File location variable
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";
        
        // conversion multiplier
        private const double ftToMeter = 0.3048;

        #region Variable definitions

        /// <summary>
        /// m_dStart.
        /// Start point of the added length, in feet.
        /// </summary>
        private double m_dStart;

        /// <summary>
        /// m_dLength.
        /// Length to add, in feet.
        /// </summary>
        private double m_dLength;

        #endregion

        #region Required base overrides

        /// <summary>
        /// Load up the view.
        /// </summary>
        public override Result InitView()
        {
            // Only the view page is set here; the start field, unit list and business objects are
            // prepared in InitialLoad and SetDefaultValues.
            Result result = Result.Success;
            result += SetViewPage(PagePath + "/RoadwayTools/AddRoadwayLengthToolPage.aspx");
            return result;
        }

        /// <summary>
        /// Perform initial load
        /// </summary>
        /// <returns>Result Status</returns>
        protected override Result InitialLoad()
        {
            Result LResult = Result.Success;

            // The start field and unit list are filled only when this tool's own page is the
            // current view, so a shared base view is left untouched.
            if (Page.ViewPage == "AddRoadwayLengthToolPage.aspx")
            {
                EditBox StartDist = (EditBox)FindControl("ebStartFrom");
                if (StartDist != null)
                {
                    // The start field is pre-filled with zero; the rule still checks it against
                    // the roadway's own start and length.
                    StartDist.Text = "0.0";
                }

                DropDownBox UOM = (DropDownBox)FindControl("ddbUnitType");
                // The list is cleared before filling so that a repeat initial load does not add
                // the units twice.
                UOM.Items.Clear();

                XmlDocument oXMLDoc = null;
                // If the config file fails to load, the unit list stays empty and the failure is
                // carried in the returned result.
                LResult += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref oXMLDoc);
                if (LResult.IsSuccess)
                {
                    XmlNodeList oUOMs = oXMLDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                    foreach (XmlNode oUOM in oUOMs)
                    {
                        // Each configured UOM name is looked up under the LENGTH category; names
                        // with no matching unit are skipped.
                        UnitOfMeasure oConfigUOM = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", oUOM.Attributes["name"].Value);
                        if (oConfigUOM != null)
                        {
                            // Each item's value is the unit's feet multiplier, so the value picked
                            // in the dropdown converts the entered distances into feet.
                            string footMultiplier = ((LinearUnit)oConfigUOM).FootMultiplier.ToString();
                            UOM.Items.Add(new DropDownItem(oConfigUOM.UnitName, footMultiplier, ""));
                        }
                    }
                }
            }

            // The base load runs after the controls are filled, and its result is added to this
            // one.
            LResult += base.InitialLoad();
            return LResult;
        }

        /// <summary>
        /// Sets the default values of the Applet from the parent class.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result LResult = Result.Success;

            LResult += base.SetDefaultValues();

            // The component list is cleared after the base defaults so that only the single
            // roadway object is kept, under the ID "BO_Roadway".
            LResult += CompList.Clear();
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "BO_Roadway");

            return LResult;
        }

        #endregion

        #region State Settings Functionalities

        /// <summary>
        /// Override SaveStateSettings.
        /// Saves State variables before a server trip is made, preserving state.
        /// </summary>
        protected override void SaveStateSettings()
        {
            // Start and length are kept across server trips so they still hold the converted feet
            // values when a later request reads them.
            SaveStateValue("m_dStart", m_dStart);
            SaveStateValue("m_dLength", m_dLength);

            base.SaveStateSettings();
        }

        /// <summary>
        /// Override RetrieveStateSettings.
        /// Retrieve State variables after a server trip is made, preserving state.
        /// </summary>
        /// <returns>Result Status</returns>
        protected override Result RetrieveStateSettings()
        {
            Result LResult = base.RetrieveStateSettings();
            // These keys must match the ones saved in SaveStateSettings; a mismatch would silently
            // give back default doubles.
            m_dStart = GetStateValue<double>("m_dStart");
            m_dLength = GetStateValue<double>("m_dLength");
            return LResult; // return cumulative result
        }

        /// <summary>
        /// Override CleanUpStateSettings.
        /// Here you are allowed to clean up your state variables and collections.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("m_dStart");
            ClearStateValue("m_dLength");
        }

        #endregion

        #region Rules

        /// <summary>
        /// RuleAddRoadwayLength. Validation of the user entries before moving to execution.
        /// The roadway must exist, must not be expired and the start point must lie on the roadway.
        /// </summary>
        /// <returns>Result Status</returns>
        public Result RuleAddRoadwayLength()
        {
            Result LResult = Result.Success;
            // -1 means no start was entered; it lies below any roadway start that is not negative,
            // so the range check rejects it.
            m_dStart = -1;
            m_dLength = 0;

            // get roadway
            string sRoadway = Converter.CastToString(GetControlValueContaining("ebRoadway"));

            object oData = GetControlValueContaining("ebStartFrom");
            if (oData != null)
            {
                 m_dStart = Converter.CastToDouble(oData.ToString());
            }
               
            oData = GetControlValueContaining("ebAddLength");
            if (oData != null)
            {
                m_dLength = Converter.CastToDouble(oData.ToString());
            }

            oData = GetControlValueContaining("ddbUnitType");
            if (oData != null)
            {
                // The dropdown value is the feet multiplier set in InitialLoad. For example, 100
                // entered with a multiplier of 3.28084 gives 328.084 ft.
                double dFootMultiplier = Converter.CastToDouble(oData);

                m_dLength = m_dLength * dFootMultiplier;
                // Rounding to 6 decimals removes float noise from the multiplication before the
                // values are compared and saved.
                m_dLength = System.Math.Round(m_dLength, 6);

                // also multiply info before hand
                m_dStart = m_dStart * dFootMultiplier;
                // The start is converted with the same multiplier as the length, so both are
                // compared in feet with the roadway's feet fields.
                m_dStart = System.Math.Round(m_dStart, 6);

            }

            IRoadway currentRoadway = (IRoadway)CompList.GetByID("BO_Roadway");
            currentRoadway.ID = sRoadway;
            LResult += currentRoadway.LoadByID();

            // An unknown roadway ID returns success with no data; that case is shown as a
            // validation message, not as an error.
            if (LResult.IsSuccess && LResult.IsNoDataFound)
            {
                string sInvalidRW = "InvalidRoadwayID";
                LResult += LoadLocalString(ref sInvalidRW, sInvalidRW);
                LResult += SetValidationMessage("ebRoadway", sInvalidRW);
            }
            else
            {
                bool bNoneOpen;
                string sExpires;
                string sStrtDist;
                // A default (unset) expiry date means the roadway never expires; otherwise an
                // expiry date of today still counts as active.
                if (currentRoadway.ExpireDateTime == NullDefault.DateTimeDefault || currentRoadway.ExpireDateTime.Date >= ServerApplication.GetDateToday())
                {
                    // The start must lie within the roadway's span, both ends included. For
                    // example, with start 100 ft and length 500 ft, 100 to 600 is valid.
                    if (m_dStart <= (currentRoadway.StartDistanceFeet + currentRoadway.RoadwayLengthInFeet) && (m_dStart >= currentRoadway.StartDistanceFeet))
                    {
                        LResult += CheckForOpenWO_SR_INSP(currentRoadway, out bNoneOpen);
                        // The length is added only when nothing is open; otherwise the open-items
                        // popup is shown and the view stays open.
                        if (bNoneOpen) LResult += AddRoadwayLength();
                    }
                    else
                    {
                        //invalid start point
                        sStrtDist = "InvalidStartPosition";
                        LResult += LoadLocalString(ref sStrtDist, sStrtDist);
                        LResult += SetValidationMessage("ebStartFrom", sStrtDist);
                    }
                }
                else
                {
                    // Expired RW prompt
                    sExpires = "ExpireRoadway";
                    LResult += LoadLocalString(ref sExpires, sExpires);
                    LResult += SetValidationMessage("ebRoadway", sExpires);
                }
            }
                
            return LResult;
        }
        
        /// <summary>
        /// RuleClose. Close the Rule.
        /// </summary>
        /// <returns>Result Status</returns>
        public Result RuleClose()
        {
            Result LResult = Result.Success;
            LResult += CloseModalView("AddRoadwayLength");
            return LResult;
        }

        /// <summary>
        /// Cancel the modal view.
        /// </summary>
        /// <returns></returns>
        public Result OnCancelRule()
        {
            return CloseModalView(false);
        }

        #endregion

        #region Private Methods

        /// <summary>
		/// Overrides the CheckForOpenWO_SR_INSP method from Roadway base applets.
        /// Checks for Open WO and SR and Inspections and opens a popup
        /// with WO and SR ID's and respective Instructions.
        /// </summary>
        private Result CheckForOpenWO_SR_INSP(IRoadway oRoad, out bool bNoneOpen)
        {
            Result LResult = Result.Success;
            bNoneOpen = true;
	        // The counters are reset first because the Get calls below are expected to raise them
	        // from whatever is left over from an earlier run.
	        m_iOpenWO = 0;
			m_iOpenSR = 0;
			m_iOpenInsp = 0;
			m_iOpenCDRBuilding = 0;
			m_iOpenCDRLicense = 0;
			m_iOpenCDRCase = 0;
			m_iOpenCDRPlanning = 0;
			m_iOpenCDRProject = 0;
			m_iOpenUsePermit = 0;
			LResult += GetOpenWorkOrders(oRoad.AssetKey);
	        LResult += GetOpenInspections(oRoad);
		    LResult += GetOpenServiceRequests(oRoad.AssetKey);
			LResult += GetOpenCDRUse(oRoad.AssetKey);
			LResult += GetOpenCDRBuilding(oRoad.AssetKey);
			LResult += GetOpenCDRLicense(oRoad.AssetKey);
			LResult += GetOpenCDRCase(oRoad.AssetKey);
			LResult += GetOpenCDRPlanning(oRoad.AssetKey);
			LResult += GetOpenCDRProject(oRoad.AssetKey);

			// Any single open item of any kind blocks the tool.
			if (m_iOpenSR > 0 || m_iOpenWO > 0 || m_iOpenInsp > 0 || m_iOpenUsePermit > 0 || m_iOpenCDRBuilding > 0 || m_iOpenCDRLicense > 0 || m_iOpenCDRCase > 0 || m_iOpenCDRPlanning > 0 || m_iOpenCDRProject > 0)
	        {
                bNoneOpen = false;
		        string sTitle = "OpenItems";
		        LResult += LoadLocalString(ref sTitle, sTitle);
		        // The popup is opened as a modal window 400 wide and 336 high, with a localized
		        // title.
		        LResult += OpenModalWindow(PagePath + "/RoadwayTools/OpenItemsPopupPage.aspx", 400, 336, sTitle);
	        }
	        return LResult;
        }
        
        /// <summary>
        /// Perform the add roadway length function for the selected roadway in the current view.
        /// </summary>
        public Result AddRoadwayLength()
        {
            Result LResult = Result.Success;
            // This cast assumes the history checkbox always returns a bool; a null value would
            // throw here.
            bool bHistory = (bool)GetControlValueContaining("cbRoadwayHistory");

            IRoadway oRoadwayBO = (IRoadway)CompList.GetByID("BO_Roadway");

            // The length and start passed here are already in feet.
            LResult += oRoadwayBO.AddRoadwayLength(bHistory, CurrentUser, m_dLength, m_dStart);
            if (LResult.IsSuccess)
            {
                // The view is closed only after a successful change, so on failure the user keeps
                // their entries.
                LResult += CloseView();
            }
            return LResult;
        }
        #endregion
    }
}
