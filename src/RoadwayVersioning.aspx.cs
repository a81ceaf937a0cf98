/*
 * Page class for the roadway versioning window; RoadwayVersioningApplet opens it and reads its
 * copy checkboxes, and the page does nothing on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Staff.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Location;
using Welririx.Security;
using Welririx.Core.Prefs;

namespace Welririx.AssetManagement.Roadway
{
    /// <summary>
    /// Summary description for RoadwayVersioning.
    /// </summary>
    public class RoadwayVersioning : Welririx.UI.Web.Controls.Page
    {


        protected void Page_Load(object sender, System.EventArgs e)
        {}
    }
}
