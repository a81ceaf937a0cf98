/*
 * Roadway variant of the detail-page applet, opened for a Details node in the inspection-type
 * tree. It names the roadway create-detail applet and, after the base defaults, registers a
 * roadway collection of detail links under the ID DetailLinks.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
	public class RWServiceTypeDetailPageApplet : AssetServiceTypeDetailPageApplet
	{
        protected override string m_APP_CREATESERVDETAIL
        {
            get { return "Welririx.AssetManagement.Roadway.RWCreateServiceTypeDetailApplet"; }
        }

        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspTypeDetailLinkCollection", "DetailLinks");

            return myResult;
        }
	}
}
