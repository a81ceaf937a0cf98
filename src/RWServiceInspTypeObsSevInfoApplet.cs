/*
 * Roadway variant of the severity info applet, shown for a Severities node in the inspection-type
 * tree. It names the roadway severity type and, after the base defaults, registers a roadway
 * severity collection under the ID ObsSeverity.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Querying;
using Welririx.Core.Querying.Filtering;
using Welririx.Core.Querying.Sorting;
using Welririx.Core.ServerApplication;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
    public class RWServiceInspTypeObsSevInfoApplet : AssetServiceInspTypeObsSevInfoApplet
	{
        protected override string m_MON_SERVINSPTYPEOBSEV
        {
            get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverity"; }
        }

        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverityCollection", "ObsSeverity");
            
            return myResult;
        }
	}
}
