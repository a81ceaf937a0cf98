/*
 * Points the base detail popup applet at the roadway inspection moniker and the roadway
 * page-select and create-detail applets, and registers a ServiceInspDetail component.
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
	public class RWServiceDetailPopApplet : AssetServiceDetailPopApplet
	{
		public RWServiceDetailPopApplet()
		{
		}

		protected override string m_MON_SERVINSPDETAIL
		{
			get { return "Welririx.AssetManagement.Roadway.RoadwayServiceInspection"; }
		}

		protected override string m_APP_SERVINSPDETAILPAGESEL
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceDetailPageSelectApplet"; }
		}

		protected override string m_APP_SERVINSPCREATEDETAIL
		{
			get { return "Welririx.AssetManagement.Roadway.RWCreateServiceTypeDetailApplet"; }
		}

		/// <summary>
		/// The ServiceInspDetail ID matches the binding name that RWServiceDetailPageSelectApplet
		/// returns.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			this.CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspDetail", "ServiceInspDetail");

			return result;
		}

	}
}
