/*
 * Hosts a roadway inspection view as a child applet. It registers the inspection component and its
 * collection, and keeps the roadway key, start and end points, view width and a settings table in
 * view state across postbacks. InitView records the key, range and width and sets the view page,
 * and InitialLoad passes those four values to an index viewer child applet. ShowPrefsRule opens a
 * settings applet with RefreshViewer as its callback, and RefreshViewer reloads the child from the
 * settings table that SaveSettingInfo stores.
 */
using System;
using System.Collections;


using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;


using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
    public class RoadwayInspViewerApplet : ChildVisualApplet
    {
        /// <summary>
        /// Alias under which the single-inspection component is registered in CompList.
        /// </summary>
        const string m_CONDITION = "RoadwayServiceInspection";

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/RoadwayInspViewer.aspx";
            }
        }

        private int intKey = 0;
        private double startPoint = 0;
        private double endPoint = 0;

        private Hashtable settingInfo = null;
        private int viewWidth = 0;

        /// <summary>
        /// Sets the default values for the applet.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            try
            {
                result = base.SetDefaultValues();

                // Clearing after the base call drops any entries the base added, so the list ends
                // up holding just the two inspection registrations below.
                if (CompList != null)
                    CompList.Clear();

                CompList.Add("Welririx.AssetManagement.Roadway.RoadwayServiceInspection", m_CONDITION);
                CompList.Add("Welririx.AssetManagement.Roadway.RoadwayServiceInspectionCollection", "RoadwayServiceInsps");
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Restore the previous settings of the applet from the viewstate.
        /// This method is called for initial load and subsequent postbacks.
        /// </summary>
        protected override Result RetrieveStateSettings()
        {
            Result result = base.RetrieveStateSettings();
            // Each value is unboxed with the type it was saved with in SaveStateSettings, so key
            // names and types must stay in step with that method and with CleanUpStateSettings.
            intKey = (int)GetStateValue("RoadwayKey");
            startPoint = (double)GetStateValue("RWStart");
            endPoint = (double)GetStateValue("RWEnd");

            settingInfo = (Hashtable)GetStateValue("SettingInfo");
            viewWidth = (int)GetStateValue("ViewWidth1");
            return result;
        }

        /// <summary>
        /// Saves the current settings of the applet to the viewstate.
        /// This method is called in final load or after it has been modified.
        /// </summary>
        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);

            SaveStateValue("RoadwayKey", intKey);
            SaveStateValue("RWStart", startPoint);
            SaveStateValue("RWEnd", endPoint);
            SaveStateValue("SettingInfo", settingInfo);
            SaveStateValue("ViewWidth1", viewWidth);
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("RoadwayKey");
            ClearStateValue("RWStart");
            ClearStateValue("RWEnd");
            ClearStateValue("SettingInfo");
            ClearStateValue("ViewWidth1");

        }
        #region Custom Methods
        public Result InitView(int objKey, double startpoint, double endpoint)
        {
            Result result = Result.Success;
            // The key and range are stored before the width check, so they are kept even when the
            // view page is not set.
            intKey = objKey;
            startPoint = startpoint;
            endPoint = endpoint;

            IRoadway feature = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            string sErrorMsg = "";
            //Set the view width to perform map refresh
            if (Page.ViewWidth > 0)
            {
                //Saves the view width for later update of settings
                viewWidth = Page.ViewWidth;
                result = SetViewPage(PagePath + "/RoadwayInspViewer.aspx");
            }
            else
            {
                // Without a positive view width the page is not set and result stays Success; the
                // user only sees a localized message loaded through the roadway component.
                ServerApplication.Strings.LoadLocalString(ref sErrorMsg, feature, "ViewWidthSize");
                OpenMessageBox(sErrorMsg);
            }
            return result;
        }

        protected override Result InitialLoad()
        {
            string outputID = null;
            Result result = Result.Success;

            // The child receives key, start, end and width positionally in this order, taken from
            // fields set by InitView or restored from view state.
            result = AddChildApplet("Welririx.AssetManagement.Roadway.InspIndexViewerApplet", out outputID,
               null, null, new object[] { intKey, startPoint, endPoint, viewWidth });

            return result;
        }

        /// <summary>
        /// Builds a client script that publishes through dojo/topic only if cview and its require
        /// function exist. For example, PubSub("showmap", "GisImageContainer") publishes topic
        /// 'showmap' with data 'GisImageContainer'.
        /// </summary>
        private static CmdRenderScript PubSub(string topic, string data = "")
        {
            return new CmdRenderScript(string.Format("cview && cview.require && cview.require(['dojo/topic'], function (topic) {{topic.publish('{0}', '{1}')}});", topic, data));
        }
        /// <summary>
        /// Refreshes the data and good and bad views with the new settings.
        /// </summary>
        public Result RefreshViewer(params object[] parms)
        {
            Result result = Result.Success;

            // Until a non-empty settings table has been stored, nothing is reloaded and Success is
            // returned.
            if (settingInfo != null && settingInfo.Count > 0)
            {
                string childOutputID = null;

                // close callout if currently being shown as clicking refresh shouldn't show it
                Page.AddCommand(PubSub("hidemap", ""));
                // The flag is written into the stored table itself, so it remains false in the
                // settings saved to view state.
                settingInfo["RenderMap"] = false;
                result = AddChildApplet("Welririx.AssetManagement.Roadway.InspIndexViewerApplet", out childOutputID,
                   null, null, new object[] { settingInfo });

                // The map is shown again only when the child applet loaded successfully.
                if (result.IsSuccess)
                    Page.AddCommand(PubSub("showmap", "GisImageContainer"));
            }

            return result;
        }
        public Result ShowPrefsRule()
        {
            Result result = Result.Success;
            Hashtable inData = new Hashtable();
            inData.Add("RoadwayKey", intKey);
            inData.Add("RoadwayStart", startPoint);
            inData.Add("RoadwayEnd", endPoint);

            // The settings applet gets the range under RoadwayStart and RoadwayEnd, which differ
            // from the view-state keys. RefreshViewer is its callback, and the call's result is
            // combined into the returned result.
            result += CallChildApplet("Welririx.AssetManagement.Roadway.CondViewerSettingApplet",
                   new EventDelegate(RefreshViewer), new object[] { inData });

            return result;
        }
        public void SaveSettingInfo(Hashtable info)
        {
            // Stores the table reference, which RefreshViewer later uses and changes.
            settingInfo = info;
        }

        #endregion
    }//end of class RoadwayInspViewerApplet
}
