/*
 * Roadway variant of the observation info applet, shown for an Observation group node in the
 * inspection-type tree. It names the roadway observation type and the roadway observation detail
 * popup. It registers a roadway observation collection and a single observation under the IDs held
 * in the inherited m_CL_SERVINSPTYPEOBS and m_CL_OBSERVATION.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Querying;
using Welririx.Core.Querying.Filtering;
using Welririx.Core.Querying.Sorting;
using Welririx.Core.ServerApplication;
using Welririx.Core.Security;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
    public class RWServiceInspTypeObsInfoApplet : AssetServiceInspTypeObsInfoApplet
	{
        protected override string m_MON_SERVINSPTYPEOBS
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation"; }
        }
        protected override string m_APP_SERVDETAILPOP
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceObsDetailPopApplet"; }
        }

        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservationCollection", m_CL_SERVINSPTYPEOBS);
            base.CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation", m_CL_OBSERVATION);

            return myResult;
        }
	}
}
