using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.Search;
using Welririx.AssetManagement;


namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for ObsDegreeSearchApplet.
	/// </summary>
	public class ObsDegreeSearchApplet : Welririx.Search.SearchApplet
	{
		#region Private Declarations
		/// <summary>
		/// Inspection type that every search is limited to; it is kept in applet state under
		/// "PARENT_KEY" so it survives postbacks.
		/// </summary>
		private string m_ParentKey;
		/// <summary>
		/// Optional observation code filter, stored under "ObsCode"; null or blank means no code
		/// filter.
		/// </summary>
		private string m_ObsCode;
		#endregion
		#region Overrides
		/// <summary>
		///		Sets the default values for specific attributes of the Search.
		///		Note, these values are expected to be overridden by custom 
		///		settings depending on the applet to use the base search for.
		/// </summary>
		/// <returns>
		///		
		///		<para><b>
		///	      	Result.Success 
		///	   	</b></para>
		///		
		///		<para><b>
		///			Result.Failure
		///		</b></para>
		///		
		/// </returns>
		protected override Result SetDefaultValues()
		{
			Result rtnResult;
			rtnResult = base.SetDefaultValues();

			// Specify the default Search Components to be used for populating the list to pick components upon.
			// The User has access to all the Domain and Compound Components.
			//
			CompList.Add("Welririx.AssetManagement.Roadway.ConditionInspectionTypeObservationDegree",
					"ConditionInspectionTypeObservationDegree");
			// This means the selection includes all the Property Fields from all the Domain & Compound Components.

			return rtnResult;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		protected override Result RetrieveStateSettings()
		{
			Result rtnResult;

			rtnResult = base.RetrieveStateSettings();
			// The state keys here must match those in SaveStateSettings and CleanUpStateSettings,
			// or the filters are lost between requests.
			m_ParentKey = (string)GetStateValue("PARENT_KEY");
			m_ObsCode = (string)GetStateValue("ObsCode");
			return rtnResult;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="final"></param>
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
			SaveStateValue("PARENT_KEY", m_ParentKey);
			SaveStateValue("ObsCode", m_ObsCode);
		}

		/// <summary>
		/// Called to clean up custom state settings
		/// </summary>

		protected override void CleanUpStateSettings()
		{		
			base.CleanUpStateSettings();
			ClearStateValue("PARENT_KEY");
			ClearStateValue("ObsCode");
		}


		/// <summary>
		///		Returns the URL of the Page that will be used to display the 
		///		compound components, search criteria and the search results.
		/// </summary>
		protected override string PageUrl 
		{ 
			get { return PagePath+"/Inspections/ObsDegreeSearch.ascx"; }
		}
		#endregion

		public Result InitView(string inspType,string obsCode)
		{
			// Fields are set before InitView loads the form so that a search run during loading
			// already sees the filters.
			m_ParentKey = inspType;
			m_ObsCode = obsCode;
  		return InitView(true,true,PageUrl); //switch out of edit and load 
		}	

		public override Result PerformSearch()
		{
			Result rtnResult = Result.Success;
			DBOperativeCollection dbOpColl = new DBOperativeCollection();
			dbOpColl.Add(new IDOperativeByCommonID("AssetManagement.Roadway", 
				"ConditionInspectionTypeObservationDegree.ObservationDefinitionKey.InspectionType.InspectionType",
				m_ParentKey));
			// A null, empty or whitespace-only code adds no condition, so results cover every
			// observation of the inspection type.
			if(null != m_ObsCode && "" != m_ObsCode.Trim())
			{
			  dbOpColl.Add(new IDOperativeByCommonID("AssetManagement.Roadway", 
				  "ConditionInspectionTypeObservationDegree.ObservationDefinitionKey.ObservationCode",
			  	m_ObsCode));
			}
			// The inspection type condition is always added, even when m_ParentKey is null.
			rtnResult += PerformSearchAddingWhereOps(dbOpColl);
			return rtnResult;

		}


	}
}
