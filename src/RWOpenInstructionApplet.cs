/*
 * Roadway variant of the open-instruction applet whose only change is naming the roadway service
 * inspection type as the business type the base applet uses.
 */
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Querying;
using Welririx.Core.ServerApplication;

namespace Welririx.AssetManagement.Roadway
{
	public class RWOpenInstructionApplet : AssetOpenInstructionApplet
	{
        protected override string m_MON_SERVINSP
        {
            get { return "Welririx.AssetManagement.Roadway.ServiceInspectionType"; }
        }
	}
}
