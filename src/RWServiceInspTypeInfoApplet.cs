/*
 * Roadway variant of the inspection-type info applet, which the roadway inspection-type tree opens
 * for its RootNode. It supplies a fixed parent access group key, an access-group path under the
 * roadway inspections area, and the roadway inspection type name. After the base defaults, it
 * registers a single type component as InspType and a collection of them as InspTypes.
 */
using System.Web;
using System.Web.UI;
using Welririx.AssetManagement;
using Welririx.Core.Business;
using Welririx.Core.Querying;
using Welririx.Core.Querying.Filtering;
using Welririx.Core.Querying.Sorting;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.AssetManagement.Roadway
{
    public class RWServiceInspTypeInfoApplet : AssetServiceInspTypeInfoApplet
	{
        protected override int m_InspTypeParentAccessGroupKey
        {
            get { return 3885; }
        }
        protected override string m_InspTypeAccessGroupPath
        {
            get { return "Asset Management/Roadway/Inspections/"; }
        }
        protected override string m_MON_SERVINSPTYPE
        {
            get { return "Welririx.AssetManagement.Roadway.ServiceInspectionType"; }
        }
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionType", "InspType");
            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionTypeCollection", "InspTypes");

            return myResult;
        }
	}
}
