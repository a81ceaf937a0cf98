/*
 * Searches roadway inspection-type observations for the base observation search applet, limited to
 * one inspection type.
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
	public class RWServiceObsSearchApplet : AssetObsSearchApplet
	{
		public RWServiceObsSearchApplet()
		{
		}

		protected override string m_MONIKER
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation"; }
		}

		protected override string m_BIND
		{
			get { return "RWServiceInspectionTypeObservation"; }
		}

		/// <summary>
		/// Adds one filter that matches the observation's inspection type against m_ParentKey, then
		/// lets the base search apply it as a where clause.
		/// </summary>
		public override Result PerformSearch()
		{
			Result myResult					= Result.Success;
			DBOperativeCollection operatives= new DBOperativeCollection();	
			
			operatives.Add(new IDOperativeByCommonID("AssetManagement.Roadway","RWServiceInspectionTypeObservation.InspectionType.InspectionType", m_ParentKey));
			myResult = myResult + PerformSearchAddingWhereOps(operatives);
			return myResult;
		}
	}
}
