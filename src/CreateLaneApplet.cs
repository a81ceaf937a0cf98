/*
 * Drives a popup view for creating or editing one lane on a roadway. The InitView overloads put
 * the roadway key, lane type key and an optional lane key and reference point into session state
 * and open the window. InitialLoad then sets up the page controls from the lane type, fills the
 * unit and distance-marker dropdowns, and shows the lane's stored feet values in the user's
 * preferred unit. The change handlers rescale the shown distances and widths when a unit dropdown
 * changes. The save rule converts the boxes back to feet and metres, checks the range, positioning
 * code and value, and adds or updates the lane in a transaction. State saved by one step is read
 * by later ones, so the keys cleared in CleanUpStateSettings are shared by all of these methods.
 */
using System;
using System.Xml;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Extensions;
using Welririx.Core.Prefs;
using Welririx.Core.Business;
using Welririx.Core.XPath;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Navigation;
using Welririx.UI.Web.DataList;
using Welririx.MetaData;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// The lane being edited is registered in CompList under bo_Lane. SetDefaultValues adds a fresh
	/// one, and the three-argument InitView swaps in a loaded one, so every later method reads
	/// whichever lane is registered at that moment.
	/// </summary>
	public class CreateLaneApplet : ChildVisualApplet
	{
		#region Constant Defines
		/// <summary>
		/// Keys for the lane type and lane components in CompList. PopupROWPSelector and
		/// ValidationTablePopup read the lane type back through bo_LaneType, so they work only
		/// after InitialLoad has added it.
		/// </summary>
		protected const string       bo_LaneType      = "LaneType";
		protected const string       bo_Lane				  = "Lane";
		/// <summary>
		/// Appended to ServerApplication.Path in InitialLoad. The file's
		/// //ROADWAY/UNITSOFMEASURE/UOM nodes decide which length units appear in the dropdowns.
		/// </summary>
		protected const string       CONFIGFILENAME   = "/AssetManagement.config";
		#endregion Constant Defines

		/// <summary>
		/// Used both to open the window and as the key for attaching page extensions, so the two
		/// stay in step.
		/// </summary>
		protected override string PageUrl
		{
			get { return PagePath + "/CreateLane.aspx"; }
		}

		#region Constructors

		public CreateLaneApplet() : base()
		{
		}	// CreateLaneApplet

		#endregion Constructors
		
		#region Init
		/// <summary>
		/// Every other InitView overload ends here. It writes the roadway key into the registered
		/// lane, loads the lane type to size the popup, and opens an 800-wide window. The height is
		/// 550, or 750 when the lane type loads and has a detail page. In that case the page
		/// extension collection for that page is also stored for InitialLoad. Both conversion flags
		/// are set false here, and the edit overload sets them true again after this returns.
		/// </summary>
		public Result InitView(int laneTypeKey, int roadwayKey)
		{
			Result result = Result.Success;
			// set the roadway key
			SaveStateValue("RoadwayKey",roadwayKey);

			// lane
			ILane lane = (ILane) CompList.GetByID( CreateLaneApplet.bo_Lane );
			// Writes into whichever lane is registered, so for edits the loaded lane must be
			// swapped in before this overload runs.
			lane.Roadway.AssetKey = roadwayKey;

			// open the view
			int popupHeight = 550;

			ILaneType laneType = (ILaneType) NewComponent("Welririx.AssetManagement.Roadway.LaneType");
			laneType.LaneKey = laneTypeKey;
			result += laneType.LoadByKey();
			// A lane type with an empty DetailPage keeps the height at 550 and stores no
			// extensions. A failed load skips this block, but its result is still returned to the
			// caller.
			if(result.IsSuccess && laneType.DetailPage.Length > 0)
			{
				// detail pages require a bigger box
				popupHeight += 200;
				// get the page extensions
				ArrayList pageColl = new ArrayList(0);
				pageColl.Add(laneType.DetailPage);
				AgencyPageExtensionColl pageExtensions = null;
				// pageExtensions is filled by reference and saved only on success. InitialLoad
				// checks for null before attaching it.
				result += ServerApplication.GetPageExtensionCollection(pageColl, ref pageExtensions);	
				
				if (result.IsSuccess)
				{
					SaveStateValue("PageExtensions",pageExtensions);
				}
			}

			IRoadway roadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");

			OpenWindow(PageUrl, 800, popupHeight);
			
			// Read back with an int cast by InitialLoad and by CreateLaneSaveRule to reload the
			// lane type.
			SaveStateValue("laneTypeKey",laneTypeKey);

			// While these are false, ConvertFromUnit and ConvertToUnit only record the newly
			// chosen unit and leave the box values as they are.
			SaveStateValue("ConvertFromOnUnitChange",false);
			SaveStateValue("ConvertToOnUnitChange",false);
			
			return result;
		}

		/// <summary>
		/// Edit entry point. It loads the lane by key, and unless the load reports no data found,
		/// the loaded lane replaces the default one. The base overload and InitialLoad then work on
		/// the stored values. Afterwards conversion on unit change is switched on, so the loaded
		/// distances follow a newly chosen unit.
		/// </summary>
		public Result InitView(int laneTypeKey, int roadwayKey, int laneKey)
		{
			ILane lane = (ILane) NewComponent("Welririx.AssetManagement.Roadway.Lane");
			lane.RoadwayLaneKey = laneKey;

			Result result = lane.LoadByKey();

			if (!result.IsNoDataFound)
			{
				ILane oldLane = (ILane) CompList.GetByID(bo_Lane);
				CompList.Remove(oldLane,bo_Lane);
				CompList.Add(lane,bo_Lane);
			}

			// Combines the lane load outcome with the base overload's outcome into one result.
			result += InitView(laneTypeKey,roadwayKey);
	
			SaveStateValue("laneKey",laneKey);

			SaveStateValue("ConvertFromOnUnitChange",true);
			SaveStateValue("ConvertToOnUnitChange",true);
			
			return result;
		}

		/// <summary>
		/// The reference point position in feet and its ID are what later make InitialLoad show the
		/// reference point box and add the RPTS/RPTE measure-from entries. UpdateReferencePointBox
		/// also uses them to produce its text.
		/// </summary>
		public Result InitView(int laneTypeKey, int roadwayKey, double refPointFeet, string refPtID)
		{
			SaveStateValue("ReferencePt",refPointFeet);
			SaveStateValue("ReferencePtID", refPtID);

			return InitView(laneTypeKey, roadwayKey);
		}

		/// <summary>
		/// Same as the previous overload, but for editing an existing lane.
		/// </summary>
		public Result InitView(int laneTypeKey, int roadwayKey, int laneKey, double refPointFeet, string refPtID)
		{
			SaveStateValue("ReferencePt",refPointFeet);
			SaveStateValue("ReferencePtID", refPtID);

			return InitView(laneTypeKey, roadwayKey, laneKey);
		}

		/// <summary>
		/// Code to set any defaults
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// This is the lane that the base InitView overload writes the roadway key into. It is
			// registered only when the base defaults succeed.
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				ILane lane = (ILane) NewComponent("Welririx.AssetManagement.Roadway.Lane");
				lane.AutoLoad = false;
				lane.ProcessCollectionsRecursively = true;
				CompList.Add(lane, bo_Lane);
			}

			return result;
		}

		/// <summary>
		/// Code to execute on initial load only (not on post back)
		/// </summary>
		protected override Result InitialLoad()
		{
			// Requires the hosting page to be a CreateLanePage, since all control access below
			// goes through it.
			CreateLanePage thisPage = Page as CreateLanePage;
			DropDownBox fromUOMBox = thisPage.DistFromUOMBox;
			DropDownBox toUOMBox = thisPage.DistToEndUOMBox;
			DropDownBox offsetUOMBox = thisPage.OffsetUOMBox;
			DropDownBox startWidthBox = thisPage.StartWidthBox;
			DropDownBox endWidthBox = thisPage.EndWidthBox;

			Result result = Result.Success;

			// Present only when InitView found a detail page and loaded its extensions.
			object obj = GetStateValue("PageExtensions");

			if (obj != null)
			{
				AgencyPageExtensionColl pageCollection = (AgencyPageExtensionColl) obj;
				result += AddPageExtensionCollection(PageUrl,pageCollection);
			}
		
			ILaneType laneType = (ILaneType) NewComponent("Welririx.AssetManagement.Roadway.LaneType");
			laneType.LaneKey = (int) GetStateValue("laneTypeKey");
			result += laneType.LoadByKey();

			// Everything from here down to the distance markers depends on the lane type. The unit
			// preference and value display after this block run in every case.
			if(result != Result.NoDataFound)
			{
				CompList.Add(laneType, bo_LaneType);

				// set required defaults
				switch(laneType.AttachmentMethod)
				{
				// "E" and any unknown code show the end distance as optional. "P" hides the end
				// distance and offset-to and relabels the start boxes as a single Distance and
				// Offset. "R" shows the end distance and its unit and makes both required.
				case "E":				// Both
				default:
					// to a range
					thisPage.DistanceToEndBox.Visible = true;
					thisPage.DistanceToEndBox.Required = false;
					thisPage.DistToEndUOMBox.IsVisible = true;
					thisPage.DistToEndUOMBox.Required = false;
					thisPage.OffsetToBox.Visible = true;
					break;
				case "P":				// Point
					thisPage.DistanceToEndBox.Visible = false;
					thisPage.DistanceToEndBox.Required = false;
					thisPage.DistToEndUOMBox.IsVisible = false;
					thisPage.DistToEndUOMBox.Required = false;
					thisPage.OffsetToBox.Visible = false;
					thisPage.OffsetFromBox.LabelText = "Offset";
					thisPage.DistanceToStartBox.LabelText = "Distance";
					break;
				case "R":				// Range
					thisPage.DistanceToEndBox.Visible = true;
					thisPage.DistanceToEndBox.Required = true;
					thisPage.DistToEndUOMBox.IsVisible = true;
					thisPage.DistToEndUOMBox.Required = true;
					thisPage.OffsetToBox.Visible = true;
					break;
				} // switch
												
				// set the value required
				if(laneType.IsValueRequired)
				{
					thisPage.ValueBox.Required = true;
				}
				else
				{
					thisPage.ValueBox.Required = false;
				}
				// A ValidationList key above 1 means the value comes from a lookup table. The
				// value box gets a popup wired to ValidationTablePopup, and the save rule checks
				// the entered code against that table.
				if(laneType.ValidationList > 1)
				{
					thisPage.ValueBox.HasPopupButton = true;
					thisPage.ValueBox.OnPopupSelectedRule = "ValidationTablePopup";
				}

				// set up the row
				switch(laneType.RightOfWayPositioningTrait)
				{
				// "A" and unknown codes show an optional positioning box. "R" makes it required,
				// and "N" hides it.
				case "A":
				default:
					thisPage.ROWPBox.Visible = true;
					thisPage.ROWPBox.Required = false;
					break;

				case "R":
					thisPage.ROWPBox.Visible = true;
					thisPage.ROWPBox.Required = true;
					break;

				case "N":
					thisPage.ROWPBox.Visible = false;
					thisPage.ROWPBox.Required = false;
					break;
				} 				

				// set up the reference pointfile box
				object referencePt = GetStateValue("ReferencePt");
				// The two entries added below are handled by the RPTS and RPTE cases in
				// GetFromFeet and GetToFeet.
				thisPage.RefPointBox.Visible = (referencePt != null);

				if(referencePt != null)
				{
					IRoadway roadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string streetStart = "";
					string streetEnd = "";
					// Both labels are loaded as local strings, using a new roadway component as
					// their context.
					ServerApplication.Strings.LoadLocalString(ref streetStart,roadway,"CreateLaneApplet_StartRefPoint");
					ServerApplication.Strings.LoadLocalString(ref streetEnd,roadway,"CreateLaneApplet_EndRefPoint");

					thisPage.MeasureFromBox.Items.Add(new DropDownItem(streetStart,"RPTS"));
					thisPage.MeasureFromBox.Items.Add(new DropDownItem(streetEnd,"RPTE"));
				}

				// The lists are cleared before refilling so each holds only the configured units
				// and, for from/to, the distance markers.
				fromUOMBox.Items.Clear();
				toUOMBox.Items.Clear();
				offsetUOMBox.Items.Clear();
				startWidthBox.Items.Clear();
				endWidthBox.Items.Clear();

				XmlDocument configDoc = null;
				result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CreateLaneApplet.CONFIGFILENAME, ref configDoc);
				if(result.IsSuccess)
				{
					// Each UOM node's name attribute is looked up as a LENGTH unit, and names that
					// don't resolve are skipped. Distance and width entries carry the foot
					// multiplier as text; for example a unit with multiplier 3 gives the value
					// "3", which the conversion code parses back. The offset list uses the unit
					// name as its value instead.
					XmlNodeList uomNodeList = configDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
					foreach(XmlNode uomNode in uomNodeList)
					{
						UnitOfMeasure uom = AssetUnitsOfMeasure.GetConfigUOM ("LENGTH",uomNode.Attributes["name"].Value );

						if(uom != null)
						{
							double footMul = ((LinearUnit)uom).FootMultiplier;
							string strFootMul = footMul.ToString();
	
							fromUOMBox.Items.Add(new DropDownItem(uom.UnitName, strFootMul));
							toUOMBox.Items.Add(new DropDownItem(uom.UnitName, strFootMul));
							offsetUOMBox.Items.Add(new DropDownItem(uom.UnitName, uom.UnitName));
							startWidthBox.Items.Add(new DropDownItem(uom.UnitName, strFootMul));
							endWidthBox.Items.Add(new DropDownItem(uom.UnitName, strFootMul));
						}
					}
				}

				// add the distance marker definitions 
				IDistanceMarkerTypeCollection distanceMarkerTypeColl = (IDistanceMarkerTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
				// Markers go only into the from and to lists, with the value "DM:" plus the marker
				// key, for example "DM:42". Every handler tests this prefix to switch from
				// multiplier arithmetic to marker lookups.
				result += distanceMarkerTypeColl.Load();
				if (result.IsSuccess)
				{
					foreach(IDistanceMarkerType distanceMarkerType in distanceMarkerTypeColl)
					{
						IDistanceMarkerCollection distanceMarkerColl = (IDistanceMarkerCollection) NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
						distanceMarkerColl.DistMarkTypeKey = distanceMarkerType.DistMarkTypeKey;
						result += distanceMarkerColl.Load();
						if (result.IsSuccess)
						{
							foreach(IDistanceMarker distanceMarker in distanceMarkerColl)
							{
								fromUOMBox.Items.Add(new DropDownItem( distanceMarkerType.Code + "(" + distanceMarker.Name + ")" , "DM:" + distanceMarker.DistanceMarkerKey));
								toUOMBox.Items.Add(new DropDownItem( distanceMarkerType.Code + "(" + distanceMarker.Name + ")" , "DM:" + distanceMarker.DistanceMarkerKey));
							}
						}
					}
				}
			}
		
			UserPreferences userPreferences = this.CurrentUser.Preferences;
			// Defaults to "Feet" when unset. The preference holds either a unit name or "DM:" plus
			// a distance marker type key.
			obj = userPreferences.Get("Welririx8","Roadway","UnitOfMeasure");

			string currentUOM;
			if(obj == null)
			{
				currentUOM = "Feet";
			}
			else
			{
				currentUOM = (string)obj;
			}

			EditBox distStart =thisPage.DistanceToStartBox;
			EditBox distEnd =thisPage.DistanceToEndBox;
			double distStartVal = ((ILane)CompList.GetByID(bo_Lane)).FeetFromEntity;
			double distEndVal = ((ILane)CompList.GetByID(bo_Lane)).FeetToEntity;
			double startConverted = 0.0d, endConvert = 0.0d;


			// Here the number after "DM:" is a marker type key, not a marker key. The first marker
			// of that type is the starting point for converting the stored feet. The helper
			// returns the marker actually used for each end, so the from and to dropdowns may
			// select different markers. Values are rounded to 4 decimals.
			if(currentUOM.StartsWith( "DM:") )
			{
					int distanceMarkerTypeKey = (int) Converter.StringToObject( currentUOM.Substring(3), "System.Int32" );
					IDistanceMarkerCollection distanceMarkerColl = (IDistanceMarkerCollection) NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
					distanceMarkerColl.DistMarkTypeKey = distanceMarkerTypeKey;
					result += distanceMarkerColl.Load();
					if (result.IsSuccess && distanceMarkerColl.Count > 0)
					{
						int fromDistMarkKey = 0, toDistMarkKey = 0;
						//start loc
						IDistanceMarker distanceMarker = (IDistanceMarker) distanceMarkerColl[0];
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet( ((ILane)CompList.GetByID(bo_Lane)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, distStartVal, CurrentUser, out fromDistMarkKey, out startConverted);

						
						//end loc
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet( ((ILane)CompList.GetByID(bo_Lane)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, distEndVal, CurrentUser, out toDistMarkKey, out endConvert);

						
						startConverted = System.Math.Round(startConverted, 4);
						endConvert = System.Math.Round(endConvert, 4);


						fromUOMBox.DefaultValue = "DM:" + fromDistMarkKey;
						toUOMBox.DefaultValue = "DM:" + toDistMarkKey;
						SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + fromDistMarkKey.ToString() );
						SaveStateValue("CurrentToUnitOfMeasure", "DM:" + toDistMarkKey.ToString() );
					}
					else if (result.IsSuccess)
					{
						// No markers of this type: the distances are shown in feet.
						startConverted = System.Math.Round(distStartVal, 4);
						endConvert = System.Math.Round(distEndVal, 4);
						// 1 is the foot multiplier of feet, matching the value format of the unit
						// entries.
						fromUOMBox.DefaultValue = (1.0d).ToString();
						toUOMBox.DefaultValue = (1.0d).ToString();
						SaveStateValue("CurrentFromUnitOfMeasure", (1.0d).ToString());
						SaveStateValue("CurrentToUnitOfMeasure", (1.0d).ToString());
					}
			}			
			else
			{
				// Unknown unit names fall back to feet with multiplier 1. For example, 1000 stored
				// feet with a unit multiplier of 3 shows 333.3333, and both the dropdown default
				// and CurrentFromUnitOfMeasure become "3".
				LinearUnit linearMeasurement = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(currentUOM);
				double footMultiplier;

				if(linearMeasurement != null)
				{
					footMultiplier = linearMeasurement.FootMultiplier;
				}
				else
				{
					currentUOM = "Feet";
					footMultiplier = 1.0d;
				}

				startConverted = System.Math.Round(distStartVal / footMultiplier, 4);
				endConvert = System.Math.Round(distEndVal / footMultiplier, 4);

				fromUOMBox.DefaultValue = footMultiplier.ToString();
				toUOMBox.DefaultValue = footMultiplier.ToString();
				SaveStateValue("CurrentFromUnitOfMeasure", footMultiplier.ToString());
				SaveStateValue("CurrentToUnitOfMeasure", footMultiplier.ToString());
			}

			distStart.Text = startConverted.ToString();
			distEnd.Text = endConvert.ToString();

			// These record the shown values. The unit-change handlers rescale only while the box
			// still holds exactly this value, so numbers the user typed are not converted.
			SaveStateValue("OriginalFrom", startConverted );
			SaveStateValue("OriginalTo", endConvert );

			//update refpt box
			UpdateReferencePointBox(distStartVal);
				
			ILane lane = (ILane) CompList.GetByID( bo_Lane );

			// The LaneWidthUOM preference holds a foot multiplier, written by the save rule from
			// the start-width unit, and defaults to 1. For example, a 12 ft width with multiplier
			// 3 shows 4. The same factor applies to both the start and end widths.
			if(lane != null)
			{
				//set lane start and end
				UserPreferences preferences = this.CurrentUser.Preferences;
				object preferenceValue = preferences.Get("Welririx8","Roadway","LaneWidthUOM");
				double dblConvertFactor;

				if(preferenceValue == null)
				{
					dblConvertFactor = 1.0;
				}
				else
				{
					dblConvertFactor = Converter.CastToDouble(preferenceValue);
				}

				double dblConvertedStart = lane.StartWidthFeet / dblConvertFactor;
				double dblConvertedEnd = lane.EndWidthFeet / dblConvertFactor;

				dblConvertedStart = System.Math.Round(dblConvertedStart, 4);
				dblConvertedEnd = System.Math.Round(dblConvertedEnd, 4);

				thisPage.StartWidthVal.Text = dblConvertedStart.ToString();
				thisPage.EndWidthVal.Text = dblConvertedEnd.ToString();
				startWidthBox.DefaultValue = dblConvertFactor.ToString();
				endWidthBox.DefaultValue = dblConvertFactor.ToString();
				SaveStateValue("CurrentLaneStartUOM", dblConvertFactor);
				SaveStateValue("CurrentLaneEndUOM", dblConvertFactor);

				SaveStateValue("OriginalLaneStart", dblConvertedStart );
				SaveStateValue("OriginalLaneEnd", dblConvertedEnd );
			}

			return result;
		}
		#endregion Init

		#region Change Events
		/// <summary>
		/// Handles a change of the from-unit dropdown. GetFromFeet turns the box into feet using
		/// the previous unit, which is still in CurrentFromUnitOfMeasure, and the result is then
		/// expressed in the new unit. The new unit is saved only at the end. Saving it earlier
		/// would make GetFromFeet read the box in the wrong unit.
		/// </summary>
		public Result ConvertFromUnit()
		{
			Result result = Result.Success;

			string currentUOM = (string)GetControlValue("ddbFromUOM");

			bool convertFromOnUnitChange = (bool)GetStateValue("ConvertFromOnUnitChange");
			if(convertFromOnUnitChange)
			{
				double convFromStation = 0.0d;

				double originalFrom = (double)GetStateValue("OriginalFrom");
				double currentFrom = (double)GetControlValue("distStartBox");

				if(originalFrom == currentFrom)
				{
					// The chosen marker key is passed in, but the helper may return a different
					// marker. That marker then replaces the dropdown selection. On failure, a
					// validation message is shown and conversion is switched off.
					if(currentUOM.StartsWith("DM:") )
					{
						ILane lane = (ILane)CompList.GetByID( bo_Lane );
						double feetFrom = GetFromFeet();

						int distanceMarkerKey = -1;
						int chosenDistMarkKey = (int)Converter.StringToObject(currentUOM.Substring(3),"System.Int32");
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet( lane.Roadway.AssetKey, chosenDistMarkKey, feetFrom, CurrentUser, out distanceMarkerKey, out convFromStation);

						if(result.IsSuccess)
						{

							currentUOM = "DM:" + distanceMarkerKey.ToString();
							SetControlValue("ddbFromUOM",currentUOM);

							
							convFromStation = System.Math.Round(convFromStation, 4);
							
							SetControlValue("distStartBox",convFromStation);
												
							SaveStateValue("OriginalFrom",convFromStation);
						}
						else
						{
							CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distStartBox", result.Description);
							Page.AddCommand(setValidationMsgCmd);

							SaveStateValue("ConvertFromOnUnitChange",false);
						}
					}
					else
					{
						// For example, 300 ft under the previous unit becomes 100 with the new
						// multiplier "3".
						double divFactor = double.Parse(currentUOM);

						double feetFrom = GetFromFeet();
										
						convFromStation = feetFrom / divFactor;
						
						convFromStation = System.Math.Round(convFromStation, 4);
												
						SetControlValue("distStartBox",convFromStation);
												
						SaveStateValue("OriginalFrom",convFromStation);
					}
				}
				else
				{
					// Once the user has edited the value, conversion stays off for later unit
					// changes. Only the edit InitView overload turns it back on.
					SaveStateValue("ConvertFromOnUnitChange",false);
				}
			}
				
			SaveStateValue("CurrentFromUnitOfMeasure",currentUOM);

			// Passing false refreshes the reference text in the new unit without repeating a
			// marker validation message.
			UpdateReferencePointBox(GetFromFeet(false));

			return result;
		}			

		/// <summary>
		/// Handles the end distance with the same flag and original-value rules as ConvertFromUnit,
		/// using GetToFeet and the To state keys. It does not refresh the reference point box.
		/// </summary>
		public Result ConvertToUnit()
		{
			Result result = Result.Success;

			string currentUOM = (string)GetControlValue("ddbToUOM");
			
			bool convertToOnUnitChange = (bool)GetStateValue("ConvertToOnUnitChange");
			if(convertToOnUnitChange)
			{
				double convToStation = 0.0d;

				double originalTo = (double)GetStateValue("OriginalTo");
				double currentTo = (double)GetControlValue("distEndBox");

				if(originalTo == currentTo)
				{
					if(currentUOM.StartsWith("DM:") )
					{

						ILane lane = (ILane)CompList.GetByID( bo_Lane );
						double feetTo = GetToFeet();
		
						int distanceMarkerKey = -1;
						int chosenDistMarkKey = (int)Converter.StringToObject(currentUOM.Substring(3),"System.Int32");
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet( lane.Roadway.AssetKey, chosenDistMarkKey, feetTo, CurrentUser, out distanceMarkerKey, out convToStation);

						if(result.IsSuccess)
						{
							currentUOM = "DM:" + distanceMarkerKey.ToString();
							SetControlValue("ddbToUOM",currentUOM);

							
							convToStation = System.Math.Round(convToStation, 4);

							SetControlValue("distEndBox",convToStation);

							SaveStateValue("OriginalTo",convToStation);
						}
						else
						{
							CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distEndBox", result.Description);
							Page.AddCommand(setValidationMsgCmd);

							SaveStateValue("ConvertToOnUnitChange",false);
						}
					}
					else
					{
						double divFactor = double.Parse(currentUOM);
						double feetTo = GetToFeet();
	
						convToStation = feetTo / divFactor;
						
						convToStation = System.Math.Round(convToStation, 4);
											
						SetControlValue("distEndBox",convToStation);
											
						SaveStateValue("OriginalTo",convToStation);
					}
				}
				else
				{
					SaveStateValue("ConvertToOnUnitChange",false);
				}
			}
				
			SaveStateValue("CurrentToUnitOfMeasure",currentUOM);

			return result;
		}

		/// <summary>
		/// Width conversion has no flag and goes through feet. The old multiplier times the value
		/// gives feet, which are then divided by the new multiplier. For example, 4 at multiplier 3
		/// is 12 ft, which shows as 12 at multiplier 1. The new unit is saved even when the value
		/// was not converted, so the save rule reads a typed number in the newly chosen unit.
		/// </summary>
		public Result ConvertLaneStart()
		{
			Result result = Result.Success;

			double currentStartUOM = Converter.CastToDouble( GetControlValue("ddbStartWidth") );
			double oldStartUOM = Converter.CastToDouble( GetStateValue("CurrentLaneStartUOM") );
			double originalLaneStart = (double)GetStateValue("OriginalLaneStart");
			double laneStart = (double)GetControlValue("ebStartWidth");

			if(originalLaneStart == laneStart)
			{
				double conv;
				conv = laneStart * oldStartUOM;
				conv = conv / currentStartUOM;

				conv = System.Math.Round(conv, 4);

				SetControlValue("ebStartWidth", conv);
				SaveStateValue("OriginalLaneStart", conv);
			}

			SaveStateValue("CurrentLaneStartUOM", currentStartUOM);
			return result;
		}

		/// <summary>
		/// End-width counterpart of ConvertLaneStart, using the same feet round trip and state keys
		/// for the end box.
		/// </summary>
		public Result ConvertLaneEnd()
		{
			Result result = Result.Success;

			double currentEndUOM = Converter.CastToDouble( GetControlValue("ddbEndWidth") );
			double oldEndUOM = Converter.CastToDouble( GetStateValue("CurrentLaneEndUOM") );
			double originalLaneEnd = (double)GetStateValue("OriginalLaneEnd");
			double laneEnd = (double)GetControlValue("ebEndWidth");

			if(originalLaneEnd == laneEnd)
			{
				double conv;
				conv = laneEnd * oldEndUOM;  
				conv = conv / currentEndUOM;

				conv = System.Math.Round(conv, 4);

				SetControlValue("ebEndWidth", conv);
				SaveStateValue("OriginalLaneEnd", conv);
			}

			SaveStateValue("CurrentLaneEndUOM", currentEndUOM);

			return result;
		}

		/// <summary>
		/// Callback from the positioning popup, whose first argument is the selected ROWP key. With
		/// no arguments the lane's position is left unchanged.
		/// </summary>
		public Result ROWPPopupClosed(params object[] retROWPkey)
		{
			Result result = Result.Success;

			if (retROWPkey.Length > 0)
			{
				// set the roadway
				ILane lane = (ILane) CompList.GetByID(bo_Lane);

				IRoadwayROWP roadwayROWP = (IRoadwayROWP) NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				roadwayROWP.ROWPKey = (int) retROWPkey[0];
				result += roadwayROWP.LoadByKey();

				lane.RightOfWayPosition = roadwayROWP;
			}

			return result;
		}

		//change event

		public Result DistCalcStartClosed(params object [] feetFrom)
		{
			// Callback from the distance calculator, whose first argument is a position in feet.
			// That position is written back into the start box in the current from unit. For a
			// marker unit, the selected marker is loaded and the helper picks the marker actually
			// used, which becomes the new dropdown and state unit. Otherwise the feet are divided
			// by the multiplier. The box is set only if the result is a success.
			Result result = Result.Success;
			if(feetFrom.Length > 0)
			{
				double feet = (double) feetFrom[0];
				double calcMeasureIncr = 0.0d;
				string currentUOM = (string)GetControlValue("ddbFromUOM");
						if(currentUOM.StartsWith("DM:") )
						{
							int distanceMarkerKey = (int)Converter.StringToObject( currentUOM.Substring(3), "System.Int32" );
							IDistanceMarker distanceMarker = (IDistanceMarker) NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
							distanceMarker.DistanceMarkerKey = distanceMarkerKey;
							result += distanceMarker.Load();
							if (result.IsSuccess)
							{
								int fromDistMarkKey = 0;
								result += LinearAssetUtils.GetDistanceMarkerPointFromFeet( ((ILane)CompList.GetByID(bo_Lane)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, feet, CurrentUser, out fromDistMarkKey, out calcMeasureIncr);
						
								calcMeasureIncr = System.Math.Round(calcMeasureIncr, 4);
								SetControlValue("ddbFromUOM","DM:" + fromDistMarkKey.ToString() ) ;
								SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + fromDistMarkKey.ToString() );
							}
						}
						else
						{
							double divFactor = (double)Converter.StringToObject(currentUOM,"System.Double");

							calcMeasureIncr = feet / divFactor;
						
							calcMeasureIncr = System.Math.Round(calcMeasureIncr, 4);
						}
				if(result.IsSuccess)
				{
					SetControlValue("distStartBox", calcMeasureIncr);
				}
			}
		
			return result;
		}

		public Result DistCalcEndClosed(params object [] feetTo)
		{
			Result result = Result.Success;
			// Mirror of DistCalcStartClosed for the end box, the to-unit dropdown and
			// CurrentToUnitOfMeasure.
			if(feetTo.Length > 0)
			{
				double feet = (double) feetTo[0];
				double calcMeasureIncr = 0.0d;

				string currentUOM = (string)GetControlValue("ddbToUOM");
						if(currentUOM.StartsWith( "DM:") )
						{
							int distanceMarkerKey = (int)Converter.StringToObject( currentUOM.Substring(3), "System.Int32" );
							IDistanceMarker distanceMarker = (IDistanceMarker) NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
							distanceMarker.DistanceMarkerKey = distanceMarkerKey;
							result += distanceMarker.Load();
							if (result.IsSuccess)
							{
								int toDistMarkKey = 0;
								result += LinearAssetUtils.GetDistanceMarkerPointFromFeet( ((ILane)CompList.GetByID(bo_Lane)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, feet, CurrentUser, out toDistMarkKey, out calcMeasureIncr);
						
								calcMeasureIncr = System.Math.Round(calcMeasureIncr, 4);
								SetControlValue("ddbToUOM", "DM:" + toDistMarkKey.ToString());
								SaveStateValue("CurrentToUnitOfMeasure", "DM:" + toDistMarkKey.ToString() );
							}
						}
						else
						{
							double divFactor = (double)Converter.StringToObject(currentUOM,"System.Double");

							calcMeasureIncr = feet / divFactor;
						
							calcMeasureIncr = System.Math.Round(calcMeasureIncr, 4);
						}
				if(result.IsSuccess)
				{
					SetControlValue("distEndBox", calcMeasureIncr);
				}
			}

			return result;
		}
		#endregion Change Events

		#region Reference point update
		/// <summary>
		/// Does nothing without a reference point. It takes the reference position minus the item
		/// position and shows the absolute value in the user's unit, followed by the unit
		/// abbreviation, a direction and the reference ID. A positive difference uses the roadway's
		/// FromDirection code, and zero or negative uses ToDirection. For example, a reference at
		/// 1000 ft and an item at 400 ft in feet gives 600 with FromDirection.
		/// </summary>
		private void UpdateReferencePointBox(double itemFeet)
		{
			object referencePtObject = GetStateValue("ReferencePt");
			if (referencePtObject != null)
			{
				string referenceID = (string)GetStateValue("ReferencePtID");
				double feetFromReference = (double)referencePtObject;
				double itemFeetFromRef = feetFromReference - itemFeet;

				UserPreferences preferences = this.CurrentUser.Preferences;
				object obj = preferences.Get("Welririx8","Roadway","UnitOfMeasure");

				ILane lane = (ILane)CompList.GetByID( bo_Lane );

				IRoadway roadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				roadway.AssetKey = lane.Roadway.AssetKey;
				Result res = roadway.LoadByKey();

				string currentUOM;
				if (obj == null)
				{
					currentUOM = "Feet";
				} 
				else 
				{
					currentUOM = (string)obj;
				}

				// A marker preference has no single foot multiplier, so the BottomRulerUOM
				// preference supplies the unit instead.
				if(currentUOM.StartsWith( "DM:") )
				{
					currentUOM = (string)preferences.Get("Welririx8","Roadway","BottomRulerUOM");
				}

				LinearUnit linearMeasurement = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(currentUOM);

				//Do conversions
				string referencePointText = (System.Math.Round(System.Math.Abs(itemFeetFromRef)/linearMeasurement.FootMultiplier, 4)) + " " + linearMeasurement.Abbreviation + " ";

				if (itemFeetFromRef > 0)
				{
					//Reference point is to the left
					referencePointText += roadway.FromDirection.Code + " of " + referenceID;
				}
				else
				{
					//Reference point is to the right
					referencePointText += roadway.ToDirection.Code + " of " + referenceID;
				}

				CmdSetControlValue setControlValue = new CmdSetControlValue("ebRefPoint",referencePointText);
				res += Page.AddCommand(setControlValue);
			
			}
		}


		/// <summary>
		/// Clears every state key this view writes. A new state key added elsewhere needs a
		/// matching line here.
		/// </summary>
		protected override void CleanUpStateSettings ()
		{
			ClearStateValue("RoadwayKey");
			ClearStateValue("PageExtensions");
			ClearStateValue("laneTypeKey");
			ClearStateValue("laneKey");
			ClearStateValue("ConvertFromOnUnitChange");
			ClearStateValue("ConvertToOnUnitChange");
			ClearStateValue("ReferencePt");
			ClearStateValue("ReferencePtID");
			ClearStateValue("CurrentFromUnitOfMeasure");
			ClearStateValue("CurrentToUnitOfMeasure");
			ClearStateValue("OriginalFrom");
			ClearStateValue("OriginalTo");
			ClearStateValue("CurrentLaneStartUOM");
			ClearStateValue("CurrentLaneEndUOM");
			ClearStateValue("OriginalLaneStart");
			ClearStateValue("OriginalLaneEnd");

			base.CleanUpStateSettings();
		}


		/// <summary>
		/// Builds the lane's positions and widths from the controls and then validates them.
		/// Validation covers range order, placement on the roadway, the positioning code and the
		/// value code, each adding a validation message. Only when every check passes is the lane
		/// added or updated in a transaction.
		/// </summary>
		public Result CreateLaneSaveRule ()
		{
			Result result = Result.Success;


			IRoadway roadway = NewComponent<IRoadway>();

			ILane lane = (ILane)CompList.GetByID( bo_Lane );

			// if no date is given, set it to today's date
			if (lane.EffectiveDate == NullDefault.DateTimeDefault)
			{
				// NullDefault.DateTimeDefault marks a date the user left empty.
				lane.EffectiveDate = ServerApplication.GetDateNow();
			}

			ILaneType laneType = (ILaneType)NewComponent("Welririx.AssetManagement.Roadway.LaneType");
			laneType.LaneKey = (int) GetStateValue("laneTypeKey");
			laneType.LoadByKey();

			//convert from feet to metres
			string measureFrom = (string)GetControlValue("ddbMeasFrom");
			// With "RE" the from box measures back from the roadway end, so it gives the larger
			// position and is stored as the lane's to end. The to box becomes the from end. For
			// example, on a roadway from 0 to 1000 ft, "RE" with boxes 100 and 300 gives
			// FeetToEntity 900 and FeetFromEntity 700, while "RS" gives 100 and 300.
			if (measureFrom == "RE")
			{
				//Measuring from end
				lane.FeetToEntity = GetFromFeet();
				lane.MetersToEntity = (lane.FeetToEntity * 0.3048);
			}
			else
			{
				//Measuring from start of roadway
				lane.FeetFromEntity = GetFromFeet();
				lane.MetersFromEntity = (lane.FeetFromEntity * 0.3048);
			}

			string toUOM = (string)GetControlValueContaining("ddbToUOM");
			if (measureFrom == "RE")
			{
				//Measuring from end
				if (laneType.AttachmentMethod == "P")
					lane.FeetFromEntity = 0.0;
				else
				{
					lane.FeetFromEntity = GetToFeet();
				}

				// A zero computed position, or an empty to-unit, counts as no second end. The
				// range then collapses to the single position already set, which is how point
				// lanes end up.
				if (toUOM != null && toUOM.Length > 0 && lane.FeetFromEntity != 0.0 )
				{
					lane.MetersFromEntity = (lane.FeetFromEntity * 0.3048);
				}
				else
				{
					lane.FeetFromEntity = lane.FeetToEntity;
					lane.MetersFromEntity = lane.MetersToEntity;
				}
			}
			else
			{
				//Measuring from start of roadway
				if (laneType.AttachmentMethod == "P")
					lane.FeetToEntity = 0.0;
				else
				{
					lane.FeetToEntity = GetToFeet();
				}

				if (toUOM != null && toUOM.Length > 0 && lane.FeetToEntity != 0.0)
				{
					lane.MetersToEntity = (lane.FeetToEntity * 0.3048);
				}
				else
				{
					lane.FeetToEntity = lane.FeetFromEntity;
					lane.MetersToEntity = lane.MetersFromEntity;
				}
			}


			// A width in feet is the box value times the unit multiplier held in state. For
			// example, 4 at multiplier 3 gives 12 ft and 3.6576 m.
			double dblLaneWidthStart = Converter.CastToDouble( GetControlValue("ebStartWidth") );
			double dblLaneWidthEnd = Converter.CastToDouble( GetControlValue("ebEndWidth") );

			double dblCurrentLaneStartUOM = Converter.CastToDouble( GetStateValue("CurrentLaneStartUOM") );
			double dblCurrentLaneEndUOM = Converter.CastToDouble( GetStateValue("CurrentLaneEndUOM") );

			//Do conversion
			lane.StartWidthFeet = dblLaneWidthStart * dblCurrentLaneStartUOM;
			lane.StartWidthMeters = lane.StartWidthFeet * 0.3048;

			lane.EndWidthFeet = dblLaneWidthEnd * dblCurrentLaneEndUOM;
			lane.EndWidthMeters = lane.EndWidthFeet * 0.3048;


			//Update Preferences
			UserPreferences preferences = this.CurrentUser.Preferences;
			// Only the start-width unit is stored. InitialLoad uses it for both width boxes next
			// time.
			preferences.Set(dblCurrentLaneStartUOM,"Welririx8","Roadway","LaneWidthUOM");


			bool allValuesAreValid = true;
			//check the range values
			// check if ToEntity is after from entity
			if ( lane.FeetToEntity.CompareAbsTolerance(lane.FeetFromEntity) < 0 )
			{
				allValuesAreValid = false;
				string strMessage = ServerApplication.Strings.LoadLocalString("CreateLaneApplet_CheckRangeValue", roadway);
				CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distEndBox", strMessage);  
				Page.AddCommand(setValidationMsgCmd);
			}

			if (allValuesAreValid)
			{
				// make sure the range is on the street
				IRoadway checkRoadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				// The lane must lie between StartDistanceFeet and StartDistanceFeet plus
				// RoadwayLengthInFeet. For example, a start of 500 and a length of 2000 allow 500
				// to 2500.
				checkRoadway.AssetKey = (int) GetStateValue("RoadwayKey");
				// result is replaced here, not accumulated. Its success later gates the
				// value-table check.
				result = checkRoadway.LoadByKey();;
				if (lane.FeetToEntity.CompareAbsTolerance(checkRoadway.RoadwayLengthInFeet+checkRoadway.StartDistanceFeet) > 0)
				{
					allValuesAreValid = false;
					SetValidationMessage("distEndBox",LoadLocalString("NotOnRoadway"));
				}
				if (lane.FeetFromEntity.CompareAbsTolerance( checkRoadway.StartDistanceFeet) < 0)
				{
					allValuesAreValid = false;
					SetValidationMessage("distStartBox",LoadLocalString("NotOnRoadway"));
				}
				else if (lane.FeetToEntity.CompareAbsTolerance(checkRoadway.StartDistanceFeet) < 0)
				{
					allValuesAreValid = false;
					SetValidationMessage("distEndBox",LoadLocalString("NotOnRoadway"));
				}

			}


			// check at position is entered
			string rowp = (string)GetControlValue("ebROWP");
			// A typed code is resolved against the roadway's definition and assigned to the lane
			// before its load result is checked. A failure or no data found marks it invalid.
			if (rowp.Length > 0)
			{
				// valid positioning code
				Result tempResult =Result.Success;
				IRoadwayROWP roadwayROWP = (IRoadwayROWP) NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				roadwayROWP.ROWP = rowp;

				IRoadway rowpRoadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				rowpRoadway.AssetKey = (int) GetStateValue("RoadwayKey");
				rowpRoadway.LoadByKey();
						
				roadwayROWP.RoadwayType = rowpRoadway.RoadwayDefinition;
				tempResult += roadwayROWP.LoadByID();
				
				lane.RightOfWayPosition = roadwayROWP;

				if (tempResult.IsSuccess == false	|| tempResult.IsNoDataFound)
				{
					allValuesAreValid = false;
					string strMessage = ServerApplication.Strings.LoadLocalString("CreateLaneApplet_CheckPositioningCode", roadway);
					CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("ebROWP",strMessage);  
					Page.AddCommand(setValidationMsgCmd);
				}
			}

			//check the value
			if (laneType.ValidationList > 1 && result.IsSuccess)
			{
				// Only a non-blank value is checked. The table metadata gives a component name
				// Owner.Name.CommonID, which is loaded by Code. No data found means the code is
				// not in the table, and a table that fails to load also blocks the save.
				if(! String.IsNullOrWhiteSpace( lane.CharacterFieldValue ))
				{
					ITable tableComponent;
					tableComponent = (ITable) NewComponent("Welririx.MetaData.Table");
					tableComponent.Key = laneType.ValidationList;
					result += tableComponent.Load();
					if (result.IsSuccess && result.IsNoDataFound == false)
					{
						IComponent temp = NewComponent(tableComponent.ProductFamily.Owner + "." + tableComponent.ProductFamily.Name + "." + tableComponent.CommonID );
						result += temp.SetDataValue( "Code", lane.CharacterFieldValue );
						result += temp.Load();

						if(result.IsSuccess && (result.IsNoDataFound == true) )
						{
							result += SetValidationMessage("ebValue", LoadLocalString("InvalidCode", tableComponent.CommonID));
							allValuesAreValid = false;
						}
					}
					else
					{
						allValuesAreValid = false;
					}
				}
			}


			if (allValuesAreValid)
			{
				// see if we are editing or creating
				bool bEditMode = false;
				// Lane keys above 1 mean editing an existing lane. When creating, any Inquire
				// result other than no data found is reported on ebMRKtypeCode, and nothing is
				// saved.
				if (lane.RoadwayLaneKey>1)
					bEditMode = true;

				lane.LaneDefinition = laneType;
				result = lane.Inquire();
				if (!bEditMode && !result.IsNoDataFound)
				{
					string strMessage = ServerApplication.Strings.LoadLocalString("CreateLaneApplet_LaneCode", roadway);
					result = Page.AddCommand(new CmdSetValidationMsg("ebMRKtypeCode",strMessage));
				}
				else
				{ 
					// On success the transaction is committed and the view closes. On failure it
					// is rolled back, a message box is shown and a ResultException is thrown with
					// the result.
					result += lane.BeginTransaction("CreateLane");

					if (result.IsSuccess)
					{
						if (bEditMode)
							result += lane.Update();
						else
							result += lane.Add();
					}
				
					if (result.IsSuccess)
					{
						result = lane.CommitTransaction("CreateLane");
						// close the creation view
						CloseView();
					}
					else
					{
						lane.RollBackTransaction("CreateLane");
						string strMessage = ServerApplication.Strings.LoadLocalString("LaneCreationFailed", roadway);
						OpenMessageBox(strMessage);
						throw new ResultException(result);
					}
				}

			}

			return result;
		}

		public Result CreateLaneCloseRule ()
		{
			// Closes the modal view; this rule runs no save.
			return CloseModalView(true, true);
		}

		public Result PopupROWPSelector ()
		{
			// Reads the lane type registered by InitialLoad. The selected position comes back
			// through ROWPPopupClosed.
			ILaneType laneType = (ILaneType) CompList.GetByID(bo_LaneType);
			Result result = CallChildApplet("Welririx.AssetManagement.Roadway.ROWPPopupApplet", new EventDelegate(this.ROWPPopupClosed), false, laneType.RoadwayType.RoadwayTypeKey);

			return result;
		}

		public Result DistCalcStartBox()
		{	
			Result result = Result.Success;
				
			// Opens the distance calculator for this roadway. Its result arrives in
			// DistCalcStartClosed.
			ILane lane = (ILane) CompList.GetByID(bo_Lane);
			result = CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet", new EventDelegate(this.DistCalcStartClosed), lane.Roadway.AssetKey);

			return result;
		}

		public Result DistCalcEndBox()
		{
			Result result = Result.Success;
									
			// Same as DistCalcStartBox, but the result arrives in DistCalcEndClosed.
			ILane lane = (ILane) CompList.GetByID(bo_Lane);
			result = CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet", new EventDelegate(this.DistCalcEndClosed), lane.Roadway.AssetKey);

			return result;
		}


		public  Result OnStartBoxChange()
		{
			Result result = Result.Success;

			//update refpt box
			double distStartVal = GetFromFeet(false);
			// Passing false keeps marker lookup errors from adding a validation message on every
			// edit.
			UpdateReferencePointBox(distStartVal);
			
			return result;

		}


		public Result ValidationTablePopup()
		{
			Result result = Result.Success;

			// Opens a system search over the component named by the validation table's metadata.
			// It requires the lane type registered by InitialLoad.
			ILaneType laneType = (ILaneType) CompList.GetByID(bo_LaneType);
			
			ITable tableComponent;

			tableComponent = (ITable) NewComponent("Welririx.MetaData.Table");
			tableComponent.Key = laneType.ValidationList;
			result += tableComponent.Load();

			if(result.IsSuccess && (result.IsNoDataFound == false) )
			{
				result += SystemPopupSearch(tableComponent.ProductFamily.Owner + "." + tableComponent.ProductFamily.Name + "." + tableComponent.CommonID, 
					tableComponent.CommonID + ".Code" );
			}

			return result;
		}


		/// <summary>
		/// Turns the start box into feet along the roadway using the unit in state, not the
		/// dropdown. A marker unit goes through the marker lookup, and its errors are shown only on
		/// request. Otherwise the offset and sign come from the measure-from choice: "RS" and any
		/// other value give 0 plus the distance, "RE" gives the roadway end minus it, "RPTS" the
		/// reference minus it, and "RPTE" the reference plus it. For example, a reference at 1000
		/// with a box of 50 at multiplier 3 gives 850 for "RPTS" and 1150 for "RPTE".
		/// </summary>
		private double GetFromFeet(bool showValidationError)
		{
			string fromUOM = (string)GetStateValue("CurrentFromUnitOfMeasure");
			double boxValue = (double)GetControlValue("distStartBox");

			double feetFrom = 0.0;

			if(fromUOM.StartsWith("DM:"))
			{
				//Distance Marker
				ILane lane = (ILane)CompList.GetByID(bo_Lane);
				int distanceMarkerKey = (int)Converter.StringToObject(fromUOM.Substring(3), "System.Int32");

				Result markerRet = LinearAssetUtils.GetFeetFromDistanceMarker(lane.Roadway.AssetKey, distanceMarkerKey, boxValue, CurrentUser, out feetFrom);
				if(markerRet.Severity == ResultSeverity.Error)
				{
					if(showValidationError)
					{
						CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distStartBox", markerRet.Description);
						Page.AddCommand(setValidationMsgCmd);
					}
				}
			}
			else
			{
				// condition
				string measureFrom = (string) GetControlValue("ddbMeasFrom");
			
				// set the initial states
				bool addDistance = true;
				double offset = 0.0d;
				double distVal = 0.0d;

				switch(measureFrom)
				{
					case "RS":
						// from the start of the roadway; use defauts
						break;
					// Measuring from the end subtracts the distance from the roadway's end, its
					// start distance plus its length, matching the range check in the save rule.
					case "RE":
					{
						// from the end of the roadway; should be the length
						IRoadway roadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						roadway.AssetKey = (int) GetStateValue("RoadwayKey");
						roadway.LoadByKey();
						offset = roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet;
						addDistance = false;
						break;
					}
					case "RPTS":
						// from reference point
						offset = (double) GetStateValue("ReferencePt");
						addDistance = false;
						break;
					case "RPTE":
						// from reference point
						offset = (double) GetStateValue("ReferencePt");
						break;
				} // switch

				// Parses the unit held in state as a number, so outside the marker branch it must
				// be a multiplier string.
				double footMultiplier = (double)Converter.StringToObject(fromUOM,"System.Double");
				distVal = boxValue * footMultiplier;
				if(addDistance)
				{
					feetFrom = offset + distVal;
				}
				else
				{
					feetFrom = offset - distVal;
				}
			}

			return feetFrom;
		}


		private double GetFromFeet()
		{
			// The default form, which shows marker lookup errors on the start box.
			return GetFromFeet(true);
		}


		private double GetToFeet()
		{
			// Same as GetFromFeet for the end box, the CurrentToUnitOfMeasure unit and distEndBox.
			// A marker lookup error is always reported here.
			string toUOM = (string)GetStateValue("CurrentToUnitOfMeasure");
			double boxValue = (double)GetControlValue("distEndBox");

			double feetTo = 0.0;

			if(toUOM.StartsWith("DM:"))
			{
				//Distance Marker
				ILane lane = (ILane)CompList.GetByID(bo_Lane);
				int distanceMarkerKey = (int)Converter.StringToObject(toUOM.Substring(3), "System.Int32");

				Result markerRet = LinearAssetUtils.GetFeetFromDistanceMarker(lane.Roadway.AssetKey, distanceMarkerKey, boxValue, CurrentUser, out feetTo);
				if(markerRet.Severity == ResultSeverity.Error)
				{
					CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distEndBox", markerRet.Description);
					Page.AddCommand(setValidationMsgCmd);
				}
			}
			else
			{
				// condition
				string measureFrom = (string) GetControlValue("ddbMeasFrom");
			
				// set the initial states
				bool addDistance = true;
				double offset = 0.0d;
				double distVal = 0.0d;

				switch(measureFrom)
				{
					case "RS":
						// from the start of the roadway; use defauts
						break;
					case "RE":
					{
						// from the end of the roadway; should be the length
						IRoadway roadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						roadway.AssetKey = (int) GetStateValue("RoadwayKey");
						roadway.LoadByKey();
						offset = roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet;
						addDistance = false;
						break;
					}
					case "RPTS":
						// from reference point
						offset = (double) GetStateValue("ReferencePt");
						addDistance = false;
						break;
					case "RPTE":
						// from reference point
						offset = (double) GetStateValue("ReferencePt");
						break;
				} // switch

				double footMultiplier = (double)Converter.StringToObject(toUOM,"System.Double");
				distVal = boxValue * footMultiplier;
				if(addDistance)
				{
					feetTo = offset + distVal;
				}
				else
				{
					feetTo = offset - distVal;
				}
			}

			return feetTo;
		}
		#endregion Reference point update
	}	// CreateLaneApplet
}	// Welririx.AssetManagement.Roadway
