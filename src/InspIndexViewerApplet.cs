using System;
using System.Collections;
using Welririx.AssetManagement;
using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Security;
using Welririx.Configuration;
using Welririx.Configuration.Validator;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// InspIndexViewerApplet is used to show inspection model on linear graph;
	/// under different unit of measure;
	/// show index value chart;
	/// and trigger the update of that point;
	/// or edit index custom attributes;
	/// </summary>
	public class InspIndexViewerApplet : Welririx.AssetManagement.LinearAssetViewerApplet
	{
		#region Construction

		//construct default page
		protected const string m_constDefaultPage = "/InspIndexViewer.ascx";

		//asset key
		private int intKey;
		//start point
		private string startPoint;
		//end 
		private string endPoint;
		//completed date
		private DateTime completeDate;
		//display ruler
		private string measureRuler;
		//selected inspection type
		private System.Collections.ArrayList inspections;

		//max width of the division control
		private int viewWidth;

		//the net string that contains the view width
		private string stateString;

		//from feet
		private string fromFt;
		//to feet
		private string toFt;
		//row position
		private string rowp;

		#endregion

		#region method Override

		protected override string GetViewerControlId()
		{
			return "ConditionViewer";
		}

		protected override string GetAssetMoniker()
		{
			return "Welririx.AssetManagement.Roadway.Roadway";
		}

		protected override string GetContainerControlId()
		{
			return "RoadwayInspContainer";
		}

		protected override string PageUrl
		{
			get
			{
				return PagePath + m_constDefaultPage;
			}
		}

		/// <summary>
		/// when load the viewer do some default settings
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result loResult = Result.Success;

			try
			{
				loResult = base.SetDefaultValues ();

				if (CompList != null)
					CompList.Clear ();

			}
			catch (Exception exp)
			{
				OpenErrorBox (exp);
			}

			return loResult;
		}

		/// <summary>
		/// retrieve the state settings from state management
		/// </summary>
		/// <returns></returns>
		protected override Result RetrieveStateSettings ()
		{
			Result loResult = base.RetrieveStateSettings ();

			// Each value here must be saved under the same key in SaveStateSettings, or the cast
			// fails or yields null on the next request; a missing value-type entry throws on the
			// unboxing cast.
			intKey = (int)GetStateValue ("RoadwayKey");
			startPoint = (string)GetStateValue ("RWStart");
			endPoint = (string)GetStateValue ("RWEnd");
			measureRuler = (string)GetStateValue ("MeasureRuler");
			completeDate = (DateTime)GetStateValue ("CompleteDate");
			viewWidth = (int)GetStateValue("ViewWidth1");
			stateString = (string)GetStateValue("stateString");
			fromFt = (string)GetStateValue("FromFeet");
			toFt = (string)GetStateValue("ToFeet");
			rowp = (string)GetStateValue("ROWP");

			return loResult;
		}

		/// <summary>
		/// save the state settings to state management
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings (bool final)
		{
			base.SaveStateSettings (final);

			// Keys must match those read in RetrieveStateSettings and cleared in
			// CleanUpStateSettings; the three lists are kept in step by hand.
			SaveStateValue ("RoadwayKey", intKey);
			SaveStateValue ("RWStart", startPoint);
			SaveStateValue ("RWEnd", endPoint);
			SaveStateValue ("MeasureRuler", measureRuler);
			SaveStateValue ("CompleteDate", completeDate);
			SaveStateValue ("ViewWidth1", viewWidth);
			SaveStateValue("stateString", stateString);
			SaveStateValue("FromFeet", fromFt);
			SaveStateValue("ToFeet", toFt);
			SaveStateValue("ROWP", rowp);
		}

		/// <summary>
		/// remove related content stored in the state management
		/// </summary>
		protected override void CleanUpStateSettings ()
		{
			base.CleanUpStateSettings ();
			// Any key added to the save list must also be cleared here, or it carries over into
			// the next viewer session.
			ClearStateValue ("RoadwayKey");
			ClearStateValue ("RWStart");
			ClearStateValue ("RWEnd");
			ClearStateValue ("MeasureRuler");
			ClearStateValue ("CompleteDate");
			ClearStateValue("ViewWidth1");
			ClearStateValue("stateString");
			ClearStateValue("FromFeet");
			ClearStateValue("ToFeet");
			ClearStateValue("ROWP");
		}
		#endregion

		#region Public Method

		/// <summary>
		/// when click the Idx button from the menu toolbar
		/// </summary>
		/// <param name="oKey"></param>
		/// <param name="startpt"></param>
		/// <param name="endpt"></param>
		/// <param name="width"></param>
		/// <returns></returns>
		public Result InitView (int oKey, double startpt, double endpt, int width)
		{
			Result loResult = Result.Success;

			try
			{
				this.intKey = oKey;
				// Start and end are kept as strings with the current culture and parsed back with
				// Double.Parse, so both ends must run under the same culture.
				startPoint = startpt.ToString ();
				endPoint = endpt.ToString ();
				completeDate = ServerApplication.GetDateNow ();

				// This entry point always starts with the feet ruler; the Hashtable overload takes
				// the ruler from the caller.
				measureRuler = "Feet";
				viewWidth = width;

				SwapView ("RoadwayInspContainer", PageUrl);
			}
			catch (Exception exp)
			{
				OpenErrorBox (exp);
			}

			return loResult;
		}

		/// <summary>
		/// init the viewer from a context object menu
		/// </summary>
		/// <param name="myInfo"></param>
		/// <returns></returns>
		public Result InitView (Hashtable myInfo)
		{
			Result loResult = Result.Success;
			IRoadway myNewComp = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string strMsg="";

			try
			{
				// Each cast throws on a missing or wrongly typed entry, and the catch turns that
				// into an error box while still returning Success.
				this.intKey = (int) myInfo ["RoadwayKey"];
				startPoint = ((double) myInfo ["RoadwayStart"]).ToString ();
				endPoint = ((double) myInfo ["RoadwayEnd"]).ToString ();
				completeDate = (DateTime) myInfo ["Completed"];
				measureRuler = (string) myInfo ["Ruler"];

				inspections = (ArrayList) myInfo ["Inspections"];

				// A missing RenderMap entry leaves MapRegistered alone; only an explicit false
				// sets it.
				if (myInfo ["RenderMap"] != null && !((bool) myInfo ["RenderMap"]))
					this.SaveStateValue ("MapRegistered", true);
				// Without a positive page width the viewer is not swapped in and the user gets a
				// message instead.
				if (Page.ViewWidth > 0)
				{
					viewWidth = Page.ViewWidth;
					SwapView ("RoadwayInspContainer", PageUrl);
				}
				else
				{
					//set up a message that users need this
					ServerApplication.Strings.LoadLocalString (ref strMsg, myNewComp, "CheckViewWidth");
					OpenMessageBox (strMsg);
				}
			}
			catch (Exception exp)
			{
				OpenErrorBox (exp);
			}

			return loResult;
		}

		protected override Result InitializeViewer (LinearAssetViewer viewer)
		{
			IRoadway rw=(IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string strMsg = "";
			Result myResult = Result.Success;
			RoadwayConditionViewer CIviewer = viewer as RoadwayConditionViewer;

			//store all displaying inspections
			ArrayList myList = new ArrayList ();

			IRoadwayServiceInspectionCollection rswCol = (IRoadwayServiceInspectionCollection)NewComponent("Welririx.AssetManagement.Roadway.RoadwayServiceInspectionCollection", CurrentUser);
			rswCol.Asset = intKey;
			myResult = rswCol.Load ();

			// NoDataFound counts as success, so the code is checked as well to skip the loop on an
			// empty load.
			if (myResult.IsSuccess && myResult.Code != Result.NoDataFound.Code)
			{
				foreach (IRoadwayServiceInspection insp in rswCol)
				{
					// An inspection is skipped when it ends before the stretch start or lies
					// wholly past its end; overlapping inspections are kept.
					if (insp.LinearToFeet < Double.Parse(startPoint))
						continue;

					if (insp.LinearFromFeet > Double.Parse(endPoint) && insp.LinearToFeet > Double.Parse(endPoint))
						continue;

					int inspTypeKey = insp.InspectionType.InspectionTypeKey;
					int inspKey = insp.InspectionNumber;
					// Only inspections completed on or before completeDate are shown;
					// InitView(int, ...) sets that to now.
					if (insp.CompletedDateTime <= completeDate)
					{
						if (IsSelectedType (inspTypeKey))
						{
							CIviewer.AddInspectionType(inspTypeKey.ToString(), insp.InspectionType.InspectionType, FeatureRowType.RW_InspType);
							CIviewer.AddInspection(inspTypeKey.ToString(), inspKey.ToString(), insp.CompletedDateTime, insp.LinearFromFeet, insp.LinearToFeet, inspKey.ToString());
							// Inspection numbers collected here drive the per-inspection index
							// history loads below.
							myList.Add (inspKey);
						}
					}
				}

			}

			if (myResult.IsSuccess)
			{
				//first get the condition indexes
				IAssetInspectionIndexCollection assetinsp = (IAssetInspectionIndexCollection) NewComponent("Welririx.AssetManagement.AssetInspectionIndexCollection");
				if(assetinsp != null)
				{
					//currently should be 100
					assetinsp.AssetType = (int)AssetTypes.ROADWAY;
					myResult = assetinsp.Load ();
					if (myResult.IsSuccess && !myResult.IsNoDataFound)
					{
						foreach (IAssetInspectionIndex insIndex in assetinsp)
						{
							// Only indexes flagged for life history are added, and the history
							// loop below uses the same filter so data never refers to an unadded
							// index.
							if (insIndex.ShowLifeHistory == true)
							{
								CIviewer.AddConditionIndex(
										insIndex.InspectionIndexKey.ToString()
										, insIndex.InspectionIndex
										, insIndex.LowRange
										, insIndex.HighRange
										);
							}
						}

						// One history collection is loaded per listed inspection, so the number of
						// loads grows with the inspections shown.
						for (int i = 0; i < myList.Count; i++)
						{
							IConditionIndexHistoryCollection chCol = (IConditionIndexHistoryCollection)NewComponent("Welririx.AssetManagement.Roadway.ConditionIndexHistoryCollection", CurrentUser);
							chCol.Inspection = (int)myList [i];
							// myResult is overwritten on each pass, so a failed load of the last
							// inspection stops SetupViewer from running.
							myResult = chCol.Load ();

							if (myResult.IsSuccess && myResult.Code != Result.NoDataFound.Code)
							{
								foreach (IConditionIndexHistory chst in chCol)
								{
									if (chst.Index.ShowLifeHistory == true)
									{
										CIviewer.AddConditionIndexData(
												chst.Index.InspectionIndexKey.ToString(), 
												chst.DistanceFromFeet, 
												chst.DistanceToFeet, 
												chst.IndexValue, 
												chst.InspectionDate);
									}
								}
							}
						}

						ServerApplication.Strings.LoadLocalString(ref strMsg, rw, "InspIndexViewerApplet_ViewInsp");
						CIviewer.AddMenuCommand(true, strMsg, "ViewInspection", 0, 0);
					}
				}

			}

			// The viewer setup runs only when every load above succeeded.
			if (myResult.IsSuccess)
			{
				myResult = this.SetupViewer (CIviewer);
			}

			return myResult;
		}

		/// <summary>
		/// is the inspection type selected?
		/// </summary>
		/// <param name="inspTypeKey"></param>
		/// <returns></returns>
		private bool IsSelectedType (int inspTypeKey)
		{
			// A null or empty selection list means every inspection type is shown.
			bool selected = true;
			int tmp = 0;

			if((inspections != null) && (inspections.Count>0))
			{
				for(int i=0;i<inspections.Count;i++)
				{
					if((int)inspections[i]==inspTypeKey)
					{
						tmp=1;
						break;
					}
				}
				if(tmp!=1)
					selected=false;

			}
			return selected;
		}



		/// <summary>
		/// gets the first non-null entry in the given array.
		/// </summary>
		/// <typeparam name="T">The object type</typeparam>
		/// <param name="p">the array of arguments.</param>
		/// <returns></returns>
		private static T Nvl<T> (params T[] p) 
		{
			// Returns default(T) when all entries are null; the Debug.Assert only fires in debug
			// builds.
			System.Diagnostics.Debug.Assert (p.Length>0);
			for (int i = 0; i < p.Length; i++)
			{
				if (p[i]!=null)
				{
					return p[i];
				}
			}
			return default(T);
		}
		#endregion

	    #region " Static Methods "
	    /// <summary>
	    /// Converts a value from feet to another unit
	    /// </summary>
	    /// <param name="value">Value to be converted</param>
	    /// <param name="dstUnit">Destination UofM</param>
	    /// <returns></returns>
	    internal static double FromFeet(double value, LinearUnit dstUnit)
	    {
	        // Feet is the neutral unit in which all positions are stored.
	        LinearUnit srcUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("Feet"); //neutral Unit of Measure.
            
	        return UnitOfMeasure.Convert(value, srcUnit, dstUnit);
	    }

	    /// <summary>
	    /// Converts a value from another unit to feet
	    /// </summary>
	    /// <param name="value">Value to be converted</param>
	    /// <param name="srcUnit">Src UofM</param>
	    /// <returns></returns>
	    internal static double ToFeet(double value, LinearUnit srcUnit)
	    {
            LinearUnit dstUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("Feet"); //neutral Unit of Measure.

	        return UnitOfMeasure.Convert(value, srcUnit, dstUnit);
	    }
        /// <summary>
        /// Converts a value from feet to {uom}
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <param name="uom">Unit of measure to convert to</param>
        /// <returns></returns>
	    internal static double FromFeet(double value, string uom)
	    {
	        LinearUnit srcUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("Feet"); //neutral Unit of Measure.
	        LinearUnit dstUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(uom);

	        return UnitOfMeasure.Convert(value, srcUnit, dstUnit);
	    }
        /// <summary>
        /// Converts a value from {uom} to feet
        /// </summary>
        /// <param name="value">Value to be converted</param>
        /// <param name="uom">Unit of measure to convert from</param>
        /// <returns></returns>
	    internal static double ToFeet(double value, string uom)
	    {
	        LinearUnit dstUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("Feet"); //neutral Unit of Measure.
	        LinearUnit srcUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(uom);

	        return UnitOfMeasure.Convert(value, srcUnit, dstUnit);
	    }
	    #endregion

        /// <summary>
        /// after all data generated setup the viewer display
        /// </summary>
        /// <param name="CIviewer"></param>
        private Result SetupViewer(RoadwayConditionViewer CIviewer)
        {
            Result loResult = Result.Success;

            CIviewer.ControlActualWidth = viewWidth;

            IRoadway rw = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            rw.AssetKey = intKey;
            // Result uses +=, so a failure here is combined into loResult and skips the rest of
            // the setup.
            loResult += rw.LoadByKey();

            if (loResult.IsSuccess && !loResult.IsNoDataFound)
            {
                // Missing preferences default to feet for both rulers.
                string topRulerDefault = Nvl((string)CurrentUser.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure"),
                                             "Feet");
                string bottomRulerDefault = Nvl((string)CurrentUser.Preferences.Get("Welririx8", "Roadway", "BottomRulerUOM"),
                                               "Feet");

                // Distance marker units are not valid for the top ruler,
                // so fall back to the bottom ruler unit.
                if (topRulerDefault.StartsWith("DM:"))
                    topRulerDefault = bottomRulerDefault;

                LinearUnit topRuler = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(topRulerDefault);

                CIviewer.TopLineageRulerUnit = topRuler;
                CIviewer.BottomLineageRulerUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(bottomRulerDefault);

                CIviewer.NeutralUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("Feet");
                // Without a start point the view begins at 0; without an end point it runs the
                // full roadway length in feet.
                CIviewer.BeginLineage = 0;
                if (startPoint != null)
                    CIviewer.BeginLineage = Double.Parse(startPoint);
                   
                CIviewer.EndLineage = rw.RoadwayLengthInFeet;
                if (endPoint != null)
                    CIviewer.EndLineage = Double.Parse(endPoint);

                // Base scale of pixels per foot before zoom; a ZoomPercent of 200 doubles it to
                // 0.0027272727272727275.
                CIviewer.PixelsPerUnit = 0.0013636363636363637;

                //zoom handling
                object ozoom = this.CurrentUser.Preferences.Get("Welririx8", "Roadway", "ZoomPercent");
                // The preference may be stored as a string or a number; a non-numeric string
                // throws here.
                if (ozoom is string)
                    ozoom = Double.Parse((string)ozoom);
                if (ozoom != null)
                    CIviewer.PixelsPerUnit *= (Double)ozoom / 100.0;

                string linTitle = "Title_End_NoExpCurrent";
                // The title key depends on whether the roadway has an expiry date in the past and
                // whether it is current; no expiry date is treated as not expired.
                if (rw.ExpireDateTime != NullDefault.DateTimeDefault)
                {
                    if (rw.ExpireDateTime.Date < ServerApplication.GetDateToday())
                    {
                        if (rw.IsCurrent)
                            linTitle = "Title_End_ExpCurrent";
                        else
                            linTitle = "Title_End_ExpNoCurrent";
                    }
                    else
                    {
                        if (rw.IsCurrent)
                            linTitle = "Title_End_NoExpCurrent";
                        else
                            linTitle = "Title_End_NoExpNoCurrent";
                    }
                }
                else
                {
                    if (rw.IsCurrent)
                        linTitle = "Title_End_NoExpCurrent";
                    else
                        linTitle = "Title_End_NoExpNoCurrent"; 							
                }
                // Begin and end are shown in top ruler units with four decimals, e.g. 5280 feet as
                // 1.0000 when the top ruler is miles.
                CIviewer.RangeDescription =
                    LoadLocalString(linTitle,
                        FromFeet(CIviewer.BeginLineage, topRuler).ToString("0.0000"),  // Limit the output to four decimal places
                        topRuler.UnitName,
                        FromFeet(CIviewer.EndLineage, topRuler).ToString("0.0000"),
                        rw.Version.ToString()
                        );

                CIviewer.AssetKey = rw.AssetKey;

                //show or hide the GIS map; set it every time so that the user's setting is kept.
                bool showIt = true;
                object oo = this.CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowRoadwayMap");
                if (oo != null)
                    showIt = (bool)oo;
                // Set on every setup so the saved map preference is applied again after each
                // refresh.
                CIviewer.GISViewCollapsed = !showIt;
            }
            return loResult;
        }

		#region Event Method
		public Result ViewInspection (string inspType, string inspNumber)
		{
			Result myResult = Result.Success;

			// A null or blank inspection number does nothing and returns Success.
			if (inspNumber != null && inspNumber.Trim () != "")
			{
				// Throws FormatException on a non-numeric number; RefreshViewer is called back
				// when the child applet returns.
				int insKey = int.Parse (inspNumber);
				const string appletName = "Welririx.AssetManagement.Roadway.RWUpdateServiceInspApplet";
				EventDelegate myDel = new EventDelegate (RefreshViewer);
				myResult = CallChildApplet (appletName, myDel, insKey);
			}

			return myResult;
		}

		/// <summary>
		/// add a new condition index point in the position you clicked
		/// </summary>
		/// <param name="featureType"></param>
		/// <param name="featureId"></param>
		/// <returns></returns>
		public Result AddFeature (string featureType, string featureId)
		{
			// Left empty here; it only returns Success.
			Result lrResult = Result.Success;

			return lrResult;
		}

		/// <summary>
		/// edit the existing point in the locations
		/// </summary>
		/// <param name="featureType"></param>
		/// <param name="featureId"></param>
		/// <returns></returns>
		public Result EditFeature (string featureType, string featureId)
		{
			Result lrResult = Result.Success;

			return lrResult;
		}

		/// <summary>
		/// delete a point in the locations
		/// </summary>
		/// <param name="featureType"></param>
		/// <param name="featureId"></param>
		/// <returns></returns>
		public Result DeleteFeature (string featureType, string featureId)
		{
			Result lrResult = Result.Success;

			return lrResult;
		}

		/// <summary>
		/// Read the custom attributes' value into state management manually!
		/// when page back to in this applet and refresh the information in the viewer
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public Result RefreshViewer (params object[] parameters)
		{
			// With zero or one parameter only the viewer's state string is read back; with four,
			// the roadway key, range in feet and row position are taken; other counts change
			// nothing before the refresh.
			if (parameters.Length == 0)
			{
				stateString = (string)GetControlValueContaining("ConditionViewer");
			}
			else if (parameters.Length == 1)
			{
				stateString = (string)GetControlValueContaining("ConditionViewer");
			}
			else if (parameters.Length == 4)
			{
				int oKey = (int)parameters[0];
				// The key goes straight to state storage, not to intKey, so the next
				// RetrieveStateSettings picks it up.
				this.SaveStateValue("RoadwayKey", oKey);

				double from = (double)parameters[1];
				fromFt = from.ToString();

				double to = (double)parameters[2];
				toFt = to.ToString();

				rowp = (string)parameters[3];
			}
			return RefreshLinearViewer();
		}

		#endregion
	}
}
