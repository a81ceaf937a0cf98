/*
 * Supplies the roadway service inspection detail moniker and its binding name, ServiceInspDetail,
 * to the base detail page selection applet.
 */
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Common;
using Welririx.Core.Business;
using Welririx.AssetManagement;

using Welririx.Services;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class RWServiceDetailPageSelectApplet : AssetServiceDetailPageSelectApplet
	{
		public RWServiceDetailPageSelectApplet()
		{
		}

		protected override string m_MONIKER
		{
			get { return "Welririx.AssetManagement.Roadway.ServiceInspDetail"; }
		}

		protected override string m_BIND
		{
			get { return "ServiceInspDetail"; }
		}
	}
}
