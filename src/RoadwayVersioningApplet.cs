/*
 * Runs the window that creates a new version of a roadway. InitView loads the roadway into the
 * component list and opens the page. InitialLoad labels each copy checkbox with how many items of
 * that kind the roadway has. VersionSaveRule reads the checked options into a VersionDetails, asks
 * the roadway to version itself, and then closes the window.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Staff.Web;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Web;
using Welririx.Location;
using Welririx.Security;
using Welririx.Core.Prefs;


namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Summary description for RoadwayVersioniong.
    /// </summary>
    public class RoadwayVersioningApplet : ChildVisualApplet
    {
        #region Private Variables

        /// <summary>
        /// The checkbox IDs and label string keys share one order, which VersionSaveRule indexes 0
        /// to 5 and SetLabels matches case by case; reordering one array without updating the other
        /// code mislabels or mixes up the options.
        /// </summary>
        private String[] CheckboxIDs = { "CopyAssets", "CopyAttributes", "CopyElements", "CopyLanes", "CopyMarkings", "CopyDistMarkers" };
        private String[] Labels = { "CopyAssets", "CopyAttributes", "CopyElements", "CopyLanes", "CopyMarkings", "CopyDistMarkers" };
        #endregion

        // the url to load the aspx file
        protected override string PageUrl
        {
            get
            {
                return base.PagePath + "/RoadwayVersioning.aspx";
            }
        }
        /// <summary>
        /// Initialize the view to gather Copy Rules
        /// </summary>
        /// <param name="roadwayKey"></param>
        /// <returns></returns>
        public Result InitView(int roadwayKey)
        {
            // The roadway registered in SetDefaultValues is loaded first, and += merges the window
            // result into the load result.
            Result rslt = Result.Success;
            IRoadway theRoadway = this.CompList.GetById<IRoadway>("Roadway");
            theRoadway.AssetKey = roadwayKey;
            rslt = theRoadway.LoadByKey();

            rslt += this.OpenWindow(PageUrl, 400, 400);
            return rslt;
        }

        /// <summary>
        /// Set default Values
        /// </summary>
        /// <returns></returns>
        protected override Result SetDefaultValues()
        {
            // Registers the Roadway component under the ID that InitView, InitialLoad and both
            // rules fetch.
            Result resultCode = base.SetDefaultValues();

            CompList.Add(NewComponent<IRoadway>(), "Roadway");

            return resultCode;
        }

        protected override Result InitialLoad()
        {
            Result rslt = base.InitialLoad();
            IRoadway theRoadway = this.CompList.GetById<IRoadway>("Roadway");

            // The labels need the roadway already loaded by InitView, since the counts come from
            // its collections.
            rslt = SetLabels(theRoadway);
            return rslt;
        }


        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }


        public Result VersionSaveRule()
        {
            Result rslt = Result.Success;
            IRoadway theRoadway = this.CompList.GetById<IRoadway>("Roadway");

            VersionDetails vd = new VersionDetails();

            vd.CopyAssets = this.GetControlValue<bool>(CheckboxIDs[0]);
            vd.CopyAttributes = this.GetControlValue<bool>(CheckboxIDs[1]);
            vd.CopyElements = this.GetControlValue<bool>(CheckboxIDs[2]);
            vd.CopyLanes = this.GetControlValue<bool>(CheckboxIDs[3]);
            vd.CopyMarkings = this.GetControlValue<bool>(CheckboxIDs[4]);
            vd.CopyDistanceMarkers = this.GetControlValue<bool>(CheckboxIDs[5]);
            
           
            // On success the window closes and passes back the roadway's key; a failure leaves the
            // window open.
            rslt = theRoadway.VersionRoadway(theRoadway, vd);
            if (rslt.IsSuccess)
            {
                rslt += CloseView(true, theRoadway.AssetKey);
            }

            return rslt;
        }





        public Result VersionCancelRule()
        {

            IRoadway theRoadway = this.CompList.GetById<IRoadway>("Roadway");

            // Closes with no key and no callback, unlike a save.
            return this.CloseView(false);
        }

        /// <summary>
        /// Counts each related collection of the roadway in the order of CheckboxIDs, formats the
        /// matching localized label with that count, and sets it as the checkbox text; a checkbox
        /// not found on the page is skipped. For example, a roadway with 12 lanes gets the
        /// CopyLanes label filled with "12".
        /// </summary>
        private Result SetLabels(IRoadway RW)
        {
            Result rslt = Result.Success;
            int count = 0;
            for (int i = 0; i < 6; i++)
            {
                String text;
                Welririx.UI.Web.Controls.CheckBox cb;
                switch (i)
                {
                    // Retrieve the count of items in each collection
                    case 0:
                        count = RW.RoadwayAssets(true).Count;
                        break;
                    case 1:
                        count = RW.Attributes(true).Count;
                        break;
                    case 2:
                        count = RW.Elements(true).Count;
                        break;
                    case 3:
                        count = RW.Lanes(true).Count;
                        break;
                    case 4:
                        count = RW.Markings(true).Count;
                        break;
                    case 5:
                        count = RW.AttachedDistanceMarkers(true).Count;
                        break;
                    default: count = 0;
                        break;
                }
                text = LoadLocalString(Labels[i],count.ToString());
                cb = FindControl<Welririx.UI.Web.Controls.CheckBox>(CheckboxIDs[i]);
                if (cb != null)
                {
                    cb.Text = text;
                }

            }
            return rslt;
        }


    }

}
