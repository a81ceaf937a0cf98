using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web; 
using Welririx.Search; 

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for ObsFeatureSearchApplet.
	/// </summary>
	public class ObsFeatureSearchApplet : Welririx.Search.SearchApplet
	{
		#region Private Declarations
		/// <summary>
		/// Inspection type that the feature observation search is limited to; it is kept in applet
		/// state under "PARENT_KEY".
		/// </summary>
		private string m_ParentKey;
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
			CompList.Add("Welririx.AssetManagement.Roadway.FeatureInspectionTypeObservation",
					"FeatureInspectionTypeObservation");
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
			// The key "PARENT_KEY" must match the one used in SaveStateSettings and
			// CleanUpStateSettings.
			m_ParentKey = (string)GetStateValue("PARENT_KEY");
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
		}

		/// <summary>
		/// Called to clean up custom state settings
		/// </summary>

		protected override void CleanUpStateSettings()
		{		
			base.CleanUpStateSettings();
			ClearStateValue("PARENT_KEY");
		}


		/// <summary>
		///		Returns the URL of the Page that will be used to display the 
		///		compound components, search criteria and the search results.
		/// </summary>
		protected override string PageUrl 
		{ 
			get { return PagePath+"/Inspections/ObsFeatureSearch.ascx"; }
		}
		#endregion
		/// <summary>
		/// User controls will then call this method.
		/// </summary>
		/// <param name="inspType"> The inspectiontype of the observation features we want to search</param>
		/// <returns></returns>
		public Result InitView(string inspType)
		{
			// The key is set before the form loads because InitialLoad runs PerformSearch, which
			// reads it.
			m_ParentKey = inspType; // we will stick this in the Applets state

			 //switch out of edit and load 
			return InitView(true,false, PagePath+"/Inspections/ObsFeatureSearch.ascx");
	
		}	

		/// <summary>
		/// After the form loads, a search runs at once so results show without user input; it is
		/// skipped if loading fails, and that failure is returned.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result rtnResult = Result.Success;
			//load the form
			rtnResult = base.InitialLoad();
 			//now that we have loaded the form we have something to show so
 			//perform a search with no filters to get the searchresults field
 			//populated 
			if(rtnResult.IsSuccess)
 				rtnResult = PerformSearch();
		
			return rtnResult;
		}

		public override Result PerformSearch()
		{
			Result rtnResult = Result.Success;
			DBOperativeCollection dbOpColl = new DBOperativeCollection();
			// The only added condition is the inspection type, so the results list every feature
			// observation of that type.
			dbOpColl.Add(new IDOperativeByCommonID("AssetManagement.Roadway", 
				"FeatureInspectionTypeObservation.InspectionType.InspectionType",
				m_ParentKey));
			rtnResult += PerformSearchAddingWhereOps(dbOpColl);
			return rtnResult;

		}



	}
}
