/*
 * Roadway variant of the observation detail applet, opened from the inspection-type tree for an
 * observation item; after the base defaults, it registers the roadway observation component under
 * the ID InspTypeObs.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
    public class RWServiceInspTypeObsDetailApplet : AssetServiceInspTypeObsDetailApplet
	{
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation", "InspTypeObs");

            return myResult;
        }
	}
}
