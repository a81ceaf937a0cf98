/*
 * Drives a modal distance calculator for one roadway. InitView loads the roadway by key, opens the
 * calculator page only when that load finds data, and registers empty asset, element, lane and
 * marking components in CompList. InitialLoad fills the page's unit and direction dropdowns, then
 * reuses OnChangeFeatCategory to fill the feature types. The change handlers answer the page by
 * queuing commands that replace dropdown lists, set values or hide controls. OnPopupFeatures opens
 * a feature lookup child applet whose close callback loads the chosen feature into the matching
 * component. CalculateDistance reads that feature's foot range, offsets a point on it by the
 * entered distance, and closes the modal view with the resulting position measured from the
 * roadway start.
 */
#region System Namespaces
using System;
using System.Xml;
#endregion

#region WelririxLibraries
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
#endregion

//
/// CLASS        : DistanceCalculatorApplet
/// DESCRIPTION  : Manages the distance calculator.
///
///

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// All state lives in CompList: every handler fetches the roadway and the feature components by
	/// the bo_ ids, so InitView must have run first and the ids must match.
	/// </summary>
	public class DistanceCalculatorApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Defines

		/// <summary>
		/// These are the ids under which InitView stores components in CompList. bo_Roadway is also
		/// the section name for the unit preference read in InitialLoad.
		/// </summary>
		protected const string bo_Roadway = "Roadway";
		protected const string bo_Asset = "Asset";
		protected const string bo_Element = "Element";
		protected const string bo_Lane = "Lane";
		protected const string bo_Marking = "Marking";
		/// <summary>
		/// Appended directly to ServerApplication.Path, hence the leading slash. Only InitialLoad
		/// reads it, to list the length units.
		/// </summary>
		protected const string CONFIGFILENAME = "/AssetManagement.config";
		#endregion Defines

		#region Public Properties

		protected override string PageUrl
		{
			// InitView passes this URL to OpenModalWindow.
			get { return PagePath + "/DistanceCalculator.aspx"; }
		}

		#endregion Public Properties


		/// <summary>
		/// Initializes the components and gets the roadway corresponding to the
		/// provided key
		/// </summary>
		/// <param name="roadwayKey"></param>
		/// <returns>Welririx.Core.Result</returns>
		public Result InitView(int roadwayKey)
		{
			// The LoadByKey result below replaces this initial value, so a load failure flows into
			// the returned result.
			Result result = Result.Success;

			//Get the roadway corresponding to the passed key and add it as a component
			IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			roadway.AssetKey = roadwayKey;
			result = roadway.LoadByKey();
			// When no data is found, the roadway is not stored and no window opens, but the four
			// feature components are still registered below.
			if (!result.IsNoDataFound)
			{
				CompList.Add(roadway, bo_Roadway);

				//Open distance calculation popup
				IRoadway dummyRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				string popupTitle = "";
				// The blank roadway only serves as the context for the localized string lookup.
				// The same pattern recurs in every handler that loads text.
				Welririx.Core.ServerApplication.Strings.LoadLocalString(ref popupTitle, dummyRoadway, "DistanceCalculatorApplet_CalculateDist");
				// += merges the window outcome with the load result instead of replacing it.
				result += OpenModalWindow(PageUrl, 625, 256, popupTitle);
			}

			//Add roadway elements
			IRoadwayAsset ra = (IRoadwayAsset)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAsset");
			// The four feature components start empty. OnPopupFeatureClose fills the one for the
			// current category, and CalculateDistance reads its key and foot range.
			CompList.Add(ra, bo_Asset);

			IElement e = (IElement)NewComponent("Welririx.AssetManagement.Roadway.Element");
			CompList.Add(e, bo_Element);

			ILane l = (ILane)NewComponent("Welririx.AssetManagement.Roadway.Lane");
			CompList.Add(l, bo_Lane);

			IMarking m = (IMarking)NewComponent("Welririx.AssetManagement.Roadway.Marking");
			CompList.Add(m, bo_Marking);
			return result;
		}	//End InitView()





		/// <summary>
		/// Initializes the controls on the applet
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result InitialLoad()
		{

			// The host page must be a DistanceCalculatorPage, because dcPage is used below without
			// a null check.
			DistanceCalculatorPage dcPage = Page as DistanceCalculatorPage;

			//Add the distance UOM's
			DropDownBox measBox = dcPage.DistanceUOMbox;
            // Clearing first keeps repeated loads from duplicating unit entries.
            measBox.Items.Clear();

			#region Parse the AssetManagement.config file and populate the linear UOMs

			XmlDocument dom=null;
			// If the config file fails to load, the unit list stays empty and the failure is
			// carried in result to the return value.
			Result result = XmlUtils.LoadXMLDomFromFile (ServerApplication.Path + CONFIGFILENAME, ref dom);
			if (result.IsSuccess)
			{
				XmlNodeList unitNodes = dom.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");

				foreach (XmlNode unitNode in unitNodes)
				{

					// Each UOM node's name attribute is looked up as a LENGTH unit. Names that
					// don't resolve add no item.
					UnitOfMeasure uom = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", unitNode.Attributes["name"].Value);
					if (uom != null)
					{
						// The item's value is the unit's foot multiplier as a string, not its
						// name. CalculateDistance converts it back and multiplies: a value of "3"
						// with a distance of 10 gives 30 feet.
						measBox.Items.Add(new DropDownItem(uom.UnitName, ((LinearUnit)uom).FootMultiplier.ToString(), ""));
					}
				}
			}

			#endregion

			#region Set the distance unit dropdown (ddbDistanceUOM)
			// Set the value for the distance unit dropdown (ddbDistanceUOM) to the Asset Review default UOM
			UserPreferences prefs = CurrentUser.Preferences;
			// With no stored preference, the unit falls back to Feet.
			object aruom = prefs.Get("Welririx8", bo_Roadway, "UnitOfMeasure");
			string uomToSet;
			if(aruom == null)
			{
				uomToSet = "Feet";
			}
			else
			{
				uomToSet = (string) aruom;
			}

			//If the preference is set to the the recently added DM:Feet unit of measurement,
			//just set the default to Feet as it uses the Foot multiplier appropriately.
			if (uomToSet.StartsWith("DM:"))
			{
				// A preference beginning with "DM:" is also shown as Feet.
				uomToSet = "Feet";
			}

			//get the unit of measure
			LinearUnit uomConfigToSet = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(uomToSet);
			// A multiplier of 1 is kept when the unit name does not resolve, which matches the
			// Feet fallback.
			double footMultiplier = 1;
			if (uomConfigToSet != null)
			{
				footMultiplier = uomConfigToSet.FootMultiplier;
			}
			else
			{
				//set it to the default value, Feet as Foot multiplier is set
				//for feet above
				uomToSet = "Feet";
			}

			// The default is chosen by value, so it must be the multiplier string used for the
			// item values, not the unit name.
			measBox.DefaultValue = footMultiplier.ToString();

			#endregion

			#region Set the values for the Roadway Direction and Direction's dropdownbox
            // This requires the roadway to be in CompList, which happens only when InitView's load
            // found data.
            IRoadway roadway = (IRoadway)CompList.GetByID(bo_Roadway);

            dcPage.DirectionDDB.Items.Clear();


            //Add the start and end roadway directions

            IRoadway dummyRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
            string rwyStart = "";
            string rwyEnd = "";
            // Each label embeds the roadway's From or To direction as a string argument.
            ServerApplication.Strings.LoadLocalString(ref rwyStart, dummyRoadway, "DistanceCalculatorApplet_StartRoadway", roadway.FromDirection.ToString());
            ServerApplication.Strings.LoadLocalString(ref rwyEnd, dummyRoadway, "DistanceCalculatorApplet_EndRoadway", roadway.ToDirection.ToString());
            // The values "start" and "end" are what CalculateDistance compares against to choose
            // the offset sign.
            dcPage.DirectionDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(rwyStart, "start", ""));
            dcPage.DirectionDDB.Items.Add(new Welririx.UI.Web.Controls.DropDownItem(rwyEnd, "end", ""));

            //Set to display Start Roadway by default
            dcPage.DirectionDDB.DefaultValue = "start";
			#endregion

			#region Populate the Features dropdownbox with roadway elements

			// Reusing the category handler fills ddbFeatType for the current category and clears
			// every feature component. Its result is merged into the return value.
			result += OnChangeFeatCategory();

			#endregion

			return result;
		}	//End InitialLoad()


		public Result CloseRule()
		{
			// Closes without a value, unlike CalculateDistance, which closes with the computed
			// position.
			return CloseModalView(true);
		}	//End CloseRule


		/// <summary>
		/// Event to disable the feature dropdown boxes if measure from is EoR.
		/// If the measure from changes to all other directions the dropdown boxes will be enabled.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result OnChangeMeasureFrom()
		{
			Result result = Result.Success;
            // For "EoR" the feature controls are hidden, through their Visible attribute, and the
            // direction list is cut to the start option only.
            string strMeasFrom = (string)GetControlValue("ddbMeasFrom");
			bool isEnabled = true;
            
			//Disable feature category,feature type,feature id controls if End of Roadway
			if (strMeasFrom == "EoR")
			{
				isEnabled = false;
			}
			SetControlAttribute("ddbFeatCategory", "Visible", isEnabled);
			SetControlAttribute("ddbFeatType", "Visible", isEnabled);
			SetControlAttribute("ebFeatId", "Visible", isEnabled);

			#region Add the string values in the Direction dropdownbox
			IRoadway roadway = (IRoadway)CompList.GetByID(bo_Roadway);
			// In both branches the direction list is rebuilt from the roadway's localized
			// directions, and the value is then forced to "start".
			if (!isEnabled)
			{
				//Select the start direction and disable the end direction in the dropdownbox
				CmdSetDropDownBoxSelections ddb = new CmdSetDropDownBoxSelections("ddbDirection");
				//Add the start direction of the roadway only to the dropdownbox
				IRoadway dummyRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				string rwyStart = "";
				ServerApplication.Strings.LoadLocalString(ref rwyStart, dummyRoadway, "DistanceCalculatorApplet_StartRoadway", roadway.FromDirection.ToString());
				// Only the start option is offered here, so the measurement direction cannot be
				// "end" while measuring from EoR.
				ddb.AddSelection(rwyStart, "start");

				//Add command to control
				Page.AddCommand(ddb);

				// Queued after the list command, so the "start" entry is selected from the list
				// just sent.
				CmdSetControlValue cmdDirValue = new CmdSetControlValue ("ddbDirection", "start");
				Page.AddCommand(cmdDirValue);
			}
			else
			{

				CmdSetDropDownBoxSelections ddb = new CmdSetDropDownBoxSelections("ddbDirection");

				//Add the start and end roadway directions				
				IRoadway dummyRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				string rwyStart = "";
				string rwyEnd = "";
				ServerApplication.Strings.LoadLocalString(ref rwyStart, dummyRoadway, "DistanceCalculatorApplet_StartRoadway", roadway.FromDirection.ToString());
				ServerApplication.Strings.LoadLocalString(ref rwyEnd, dummyRoadway, "DistanceCalculatorApplet_EndRoadway", roadway.ToDirection.ToString());
				ddb.AddSelection(rwyStart, "start");
				ddb.AddSelection(rwyEnd, "end");

				//Add command to control
				Page.AddCommand(ddb);
				//Set to display Start Roadway by default
				CmdSetControlValue cmdDirValue = new CmdSetControlValue ("ddbDirection", "start");
				Page.AddCommand(cmdDirValue);
			}
			#endregion

			return result;
		}


		/// <summary>
		/// Event to populate the feature type dropdownbox based on the feature category dropdownbox.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result OnChangeFeatCategory()
		{
			Result result = Result.Success;

			//Get the roadway 
			IRoadway roadway = (IRoadway)CompList.GetByID (bo_Roadway);
			// The roadway type key filters every type collection loaded below.
			IRoadwayType roadwayType = roadway.RoadwayDefinition;

			//clear previous selections
			((IRoadwayAsset)CompList.GetByID (bo_Asset)).Clear();
			((IElement)CompList.GetByID(bo_Element)).Clear();
			((ILane)CompList.GetByID (bo_Lane)).Clear();
			((IMarking)CompList.GetByID (bo_Marking)).Clear();
			// Clearing every component and the id box keeps a feature picked under the previous
			// category from being used later.
			SetControlValue("ebFeatId", "");

			string strFeatCategory = (string)GetControlValue("ddbFeatCategory");
			// A, E, L and M choose asset, element, lane or marking types. Any other value leaves
			// ddbFeatType untouched and returns success. In each branch a load failure queues no
			// commands and returns the failure.
			switch(strFeatCategory)
			{
				case "A":
					IAssetTypeCollection assetTypes = (IAssetTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
					assetTypes.RoadwayType = roadwayType.RoadwayTypeKey;

					result += assetTypes.Load();
					if (result.IsSuccess)
					{
						// Rebinds the id box to the field that OnPopupFeatureClose writes for
						// assets.
						SetControlAttribute("ebFeatId", "Bind", "Asset.AssociatedAsset.ID");

						CmdSetDropDownBoxSelections dbAsset = new CmdSetDropDownBoxSelections("ddbFeatType");
						//Add the descriptions to the popup and key as value to the ddb
						foreach(IAssetType at in assetTypes)
						{
							// Asset types show their reference description, while the other
							// categories show their Code. In every category the key is the value
							// that OnPopupFeatures later parses as an Int32.
							dbAsset.AddSelection(at.AssetTypeKey_Reference.Description, at.AssetTypeKey.ToString());
						}
						Page.AddCommand(dbAsset);
						CmdSetControlValue cmdDirValue;
						// An empty collection still replaces the list but selects nothing.
						if (assetTypes.Count > 0)
						{
							cmdDirValue = new CmdSetControlValue ("ddbFeatType", ((IAssetType)assetTypes[0]).AssetTypeKey.ToString());
							Page.AddCommand(cmdDirValue);
						}
					}
					break;

				case "E":
					IElementTypeCollection elementTypes = (IElementTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
					elementTypes.RoadwayType = roadwayType.RoadwayTypeKey;

					result += elementTypes.Load();
					if (result.IsSuccess)
					{
						// Elements, lanes and markings bind to CharacterFieldValue, matching what
						// OnPopupFeatureClose writes.
						SetControlAttribute("ebFeatId", "Bind", "Element.CharacterFieldValue");

						CmdSetDropDownBoxSelections dbElement = new CmdSetDropDownBoxSelections("ddbFeatType");
						//Add the descriptions to the popup and key as value to the ddb
						foreach(IElementType et in elementTypes)
						{
							dbElement.AddSelection(et.Code, et.ElementKey.ToString());
						}
						Page.AddCommand(dbElement);
						CmdSetControlValue cmdDirValue;
						if (elementTypes.Count > 0)
						{
							cmdDirValue = new CmdSetControlValue ("ddbFeatType", ((IElementType)elementTypes[0]).ElementKey.ToString());
							Page.AddCommand(cmdDirValue);
						}
					}
					break;

				case "L":
					ILaneTypeCollection laneTypes = (ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
					laneTypes.RoadwayType = roadwayType.RoadwayTypeKey;

					result += laneTypes.Load();
					if (result.IsSuccess)
					{
						// Same as the element branch: load the lane types for the roadway type,
						// replace the list, select the first entry.
						SetControlAttribute("ebFeatId", "Bind", "Lane.CharacterFieldValue");

						CmdSetDropDownBoxSelections dbLane = new CmdSetDropDownBoxSelections("ddbFeatType");
						//Add the descriptions to the popup and key as value to the ddb
						foreach(ILaneType lt in laneTypes)
						{
							dbLane.AddSelection(lt.Code, lt.LaneKey.ToString());
						}
						Page.AddCommand(dbLane);
						CmdSetControlValue cmdDirValue;
						if (laneTypes.Count > 0)
						{
							cmdDirValue = new CmdSetControlValue ("ddbFeatType", ((ILaneType)laneTypes[0]).LaneKey.ToString());
							Page.AddCommand(cmdDirValue);
						}
					}
					break;

				case "M":
					IMarkingTypeCollection markingTypes = (IMarkingTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");
					markingTypes.RoadwayType = roadwayType.RoadwayTypeKey;

					result += markingTypes.Load();
					if (result.IsSuccess)
					{
						// Same as the element branch, for marking types.
						SetControlAttribute("ebFeatId", "Bind", "Marking.CharacterFieldValue");

						CmdSetDropDownBoxSelections dbMarking = new CmdSetDropDownBoxSelections("ddbFeatType");
						//Add the descriptions to the popup and key as value to the ddb
						foreach(IMarkingType mt in markingTypes)
						{
							dbMarking.AddSelection(mt.Code, mt.MarkingKey.ToString());
						}
						Page.AddCommand(dbMarking);
						CmdSetControlValue cmdDirValue;
						if (markingTypes.Count > 0)
						{
							cmdDirValue = new CmdSetControlValue ("ddbFeatType", ((IMarkingType)markingTypes[0]).MarkingKey.ToString());
							Page.AddCommand(cmdDirValue);
						}
					}
					break;
			}

			return result;
		}


		/// <summary>
		/// Event to clear the feature id control when the feature type control is changed.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result OnChangeFeatType()
		{
			Result result = Result.Success;

			//clear previous selections
			((IRoadwayAsset)CompList.GetByID (bo_Asset)).Clear();
			((IElement)CompList.GetByID(bo_Element)).Clear();
			((ILane)CompList.GetByID (bo_Lane)).Clear();
			((IMarking)CompList.GetByID (bo_Marking)).Clear();
			// Changing the type invalidates any feature already picked, so the id box and the
			// components are emptied again.
			SetControlValue("ebFeatId", "");

			string strFeatCategory = (string)GetControlValue("ddbFeatCategory");
			switch(strFeatCategory)
			{
				case "A":
					IRoadwayAsset ra = (IRoadwayAsset)CompList.GetByID (bo_Asset);
					ra.Clear();
					break;

				case "E":
					IElement et = (IElement)CompList.GetByID (bo_Element);
					et.Clear();
					break;

				case "L":
					ILane lt = (ILane)CompList.GetByID (bo_Lane);
					lt.Clear();
					break;

				case "M":
					IMarking mt = (IMarking)CompList.GetByID (bo_Marking);
					mt.Clear();
					break;
			}

			return result;
		}


		/// <summary>
		/// Event to popup of features that belong to each of the feature categories.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result OnPopupFeatures()
		{
			Result result = Result.Success;
			IRoadway roadway = (IRoadway)CompList.GetByID (bo_Roadway);
			string featCategory = (string)GetControlValue("ddbFeatCategory");
			// The type dropdown value is the type key string, converted to an int and passed, with
			// the roadway key and category, to FeatureLookupApplet. OnPopupFeatureClose receives
			// its result.
			int featType = (int)Converter.StringToObject((string)GetControlValue("ddbFeatType"), "System.Int32");
			result += CallChildApplet("Welririx.AssetManagement.Roadway.FeatureLookupApplet", OnPopupFeatureClose,
				roadway.AssetKey, featCategory, featType);
			return result;
		}


		/// <summary>
		/// Event to calculate the distance from the selected relative location.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result CalculateDistance()
		{
			Result result = Result.Success;
			string featCategory = (string)GetControlValue("ddbFeatCategory");

			double feetFrom = 0;
			double feetCenter = 0;
			double feetTo = 0;
			double lengthToEOR = 0;
			// Set to true only once a usable foot range is obtained. While it stays false, the
			// handler returns success, keeps the popup open and shows a validation message.
			bool lenConversionDone = false;

			string measFrom = (string)GetControlValue("ddbMeasFrom");
			
			//Errors messages
			IRoadway dummyRoadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string msg = "";

            // Measuring from EoR ignores the feature category and uses the roadway's length in
            // feet.
            if (measFrom == "EoR")
            {
                lenConversionDone = true;
                IRoadway roadway = (IRoadway)CompList.GetByID(bo_Roadway);
                lengthToEOR = roadway.RoadwayLengthInFeet;
            }
            else
            {
                switch (featCategory)
                {
                    case "A":
                        IRoadwayAsset asset = (IRoadwayAsset)CompList.GetByID(bo_Asset);
                        // A zero key means no feature is loaded, so a message is attached to
                        // ebFeatId instead of calculating.
                        if (asset.AttachedAssetKey == 0)
                        {
                            ServerApplication.Strings.LoadLocalString(ref msg, dummyRoadway, "DistanceCalculatorApplet_AssetSelection");
                            CmdSetValidationMsg cmdMsg = new CmdSetValidationMsg("ebFeatId", msg);
                            Page.AddCommand(cmdMsg);
                        }
                        else
                        {

                            lenConversionDone = true;
                            feetFrom = asset.FeetFromEntity;
                            feetTo = asset.FeetToEntity;
                            // The center is the midpoint of the range: from 100 to 300 gives 200.
                            feetCenter = (feetFrom + feetTo) / 2;

                        }
                        break;

                    case "E":
                        IElement element = (IElement)CompList.GetByID(bo_Element);
                        // Same check as for assets, using the element key.
                        if (element.ElementKey == 0)
                        {
                            ServerApplication.Strings.LoadLocalString(ref msg, dummyRoadway, "DistanceCalculatorApplet_ElementSelection");
                            CmdSetValidationMsg cmdMsg = new CmdSetValidationMsg("ebFeatId", msg);
                            Page.AddCommand(cmdMsg);
                        }
                        else
                        {

                            lenConversionDone = true;
                            feetFrom = element.FeetFromEntity;
                            feetTo = element.FeetToEntity;
                            feetCenter = (feetFrom + feetTo) / 2;

                        }
                        break;

                    case "L":
                        ILane lane = (ILane)CompList.GetByID(bo_Lane);
                        // Same check, using the lane key.
                        if (lane.RoadwayLaneKey == 0)
                        {
                            ServerApplication.Strings.LoadLocalString(ref msg, dummyRoadway, "DistanceCalculatorApplet_LaneSelection");
                            CmdSetValidationMsg cmdMsg = new CmdSetValidationMsg("ebFeatId", msg);
                            Page.AddCommand(cmdMsg);
                        }
                        else
                        {

                            lenConversionDone = true;
                            feetFrom = lane.FeetFromEntity;
                            feetTo = lane.FeetToEntity;
                            feetCenter = (feetFrom + feetTo) / 2;

                        }
                        break;

                    case "M":
                        IMarking marking = (IMarking)CompList.GetByID(bo_Marking);
                        // Same check, using the marking key.
                        if (marking.RoadwayMarkingKey == 0)
                        {
                            ServerApplication.Strings.LoadLocalString(ref msg, dummyRoadway, "DistanceCalculatorApplet_MarkingSelection");
                            CmdSetValidationMsg cmdMsg = new CmdSetValidationMsg("ebFeatId", msg);
                            Page.AddCommand(cmdMsg);
                        }
                        else
                        {

                            lenConversionDone = true;
                            feetFrom = marking.FeetFromEntity;
                            feetTo = marking.FeetToEntity;
                            feetCenter = (feetFrom + feetTo) / 2;

                        }
                        break;
                }
            }


            if (lenConversionDone)
			{
				//Get the distance along the roadway from the desired point. 
				double feetFromDesignatedPoint = 0;

				// S, C and E pick the feature's start, center or end, and EoR picks the roadway
				// length. Any other value leaves the point at 0.
				switch (measFrom)
				{
					case "S":
					    feetFromDesignatedPoint = feetFrom;
					    break;

					case "C":
					    feetFromDesignatedPoint = feetCenter;
					    break;

					case "E":
					    feetFromDesignatedPoint = feetTo;
					    break;

					case "EoR":
						feetFromDesignatedPoint = lengthToEOR;
						break;
				}

				// The distance box value is cast straight to double, while the unit value is a
				// string that must be converted.
				double distance = (double) GetControlValue("ebDistance"); 
				double distanceUOM = (double) Converter.StringToObject((string)GetControlValue("ddbDistanceUOM"), "System.Double");

				// The unit value is the foot multiplier: 50 units with a multiplier of 3 give 150
				// feet.
				double distanceInFeet = distance * distanceUOM;

				double distFeetFromRoadwayStart = 0;

				string direction = (string) GetControlValue("ddbDirection");
				// "start" moves toward the roadway start, and anything else moves away from it. A
				// point at 200 with 150 feet gives 50 or 350. The result is not limited to the
				// roadway's length, so it can be negative.
				if (direction == "start")
				{
					distFeetFromRoadwayStart = feetFromDesignatedPoint - distanceInFeet;
				}
				else
				{
                    distFeetFromRoadwayStart = feetFromDesignatedPoint + distanceInFeet;
				}

				// The position from the roadway start is handed back to the opener through
				// CloseModalView.
				return result + CloseModalView(true, distFeetFromRoadwayStart);
			}

			return result;
		}


		/// <summary>
		/// Event to populate the Feature Id when the user selects a record from the popup window.
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		public Result OnPopupFeatureClose(params System.Object[] args)
		{
			Result result = Result.Success;
			// With no arguments, nothing is loaded and success is returned.
			if(args.Length > 0)
			{
				GridState gs = (GridState)args[0];
				// The grid's selected key is the feature's key, and the current category decides
				// which component receives it.
				int rwyFtrKey = (int) gs.SelectedKey;
				string featCategory = (string)GetControlValue("ddbFeatCategory");

				switch(featCategory)
				{
					case "A":
						IRoadwayAsset asset = (IRoadwayAsset)CompList.GetByID (bo_Asset);
						result += asset.Clear();
						// Assets are located by AttachedAssetKey and loaded with Load. The other
						// categories set their own key and call LoadByKey.
						asset.AttachedAssetKey = rwyFtrKey;
						result += asset.Load();
						// Writes the same field that OnChangeFeatCategory bound the id box to for
						// assets.
						this.SetControlValue ("ebFeatId", asset.AssociatedAsset.ID);
						break;

					case "E":
						IElement element = (IElement)CompList.GetByID (bo_Element);
						result += element.Clear();
						element.ElementKey = rwyFtrKey;
						result += element.LoadByKey();
						// The element's CharacterFieldValue fills the id box, matching the element
						// binding.
						this.SetControlValue ("ebFeatId", element.CharacterFieldValue);
						break;

					case "L":
						ILane lane = (ILane)CompList.GetByID (bo_Lane);
						result += lane.Clear();
						lane.RoadwayLaneKey = rwyFtrKey;
						result += lane.LoadByKey();
						// The lane's CharacterFieldValue fills the id box, matching the lane
						// binding.
						this.SetControlValue ("ebFeatId", lane.CharacterFieldValue);
						break;

					case "M":
						IMarking marking = (IMarking)CompList.GetByID (bo_Marking);
						result += marking.Clear();
						marking.RoadwayMarkingKey = rwyFtrKey;
						result += marking.LoadByKey();
						// The marking's CharacterFieldValue fills the id box, matching the marking
						// binding.
						this.SetControlValue ("ebFeatId", marking.CharacterFieldValue);
						break;
				}
			}
			return result;
		}

	}	//End Class
}	//End namespace
