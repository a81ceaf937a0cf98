/*
 * Searches roadway observation severities for the base severity search applet, filtered by
 * inspection type and optionally by observation code.
 */
using System;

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
	public class RWServiceObsSeveritySearchApplet : AssetObsSeveritySearchApplet
	{
		public RWServiceObsSeveritySearchApplet()
		{
		}

		protected override string m_MONIKER
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverity"; }
		}

		protected override string m_BIND
		{
			get { return "RWServiceInspectionTypeObSeverity"; }
		}

		public override Result PerformSearch()
		{
			Result myResult					= Result.Success;
			DBOperativeCollection operatives= new DBOperativeCollection();		

			operatives.Add(new IDOperativeByCommonID("AssetManagement.Roadway","RWServiceInspectionTypeObSeverity.ObservationDefinitionKey.InspectionType.InspectionType", m_ParentKey));
			// The code filter is added only when m_ObsCode is non-null and not blank; with a null
			// or whitespace code, every severity of the inspection type matches.
			if(m_ObsCode!=null && m_ObsCode.Trim()!="")
			{
				operatives.Add(new IDOperativeByCommonID("AssetManagement.Roadway","RWServiceInspectionTypeObSeverity.ObservationDefinitionKey.ObservationCode", m_ObsCode));
			}

			myResult = myResult + PerformSearchAddingWhereOps(operatives);
			return myResult;
		}
	}
}
