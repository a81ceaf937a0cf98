/*
 * Roadway variant of the create-service-type-detail applet, which the roadway detail-page applet
 * names as the applet it creates details with. It supplies roadway type names for the detail link
 * and the detail popup, and registers one extra component under the ID ServiceInspDetail.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
    public class RWCreateServiceTypeDetailApplet : AssetCreateServiceTypeDetailApplet
	{
        protected override string m_MON_SERVINSPTYPEDETAIL
        {
            get { return "Welririx.AssetManagement.Roadway.ServiceInspTypeDetailLink"; }
        }
        protected override string m_APP_SERVDETAILPOP
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceDetailPopApplet"; }
        }

        /// <summary>
        /// Calls the base defaults first and then registers the roadway detail component; the
        /// Result returned is the one from the base call.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspDetail", "ServiceInspDetail");
            
            return myResult;
        }
	}
}
