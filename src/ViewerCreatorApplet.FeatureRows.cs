using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Application;
using Welririx.Core.ServerApplication;
using Welririx.Core.Business;
using Welririx.Core.Prefs;
using Welririx.Core.Configuration;
using Welririx.Core.WorkFlow;
using Welririx.Core.WorkFlow.WorkOrder;
using Welririx.Entity;
using Welririx.Layout.Server.ServerComponents;
using Welririx.AssetManagement;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;
using Welririx.UI.Web;
using Welririx.Layout.Server.Controls;

namespace Welririx.AssetManagement.Roadway 
{
	//Applet used to create the controls for the roadway viewer
	//This applet also sets up the viewer(i.e. sets properties) for the smart client
	public partial class ViewerCreatorApplet : LinearAssetViewerApplet
	{		

		///	<summary>
		///	Adds Attribute Rows to the Roadway Viewer
		///	</summary>
		///	<param name="RWviewer">Roadway viewer</param>
		///	<param name="grpFeats">Viewer feature group from asset group collection</param>
		///	<returns>Result</returns>	
		private Result AddViewerAttributeRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int viewGroup)
		{
			// Each Load result is added into this value, and the loop still runs over whatever
			// loaded, so the caller must check the combined result.
			Result result = Result.Success;

			//Create a temporary roadway to use for localization
			//Note that the actual route doesn't matter - it is only being used here to establish
			//the context for localization.
			IRoadway rwyTemp = NewComponent<IRoadway>();

			int idx = 0;
			int attrCount = 0;

			String DeleteFeatureLabel = "DeleteFeature";
			String AddFeatureLabel = "AddFeature";
			String EditFeatureLabel = "EditFeature";
			String DisplayHistoryLabel = "DisplayHistory";
			// This label is looked up against the temporary roadway, while the others go through
			// LoadLocalString with their own initial text as the key.
			String SetReferencePointLabel = ServerApplication.Strings.LoadLocalString("SetReferencePoint", rwyTemp);

			LoadLocalString(ref DeleteFeatureLabel, DeleteFeatureLabel);
			LoadLocalString(ref AddFeatureLabel, AddFeatureLabel);
			LoadLocalString(ref EditFeatureLabel, EditFeatureLabel);
			LoadLocalString(ref DisplayHistoryLabel, DisplayHistoryLabel);

			//Find the Attribute Types
			IAttributeTypeCollection aTypes = (IAttributeTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
			aTypes.RoadwayType = rwType.RoadwayTypeKey;
			result += aTypes.Load();
			// Every attribute type for the roadway type is visited, but only rows that pass the
			// group check below get a row and menu.
			foreach (IAttributeType aType in aTypes)
			{
				//Verify that this row is part of the feature group
				if (viewGroup == -1 || IsFeatureInGroup(grpFeats, aType, out idx))
				{
					//Set Row Type
					RWviewer.AddAssetType("AttributeType." + aType.AttributeTypeKey,
						aType.Code, FeatureRowType.Attribute, ((viewGroup != -1) ? (idx) : (attrCount++)));

					//Add menu items
					RWviewer.AddMenuCommand("AttributeType." + aType.AttributeTypeKey, true, SetReferencePointLabel, "SetReferencePoint", 0, 0);
					// The menu entries are added in this order for each row, so reordering these
					// calls changes the order the commands are registered.
					RWviewer.AddMenuCommand("AttributeType." + aType.AttributeTypeKey, true, DeleteFeatureLabel, "DeleteFeature", 9770, 0);
					RWviewer.AddMenuCommand("AttributeType." + aType.AttributeTypeKey, false, AddFeatureLabel, "AddFeature", 9770, 0);
					RWviewer.AddMenuCommand("AttributeType." + aType.AttributeTypeKey, true, EditFeatureLabel, "EditFeature", 9770, 0);
					RWviewer.AddMenuCommand("AttributeType." + aType.AttributeTypeKey, false, DisplayHistoryLabel, "DisplayHistory", 0, 0);

				}
			}

			return result;
		} // AddViewerAttributeRows()		

		///	<summary>
		///	Adds Element Rows to the Roadway Viewer
		///	</summary>
		///	<param name="RWviewer">Roadway viewer</param>
		///	<param name="grpFeats">Viewer feature group from asset group collection</param>
		///	<returns>Result</returns>	
		private Result AddViewerElementRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int viewGroup)
		{
			Result result = Result.Success;

			//Create a temporary roadway to use for localization
			//Note that the actual route doesn't matter - it is only being used here to establish
			//the context for localization.
			IRoadway rwyTemp = NewComponent<IRoadway>();

			int idx = 0;
			int eleCount = 0;

			String CreateOrderLabel = "";
			String DeleteFeatureLabel = "DeleteFeature";
			String AddFeatureLabel = "AddFeature";
			String EditFeatureLabel = "EditFeature";
			String DisplayHistoryLabel = "DisplayHistory";
			String SetReferencePointLabel = ServerApplication.Strings.LoadLocalString("SetReferencePoint", rwyTemp);
			// CreateOrderLabel starts empty and its key is passed separately, unlike the other
			// labels, whose initial text doubles as the key.
			LoadLocalString(ref CreateOrderLabel, "CreateOrder");
			LoadLocalString(ref DeleteFeatureLabel, DeleteFeatureLabel);
			LoadLocalString(ref AddFeatureLabel, AddFeatureLabel);
			LoadLocalString(ref EditFeatureLabel, EditFeatureLabel);
			LoadLocalString(ref DisplayHistoryLabel, DisplayHistoryLabel);

			//Find the Element Types
			IElementTypeCollection eTypes = (IElementTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.ElementTypeCollection");
			eTypes.RoadwayType = rwType.RoadwayTypeKey;
			result += eTypes.Load();
			foreach (IElementType eType in eTypes)
			{
				//Verify that this row is part of the feature group
				if (viewGroup == -1 || IsFeatureInGroup(grpFeats, eType, out idx))
				{
					//Set Row Type
					RWviewer.AddAssetType("ElementType." + eType.ElementKey,
						eType.Code, FeatureRowType.Element, ((viewGroup != -1) ? (idx) : (eleCount++)));

					//Add menu items
					RWviewer.AddMenuCommand("ElementType." + eType.ElementKey, true, SetReferencePointLabel, "SetReferencePoint", 0, 0);
					// Element, lane and marking rows also get the work order command; attribute
					// and distance marker rows do not.
					RWviewer.AddMenuCommand("ElementType." + eType.ElementKey, true, CreateOrderLabel, "CreateWorkOrderForFeature", 3644, 0);
					RWviewer.AddMenuCommand("ElementType." + eType.ElementKey, true, DeleteFeatureLabel, "DeleteFeature", 9770, 0);
					RWviewer.AddMenuCommand("ElementType." + eType.ElementKey, false, AddFeatureLabel, "AddFeature", 9770, 0);
					RWviewer.AddMenuCommand("ElementType." + eType.ElementKey, true, EditFeatureLabel, "EditFeature", 9770, 0);
					RWviewer.AddMenuCommand("ElementType." + eType.ElementKey, false, DisplayHistoryLabel, "DisplayHistory", 0, 0);

				}
			}

			return result;
		} // AddViewerElementRows()

		///	<summary>
		///	Adds Lane Rows to the Roadway Viewer
		///	</summary>
		///	<param name="RWviewer">Roadway viewer</param>
		///	<param name="grpFeats">Viewer feature group from asset group collection</param>
		///	<returns>Result</returns>	
		private Result AddViewerLaneRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int viewGroup)
		{
			Result result = Result.Success;

			//Create a temporary roadway to use for localization
			//Note that the actual route doesn't matter - it is only being used here to establish
			//the context for localization.
			IRoadway rwyTemp = NewComponent<IRoadway>();

			int idx = 0;
			int laneCount = 0;

			String CreateOrderLabel = "";
			String DeleteFeatureLabel = "DeleteFeature";
			String AddFeatureLabel = "AddFeature";
			String EditFeatureLabel = "EditFeature";
			String DisplayHistoryLabel = "DisplayHistory";
			String SetReferencePointLabel = ServerApplication.Strings.LoadLocalString("SetReferencePoint", rwyTemp);
			LoadLocalString(ref CreateOrderLabel, "CreateOrder");
			LoadLocalString(ref DeleteFeatureLabel, DeleteFeatureLabel);
			LoadLocalString(ref AddFeatureLabel, AddFeatureLabel);
			LoadLocalString(ref EditFeatureLabel, EditFeatureLabel);
			LoadLocalString(ref DisplayHistoryLabel, DisplayHistoryLabel);


			//Find the Lane Types
			ILaneTypeCollection lTypes = (ILaneTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.LaneTypeCollection");
			lTypes.RoadwayType = rwType.RoadwayTypeKey;
			result += lTypes.Load();
			foreach (ILaneType lType in lTypes)
			{
				//Verify that this row is part of the feature group
				if (viewGroup == -1 || IsFeatureInGroup(grpFeats, lType, out idx))
				{
					//Set Row Type
					RWviewer.AddAssetType("LaneType." + lType.LaneKey,
						lType.Code, FeatureRowType.Lane, ((viewGroup != -1) ? (idx) : (laneCount++)));

					//Add menu items
					RWviewer.AddMenuCommand("LaneType." + lType.LaneKey, true, SetReferencePointLabel, "SetReferencePoint", 0, 0);
					RWviewer.AddMenuCommand("LaneType." + lType.LaneKey, true, CreateOrderLabel, "CreateWorkOrderForFeature", 3644, 0);
					RWviewer.AddMenuCommand("LaneType." + lType.LaneKey, true, DeleteFeatureLabel, "DeleteFeature", 9770, 0);
					RWviewer.AddMenuCommand("LaneType." + lType.LaneKey, false, AddFeatureLabel, "AddFeature", 9770, 0);
					RWviewer.AddMenuCommand("LaneType." + lType.LaneKey, true, EditFeatureLabel, "EditFeature", 9770, 0);
					RWviewer.AddMenuCommand("LaneType." + lType.LaneKey, false, DisplayHistoryLabel, "DisplayHistory", 0, 0);
				}
			}
			return result;
		} // AddViewerLaneRows()


		///	<summary>
		///	Adds Marking Rows to the Roadway Viewer
		///	</summary>
		///	<param name="RWviewer">Roadway viewer</param>
		///	<param name="grpFeats">Viewer feature group from asset group collection</param>
		///	<returns>Result</returns>	
		private Result AddViewerMarkingRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int viewGroup)
		{
			Result result = Result.Success;

			//Create a temporary roadway to use for localization
			//Note that the actual route doesn't matter - it is only being used here to establish
			//the context for localization.
			IRoadway rwyTemp = NewComponent<IRoadway>();

			int idx = 0;
			int markingCount = 0;

			String CreateOrderLabel = "CreateOrder";
			String DeleteFeatureLabel = "DeleteFeature";
			String AddFeatureLabel = "AddFeature";
			String EditFeatureLabel = "EditFeature";
			String DisplayHistoryLabel = "DisplayHistory";
			String SetReferencePointLabel = ServerApplication.Strings.LoadLocalString("SetReferencePoint", rwyTemp);

			// Here the key is passed as the label's own initial text, which gives the same lookup
			// key as the literal used in the element and lane methods.
			LoadLocalString(ref CreateOrderLabel, CreateOrderLabel);
			LoadLocalString(ref DeleteFeatureLabel, DeleteFeatureLabel);
			LoadLocalString(ref AddFeatureLabel, AddFeatureLabel);
			LoadLocalString(ref EditFeatureLabel, EditFeatureLabel);
			LoadLocalString(ref DisplayHistoryLabel, DisplayHistoryLabel);

			//Find the Marking Types
			IMarkingTypeCollection mTypes = (IMarkingTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");
			mTypes.RoadwayType = rwType.RoadwayTypeKey;
			result += mTypes.Load();
			foreach (IMarkingType mType in mTypes)
			{
				//Verify that this row is part of the feature group
				if (viewGroup == -1 || IsFeatureInGroup(grpFeats, mType, out idx))
				{
					//Set Row Type
					RWviewer.AddAssetType("MarkingType." + mType.MarkingKey,
						mType.Code, FeatureRowType.Marking, ((viewGroup != -1) ? (idx) : (markingCount++)));

					//Add menu items
					RWviewer.AddMenuCommand("MarkingType." + mType.MarkingKey, true, SetReferencePointLabel, "SetReferencePoint", 0, 0);
					RWviewer.AddMenuCommand("MarkingType." + mType.MarkingKey, true, CreateOrderLabel, "CreateWorkOrderForFeature", 3644, 0);
					RWviewer.AddMenuCommand("MarkingType." + mType.MarkingKey, true, DeleteFeatureLabel, "DeleteFeature", 9770, 0);
					RWviewer.AddMenuCommand("MarkingType." + mType.MarkingKey, false, AddFeatureLabel, "AddFeature", 9770, 0);
					RWviewer.AddMenuCommand("MarkingType." + mType.MarkingKey, true, EditFeatureLabel, "EditFeature", 9770, 0);
					RWviewer.AddMenuCommand("MarkingType." + mType.MarkingKey, false, DisplayHistoryLabel, "DisplayHistory", 0, 0);
				}
			}

			return result;
		} // AddViewerMarkingRows()

		///	<summary>
		///	Adds Distance Marker Rows to the Roadway Viewer
		///	</summary>
		///	<param name="RWviewer">Roadway viewer</param>
		///	<param name="grpFeats">Viewer feature group from asset group collection</param>
		///	<returns>Result</returns>	
		private Result AddViewerDistanceMarkerRows(RoadwayViewer RWviewer, IGroupFeatureCollection grpFeats, IRoadwayType rwType, int viewGroup)
		{
			Result result = Result.Success;

			//Create a temporary roadway to use for localization
			//Note that the actual route doesn't matter - it is only being used here to establish
			//the context for localization.
			IRoadway rwyTemp = NewComponent<IRoadway>();

			int idx = 0;
			int markerCount = 0;

			String DeleteFeatureLabel = "DeleteFeature";
			String AddFeatureLabel = "AddFeature";
			String EditFeatureLabel = "EditFeature";
			String SetReferencePointLabel = ServerApplication.Strings.LoadLocalString("SetReferencePoint", rwyTemp);

			LoadLocalString(ref DeleteFeatureLabel, DeleteFeatureLabel);
			LoadLocalString(ref AddFeatureLabel, AddFeatureLabel);
			LoadLocalString(ref EditFeatureLabel, EditFeatureLabel);

			//Find the Distance Marker Types
			IDistanceMarkerTypeCollection dTypes = (IDistanceMarkerTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
			// Load all types (not linked to a roadway type)
			result += dTypes.Load();
			foreach (IDistanceMarkerType dType in dTypes)
			{
				//Verify that this row is part of the feature group
				if (viewGroup == -1 || IsFeatureInGroup(grpFeats, dType, out idx))
				{
					//Set Row Type
					RWviewer.AddAssetType("DistMarkerType." + dType.DistMarkTypeKey,
						dType.Code, FeatureRowType.DistanceMarker, ((viewGroup != -1) ? (idx) : (markerCount++)));

					//Add menu items
					RWviewer.AddMenuCommand("DistMarkerType." + dType.DistMarkTypeKey, true, SetReferencePointLabel, "SetReferencePoint", 0, 0);
					// Distance marker rows get no history or work order command, only reference
					// point, delete, add and edit.
					RWviewer.AddMenuCommand("DistMarkerType." + dType.DistMarkTypeKey, true, DeleteFeatureLabel, "DeleteFeature", 9770, 0);
					RWviewer.AddMenuCommand("DistMarkerType." + dType.DistMarkTypeKey, false, AddFeatureLabel, "AddFeature", 9770, 0);
					RWviewer.AddMenuCommand("DistMarkerType." + dType.DistMarkTypeKey, true, EditFeatureLabel, "EditFeature", 9770, 0);
				}
			}

			return result;
		} // AddViewerDistanceMarkerRows()

		///	<summary>
		///	AddViewerProperties
		///	Adds viewer properties to the Roadway viewer
		///	</summary>
		///	<param name="RWviewer">Roadway viewer</param>		
		private Result AddViewerProperties(RoadwayViewer RWviewer)
		{
			Result result = Result.Success;

			//Find Roadway
			int rwyKey = (int)GetStateValue("RoadwayKey");

			//Load historic date - will not error if no records found - blank fields
			DateTime viewDate = (DateTime)GetStateValue("ViewDate");

			IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			roadway.AssetKey = rwyKey;

			result += roadway.LoadByKey();

			// When the roadway is missing or fails to load, no viewer property is set and the
			// combined result is returned as is.
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				//Set the width of the viewer
				int viewWidth = (int)GetStateValue("ViewWidth");
				RWviewer.ControlActualWidth = viewWidth;

				#region Collapse GIS View and Schematic View

				String stateString = (String)GetStateValue("stateString");
				if (stateString != null)
				{
					//Clear it out so that it doesn't change anything that we set here, 
					//such as reference point, beginLineage and endLineage.
					ClearStateValue("stateString");
					// This is applied before the preference and lineage settings below, so any of
					// those values the state string carries are overwritten here.
					RWviewer.ApplyPreviousViewStateString(stateString);
				}

				bool bShowRoadwayMap = true;
				Object preferenceValue = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowRoadwayMap");
				// The preference is unboxed as bool, so it must be stored as a bool; a missing
				// preference leaves the panel expanded.
				if (preferenceValue != null) bShowRoadwayMap = (bool)preferenceValue;
				RWviewer.GISViewCollapsed = !bShowRoadwayMap;

				bool bShowSchematicView = true;
				preferenceValue = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ShowSchematic");
				if (preferenceValue != null) bShowSchematicView = (bool)preferenceValue;
				RWviewer.SchematicViewCollapsed = !bShowSchematicView;

				#endregion

				//Set up the Distance Marking (top)
				preferenceValue = CurrentUser.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure");
				String viewerTopRuler = "Feet";
				if (preferenceValue != null) viewerTopRuler = (String)preferenceValue;
				LinearUnit topLineageRulerUnit = null;

				// A ruler value of the form "DM:<key>" selects a distance marker type instead of a
				// length unit; for example "DM:12" gives key 12.
				if (viewerTopRuler.StartsWith("DM:"))
				{
					RWviewer.ShowTopDistanceMarkers = true;
					int distMarkerKey = Converter.CastToInt(viewerTopRuler.Substring(3));

					IAttachedDistanceMarkerCollection aDMs = (IAttachedDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarkerCollection");
					aDMs.DistanceMarkerType = distMarkerKey;
					aDMs.Roadway = rwyKey;
					// Top and bottom marker sections are both added to the same viewer through
					// AddDistanceMarkingSection.
					result += aDMs.Load();
					if (result.IsSuccess)
					{
						foreach (IAttachedDistanceMarker aDM in aDMs)
						{
							RWviewer.AddDistanceMarkingSection(
								aDM.DistanceMarker.Name,
								aDM.FeetFromEntity,
								aDM.FeetToEntity,
								aDM.DistanceMarkerFrom,
								aDM.DistanceMarkerTo);
						}
					}

				}
				else
				{
					RWviewer.ShowTopDistanceMarkers = false;
					// Only this branch sets topLineageRulerUnit; the bottom branch below supplies
					// it when the top ruler shows distance markers.
					topLineageRulerUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(viewerTopRuler);
					RWviewer.TopLineageRulerUnit = topLineageRulerUnit;
				}


				//Get Lineage Details from preferences
				//Default is to display in Feet.
				//This means users can switch between metric/US customary units between log on sessions
				preferenceValue = CurrentUser.Preferences.Get("Welririx8", "Roadway", "BottomRulerUOM");
				// Both rulers default to Feet when the user has no stored preference.
				String viewerBottomRuler = "Feet";
				if (preferenceValue != null) viewerBottomRuler = (String)preferenceValue;

				//Set up the Distance Marking (bottom)
				if (viewerBottomRuler.StartsWith("DM:"))
				{
					RWviewer.ShowBottomDistanceMarkers = true;
					int distMarkerKey = Converter.CastToInt(viewerBottomRuler.Substring(3));

					IAttachedDistanceMarkerCollection aDMs = (IAttachedDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarkerCollection");
					aDMs.DistanceMarkerType = distMarkerKey;
					aDMs.Roadway = rwyKey;
					result += aDMs.Load();
					if (result.IsSuccess)
					{
						foreach (IAttachedDistanceMarker aDM in aDMs)
						{
							RWviewer.AddDistanceMarkingSection(
								aDM.DistanceMarker.Name,
								aDM.FeetFromEntity,
								aDM.FeetToEntity,
								aDM.DistanceMarkerFrom,
								aDM.DistanceMarkerTo);
						}
					}

				}
				else
				{
					RWviewer.ShowBottomDistanceMarkers = false;
					RWviewer.BottomLineageRulerUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(viewerBottomRuler);

					//Make sure that if TOP ruler is not defined, the BOTTOM is defined
					if (topLineageRulerUnit == null)
					{
						topLineageRulerUnit = RWviewer.BottomLineageRulerUnit;
					}
				}


				//The reference point is set to the current selected point.
				//If a point on the lineage is right clicked and the ‘Select Reference Point’ is chosen from the right-click menu, 
				//that point becomes the ShowSegment reference point. Note that all other Point ‘distance to’ show the 
				//distance from the selected reference point, rather than showing the ‘distance to’ the beginning of the lineage.
				Object referencePt = GetStateValue("ReferencePt");
				// The saved reference point must be a boxed double, because it is unboxed
				// directly.
				if (referencePt != null)
				{
					RWviewer.SetReferencePoint((double)referencePt);
				}

				//View FT FROM and TO	 
				RWviewer.NeutralUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit("Feet");
				RWviewer.BeginLineage = 0;

				String prefsFromFeet = (String)GetStateValue("FromFeet");
				if (prefsFromFeet != null)
				{
					// FromFeet is capped at the roadway length only, without the start distance;
					// for example "6000" on a 5280 foot roadway starts the view at 5280.
					if (Converter.CastToDouble(prefsFromFeet) > roadway.RoadwayLengthInFeet)
					{
						RWviewer.BeginLineage = roadway.RoadwayLengthInFeet;
					}
					else
					{
						RWviewer.BeginLineage = Double.Parse(prefsFromFeet);
					}
				}

				// The full range ends at length plus start distance; for example, a length of 5280
				// and a start of 100 gives 5380.
				RWviewer.EndLineage = roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet;

				String prefsToFeet = (String)GetStateValue("ToFeet");
				if (prefsToFeet != null)
				{
					// A saved ToFeet only narrows the range; a value equal to or beyond the
					// computed end leaves the full end in place.
					if (Converter.CastToDouble(prefsToFeet) < roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet)
					{
						RWviewer.EndLineage = Double.Parse(prefsToFeet);
					}
				}

				//View zoom value - zoom in: viewZoom > 1, zoom out: viewZoom < 1
				//Get ViewZoom from Screen View preferences
				RWviewer.PixelsPerUnit = .0013636363636363637;  //default
				Object zoomPercent = CurrentUser.Preferences.Get("Welririx8", "Roadway", "ZoomPercent");
				if (zoomPercent != null)
				{
					// ZoomPercent scales the default; for example 200 gives about 0.0027272727 and
					// 50 gives about 0.00068181818 pixels per unit.
					RWviewer.PixelsPerUnit = RWviewer.PixelsPerUnit * (double)zoomPercent / 100;
				}

				//View Asset Display Name from Dialogue Box
				RWviewer.AssetDisplayName = roadway.ID;

				//Set up the descriptions
				string resource = "Title_End_NoExpCurrent";
				// A roadway counts as expired only when its expire date is strictly before today;
				// an expire date of today keeps the not expired titles.
				if (roadway.ExpireDateTime != NullDefault.DateTimeDefault)
				{
					DateTime expireDateTime = roadway.ExpireDateTime;
					if (expireDateTime.Date < ServerApplication.GetDateToday())
					{
						if (roadway.IsCurrent)
							resource = "Title_End_ExpCurrent";
						else
							resource = "Title_End_ExpNoCurrent";
					}
					else
					{
						if (roadway.IsCurrent)
							resource = "Title_End_NoExpCurrent";
						else
							resource = "Title_End_NoExpNoCurrent";
					}
				}
				else if (roadway.IsCurrent)
				{
					resource = "Title_End_NoExpCurrent";
				}
				else
				{
					resource = "Title_End_NoExpNoCurrent";
				}
				// The range is shown in the top ruler unit with four decimals, for example 5280
				// feet shown as 5280.0000 when the top unit is Feet.
				RWviewer.RangeDescription = base.LoadLocalString(resource,
					InspIndexViewerApplet.FromFeet(RWviewer.BeginLineage, topLineageRulerUnit).ToString("0.0000"), topLineageRulerUnit.UnitName,
					InspIndexViewerApplet.FromFeet(RWviewer.EndLineage, topLineageRulerUnit).ToString("0.0000"),
					viewDate.ToShortDateString(),
					roadway.Version.ToString());
				
				//Enable/disable 'Add Work Order' button on ruler
				RWviewer.CreateWorkOrderFromRuler = HasRight(AddWorkOrderAccess(
					roadway.AssetType.AssetType));

				// The asset key is set last, after all range and title values are in place.
				RWviewer.AssetKey = roadway.AssetKey;
			}
			return result;
		
		} // AddViewerProperties()

	}//class
}
