using System;
using System.Xml;
using System.Collections;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Prefs;
using Welririx.Core.UserRights;
using Welririx.UI.Search;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Applet;
using Welririx.UI.Web.Controls;
using Welririx.Core.Searching;
using Welririx.Core.Data;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.LayoutElements.CCL;
using Welririx.UI.Web.Search;
using Welririx.AssetManagement;
using Welririx.MetaData;
using Welririx.Core.Business.XRef;
using Welririx.UI.Web.LayoutElements.CI;
using Welririx.Core.Extensions;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// This applet is used for creating/editing markings in the roadway.  The 
	/// applet requires a marking type and a roadway key.  Optionally a marking
	/// key can be specified.  If a key is specified, this is assumed as an 
	/// edit.
	/// </summary>
	public class CreateMarkingApplet : Welririx.UI.Web.ChildVisualApplet
	{
		#region Protected Constants
		/// <summary>
		/// Metadata name for the Marking Type component.
		/// </summary>
		protected const string bo_MarkingType = "MarkingType";
		/// <summary>
		/// Metadata name for the Marking type component.
		/// </summary>
		protected const string bo_Marking = "Marking";
		protected const string CONFIGFILENAME = "/AssetManagement.config";
		#endregion 

		/// <summary>
		/// This method overrides the base clases PageUrl and returns the top page that is serving this
		/// applet.  It is used when call the OpenModalWindow method.
		/// </summary>
		protected override string PageUrl 
		{ 
			get
			{ 
				return this.PagePath + "/CreateMarking.aspx"; 
			}
		}

		/// <summary>
		/// .Net requires a default constructor for applets that are called using reflection...
		/// </summary>
		public CreateMarkingApplet() { }

		/// <summary>
		/// This initializer will be used if an new Marking is being created for a specific
		/// roadway and a specific marking type is being used.
		/// </summary>
		/// <param name="MarkingTypeKey">The primary key of the marking type for this new Marking.</param>
		/// <param name="roadwayKey">The primary key of the roadway component for this marking</param>
		public Result InitView(int MarkingTypeKey, int roadwayKey)
		{
			Result retValue = Result.Success;

			// Save the roadway information
			this.SaveStateValue("RoadwayKey", roadwayKey);

			// Load up the new wild Marking component with the a new marking type.
			IMarking tempMarking = (IMarking)this.CompList.GetByID(bo_Marking);
			// Only the asset key is set on this roadway; the marking needs just the key to link to
			// it.
			IRoadway tempRoadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			tempRoadway.AssetKey = roadwayKey;
			tempMarking.Roadway = tempRoadway;

			// Calculate the applet size
			int appletHeight = 500;// make this applet big!
// Load up the MarkingType so we can find out if a PageExtension was specified.
IMarkingType newMarkingType = (IMarkingType)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
newMarkingType.MarkingKey = MarkingTypeKey;
retValue += newMarkingType.LoadByKey();
			// A detail page makes the window 200 taller and its extensions are kept in state,
			// because they can only be added after the update panel refresh done in InitialLoad.
			if (retValue.IsSuccess && (newMarkingType.DetailPage.Length > 0))
			{
				appletHeight += 200;

				// Get the page extension defined in this type, if there is one.
				ArrayList pageList = new ArrayList();
				pageList.Add(newMarkingType.DetailPage);
				AgencyPageExtensionColl pageExtensions = null;
				retValue += ServerApplication.GetPageExtensionCollection(pageList, ref pageExtensions);

				// Need to save the returned page extensions in state, to be added after
				// the update panel is refreshed.  See the InitialLoad method.
				if (retValue.IsSuccess)
					this.SaveStateValue("PageExtensions", pageExtensions);
			} 
			// load up a new roadway in the component list so we have one to refresh after the applet
			// is used.  refreshing must be performed from the parent list.
			Welririx.AssetManagement.Roadway.Roadway tempRoadwayBO = (Welririx.AssetManagement.Roadway.Roadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");

// Start the whole thing off by opening the window
this.OpenWindow(PageUrl, 800, appletHeight);

// Need to save the MarkingType in state for use in the InitialLoad method.
this.SaveStateValue("MarkingTypeKey", MarkingTypeKey);

			//save a flag to indicate that we dont need to convert the measurements on the page.
			//these will be automatically calculated from the grid.
			this.SaveStateValue("ConvertFromOnUnitChange", false);
			this.SaveStateValue("ConvertToOnUnitChange", false);

			return retValue;
		} // InitView()

		/// <summary>
		/// This initializer will be used if an existing marking is used by specifying the 
		/// roadway key, marking type key, and the marking primary key.
		/// </summary>
		/// <param name="MarkingTypeKey">The primary key of the marking type for this new Marking.</param>
		/// <param name="roadwayKey">The primary key of the roadway component for this marking</param>
		/// <param name="MarkingKey">The primary key of the marking we're going to view.</param>
		public Result InitView(int MarkingTypeKey, int roadwayKey, int MarkingKey)
		{
			// Get the Marking the user selected
			IMarking selectedMarking = (IMarking)this.NewComponent("Welririx.AssetManagement.Roadway.Marking");
			selectedMarking.RoadwayMarkingKey = MarkingKey;
			Result retValue = selectedMarking.LoadByKey();

			// Replace the Marking from the parent list with the selected Marking, if there was one found.
			// This is so when the applet re-connects to the parent component list (Dump/New the parent list)
			// it will have the required marking to be managed.
			if (!retValue.IsNoDataFound)
			{
				IMarking tempMarking = (IMarking)this.CompList.GetByID(bo_Marking);
				this.CompList.Remove(tempMarking, bo_Marking);
				this.CompList.Add(selectedMarking, bo_Marking);
			}

			// Initialize the rest of the stuff  
			retValue += this.InitView(MarkingTypeKey, roadwayKey);

			this.SaveStateValue("MarkingKey", MarkingKey);

			//save a flag to indicate that we need to convert the measurements on the page.
			this.SaveStateValue("ConvertFromOnUnitChange", true);
			this.SaveStateValue("ConvertToOnUnitChange", true);

			return retValue;
		} // InitView()

		/// <summary>
		/// This initializer will be used if an new Marking is being created for a specific
		/// element, a specific marking type is being used, and the default reference point value is known.
		/// </summary>
		/// <param name="MarkingTypeKey">The primary key of the marking type for this new Marking.</param>
		/// <param name="roadwayKey">The primary key of the roadway component for this marking</param>
		/// <param name="refPointFeet">The measurement of the reference point.</param>
		/// <param name="refPtID">The ID of the reference point.</param>
		public Result InitView(int MarkingTypeKey, int roadwayKey, double refPointFeet, string refPtID)
		{
			// Set the two reference point variables in the state.  They will be used in downstream methods.
			this.SaveStateValue("ReferencePt", refPointFeet);
			this.SaveStateValue("ReferencePtID", refPtID);

			// Carry on with initializing the applet
			return this.InitView(MarkingTypeKey, roadwayKey);
		} // InitView

		/// <summary>
		/// This initializer will be used if an existing marking is being viewed or edited for a 
		/// specific element, a specific marking type is being used, the marking primary key is 
		/// given and the default reference point value is known.
		/// </summary>
		/// <param name="MarkingTypeKey">The primary key of the marking type for this new Marking.</param>
		/// <param name="roadwayKey">The primary key of the roadway component for this marking</param>
		/// <param name="refPointFeet">The measurement of the reference point.</param>
		/// <param name="refPtID">The ID of the reference point.</param>
		public Result InitView(int MarkingTypeKey, int roadwayKey, int MarkingKey, double refPointFeet, string refPtID)
		{
			this.SaveStateValue("ReferencePt", refPointFeet);
			this.SaveStateValue("ReferencePtID", refPtID);
			return this.InitView(MarkingTypeKey, roadwayKey, MarkingKey);
		} // InitView

		/// <summary>
		/// Applets must set default values.
		/// </summary>
		/// <returns>Result of operation</returns>
		protected override Result SetDefaultValues()
		{
			Result retValue = base.SetDefaultValues();

			//Create markings BO.
			if (retValue.IsSuccess)
			{
				IMarking tmpMarking = (IMarking)this.NewComponent("Welririx.AssetManagement.Roadway.Marking");
				// The component list is given a blank marking up front, and edits replace it with
				// the loaded one.
				tmpMarking.AutoLoad = false;
				tmpMarking.ProcessCollectionsRecursively = true;
				this.CompList.Add(tmpMarking, bo_Marking);
			}

			return retValue;
		} // SetDefaultValues()

		/// <summary>
		/// Applets must implement an InitialLoad method.
		/// </summary>
#pragma warning disable CA1502 // Avoid excessive complexity - we need to do what is required and ignore the complexity metrics.
		protected override Result InitialLoad()
#pragma warning restore CA1502
		{
			CreateMarkingPage visualHandle = this.Page as CreateMarkingPage;
			DropDownBox fromUOMBox = visualHandle.DistFromUOMBox;
			DropDownBox toUOMBox = visualHandle.DistToEndUOMBox;
			DropDownBox offsetUOMBox = visualHandle.OffsetUOMBox;
			Result retValue = Result.Success;

			// See if we have a PageExtension to add to the panel. These are added here
			// because they live in an update panel, and are refreshed after the initial
			// PageLoad completes. They also have to be added after the loadview applet method
			// is issued (causing a refresh) so this is really the only spot it can be done.
			object pageExtensions = this.GetStateValue("PageExtensions");
			if (pageExtensions != null)
			{
				AgencyPageExtensionColl pageExts = (AgencyPageExtensionColl)pageExtensions;
				retValue += this.AddPageExtensionCollection(this.PageUrl, pageExts);
			}

			// Manually place a value in the combo box for ROWP, as the businesss object
			// doesnt specify a picklist.
			IMarkingType markingType = (IMarkingType)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
			markingType.MarkingKey = (int)this.GetStateValue("MarkingTypeKey");
			retValue += markingType.LoadByKey();
			if (!retValue.IsNoDataFound)
			{
				this.CompList.Add(markingType, bo_MarkingType);
				// Based on the attachment method, specify the attributes for the positioning controls
				switch (markingType.AttachmentMethod)
				{
					case "E": // enforce element positioning.
						break;
					case "P": // point with offset
						visualHandle.DistanceToEndBox.Visible = false;
						visualHandle.DistanceToEndBox.Required = false;
						visualHandle.DistToEndUOMBox.IsVisible = false;
						visualHandle.DistToEndUOMBox.Required = false;
						visualHandle.OffsetToBox.Visible = false;
						visualHandle.OffsetFromBox.LabelText = "Offset";
						visualHandle.DistanceToStartBox.LabelText = "Distance";
						break;
					case "R": // extent with offset.
						visualHandle.DistanceToEndBox.Visible = true;
						visualHandle.DistanceToEndBox.Required = true;
						visualHandle.DistToEndUOMBox.IsVisible = true;
						visualHandle.DistToEndUOMBox.Required = true;
						visualHandle.OffsetToBox.Visible = true;
						break;
					default:
						visualHandle.DistanceToEndBox.Visible = true;
						visualHandle.DistanceToEndBox.Required = false;
						visualHandle.DistToEndUOMBox.IsVisible = true;
						visualHandle.DistToEndUOMBox.Required = false;
						visualHandle.OffsetToBox.Visible = true;
						break;
				}
				

				// Based on the marking type's specification for validation lists:
				// - make the value field required, or optional
				// - add a popup button and popup rule to the value field.
				if (markingType.IsValueRequired)
				{
					visualHandle.ValueBox.Required = true;
				}
				else
				{
					visualHandle.ValueBox.Required = false;
				}

				// The value box gets a lookup popup only for validation list keys above 1, which
				// is the same rule the save uses.
				if (markingType.ValidationList > 1)
				{
					visualHandle.ValueBox.HasPopupButton = true;
					visualHandle.ValueBox.OnPopupSelectedRule = "ValidationTablePopup";
				}

				// Based on the ROWPositioningTrait of the marking type, set the ROWP controls
				switch (markingType.RightOfWayPositioningTrait)
				{
					case "A": // any ROWP allowed
						break;
					case "R": // required ROWP
						visualHandle.ROWPBox.Visible = true;
						visualHandle.ROWPBox.Required = true;
						break;
					case "N": // no ROWP
						visualHandle.ROWPBox.Visible = false;
						visualHandle.ROWPBox.Required = false;
						break;
					default: // any ROWP allowed
						visualHandle.ROWPBox.Visible = true;
						visualHandle.ROWPBox.Required = false;
						break;
				}

				// See if there is a referece point defined in the state value, and populate the
				// combo box accordingly.
				object refPoint = this.GetStateValue("ReferencePt");
				// The reference point choices are added only when a reference point was supplied.
				visualHandle.RefPointBox.Visible = (refPoint != null);
				if (refPoint != null)
				{
					IRoadway rw = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string startRefName = "";
					string endRefName = "";
					ServerApplication.Strings.LoadLocalString(ref startRefName, rw, "CreateMarkingApplet_StartRefPoint");
					ServerApplication.Strings.LoadLocalString(ref endRefName, rw, "CreateMarkingApplet_EndRefPoint");
					visualHandle.MeasureFromBox.Items.Add(new DropDownItem(startRefName, "RPTS"));
					visualHandle.MeasureFromBox.Items.Add(new DropDownItem(endRefName, "RPTE"));
				}

				// Clear out the current values in the drop downs
				fromUOMBox.Items.Clear();
				toUOMBox.Items.Clear();
				offsetUOMBox.Items.Clear();

				// Load the distance units from the AssetManagement config: as sub-elements of ROADWAY/UNITSOFMEASURE
				XmlDocument configFile = null;
				retValue += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref configFile);

				// Validate that the file loaded ok.
				if (retValue.IsSuccess)
				{
					XmlNodeList uomList = configFile.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");

					foreach (XmlNode oneUOM in uomList)
					{
						// Config unit names without a matching LENGTH unit are skipped.
						UnitOfMeasure tempUOM = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", oneUOM.Attributes["name"].Value);
						if (tempUOM != null)
						{
							string strValue = ((Welririx.Core.Configuration.LinearUnit)tempUOM).FootMultiplier.ToString();
							fromUOMBox.Items.Add(new DropDownItem(tempUOM.UnitName, strValue));
							toUOMBox.Items.Add(new DropDownItem(tempUOM.UnitName, strValue));
							offsetUOMBox.Items.Add(new DropDownItem(tempUOM.UnitName, tempUOM.UnitName));
						}// if
					}// foreach
				}// if

				
				// Populate with Distance Marker Types
				IDistanceMarkerTypeCollection distMarkTypeBOList = (IDistanceMarkerTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
				retValue += distMarkTypeBOList.Load();
				if (retValue.IsSuccess)
				{
					foreach (IDistanceMarkerType distMarkTypeBO in distMarkTypeBOList)
					{
						IDistanceMarkerCollection distMarkBOList = (IDistanceMarkerCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
distMarkBOList.DistMarkTypeKey = distMarkTypeBO.DistMarkTypeKey;
						retValue += distMarkBOList.Load();
						if (retValue.IsSuccess)
						{
							foreach (IDistanceMarker distMarkBO in distMarkBOList)
							{
								fromUOMBox.Items.Add(
									new DropDownItem(distMarkTypeBO.Code + "(" + distMarkBO.Name + ")",
											"DM:" + distMarkBO.DistanceMarkerKey)
								);							
								toUOMBox.Items.Add(
									new DropDownItem(distMarkTypeBO.Code + "(" + distMarkBO.Name + ")",
											"DM:" + distMarkBO.DistanceMarkerKey)
								);							
								offsetUOMBox.Items.Add(
									new DropDownItem(distMarkTypeBO.Code + "(" + distMarkBO.Name + ")",
											"DM:" + distMarkBO.DistanceMarkerKey)
								);							
							}
						}
					}
				}
			}


			// Set the default measurement units, by using preferences. this is done in the view because
			// I have the control and can set its value. To set the value in the toolbar, have to set
			// the preference.
			UserPreferences userPrefs = this.CurrentUser.Preferences;
			object chosenUnits = userPrefs.Get("Welririx8", "Roadway", "UnitOfMeasure");
			string unitOfMeasure = "Feet";
			if (chosenUnits != null)
			{
				unitOfMeasure = (string)chosenUnits;
			}

			EditBox distStartBox = visualHandle.DistanceToStartBox;
			EditBox distEndBox = visualHandle.DistanceToEndBox;

			// Covert the default feet values that are currently saved in the bo to the chosen unit of measure.
			double feetStart = ((IMarking)this.CompList.GetByID(bo_Marking)).FeetFromEntity;
			double feetEnd = ((IMarking)this.CompList.GetByID(bo_Marking)).FeetToEntity;
			double distStart = 0;
			double distEnd = 0;

			// A "DM:" preference is read as a marker type: the first marker of that type starts
			// the lookup, and the marker actually used is what the From and To drop-downs select.
			if (unitOfMeasure.StartsWith("DM:"))
			{
				// We require using a distance marker for recording distance
				int distMarkerType = (int)Converter.StringToObject(unitOfMeasure.Substring(3), "System.Int32");

				// Since there are multiple distance markers of the same type (Marker Type)
				// we need to get the correct or nearest one
				IDistanceMarkerCollection distMarkerList = (IDistanceMarkerCollection)
					this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
distMarkerList.DistMarkTypeKey = distMarkerType;
				retValue += distMarkerList.Load();

				// Set the Measure From Value
				if (retValue.IsSuccess && distMarkerList.Count > 0)
				{
					// get the first measure
					int fromDistMarkKey = 0;
					int toDistMarkKey = 0;
					IDistanceMarker distMark = (IDistanceMarker)distMarkerList[0];

					retValue += LinearAssetUtils.GetDistanceMarkerPointFromFeet(
						((IMarking)(this.CompList.GetByID(bo_Marking))).Roadway.AssetKey,
						distMark.DistanceMarkerKey,
						feetStart,
						this.CurrentUser,
						out fromDistMarkKey,
						out distStart
					);

					retValue += LinearAssetUtils.GetDistanceMarkerPointFromFeet(
						((IMarking)(this.CompList.GetByID(bo_Marking))).Roadway.AssetKey,
						distMark.DistanceMarkerKey,
						feetEnd,
						this.CurrentUser,
						out toDistMarkKey,
						out distEnd
					);

					// Round it up.
					distStart = Math.Round(distStart,4);
					distEnd = Math.Round(distEnd,4);
					
					// Set the drop down
					fromUOMBox.DefaultValue = "DM:" + fromDistMarkKey.ToString();
					toUOMBox.DefaultValue = "DM:" + toDistMarkKey.ToString();
					offsetUOMBox.DefaultValue = unitOfMeasure;

					// Set in the state for use when the UOM drop down changes
					this.SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + fromDistMarkKey.ToString());
					this.SaveStateValue("CurrentToUnitOfMeasure", "DM:" + toDistMarkKey.ToString());
				} // if retValue.IsSuccess 
				else if (retValue.IsSuccess)
				{
					// No markers of this type: the distances are shown in feet.
					distStart = Math.Round(feetStart, 4);
					distEnd = Math.Round(feetEnd, 4);
					fromUOMBox.DefaultValue = (1.0d).ToString();
					toUOMBox.DefaultValue = (1.0d).ToString();
					this.SaveStateValue("CurrentFromUnitOfMeasure", (1.0d).ToString());
					this.SaveStateValue("CurrentToUnitOfMeasure", (1.0d).ToString());
				}
			}
			else
			{
				LinearUnit chosenLinearUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(unitOfMeasure);
				double conversionFactor = 1;
				// An unknown preferred unit falls back to Feet with a factor of 1.
				if (chosenLinearUnit != null)
				{
					conversionFactor = chosenLinearUnit.FootMultiplier;
				}
				else
				{
					// If nothing is configured correctly, choose the default value.
					unitOfMeasure = "Feet";
					conversionFactor = 1;
				}
				// E.g. 1000 ft with a FootMultiplier of 3.2808 shows as 304.8001.
				distStart = Math.Round((feetStart / conversionFactor),4);
				distEnd = Math.Round((feetEnd / conversionFactor),4);

				// Set the combo box for the From... measurement
				fromUOMBox.DefaultValue = conversionFactor.ToString();
				toUOMBox.DefaultValue = conversionFactor.ToString();
				offsetUOMBox.DefaultValue = unitOfMeasure;

				// Set in the state for use when the UOM drop down changes
				this.SaveStateValue("CurrentFromUnitOfMeasure", conversionFactor.ToString());
				this.SaveStateValue("CurrentToUnitOfMeasure", conversionFactor.ToString());
			}
			
			

			// Finally, stick the starting and ending offsets of the current feature
			// into the two distance boxes on the page, along with the item's feet and the 
			// current distance for later calculations.
			distStartBox.Text = distStart.ToString();
			distEndBox.Text = distEnd.ToString();
			// The shown values are kept as the baseline the unit-change handlers use to detect
			// manual edits.
			this.SaveStateValue("OriginalFrom", distStart);
			this.SaveStateValue("OriginalTo", distEnd);
			UpdateReferencePointBox(feetStart);

			return retValue;
		} // InitialLoad()

		#region Converter
		public Result ConvertFromUnit()
		{
			Result retValue = Result.Success;
			// UOM pulled from combobox
			string tmpUOM = (string)this.GetControlValue("ddbFromUOM");

			// The unit-change conversion runs only while the user has not edited the distance;
			// once the box differs from the last converted value, the flag turns off and later
			// unit changes leave the typed number alone.
			bool convert = (bool)this.GetStateValue("ConvertFromOnUnitChange");
			if (convert)
			{
				double original = (double)this.GetStateValue("OriginalFrom");
				double currentValue = (double)this.GetControlValue("distStartBox");

				//if they are the same then continue
				if (original == currentValue)
				{
					if (tmpUOM.StartsWith("DM:"))
					{
						IMarking markBO = (IMarking)this.CompList.GetByID(bo_Marking);
						// Feet are worked out from the unit saved in state before this call, not
						// from the newly chosen one, since CurrentFromUnitOfMeasure is only
						// updated at the end of this method.
						double feet = GetFromFeet();

						int usedDistMarkKey;
						double newDist;

						//	This is  that ugly hack that allows us to support multiple distance markers of 
						//	one time for each asset.  I dont really want to talk about it anymore.
						int distMarkKey =
							(int)Converter.StringToObject(tmpUOM.Substring(3), "System.Int32");

						retValue = LinearAssetUtils.GetDistanceMarkerPointFromFeet(
							markBO.Roadway.AssetKey, 
							distMarkKey,
							feet, 
							this.CurrentUser,
							out usedDistMarkKey,
							out newDist);

						if (retValue.IsSuccess)
						{
							// The lookup may return a different marker than the one chosen, so the
							// drop-down is reset to the marker actually used.
							tmpUOM = "DM:" + usedDistMarkKey.ToString();
							base.SetControlValue("ddbFromUOM",tmpUOM);
							newDist = Math.Round(newDist,4);
							this.SetControlValue("distStartBox", newDist);
							this.SaveStateValue("OriginalFrom", newDist);
						}
						else
						{
							CmdSetValidationMsg errMsg = new CmdSetValidationMsg("distStartBox",retValue.Description);
							this.Page.AddCommand(errMsg);
							// After a failed marker conversion, later unit changes stop converting
							// so the user's value is not overwritten.
							this.SaveStateValue("ConvertFromOnUnitChange", false);
						}
					}
					else
					{
						//	Calculate the value...
						double footMultiplier = Double.Parse(tmpUOM);
						double feet = GetFromFeet();

						double stationValue = feet / footMultiplier;
						stationValue = Math.Round(stationValue,4);
						//	Update the control
						this.SetControlValue("distStartBox", stationValue);
						this.SaveStateValue("OriginalFrom", stationValue);
					}
				}
				else
				{
					this.SaveStateValue("ConvertFromOnUnitChange", false);
				}
			}
			// Always set the state value to the new value.
			this.SaveStateValue("CurrentFromUnitOfMeasure", tmpUOM);
			// Passing false keeps this refresh from raising a second validation message after a
			// failure shown above.
			UpdateReferencePointBox(GetFromFeet(false));

			return retValue;
		}

		public Result ConvertToUnit()
		{
			Result retValue = Result.Success;
			// UOM pulled from combobox
			string tmpUOM = (string)this.GetControlValue("ddbToUOM");

			// Works like ConvertFromUnit for the end box, but does not refresh the reference point
			// notice.
			bool convert = (bool)this.GetStateValue("ConvertToOnUnitChange");
			if (convert)
			{
				double original = (double)this.GetStateValue("OriginalTo");
				double currentValue = (double)this.GetControlValue("distEndBox");

				//if they are the same then continue
				if (original == currentValue)
				{
					// if the control contains the distance marker key, then calculate 
					// the distance from the marker to the linear feature.
					if (tmpUOM.StartsWith("DM:"))
					{
						IMarking markBO = (IMarking)this.CompList.GetByID(bo_Marking);
						// GetToFeet reads the previous unit from state, so it must run before
						// CurrentToUnitOfMeasure is saved below.
						double feet = GetToFeet();

						int usedDistMarkKey;
						double newDist;

						//	This is  that ugly hack that allows us to support multiple distance markers of 
						//	one time for each asset.  I dont really want to talk about it anymore.
						int distMarkKey =
							(int)Converter.StringToObject(tmpUOM.Substring(3), "System.Int32");

						retValue = LinearAssetUtils.GetDistanceMarkerPointFromFeet(
							markBO.Roadway.AssetKey, 
							distMarkKey,
							feet, 
							this.CurrentUser,
							out usedDistMarkKey,
							out newDist);

						if (retValue.IsSuccess)
						{
							tmpUOM = "DM:" + usedDistMarkKey.ToString();
							base.SetControlValue("ddbToUOM",tmpUOM);
							newDist = Math.Round(newDist,4);
							this.SetControlValue("distEndBox", newDist);
							this.SaveStateValue("OriginalTo", newDist);
						}
						else
						{
							CmdSetValidationMsg errMsg = new CmdSetValidationMsg("distEndBox",retValue.Description);
							this.Page.AddCommand(errMsg);
							this.SaveStateValue("ConvertToOnUnitChange", false);
						}
					}
					else
					{
						//	Calculate the value...
						double footMultiplier = Double.Parse(tmpUOM);
						double feet = GetToFeet();

						double stationValue = feet / footMultiplier;
						stationValue = Math.Round(stationValue,4);
						//	Update the control
						this.SetControlValue("distEndBox", stationValue);
						this.SaveStateValue("OriginalTo", stationValue);
					}				
				}
				else
				{
					this.SaveStateValue("ConvertToOnUnitChange", false);	
				}
			}
			// Always set the state value to the new value.
			this.SaveStateValue("CurrentToUnitOfMeasure", tmpUOM);

			return retValue;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Calculate the From value into feet based on the chosen distance measure.
		/// </summary>
		/// <param name="showValidationError">Whether to show a validation error if the measurement cannot be computed.</param>
		/// <returns>The current start value in feet.</returns>
		private double GetFromFeet(bool showValidationError)
		{
			//	The drop down selection "conversion factor".
			string strValue = (string)this.GetStateValue("CurrentFromUnitOfMeasure");
			double measureValue = (double)this.GetControlValue("distStartBox");
			double returnMeasureInFeet = 0;

			// Values starting "DM:" carry a distance-marker key after the three-character prefix;
			// every other value is a foot multiplier.
			if (strValue.StartsWith("DM:"))
			{
				IMarking markBO = (IMarking)this.CompList.GetByID(bo_Marking);

				//	This is  that ugly hack that allows us to support multiple distance markers of 
				//	one type for each asset.  I dont really want to talk about it anymore.
				int distMarkKey =
					(int)Converter.StringToObject(strValue.Substring(3), "System.Int32");

				Result retValue = LinearAssetUtils.GetFeetFromDistanceMarker(
					markBO.Roadway.AssetKey, 
					distMarkKey, 
					measureValue,
					this.CurrentUser,
					out returnMeasureInFeet
				);

				if (retValue.Severity == ResultSeverity.Error)
				{
					if (showValidationError)
					{
						CmdSetValidationMsg errMsg = new CmdSetValidationMsg("distStartBox",retValue.Description);
						this.Page.AddCommand(errMsg);
					}
				}				
			}
			else
			{
				// The combo box from stuff
				string measureTypeSelected = (string)this.GetControlValue("ddbMeasFrom");

				// This flag indicates if the start location is reference to the start or end of the road
				bool distanceLeft = true;
				double offset = 0;

				// An unknown choice behaves like road start.
				switch (measureTypeSelected)
				{
					case "RS":// Road start
						// Do nothing
						break;

					case "RE": // Road End
						// Get the overall length of the road...
						IRoadway rw = (IRoadway) this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						rw.AssetKey = (int)this.GetStateValue("RoadwayKey");
						rw.LoadByKey();
						offset = rw.RoadwayLengthInFeet + rw.StartDistanceFeet;
						distanceLeft = false; // distances are from the right
						break;

					case "RPTS": // Reference point start
						offset = (double)this.GetStateValue("ReferencePt");
						distanceLeft = false; // distances are from the right
						break;

					case "RPTE": // Reference point end
						offset = (double)this.GetStateValue("ReferencePt");
						break;
				}

				// Based on the combo UOM, pull in the multiplier
				double conversionFactor = (double)Converter.StringToObject(strValue,"System.Double");
				// Calculate the increment
				double incrementOneUOM = measureValue * conversionFactor;

				// Now we have the two variables, we have to do the right calculation
				if (distanceLeft)
				{
					//adding
					returnMeasureInFeet = offset + incrementOneUOM;
				}
				else
				{
					//subtracting
					returnMeasureInFeet = offset - incrementOneUOM;
				}

			}// if else

			return returnMeasureInFeet;
		} // GetFromFeet

		private double GetFromFeet()
		{
			return this.GetFromFeet(true);
		} // GetFromFeet

		/// <summary>
		/// Works like GetFromFeet(true) for the end box, and always reports a marker conversion
		/// error.
		/// </summary>
		private double GetToFeet()
		{
			//	The drop down selection "conversion factor".
			string strValue = (string)this.GetStateValue("CurrentToUnitOfMeasure");
			double measureValue = (double)this.GetControlValue("distEndBox");
			double returnMeasureInFeet = 0;

			if (strValue.StartsWith("DM:"))
			{
				// we need to work with a distance marker measure
				IMarking markBO = (IMarking)this.CompList.GetByID(bo_Marking);

				//	This is  that ugly hack that allows us to support multiple distance markers of 
				//	one type for each asset.  I dont really want to talk about it anymore.
				int distMarkKey =
					(int)Converter.StringToObject(strValue.Substring(3), "System.Int32");

				Result retValue = LinearAssetUtils.GetFeetFromDistanceMarker(
					markBO.Roadway.AssetKey, 
					distMarkKey, 
					measureValue,
					this.CurrentUser,
					out returnMeasureInFeet
				);

				if (retValue.Severity == ResultSeverity.Error)
				{
					CmdSetValidationMsg errMsg = new CmdSetValidationMsg("distEndBox",retValue.Description);
					this.Page.AddCommand(errMsg);
				}				
			}
			else		
			{

			// The combo box from stuff
			string measureTypeSelected = (string)this.GetControlValue("ddbMeasFrom");

			// This flag indicates if the start location is reference to the start or end of the road
			bool distanceLeft = true;
			double offset = 0;

			switch (measureTypeSelected)
			{
				case "RS":// Road start
					// Do nothing
					break;

				case "RE": // Road End
					// Get the overall length of the road...
					IRoadway rw = (IRoadway) this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					rw.AssetKey = (int)this.GetStateValue("RoadwayKey");
					rw.LoadByKey();
					offset = rw.RoadwayLengthInFeet + rw.StartDistanceFeet;
					distanceLeft = false; // distances are from the right
					break;

				case "RPTS": // Reference point start
					offset = (double)this.GetStateValue("ReferencePt");
					distanceLeft = false; // distances are from the right
					break;

				case "RPTE": // Reference point end
					offset = (double)this.GetStateValue("ReferencePt");
					break;
			}

			// Based on the combo UOM, pull in the multiplier
			double conversionFactor = (double)Converter.StringToObject(strValue,"System.Double");
			// Calculate the increment
			double incrementOneUOM = measureValue * conversionFactor;

			// Now we have the two variables, we have to do the right calculation
			if (distanceLeft)
			{
				//adding
				returnMeasureInFeet = offset + incrementOneUOM;
			}
			else
			{
				//subtracting
				returnMeasureInFeet = offset - incrementOneUOM;
			}
			}// end if
			return returnMeasureInFeet;
		} // GetToFeet
		#endregion

		#region Popups / Events
		public Result ROWPPopupClosed(params object[] retROWPkey)
		{
			Result retValue = Result.Success;

			// An empty result means the popup was closed without a choice, and the marking is left
			// unchanged.
			if (retROWPkey.Length > 0)
			{
				IMarking markingBO = (IMarking)this.CompList.GetByID(bo_Marking);

				//  Retrieve the RoadwayROWP record.  
				IRoadwayROWP tempROWPBO = (IRoadwayROWP)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				tempROWPBO.ROWPKey = (int)retROWPkey[0];
				retValue += tempROWPBO.LoadByKey();

				// Assign the created ROWP to the marker BO.
				markingBO.RightOfWayPosition = tempROWPBO;
			}
			return retValue;
		} // ROWPPopupClosed()

		public Result DistCalcStartClosed(params object[] feetFrom)
		{
			Result retVal = Result.Success;
			if (feetFrom.Length > 0)
			{
				double feet = (double)feetFrom[0];
				// calculate the new values for the variables and display on the page
				double incrementValue = 0;

				//	The drop down selection "conversion factor".
				string strValue = (string)this.GetControlValue("ddbFromUOM");

				// The "DM:" suffix is loaded here as a distance marker key, as in ConvertFromUnit.
				if (strValue.StartsWith("DM:"))
				{
					// We need to find the nearest Distance Marker of the given
					// type to calculate the 
					int distMarkKey =
						(int)Converter.StringToObject(strValue.Substring(3), "System.Int32");

					IDistanceMarker distMark = (IDistanceMarker)
						this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					distMark.DistanceMarkerKey = distMarkKey;
					retVal += distMark.Load();

					if (retVal.IsSuccess)
					{
						int usedDistMarkKey = 0;
						retVal += LinearAssetUtils.GetDistanceMarkerPointFromFeet(
							((IMarking)(this.CompList.GetByID(bo_Marking))).Roadway.AssetKey,
							distMark.DistanceMarkerKey,
							feet,
							this.CurrentUser,
							out usedDistMarkKey,
							out incrementValue
						);

						// Round it up.
						incrementValue = Math.Round(incrementValue,4);

						this.SetControlValue("ddbFromUOM","DM:" + usedDistMarkKey.ToString());
						this.SaveStateValue("CurrentFromUnitOfMeasure","DM:" + usedDistMarkKey.ToString());
					}
				}
				else
				{
					double conversionFactor = (double)Converter.StringToObject(strValue,"System.Double");
					// Calculate the increment
					incrementValue = Math.Round((feet / conversionFactor),4);
				}
				// The box is only updated when the marker conversion succeeded; the
				// foot-multiplier branch always succeeds.
				if (retVal.IsSuccess)
				{
					this.SetControlValue("distStartBox", incrementValue);
				}
			}
			return retVal;
		}

		public Result DistCalcEndClosed (params object[] feetTo)
		{
			Result retVal = Result.Success;
			if (feetTo.Length > 0)
			{
				double feet = (double)feetTo[0];
				// calculate the new values for the variables and display on the page
				double incrementValue = 0;
				//	The drop down selection "conversion factor".
				string strValue = (string)this.GetControlValue("ddbToUOM");
			
				if (strValue.StartsWith("DM:"))
				{
					// We need to find the nearest Distance Marker of the given
					// type to calculate the 
					int distMarkKey =
						(int)Converter.StringToObject(strValue.Substring(3), "System.Int32");

					IDistanceMarker distMark = (IDistanceMarker)
						this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					distMark.DistanceMarkerKey = distMarkKey;
					retVal += distMark.Load();

					if (retVal.IsSuccess)
					{
						int usedDistMarkKey = 0;
						retVal += LinearAssetUtils.GetDistanceMarkerPointFromFeet(
							((IMarking)(this.CompList.GetByID(bo_Marking))).Roadway.AssetKey,
							distMark.DistanceMarkerKey,
							feet,
							this.CurrentUser,
							out usedDistMarkKey,
							out incrementValue
						);

						// Round it up.
						incrementValue = Math.Round(incrementValue,4);

						this.SetControlValue("ddbToUOM","DM:" + usedDistMarkKey.ToString());
						this.SaveStateValue("CurrentToUnitOfMeasure","DM:" + usedDistMarkKey.ToString());
					}
				}
				else
				{
					double conversionFactor = (double)Converter.StringToObject(strValue,"System.Double");
					// Calculate the increment
					incrementValue = Math.Round((feet / conversionFactor),4);
				}

				if (retVal.IsSuccess)
				{
					this.SetControlValue("distEndBox", incrementValue);
				}
			}
			return retVal; 
		}
		#endregion 

		#region State Maintainer
		private void UpdateReferencePointBox(double itemFeet)
		{
			// First, we need to see if a reference point was supplied for this edit session.
			object refPoint = this.GetStateValue("ReferencePt");
			// Without a reference point in state there is nothing to show, so the box is left
			// untouched.
			if (refPoint != null)
			{
				string refPtID = (string)this.GetStateValue("ReferencePtID");
				double refPt = (double)refPoint;
				// Calculate the difference
				double difference = refPt - itemFeet;
				
				// Load up the asset o'rama
				UserPreferences userPrefs = this.CurrentUser.Preferences;
				object prefUOM = userPrefs.Get("Welririx8", "Roadway", "UnitOfMeasure");
				IMarking markingBO = (IMarking)this.CompList.GetByID(bo_Marking);
				IRoadway roadBO = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				roadBO.AssetKey = markingBO.Roadway.AssetKey;
				Result retValue = roadBO.LoadByKey();

				string chosenUnits;
				// With no stored unit preference the notice is written in Feet.
				if (prefUOM == null)
				{
					chosenUnits = "Feet";
				}
				else
				{
					chosenUnits = (string)prefUOM;
				}
				// A distance-marker preference has no foot multiplier, so the notice falls back to
				// the BottomRulerUOM preference for its unit.
				if (chosenUnits.StartsWith("DM:"))
				{
					chosenUnits = (string)this.CurrentUser.Preferences.Get("Welririx8", "Roadway", "BottomRulerUOM");
				}
				LinearUnit chosenLinearUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(chosenUnits);
				// The notice shows the absolute gap between the reference point and the item,
				// converted from feet and rounded to four places; e.g. a reference point at 1200
				// ft, an item at 900 ft and a unit with FootMultiplier 3 give "100 <abbr>", and
				// the sign of the gap picks the direction code that follows.
				string refPointNotice = Math.Abs(Math.Round((difference / chosenLinearUnit.FootMultiplier),4)).ToString() + " " + chosenLinearUnit.Abbreviation + " ";
				if (difference > 0)
				{
					refPointNotice += roadBO.FromDirection.Code + " of " + refPtID;
				}
				else
				{
					refPointNotice += roadBO.ToDirection.Code + " of " + refPtID;
				}
				CmdSetControlValue cmdSetRefPoint = new CmdSetControlValue("ebRefPoint", refPointNotice);
				retValue += this.Page.AddCommand(cmdSetRefPoint);
			}
		} // UpdateReferencePointBox(double itemFeet)
		#endregion

		#region Overriden methods
		/// <summary>
		/// Applets must implement the CleanupState method, to get rid of values that are not
		/// needed by the other applets.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			this.ClearStateValue("RoadwayKey");
			this.ClearStateValue("PageExtensions");
			this.ClearStateValue("MarkingTypeKey");
			this.ClearStateValue("MarkingKey");
			this.ClearStateValue("ConvertFromOnUnitChange");
			this.ClearStateValue("ConvertToOnUnitChange");
			this.ClearStateValue("ReferencePt");
			this.ClearStateValue("ReferencePtID");
			this.ClearStateValue("CurrentFromUnitOfMeasure");
			this.ClearStateValue("CurrentToUnitOfMeasure");
			this.ClearStateValue("OriginalFrom");
			this.ClearStateValue("OriginalTo");
			base.CleanUpStateSettings();
		}
		#endregion 

		#region Button Rules
		/// <summary>
		/// This rule is responsible for creating a new marker and adding it to the 
		/// component list.
		/// </summary>
		/// <returns>Result of operation</returns>
#pragma warning disable CA1502 // Avoid excessive complexity - we need to do what is required and ignore the complexity metrics.
		public Result CreateMarkingSaveRule()
#pragma warning restore CA1502 // Avoid excessive complexity
		{
			Result retValue = Result.Success;
			IRoadway tmpRoadway = this.NewComponent<IRoadway>();

			// Get the marker that we are working with
			IMarking marking = (IMarking)this.CompList.GetByID(bo_Marking);

			// If EffectiveDate is null default to today
			if (marking.EffectiveDate == NullDefault.DateTimeDefault)
			{
				marking.EffectiveDate = ServerApplication.GetDateNow();
			}

			// Load the marking type used for this marking.
			IMarkingType tempMarkingType = (IMarkingType)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
			tempMarkingType.MarkingKey = (int)this.GetStateValue("MarkingTypeKey");
			tempMarkingType.LoadByKey();

			// Based on the value of the select box, assign the 
			// distances from the roadway to the right value.
			string departFromCombo = (string)this.GetControlValue("ddbMeasFrom");
			// Measuring from the road end swaps the roles of the two boxes: the start box fills
			// FeetToEntity and the end box fills FeetFromEntity, which keeps From no greater than
			// To when the distances count back from the end.
			if (departFromCombo == "RE")
			{
				marking.FeetToEntity = this.GetFromFeet();
				// The metre values are always derived from the feet values using 0.3048 metres per
				// foot, so feet must be set first.
				marking.MetersToEntity = marking.FeetToEntity * 0.3048;
			}
			else
			{
				marking.FeetFromEntity = this.GetFromFeet();
				marking.MetersFromEntity = marking.FeetFromEntity * 0.3048;
			}

			// if there is no second UOM, then copy the from into the to
			string toUOM = (string)this.GetControlValueContaining("ddbToUOM");
			if (departFromCombo == "RE")
			{
				// Point markings have no extent, so the second end is zeroed here and then copied
				// from the first end in the else branch below.
				if (tempMarkingType.AttachmentMethod == "P")
				{
					marking.FeetFromEntity = 0.0F;
				}
				else
				{
					marking.FeetFromEntity = this.GetToFeet();
				}
				// A zero second end, or no value in the to-unit box, makes the marking a point:
				// both ends take the first end's feet and metres.
				if (toUOM != null && toUOM.Length > 0  && marking.FeetFromEntity != 0)
				{
					marking.MetersFromEntity = marking.FeetFromEntity * 0.3048;
				}
				else
				{
					marking.FeetFromEntity = marking.FeetToEntity;
					marking.MetersFromEntity = marking.MetersToEntity;
				}
			}
			else
			{
				if (tempMarkingType.AttachmentMethod == "P")
				{
					marking.FeetToEntity = 0.0F;
				}
				else
				{
					marking.FeetToEntity = this.GetToFeet();
				}
				if (toUOM != null && toUOM.Length > 0 && marking.FeetToEntity != 0)
				{
					marking.MetersToEntity = marking.FeetToEntity * 0.3048;
				}
				else
				{
					marking.FeetToEntity = marking.FeetFromEntity;
					marking.MetersToEntity = marking.MetersFromEntity;
				}
			}

			// Validate  ending is greater than starting
			bool valueOkay = true;
			// The range check runs in feet after both ends are resolved, so an end lying before
			// the start (beyond the tolerance) is rejected whatever unit the user typed in.
			if (marking.FeetToEntity.CompareAbsTolerance(marking.FeetFromEntity) < 0)
			{
				valueOkay = false;
				string msg = ServerApplication.Strings.LoadLocalString("CreateMarkingApplet_CheckRangeValue", tmpRoadway);
				CmdSetValidationMsg valMsg = new CmdSetValidationMsg("distEndBox",msg);
				this.Page.AddCommand(valMsg);
			}

			// Validate that the to and from both are on the roadway...
			if (valueOkay)
			{
				IRoadway rw = (IRoadway) this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				rw.AssetKey = (int)this.GetStateValue("RoadwayKey");
				retValue = rw.LoadByKey();

				// determine if its on the roadway...
				if (marking.FeetToEntity.CompareAbsTolerance(rw.RoadwayLengthInFeet + rw.StartDistanceFeet) > 0)
				{
					valueOkay = false;
					this.SetValidationMessage("distEndBox", this.LoadLocalString("NotOnRoadway"));
				}

				// The start is checked against the roadway's start distance first; only when the
				// start passes is the end checked against it, so at most one of these two messages
				// is shown.
				if (marking.FeetFromEntity.CompareAbsTolerance(rw.StartDistanceFeet) < 0)
				{
					valueOkay = false;
					this.SetValidationMessage("distStartBox", this.LoadLocalString("NotOnRoadway"));
				}
				else if (marking.FeetToEntity.CompareAbsTolerance(rw.StartDistanceFeet) < 0)
				{
					valueOkay = false;
					this.SetValidationMessage("distEndBox", this.LoadLocalString("NotOnRoadway"));
				}
				
			}

			// Compute the right-of-way positioning from the entered ROWP.
			string rowpCode = (string)this.GetControlValue("ebROWP");
			// A blank ROWP box leaves the marking's right-of-way position as it was.
			if (rowpCode.Length > 0)
			{
				// The range-check result is discarded here so only the ROWP lookup decides success
				// from this point on.
				retValue = Result.Success;

				// Load the ROWP Component goody
				IRoadwayROWP rowpBO = (IRoadwayROWP)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				rowpBO.ROWP = rowpCode;

				// We need to determine the roadway type when we evaluate which ROWP is being referenced
				// because the chosen ROWP could be defined for multiple roadway types.
				IRoadway roadBO = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				roadBO.AssetKey = (int)this.GetStateValue("RoadwayKey");
				roadBO.LoadByKey();
				rowpBO.RoadwayType = roadBO.RoadwayDefinition;
				retValue += rowpBO.LoadByID(); 

				marking.RightOfWayPosition = rowpBO;
				// Either a load failure or no matching row blocks the save and flags the ROWP box.
				if (!retValue.IsSuccess || retValue.IsNoDataFound)
				{
					valueOkay = false;
					string msg = ServerApplication.Strings.LoadLocalString("CreateMarkingApplet_CheckPositioningType", tmpRoadway);
					CmdSetValidationMsg valMsg = new CmdSetValidationMsg("ebROWP",msg);
					this.Page.AddCommand(valMsg);
				}
			}
			

			// If the marking type has a validation list, validate that the 
			//  combination of Marking Type, Value is present in the table.
			// If the table has the field defined as multiple allowed and multiple keys for
			// the set code are found, then this wont work.
			if ((tempMarkingType.ValidationList > 1) && retValue.IsSuccess 
				&& ! string.IsNullOrEmpty(marking.CharacterFieldValue))
			{
				ITable lookupList = (ITable)this.NewComponent("Welririx.MetaData.Table");
				lookupList.Key = tempMarkingType.ValidationList;
				retValue += lookupList.Load();
				// If the validation table itself cannot be loaded the save is blocked, but no
				// message is shown.
				if (retValue.IsSuccess && !retValue.IsNoDataFound)
				{
					IBase lookupItem = this.NewComponent(lookupList.ProductFamily.Owner + "." + 
						lookupList.ProductFamily.Name + "." + lookupList.CommonID);
					retValue += lookupItem.SetDataValue("Code",marking.CharacterFieldValue);
					retValue += lookupItem.Load();

					if (retValue.IsSuccess && retValue.IsNoDataFound)
					{
						retValue += this.SetValidationMessage("ebValue",this.LoadLocalString("InvalidCode",lookupList.CommonID));
						valueOkay = false;
					}
				}
				else
				{
					valueOkay = false;
				}
			}

			// If the marking passes all the requirements we want to it through.
			if (valueOkay)
			{
				bool isUpdate = false;
				// If a Key was provided for Marking then this must be an edit
				if (marking.RoadwayMarkingKey > 1)
				{
					isUpdate = true;
				}

				// Assign the Marking Type.
				marking.MarkingDefinition = tempMarkingType;
				retValue = marking.Inquire();

				// For a new marking, finding a matching record on Inquire means the code is
				// already taken, so nothing is written.
				if (!isUpdate && !retValue.IsNoDataFound)
				{
					string msg = ServerApplication.Strings.LoadLocalString("CreateMarkingApplet_CodeTaken",tmpRoadway);
					retValue = this.Page.AddCommand(new CmdSetValidationMsg("ebMRKtypeCode",msg));
				}
				else
				{
					// Start transaction
					retValue += marking.BeginTransaction("CreateMarking");

					if (retValue.IsSuccess)
					{
						if (isUpdate)// if updating...
						{
							retValue += marking.Update();
						}
						else// if adding...
						{				
							retValue += marking.Add();
						}
					}

					if (retValue.IsSuccess)// Commit Everything, close the applet and return.
					{
						retValue = marking.CommitTransaction("CreateMarking");

						// The view closes only after a successful commit.
						this.CloseView();
					}
					else
					{
						// Roll back transaction
						marking.RollBackTransaction("CreateMarking");

						// We need to throw a failure event here - Marking will be lost...
						string msg = ServerApplication.Strings.LoadLocalString("MarkingCreationFailed",tmpRoadway);
						this.OpenMessageBox(msg);

						throw new ResultException(retValue);
					}
				}// else result was NoDataFound
			}// if valueOkay
			return retValue;
		} // CreateMarkingSaveRule()

		public Result CreateMarkingCloseRule()
		{
			return this.CloseModalView(true, true);
		} // CreateMarkingCloseRule()
		#endregion

		#region Child Applet Launching Rules
		public Result PopupROWPSelector()
		{
			// The ROWP popup is limited to the roadway type of the marking type loaded in
			// InitialLoad.
			IMarkingType markingType = (IMarkingType)this.CompList.GetByID(bo_MarkingType);
			return this.CallChildApplet(
							"Welririx.AssetManagement.Roadway.ROWPPopupApplet", 
							new EventDelegate(this.ROWPPopupClosed),
							false,
							markingType.RoadwayType.RoadwayTypeKey
							);
		}

		public Result DistCalcStartBox()
		{
			IMarking mark = (IMarking)this.CompList.GetByID(bo_Marking);
			return this.CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet",
										new Welririx.UI.Web.Events.EventDelegate(this.DistCalcStartClosed),
										mark.Roadway.AssetKey);
		}

		public Result DistCalcEndBox()
		{
			IMarking mark = (IMarking)this.CompList.GetByID(bo_Marking);
			return this.CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet",
										new Welririx.UI.Web.Events.EventDelegate(this.DistCalcEndClosed),
										mark.Roadway.AssetKey);
		}
		#endregion Button Rules

		#region Unsorted Rules
		/// <summary>
		/// Whenever the start measurement changes, we need to determine the new 
		/// reference point offset (in Feet), then calculate that into the reference
		/// point configured UOMs.  Then, all that is left is to plunk the resulting
		/// values in the boxes.
		/// 
		/// NOTE - If this method is removed ever, and the UOM attributes areadded to
		/// the textboxes, the DropDown of distances cant be populated as the _Changed 
		/// event will happen on load.
		/// </summary>
		/// <returns></returns>
		public Result OnStartBoxChange()
		{
			Result retValue = Result.Success;
			double itemFeet = GetFromFeet(false);

			UpdateReferencePointBox(itemFeet);

			return retValue;
		}// OnStartBoxChange
#endregion

		#region Popup events

		public Result ValidationTablePopup()
		{
			Result retValue = Result.Success;

			IMarkingType mark = (IMarkingType)this.CompList.GetByID(bo_MarkingType);

			ITable lookupList = (ITable)this.NewComponent("Welririx.MetaData.Table");
			lookupList.Key = mark.ValidationList;
			retValue += lookupList.Load();

			if (retValue.IsSuccess && !retValue.IsNoDataFound)
			{
				// The popup search uses the component named by the table's product family and
				// common ID, and returns the Code field.
				retValue += this.SystemPopupSearch(lookupList.ProductFamily.Owner+"."+lookupList.ProductFamily.Name+"."+lookupList.CommonID,lookupList.CommonID+".Code");
			}

			return retValue;		
			
		}

		#endregion
	} // End CreateMarkingApplet class
} //End namespace Welririx.AssetManagement.Roadway
