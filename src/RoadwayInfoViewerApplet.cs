/*
 * Drives a web page that shows one roadway asset: it loads the roadway, keeps its key, a start and
 * end distance in feet, a view width and a set of date ranges in page state, and hands them to a
 * child viewer applet that draws the view. Each InitView overload ends in the four-argument
 * version, which clamps the distance range and opens or switches to the viewer page. InitialLoad
 * runs when that page loads and starts the child viewer, or fills in the expire confirmation page.
 * The action-menu rules then read the saved roadway key to activate, expire, edit or version the
 * roadway, or to open create applets, and most of them refresh the child viewer when they finish.
 */
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Prefs;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.WorkManagement;
using System;

namespace Welririx.AssetManagement.Roadway
{
  /// <summary>Summary description for RoadwayInfoViewerApplet.</summary>
  public class RoadwayInfoViewerApplet : AssetInfoViewerApplet
  {
    /// <summary>
    /// Used as the component ID of the roadway in CompList, as the asset name passed to
    /// InitInfoViewer and as the preference section name for the saved view group.
    /// </summary>
    private const string m_ASSET = "Roadway";

    #region SetDefaultValues

    /// <summary>
    /// Registers two components in CompList under the IDs "Roadway" and "Asset". InitView,
    /// InitialLoad, ActivateRWRule, OnCreateNewVersion and ReturnFromVersioning look them up by
    /// those IDs, so this has to run before any of them. The result of the base call is returned;
    /// an exception from the component setup is shown in an error box.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result result = Result.Success;
      try
      {
        result = base.SetDefaultValues();

        // Reinitialize the CompList to avoid holding too many concurrent database threads
        if (base.CompList != null)
        {
          base.CompList.Clear();
        }

        // Add Components using the new naming convention
        base.CompList.Add(base.NewComponent("Welririx.AssetManagement.Roadway.Roadway", base.Context.CurrentUser), m_ASSET);
        // The "Asset" component shares the roadway's key; InitView sets it and InitialLoad uses it
        // for access rights and menu building.
        base.CompList.Add(base.NewComponent("Welririx.AssetManagement.Asset"), "Asset");
      }
      catch (Exception x)
      {
        // Open error dialog
        this.OpenErrorBox(x);
      }
      return result;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// This method initializes the View. It is different from InitView(int objKey, 
    /// double startpoint, double endpoint, bool bOpenWindow) in that it takes the objKey
    /// and determines the endpoint from the Roadway information.
    /// </summary>
    /// <param name="RoadwayKey"></param>
    /// <returns></returns>
    public Result InitView(int RoadwayKey)
    {
      // Loads the roadway so the full extent can be passed on: with StartDistanceFeet 100 and
      // RoadwayLengthInFeet 5000 the view covers 100 to 5100 feet. The LoadByKey result is
      // replaced by the result of the InitView call, and the view always opens in a new window.
      Result result = Result.Success;

      var p_objRoadway = this.NewComponent<IRoadway>();
      p_objRoadway.AssetKey = RoadwayKey;
      result = p_objRoadway.LoadByKey();
      double endpoint = p_objRoadway.RoadwayLengthInFeet + p_objRoadway.StartDistanceFeet;
      result = this.InitView(RoadwayKey, p_objRoadway.StartDistanceFeet, endpoint, true);

      return result;
    }

    /// <summary>
    /// This method initializes the View. 
    /// </summary>
    /// <param name="objKey"></param>
    /// <param name="startpoint"></param>
    /// <param name="endpoint"></param>
    /// <param name="bOpenWindow"></param>
    /// <param name="noNextPrev">To suppress the nextprev buttons for full asset access</param>
    /// <returns></returns>
    public Result InitView(int objKey, double startpoint, double endpoint, bool bOpenWindow, bool noNextPrev)
    {
      // The flag is read back in InitialLoad, which removes the next and previous asset buttons
      // when it is true. It is saved before the delegation because the other overloads do not
      // touch it.
      this.SaveStateValue("noNextPrev", noNextPrev);
      return this.InitView(objKey, startpoint, endpoint, bOpenWindow);
    }

    /// <summary>
    /// This method initializes the View. 
    /// </summary>
    /// <param name="objKey"></param>
    /// <param name="startpoint"></param>
    /// <param name="endpoint"></param>
    /// <returns></returns>
    public Result InitView(int objKey, double startpoint, double endpoint)
    {
      // Shows the view in the current page rather than in a new window.
      return this.InitView(objKey, startpoint, endpoint, false);
    }

    /// <summary>
    /// This method initializes the View. 
    /// </summary>
    /// <param name="objKey"></param>
    /// <param name="startpoint"></param>
    /// <param name="endpoint"></param>
    /// <param name="bOpenWindow"></param>
    /// <returns></returns>
    public override Result InitView(int objKey, double startpoint, double endpoint, bool bOpenWindow)
    {
      // Loads the roadway into the registered component, saves the key, width, clamped range and
      // today's date in state, and then either opens RoadwayInfoViewer.aspx in a window or makes
      // it the view page. InitialLoad reads these state values back when that page loads, so they
      // must all be saved before the page is shown. A failed load shows the localized
      // "InfoViewerFailed" message instead of opening the page.
      Result result = Result.Success;
      string msg = "";

      // For the Roadway, Y is fixed at 686
      int viewHeight = 686;
      // A fixed width of 800 is used only when the system allows new windows and the caller asked
      // for one; otherwise the view takes the width of the current page.
      int viewWidth = (ServerApplication.SysConfig.OpenNewWindows && bOpenWindow) ? 800 : base.Page.ViewWidth;

      try
      {
        base.InitInfoViewer(objKey, m_ASSET);

        // Find sub-componets
        int key = objKey;

        IRoadway roadway = (IRoadway)base.CompList.GetByID(m_ASSET);
        roadway.AssetKey = key;
        result = roadway.LoadByKey();

        this.SaveStateValue("RoadwayKey", key);
        this.SaveStateValue("ViewWidth", viewWidth);

        // correct for endpoint greater than the roadway length
        IAsset asset = (IAsset)base.CompList.GetByID("Asset");
        // The asset component is given the same key so that InitialLoad can check access rights
        // and build the action menu for this roadway.
        asset.AssetKey = key;

        // An endpoint of 0 means the whole roadway, and anything beyond the end is clamped. With
        // start 100 and length 5000, an endpoint of 0 or 6000 both become 5100, while 4000 stays
        // as it is.
        if (endpoint == 0 || endpoint > (roadway.StartDistanceFeet + roadway.RoadwayLengthInFeet))
          endpoint = roadway.StartDistanceFeet + roadway.RoadwayLengthInFeet;

        // An inverted range falls back to the full roadway: start 3000 with end 2000 becomes 100
        // to 5100 for the roadway above. A startpoint that is not inverted is kept even if it lies
        // before the roadway start.
        if (endpoint < startpoint)
        {
          startpoint = roadway.StartDistanceFeet;
          endpoint = (startpoint + roadway.RoadwayLengthInFeet);
        }

        this.SaveStateValue("RWStart", startpoint);
        this.SaveStateValue("RWEnd", endpoint);

        // The view date starts as today; RefreshViewer later replaces it with the first entry of
        // the saved date ranges.
        this.SaveStateValue("ViewDate", ServerApplication.GetDateToday());

        if (result.IsSuccess)
        {
          // The same page path is used in both cases; only the way it is shown differs.
          if (bOpenWindow)
          {
            result = this.OpenWindow(this.PagePath + "/" + "RoadwayInfoViewer.aspx", viewWidth, viewHeight);
          }
          else
          {
            result = this.SetViewPage(this.PagePath + "/" + "RoadwayInfoViewer.aspx");
          }
        }
        else
        {
          ServerApplication.Strings.LoadLocalString(ref msg, "InfoViewerFailed");
          this.OpenMessageBox(msg);
        }
      }
      catch (Exception x)
      {
        base.OpenErrorBox(x);
      }
      return result;
    }

    #endregion

    /// <summary>
    /// Handles the load of either the expire confirmation page or the roadway viewer page, choosing
    /// by the name of the current view page. Both paths rely on the "Asset" component and on state
    /// saved by InitView, so the unboxing casts of "RoadwayKey", "RWStart", "RWEnd", "ViewWidth"
    /// and "ViewDate" fail if InitView has not run first.
    /// </summary>
    protected override Result InitialLoad()
    {
      Result result = Result.Success;

      IAsset asset = CompList.GetById<IAsset>("Asset");

      // This page is opened as a modal by RoadwayExpireRule; it is prefilled with the current user
      // and today's date, and it warns about open inspections and work orders before the user
      // confirms.
      if (base.Page.ViewPage.CompareTo("AssetExpireConfirm.aspx") == 0)
      {

        // Fill in with User and System Date
        asset.ExpiredBy.EmployeeID = this.CurrentUser.Employee.EmployeeID;
        asset.ExpireDate = ServerApplication.GetDateToday();

        // Update the controls
        this.SetControlValueContaining("ebExpiredBy", asset.ExpiredBy.EmployeeID);
        this.SetControlValueContaining("ebExpiredDate", asset.ExpireDate);

        // get the number of inspections and work orders + update 
        // interface if not zero
        int key = (int)base.GetStateValue("RoadwayKey");

        // A separate roadway instance is loaded here so the counts come from the stored record
        // rather than from the component held in CompList.
        IRoadway rw = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");

        rw.AssetKey = key;
        result += rw.LoadByKey();
        // A load that finds no record leaves both labels untouched.
        if (result.IsSuccess && !result.IsNoDataFound)
        {
          Label label = (Label)base.FindControl("lbInsp");

          int iOpenInspections = 0;
          foreach (IRoadwayServiceInspection item in rw.ServiceInspections)
          {
            // An inspection counts as open while its completion time is still the default value.
            if (item.CompletedDateTime == NullDefault.DateTimeDefault)
            {
              iOpenInspections++;
            }
          }

          // The label is only filled when at least one inspection is open, so a count of zero
          // leaves whatever text the page already has.
          if (label != null && iOpenInspections > 0)
          {
            string strMessage = "AssetNumOpenInspections";
            result += this.LoadLocalString(ref strMessage, "AssetNumOpenInspections", iOpenInspections.ToString());
            label.Text = strMessage;
          }

          // Open work orders are only counted for users licensed for work management; other users
          // see no work order warning.
          if (this.CurrentUser.HasLicense("Work Management"))
          {
            Label label1 = (Label)base.FindControl("lbWO");

            int iOpenWOs = 0;
            foreach (IWorkOrder item in rw.Asset.WorkOrders)
            {
              if (!item.IsCompleted)
              {
                iOpenWOs++;
              }
            }
            if (label1 != null && iOpenWOs > 0)
            {
              string strMessage = "AssetNumOpenWorkOrders";
              result += this.LoadLocalString(ref strMessage, "AssetNumOpenWorkOrders", iOpenWOs.ToString());
              label1.Text = strMessage;
            }
          }
        }
      }
      else
      {
        // Viewer page path: runs the base load, checks the form access rights for a roadway asset
        // and, only if those allow the viewer, starts the child viewer applet, applies the
        // noNextPrev flag, adds the CDR create entries and hides the versioning command when
        // needed.
        result = base.InitialLoad();

        // Get some values from state
        int key = (int)base.GetStateValue("RoadwayKey");
        double startpoint = (double)base.GetStateValue("RWStart");
        double endpoint = (double)base.GetStateValue("RWEnd");

        int iViewWidth = (int)base.GetStateValue("ViewWidth");

        DateTime dtViewDate = (DateTime)base.GetStateValue("ViewDate");

        string childError = null;
        bool bOpenViewer = false;

        // Check rights for launching the viewer
        if (result.IsSuccess)
        {
          // The asset type is set before the rights check so the check is made against roadway
          // rights.
          asset.AssetType.AssetType = (int)AssetTypes.ROADWAY;
          result = result + base.ManageTheFormsAccessRights(asset, out bOpenViewer);
        }

        // Start the applets
        if (bOpenViewer)
        {
          // The child viewer receives exactly five values in this order: key, start, end, view
          // width and view date.
          result = result + base.AddChildApplet("Welririx.AssetManagement.Roadway.ViewerCreatorApplet", ref childError, null, null, new object[5] { key, startpoint, endpoint, iViewWidth, dtViewDate });
          base.m_AssetCode = (int)AssetTypes.ROADWAY;

          // The flag is only present when the five-argument InitView saved it; a missing value
          // leaves the navigation buttons as they are.
          var nextPrev = this.GetStateValue("noNextPrev");
          if (nextPrev != null && (bool)nextPrev)
          {
            var page = this.Page as System.Web.UI.Page;
            if (page != null && page.Controls.Count > 0)
            {
              System.Web.UI.HtmlControls.HtmlForm form = null;
              // Only the first HtmlForm among the page's top-level controls is looked for, and the
              // bar is only changed when such a form exists.
              foreach (var control in page.Controls)
              {
                form = control as System.Web.UI.HtmlControls.HtmlForm;
                if (form != null)
                  break;
              }

              if (form != null)
              {
                var naviBar = this.Page.FindNaviBar();
                if (naviBar != null)
                {
                  Button prev = null;
                  Button next = null;
                  // The two buttons are only found inside the loop and removed after it, so the
                  // Items collection is not changed while it is being enumerated.
                  foreach (Button button in naviBar.Items)
                  {
                    if (button.PredefinedType == Button.PredefinedButtons.NextAsset)
                      next = button;

                    if (button.PredefinedType == Button.PredefinedButtons.PrevAsset)
                      prev = button;
                  }
                  if (prev != null)
                    naviBar.Items.Remove(prev);

                  if (next != null)
                    naviBar.Items.Remove(next);
                }
              }
            }
          }

          if (result.IsSuccess)
          {
            // CDR create entries are only added when everything before succeeded, and their result
            // is combined into the page result.
            result = result + this.AddCDRActionMenuItems(asset);
          }

          // For a roadway that is not the current version, the "mcVersion" command is hidden in
          // the Action button's menu, so a new version can only be started from a current record.
          if (result.IsSuccess && !asset.Detail.GetProperty<bool>("IsCurrent"))
          {
            Button action = this.FindControl<Button>("ActionBtn");
            if (action != null)
            {
              foreach (MenuCommand command in action.ContextMenu)
              {
                if (command.ID == "mcVersion")
                {
                  command.IsInitiallyVisible = false;
                  break;
                }
              }
            }
          }
        }
      }
      return result;
    }

    #region State Methods
    /// <summary>
    /// Clears every state value this class saves, including the date ranges written by
    /// RefreshViewer and ShowPrefsRule, before the base cleanup runs.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      this.ClearStateValue("RoadwayKey");
      this.ClearStateValue("RWStart");
      this.ClearStateValue("RWEnd");
      this.ClearStateValue("ViewWidth");
      this.ClearStateValue("WOStart");
      this.ClearStateValue("WOEnd");
      this.ClearStateValue("ViewDate");
      this.ClearStateValue("InspStart");
      this.ClearStateValue("InspEnd");
      this.ClearStateValue("noNextPrev");

      this.ClearStateValue("SRStart");
      this.ClearStateValue("SREnd");
      this.ClearStateValue("UsePermitStartDate");
      this.ClearStateValue("UsePermitEndDate");

      this.ClearStateValue("CDRBldgStartDate");
      this.ClearStateValue("CDRBldgEndDate");
      this.ClearStateValue("CDRLicStartDate");
      this.ClearStateValue("CDRLicEndDate");
      this.ClearStateValue("CDRCaseStartDate");
      this.ClearStateValue("CDRCaseEndDate");
      this.ClearStateValue("CDRPlanStartDate");
      this.ClearStateValue("CDRPlanEndDate");
      this.ClearStateValue("CDRProjStartDate");
      this.ClearStateValue("CDRProjEndDate");
      this.ClearStateValue("DateRangesValue");

      base.CleanUpStateSettings();
    }

    #endregion

    #region Refresh Methods

    /// <summary>
    /// Callback from the preferences applet and a pass-through to the child viewer. Only when
    /// exactly four values arrive are the start and end, at positions 1 and 2, stored, along with
    /// the date ranges; in every case all values are forwarded unchanged to the child's
    /// RefreshViewer.
    /// </summary>
    public Result RefreshViewer(params object[] parms)
    {
      if (parms.Length == 4)
      {
        this.SaveStateValue("RWStart", parms[1]);
        this.SaveStateValue("RWEnd", parms[2]);

        // The list holds 19 dates in the order ShowPrefsRule builds it: the view date, then start
        // and end pairs for work orders, inspections, service requests, use permits and the five
        // CDR families. Index 0 goes to "ViewDate", indexes 1 and 2 to "WOStart" and "WOEnd", and
        // so on up to 17 and 18 for "CDRProjStartDate" and "CDRProjEndDate".
        if (base.GetStateValue("DateRangesValue") != null)
        {
          var dateRanges = (System.Collections.Generic.List<DateTime>)base.GetStateValue("DateRangesValue");
          this.SaveStateValue("ViewDate", dateRanges[0]);
          this.SaveStateValue("WOStart", dateRanges[1]);
          this.SaveStateValue("WOEnd", dateRanges[2]);
          this.SaveStateValue("InspStart", dateRanges[3]);
          this.SaveStateValue("InspEnd", dateRanges[4]);
          this.SaveStateValue("SRStart", dateRanges[5]);
          this.SaveStateValue("SREnd", dateRanges[6]);
          this.SaveStateValue("UsePermitStartDate", dateRanges[7]);
          this.SaveStateValue("UsePermitEndDate", dateRanges[8]);
          this.SaveStateValue("CDRBldgStartDate", dateRanges[9]);
          this.SaveStateValue("CDRBldgEndDate", dateRanges[10]);
          this.SaveStateValue("CDRLicStartDate", dateRanges[11]);
          this.SaveStateValue("CDRLicEndDate", dateRanges[12]);
          this.SaveStateValue("CDRCaseStartDate", dateRanges[13]);
          this.SaveStateValue("CDRCaseEndDate", dateRanges[14]);
          this.SaveStateValue("CDRPlanStartDate", dateRanges[15]);
          this.SaveStateValue("CDRPlanEndDate", dateRanges[16]);
          this.SaveStateValue("CDRProjStartDate", dateRanges[17]);
          this.SaveStateValue("CDRProjEndDate", dateRanges[18]);
        }
        else
        {
          var dateRanges = base.GetStateValue<System.Collections.Generic.List<DateTime>>("DateRangesValue");
          // When no list is saved yet, a list is stored with 19 default dates so later reads find
          // every index from 0 to 18.
          for (int i = 0; i < 19; i++)
          {
            dateRanges.Add(NullDefault.DateTimeDefault);
          }
          this.SaveStateValue("DateRangesValue", dateRanges);
          
        }
      }

      VisualDelegate d = base.FindChild("Welririx.AssetManagement.Roadway.ViewerCreatorApplet");
      Result result = base.CallChildApplet(d, "RefreshViewer", parms);

      return result;
    }

    #endregion

    #region Preferences

    /// <summary>
    /// Collects the current view settings and opens the preferences applet with them, registering
    /// RefreshViewer as the callback that applies the user's choices. The key and range are unboxed
    /// from state, so InitView must have run; each date bound that is not in state falls back to
    /// the default date.
    /// </summary>
    public Result ShowPrefsRule()
    {
      Result result = Result.Success;

      int key = (int)base.GetStateValue("RoadwayKey");

      IRoadway rw = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
      rw.AssetKey = key;
      rw.LoadByKey();
      double startpoint = (double)base.GetStateValue("RWStart");
      double endpoint = (double)base.GetStateValue("RWEnd");

      // Each pair below follows the same pattern: both bounds start as the default date and are
      // replaced only by a value that is present in state.
      DateTime dtLowerWOBoundDate = NullDefault.DateTimeDefault;
      DateTime dtUpperWOBoundDate = NullDefault.DateTimeDefault;
      object objWOStart = base.GetStateValue("WOStart");
      if (objWOStart != null)
      {
        dtLowerWOBoundDate = (DateTime)objWOStart;
      }
      object objWOEnd = base.GetStateValue("WOEnd");
      if (objWOEnd != null)
      {
        dtUpperWOBoundDate = (DateTime)objWOEnd;
      }

      DateTime dtLowerInspBoundDate = NullDefault.DateTimeDefault;
      DateTime dtUpperInspBoundDate = NullDefault.DateTimeDefault;
      object objInspStart = base.GetStateValue("InspStart");
      if (objInspStart != null)
      {
        dtLowerInspBoundDate = (DateTime)objInspStart;
      }
      object objInspEnd = base.GetStateValue("InspEnd");
      if (objInspEnd != null)
      {
        dtUpperInspBoundDate = (DateTime)objInspEnd;
      }

      DateTime dtLowerSRBoundDate = NullDefault.DateTimeDefault;
      DateTime dtUpperSRBoundDate = NullDefault.DateTimeDefault;
      object objSRStart = base.GetStateValue("SRStart");
      if (objSRStart != null)
      {
        dtLowerSRBoundDate = (DateTime)objSRStart;
      }
      object objSREnd = base.GetStateValue("SREnd");
      if (objSREnd != null)
      {
        dtUpperSRBoundDate = (DateTime)objSREnd;
      }

      DateTime dtLowerUsePermitDate = NullDefault.DateTimeDefault;
      DateTime dtUpperUsePermitDate = NullDefault.DateTimeDefault;
      object objUsePermitStartDate = base.GetStateValue("UsePermitStartDate");
      if (objUsePermitStartDate != null)
      {
        dtLowerUsePermitDate = (DateTime)objUsePermitStartDate;
      }
      object objUsePermitEndDate = base.GetStateValue("UsePermitEndDate");
      if (objUsePermitEndDate != null)
      {
        dtUpperUsePermitDate = (DateTime)objUsePermitEndDate;
      }

      DateTime dtLowerCDRBldgDate = NullDefault.DateTimeDefault;
      DateTime dtUpperCDRBldgDate = NullDefault.DateTimeDefault;
      object objCDRBldgStartDate = base.GetStateValue("CDRBldgStartDate");
      if (objCDRBldgStartDate != null)
      {
        dtLowerCDRBldgDate = (DateTime)objCDRBldgStartDate;
      }
      object objCDRBldgEndDate = base.GetStateValue("CDRBldgEndDate");
      if (objCDRBldgEndDate != null)
      {
        dtUpperCDRBldgDate = (DateTime)objCDRBldgEndDate;
      }

      DateTime dtLowerCDRLicDate = NullDefault.DateTimeDefault;
      DateTime dtUpperCDRLicDate = NullDefault.DateTimeDefault;
      object objCDRLicStartDate = base.GetStateValue("CDRLicStartDate");
      if (objCDRLicStartDate != null)
      {
        dtLowerCDRLicDate = (DateTime)objCDRLicStartDate;
      }
      object objCDRLicEndDate = base.GetStateValue("CDRLicEndDate");
      if (objCDRLicEndDate != null)
      {
        dtUpperCDRLicDate = (DateTime)objCDRLicEndDate;
      }

      DateTime dtLowerCDRCaseDate = NullDefault.DateTimeDefault;
      DateTime dtUpperCDRCaseDate = NullDefault.DateTimeDefault;
      object objCDRCaseStartDate = base.GetStateValue("CDRCaseStartDate");
      if (objCDRCaseStartDate != null)
      {
        dtLowerCDRCaseDate = (DateTime)objCDRCaseStartDate;
      }
      object objCDRCaseEndDate = base.GetStateValue("CDRCaseEndDate");
      if (objCDRCaseEndDate != null)
      {
        dtUpperCDRCaseDate = (DateTime)objCDRCaseEndDate;
      }

      DateTime dtLowerCDRPlanDate = NullDefault.DateTimeDefault;
      DateTime dtUpperCDRPlanDate = NullDefault.DateTimeDefault;
      object objCDRPlanStartDate = base.GetStateValue("CDRPlanStartDate");
      if (objCDRPlanStartDate != null)
      {
        dtLowerCDRPlanDate = (DateTime)objCDRPlanStartDate;
      }
      object objCDRPlanEndDate = base.GetStateValue("CDRPlanEndDate");
      if (objCDRPlanEndDate != null)
      {
        dtUpperCDRPlanDate = (DateTime)objCDRPlanEndDate;
      }

      DateTime dtLowerCDRProjDate = NullDefault.DateTimeDefault;
      DateTime dtUpperCDRProjDate = NullDefault.DateTimeDefault;
      object objCDRProjStartDate = base.GetStateValue("CDRProjStartDate");
      if (objCDRProjStartDate != null)
      {
        dtLowerCDRProjDate = (DateTime)objCDRProjStartDate;
      }
      object objCDRProjEndDate = base.GetStateValue("CDRProjEndDate");
      if (objCDRProjEndDate != null)
      {
        dtUpperCDRProjDate = (DateTime)objCDRProjEndDate;
      }

      // A missing grid view ID is passed on as an empty string rather than null.
      string gridViewID = (string)base.GetStateValue("ROWP");
      if (gridViewID == null)
        gridViewID = string.Empty;

      // -1 stands for "no saved view group" when the user has no preference stored under this
      // asset's section.
      int savedViewGroupKey = -1;
      UserPreferences prefs = base.CurrentUser.Preferences;
      object objSavedViewGroupKey = prefs.Get("Welririx8", RoadwayInfoViewerApplet.m_ASSET, "ViewGroupKey");
      if (objSavedViewGroupKey != null)
      {
        savedViewGroupKey = (int)objSavedViewGroupKey;
      }

      DateTime dtViewDate = (DateTime)base.GetStateValue("ViewDate");

      // The order of these 19 entries is the contract with RefreshViewer, which reads them back by
      // index; adding, removing or reordering an entry here must be matched there.
      System.Collections.Generic.List<DateTime> prefDates = new System.Collections.Generic.List<DateTime>();
      prefDates.Add(dtViewDate);
      prefDates.Add(dtLowerWOBoundDate);
      prefDates.Add(dtUpperWOBoundDate);
      prefDates.Add(dtLowerInspBoundDate);
      prefDates.Add(dtUpperInspBoundDate);
      prefDates.Add(dtLowerSRBoundDate);
      prefDates.Add(dtUpperSRBoundDate);
      prefDates.Add(dtLowerUsePermitDate);
      prefDates.Add(dtUpperUsePermitDate);
      prefDates.Add(dtLowerCDRBldgDate);
      prefDates.Add(dtUpperCDRBldgDate);
      prefDates.Add(dtLowerCDRLicDate);
      prefDates.Add(dtUpperCDRLicDate);
      prefDates.Add(dtLowerCDRCaseDate);
      prefDates.Add(dtUpperCDRCaseDate);
      prefDates.Add(dtLowerCDRPlanDate);
      prefDates.Add(dtUpperCDRPlanDate);
      prefDates.Add(dtLowerCDRProjDate);
      prefDates.Add(dtUpperCDRProjDate);
      // The list is stored before the child opens so RefreshViewer finds it when the callback
      // arrives.
      this.SaveStateValue("DateRangesValue", prefDates);

      result =   result
               + base.CallChildApplet("Welririx.AssetManagement.Roadway.ViewerPrefsApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshViewer), key, startpoint, endpoint, gridViewID, savedViewGroupKey, prefDates);

      return result;
    }

    #endregion

    #region Action Menu Rules

    #region Change Status

    /// <summary>
    /// A roadway that is not the current version asks for confirmation first, with Yes preselected,
    /// and activates only from the message box callback; a current roadway is activated at once by
    /// passing "Yes" directly.
    /// </summary>
    public Result ActivateRWRule()
    {
      Result result = Result.Success;

      IRoadway rw = this.CompList.GetById<IRoadway>(RoadwayInfoViewerApplet.m_ASSET);

      if (!rw.IsCurrent)
      {
        string strPrompt = base.LoadLocalString("ActivateAssetPrompt");
        result = this.OpenMessageBox(strPrompt, Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.YesNo,
                                     new EventDelegate(this.ActivateRoadway), Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Yes);
      }
      else
      {
        result = this.ActivateRoadway("Yes");
      }
      return result;
    }


    /// <summary>
    /// Activates the roadway only when the first value is "yes" in any letter case; a null or other
    /// answer does nothing and returns Success. The first value must be present, since vals[0] is
    /// read without a length check.
    /// </summary>
    public Result ActivateRoadway(params object[] vals)
    {
      Result result = Result.Success;

      string answer = string.Empty;
      if (vals[0] != null)
      {
        answer = Converter.CastToString(vals[0]);
      }

      if (answer.ToUpper() == "YES")
      {
        int key = (int)base.GetStateValue("RoadwayKey");

        IRoadway rw = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");

        rw.AssetKey = key;
        result = rw.LoadByKey();
        if (result.IsSuccess)
        {
          // Activation clears the expire date to the default value and the expiring employee to an
          // empty ID.
          rw.ExpireDateTime = NullDefault.DateTimeDefault;
          rw.ExpiredBy.EmployeeID = string.Empty;
          // Begin, update and commit run under the transaction name "rwActivate". A failed update
          // is rolled back, a failed begin skips the update, and the success message and viewer
          // refresh only follow a successful commit.
          result = result + rw.BeginTransaction("rwActivate");
          if (result.IsSuccess)
          {
            result = result + rw.Update();
            if (result.IsSuccess)
            {
              result = result + rw.CommitTransaction("rwActivate");
              if (result.IsSuccess)
              {
                string message = base.LoadLocalString("RoadwayIDActivated", rw.ID);
                this.Page.AddCommand(new CmdSetPageLevelMsg(string.Empty, message, true));
                result = result + this.RefreshRoadwayViewer();
              }
            }
            else
            {
              result = result + rw.RollBackTransaction("rwActivate");
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Opens the expire confirmation page as a 400 by 350 modal only when the roadway has no expire
    /// date yet; an already expired roadway only gets the "RoadwayAlreadyExpired" message. A load
    /// that finds no record does neither.
    /// </summary>
    public Result RoadwayExpireRule()
    {
      Result result = Result.Success;
      int key = (int)base.GetStateValue("RoadwayKey");

      IRoadway rw = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
      rw.AssetKey = key;
      result += rw.LoadByKey();
      if (result.IsSuccess && !result.IsNoDataFound)
      {
        DateTime expireDate = rw.ExpireDateTime;

        if (expireDate == NullDefault.DateTimeDefault)
        {
          result = this.OpenModalWindow(this.PagePath + "/" + @"../AssetManagementApplet/AssetExpireConfirm.aspx", 400, 350, "Asset Expire Confirm");
        }
        else
        {
          this.OpenMessageBox(base.LoadLocalString("RoadwayAlreadyExpired"));
        }
      }

      return result;
    }

    /// <summary>
    /// Expects exactly two values, the expiring employee ID and the expire date, in that order; any
    /// other count, or null, leaves the roadway unchanged and returns the load result.
    /// </summary>
    public override Result ExpireAsset(params object[] vals)
    {
      Result result = Result.Success;

      try
      {
        IAsset asset = (IAsset)base.CompList.GetByID("Asset");

        // New Roadway Component
        int key = (int)base.GetStateValue("RoadwayKey");

        IRoadway rw = (IRoadway)base.NewComponent("Welririx.AssetManagement.Roadway.Roadway");

        rw.AssetKey = key;
        result += rw.LoadByKey();
        if (result.IsSuccess && !result.IsNoDataFound)
        {
          if (vals != null && vals.Length == 2)
          {
            rw.ExpiredBy.EmployeeID = (string)vals[0];
            rw.ExpireDateTime = (DateTime)vals[1];

            // Update the roadway
            result = rw.BeginTransaction("UpdateRoadway");
            // Each step replaces the result rather than adding to it, so the returned result
            // reflects the last step that ran.
            if (result.IsSuccess)
            {
              result = rw.Update();
            }

            // A failure of either the begin or the update step leads to the rollback; the refresh
            // and page message only follow a successful commit.
            if (result.IsSuccess)
            {
              result = rw.CommitTransaction("UpdateRoadway");
              if (result.IsSuccess)
              {
                string message = base.LoadLocalString("RoadwayIDExpired", rw.ID);
                this.Page.AddCommand(new CmdSetPageLevelMsg(string.Empty, message, true));
                result = result + this.RefreshRoadwayViewer();
              }
            }
            else
            {
              rw.RollBackTransaction("UpdateRoadway");
            }
          }
        }
      }
      catch (Exception x)
      {
        this.OpenErrorBox(x);
      }

      return result;
    }

    #endregion

    #region Maintain

    /// <summary>
    /// Opens the roadway edit applet for the saved key with no callback, so the viewer is not
    /// refreshed when it closes.
    /// </summary>
    public Result OnRoadwayEdit()
    {
      int key = (int)base.GetStateValue("RoadwayKey");

      Result result = base.CallChildApplet("Welririx.AssetManagement.Roadway.CreateRoadwayApplet", null, key);

      return result;
    }

    #endregion

    #region Create Action Related

    #region Legacy Create Rules
    /// <summary>
    /// Unlike OnCreateServiceInsp, no callback is passed, so the viewer is not refreshed
    /// afterwards.
    /// </summary>
    public Result CreateServInspRule()
    {
      int key = (int)base.GetStateValue("RoadwayKey");

      return base.CallChildApplet("Welririx.AssetManagement.Roadway.RWCreateServiceInspApplet", null, key);
    }

    /// <summary>
    /// Passes an empty string before the key, the same arguments OnCreateWO uses, but without the
    /// refresh callback.
    /// </summary>
    public Result CreateRWWORule()
    {
      int key = (int)base.GetStateValue("RoadwayKey");

      return base.CallChildApplet("Welririx.WorkManagement.CreateWorkOrderApplet", null, "", key);
    }
    #endregion

    #endregion

    #endregion

    #region Legacy Methods

    /// <summary>
    /// Only roadway attribute components are handled; any other component returns Success without
    /// doing anything.
    /// </summary>
    public Result OnClickViewEditAttribute(Welririx.Core.Business.IComponent p_oComp)
    {
      Result result = Result.Success;

      //Show pop up to edit Attributes
      if (p_oComp is IRWAttribute)
      {
        var oAttr = (IRWAttribute)p_oComp;

        // The selection is two strings: "AttributeType." followed by the attribute type key, and
        // the attribute's own key, for example "AttributeType.3" and "17".
        var objSelectRecords = new object[] { "AttributeType." + oAttr.AttributeDefinition.AttributeTypeKey, oAttr.RoadwayAttributeKey.ToString() };
        result += VisualApplet.CallEventProc(this.VContext, "EditFeature", null,
                                                   objSelectRecords);

        var roadwayApplet = base.FindChild("Welririx.AssetManagement.Roadway.ViewerCreatorApplet");
        // The same selection is then sent to the child viewer, and the method returns this second
        // call's result, replacing the first.
        result = VisualApplet.CallEventProc(roadwayApplet.AppletID, roadwayApplet.Moniker, "EditFeature", null, null,
                                                    this.Page, null, objSelectRecords);
      }
      return result;
    }

    /// <summary>
    /// Opens the work order creation applet for this roadway and refreshes the child viewer through
    /// RefreshRoadwayViewer when it returns.
    /// </summary>
    public override Result OnCreateWO()
    {
      Result result = Result.Success;
      int key = (int)base.GetStateValue("RoadwayKey");

      result = base.CallChildApplet("Welririx.WorkManagement.CreateWorkOrderApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), "", key);

      return result;
    }

    /// <summary>
    /// Same pattern as OnCreateWO, for a service inspection.
    /// </summary>
    public override Result OnCreateServiceInsp()
    {
      Result result = Result.Success;
      int key = (int)base.GetStateValue("RoadwayKey");

      result = base.CallChildApplet("Welririx.AssetManagement.Roadway.RWCreateServiceInspApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key);

      return result;
    }

    /// <summary>
    /// Creates a new Service Request
    /// </summary>
    /// <returns></returns>
    public override Result OnCreateSR()
    {
      // Passes the roadway key and true to the call-taking applet, with the viewer refreshed on
      // return.
      Result result = Result.Success;
      int key = (int)base.GetStateValue("RoadwayKey");

      result = base.CallChildApplet("Welririx.CRM.TakeACallApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key, true);

      return result;
    }

    /// <summary>
    /// Adds one entry to the Action button's menu for each of six CDR product families, but only
    /// where the user holds that family's access right and the family's template setup loads with
    /// ShowAsset set. One template setup instance is reused, with the family changed before each
    /// load. The returned result is the last load that ran, or Success when the user holds none of
    /// the rights or the bar or button is missing.
    /// </summary>
    private Result AddCDRActionMenuItems(IAsset oAsset)
    {
      Result r = Result.Success;

      // Each number is the access right checked before the matching family's entry below.
      int intBldAccessRight = 1007;
      int intCasAccessRight = 1349;
      int intLicAccessRight = 4543;
      int intPlnAccessRight = 1601;
      int intProAccessRight = 3007;
      int intPmtAccessRight = 6474;

      NavigationBar navbar = base.FindControl<NavigationBar>("NavigationBar1");
      if (navbar != null)
      {
        Button menuHome = null;
        foreach (Button button in navbar.Items)
        {
          if (button.PredefinedType == Button.PredefinedButtons.Action)
          {
            menuHome = button;
            break;
          }
        }
        // Without an Action button no entries are added and Success is returned.
        if (menuHome != null)
        {
          Welririx.CDR.ITemplateSetup tempSetup;
          MenuCommand menu;

          tempSetup = this.NewComponent<Welririx.CDR.ITemplateSetup>();
          menu = new MenuCommand();

          if (CurrentUser.HasAccess(intBldAccessRight))
          {
            tempSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.Building;
            r = tempSetup.LoadByKey();
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              if (tempSetup.ShowAsset)
              {
                menu = new MenuCommand();
                // The menu ID names the command and ServerRule names the OnCDRAction method that
                // runs when it is chosen; the other five entries follow the same pairing.
                menu.ID = "mcCreateCDRBldg";
                menu.DisplayText = ServerApplication.Strings.LoadLocalString("CreateBuilding_Action", oAsset);
                menu.ServerRule = "OnCDRAction_CreateBldg";
                menuHome.ContextMenu.Add(menu);
              }
            }
          }

          if (CurrentUser.HasAccess(intCasAccessRight))
          {
            tempSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.CodeEnforcement;
            r = tempSetup.LoadByKey();
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              if (tempSetup.ShowAsset)
              {
                menu = new MenuCommand();
                menu.ID = "mcCreateCDRCase";
                menu.DisplayText = ServerApplication.Strings.LoadLocalString("CreateCase_Action", oAsset);
                menu.ServerRule = "OnCDRAction_CreateCase";
                menuHome.ContextMenu.Add(menu);
              }
            }
          }

          if (CurrentUser.HasAccess(intLicAccessRight))
          {
            tempSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.BusinessLicense;
            r = tempSetup.LoadByKey();
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              if (tempSetup.ShowAsset)
              {
                menu = new MenuCommand();
                menu.ID = "mcCreateCDRLic";
                menu.DisplayText = ServerApplication.Strings.LoadLocalString("CreateLicense_Action", oAsset);
                menu.ServerRule = "OnCDRAction_CreateLic";
                menuHome.ContextMenu.Add(menu);
              }
            }
          }

          if (CurrentUser.HasAccess(intPlnAccessRight))
          {
            tempSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.Planning;
            r = tempSetup.LoadByKey();
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              if (tempSetup.ShowAsset)
              {
                menu = new MenuCommand();
                menu.ID = "mcCreateCDRPlan";
                menu.DisplayText = ServerApplication.Strings.LoadLocalString("CreatePlanning_Action", oAsset);
                menu.ServerRule = "OnCDRAction_CreatePlan";
                menuHome.ContextMenu.Add(menu);
              }
            }
          }

          if (CurrentUser.HasAccess(intProAccessRight))
          {
            tempSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.Project;
            r = tempSetup.LoadByKey();
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              if (tempSetup.ShowAsset)
              {
                menu = new MenuCommand();
                menu.ID = "mcCreateCDRProj";
                menu.DisplayText = ServerApplication.Strings.LoadLocalString("CreateProject_Action", oAsset);
                menu.ServerRule = "OnCDRAction_CreateProj";
                menuHome.ContextMenu.Add(menu);
              }
            }
          }

          if (CurrentUser.HasAccess(intPmtAccessRight))
          {
            tempSetup.CDRProductFamily = Welririx.CDR.CDRProductFamily.Use;
            r = tempSetup.LoadByKey();
            if (r.IsSuccess && !r.IsNoDataFound)
            {
              if (tempSetup.ShowAsset)
              {
                menu = new MenuCommand();
                menu.ID = "mcCreateCDRUse";
                menu.DisplayText = ServerApplication.Strings.LoadLocalString("CreateUse_Action", oAsset);
                menu.ServerRule = "OnCDRAction_CreateUse";
                menuHome.ContextMenu.Add(menu);
              }
            }
          }
        }
      }
      return r;
    }

    #region CDR create actions
    // Creates a new building from the roadway record
    public override Result OnCDRAction_CreateBldg()
    {
      // Each CDR create action passes the roadway key and true to its applet, with the viewer
      // refreshed on return.
      int key = (int)base.GetStateValue("RoadwayKey");

      Result result = base.CallChildApplet("Welririx.CDR.Building.BuildingApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key, true);

      return result;
    }

    // Creates a new Business License from the roadway record
    public override Result OnCDRAction_CreateLic()
    {
      int key = (int)base.GetStateValue("RoadwayKey");

      Result result = base.CallChildApplet("Welririx.CDR.BusinessLicense.BusinessLicenseApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key, true);

      return result;
    }

    // Creates a new Code Enforcement record from the roadway record
    public override Result OnCDRAction_CreateCase()
    {
      // This applet receives the same two values in the opposite order: true first, then the key.
      int key = (int)base.GetStateValue("RoadwayKey");
      Result result = base.CallChildApplet("Welririx.CDR.CodeEnforcement.CreateCodeEnforcementApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), true, key);

      return result;
    }

    /// <summary>
    /// This event occurs when the planning menu option is selected from the menu
    /// </summary>
    /// <returns></returns>
    public override Result OnCDRAction_CreatePlan()
    {
      // Same arguments as the building action: key, then true.
      int key = (int)base.GetStateValue("RoadwayKey");
      Result result = base.CallChildApplet("Welririx.CDR.Planning.PlanningApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key, true);
      return result;
    }

    /// <summary>
    /// This event occurs when the project menu option is selected from the menu
    /// </summary>
    /// <returns></returns>
    public override Result OnCDRAction_CreateProj()
    {
      // Same arguments as the building action: key, then true.
      int key = (int)base.GetStateValue("RoadwayKey");
      Result result = base.CallChildApplet("Welririx.CDR.Project.ProjectApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key, true);
      return result;
    }

    /// <summary>
    /// This event occurs when the use menu option is selected from the menu
    /// </summary>
    /// <returns></returns>
    public override Result OnCDRAction_CreateUse()
    {
      // Same arguments as the building action: key, then true.
      int key = (int)base.GetStateValue("RoadwayKey");
      Result result = base.CallChildApplet("Welririx.CDR.Use.UseApplet", new Welririx.UI.Web.Events.EventDelegate(this.RefreshRoadwayViewer), key, true);

      return result;
    }


    #endregion

    #endregion

    #region RefreshRoadwayViewer

    /// <summary>
    /// Asks the child viewer to redraw with its own settings; the values passed in are ignored.
    /// When no child viewer is running, Success is returned without doing anything.
    /// </summary>
    public Result RefreshRoadwayViewer(params object[] val)
    {
      Result r = Result.Success;
      VisualDelegate child = base.FindChild("Welririx.AssetManagement.Roadway.ViewerCreatorApplet");
      if (child != null)
      {
        r = VisualApplet.CallEventProc(child.AppletID, child.Moniker, "RefreshViewer", null, null, this.Page, null, null);
      }
      return r;
    }

    #endregion

    /// <summary>
    /// Starts the versioning applet with the key of the roadway held in CompList and handles its
    /// return in ReturnFromVersioning.
    /// </summary>
    public Result OnCreateNewVersion()
    {
      IRoadway rw = this.CompList.GetById<IRoadway>(RoadwayInfoViewerApplet.m_ASSET);

      var parms = new object[1];
      parms[0] = rw.AssetKey;
      Result result = base.CallChildApplet("Welririx.AssetManagement.Roadway.RoadwayVersioningApplet", new EventDelegate(this.ReturnFromVersioning), parms);
      return result;
    }

    /// <summary>
    /// Receives the key of the version the versioning applet produced as its first value. The key
    /// is saved to state even when it is zero or unchanged, but the roadway is only reloaded, the
    /// viewer redrawn and the success message shown when the key is positive and differs from the
    /// loaded one: going from 42 to 57 does all three, while 0 or 42 does none of them.
    /// </summary>
    public Result ReturnFromVersioning(params object[] val)
    {
      Result r = Result.Success;

      IRoadway rw = this.CompList.GetById<IRoadway>(RoadwayInfoViewerApplet.m_ASSET);

      int newKey = Converter.CastToInt(val[0]);
      this.SaveStateValue("RoadwayKey", newKey);

      if (newKey > 0 && rw.AssetKey != newKey)
      {
        rw.AssetKey = newKey;
        r = rw.LoadByKey();

        VisualDelegate child = base.FindChild("Welririx.AssetManagement.Roadway.ViewerCreatorApplet");
        if (child != null)
        {
          // The viewer child gets the new key together with the roadway's start and end in feet
          // so it can redraw for the new version.
          r = r + VisualApplet.CallEventProc(child.AppletID, child.Moniker, "RefreshViewerForNewRoadway", null, null, this.Page, null, newKey, rw.StartDistanceFeet, rw.StartDistanceFeet + rw.RoadwayLengthInFeet);
        }
        r = r + this.Page.AddCommand(new CmdSetPageLevelMsg(string.Empty, this.LoadLocalString("VersioningSuccessful"), true));
      }

      return r;
    }
  }
}
