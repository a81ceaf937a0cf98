/*
 * Lets a user look up roadway features (assets, elements, lanes and markings) on one roadway,
 * optionally limited to a from/to distance range. One of the two InitView overloads stores the
 * criteria in applet state. InitialLoad then fills the from/to unit dropdowns from the config file
 * and from the roadway distance markers, and shows any stored feet values in the selected unit.
 * PerformSearch reads that state and the controls, converts the entered range to feet and builds
 * the query. LoadGridData converts each result row's distances back into the displayed unit. Every
 * state key written here is cleared again in CleanUpStateSettings.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Logging;
using Welririx.Core.Prefs;
using Welririx.Core.Security;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Configuration;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.AssetManagement.Roadway;
using Welririx.Search;
using System.Xml;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// The state keys rwKey, featCat, featTypeKey, FromAssetControl, FromFeet and ToFeet are
	/// written by InitView. InitialLoad, PerformSearch and LoadGridData read them back, so InitView
	/// runs before any of them.
	/// </summary>
	public class FeatureLookupApplet : SearchApplet
	{
		/// <summary>
		/// Path relative to ServerApplication.Path. SetDefaultValues reads it for the default
		/// display unit, and InitialLoad reads it for the list of selectable length units.
		/// </summary>
		protected const string CONFIGFILENAME = "/AssetManagement.config";

        /// <summary>
        /// Maps a foot-multiplier string (the dropdown item value) to that unit's display name. It
        /// is built in InitialLoad and saved to state as "UOMNames". LoadGridData reloads it from
        /// state rather than relying on this field.
        /// </summary>
        private Hashtable htUomNames;

		#region Overrides

		private const string _CUPREFUOM = "CUPrefUOM";
		/// <summary>
		/// Foot multiplier (feet per unit) of the user's preferred display unit, kept in state.
		/// Only asset results use it. For example, with a multiplier of 3, a row at 300 ft is shown
		/// as 100.
		/// </summary>
		private double CUPrefUOM
		{
			get {return this.GetStateValue<double>(_CUPREFUOM);}
			set {this.SaveStateValue(_CUPREFUOM, value);}
		}

		/// <summary>
		/// Resolves the preferred unit from the user preference RWDisplayUnit. When the preference
		/// is absent, it uses the name attribute of the config file's DEFAULTDISPLAYUNIT node. The
		/// base defaults run even if this part failed, and both results are combined.
		/// </summary>
		protected override Result SetDefaultValues()
		{
            Result result = Result.Success;
            try
            {
                UserPreferences prefs = this.CurrentUser.Preferences;
                string unitString = (string)prefs.Get("Welririx8", "AssetPreferences", "RWDisplayUnit");
                if (unitString == null)
                {
                    XmlDocument doc = null;
                    // The config file is only read when the user has no stored preference.
                    result = XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref doc);
                    if (result.IsSuccess)
                    {
                        XmlNodeList nodes = doc.SelectNodes("//ROADWAY/DEFAULTDISPLAYUNIT");
                        // Only the first matching node is used, even if the config holds several.
                        unitString = nodes[0].Attributes["name"].Value;
                    }
                }
                // The unit name is resolved to its linear unit, and only its foot multiplier is
                // kept.
                CUPrefUOM = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(unitString).FootMultiplier;
            }
            catch (Exception ex)
            {
                // Any exception in the lookup, such as a missing node or attribute, turns the
                // result into a critical failure. The base call below still runs.
                result = new Result(-1, ResultSeverity.Critical, ex);
            }
		
			//show the results grid
			result += base.SetDefaultValues();

			return result;
		}//public override Result SetDefaultValues()

		/// <summary>
		/// Allows invocation of the lookup applet with specific search criteria for an asset
		/// </summary>
		/// <returns></returns>
		public Result InitView (int rwKey, string featureCategory, int featureType)
		{
			// Asset-category entry point. It stores FromAssetControl as false and both stored
			// distances as zero. InitialLoad therefore still converts and shows a zero range,
			// because a boxed 0 is not null.
			this.SaveStateValue("rwKey", rwKey);
			this.SaveStateValue("featTypeKey", featureType);
			this.SaveStateValue("featCat", featureCategory);
			this.SaveStateValue("FromAssetControl", false);
			this.SaveStateValue("FromFeet", (double)0);
			this.SaveStateValue("ToFeet", (double)0);

			// Categories here are single-letter codes. The two boolean arguments differ only for
			// "A". Any other code returns Success without initialising a view.
			switch (featureCategory)
			{
				case "A":
					return InitView (true, true, PagePath + "/LookupAsset.ascx");
				case "E":
					return InitView (true, false, PagePath + "/LookupElement.ascx");
				case "L":
					return InitView (true, false, PagePath + "/LookupLane.ascx");
				case "M":
					return InitView (true, false, PagePath + "/LookupMarking.ascx");
			}		
			return Result.Success;
		
		}//public override Result InitView ()

		/// <summary>
		/// Allows invocation of the lookup applet with specific search criteria
		/// </summary>
		/// <returns></returns>
		public Result InitView (int rwKey, string featureCategory, double fromFt, double toFt)
		{
			// Entry point for a distance-range lookup. Categories here are the full names Element,
			// Lane and Marking, and there is no asset case.
			Result result = Result.Success;
			this.SaveStateValue("rwKey", rwKey);
			this.SaveStateValue("featCat", featureCategory);
			this.SaveStateValue("FromAssetControl", true);
			this.SaveStateValue("FromFeet", fromFt);
			this.SaveStateValue("ToFeet", toFt);
			// A type key of 1 makes InitialLoad skip the type-code lookup, which only runs for
			// keys above 1. PerformSearch's FromAssetControl branch never reads this key.
			this.SaveStateValue("featTypeKey", 1);

			switch (featureCategory)
			{
				case "Element":
					InitView (true, false, PagePath + "/LookupElement.ascx");
					break;
				case "Lane":
					InitView (true, false, PagePath + "/LookupLane.ascx");
					break;
				case "Marking":
					InitView (true, false, PagePath + "/LookupMarking.ascx");
					break;
			}		
			return result;
		}

		protected override Result InitialLoad()
		{	
			Result result = Result.Success;
			// rwKey is cast directly, so it must already be in state from InitView.
			int rwKey = (int)this.GetStateValue("rwKey");
			object fromFeet = this.GetStateValue("FromFeet");
			object toFeet = this.GetStateValue("ToFeet");
			this.htUomNames = new Hashtable();
			// UoM2 and UoM3 of the user's view preference decide the default dropdown selection
			// and the unit used for the edit boxes.
			UoM uomPreferView = (UoM)base.UoMUserPreference;

			#region Setup the FromUOM && ToUOM Controls on the UI
			//setup the Linear and DistMarker UOMs from common config
			DropDownBox ddbUOM = (DropDownBox) FindControl("SearchCombo_ddbFromUOM");
			DropDownBox ddbToUOM = (DropDownBox) FindControl("SearchCombo_ddbToUOM");
			// Unit setup and edit-box filling only happen when both dropdowns are present. The
			// type-code section below runs either way.
			if(ddbUOM!=null && ddbToUOM !=null)
			{
				ddbUOM.Items.Clear();
				ddbToUOM.Items.Clear();

				string uomString;
                                string defUOM;
                                
                                // The default selection is UoM2's text if present. Otherwise it is
                                // the FEET unit's foot multiplier, and "1" if FEET is not
                                // configured.
                                if (uomPreferView.UoM2 != null)
				{
                                        defUOM = uomPreferView.UoM2.ToString();
				}
				else
				{
					Welririx.Core.Configuration.UnitOfMeasure defaultUOM =
						ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("FEET");
					if(defaultUOM != null)
						defUOM = defaultUOM.FootMultiplier.ToString();
					else
						defUOM = "1";
				}
      
                                ddbUOM.SelectedValue = defUOM; 
                                ddbToUOM.SelectedValue = defUOM;
                           
				XmlDocument doc = null;
				result = XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref doc);
				if(result.IsSuccess)
				{
					XmlNodeList nodes = doc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
					foreach(XmlNode node in nodes)
					{
						// Each configured UOM name is resolved as a LENGTH unit, and unresolved
						// names are skipped. The item value is the foot-multiplier string that
						// ConvertFeetToUOM and ConvertUOMToFeet parse back as a double.
						// Hashtable.Add throws on a duplicate key, so two units with the same
						// multiplier would raise an exception.
						Welririx.Core.Configuration.UnitOfMeasure unit = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", node.Attributes["name"].Value);
						if(unit != null)
						{
							uomString = ((Welririx.Core.Configuration.LinearUnit)unit).FootMultiplier.ToString();
							ddbUOM.Items.Add(new DropDownItem(unit.UnitName,uomString,""));
							ddbToUOM.Items.Add(new DropDownItem(unit.UnitName,uomString,""));
							this.htUomNames.Add(uomString, unit.UnitName);
						}
					}
					// Saved so LoadGridData can label rows with the unit name for the selected
					// multiplier.
					this.SaveStateValue("UOMNames", htUomNames);
				}

                                // When UoM3 is set, every marker of every distance marker type is
                                // appended to both dropdowns. Each item's value is "DM:" followed
                                // by the marker key, and its text is the type code with the marker
                                // name in parentheses.
                                if (uomPreferView.UoM3 != null)
				{        
					//Append the Distance Markers configured on the roadway to the UOM listbox
					IDistanceMarkerTypeCollection distTypes = NewComponent<DistanceMarkerTypeCollection>();
					result += distTypes.Load();	
					foreach (IDistanceMarkerType distType in distTypes)
					{
						IDistanceMarkerCollection distMarkers = NewComponent<DistanceMarkerCollection>();
						distMarkers.DistMarkTypeKey = distType.DistMarkTypeKey;
						result += distMarkers.Load();
						// A marker type's markers are only listed if the accumulated result is
						// still a success.
						if (result.IsSuccess)
						{
							foreach (IDistanceMarker dist in distMarkers)
							{
								ddbUOM.Items.Add(new DropDownItem(distType.Code + "(" + dist.Name + ")", "DM:" + dist.DistanceMarkerKey.ToString(),""));
								ddbToUOM.Items.Add(new DropDownItem(distType.Code + "(" + dist.Name + ")", "DM:" + dist.DistanceMarkerKey.ToString(),""));
							}
						}
					}
                                        // This becomes the conversion unit for the edit boxes.
                                        // ConvertFeetToUOM parses the text after "DM:" as an Int32
                                        // marker key, so UoM3's name must be numeric here.
                                        uomString = uomPreferView.UoM3.Name;
 					ddbUOM.SelectedValue = "DM:"+ uomString;
					ddbToUOM.SelectedValue = "DM:"+ uomString;
					uomString = "DM:" + uomString;
                                }
                                else
                                {
                                        uomString = defUOM;
                                } 
				// Stored feet values are shown in the chosen unit. For example, 5280 ft with the
				// multiplier string "5280" appears as 1. The to-value is only converted if the
				// from-value converted successfully.
				if(fromFeet != null && toFeet != null)
				{
					double valueFrom;
					double valueTo;

					result = ConvertFeetToUOM(rwKey, Converter.CastToDouble(fromFeet), uomString, out valueFrom);
					if(result.IsSuccess)
					{
						result = ConvertFeetToUOM(rwKey, Converter.CastToDouble(toFeet), uomString, out valueTo);
						
						if(result.IsSuccess)
						{
							EditBox ebMarkFrom = this.FindControl("SearchEdit_ebFrom") as EditBox;
							ebMarkFrom.Text = valueFrom.ToString();

							EditBox ebMarkTo = this.FindControl("SearchEdit_ebTo") as EditBox;
							ebMarkTo.Text = valueTo.ToString();
						}
					}
				}
                }
                #endregion
		
				#region Set Up the Asset Type, Element Type, Lane Type, Marking Type Controls
			
				// Type keys of 0 or 1 skip the lookup and leave the type box empty.
				int featTypeKey = this.GetStateValue<int>("featTypeKey");
				string featCat = this.GetStateValue<string>("featCat");
				string typeCode = "";
			
				//for asset or element type
				if (featTypeKey > 1)
				{
					switch (featCat)
					{
                                                case "A":
                                                        IAssetType asset = NewComponent<IAssetType>();
							asset.AssetTypeKey = featTypeKey;
							result += asset.LoadByKey();
							// On a failed or empty load, typeCode stays empty.
							if (!result.IsSuccess || result.IsNoDataFound)
								break;
							typeCode = asset.Code;
							break;
						case "E":
							IElementType element = NewComponent<IElementType>();
							element.ElementKey = featTypeKey;
							result += element.LoadByKey();
							if(!result.IsSuccess || result.IsNoDataFound)
								break;
							typeCode = element.Code;
							break;
						case "L":
							ILaneType lane = NewComponent<ILaneType>();
							lane.LaneKey = featTypeKey;
							result += lane.LoadByKey();
							if(!result.IsSuccess || result.IsNoDataFound)
								break;
							typeCode = lane.Code;
							break;
						case "M":
							IMarkingType marking = NewComponent<IMarkingType>();
							marking.MarkingKey = featTypeKey;
							result += marking.LoadByKey();
							// This is the same rule as the other cases, written as a positive
							// test.
							if(result.IsSuccess && !result.IsNoDataFound)
							{
								typeCode = marking.Code;
							}
							break;
					}
				}
			
				// The type code is shown read-only, so the user cannot change the type the search
				// is bound to.
				EditBox ebType = (EditBox)FindControl("SearchEdit_ebType");//assumes standard has been cloned
				if(ebType != null)
				{
					ebType.Text = typeCode;
					ebType.Enabled = false;
				}
                #endregion
            

			// The base load runs last, after the controls above have been filled, and its result
			// is combined with this one.
			result += base.InitialLoad();
			return result;
	}

		//overridden from the logical control
		protected override void CleanUpStateSettings()
		{	
			// The base cleanup runs first. Then every key this class stores, including the
			// unit-name map and the preferred multiplier, is removed.
			base.CleanUpStateSettings ();

			this.ClearStateValue("rwKey");
			this.ClearStateValue("featTypeKey");
			this.ClearStateValue("featCat");
			this.ClearStateValue("FromAssetControl");
			this.ClearStateValue("FromFeet");
			this.ClearStateValue("ToFeet");
			this.ClearStateValue("UOMNames");
			this.ClearStateValue(_CUPREFUOM);
		}


		#endregion

		#region Logical Controls
		/// <summary>
		/// Interface for applets to perform their search.
		/// </summary>
		/// <param name="wheres">SearchApplet will pass in its where operatives but it can be ignored.</param>
		/// <param name="substitute">SearchApplet leaves this up to the derived applet.</param>
		/// <returns>The result of the search.</returns>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			// Both arguments are ignored; the criteria come entirely from state and controls.
			return PerformSearch();
		}

		/// <summary>
		/// Builds the feature query for one roadway from the stored category, type key and the
		/// entered distance range, then hands it to the base search.
		/// </summary>
		public override Result PerformSearch()
		{
			Result result = Result.Success;
			string featCat = (string)GetStateValue("featCat");
			int rwKey = (int)GetStateValue("rwKey");

			//check if it came from asset control and needs to 
			//disable the UOM and Distance From and Distance To
			object oFromAssetControl = GetStateValue("FromAssetControl");
			bool fromAssetControl = false;
			if(oFromAssetControl != null)
				fromAssetControl = (bool)oFromAssetControl;
			double distFromFt = 0;
			double distToFt = 0;

			SqlBuilder builder = new SqlBuilder(this.CurrentUser.GetProvider());

			// Short codes filter by roadway and type key. "A" joins the asset type table and
			// applies no distance range. "E", "L" and "M" also apply the converted range.
			if(!fromAssetControl)
			{
				int featTypeKey = (int)GetStateValue("featTypeKey");

				switch (featCat)
				{
					case "A":
						builder.AddTableToQuery("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.AssetType");
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.Roadway", ComparisonOperator.Equals, rwKey));
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.AssetType.AssetType", ComparisonOperator.Equals, featTypeKey));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.ID", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "RoadwayAsset.AssociatedAsset.ID2", Welririx.Core.Data.OrderByDirection.Ascending));
						// Adds a condition on the RoadwayAsset ExpireDateTime column through the
						// base helper. Each case does the same for its own table.
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "RoadwayAsset", "ExpireDateTime");
						break;

					case "E":
						result = GetDistancesInFeet(out distFromFt, out distToFt);
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.Roadway", ComparisonOperator.Equals, rwKey));
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.ElementDefinition", ComparisonOperator.Equals, featTypeKey));
						// A bound is only added when it is above zero, so 0 leaves that side open.
						// For example, from 0 to 1000 ft adds only FeetToEntity <= 1000. With both
						// bounds, only features lying entirely inside the range match.
						if(distFromFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetFromEntity", ComparisonOperator.GreaterThanOrEqualTo, distFromFt));
						if(distToFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetToEntity", ComparisonOperator.LessThanOrEqualTo, distToFt));
						// Rows are ordered by start, then end, then key, so features at the same
						// position keep a fixed order.
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.ElementKey", Welririx.Core.Data.OrderByDirection.Ascending));
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "Element", "ExpireDateTime");
						break;
					case "L":
						result = GetDistancesInFeet(out distFromFt, out distToFt);
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.Roadway", ComparisonOperator.Equals, rwKey));
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.LaneDefinition", ComparisonOperator.Equals, featTypeKey));
						if(distFromFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetFromEntity", ComparisonOperator.GreaterThanOrEqualTo, distFromFt));
						if(distToFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetToEntity", ComparisonOperator.LessThanOrEqualTo, distToFt));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.LaneDefinition", Welririx.Core.Data.OrderByDirection.Ascending));
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "Lane", "ExpireDateTime");
						break;
					case "M":
						result = GetDistancesInFeet(out distFromFt, out distToFt);
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.Roadway", ComparisonOperator.Equals, rwKey));
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.MarkingDefinition", ComparisonOperator.Equals, featTypeKey));
						if(distFromFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetFromEntity", ComparisonOperator.GreaterThanOrEqualTo, distFromFt));
						if(distToFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetToEntity", ComparisonOperator.LessThanOrEqualTo, distToFt));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.RoadwayMarkingKey", Welririx.Core.Data.OrderByDirection.Ascending));
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "Marking", "ExpireDateTime");
						break;
				}
			}
			else
			{
				// Full-name categories filter by roadway and distance only, with no type filter.
				// Their rows are ordered by start and end.
				switch(featCat)
				{
					case "Element":
						result = GetDistancesInFeet(out distFromFt, out distToFt);
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.Roadway", ComparisonOperator.Equals, rwKey));
						if(distFromFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetFromEntity", ComparisonOperator.GreaterThanOrEqualTo, distFromFt));
						if(distToFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetToEntity", ComparisonOperator.LessThanOrEqualTo, distToFt));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Element.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "Element", "ExpireDateTime");
						break;
					case "Lane":
						result = GetDistancesInFeet(out distFromFt, out distToFt);
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.Roadway", ComparisonOperator.Equals, rwKey));
						if(distFromFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetFromEntity", ComparisonOperator.GreaterThanOrEqualTo, distFromFt));
						if(distToFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetToEntity", ComparisonOperator.LessThanOrEqualTo, distToFt));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Lane.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "Lane", "ExpireDateTime");
						break;
					case "Marking":
						result = GetDistancesInFeet(out distFromFt, out distToFt);
						builder.AddWhereIDOperativeByCommonID
							(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.Roadway", ComparisonOperator.Equals, rwKey));
						if(distFromFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetFromEntity", ComparisonOperator.GreaterThanOrEqualTo, distFromFt));
						if(distToFt > 0)
							builder.AddWhereIDOperativeByCommonID
								(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetToEntity", ComparisonOperator.LessThanOrEqualTo, distToFt));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetFromEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						builder.AddOrderBy(new IDOperativeByCommonID("AssetManagement.Roadway", "Marking.FeetToEntity", Welririx.Core.Data.OrderByDirection.Ascending));
						AddExpireOperative(builder.WhereOperatives, "AssetManagement.Roadway", "Marking", "ExpireDateTime");
						break;
				}
			}
			
			//remember the selected unit of measure
			String strUom;
			// For every category except "A", the selected from-unit is saved as the
			// RWUnitOfMeasure preference.
			if (featCat != "A")
			{
				strUom = this.GetControlValueContaining("ddbFromUOM").ToString();                
				Preferences["RWUnitOfMeasure"] = strUom;
			}
			
			// The builder carries all conditions; the where collection passed here is null.
			result = base.PerformSearch(null, builder, UnionType.NoData);
			return result;
		}//public override Result PerformSearch()

		/// <summary>
		/// Rewrites each row's DISTFROMFT and DISTTOFT from feet into the displayed unit. It then
		/// reuses the ADDBY and MODBY columns to show which unit or marker the numbers are in.
		/// </summary>
		protected override Result LoadGridData(DataTablePager table, GridState gdState)
		{
			Result result = Result.Success;

			try
			{
				int rwKey = (int)this.GetStateValue("rwKey");
				string featCat = (string)this.GetStateValue("featCat");

				if(featCat != "A")
				{
					// Both columns are converted with the from-unit dropdown value, even if the
					// to-unit differs.
					String uom = this.GetControlValueContaining("ddbFromUOM").ToString();                
                    double fromFeet = 0;
                    double toFeet = 0;
                    double fromValue = 0;
                    double toValue = 0;

					foreach(DataRow row in table.Rows)
					{
						fromFeet = Converter.CastToDouble(row["DISTFROMFT"]);
						toFeet = Converter.CastToDouble(row["DISTTOFT"]);

						// The to-distance is only converted when the from-distance converted
						// successfully.
						result = ConvertFeetToUOM(rwKey, fromFeet, uom, out fromValue);
						if(result.IsSuccess)
						{
							result = ConvertFeetToUOM(rwKey, toFeet, uom, out toValue);
						}
						row["DISTFROMFT"] = fromValue;
						row["DISTTOFT"] = toValue;

						//the ADDBY and MODBY columns show the unit the distances are given in
						if(uom.StartsWith("DM:"))
						{
							int distanceMarkerKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");
							int nearestMarkerKey = 1;
							double markerPoint = 0;
							IDistanceMarker marker = (IDistanceMarker)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
							if(marker != null)
							{
								result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(rwKey, distanceMarkerKey, fromFeet,
									this.CurrentUser, out nearestMarkerKey, out markerPoint);
								marker.DistanceMarkerKey = nearestMarkerKey;
								result = marker.LoadByKey();
								row["ADDBY"] = marker.Name;

								result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(rwKey, distanceMarkerKey, toFeet,
									this.CurrentUser, out nearestMarkerKey, out markerPoint);
								marker.DistanceMarkerKey = nearestMarkerKey;
								result = marker.LoadByKey();
								row["MODBY"] = marker.Name;
							}
							else
							{
								row["ADDBY"] = "";
								row["MODBY"] = "";
							}
						}
						else
						{
							// For a config unit, the label is looked up by multiplier string. A
							// value missing from the map gives null, since the Hashtable indexer
							// returns null for unknown keys.
							this.htUomNames = this.GetStateValue("UOMNames") as Hashtable;
							row["ADDBY"] = this.htUomNames[uom];
							row["MODBY"] = this.htUomNames[uom];
						}
					}
				}
				else//towards asset control use the unique cuPrefUOM to convert
				{
					// Asset rows are divided by the preferred multiplier from SetDefaultValues.
					// For example, 1320 ft with multiplier 5280 becomes 0.25.
					foreach(DataRow row in table.Rows)
					{
						double fromFeet = Converter.CastToDouble(row["DISTFROMFT"]);
						double toFeet = Converter.CastToDouble(row["DISTTOFT"]);
						row["DISTFROMFT"] = fromFeet/this.CUPrefUOM;
						row["DISTTOFT"] = toFeet/this.CUPrefUOM;
					}
				}
	
				result = base.LoadGridData (table, gdState);
                     }//try
			catch(Exception ex)
			{
				// Any exception, including a failed cast of a cell value, becomes a critical
				// result, and the base grid load is skipped.
				result = new Result(-1, ResultSeverity.Critical, ex);
			}
			return result;
		}

		/// <summary>
		/// Converts feet into the given unit. A "DM:" value gives the position relative to that
		/// marker through LinearAssetUtils. Any other value is read as a foot multiplier, so 30 ft
		/// with "3" gives 10. uomValue starts at 0 so it is set on every path.
		/// </summary>
		private Result ConvertFeetToUOM (int rwKey, double feet, string newUOM, out double uomValue)
		{
			Result result = Result.Success;
			uomValue = 0;
			if(newUOM.StartsWith("DM:"))
			{ //distance marker use to calculate it
				int distanceMarkerKey = (int)Converter.StringToObject(newUOM.Substring(3), "System.Int32");
				int nearestMarkerKey;
				result += LinearAssetUtils.GetDistanceMarkerPointFromFeet(rwKey, distanceMarkerKey, feet, 
					this.CurrentUser, out nearestMarkerKey, out uomValue);
			}
			else //must be uom from the config
			{ 
				double uomFootMul = (double)Converter.StringToObject(newUOM, "System.Double");
				uomValue = feet/uomFootMul; //currently have only the foot multiplier
			}

			return result;
		}

		/// <summary>
		/// Inverse of ConvertFeetToUOM. A "DM:" value is resolved through the marker. Otherwise the
		/// value is multiplied by the foot multiplier, so 10 with "3" gives 30 ft.
		/// </summary>
		private Result ConvertUOMToFeet (int rwKey, double edBoxVal, string uomString, out double lineageFeet)
		{
			Result result = Result.Success;

			lineageFeet = 0.0;
			if(uomString.StartsWith("DM:"))
			{//distance marker type
				int distanceMarkerKey = (int)Converter.StringToObject(uomString.Substring(3), "System.Int32");
				result += LinearAssetUtils.GetFeetFromDistanceMarker(rwKey, distanceMarkerKey, edBoxVal, 
					this.CurrentUser, out lineageFeet);
			}
			else
			{ //must be uom from the config
				double uomFootMul = (double)Converter.StringToObject(uomString, "System.Double");
				lineageFeet = edBoxVal * uomFootMul;
			}

			return result;
		}

		/// <summary>
		/// Reads the from/to edit boxes and their own unit dropdowns and converts both to feet. If
		/// the from-conversion fails, ToFeet stays 0, and PerformSearch then adds no upper bound.
		/// </summary>
		private Result GetDistancesInFeet (out double FromFeet, out double ToFeet)
		{
			Result result = Result.Success;
			FromFeet = 0;
			ToFeet = 0;
			int rwKey = (int)this.GetStateValue("rwKey");
			double from = (double)this.GetControlValueContaining("ebFrom");
			double to = (double)this.GetControlValueContaining("ebTo");
			string uomFromString = this.GetControlValueContaining("ddbFromUOM").ToString();
			string uomToString = this.GetControlValueContaining("ddbToUOM").ToString();

			result = ConvertUOMToFeet(rwKey, from, uomFromString, out FromFeet);
			if(result.IsSuccess)
			{
				result = ConvertUOMToFeet(rwKey, to, uomToString, out ToFeet);
			}
			return result;
		}//private Result GetDistancesInFeet (out double FromFeet, out double ToFeet)

		#endregion
	}//public class FeatureLookupApplet : SearchApplet
}//namespace Welririx.AssetManagement.Roadway
