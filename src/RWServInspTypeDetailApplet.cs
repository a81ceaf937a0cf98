/*
 * Roadway variant of the inspection-type detail applet that, after the base defaults are set,
 * registers the roadway service inspection type component under the ID InspType.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
	public class RWServInspTypeDetailApplet : AssetServInspTypeDetailApplet
	{
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionType", "InspType");
            
            return myResult;
        }
 	}
}
