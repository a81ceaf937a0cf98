/*
 * Roadway variant of the inspection index info applet, opened for an Index group node in the
 * roadway inspection-type tree. It reports the roadway asset type and the roadway index type name.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Querying;
using Welririx.Core.Querying.Filtering;
using Welririx.Core.ServerApplication;
using Welririx.Core.Security;
using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
	public class RWServiceInspIndexInfoApplet : AssetServiceInspIndexInfoApplet
	{
        protected override int m_AssetType
        {
            get
            {
                return (int)AssetTypes.ROADWAY;
            }
        }
        protected override string m_MON_SERVINSPNDX
        {
            get { return "Welririx.AssetManagement.Roadway.ServiceInspectionTypeIndex"; }
        }
        
        /// <summary>
        /// Runs the base defaults first, then registers a roadway index collection under the ID
        /// InspIndexes; the Result returned is the one from the base call.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result myResult = base.SetDefaultValues();

            base.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionTypeIndexCollection", "InspIndexes");
            
            return myResult;
        }
	}
}
