/*
 * Merges two roadways into one after validation. The rule loads both roadways into the
 * BO_RWExpire1 and BO_RWExpire2 components, rejects missing or expired ones, and decides whether
 * the merged roadway keeps the first ID, the second ID or a new unused one. It then requires two
 * distinct roadways of the same roadway type with no open work items on either. A bSuccessful flag
 * gathers failures from the loading and ID checks, so their messages are all set in one pass
 * before any merge is tried. The chosen ID and the two keep-old-ID flags persist across server
 * trips through the state methods, and MergeRoadway passes them with both loaded roadways to the
 * merge call.
 */
using System;
using Welririx.AssetManagement;
using Welririx.AssetManagement.SearchOptions;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Configuration;
using Welririx.Security;
using Welririx.Security.ServerApplets;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
    /// The merge roadway tool, one of the roadway tools applets (derived from
	/// RoadwayToolsBaseApplet).
	/// </summary>
	public class MergeRoadwayToolApplet : RoadwayToolsBaseApplet
	{	
		#region variables
        // conversion multiplier
        private const double ftToMeter = 0.3048; 

        #endregion

        #region Variable definitions

        /// <summary>
        /// ID for the merged roadway as typed in ebNewRW; it may equal either source ID.
        /// </summary>
        private string m_sNewRoadwayID;
        /// <summary>
        /// Set when the new ID equals the first roadway's ID; after a rule run at most one of the
        /// two flags is true.
        /// </summary>
        private bool m_bUseOldIDFromRoad1;
        private bool m_bUseOldIDFromRoad2;

		#endregion

		#region Required base overrides

		/// <summary>
		/// Load up the view.
		/// </summary>
		public override Result InitView()
		{
			Result LResult = Result.Success;
		    LResult += SetViewPage(PagePath + "/RoadwayTools/MergeRoadwayToolPage.aspx");
			return LResult;
		}

		/// <summary>
		/// Perform initial load
		/// </summary>
		/// <returns>Result Status</returns>
		protected override Result InitialLoad()
		{
			Result LResult = Result.Success;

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

            // Clearing after the base call leaves exactly the two roadway components that the rule
            // and MergeRoadway fetch by ID.
            LResult += CompList.Clear();
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "BO_RWExpire1");
            CompList.Add("Welririx.AssetManagement.Roadway.Roadway", "BO_RWExpire2");

			return LResult;
		}

		#endregion

		#region State Settings Functionalities

        /// <summary>
        /// Saves the new roadway ID settings before a server trip is made.
        /// </summary>
        protected override void SaveStateSettings()
        {
            SaveStateValue("m_sNewRoadwayID", m_sNewRoadwayID);
            SaveStateValue("m_bUseOldIDFromRoad1", m_bUseOldIDFromRoad1);
            SaveStateValue("m_bUseOldIDFromRoad2", m_bUseOldIDFromRoad2);
            base.SaveStateSettings();
        }

        /// <summary>
        /// Retrieves the new roadway ID settings after a server trip is made.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result LResult = base.RetrieveStateSettings();

            // The casts expect values stored by SaveStateSettings on an earlier trip.
            m_sNewRoadwayID = (string)GetStateValue("m_sNewRoadwayID");
            m_bUseOldIDFromRoad1 = (bool)GetStateValue("m_bUseOldIDFromRoad1");
            m_bUseOldIDFromRoad2 = (bool)GetStateValue("m_bUseOldIDFromRoad2");

            return LResult; // return cumulative result
        }

        /// <summary>
        /// Clears the saved new roadway ID settings.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("m_sNewRoadwayID");
            ClearStateValue("m_bUseOldIDFromRoad1");
            ClearStateValue("m_bUseOldIDFromRoad2");
        }
		#endregion

		#region Rules

        /// <summary>
        /// RuleMergeRoadway.
        /// </summary>
        public Result RuleMergeRoadway()
        {
            Result LResult = Result.Success;
            
            string strMerge_Roadway;
            string strRoadway_With;
            // Set to false by a failed load, a missing or expired roadway, or an already used new
            // ID; the duplicate and type checks at the end run only while it is still true.
            bool bSuccessful = true;

            // IDs are later compared with ==, which for C# strings is an exact, case-sensitive
            // match, so IDs that differ only in case count as different roadways.
            strMerge_Roadway = GetControlValueContaining("ebMergeRW").ToString();
            strRoadway_With = GetControlValueContaining("ebWithRW").ToString();
            
            #region NEW_RW

            m_sNewRoadwayID = GetControlValueContaining("ebNewRW").ToString();

            #endregion

            IRoadway oMergeRoadwayBO = (IRoadway)CompList.GetByID("BO_RWExpire1");
            IRoadway oRoadwayBO = (IRoadway)CompList.GetByID("BO_RWExpire2");
            // A separate, unregistered component used only to test whether the new ID already
            // exists, so the two registered roadways keep their loaded data.
            IRoadway oTempRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");

            oMergeRoadwayBO.ID = strMerge_Roadway;
            LResult += oMergeRoadwayBO.LoadByID();
            // A failed load marks the rule unsuccessful but, unlike the not-found case, sets no
            // field message.
            if (!LResult.IsSuccess)
            {
                bSuccessful = false;
            }
            if (LResult.IsSuccess && LResult.IsNoDataFound)
            {
                bSuccessful = false;
                string sInvalidRW = "InvalidRoadway";
                LResult += LoadLocalString(ref sInvalidRW, sInvalidRW);
                LResult += SetValidationMessage("ebMergeRW", sInvalidRW);
            }
            else
            {
                // The default date means no expiry, and only dates before today fail, so a roadway
                // expiring today is not treated as expired.
                if (oMergeRoadwayBO.ExpireDateTime != NullDefault.DateTimeDefault)
                {
                    if (oMergeRoadwayBO.ExpireDateTime.Date < ServerApplication.GetDateToday())
                    {
                        // Expired RW prompt
                        bSuccessful = false;
                        string sInvalidRW = "ExpiredRoadway";
                        LResult += LoadLocalString(ref sInvalidRW, sInvalidRW);
                        LResult += SetValidationMessage("ebMergeRW", sInvalidRW);
                    }
                }
            }

            oRoadwayBO.ID = strRoadway_With;
            // The load result is added to the result so far, so messages or failures for the
            // first roadway are kept in the returned result.
            Result oWithResult = oRoadwayBO.LoadByID();
            LResult += oWithResult;
            // Checked on its own result rather than LResult, so a failure from the first roadway
            // isn't read as a failure of the second.
            if (!oWithResult.IsSuccess)
            {
                bSuccessful = false;
            }
            if (oWithResult.IsSuccess && oWithResult.IsNoDataFound)
            {
                bSuccessful = false;
                string sInvalidRW = "InvalidRoadway";
                LResult += LoadLocalString(ref sInvalidRW, sInvalidRW);
                LResult += SetValidationMessage("ebWithRW", sInvalidRW);
            }
            else
            {
                if (oRoadwayBO.ExpireDateTime != NullDefault.DateTimeDefault)
                {
                    if (oRoadwayBO.ExpireDateTime.Date < ServerApplication.GetDateToday())
                    {
                        // Expired RW prompt
                        bSuccessful = false;
                        string sInvalidRW = "ExpiredRoadway";
                        LResult += LoadLocalString(ref sInvalidRW, sInvalidRW);
                        LResult += SetValidationMessage("ebWithRW", sInvalidRW);
                    }
                }
            }

            #region NEW_RW

            // Reset on every run so a choice from an earlier submission doesn't carry into this
            // one.
            m_bUseOldIDFromRoad1 = false;                
            m_bUseOldIDFromRoad2 = false;


            // Example: merging R1 with R2 into R1 sets only the first flag and skips the lookup;
            // merging into R3 runs the lookup, and a found R3 fails with RoadwayIDAlreadyUsed. If
            // both source fields hold the same ID, only the first flag is set.
            if (m_sNewRoadwayID == strMerge_Roadway)
            {
                m_bUseOldIDFromRoad1 = true;
            }
            else if (m_sNewRoadwayID == strRoadway_With)
            {
                m_bUseOldIDFromRoad2 = true;
            }
            else
            {
                oTempRoadway.ID = m_sNewRoadwayID;
                Result oTempResult = oTempRoadway.LoadByID();
                LResult += oTempResult;
                
                // Only a successful load that found data means the ID is taken; a failed lookup is
                // added to the result but leaves bSuccessful unchanged.
                if (oTempResult.IsSuccess && !oTempResult.IsNoDataFound)
                {
                    bSuccessful = false;
                    string sExistingID = "RoadwayIDAlreadyUsed";
                    LResult += LoadLocalString(ref sExistingID, sExistingID);
                    LResult += SetValidationMessage("ebNewRW", sExistingID);
                }
            }
            #endregion
            
            if (bSuccessful)
            {
               
                // Merging a roadway with itself is rejected with a message on the second field,
                // and nothing further runs.
                if (strMerge_Roadway == strRoadway_With)
                {
                    string sDupeRW = "DuplicateRoad";
                    LResult += LoadLocalString(ref sDupeRW, sDupeRW);
                    LResult += SetValidationMessage("ebWithRW", sDupeRW);
                }
                else
                {
                    // Both roadways must share a roadway type key; the open-items check runs only
                    // after that match.
                    if (oMergeRoadwayBO.RoadwayDefinition.RoadwayTypeKey == oRoadwayBO.RoadwayDefinition.RoadwayTypeKey)
                    {
                        bool bNoneOpen;
                        LResult += CheckForOpenWO_SR_INSP(oMergeRoadwayBO, oRoadwayBO, out bNoneOpen);

						
						if (bNoneOpen)
						{
							LResult += MergeRoadway();
						}
                    }
                    else
                    {
                        string sRoadTypeMis = "RoadwayTypeMismatch";
                        LResult += LoadLocalString(ref sRoadTypeMis, sRoadTypeMis);
                        LResult += SetValidationMessage("ebWithRW", sRoadTypeMis);
                    }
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
            LResult += CloseModalView("MergeRoadway");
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
        ///  Checks both roadways for Open WO and SR and Inspections and opens a popup
        ///  with WO and SR IDs and respective Instructions.
        /// </summary>
        private Result CheckForOpenWO_SR_INSP(IRoadway oRoad1, IRoadway oRoad2, out bool bNoneOpen)
        {
		    Result LResult = Result.Success;
            DBOperativeCollection oOpenWOSRCollection = new DBOperativeCollection();
		    bNoneOpen = true;
    
	        // Counters are zeroed once, before the nine lookups for each roadway, and read only
	        // after all eighteen calls have run.
	        m_iOpenWO = 0;
			m_iOpenSR = 0;
			m_iOpenInsp = 0;
			m_iOpenUsePermit = 0;
			m_iOpenCDRBuilding = 0;
			m_iOpenCDRLicense = 0;
			m_iOpenCDRCase = 0;
			m_iOpenCDRPlanning = 0;
			m_iOpenCDRProject = 0;
			
	
			// Roadway 1
		    LResult += GetOpenWorkOrders(oRoad1.AssetKey);
	        LResult += GetOpenInspections(oRoad1);
		    LResult += GetOpenServiceRequests(oRoad1.AssetKey);
			LResult += GetOpenCDRUse(oRoad1.AssetKey);
			LResult += GetOpenCDRBuilding(oRoad1.AssetKey);
			LResult += GetOpenCDRLicense(oRoad1.AssetKey);
			LResult += GetOpenCDRCase(oRoad1.AssetKey);
			LResult += GetOpenCDRPlanning(oRoad1.AssetKey);
			LResult += GetOpenCDRProject(oRoad1.AssetKey);
		
			// Roadway 2
		    LResult += GetOpenWorkOrders(oRoad2.AssetKey);
	        LResult += GetOpenInspections(oRoad2);
		    LResult += GetOpenServiceRequests(oRoad2.AssetKey);
			LResult += GetOpenCDRUse(oRoad2.AssetKey);
			LResult += GetOpenCDRBuilding(oRoad2.AssetKey);
			LResult += GetOpenCDRLicense(oRoad2.AssetKey);
			LResult += GetOpenCDRCase(oRoad2.AssetKey);
			LResult += GetOpenCDRPlanning(oRoad2.AssetKey);
			LResult += GetOpenCDRProject(oRoad2.AssetKey);

			// Any nonzero counter stops the merge and opens the 400 by 336 popup titled with the
			// localized OpenItems string.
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
        /// Perform the merge function for the selected roadways in the current view.
        /// </summary>
        public Result MergeRoadway()
        {
            Result LResult = Result.Success;
            // The history checkbox value is passed to the merge call unchanged.
            bool bHistory = (bool)GetControlValueContaining("cbRoadwayHistory");
            IRoadway oRoadwayBO1 = (IRoadway)CompList.GetByID("BO_RWExpire1");
            IRoadway oRoadwayBO2 = (IRoadway)CompList.GetByID("BO_RWExpire2");

            // The merge is called on the first roadway with both roadways passed in, along with
            // the flags and new ID set by the rule, so it depends on RuleMergeRoadway having
            // loaded both components.
            LResult += oRoadwayBO1.MergeRoadway(bHistory, CurrentUser, oRoadwayBO1, oRoadwayBO2, m_bUseOldIDFromRoad1, m_bUseOldIDFromRoad2, m_sNewRoadwayID);

            // The view closes only on success; otherwise it stays open with the returned result.
            if (LResult.IsSuccess)
            {
                LResult += CloseView();
            }
            return LResult;
        }
		#endregion //Private methods
	}
}
