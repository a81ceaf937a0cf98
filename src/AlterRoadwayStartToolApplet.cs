/*
 * Lets a user move the start point of one roadway. The page offers length units read from the
 * asset management config. The rule converts the entered start into feet, loads the roadway by ID,
 * rejects unknown or expired roadways and negative starts, and checks for open work items before
 * applying the change. SetDefaultValues registers the single BO_Roadway component that the rule
 * loads and AlterRoadwayStart later reuses, and m_dStart carries the converted start across server
 * trips through the state methods. If the check finds open items, a popup opens and the start is
 * left unchanged.
 */
using System;
using System.IO;
using System.Xml;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Applet to support altering the start point of a roadway.
	/// </summary>
	public class AlterRoadwayStartToolApplet : RoadwayToolsBaseApplet
	{
        #region variables
        // Config File location variable
        /// <summary>
        /// Config File location variable
        /// </summary>
        protected const string CONFIGFILENAME = "/AssetManagement.config";

        // conversion multiplier
        private const double ftToMeter = 0.3048;

        #endregion

        #region Variable definitions

	    /// <summary>
	    /// Start point entered by the user, converted to feet and rounded to six decimals by the
	    /// rule; -1 while no start has been read, which the rule treats as invalid.
	    /// </summary>
	    private double m_dStart;

		#endregion

		#region Required base overrides

		/// <summary>
		/// Load up the view.
		/// </summary>
		public override Result InitView()
		{
			Result LResult = Result.Success;
            LResult += SetViewPage(PagePath + "/RoadwayTools/AlterRoadwayStartToolPage.aspx");
			return LResult;
		}

		/// <summary>
		/// Perform initial load
		/// </summary>
		/// <returns>Result Status</returns>
		protected override Result InitialLoad()
		{
			Result LResult = Result.Success;

		    // The controls are filled only when this applet is showing its own page;
		    // base.InitialLoad below runs in every case.
		    if (Page.ViewPage == "AlterRoadwayStartToolPage.aspx")
		    {
		        EditBox StartDist = (EditBox) FindControl("ebStartFrom");
                if (StartDist != null)
                {
                    // An untouched form therefore submits 0, which passes the rule's non-negative
                    // check.
                    StartDist.Text = "0.0";
                }

                DropDownBox UOM = (DropDownBox)FindControl("ddbUnitType");
                // Cleared before refilling so the unit list is not duplicated.
                UOM.Items.Clear();

                XmlDocument oXMLDoc = null;
                // If the config file can't be loaded, the result is unsuccessful, the unit list
                // stays empty and the failure is returned along with the base load result.
                LResult += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref oXMLDoc);
                if (LResult.IsSuccess)
                {
                    XmlNodeList oUOMs = oXMLDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
                    foreach (XmlNode oUOM in oUOMs)
                    {
                        // Each configured UOM name is looked up in the LENGTH category; names with
                        // no matching unit are skipped.
                        UnitOfMeasure oConfigUOM = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", oUOM.Attributes["name"].Value);
                        if (oConfigUOM != null)
                        {
                            // The unit's foot multiplier is stored on the item, and the rule casts
                            // the dropdown's value to a double to convert the entry to feet.
                            string footMultiplier = ((LinearUnit)oConfigUOM).FootMultiplier.ToString();
                            UOM.Items.Add(new DropDownItem(oConfigUOM.UnitName, footMultiplier, ""));
                        }
                    }
                }
		    }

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

            // Clearing after the base call leaves BO_Roadway as the only entry, the ID that both
            // the rule and AlterRoadwayStart fetch.
            LResult += CompList.Clear();
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "BO_Roadway");

			return LResult;
		}

		#endregion

		#region State Settings Functionalities

		/// <summary>
		/// Saves the start point before a server trip is made.
		/// </summary>
		protected override void SaveStateSettings()
		{
			SaveStateValue("m_dStart", m_dStart);
			base.SaveStateSettings();
		}

		/// <summary>
		/// Retrieves the start point after a server trip is made.
		/// </summary>
		protected override Result RetrieveStateSettings()
		{
			Result LResult = base.RetrieveStateSettings();

			// The stored value is the start already converted to feet, so AlterRoadwayStart can
			// use it without re-reading the controls.
			m_dStart = (double)GetStateValue("m_dStart");

			return LResult; // return cumulative result
		}

		/// <summary>
		/// Clears the saved start point.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("m_dStart");
		}

		#endregion

		#region Rules

        /// <summary>
        /// Validates the user entries and alters the roadway start.
        /// </summary>
        public Result RuleAlterRoadwayStart()
        {
            Result LResult = Result.Success;
            // -1 marks a missing start: if ebStartFrom yields null, the value stays negative after
            // any positive multiplier and fails the non-negative check below.
            m_dStart = -1;

            // get roadway
            string sRoadway = Converter.CastToString(GetControlValueContaining("ebRoadway"));

            object oData = GetControlValueContaining("ebStartFrom");
            if (oData != null)
            {
                m_dStart = Converter.CastToDouble(oData.ToString());
            }

            oData = GetControlValueContaining("ddbUnitType");
            if (oData != null)
            {
                // Example: with a unit whose foot multiplier is 3.28084, an entry of 100 becomes
                // 328.084 feet, kept to six decimals. When the dropdown yields null, the entry is
                // used as feet unchanged.
                double dFootMultiplier = Converter.CastToDouble(oData);

                // also multiply info before hand
                m_dStart = m_dStart * dFootMultiplier;
                m_dStart = System.Math.Round(m_dStart, 6);

            }

            IRoadway currentRoadway = (IRoadway)CompList.GetByID("BO_Roadway");
            currentRoadway.ID = sRoadway;
            // Loads into the registered BO_Roadway instance, so this same loaded object is what
            // AlterRoadwayStart later changes.
            LResult += currentRoadway.LoadByID();

            // A successful load that found no row means the ID is unknown; the message goes on the
            // roadway field.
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
                // A roadway counts as active when no expiry is set (the default date) or it
                // expires today or later, so one expiring today is still accepted.
                if (currentRoadway.ExpireDateTime == NullDefault.DateTimeDefault || currentRoadway.ExpireDateTime.Date >= ServerApplication.GetDateToday())
                {
                    // Only a non-negative start is required here; the start is not compared
                    // against the roadway's current extent.
                    if (m_dStart >= 0)
                    {
                        LResult += CheckForOpenWO_SR_INSP(currentRoadway, out bNoneOpen);
                        // When open items exist, the check has already opened the popup and the
                        // start is left unchanged.
                        if (bNoneOpen) LResult += AlterRoadwayStart();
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
                    sExpires = "ExpiredRoadway";
                    LResult += LoadLocalString(ref sExpires, sExpires);
                    LResult += SetValidationMessage("ebRoadway", sExpires);
                }
            }

            return LResult;
        }
        
        /// <summary>
        /// RuleClose.
        /// </summary>
        public Result RuleClose()
        {
            Result LResult = Result.Success;

            LResult += CloseModalView("AlterRoadwayStart");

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
            DBOperativeCollection oOpenWOSRCollection = new DBOperativeCollection();
            bNoneOpen = true;			
			
            // The shared counters are zeroed before the lookups so totals from an earlier check
            // can't block this one; the test below reads them only after every lookup has run.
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
            // Any single open item of any kind blocks the change and opens the 400 by 336 popup
            // titled with the localized OpenItems string.
            if (m_iOpenSR > 0 || m_iOpenWO > 0 || m_iOpenInsp > 0 || m_iOpenUsePermit > 0 || m_iOpenCDRBuilding > 0 || m_iOpenCDRLicense > 0 || m_iOpenCDRCase > 0 || m_iOpenCDRPlanning > 0 || m_iOpenCDRProject > 0)
            {
                bNoneOpen = false;
                string sTitle = "OpenItems";
                LResult += LoadLocalString(ref sTitle, sTitle);
                LResult += OpenModalWindow(PagePath + "/RoadwayTools/OpenItemsPopupPage.aspx", 400, 336, sTitle);
            }
            return LResult;
        }


        /// <summary>
        /// Applies the change using the roadway loaded by the rule and the converted m_dStart, so
        /// it depends on RuleAlterRoadwayStart having run; the view closes only when the roadway
        /// call succeeds and otherwise stays open with the failed result.
        /// </summary>
        public Result AlterRoadwayStart()
        {
            Result LResult = Result.Success;
            bool bHistory = (bool)GetControlValueContaining("cbRoadwayHistory");

            IRoadway oRoadwayBO = (IRoadway)CompList.GetByID("BO_Roadway");

            LResult += oRoadwayBO.AlterRoadwayStart(bHistory, CurrentUser, m_dStart);
            if (LResult.IsSuccess)
            {
                LResult += CloseView();
            }
            return LResult;
        }

		#endregion
	}
}
