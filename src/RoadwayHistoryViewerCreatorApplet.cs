/*
 * Fills a roadway viewer with the dated history of one roadway feature type. InitView loads the
 * roadway and widens a span shorter than FT_100. It stores the key, range, width, view date and
 * feature type as applet state values, then swaps RoadwayViewerControl.ascx into the container.
 * InitializeViewer reads those values back and fills the viewer in three steps: history rows,
 * where MergeCollection interleaves tool-history records with the chosen feature records by date;
 * intersections from roadway assets and attributes overlapping the range and current at the view
 * date; and display properties such as rulers, lineage bounds, zoom and titles. MergeCollection
 * writes a comma-joined title that AddViewerProperties splits, so rows must be added before
 * properties.
 */
using System;
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Data;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls.LinearAsset;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// This applet displays the roadway viewer control with the roadway history
	/// </summary>
	public class RoadwayHistoryViewerCreatorApplet : LinearAssetViewerApplet
	{
		/// <summary>
		/// Applet Result Codes
		/// </summary>
		public struct AppletResultCodes
		{
			/// <summary>
			/// Null component
			/// </summary>
			public const long NULLComponent = 0;
			/// <summary>
			/// Failed load
			/// </summary>
			public const long FAILEDLoad = 1;
			/// <summary>
			/// Not found data
			/// </summary>
			public const long NOTFOUNDData = 2;
		}

		/// <summary>
		/// Monikers handed to NewComponent to create business components by name. The collection
		/// monikers feed AddViewerFeatureData, AddViewerData and AddViewerProperties. The type
		/// monikers are used only by GetFeatureTypeDescription to look up a feature type's
		/// description.
		/// </summary>
		private const string m_ROADWAY_Moniker = @"Welririx.AssetManagement.Roadway.Roadway";	
		private const string m_ROADWAYTOOLHISTORYCOLLECTION_Moniker = @"Welririx.AssetManagement.Roadway.RoadwayToolHistoryCollection";
		private const string m_ROADWAYASSETCOLLECTION_Moniker = @"Welririx.AssetManagement.Roadway.RoadwayAssetCollection";
		private const string m_RWATTRIBUTECOLLECTION_Moniker = @"Welririx.AssetManagement.Roadway.RWAttributeCollection";
		private const string m_ELEMENTCOLLECTION_MONIKER = @"Welririx.AssetManagement.Roadway.ElementCollection";
		private const string m_LANECOLLECTION_Moniker = @"Welririx.AssetManagement.Roadway.LaneCollection";
		private const string m_MARKINGCOLLECTION_Moniker = @"Welririx.AssetManagement.Roadway.MarkingCollection";
		private const string m_ASSETTYPE_Moniker = @"Welririx.AssetManagement.AssetType";
		private const string m_ATTRIBUTETYPE_Moniker = @"Welririx.AssetManagement.Roadway.AttributeType";
		private const string m_ELEMENTTYPE_Moniker = @"Welririx.AssetManagement.Roadway.ElementType";
		private const string m_LANETYPE_Moniker = @"Welririx.AssetManagement.Roadway.LaneType";
		private const string m_MARKINGTYPE_Moniker = @"Welririx.AssetManagement.Roadway.MarkingType";

		/// <summary>
		/// Path to the default page which we'll load
		/// </summary>
		protected const string m_constDefaultPage = @"/RoadwayViewerControl.ascx";

		// State variables used in the roadway history viewer only.	
		private const string m_SVROADWAYKEY				= "RoadwayKey";
		/// <summary>
		/// FromFeet and ToFeet are saved as strings by InitView and cast back with (string) by
		/// every reader. RoadwayKey, ViewWidth and ViewDate are saved as int and DateTime objects
		/// and read with direct casts. Changing the stored type on either side raises an
		/// InvalidCastException on the other.
		/// </summary>
		private const string m_SVFROMFEET				= "FromFeet";
		private const string m_SVTOFEET					= "ToFeet";
		private const string m_SVVIEWWIDTH				= "ViewWidth";
		private const string m_SVVIEWDATE				= "ViewDate";
		private const string m_SVFEATURETYPEKEY			= "FeatureTypeKey";
		private const string m_SVFEATURETYPE			= "FeatureType";
		/// <summary>
		/// Written by MergeCollection as "name,featureLabel,date" and split on commas in
		/// AddViewerProperties, which indexes the first three parts. It is cleared with the other
		/// keys in CleanUpStateSettings.
		/// </summary>
		private const string m_SVGISTITLE				= "GISTitle";
		
		/// <summary>
		/// Get LinearAssetViewer control id
		/// </summary>
		/// <returns></returns>
		protected override string GetViewerControlId()
		{
			// Fixed id string returned through the override for the roadway viewer control.
			return @"RoadwayViewer1";
		}

		/// <summary>
		/// The moniker used to create the specific LinearAsset component
		/// </summary>
		/// <returns></returns>
		protected override string GetAssetMoniker()
		{
			// Uses the same roadway moniker that AddViewerProperties passes to NewComponent when
			// it reloads the roadway.
			return m_ROADWAY_Moniker;
		}	

		/// <summary>
		/// Override base init to set the container control id
		/// </summary>
		/// <returns></returns>
		protected override string GetContainerControlId()
		{
			// Must stay equal to the literal container id that InitView passes to SwapView,
			// because both name the same container.
			return @"RoadwayViewerContainer";
		}

		/// <summary>
		/// Return the path to the RoadwayViewerControl.ascx control.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				// The page constant carries its own leading slash, so PagePath is joined without a
				// separator. For example, a PagePath of "~/Roadway" gives
				// "~/Roadway/RoadwayViewerControl.ascx".
				return this.PagePath + m_constDefaultPage;
			}
		}

		/// <summary>
		/// Sets default values for applet.
		/// </summary>
		/// <returns></returns>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			try
			{
				// Base defaults are applied first. The component list kept on the applet is then
				// emptied if one exists.
				res = base.SetDefaultValues();

				// Clean up the session preferences
				if(this.CompList != null)
				{
					this.CompList.Clear();
				}
			}
			catch(Exception ex)
			{
				// An exception is shown to the user instead of propagating. If the base call
				// threw, res still holds its initial Success.
				this.OpenErrorBox(ex);
			}
			return res;
		}


		/// <summary>
		/// This method should be called by ExecuteInstance.
		/// </summary>
		/// <param name="oKey"></param>
		/// <param name="startpt"></param>
		/// <param name="endpt"></param>
		/// <param name="viewWidth"></param>
		/// <param name="ViewDate"></param>
		/// <param name="iFeatureTypeKey"></param>
		/// <param name="sFeatureType"></param>
		/// <returns></returns>
		public Result InitView(int oKey, double startpt, double endpt, int viewWidth, DateTime ViewDate, int iFeatureTypeKey, string sFeatureType)
		{
			// Entry point that prepares state for the viewer page. Nothing is saved and no view is
			// swapped unless the roadway loads with data. On success, the state values read by
			// InitializeViewer and its helpers are all stored before SwapView runs.
			Result res = Result.Success;
			try
			{
				// Uses the same moniker text as m_ROADWAY_Moniker. The as-cast yields null when
				// the created object is not an IRoadway, which is handled by the error branch at
				// the end.
				IRoadway component = this.NewComponent(@"Welririx.AssetManagement.Roadway.Roadway") as IRoadway;
				if(component != null)
				{
					//load the component
					component.AssetKey = oKey;
					res += component.LoadByKey();
					// A failed load or a load that found no row skips everything below. The load's
					// result is still folded into the returned res.
					if(res.IsSuccess && !res.IsNoDataFound)
					{
						// display exactly 100ft
						if(endpt == 0) //ToFeet is 0
							endpt = component.RoadwayLengthInFeet;
						// Worked case on a 1000 ft roadway, taking FT_100 as 100 per the comment
						// above. A request of 0 to 0 first becomes 0 to 1000; since 1000 is not
						// short, it is kept unchanged.
						double ft = endpt - startpt;
						// Only spans shorter than FT_100 are adjusted, and x is the shortfall. A
						// span already at least FT_100 long is saved exactly as given.
						if(ft < RoadwayAppletConstants.FT_100)
						{
							double x = RoadwayAppletConstants.FT_100-ft;
							// The span touches the roadway end, so only the start moves back by
							// the whole shortfall, clamped at 0. If the start is already 0, the
							// roadway itself is shorter than FT_100 and the span is left alone.
							if(endpt == component.RoadwayLengthInFeet)
							{
								if (startpt != 0)
									startpt = Math.Max(0,startpt-x);
							}
							else
							{
								// A span starting at 0 is stretched forward to FT_100 with no
								// clamp here. AddViewerProperties later limits EndLineage to the
								// roadway length.
								if (startpt == 0)
									endpt = RoadwayAppletConstants.FT_100;
								else
								{
									// A mid-roadway span grows by half the shortfall on each side.
									// It is pushed back if it overruns the end. Example on a 1000
									// ft roadway with FT_100 as 100: start 980, end 990 gives x
									// 90, start 935, end min(1035,1000)=1000, then start 900.
									startpt = Math.Max(0, startpt-x/2);
									endpt = Math.Min(startpt+RoadwayAppletConstants.FT_100, component.RoadwayLengthInFeet);
									if (endpt == component.RoadwayLengthInFeet)
										startpt = Math.Max(0, endpt - RoadwayAppletConstants.FT_100);
								}
							}
						}
			
						// These values must be saved before SwapView, because the viewer's
						// initialization reads them back through GetStateValue. The feet values go
						// in as strings and the others as their raw types.
						this.SaveStateValue(m_SVROADWAYKEY, oKey);
						this.SaveStateValue(m_SVFROMFEET, startpt.ToString());
						this.SaveStateValue(m_SVTOFEET, endpt.ToString());
						this.SaveStateValue(m_SVVIEWWIDTH, viewWidth);
						this.SaveStateValue(m_SVVIEWDATE, ViewDate);
						this.SaveStateValue(m_SVFEATURETYPEKEY, iFeatureTypeKey);
						this.SaveStateValue(m_SVFEATURETYPE, sFeatureType);
						// Loads the viewer page into the container, using the same id
						// GetContainerControlId returns.
						res += this.SwapView(@"RoadwayViewerContainer", this.PageUrl);				
					}
				}
				else
				{
					// Reports a null roadway component with the NULLComponent code rather than
					// throwing.
					res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"Roadway component is null in InitView()."); 
				}
			}
			catch(System.Exception e)
			{
				// Any exception is shown in an error box, and whatever res held so far is
				// returned.
				this.OpenErrorBox(e);	
			}
			return res;
		}

		/// <summary>
		/// Given a roadway object key, recursively lookup and store sub-ROWP keys.
		/// </summary>
		/// <param name="mainROWP"></param>
		/// <param name="workingList"></param>
		protected void GetAllROWPandSubROWPkeys(int mainROWP, ArrayList workingList)
		{
			
			// add the "current" roadway "key" in workingList
			workingList.Add(mainROWP);

			// look for underling roadways
			IRoadwayROWPCollection rwROWPsCollection = this.NewComponent(@"Welririx.AssetManagement.Roadway.RoadwayROWPCollection") as IRoadwayROWPCollection;
			// Depth-first walk: the parent key is added before its children are loaded, so the
			// list holds each key ahead of its descendants. When a level's Load fails, that
			// subtree is skipped without any error being reported.
			rwROWPsCollection.ROWPParent = mainROWP;
			Result res = rwROWPsCollection.Load();
			if (res.IsSuccess)
			{
				
				// Each child ROWP key is walked the same way, appending into the same shared list.
				foreach (IRoadwayROWP current in rwROWPsCollection)
				{
					// further look for underling
					GetAllROWPandSubROWPkeys(current.ROWPKey, workingList);					
				}
			}

			return;

		}

		/// <summary>
		/// CleanUp State Variables
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears every key this class saves, plus the literal stateString, ReferencePt and
			// ReferencePtID keys, before the base cleanup runs.
			this.ClearStateValue(m_SVROADWAYKEY);
			this.ClearStateValue(m_SVFROMFEET);
			this.ClearStateValue(m_SVTOFEET);
			this.ClearStateValue(m_SVVIEWWIDTH);
			this.ClearStateValue(m_SVVIEWDATE);
			this.ClearStateValue(m_SVFEATURETYPEKEY);
			this.ClearStateValue(m_SVFEATURETYPE);
			this.ClearStateValue(m_SVGISTITLE);
			this.ClearStateValue(@"stateString");
			this.ClearStateValue(@"ReferencePt");
			this.ClearStateValue(@"ReferencePtID");
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Overriding the LA Initialize
		/// </summary>
		/// <param name="viewer"></param>
		/// <returns></returns>
		protected override Result InitializeViewer(LinearAssetViewer viewer) 
		{
			// Results are accumulated with +=, so each step runs even if an earlier one failed.
			// Order matters: AddViewerRows stores the GIS title that AddViewerProperties reads.
			Result res = Result.Success;
			int roadwayKey = (int)this.GetStateValue(m_SVROADWAYKEY);

			// The as-cast gives null when the viewer is not a RoadwayViewer, and that null is
			// passed on to every helper.
			RoadwayViewer RWviewer = viewer as RoadwayViewer;

			// add rows needed by roadway
			res+= this.AddViewerRows(RWviewer);

			// add components and datatypes to the viewer
			res += AddViewerData(RWviewer);

			// add properties to viewer
			res += this.AddViewerProperties(RWviewer);

			return res;
		}

		/// <summary>
		/// AddViewerRows
		/// </summary>
		/// <param name="RWviewer"></param>
		/// <returns></returns>
		private Result AddViewerRows(RoadwayViewer RWviewer)
		{
			// Feature history rows are added only when the optional view-group load does not fail.
			// When the ViewGroupKey preference is absent, no group is loaded and the rows are
			// added directly.
			Result result = Result.Success;

			// add roadway Data
			Converter.CastToInt(this.GetStateValue(m_SVROADWAYKEY));

			// get the view group key
			int iViewGroupKey = -1;
			IGroupFeatureCollection collGroupFeatures = null;
			// The preference is unboxed with a direct int cast, so it must be stored as an int.
			object tmp = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"ViewGroupKey");
			if(tmp != null)
			{
				iViewGroupKey = (int)tmp;
				collGroupFeatures = this.NewComponent(@"Welririx.AssetManagement.Roadway.GroupFeatureCollection") as IGroupFeatureCollection;
				collGroupFeatures.GroupKey = iViewGroupKey;
				result += collGroupFeatures.Load();
			}

			if (result.IsSuccess)
			{
				// Fills the history rows and, via MergeCollection, the GIS title state value.
				result += AddViewerFeatureData(RWviewer);
			}
			return result;
		}
	
		/// <summary>
		/// AddViewerProperties
		/// </summary>
		/// <param name="RWviewer"></param>
		/// <returns></returns>
		private Result AddViewerProperties(RoadwayViewer RWviewer)
		{
			// Reloads the roadway by key. Every viewer setting below is applied only when that
			// load succeeds with data; otherwise only the load result is returned.
			Result result = Result.Success;
			int iRoadwayAssetKey = (int)this.GetStateValue(m_SVROADWAYKEY);
			DateTime dtViewDate = (DateTime)this.GetStateValue(m_SVVIEWDATE);
			IRoadway roadway = this.NewComponent(m_ROADWAY_Moniker) as IRoadway;
			roadway.AssetKey = iRoadwayAssetKey;
			result += roadway.LoadByKey();
			if(result.IsSuccess && !result.IsNoDataFound)
			{
				// ViewWidth was saved as an int by InitView and is unboxed directly.
				int width = (int)this.GetStateValue(m_SVVIEWWIDTH);
				RWviewer.ControlActualWidth = width;

				/* IE Viewer Cookie ignored because of the action of using search's back button */
				string sCookie = (string)this.GetStateValue(@"stateString");
				// The stored view string is cleared before it is applied, so a saved layout is
				// restored on one pass only.
				if (sCookie != null)
				{
					this.ClearStateValue(@"stateString");
					RWviewer.ApplyPreviousViewStateString(sCookie);
				}	

				// GIS map and schematic panels default to shown when no preference exists. The
				// viewer takes the inverse as its collapsed flag.
				bool bShowGIS = true;
				object oUseGIS = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"ShowRoadwayMap");
				if (oUseGIS != null)
					bShowGIS = (bool)oUseGIS;
				RWviewer.GISViewCollapsed = !bShowGIS;

				bool bShowSchematic = true;
				object oUseSchematic = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"ShowSchematic");
				if (oUseSchematic != null)
					bShowSchematic = (bool)oUseSchematic;
				RWviewer.SchematicViewCollapsed = !bShowSchematic;
						
				//use default unless user has changed it.
				object oUom = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"UnitOfMeasure");
				// The top ruler unit defaults to Feet. A value starting with "DM:" selects
				// distance markers, and the number after the three-character prefix is the marker
				// type; for example, "DM:4" gives type 4. In that branch uom stays null.
				string sUom = @"Feet";
				if (oUom != null)
				{
					sUom = (string)oUom;
				}
				LinearUnit uom = null;

				// addmarkers (if sUom is DistanceMarkers)
				if(sUom.StartsWith(@"DM:"))
				{
					//Set a flag to indicate that we want to show distance markers
					RWviewer.ShowTopDistanceMarkers = true;

					//Get the dm type and get the components
					int markertype = Converter.CastToInt(sUom.Substring(3));
					// Loads the markers of that type attached to this roadway. A load failure
					// skips the sections but stays in result.
					IAttachedDistanceMarkerCollection attWithMarkers = this.NewComponent(@"Welririx.AssetManagement.Roadway.AttachedDistanceMarkerCollection") as IAttachedDistanceMarkerCollection;
					attWithMarkers.DistanceMarkerType = markertype;
					attWithMarkers.Roadway = iRoadwayAssetKey;
					result += attWithMarkers.Load();

					if(result.IsSuccess)
					{
						// go through the collection
						foreach(IAttachedDistanceMarker mark in attWithMarkers)
						{
							// Each attached marker adds one section spanning its feet range,
							// labelled with the marker name and its from and to marker values.
							RWviewer.AddDistanceMarkingSection(mark.DistanceMarker.Name,
													mark.FeetFromEntity,
													mark.FeetToEntity,
													mark.DistanceMarkerFrom,
													mark.DistanceMarkerTo);
						}
					}
				}
				else
				{
					RWviewer.ShowTopDistanceMarkers = false;

					// get the uom for the ruler
					uom = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(sUom);

					// Text units are resolved through the units-of-measure configuration. The same
					// unit is kept in uom for the ruler label calculation further down.
					RWviewer.TopLineageRulerUnit = uom;
				}

				//Bottom Ruler
				object oBottomUom = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"BottomRulerUOM");
				// The bottom ruler follows the same rules as the top: it defaults to Feet, and a
				// "DM:" prefix with a marker type switches to distance markers.
				string sBottomUom = @"Feet";
				if (oBottomUom != null)
				{
					sBottomUom = (string)oBottomUom;
				}


				// addmarkers (if sUom is DistanceMarkers)
				if(sBottomUom.StartsWith(@"DM:"))
				{
					//Set a flag to indicate that we want to show distance markers
					RWviewer.ShowBottomDistanceMarkers = true;

					//Get the dm type and get the components
					int markertype = Converter.CastToInt(sBottomUom.Substring(3));
					// Same marker load as for the top ruler, but driven by the bottom ruler's
					// marker type.
					IAttachedDistanceMarkerCollection attWithMarkers = this.NewComponent(@"Welririx.AssetManagement.Roadway.AttachedDistanceMarkerCollection") as IAttachedDistanceMarkerCollection;
					attWithMarkers.DistanceMarkerType = markertype;
					attWithMarkers.Roadway = iRoadwayAssetKey;
					result += attWithMarkers.Load();
					if(result.IsSuccess)
					{
						// go through the collection
						foreach(IAttachedDistanceMarker mark in attWithMarkers)
						{
							RWviewer.AddDistanceMarkingSection(mark.DistanceMarker.Name,
								mark.FeetFromEntity,
								mark.FeetToEntity,
								mark.DistanceMarkerFrom,
								mark.DistanceMarkerTo);
						}
					}
				}
				else
				{
					RWviewer.ShowBottomDistanceMarkers = false;

					// get the uom for the ruler
					RWviewer.BottomLineageRulerUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(sBottomUom);

					// When the top ruler shows distance markers, the bottom ruler's unit stands in
					// for label conversion. If both rulers use markers, uom stays null.
					if (uom == null) uom = RWviewer.BottomLineageRulerUnit;
				}
				
				object oRef = this.GetStateValue(@"ReferencePt");
				if(oRef != null)
				{
					// ReferencePt is unboxed as a double, so it must be stored as one.
					RWviewer.SetReferencePoint((double)oRef);
				}

				// Lineage values below are all in feet, so feet is the neutral unit.
				RWviewer.NeutralUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(@"Feet");

				RWviewer.BeginLineage = 0;
				// The begin point defaults to 0 when no FromFeet is stored. A stored value past
				// the roadway length is pulled back to the length.
				string BeginFeet = (string)this.GetStateValue(m_SVFROMFEET);
				if (BeginFeet != null)
				{
					// make sure it does not exceed roadway length!
					if (Converter.CastToDouble(BeginFeet) > roadway.RoadwayLengthInFeet)
					{
						RWviewer.BeginLineage = roadway.RoadwayLengthInFeet;
					}
					else
					{
						RWviewer.BeginLineage = double.Parse(BeginFeet);
					}
				}


				RWviewer.EndLineage = roadway.RoadwayLengthInFeet;
				string EndFeet = (string)this.GetStateValue(m_SVTOFEET);
				// The stored end is used only when strictly below the roadway length; otherwise
				// the full length applies. For example, an InitView end of FT_100 on a shorter
				// roadway is reduced to that roadway's length here.
				if (EndFeet != null && Converter.CastToDouble(EndFeet) < roadway.RoadwayLengthInFeet)  //strict "<", NOT <=
				{
					RWviewer.EndLineage = double.Parse(EndFeet);
				}

				// Base pixels-per-foot scale, applied before the user's zoom.
				double ppu = 0.0013636363636363637;
				RWviewer.PixelsPerUnit = ppu;

				//Apply zoom level to pixels per foot
				object oZoomLevel = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"ZoomPercent");
				if (oZoomLevel != null)// Zoom level is saved as a percentage
				{
					// ZoomPercent is stored as a double percentage and scales the base value. For
					// example, 200 doubles PixelsPerUnit and 50 halves it.
					RWviewer.PixelsPerUnit *= ((double)oZoomLevel / 100.0);
				}

				// Create ruler labels
				System.Globalization.NumberFormatInfo nfi = ServerApplication.SysConfig.Culture.NumberFormat;

				if (uom != null)
				{
					// Feet are converted to ruler units by dividing by FootMultiplier and rounding
					// to four places. For example, 5280 ft with a multiplier of 5280 gives 1.
					double startRuler = Math.Round(RWviewer.BeginLineage / uom.FootMultiplier, 4);
					startRuler.ToString();

					double endRuler = Math.Round(RWviewer.EndLineage / uom.FootMultiplier, 4);
					endRuler.ToString();
				}

				RWviewer.AssetDisplayName = roadway.ID;

				// Create the Range Description
				string description = "";
				// The title stored by MergeCollection is split into the name, feature label and
				// date for the localized history title. MergeCollection always writes two commas,
				// giving the three parts indexed below.
				if ((string)this.GetStateValue(m_SVGISTITLE) != null)
				{
					string[] desc = Converter.CastToString(this.GetStateValue(m_SVGISTITLE)).Split(',');

					if (desc[0] == NullDefault.StringDefault)
					{
						// An empty name part is replaced by the feature type's description, loaded
						// through GetFeatureTypeDescription.
						result += GetFeatureTypeDescription(ref desc[0]);
					}

					ServerApplication.Strings.LoadLocalString(ref description, null, @"LinearAssetViewer_HistoryTitle", desc[0], desc[1], desc[2]);
					RWviewer.RangeDescription = description;
				}

				// Expired asset check and Display text message if not active.
				if (roadway.ExpireDateTime != NullDefault.DateTimeDefault && roadway.ExpireDateTime <= ServerApplication.GetDateToday())
				{
					string ExpiredAsset = "ExpiredAsset";
					this.LoadLocalString(ref ExpiredAsset, ExpiredAsset);
					RWviewer.RangeDescription = RWviewer.RangeDescription + ExpiredAsset;
				}

				RWviewer.AssetKey = roadway.AssetKey;

			}
			return result;
		}
		
		/// <summary>
		/// AddViewerData
		/// </summary>
		/// <param name="RWviewer"></param>
		/// <returns></returns>
		private Result AddViewerData(RoadwayViewer RWviewer)
		{
			Result res = Result.Success;

			// retrieve the roadway object key
			ArrayList list = new ArrayList(0);

			// add top roadway, if any
			int mainROWPKey = 0;
			object tmp = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"ROWPKey");
			if(tmp != null)
			{
				mainROWPKey = (int)tmp;
			}

			// look for ROWPKeys up the ladder, add them to the list
			if(mainROWPKey != 0)
			{
				GetAllROWPandSubROWPkeys(mainROWPKey, list);
			}

			// get the view group key
			int iViewGroupKey = -1;
			IGroupFeatureCollection collGroupFeatures = null;
			// Same optional view-group load as in AddViewerRows. Here the load result is not
			// folded into res.
			tmp = CurrentUser.Preferences.Get(@"Welririx8", @"Roadway", @"ViewGroupKey");
			if(tmp != null)
			{
				iViewGroupKey = (int)tmp;
				collGroupFeatures = this.NewComponent(@"Welririx.AssetManagement.Roadway.GroupFeatureCollection") as IGroupFeatureCollection;
				collGroupFeatures.GroupKey = iViewGroupKey;
				collGroupFeatures.Load();
			}

			// add roadways
			res += AddViewerRoadwaysData(RWviewer);
		
			// add child attributes
			res += AddViewerRoadwayAttributesData(RWviewer);

			return res;
		}

		
		/// <summary>
		/// Add the new range of road attributes
		/// </summary>
		/// <param name="RWviewer"></param>
		/// <returns></returns>
		private Result AddViewerRoadwayAttributesData(RoadwayViewer RWviewer)
		{
			Result res = Result.Success;

			// The range and view date come from state saved by InitView. The feet bounds are
			// strings and are passed straight into the filters.
			int iRoadwayKey = (int)this.GetStateValue(m_SVROADWAYKEY);
			DateTime dtViewDate = (DateTime)this.GetStateValue(m_SVVIEWDATE);	//Get Selected ViewDate
			string sFromFeet = (string)this.GetStateValue(m_SVFROMFEET);
			string sToFeet = (string)this.GetStateValue(m_SVTOFEET);

			IRWAttributeCollection rwAttributeCollection = this.NewComponent(m_RWATTRIBUTECOLLECTION_Moniker) as IRWAttributeCollection;

			// set criterias for roadway attribute collection
			DBOperativeCollection rwAttributeFilters = new DBOperativeCollection();
			DBOperativeCollection tmpCollectionWithinDate = new DBOperativeCollection();
			DBOperativeCollection tmpCollectionExpireOn = new DBOperativeCollection();

			// linear asset control points are within roadway attribute collection in term of feet
			rwAttributeFilters.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway", @"RWAttribute.FeetFromEntity", ComparisonOperator.LessOrEqual, sToFeet));
			rwAttributeFilters.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway", @"RWAttribute.FeetToEntity", ComparisonOperator.GreaterOrEqual, sFromFeet));
			rwAttributeFilters.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway", @"RWAttribute.Roadway", ComparisonOperator.Equal, iRoadwayKey));

			// add Date Criteria
			// 1. the effective date has to be less than the selected view date
			// 2. the effective date that is one day export selectd view date
			tmpCollectionWithinDate.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway", @"RWAttribute.EffectiveDate", ComparisonOperator.LessOrEqual, dtViewDate.AddDays(1)));
			tmpCollectionWithinDate.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway", @"RWAttribute.EffectiveDate", ComparisonOperator.GreaterThan, true));
			rwAttributeFilters.Add(new IDOpNestCollection(tmpCollectionWithinDate, Concatinator.And,  Concatinator.None));

			// add Es.dateTime criteria
			tmpCollectionExpireOn.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RWAttribute.ExpireDateTime", ComparisonOperator.GreaterOrEqual, dtViewDate));
			tmpCollectionExpireOn.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RWAttribute.ExpireDateTime", ComparisonOperator.GreaterThan, true));
			rwAttributeFilters.Add(new IDOpNestCollection(tmpCollectionExpireOn, Concatinator.And, Concatinator.None));
			
			// LOAD the collection with these above criteria
			rwAttributeCollection.Load( rwAttributeFilters );
			foreach (IRWAttribute attr in rwAttributeCollection )
			{
				// Attributes whose icon is "NONE" are not drawn. Every other attribute becomes an
				// intersection.
				if (attr.SchematicIcon != @"NONE")
				{
					IntersectionType it = IntersectionType.Intersection;
					string tmpSchIcon;
					if ((tmpSchIcon = attr.SchematicIcon.ToUpper()) != null)
					{
						// The icon text is upper-cased before matching. Any unmatched value keeps
						// the Intersection default.
						switch (tmpSchIcon)
						{
							case @"RRCROSSING":
								it = IntersectionType.RRCrossing;
								break;
							case @"WATERWAY":
								it = IntersectionType.Waterway;
								break;
							case @"BOUNDARY":
								it = IntersectionType.Boundary;
								break;
							case @"EXIT":
								it = IntersectionType.Exit;
								break;
							case @"FACILITY":
								it = IntersectionType.Facility;
								break;
							case @"MISCELLANEOUS":
								it = IntersectionType.Misc;
								break;
							default:
								break;
						}
					}

					NodeSide side = NodeSide.None;
					
					// The attribute is drawn at the midpoint of its range; for example, 100 to 200
					// ft places it at 150.
					double centerFeet = (attr.FeetFromEntity + attr.FeetToEntity) / 2;

					// this stores the description of the intersection
					string intersectionInfo = "";

					// choose which value to show
					if (attr.CharacterFieldValue.Length > 0)
					{
						intersectionInfo = attr.CharacterFieldValue;
					}
					else if (attr.DateFieldValue > NullDefault.DateTimeDefault)
					{
						intersectionInfo = attr.DateFieldValue.ToString();
					}
					else if (attr.FloatFieldValue > 0)
					{
						intersectionInfo = attr.FloatFieldValue.ToString();
					}

					RWviewer.AddIntersection(centerFeet, it, side, intersectionInfo);

				}
			}
			
			return res;
		}
		
		
		/// <summary>
		///	Merges the tool history and the feature records by date into the viewer
		/// </summary>
		/// <param name="RWviewer"></param>
		/// <param name="p_objRoadwayToolHistories"></param>
		/// <param name="p_objFeatures"></param>
		/// <param name="p_sTitleFeatureType"></param>
		private void MergeCollection(RoadwayViewer RWviewer, IComponentCollection p_objRoadwayToolHistories, IComponentCollection p_objFeatures, string p_sTitleFeatureType)
		{

			// Merges two date-ordered sources into history rows, one record per pass. A source
			// past its end uses NullDefault.DateTimeDefault as its date. Each pass emits the
			// current feature when the tool date compares earlier, and otherwise emits the current
			// tool record. If both sources are empty, nothing is added and the title is not
			// written.
			if (p_objRoadwayToolHistories.Count > 0 || p_objFeatures.Count > 0)
			{

				// These track the most recently emitted feature name and the most recently emitted
				// date of either kind. Together they build the title.
				string sStreetName = NullDefault.StringDefault;
				string sStringDate = NullDefault.StringDefault;
				int iFeatureCounter = 0;
				int iRoadwayToolHistoryCounter = 0;
				do
				{
					DateTime dtRoadwayToolHistoryDate;
					DateTime dtFeatureDate;

					// An empty source has its counter bumped on every pass, so it always reads as
					// exhausted.
					if (p_objRoadwayToolHistories.Count == 0)
						iRoadwayToolHistoryCounter++;
					if (p_objFeatures.Count == 0)
						iFeatureCounter++;

					// Tool records are dated by OperationDate and features by EffectiveDate. Both
					// are converted with Convert.ToDateTime.
					if (iRoadwayToolHistoryCounter >= p_objRoadwayToolHistories.Count)
						dtRoadwayToolHistoryDate = NullDefault.DateTimeDefault;
					else
						dtRoadwayToolHistoryDate = Convert.ToDateTime(p_objRoadwayToolHistories[iRoadwayToolHistoryCounter].GetProperty(@"OperationDate"));

					if (iFeatureCounter >= p_objFeatures.Count)
						dtFeatureDate = NullDefault.DateTimeDefault;
					else
						dtFeatureDate = Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate"));

					
					int compare = DateTime.Compare(dtRoadwayToolHistoryDate, dtFeatureDate);
					if (compare < 0)
					{
						// Row ids join the feature type with the counter, for example
						// "LaneType.3". The row label is the record's short date, and the feature
						// spans FeetFromEntity to FeetToEntity. An unmatched feature type adds no
						// row, but the counter still advances.
						switch(Converter.CastToString(GetStateValue(m_SVFEATURETYPE)))
						{
							case @"AssetType":
								RWviewer.AddAssetType(@"AssetType." + iFeatureCounter, Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate")).Date.ToShortDateString(), FeatureRowType.HistoryRow);
								RWviewer.AddFeature(@"AssetType." + iFeatureCounter,
									iFeatureCounter.ToString(),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetFromEntity")),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetToEntity")),
									Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"AssociatedAsset.ID")));
								sStreetName = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"AssociatedAsset.AssetType.Description"));
								break;
							case @"AttributeType":
								string sAttributeValue = @"";
								// The value shown depends on the attribute type: DATE, LIST or
								// TEXT, or NUMBER. Any other type, or an empty value, falls back
								// to the attribute definition code.
								switch(Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"AttributeType")).ToUpper())
								{
									case @"DATE":
										sAttributeValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"DateFieldValue"));
										break;
									case @"LIST":
									case @"TEXT":
										sAttributeValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue"));
										break;
									case @"NUMBER":
										sAttributeValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"FloatFieldValue"));
										break;
								}
								if (sAttributeValue.Length <= 0)
									sAttributeValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"AttributeDefinition.Code"));

								RWviewer.AddAssetType(@"AttributeType." + iFeatureCounter, Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate")).Date.ToShortDateString(), FeatureRowType.HistoryRow);
								RWviewer.AddFeature(@"AttributeType." + iFeatureCounter,
									iFeatureCounter.ToString(),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetFromEntity")),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetToEntity")),
									sAttributeValue);
								sStreetName = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"AttributeType"));
								break;
							case @"ElementType":
								string sElementValue = string.Empty;
								// Element, lane and marking rows show the character value when it
								// is non-empty, and otherwise the definition code. The definition
								// code also becomes the title name.
								if (Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue")).Length > 0)
									sElementValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue"));
								else
									sElementValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"ElementDefinition.Code"));
								RWviewer.AddAssetType(@"ElementType." + iFeatureCounter, Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate")).Date.ToShortDateString(), FeatureRowType.HistoryRow);
								RWviewer.AddFeature(@"ElementType." + iFeatureCounter,
									iFeatureCounter.ToString(),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetFromEntity")),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetToEntity")),
									sElementValue);
								sStreetName = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"ElementDefinition.Code"));
								break;
							case @"LaneType":
								string sLaneValue = string.Empty;
								if (Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue")).Length > 0)
									sLaneValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue"));
								else
									sLaneValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"LaneDefinition.Code"));
								RWviewer.AddAssetType(@"LaneType." + iFeatureCounter, Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate")).Date.ToShortDateString(), FeatureRowType.HistoryRow);
								RWviewer.AddFeature(@"LaneType." + iFeatureCounter,
									iFeatureCounter.ToString(),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetFromEntity")),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetToEntity")),
									sLaneValue);
								sStreetName = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"LaneDefinition.Code"));
								break;
							case @"MarkingType":
								string sMarkingValue = string.Empty;
								if (Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue")).Length > 0)
									sMarkingValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"CharacterFieldValue"));
								else
									sMarkingValue = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"MarkingDefinition.Code"));
								RWviewer.AddAssetType(@"MarkingType." + iFeatureCounter, Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate")).Date.ToShortDateString(), FeatureRowType.HistoryRow);
								RWviewer.AddFeature(@"MarkingType." + iFeatureCounter,
									iFeatureCounter.ToString(),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetFromEntity")),
									Converter.CastToDouble(p_objFeatures[iFeatureCounter].GetProperty(@"FeetToEntity")),
									sMarkingValue);
								sStreetName = Converter.CastToString(p_objFeatures[iFeatureCounter].GetProperty(@"MarkingDefinition.Code"));
								break;
						}
						sStringDate = (Convert.ToDateTime(p_objFeatures[iFeatureCounter].GetProperty(@"EffectiveDate")).Date.ToShortDateString());
						iFeatureCounter++;
					}
					else if (compare >= 0)
					{
					   // Tool history rows are keyed "ToolHistory.n", carry the generic Message as
					   // their label text, and span DistanceFrom to DistanceTo.
					   RWviewer.AddAssetType(@"ToolHistory." + iRoadwayToolHistoryCounter, Convert.ToDateTime(p_objRoadwayToolHistories[iRoadwayToolHistoryCounter].GetProperty(@"OperationDate")).Date.ToShortDateString(), FeatureRowType.HistoryRow);
						RWviewer.AddFeature(@"ToolHistory." + iRoadwayToolHistoryCounter,
							Converter.CastToString(p_objRoadwayToolHistories[iRoadwayToolHistoryCounter].GetProperty(@"Message")),//generic message
							Converter.CastToDouble(p_objRoadwayToolHistories[iRoadwayToolHistoryCounter].GetProperty(@"DistanceFrom")),
							Converter.CastToDouble(p_objRoadwayToolHistories[iRoadwayToolHistoryCounter].GetProperty(@"DistanceTo")),
							"");
						sStringDate = (Convert.ToDateTime(p_objRoadwayToolHistories[iRoadwayToolHistoryCounter].GetProperty(@"OperationDate")).Date.ToShortDateString());
						iRoadwayToolHistoryCounter++;
					}

				} while (iRoadwayToolHistoryCounter < p_objRoadwayToolHistories.Count || iFeatureCounter < p_objFeatures.Count);

				// Stored as "name,featureLabel,date" for AddViewerProperties to split. Commas
				// inside the name would shift the parts.
				this.SaveStateValue(m_SVGISTITLE, sStreetName + @"," + p_sTitleFeatureType + @"," + sStringDate);
			}
		}
		

		/// <summary>
		///  Add the new range of feature roadway attribtues
		/// </summary> 
		/// <param name="RWviewer"></param>
		/// <returns></returns>
		private Result AddViewerFeatureData(RoadwayViewer RWviewer)
		{
			// Loads this roadway's tool history in ascending OperationDate order. It then loads
			// the records of the stored feature type, filtered by roadway and feature type key,
			// and merges the two into rows. An unrecognised feature type loads nothing further and
			// reports no error.
			Result res = Result.Success;
			int iRoadwayKey = (int)this.GetStateValue(m_SVROADWAYKEY);

			IRoadwayToolHistoryCollection riRoadwayToolHistoryCollection = this.NewComponent(m_ROADWAYTOOLHISTORYCOLLECTION_Moniker, this.CurrentUser) as IRoadwayToolHistoryCollection;
			
			if (riRoadwayToolHistoryCollection != null)
			{
				riRoadwayToolHistoryCollection.Roadway = iRoadwayKey;

				// Ordering has to be set before Load, and a failed SetOrderBy skips the load.
				res += riRoadwayToolHistoryCollection.SetOrderBy(@"OperationDate", OrderByDirection.Ascending);
				if (res.IsSuccess)
				{
					res += riRoadwayToolHistoryCollection.Load();
					if (res.IsSuccess)
					{
						// get feature type
						string sFeatureType = NullDefault.StringDefault;
						switch(Converter.CastToString(this.GetStateValue(m_SVFEATURETYPE)))
						{
							case @"AssetType":
								// The plural label becomes the middle part of the GIS title. Asset
								// records come from GetRoadwayAssets, which is not given an
								// explicit ordering here.
								sFeatureType = @"Assets";
								IRoadwayAssetCollection coll1 = this.NewComponent(m_ROADWAYASSETCOLLECTION_Moniker, this.CurrentUser) as IRoadwayAssetCollection;
								if (coll1 != null)
								{
									res += coll1.GetRoadwayAssets(Converter.CastToInt(this.GetStateValue(m_SVROADWAYKEY)),
											Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY)));

									if (res.IsSuccess)
									{
										MergeCollection(RWviewer, riRoadwayToolHistoryCollection, coll1, sFeatureType); 
									}
									else
									{
										res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading RoadwayAssetCollection in AddViewerFeatureData()."); 
									}
								}
								else
								{
									res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"RoadwayAssetCollection component is null in AddViewerFeatureData()."); 
								}
								break;
							case @"AttributeType":
								sFeatureType = @"Attributes";
								IRWAttributeCollection coll2= this.NewComponent(m_RWATTRIBUTECOLLECTION_Moniker, this.CurrentUser) as IRWAttributeCollection;
								if (coll2 != null)
								{
									coll2.Roadway = Converter.CastToInt(this.GetStateValue(m_SVROADWAYKEY));
									coll2.AttributeDefinition = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));

									// Ascending EffectiveDate order is set for the merge, matching
									// the tool history's ascending OperationDate order.
									res += coll2.SetOrderBy(@"EffectiveDate", OrderByDirection.Ascending);
									if (res.IsSuccess)
									{
										res += coll2.Load();
										if (res.IsSuccess)
										{
											MergeCollection(RWviewer, riRoadwayToolHistoryCollection, coll2, sFeatureType);
										}
										else
										{
											res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading RWAttributeCollection in AddViewerFeatureData()."); 
										}
									}
								}
								else
								{
									res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"RWAttributeCollection component is null in AddViewerFeatureData()."); 
								}
								break;
							case @"ElementType":
								sFeatureType = @"Elements";
								IElementCollection coll3 = this.NewComponent(m_ELEMENTCOLLECTION_MONIKER, this.CurrentUser) as IElementCollection;
								if (coll3 != null)
								{
									coll3.Roadway = Converter.CastToInt(this.GetStateValue(m_SVROADWAYKEY));
									coll3.ElementDefinition = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));

									res += coll3.SetOrderBy(@"EffectiveDate", OrderByDirection.Ascending);
									if (res.IsSuccess)
									{
										res += coll3.Load();
										if (res.IsSuccess)
										{
											MergeCollection(RWviewer, riRoadwayToolHistoryCollection, coll3, sFeatureType);
										}
										else
										{
											res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading ElementCollection in AddViewerFeatureData()."); 
										}
									}
								}
								else
								{
									res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"ElementCollection component is null in AddViewerFeatureData()."); 
								}
								break;
							case @"LaneType":
								sFeatureType = @"Lanes";
								ILaneCollection coll4 = this.NewComponent(m_LANECOLLECTION_Moniker, this.CurrentUser) as ILaneCollection;
								if (coll4 != null)
								{
									coll4.Roadway = Converter.CastToInt(this.GetStateValue(m_SVROADWAYKEY));
									coll4.LaneDefinition = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));

									res += coll4.SetOrderBy(@"EffectiveDate", OrderByDirection.Ascending);
									if (res.IsSuccess)
									{
										res += coll4.Load();
										if (res.IsSuccess)
										{
											MergeCollection(RWviewer, riRoadwayToolHistoryCollection, coll4, sFeatureType);
										}
										else
										{
											res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading LaneCollection in AddViewerFeatureData()."); 
										}
									}
								}
								else
								{
									res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"LaneCollection component is null in AddViewerFeatureData()."); 
								}
								break;
							case @"MarkingType":
								sFeatureType = @"Markings";
								IMarkingCollection coll5 = this.NewComponent(m_MARKINGCOLLECTION_Moniker, this.CurrentUser) as IMarkingCollection;
								if (coll5 != null)
								{
									coll5.Roadway = Converter.CastToInt(this.GetStateValue(m_SVROADWAYKEY));
									coll5.MarkingDefinition = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));

									res += coll5.SetOrderBy(@"EffectiveDate", OrderByDirection.Ascending);
									if (res.IsSuccess)
									{
										res += coll5.Load();
										if (res.IsSuccess)
										{
											MergeCollection(RWviewer, riRoadwayToolHistoryCollection, coll5, sFeatureType);
										}
										else
										{
											res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading MarkingCollection in AddViewerFeatureData()."); 
										}
									}
								}
								else
								{
									res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"MarkingCollection component is null in AddViewerFeatureData()."); 
								}
								break;
						}
					}
				}
			}
			else
			{
				res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"RoadwayToolHistoryCollection component is null in AddViewerFeatureData()."); 
			}
			return res;
		}


		/// <summary>
		/// For Swap operation, we need to find the class associated with this operation, used then to load textual description.
		/// </summary>
		/// <param name="p_sFeatureTypeDescription"></param>
		/// <returns></returns>
		private Result GetFeatureTypeDescription(ref string p_sFeatureTypeDescription)
		{
			// Looks up the type component matching the stored feature type, loads it by the stored
			// feature type key, and copies its Description into the ref argument. An unmatched
			// feature type leaves the argument and res unchanged.
			Result res = Result.Success;
			switch(Converter.CastToString(this.GetStateValue(m_SVFEATURETYPE)))
			{
				case @"AssetType":
					AssetManagement.IAssetType assetType = this.NewComponent(m_ASSETTYPE_Moniker, this.CurrentUser) as AssetManagement.IAssetType;
					if (assetType != null)
					{
						assetType.AssetType = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));
						assetType.LoadByKey();
						if (res.IsSuccess)
							p_sFeatureTypeDescription = assetType.Description;
						else
							res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading AssetType in GetFeatureTypeDescription().");
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"AssetType component is null in GetFeatureTypeDescription()."); 
					}
					break;
				case @"AttributeType":
					Welririx.AssetManagement.Roadway.IAttributeType attributeType = this.NewComponent(m_ATTRIBUTETYPE_Moniker) as Welririx.AssetManagement.Roadway.IAttributeType;
					if (attributeType != null)
					{
						attributeType.AttributeTypeKey = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));
						attributeType.LoadByKey();
						if (res.IsSuccess)
							p_sFeatureTypeDescription = attributeType.Description;
						else
							res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading AttributeType in GetFeatureTypeDescription().");
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"AttributeType component is null in GetFeatureTypeDescription()."); 
					}
					break;
				case @"ElementType":
					Welririx.AssetManagement.Roadway.IElementType elementType = this.NewComponent(m_ELEMENTTYPE_Moniker) as Welririx.AssetManagement.Roadway.IElementType;
					if (elementType != null)
					{
						elementType.ElementKey = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));
						elementType.LoadByKey();
						if (res.IsSuccess)
							p_sFeatureTypeDescription = elementType.Description;
						else
							res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading ElementType in GetFeatureTypeDescription().");
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"ElementType component is null in GetFeatureTypeDescription()."); 
					}
					break;
				case @"LaneType":
					Welririx.AssetManagement.Roadway.ILaneType laneType = this.NewComponent(m_LANETYPE_Moniker) as Welririx.AssetManagement.Roadway.ILaneType;
					if (laneType != null)
					{
						laneType.LaneKey = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));
						laneType.LoadByKey();
						if (res.IsSuccess)
							p_sFeatureTypeDescription = laneType.Description;
						else
							res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading LaneType in GetFeatureTypeDescription().");
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"LaneType component is null in GetFeatureTypeDescription()."); 
					}
					break;
				case @"MarkingType":
					Welririx.AssetManagement.Roadway.IMarkingType markingType = this.NewComponent(m_MARKINGTYPE_Moniker) as Welririx.AssetManagement.Roadway.IMarkingType;
					if (markingType != null)
					{
						markingType.MarkingKey = Converter.CastToInt(this.GetStateValue(m_SVFEATURETYPEKEY));
						markingType.LoadByKey();
						if (res.IsSuccess)
							p_sFeatureTypeDescription = markingType.Description;
						else
							res += new Result(this, AppletResultCodes.FAILEDLoad, ResultSeverity.Error, @"Error loading MarkingType in GetFeatureTypeDescription().");
					}
					else
					{
						res += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, @"MarkingType component is null in GetFeatureTypeDescription()."); 
					}
					break;
			}
			return res;
		

		}


		/// <summary>
		/// This methods adds the range of roadways
		/// </summary>
		/// <param name="RWviewer"></param>
		/// <returns></returns>
		private Result AddViewerRoadwaysData(RoadwayViewer RWviewer)
		{
			// Adds roadway assets that overlap the stored range and are current at the view date
			// as intersections. Each is placed at its FeetFromEntity, unlike attributes, which are
			// centered.
			Result res = Result.Success;

			int iRoadwayAssetKey = (int)this.GetStateValue(m_SVROADWAYKEY);
			DateTime dtViewDate = (DateTime)this.GetStateValue(m_SVVIEWDATE);
			string sFromFeet = (string)this.GetStateValue(m_SVFROMFEET);
			string sToFeet = (string)this.GetStateValue(m_SVTOFEET);

			IRoadwayAssetCollection roadwayAssetCollection = this.NewComponent(m_ROADWAYASSETCOLLECTION_Moniker) as IRoadwayAssetCollection;

			// Provide a addition query for roadway because, if a user query for now, no history data would be rendered.

			DBOperativeCollection roadwayAssetFilters = new DBOperativeCollection();

			// filter out roadway other than regular due to run time performance
			DBOperativeCollection roadwayTypeCondCollection = new DBOperativeCollection();

			// add Range Criteria
			roadwayAssetFilters.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.FeetFromEntity", ComparisonOperator.LessOrEqual, sToFeet));
			roadwayAssetFilters.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.FeetToEntity", ComparisonOperator.GreaterOrEqual, sFromFeet));
			roadwayAssetFilters.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.Roadway", ComparisonOperator.Equal, iRoadwayAssetKey));

			roadwayTypeCondCollection.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.AssociatedAsset.AssetType.AssetType", ComparisonOperator.Equal, (int)AssetTypes.ROADWAY));
			roadwayTypeCondCollection.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.AssociatedAsset.AssetType.AssetType", ComparisonOperator.Equal, 68));

			roadwayAssetFilters.Add(new IDOpNestCollection(roadwayTypeCondCollection, Concatinator.And, Concatinator.None));


			// add Date Criteria
			// 1. the effective date has to be less than the selected view date
			// 2. the effective date that is one day export selectd view date
			DBOperativeCollection tmpCollectionWithinDate = new DBOperativeCollection();
			DBOperativeCollection tmpCollectionExpireOn = new DBOperativeCollection();
			// The date window matches the attribute query: effective up to one day after the view
			// date, and not expired before it.
			tmpCollectionWithinDate.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.EffectiveDate", ComparisonOperator.LessOrEqual, dtViewDate.AddDays(1)));
			tmpCollectionWithinDate.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.EffectiveDate", ComparisonOperator.GreaterThan, true));
			roadwayAssetFilters.Add(new IDOpNestCollection(tmpCollectionWithinDate, Concatinator.And,  Concatinator.None));

			// add Es.dateTime criteria
			tmpCollectionExpireOn.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.ExpireDateTime", ComparisonOperator.GreaterOrEqual, dtViewDate));
			tmpCollectionExpireOn.Add(new IDOperativeByCommonID(@"AssetManagement.Roadway",@"RoadwayAsset.ExpireDateTime", ComparisonOperator.GreaterThan, true));
			roadwayAssetFilters.Add(new IDOpNestCollection(tmpCollectionExpireOn, Concatinator.And, Concatinator.None));


			// load the collection with these above criteria
			roadwayAssetCollection.Load(roadwayAssetFilters);
			foreach (AssetManagement.Roadway.IRoadwayAsset roadwayAsset in roadwayAssetCollection)
			{
				// Assets with a "NONE" icon are skipped, and any other icon maps to an
				// intersection type. An unmatched icon keeps Intersection.
				if (roadwayAsset.SchematicIcon != @"NONE")
				{
					IntersectionType it = IntersectionType.Intersection;
					string tmpSchIcon;
					if ((tmpSchIcon = roadwayAsset.SchematicIcon.ToUpper()) != null)
					{
						switch(tmpSchIcon)
						{
							case @"INTERSECTION":
								it = IntersectionType.Intersection;
								break;
							case @"SIGNALIZED":
								it = IntersectionType.Signalized;
								break;
							case @"UNDERPASS":
								it = IntersectionType.Underpass;
								break;
							case @"OVERPASS":
								it = IntersectionType.Overpass;
								break;
							case @"INTERCHANGE":
								it = IntersectionType.Interchange;
								break;
							case @"ROUNDABOUT":
								it = IntersectionType.Roundabout;
								break;
							default:
								break;
						}
					}

					// Sides map from "L", "R" or "BOTH" after upper-casing. Any other value leaves
					// the default of both sides.
					NodeSide side = NodeSide.Left | NodeSide.Right;
					string tmpSide;
					if ((tmpSide = roadwayAsset.Side.ToUpper()) != null)
					{
						switch(tmpSide)
						{
							case @"L":
								side = NodeSide.Left;
								break;
							case @"R":
								side = NodeSide.Right;
								break;
							case @"BOTH":
								side = NodeSide.Left | NodeSide.Right;
								break;
							default:
								break;
						}
					}

					// The intersection is labelled with the associated asset's ID.
					RWviewer.AddIntersection(roadwayAsset.FeetFromEntity, it, side, roadwayAsset.AssociatedAsset.ID);
				}
			}
			return res;
		}
	}
}
