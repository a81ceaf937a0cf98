/*
 * Supplies the roadway observation moniker, plus the same page-select and create-detail applet
 * names that RWServiceDetailPopApplet uses, to the base observation detail popup; it adds no
 * behavior of its own.
 */
using Welririx.Services;
using Welririx.Core;
using Welririx.Common;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.AssetManagement;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class RWServiceObsDetailPopApplet : AssetServiceObsDetailPopApplet
	{
		public RWServiceObsDetailPopApplet()
		{
		}

		protected override string m_MON_SERVINSPOBS
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionObservation"; }
		}

		protected override string m_APP_SERVINSPDETAILPAGESEL
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceDetailPageSelectApplet"; }
		}

		protected override string m_APP_SERVINSPCREATEDETAIL
		{
			get { return "Welririx.AssetManagement.Roadway.RWCreateServiceTypeDetailApplet"; }
		}

	}
}
