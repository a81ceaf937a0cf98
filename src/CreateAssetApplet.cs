using System;
using System.IO;

using System.Collections;
using System.Xml;
using System.Xml.XPath;

using Welririx.AssetManagement.Accelerator;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Extensions;
using Welririx.Core.MapFileInfo;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Child applet behind CreateAsset.aspx. Everything it remembers between requests goes through
	/// SaveStateValue/GetStateValue, and the asset being built lives in CompList under bo_Asset.
	/// </summary>
	public class CreateAssetApplet : ChildVisualApplet
	{
		/// <summary>
		/// CompList IDs. bo_Asset holds the roadway asset being created or edited. bo_AssetType
		/// holds the asset type that InitialLoad loads and registers.
		/// </summary>
		protected const string    bo_AssetType = "AssetType";
		protected const string    bo_Asset = "RoadwayAsset";
		/// <summary>
		/// Appended to ServerApplication.Path. InitialLoad reads the length units listed under
		/// ROADWAY/UNITSOFMEASURE/UOM in this file.
		/// </summary>
		protected const string CONFIGFILENAME = @"/AssetManagement.config";


		// require the page to implement this path property. 
		protected override string PageUrl
		{
			// The same URL is used by InitView to open the modal window and by InitialLoad to
			// attach page extensions to it.
			get { return this.PagePath + @"/CreateAsset.aspx"; }
		}


		public CreateAssetApplet()
			: base()
		{}


		/// <summary>
		/// Base entry point for a new asset. It records the roadway, points the asset at it, loads
		/// the roadway and asset type, sizes and opens the window, and sets all four unit-change
		/// conversion flags to false. It reads the asset from bo_Asset, so SetDefaultValues must
		/// already have registered it.
		/// </summary>
		public Result InitView (int AssetTypeKey, int roadwayKey)
		{
			Result result = Result.Success;

			// state values needed:
			SaveStateValue("RoadwayKey", roadwayKey);

			// set the roadway key on the asset
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			// InitialLoad later reads the roadway key back from the asset rather than from state.
			ast.Roadway.AssetKey = roadwayKey;

			// This Roadway instance only serves as the owner for looking up the localized window
			// title.
			IRoadway rdwy = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string strTitle = "";
			ServerApplication.Strings.LoadLocalString(ref strTitle, rdwy, "CreateAssetApplet_Definition");
			// Base window height passed to OpenModalWindow. It grows by 200 when the asset type
			// has a detail page, so 380 becomes 580.
			int windowHeight = 380;

			// The asset type is looked up by its key together with the roadway's type, so the
			// roadway has to be loaded first.
			IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			roadway.AssetKey = roadwayKey;
			result += roadway.LoadByKey();

			IAssetType assetType = (IAssetType)NewComponent("Welririx.AssetManagement.Roadway.AssetType");
			assetType.AssetTypeKey = AssetTypeKey;
			assetType.RoadwayType = roadway.RoadwayDefinition.RoadwayTypeKey;

			result += assetType.LoadByKey();

			AgencyPageExtensionColl agyPGEx = null;
			// Runs only when both loads succeeded and the asset type names a detail page.
			if (result.IsSuccess && assetType.DetailPage.Length > 0)
			{
				// If we need to display Page-Extension Fields, we need to 
				//  calculate how tall the data-entry-screen should be, based on 
				//  how many Page-Extensions it contains
				windowHeight += 200;
				ArrayList pageExtensions = new ArrayList(0);
				pageExtensions.Add(assetType.DetailPage);
				// The collection is saved only on success. InitialLoad adds extensions only when
				// this state value is present.
				result += ServerApplication.GetPageExtensionCollection(pageExtensions, ref agyPGEx);
				if (result.IsSuccess)
				{
					SaveStateValue("PageExtensions", agyPGEx);
				}
			}
			OpenModalWindow(PageUrl, 845, windowHeight, strTitle);

			SaveStateValue("AssetTypeKey", AssetTypeKey);
			// False means a unit change only relabels the number in the box instead of rescaling
			// it. The editing overload overwrites these with true after calling this method.
			SaveStateValue("ConvertFromOnUnitChange", false);
			SaveStateValue("ConvertToOnUnitChange", false);
			SaveStateValue("ConvertCrossFromOnUnitChange", false);
			SaveStateValue("ConvertCrossToOnUnitChange", false);

			return result;
		}


		/// <summary>
		/// Edit entry point. It loads the asset whose AttachedAssetKey is AssetKey and swaps it
		/// into CompList in place of the default asset, then runs the base overload, which sets the
		/// roadway key on the loaded asset. When no data is found, the default asset stays and the
		/// call behaves like a create.
		/// </summary>
		public Result InitView (int AssetTypeKey, int roadwayKey, int AssetKey)
		{
			IRoadwayAsset ra = (IRoadwayAsset)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAsset");
			ra.AttachedAssetKey = AssetKey;
			Result result = ra.LoadByKey();
			if (!result.IsNoDataFound)
			{
				// replace the roadway with the one for this asset
				IRoadwayAsset tmp = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				// The default asset is removed first so that the loaded one takes over the
				// bo_Asset ID.
				CompList.Remove(tmp, bo_Asset);
				CompList.Add(ra, bo_Asset);
			}

			result += this.InitView(AssetTypeKey, roadwayKey);

			SaveStateValue("AssetKey", AssetKey);

			// These are set after the base call, which writes false, so true wins. Existing
			// distances are rescaled on unit changes until the user edits a box.
			SaveStateValue("ConvertFromOnUnitChange", true);
			SaveStateValue("ConvertToOnUnitChange", true);
			SaveStateValue("ConvertCrossFromOnUnitChange", true);
			SaveStateValue("ConvertCrossToOnUnitChange", true);

			return result;
		}


		/// <summary>
		/// Variant opened from a reference point. Its position in feet and its ID are saved first,
		/// so InitialLoad shows the reference point box and adds the start and end reference point
		/// choices to the measure-from dropdown.
		/// </summary>
		public Result InitView (int ElementTypeKey, int roadwayKey, double refPointFeet, string refPtID)
		{
			SaveStateValue("ReferencePt", refPointFeet);
			SaveStateValue("ReferencePtID", refPtID);
			return this.InitView(ElementTypeKey, roadwayKey);
		}


		/// <summary>
		/// Same as the reference point variant above, but for an existing asset; it delegates to
		/// the editing overload.
		/// </summary>
		public Result InitView (int ElementTypeKey, int roadwayKey, int ElementKey, double refPointFeet, string refPtID)
		{
			SaveStateValue("ReferencePt", refPointFeet);
			SaveStateValue("ReferencePtID", refPtID);
			return this.InitView(ElementTypeKey, roadwayKey, ElementKey);
		}


		/// <summary>
		/// Once the base defaults succeed, registers a fresh roadway asset under bo_Asset with
		/// AutoLoad and recursive collection processing on. InitView and the handlers below fetch
		/// it from there.
		/// </summary>
		protected override Result SetDefaultValues ()
		{
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				IRoadwayAsset ast = (IRoadwayAsset)NewComponent("Welririx.AssetManagement.Roadway.RoadwayAsset");
				ast.AutoLoad = true;
				ast.ProcessCollectionsRecursively = true;
				CompList.Add(ast, bo_Asset);
			}

			return result;
		}

		/// <summary>
		/// Builds the page after InitView has run. It attaches any saved page extensions, reloads
		/// and registers the asset type, sets field visibility from the type, fills the unit
		/// dropdowns from the config file and the distance markers, and shows the asset's stored
		/// distances in the user's preferred unit. The values it shows and their units are saved as
		/// Original* and Current*UnitOfMeasure, which the conversion handlers depend on.
		/// </summary>
		protected override Result InitialLoad()
		{
			CreateAssetPage page = (this.Page as CreateAssetPage);
			DropDownBox fromUOMBox = page.DistFromUOMBox;
			DropDownBox toUOMBox = page.DistToEndUOMBox;
			DropDownBox fromCrossUOMBox = page.CrossRWfromUOMBox;
			DropDownBox toCrossUOMBox = page.CrossRWtoUOMBox;
			DropDownBox offsetUOMBox = page.OffsetUOMBox;
			Result result = Result.Success;

			//check for page extensions
			object value = GetStateValue("PageExtensions");
			AgencyPageExtensionColl agyPGEx;
			if (value != null)
			{
				agyPGEx = (AgencyPageExtensionColl)value;
				result += AddPageExtensionCollection(PageUrl, agyPGEx);
			}

			// load the attached asset type
			IAssetType atl = (IAssetType)NewComponent("Welririx.AssetManagement.Roadway.AssetType");
			// Unboxing to int needs the AssetTypeKey that InitView saved.
			atl.AssetTypeKey = (int)GetStateValue("AssetTypeKey");
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			int rdwyKey = ast.Roadway.AssetKey;
			// The roadway is reloaded because only its key is kept on the asset, and its type is
			// part of the asset type lookup.
			IRoadway rdwyChk = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			rdwyChk.AssetKey = rdwyKey;
			rdwyChk.LoadByKey();
			atl.RoadwayType = rdwyChk.RoadwayDefinition.RoadwayTypeKey;
			result += atl.LoadByKey();

			// When the asset type is not found, everything up to the preference step is skipped.
			// Visibility and the dropdown lists then stay as the page defines them.
			if (result != Result.NoDataFound)
			{
				base.CompList.Add(atl, bo_AssetType);

				// now setup the page with the information from the asset type
				// show the asset code
				page.AssetControlSelector.AssetListID = @"DirectlySpecified";
				page.AssetControlSelector.AssetTypeList = atl.AssetTypeKey.ToString();
				page.AssetControlSelector.CreateDropDownList();

				page.AssetControlSelector.LabelText = atl.AssetTypeKey_Reference.Description;

				// Show/Hide the "From" and "To" road-way width dropdown/text-box
				// according to whether its a DRAINS or GUARD RAILS
				if (atl.AssetTypeKey != 100 && atl.AssetTypeKey != 68)
				{
					page.CrossRWfromUOMBox.IsVisible = false;
					page.CrossRWtoUOMBox.IsVisible = false;
					page.CrossRWfromBox.Visible = false;
					page.CrossRWtoBox.Visible = false;
				}
				// Attachment method codes. "P" hides the end distance and its unit, drops their
				// required flag and relabels start and offset. "R" makes the end distance
				// required. "E" keeps the page as designed, and any other value shows the end
				// fields as optional. CreateAssetSaveRule also treats "P" specially.
				switch (atl.AttachmentMethod)
				{
					case "E":
						// leave all the measure stuff up
						break;

					case "P":
						page.DistanceToEndBox.Visible = false;
						page.DistanceToEndBox.Required = false;
						page.DistToEndUOMBox.IsVisible = false;
						page.DistToEndUOMBox.Required = false;
						page.OffsetToBox.Visible = false;
						page.OffsetBox.LabelText = "Offset";
						page.DistanceToStartBox.LabelText = "Distance";

						break;

					case "R":
						page.DistanceToEndBox.Visible = true;
						page.DistanceToEndBox.Required = true;
						page.DistToEndUOMBox.IsVisible = true;
						page.DistToEndUOMBox.Required = true;
						page.OffsetToBox.Visible = true;
						break;

					default:
						page.DistanceToEndBox.Visible = true;
						page.DistanceToEndBox.Required = false;
						page.DistToEndUOMBox.IsVisible = true;
						page.DistToEndUOMBox.Required = false;
						page.OffsetToBox.Visible = true;
						break;
				}

				// Right-of-way positioning codes. "R" makes the box required, "N" hides it, "A"
				// leaves it as the page has it, and any other value shows it as optional.
				switch (atl.RightOfWayPositioning)
				{
					case "A":
						// leave the widgets up as optional
						break;

					case "R":
						page.ROWPBox.Visible = true;
						page.ROWPBox.Required = true;
						break;

					case "N":
						page.ROWPBox.Visible = false;
						page.ROWPBox.Required = false;
						break;

					default:
						page.ROWPBox.Visible = true;
						page.ROWPBox.Required = false;
						break;
				}

				// Show Schematic Icon and SideDDB for DRAINs or GUARD RAILs
				if (atl.AssetTypeKey == 100 || atl.AssetTypeKey == 68 /* Drain and Guard Rail PersistIDs */ )
				{
					page.SchematicIconBox.IsVisible = true;
					page.SideDDB.IsVisible = true;
					page.SideDDB.Required = true;
				}
				else
				{
					page.SchematicIconBox.IsVisible = false;
					page.SideDDB.IsVisible = false;
				}


				// check for a reference point
				object o = GetStateValue("ReferencePt");
				// The box shows only when a reference point InitView overload saved ReferencePt.
				page.RefPointBox.Visible = (o != null);
				if (o != null)
				{
					// Only add them if it has a reference point

					IRoadway rdwy = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string strStart = "";
					string strEnd = "";
					ServerApplication.Strings.LoadLocalString(ref strStart, rdwy, "CreateAssetApplet_StartRefPoint");
					ServerApplication.Strings.LoadLocalString(ref strEnd, rdwy, "CreateAssetApplet_EndRefPoint");
					// RPTS and RPTE are values that GetFromFeet and GetToFeet switch on. RPTS
					// subtracts the entered distance from the reference point and RPTE adds it.
					page.MeasureFromBox.Items.Add(new DropDownItem(strStart, "RPTS"));
					page.MeasureFromBox.Items.Add(new DropDownItem(strEnd, "RPTE"));
				}
				// The lists are cleared so only the items built below appear. The offset list gets
				// config units only, never distance markers.
				fromUOMBox.Items.Clear();
				toUOMBox.Items.Clear();
				fromCrossUOMBox.Items.Clear();
				toCrossUOMBox.Items.Clear();
				offsetUOMBox.Items.Clear();

				XmlDocument config = null;
				// A failed config load adds to result. Because the marker step below also tests
				// the accumulated result, it is skipped too.
				result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref config);

				if (result.IsSuccess)
				{
					XmlNodeList configUOMs = config.SelectNodes(@"//ROADWAY/UNITSOFMEASURE/UOM");

					foreach (XmlNode configUOM in configUOMs)
					{
						// Each configured name is resolved as a LENGTH unit, and names that
						// resolve to null are left out.
						UnitOfMeasure uom = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", configUOM.Attributes["name"].Value);
						if (uom != null)
						{
							// The dropdown value is the unit's FootMultiplier as a string.
							// Get*Feet parse it back and multiply, and Convert* divide by it; with
							// multiplier 3, 30 feet shows as 10.
							string strMultiplier = ((LinearUnit)uom).FootMultiplier.ToString();

							fromUOMBox.Items.Add(new DropDownItem(uom.UnitName, strMultiplier));
							toUOMBox.Items.Add(new DropDownItem(uom.UnitName, strMultiplier));
							fromCrossUOMBox.Items.Add(new DropDownItem(uom.UnitName, strMultiplier));
							toCrossUOMBox.Items.Add(new DropDownItem(uom.UnitName, strMultiplier));
							offsetUOMBox.Items.Add(new DropDownItem(uom.UnitName, uom.UnitName));	// only supports FEET or METERS (actually no Multipler)
						}
					}
				}

				// Appends one item per distance marker of every marker type to the four distance
				// dropdowns. The text is Code(Name) and the value is "DM:" plus the marker key.
				IDistanceMarkerTypeCollection dmTypes = (IDistanceMarkerTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
				result += dmTypes.Load();
				if (result.IsSuccess)
				{
					foreach (IDistanceMarkerType dmType in dmTypes)
					{
						IDistanceMarkerCollection dms = (IDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
						dms.DistMarkTypeKey = dmType.DistMarkTypeKey;
						// result accumulates, so after one failed marker load no further types add
						// items.
						result += dms.Load();
						if (result.IsSuccess)
						{
							foreach (IDistanceMarker dm in dms)
							{
								fromUOMBox.Items.Add(new DropDownItem(dmType.Code + "(" + dm.Name + ")", "DM:" + dm.DistanceMarkerKey));
								toUOMBox.Items.Add(new DropDownItem(dmType.Code + "(" + dm.Name + ")", "DM:" + dm.DistanceMarkerKey));
								fromCrossUOMBox.Items.Add(new DropDownItem(dmType.Code + "(" + dm.Name + ")", "DM:" + dm.DistanceMarkerKey));
								toCrossUOMBox.Items.Add(new DropDownItem(dmType.Code + "(" + dm.Name + ")", "DM:" + dm.DistanceMarkerKey));
							}
						}
					}
				}
			}

			// The preference holds either a length unit name or "DM:" followed by a distance
			// marker type key. When it is missing, Feet is used.
			UserPreferences userPrefs = this.CurrentUser.Preferences;
			object pref = userPrefs.Get("Welririx8", "Roadway", "UnitOfMeasure");
			string uofm = null;
			if (pref == null)
			{
				uofm = "Feet";
			}
			else
			{
				uofm = (string)pref;
			}

			EditBox distStart = page.DistanceToStartBox;
			EditBox distEnd = page.DistanceToEndBox;
			EditBox crossStart = page.CrossRWfromBox;
			EditBox crossEnd = page.CrossRWtoBox;

			// The asset's stored positions in feet, which are the source for every initial display
			// value.
			double feetFrom = (this.CompList.GetByID(bo_Asset) as IRoadwayAsset).FeetFromEntity;
			double feetTo = (this.CompList.GetByID(bo_Asset) as IRoadwayAsset).FeetToEntity;
			double crossFrom = (this.CompList.GetByID(bo_Asset) as IRoadwayAsset).RWFromFeet;
			double crossTo = (this.CompList.GetByID(bo_Asset) as IRoadwayAsset).RWToFeet;
			// These stay 0 if the distance marker branch fails to load.
			double distStartValue = 0;
			double distEndValue = 0;
			double crossStartValue = 0;
			double crossEndValue = 0;



			if (uofm.StartsWith("DM:"))
			{
				// The text after the "DM:" prefix is parsed as a marker type key, so "DM:7" gives
				// type 7.
				int distMarkTypeKey = (int)Converter.StringToObject(uofm.Substring(3), "System.Int32");
				IDistanceMarkerCollection coll = (IDistanceMarkerCollection)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
				coll.DistMarkTypeKey = distMarkTypeKey;
				result += coll.Load();
				if (result.IsSuccess && coll.Count > 0)
				{
					int fromMarkerKey = 0;
					int toMarkerKey = 0;
					int crossFromMarkerKey = 0;
					int crossToMarkerKey = 0;
					// Only the first marker of the type is passed in. Each call returns, through
					// its out parameters, a marker key and the distance from it, and that key
					// becomes the dropdown selection.
					IDistanceMarker dm = coll[0];
					result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, feetFrom, this.CurrentUser, out fromMarkerKey, out distStartValue);
					result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, feetTo, this.CurrentUser, out toMarkerKey, out distEndValue);
					result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, crossFrom, this.CurrentUser, out crossFromMarkerKey, out crossStartValue);
					result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, crossTo, this.CurrentUser, out crossToMarkerKey, out crossEndValue);

					// Rounded to four decimals, the precision the conversion handlers also use.
					// This lets the exact Original* comparison later match the box contents.
					distStartValue = Math.Round(distStartValue, 4);
					distEndValue = Math.Round(distEndValue, 4);
					crossStartValue = Math.Round(crossStartValue, 4);
					crossEndValue = Math.Round(crossEndValue, 4);

					fromUOMBox.DefaultValue = "DM:" + fromMarkerKey;
					toUOMBox.DefaultValue = "DM:" + toMarkerKey;
					fromCrossUOMBox.DefaultValue = "DM:" + crossFromMarkerKey;
					toCrossUOMBox.DefaultValue = "DM:" + crossToMarkerKey;

					// Get*Feet read Current*UnitOfMeasure to interpret a box, so it is kept equal
					// to the dropdown's default selection.
					this.SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + fromMarkerKey);
					this.SaveStateValue("CurrentToUnitOfMeasure", "DM:" + toMarkerKey);
					this.SaveStateValue("CurrentCrossFromUnitOfMeasure", "DM:" + crossFromMarkerKey);
					this.SaveStateValue("CurrentCrossToUnitOfMeasure", "DM:" + crossToMarkerKey);
				}
				else if (result.IsSuccess)
				{
					// No markers of this type: the distances are shown in feet.
					distStartValue = Math.Round(feetFrom, 4);
					distEndValue = Math.Round(feetTo, 4);
					crossStartValue = Math.Round(crossFrom, 4);
					crossEndValue = Math.Round(crossTo, 4);
					// The multiplier "1" makes both the dropdowns and Get*Feet read the boxes as
					// feet.
					fromUOMBox.DefaultValue = (1.0d).ToString();
					toUOMBox.DefaultValue = (1.0d).ToString();
					fromCrossUOMBox.DefaultValue = (1.0d).ToString();
					toCrossUOMBox.DefaultValue = (1.0d).ToString();
					this.SaveStateValue("CurrentFromUnitOfMeasure", (1.0d).ToString());
					this.SaveStateValue("CurrentToUnitOfMeasure", (1.0d).ToString());
					this.SaveStateValue("CurrentCrossFromUnitOfMeasure", (1.0d).ToString());
					this.SaveStateValue("CurrentCrossToUnitOfMeasure", (1.0d).ToString());
				}
			}
			else
			{
				// An unknown unit name falls back to Feet with multiplier 1.
				LinearUnit linearUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(uofm);
				double multiplier;
				if (linearUnit != null)
				{
					multiplier = linearUnit.FootMultiplier;
				}
				else
				{
					uofm = "Feet";
					multiplier = 1;
				}

				// Feet are divided by the multiplier, so FeetFromEntity 150 with FootMultiplier 3
				// shows 50.
				distStartValue = Math.Round(feetFrom / multiplier, 4);
				distEndValue = Math.Round(feetTo / multiplier, 4);
				crossStartValue = Math.Round(crossFrom / multiplier, 4);
				crossEndValue = Math.Round(crossTo / multiplier, 4);


				// The default selection is the multiplier string, the same form as the config unit
				// item values built above.
				fromUOMBox.DefaultValue = multiplier.ToString();
				toUOMBox.DefaultValue = multiplier.ToString();
				fromCrossUOMBox.DefaultValue = multiplier.ToString();
				toCrossUOMBox.DefaultValue = multiplier.ToString();

				this.SaveStateValue("CurrentFromUnitOfMeasure", multiplier.ToString());
				this.SaveStateValue("CurrentToUnitOfMeasure", multiplier.ToString());
				this.SaveStateValue("CurrentCrossFromUnitOfMeasure", multiplier.ToString());
				this.SaveStateValue("CurrentCrossToUnitOfMeasure", multiplier.ToString());
			}


			distStart.Text = distStartValue.ToString();
			distEnd.Text = distEndValue.ToString();
			crossStart.Text = crossStartValue.ToString();
			crossEnd.Text = crossEndValue.ToString();

			// Original* record exactly what was shown. Convert* rescale a box only while its
			// content still equals this value.
			SaveStateValue("OriginalFrom", distStartValue);
			SaveStateValue("OriginalTo", distEndValue);
			SaveStateValue("OriginalCrossFrom", crossStartValue);
			SaveStateValue("OriginalCrossTo", crossEndValue);

			// The reference point text is based on the start position only.
			UpdateReferencePointBox(feetFrom);

			result += Page.AddCommand(new CmdSetFocus("SearchEdit_ebID"));

			return result;
		}


		/// <summary>
		/// Handles a change of the start-distance unit. While ConvertFromOnUnitChange is true and
		/// the box still equals OriginalFrom, the value is rescaled: GetFromFeet reads it in the
		/// previous unit, which is still in CurrentFromUnitOfMeasure, and it is then converted into
		/// the new unit. Once the box differs, the flag is switched off and stays off, so later
		/// changes only relabel the number. CurrentFromUnitOfMeasure is updated last on every path.
		/// </summary>
		public Result ConvertFromUnit()
		{
			Result result = Result.Success;
			string toUnit = (string)this.GetControlValue("ddbFromUOM");


			bool onChange = (bool)GetStateValue("ConvertFromOnUnitChange");

			if (onChange)
			{
				double orig = (double)GetStateValue("OriginalFrom");
				double current = (double)GetControlValue("distStartBox");

				// This is an exact equality test, so any edit that changes the stored double stops
				// automatic conversion.
				if (orig == current)
				{
					double converted;
					if (toUnit.StartsWith("DM:"))
					{
						IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
						// Called before CurrentFromUnitOfMeasure changes, so the box is read in
						// the old unit.
						double feetFrom = GetFromFeet();
						int dmKey;
						int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
						// The returned dmKey can name a different marker than the one picked, and
						// the dropdown is moved to it.
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(roadAssetBO.Roadway.AssetKey, distMarkKey, feetFrom, this.CurrentUser, out dmKey, out converted);
						if (result.IsSuccess)
						{
							toUnit = "DM:" + dmKey;
							this.SetControlValue("ddbFromUOM", toUnit);
							converted = Math.Round(converted, 4);
							this.SetControlValue("distStartBox", converted);
							SaveStateValue("OriginalFrom", converted);
						}
						else
						{
							CmdSetValidationMsg validationCmd = new CmdSetValidationMsg("distStartBox", result.Description);
							this.Page.AddCommand(validationCmd);


							// On failure the box keeps its number and stops auto-converting, and
							// the utility's description appears as a validation message.
							this.SaveStateValue("ConvertFromOnUnitChange", false);
						}
					}
					else
					{
						// Non-marker values are FootMultiplier strings, so 30 feet with "3" gives
						// 10.
						double conversion = Double.Parse(toUnit);
						double feet = GetFromFeet();
						converted = feet / conversion;
						converted = Math.Round(converted, 4);
						this.SetControlValue("distStartBox", converted);
						SaveStateValue("OriginalFrom", converted);
					}
				}
				else
				{
					this.SaveStateValue("ConvertFromOnUnitChange", false);
				}
			}

			// This must follow the conversion above, which depends on the old unit until this
			// point.
			this.SaveStateValue("CurrentFromUnitOfMeasure", toUnit);

			// Passing false keeps GetFromFeet from adding a second validation message.
			UpdateReferencePointBox(GetFromFeet(false));

			return result;
		}


		/// <summary>
		/// Same scheme as ConvertFromUnit for the end distance, using OriginalTo,
		/// ConvertToOnUnitChange and CurrentToUnitOfMeasure. The reference point text is not
		/// refreshed here.
		/// </summary>
		public Result ConvertToUnit()
		{
			Result result = Result.Success;
			string toUnit = (string)this.GetControlValue("ddbToUOM");

			bool onChange = (bool)GetStateValue("ConvertToOnUnitChange");

			if (onChange)
			{
				double orig = (double)GetStateValue("OriginalTo");
				double current = (double)GetControlValue("distEndBox");

				if (orig == current)
				{
					double converted;
					if (toUnit.StartsWith("DM:"))
					{
						IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
						double feetTo = GetToFeet();
						int dmKey;
						int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(roadAssetBO.Roadway.AssetKey, distMarkKey, feetTo, this.CurrentUser, out dmKey, out converted);
						if (result.IsSuccess)
						{
							toUnit = "DM:" + dmKey;
							this.SetControlValue("ddbToUOM", toUnit);
							converted = Math.Round(converted, 4);
							this.SetControlValue("distEndBox", converted);
							SaveStateValue("OriginalTo", converted);
						}
						else
						{
							CmdSetValidationMsg validationCmd = new CmdSetValidationMsg("distEndBox", result.Description);
							this.Page.AddCommand(validationCmd);

							this.SaveStateValue("ConvertToOnUnitChange", false);
						}
					}
					else
					{
						double conversion = Double.Parse(toUnit);
						double feet = GetToFeet();
						converted = feet / conversion;
						converted = Math.Round(converted, 4);
						this.SetControlValue("distEndBox", converted);
						SaveStateValue("OriginalTo", converted);
					}
				}
				else
				{
					this.SaveStateValue("ConvertToOnUnitChange", false);
				}
			}

			this.SaveStateValue("CurrentToUnitOfMeasure", toUnit);

			return result;
		}


		/// <summary>
		/// Same scheme for the cross-roadway from value, using OriginalCrossFrom and
		/// CurrentCrossFromUnitOfMeasure. The marker lookup here is keyed by the asset's
		/// AssociatedAsset key rather than its Roadway key.
		/// </summary>
		public Result ConvertCrossFromUnit()
		{
			Result result = Result.Success;
			string toUnit = (string)this.GetControlValue("ddbUOMcrossFrom");


			bool onChange = (bool)GetStateValue("ConvertCrossFromOnUnitChange");

			if (onChange)
			{
				double orig = (double)GetStateValue("OriginalCrossFrom");
				double current = (double)GetControlValue("ebCrossFrom");

				if (orig == current)
				{
					double converted;
					if (toUnit.StartsWith("DM:"))
					{
						IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
						int assetKey = roadAssetBO.AssociatedAsset.AssetKey;
						double feet = GetCrossFromFeet();
						int dmKey;
						int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(assetKey, distMarkKey, feet, this.CurrentUser, out dmKey, out converted);
						if (result.IsSuccess)
						{
							toUnit = "DM:" + dmKey;
							this.SetControlValue("ddbUOMcrossFrom", toUnit);
							converted = Math.Round(converted, 4);
							this.SetControlValue("ebCrossFrom", converted);
							this.SaveStateValue("OriginalCrossFrom", converted);
						}
						else
						{
							CmdSetValidationMsg validationCmd = new CmdSetValidationMsg("ebCrossFrom", result.Description);
							this.Page.AddCommand(validationCmd);

							this.SaveStateValue("ConvertCrossFromOnUnitChange", false);
						}
					}
					else
					{
						double conversion = Double.Parse(toUnit);
						double feet = GetCrossFromFeet();
						converted = feet / conversion;
						converted = Math.Round(converted, 4);
						this.SetControlValue("ebCrossFrom", converted);
						this.SaveStateValue("OriginalCrossFrom", converted);
					}
				}
				else
				{
					this.SaveStateValue("ConvertCrossFromOnUnitChange", false);
				}
			}

			this.SaveStateValue("CurrentCrossFromUnitOfMeasure", toUnit);

			return result;
		}


		/// <summary>
		/// Same scheme for the cross-roadway to value, using OriginalCrossTo and
		/// CurrentCrossToUnitOfMeasure and the AssociatedAsset key for marker lookups.
		/// </summary>
		public Result ConvertCrossToUnit()
		{
			Result result = Result.Success;
			string toUnit = (string)this.GetControlValue("ddbUOMcrossTo");


			bool onChange = (bool)GetStateValue("ConvertCrossToOnUnitChange");

			if (onChange)
			{
				double orig = (double)GetStateValue("OriginalCrossTo");
				double current = (double)GetControlValue("ebCrossTo");

				if (orig == current)
				{
					double converted;
					if (toUnit.StartsWith("DM:"))
					{
						IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
						int assetKey = roadAssetBO.AssociatedAsset.AssetKey;
						double feet = GetCrossToFeet();
						int dmKey;
						int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(assetKey, distMarkKey, feet, this.CurrentUser, out dmKey, out converted);
						if (result.IsSuccess)
						{
							toUnit = "DM:" + dmKey;
							this.SetControlValue("ddbUOMcrossTo", toUnit);
							converted = Math.Round(converted, 4);
							this.SetControlValue("ebCrossTo", converted);
							this.SaveStateValue("OriginalCrossTo", converted);
						}
						else
						{
							CmdSetValidationMsg validationCmd = new CmdSetValidationMsg("ebCrossTo", result.Description);
							this.Page.AddCommand(validationCmd);

							this.SaveStateValue("ConvertCrossToOnUnitChange", false);
						}
					}
					else
					{
						double conversion = Double.Parse(toUnit);
						double feet = GetCrossToFeet();
						converted = feet / conversion;
						converted = Math.Round(converted, 4);
						this.SetControlValue("ebCrossTo", converted);
						this.SaveStateValue("OriginalCrossTo", converted);
					}
				}
				else
				{
					this.SaveStateValue("ConvertCrossToOnUnitChange", false);
				}
			}

			this.SaveStateValue("CurrentCrossToUnitOfMeasure", toUnit);
			return result;
		}

		/// <summary>
		/// Turns the start box into feet along the roadway, taking the unit from
		/// CurrentFromUnitOfMeasure rather than from the dropdown. A marker unit is converted by
		/// the utility. Otherwise value times multiplier is applied to a base chosen by
		/// ddbMeasFrom: RS adds to 0, RE subtracts from the roadway end, RPTS subtracts from the
		/// reference point and RPTE adds to it. Any other value acts like RS.
		/// </summary>
		private double GetFromFeet(bool showValidationError)
		{
			string fromUnit = (string)GetStateValue("CurrentFromUnitOfMeasure");
			double amt = (double)GetControlValue("distStartBox");

			double feetFrom = 0;

			if (fromUnit.StartsWith("DM:"))
			{
				IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				int distMarkKey = (int)Converter.StringToObject(fromUnit.Substring(3), "System.Int32");
				Result result = LinearAssetUtils.GetFeetFromDistanceMarker(roadAssetBO.Roadway.AssetKey, distMarkKey, amt, this.CurrentUser, out feetFrom);
				// On a marker error, feetFrom is whatever the out parameter holds, and a message
				// is added only when showValidationError is true.
				if (result.Severity == ResultSeverity.Error)
				{
					if (showValidationError)
					{
						var rc = new CmdSetValidationMsg("distStartBox", result.Description);
						Page.AddCommand(rc);
					}
				}
			}
			else
			{
				string msFrom = (string)GetControlValue("ddbMeasFrom");
				bool add = true;
				double roadwayLength = 0;
				double unitsFromFeet = 0;
				switch (msFrom)
				{
					case "RS":
						break;

					case "RE":
						IRoadway rdwy = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						rdwy.AssetKey = (int)GetStateValue("RoadwayKey");
						rdwy.LoadByKey();
						// Roadway end = length plus start distance. With length 5000, start 100
						// and a box value of 2 at multiplier 3, the result is 5100 - 6 = 5094.
						roadwayLength = rdwy.RoadwayLengthInFeet + rdwy.StartDistanceFeet;
						add = false;
						break;

					case "RPTS":
						// Needs ReferencePt in state, which only the reference point InitView
						// overloads save.
						roadwayLength = (double)GetStateValue("ReferencePt");
						add = false;
						break;

					case "RPTE":
						roadwayLength = (double)GetStateValue("ReferencePt");
						break;
				}

				// Unit values parse as the FootMultiplier. With RPTE, reference point 200 and 2
				// units at multiplier 3, the result is 200 + 6 = 206.
				double multiplier = (double)Converter.StringToObject(fromUnit, "System.Double");
				unitsFromFeet = amt * multiplier;
				if (add)
				{
					feetFrom = roadwayLength + unitsFromFeet;
				}
				else
				{
					feetFrom = roadwayLength - unitsFromFeet;
				}
			}

			return feetFrom;
		}

		/// <summary>
		/// Overload used on save and conversion paths, where validation messages should appear.
		/// </summary>
		private double GetFromFeet()
		{
			return this.GetFromFeet(true);
		}


		/// <summary>
		/// Same as GetFromFeet for the end box, using CurrentToUnitOfMeasure, and it always reports
		/// marker errors. The base comes from the same ddbMeasFrom dropdown, so both ends are
		/// measured from one reference.
		/// </summary>
		private double GetToFeet()
		{
			string toUnit = (string)this.GetStateValue("CurrentToUnitOfMeasure");
			double amt = (double)GetControlValue("distEndBox");

			double feetTo = 0;

			if (toUnit.StartsWith("DM:"))
			{
				IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
				Result result = LinearAssetUtils.GetFeetFromDistanceMarker(roadAssetBO.Roadway.AssetKey, distMarkKey, amt, this.CurrentUser, out feetTo);
				if (result.Severity == ResultSeverity.Error)
				{
					var ctrl = new CmdSetValidationMsg("distEndBox", result.Description);
					Page.AddCommand(ctrl);
				}
			}
			else
			{
				string msTo = (string)GetControlValue("ddbMeasFrom");
				bool add = true;
				double roadwayLength = 0;
				double unitsFromFeet = 0;
				switch (msTo)
				{
					case "RS":
						break;

					case "RE":
						IRoadway rdwy = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						rdwy.AssetKey = (int)GetStateValue("RoadwayKey");
						rdwy.LoadByKey();
						roadwayLength = rdwy.RoadwayLengthInFeet + rdwy.StartDistanceFeet;
						add = false;
						break;

					case "RPTS":
						roadwayLength = (double)GetStateValue("ReferencePt");
						add = false;
						break;

					case "RPTE":
						roadwayLength = (double)GetStateValue("ReferencePt");
						break;
				}

				double multiplier = (double)Converter.StringToObject(toUnit, "System.Double");
				unitsFromFeet = amt * multiplier;
				if (add)
				{
					feetTo = roadwayLength + unitsFromFeet;
				}
				else
				{
					feetTo = roadwayLength - unitsFromFeet;
				}
			}
			return feetTo;
		}

		/// <summary>
		/// Cross-roadway values have no measure-from base. The result is value times multiplier, so
		/// 4 at multiplier 3 gives 12 feet, or a marker conversion keyed by the associated asset.
		/// </summary>
		private double GetCrossFromFeet()
		{
			string fromUnit = (string)this.GetStateValue("CurrentCrossFromUnitOfMeasure");
			double amt = (double)GetControlValue("ebCrossFrom");
			double result = 0;

			if (fromUnit.StartsWith("DM:"))
			{
				IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				int distMarkKey = (int)Converter.StringToObject(fromUnit.Substring(3), "System.Int32");
				Result r = LinearAssetUtils.GetFeetFromDistanceMarker(roadAssetBO.AssociatedAsset.AssetKey, distMarkKey, amt, this.CurrentUser, out result);
				if (r.Severity == ResultSeverity.Error)
				{
					var ctrl = new CmdSetValidationMsg("ebCrossFrom", r.Description);
					Page.AddCommand(ctrl);
				}
			}
			else
			{
				double multiplier = (double)Converter.StringToObject(fromUnit, "System.Double");
				result = amt * multiplier;
			}

			return result;
		}

		/// <summary>
		/// Same as GetCrossFromFeet for the cross-roadway to box, using
		/// CurrentCrossToUnitOfMeasure.
		/// </summary>
		private double GetCrossToFeet()
		{
			string toUnit = (string)this.GetStateValue("CurrentCrossToUnitOfMeasure");
			double amt = (double)GetControlValue("ebCrossTo");
			double result = 0;

			if (toUnit.StartsWith("DM:"))
			{
				IRoadwayAsset roadAssetBO = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
				Result r = LinearAssetUtils.GetFeetFromDistanceMarker(roadAssetBO.AssociatedAsset.AssetKey, distMarkKey, amt, this.CurrentUser, out result);
				if (r.Severity == ResultSeverity.Error)
				{
					var ctrl = new CmdSetValidationMsg("ebCrossTo", r.Description);
					Page.AddCommand(ctrl);
				}
			}
			else
			{

				double multiplier = (double)Converter.StringToObject(toUnit, "System.Double");
				result = amt * multiplier;
			}

			return result;
		}

		/// <summary>
		/// Callback from the right-of-way picker opened by PopupROWPSelector. The first argument is
		/// the chosen key, which is loaded and set as the asset's position. With no arguments
		/// nothing changes.
		/// </summary>
		public Result ROWPPopupClosed (params object [] retROWPkey)
		{
			Result result = Result.Success;
			if (retROWPkey.Length > 0)
			{
				IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				IRoadwayROWP rowp = (IRoadwayROWP)NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				// The cast needs the first argument to be a boxed int.
				rowp.ROWPKey = (int)retROWPkey[0];
				result += rowp.LoadByKey();

				ast.RightOfWayPosition = rowp;
			}

			return result;
		}


		/// <summary>
		/// Callback from the distance calculator opened by DistCalcStartBox; the first argument is
		/// a distance in feet, written to the start box in the dropdown's unit. For a marker unit
		/// the marker is loaded and the utility chooses marker and distance, updating the dropdown
		/// and CurrentFromUnitOfMeasure. For a multiplier unit the feet are divided, so 90 feet
		/// with "3" gives 30. OriginalFrom is not updated, so the next unit change turns
		/// auto-conversion off.
		/// </summary>
		public Result DistCalcStartClosed (params object [] feetFrom)
		{
			Result result = Result.Success;
			if (feetFrom.Length > 0)
			{
				double feet = (double)feetFrom[0];
				double converted = 0.0;
				string toUnit = (string)this.GetControlValue("ddbFromUOM");
				if (toUnit.StartsWith("DM:"))
				{
					int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
					IDistanceMarker dm = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					dm.DistanceMarkerKey = distMarkKey;
					result += dm.Load();
					if (result.IsSuccess)
					{
						int dmKey = 0;
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, feet, this.CurrentUser, out dmKey, out converted);
						converted = Math.Round(converted, 4);
						this.SetControlValue("ddbFromUOM", "DM:" + dmKey);
						this.SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + dmKey);
					}
				}
				else
				{
					double conversion = (double)Converter.StringToObject(toUnit, "System.Double");
					converted = Math.Round(feet / conversion, 4);
				}

				// The box is written only if every step above succeeded.
				if (result.IsSuccess)
				{
					this.SetControlValue("distStartBox", converted);
				}
			}
			return result;
		}


		/// <summary>
		/// Same as DistCalcStartClosed for the end box, ddbToUOM and CurrentToUnitOfMeasure.
		/// </summary>
		public Result DistCalcEndClosed (params object [] feetTo)
		{
			Result result = Result.Success;
			if (feetTo.Length > 0)
			{
				double feet = (double)feetTo[0];
				double converted = 0.0;
				string toUnit = (string)this.GetControlValue("ddbToUOM");
				if (toUnit.StartsWith("DM:"))
				{
					int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
					IDistanceMarker dm = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					dm.DistanceMarkerKey = distMarkKey;
					result += dm.Load();
					if (result.IsSuccess)
					{
						int dmKey = 0;
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, feet, this.CurrentUser, out dmKey, out converted);
						converted = Math.Round(converted, 4);
						this.SetControlValue("ddbToUOM", "DM:" + dmKey);
						this.SaveStateValue("CurrentToUnitOfMeasure", "DM:" + dmKey);
					}
				}
				else
				{
					double conversion = (double)Converter.StringToObject(toUnit, "System.Double");
					converted = Math.Round(feet / conversion, 4);
				}

				if (result.IsSuccess)
				{
					this.SetControlValue("distEndBox", converted);
				}
			}
			return result;
		}


		/// <summary>
		/// Same as DistCalcStartClosed for the cross-roadway from box and its unit dropdown.
		/// </summary>
		public Result DistCalcCrossStartClosed (params object [] feetFrom)
		{
			Result result = Result.Success;
			if (feetFrom.Length > 0)
			{
				double feet = (double)feetFrom[0];
				double converted = 0.0;
				string toUnit = (string)this.GetControlValue("ddbUOMcrossFrom");
				if (toUnit.StartsWith("DM:"))
				{
					int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
					IDistanceMarker dm = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					dm.DistanceMarkerKey = distMarkKey;
					result += dm.Load();
					if (result.IsSuccess)
					{
						int dmKey = 0;
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, feet, this.CurrentUser, out dmKey, out converted);
						converted = Math.Round(converted, 4);
						this.SetControlValue("ddbUOMcrossFrom", "DM:" + dmKey);
						this.SaveStateValue("CurrentCrossFromUnitOfMeasure", "DM:" + dmKey);
					}
				}
				else
				{
					double conversion = (double)Converter.StringToObject(toUnit, "System.Double");
					converted = Math.Round(feet / conversion, 4);
				}

				if (result.IsSuccess)
				{
					this.SetControlValue("ebCrossFrom", converted);
				}
			}
			return result;
		}


		/// <summary>
		/// Same as DistCalcStartClosed for the cross-roadway to box and its unit dropdown.
		/// </summary>
		public Result DistCalcCrossEndClosed (params object [] feetTo)
		{
			Result result = Result.Success;
			if (feetTo.Length > 0)
			{
				double feet = (double)feetTo[0];
				double converted = 0.0;
				string toUnit = (string)this.GetControlValue("ddbUOMcrossTo");
				if (toUnit.StartsWith("DM:"))
				{
					int distMarkKey = (int)Converter.StringToObject(toUnit.Substring(3), "System.Int32");
					IDistanceMarker dm = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					dm.DistanceMarkerKey = distMarkKey;
					result += dm.Load();
					if (result.IsSuccess)
					{
						int dmKey = 0;
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet((this.CompList.GetByID(bo_Asset) as IRoadwayAsset).Roadway.AssetKey, dm.DistanceMarkerKey, feet, this.CurrentUser, out dmKey, out converted);
						converted = Math.Round(converted, 4);
						this.SetControlValue("ddbUOMcrossTo", "DM:" + dmKey);
						this.SaveStateValue("CurrentCrossToUnitOfMeasure", "DM:" + dmKey);
					}
				}
				else
				{
					double conversion = (double)Converter.StringToObject(toUnit, "System.Double");
					converted = Math.Round(feet / conversion, 4);
				}

				if (result.IsSuccess)
				{
					this.SetControlValue("ebCrossTo", converted);
				}
			}
			return result;
		}


		/// <summary>
		/// When a reference point is in state, writes text of the form distance, unit abbreviation,
		/// direction code, "of", reference ID into ebRefPoint. The distance is reference feet minus
		/// itemFeet, shown in the user's preferred unit or, for a marker preference, in
		/// BottomRulerUOM. A positive difference uses the roadway's FromDirection and zero or
		/// negative its ToDirection; reference 500 and item 450 at multiplier 1 give 50 with
		/// FromDirection.
		/// </summary>
		private void UpdateReferencePointBox(double itemFeet)
		{
			object refPointValue = GetStateValue("ReferencePt");
			if (refPointValue != null)
			{
				string rwUOM;
				string refPointID = (string)GetStateValue("ReferencePtID");
				double refPointFeet = (double)refPointValue;
				double feetDifference = refPointFeet - itemFeet;
				UserPreferences userPrefs = this.CurrentUser.Preferences;
				object pref = userPrefs.Get("Welririx8", "Roadway", "UnitOfMeasure");
				IRoadwayAsset roadAssetBO = (IRoadwayAsset)this.CompList.GetByID(bo_Asset);
				IRoadway rdwy = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				rdwy.AssetKey = (roadAssetBO.Roadway).AssetKey;
				Result result = rdwy.LoadByKey();

				if (pref == null)
				{
					rwUOM = "Feet";
				}
				else
				{
					rwUOM = (string)pref;
					if (rwUOM.StartsWith("DM:"))
					{
						userPrefs = this.CurrentUser.Preferences;
						rwUOM = (string)userPrefs.Get("Welririx8", "Roadway", "BottomRulerUOM");
					}
				}

				LinearUnit linearUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(rwUOM);
				// The absolute value is shown, so the sign only selects the direction code.
				string refPoint = Math.Abs(Math.Round(feetDifference / linearUnit.FootMultiplier, 4)).ToString() + ' ' + linearUnit.Abbreviation + ' ';
				if (feetDifference > 0)
				{
					refPoint += rdwy.FromDirection.Code + " of " + refPointID;
				}
				else
				{
					refPoint += rdwy.ToDirection.Code + " of " + refPointID;
				}

				CmdSetControlValue cRefPoint = new CmdSetControlValue("ebRefPoint", refPoint);
				result += Page.AddCommand(cRefPoint);
			}
		}

		/// <summary>
		/// Clears each state key this class saves, then runs the base cleanup.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue("AssetKey");
			ClearStateValue("RoadwayKey");
			ClearStateValue("PageExtensions");
			ClearStateValue("ReferencePt");
			ClearStateValue("ReferencePtID");
			ClearStateValue("AssetTypeKey");
			ClearStateValue("OriginalFrom");
			ClearStateValue("OriginalTo");
			ClearStateValue("OriginalCrossFrom");
			ClearStateValue("OriginalCrossTo");
			ClearStateValue("ConvertFromOnUnitChange");
			ClearStateValue("ConvertToOnUnitChange");
			ClearStateValue("ConvertCrossFromOnUnitChange");
			ClearStateValue("ConvertCrossToOnUnitChange");
			ClearStateValue("CurrentFromUnitOfMeasure");
			ClearStateValue("CurrentToUnitOfMeasure");
			ClearStateValue("CurrentCrossFromUnitOfMeasure");
			ClearStateValue("CurrentCrossToUnitOfMeasure");
			base.CleanUpStateSettings();
		}


		/// <summary>
		/// Save handler, which acts only when child applet validation leaves a successful,
		/// informational result. It fills the asset's cross and along-road positions in feet and
		/// meters, checks them against the roadway, resolves a typed right-of-way position, and
		/// then adds or updates the asset in the UpdateAssetDefn transaction. The window closes
		/// only after a commit.
		/// </summary>
		public Result CreateAssetSaveRule ()
		{
			Result result = Result.Success;
			result += this.ValidateChildApplets();
			if (result.IsSuccess && result.Severity == ResultSeverity.Informational)
			{
				IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
				// A default effective date is replaced with the current server date.
				if (ast.EffectiveDate == NullDefault.DateTimeDefault)
				{
					ast.EffectiveDate = ServerApplication.GetDateNow();
				}
				IAssetType assetType = (IAssetType)NewComponent("Welririx.AssetManagement.Roadway.AssetType");
				assetType.AssetTypeKey = (int)GetStateValue("AssetTypeKey");

				IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				roadway.AssetKey = (int)GetStateValue("RoadwayKey");
				result = roadway.LoadByKey();

				assetType.RoadwayType = roadway.RoadwayDefinition.RoadwayTypeKey;
				assetType.LoadByKey();
				ast.RWFromFeet = GetCrossFromFeet();
				// Meters are derived from feet by multiplying by 0.3048, so 100 feet gives 30.48.
				ast.RWFromMeters = ast.RWFromFeet * 0.3048;
				ast.RWToFeet = GetCrossToFeet();
				ast.RWToMeters = ast.RWToFeet * 0.3048;

				string measureFrom = (string)GetControlValue("ddbMeasFrom");
				// When measuring from the roadway end, the start box describes the far end. The
				// roles swap: the start box fills FeetToEntity and the end box fills
				// FeetFromEntity.
				if (measureFrom == "RE")
				{
					ast.FeetToEntity = GetFromFeet();
					ast.MetersToEntity = ast.FeetToEntity * 0.3048;
				}
				else
				{
					ast.FeetFromEntity = GetFromFeet();
					ast.MetersFromEntity = ast.FeetFromEntity * 0.3048;
				}

				// An empty to-unit selection, a zero end or point attachment ("P", which zeroes
				// the end) each collapse the asset to a single point by copying the other end.
				string toSelection = (string)GetControlValueContaining("ddbToUOM");
				if (measureFrom == "RE")
				{
					if (assetType.AttachmentMethod == "P")
					{
						ast.FeetFromEntity = 0;
					}
					else
					{
						ast.FeetFromEntity = GetToFeet();
					}
					if (toSelection != null && toSelection.Length > 0 && ast.FeetFromEntity != 0)
					{
						ast.MetersFromEntity = ast.FeetFromEntity * 0.3048;
					}
					else
					{
						ast.FeetFromEntity = ast.FeetToEntity;
						ast.MetersFromEntity = ast.MetersToEntity;
					}
				}
				else
				{
					if (assetType.AttachmentMethod == "P")
					{
						ast.FeetToEntity = 0;
					}
					else
					{
						ast.FeetToEntity = GetToFeet();
					}
					if (toSelection != null && toSelection.Length > 0 && ast.FeetToEntity != 0)
					{
						ast.MetersToEntity = ast.FeetToEntity * 0.3048;
					}
					else
					{
						ast.FeetToEntity = ast.FeetFromEntity;
						ast.MetersToEntity = ast.MetersFromEntity;
					}
				}

				bool valid = true;
				// The end may not come before the start; from 500 and to 400 flags distEndBox.
				if (ast.FeetToEntity.CompareAbsTolerance(ast.FeetFromEntity) < 0)
				{
					valid = false;
					var validationCmd = new CmdSetValidationMsg("distEndBox", ServerApplication.Strings.LoadLocalString("CreateAssetApplet_CheckRangeValue", roadway));
					Page.AddCommand(validationCmd);
				}

				if (valid)
				{
					// Both ends must lie between the start distance and length plus start. With
					// start 100 and length 5000, positions 100 through 5100 pass.
					if (ast.FeetToEntity.CompareAbsTolerance(roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet) > 0)
					{
						valid = false;
						SetValidationMessage("distEndBox", LoadLocalString("NotOnRoadway"));
					}
					if (ast.FeetFromEntity.CompareAbsTolerance(roadway.StartDistanceFeet) < 0)
					{
						valid = false;
						SetValidationMessage("distStartBox", LoadLocalString("NotOnRoadway"));
					}
					else
						if (ast.FeetToEntity.CompareAbsTolerance(roadway.StartDistanceFeet) < 0)
					{
						valid = false;
						SetValidationMessage("distEndBox", LoadLocalString("NotOnRoadway"));
					}
				}

				// A typed position is looked up by its text within the roadway's definition. A
				// failed or empty lookup blocks the save with a message on ebROWP.
				string rowp = (string)GetControlValue("ebROWP");
				if (rowp.Length > 0)
				{
					Result rowpResult = Result.Success;
					IRoadwayROWP roadwayROWP = (IRoadwayROWP)NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
					roadwayROWP.ROWP = rowp;
					IRoadway rdwy = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					rdwy.AssetKey = (int)GetStateValue("RoadwayKey");
					rdwy.LoadByKey();
					roadwayROWP.RoadwayType = rdwy.RoadwayDefinition;
					rowpResult += roadwayROWP.LoadByID();
					ast.RightOfWayPosition = roadwayROWP;

					if (!rowpResult.IsSuccess || rowpResult.IsNoDataFound)
					{
						valid = false;
						string message = ServerApplication.Strings.LoadLocalString("CreateAssetApplet_CheckPosition", roadway);
						CmdSetValidationMsg validationCmd = new CmdSetValidationMsg("ebROWP", message);
						Page.AddCommand(validationCmd);
					}
				}

				if (valid)
				{
					bool alreadyExists = false;
					// An AttachedAssetKey above 1 marks an existing asset to update. A new asset
					// proceeds only when Inquire finds no data.
					if (ast.AttachedAssetKey > 1)
					{
						alreadyExists = true;
					}

					// if this is a new asset, make sure it doesn't exist already
					result = ast.Inquire();
					if (!alreadyExists && !result.IsNoDataFound)
					{
						// Message - already exists
						IRoadway rdwy = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						string msg = ServerApplication.Strings.LoadLocalString("CreateAssetApplet_AssetCodeTaken", roadway);
						result = Page.AddCommand(new CmdSetValidationMsg("AssetControl1", msg));
					}
					else
					{
						ast.AddedBy = this.CurrentUser.UserName;
						ast.AddedDateTime = ServerApplication.GetDateNow();

						// add the roadway asset
						result += ast.BeginTransaction("UpdateAssetDefn");
						if (result.IsSuccess)
						{
							if (alreadyExists)
							{
								result += ast.Update();
							}
							else
							{
								result += ast.Add();
							}
						}
						if (result.IsSuccess)
						{
							result = ast.CommitTransaction("UpdateAssetDefn");
							CloseModalView(true);
						}
						else
						{
							// After the rollback, a message box is shown and the result is thrown
							// as a ResultException instead of returned.
							ast.RollBackTransaction("UpdateAssetDefn");

							string msg = ServerApplication.Strings.LoadLocalString("CreateAssetApplet_AssetCreationFailed", roadway);
							OpenMessageBox(msg);
							throw new ResultException(result);
						}
					}
				}
			}

			return result;
		}


		/// <summary>
		/// Closes without validating or writing the asset, passing true for both CloseModalView
		/// arguments.
		/// </summary>
		public Result CreateAssetCloseRule ()
		{
			return this.CloseModalView(true, /* AssetSaved */true);
		}


		/// <summary>
		/// Opens the right-of-way picker filtered by this roadway's type. ROWPPopupClosed receives
		/// the choice.
		/// </summary>
		public Result PopupROWPSelector ()
		{
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			IRoadway rdwy = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			rdwy.AssetKey = ast.Roadway.AssetKey;
			rdwy.LoadByKey();

			return CallChildApplet("Welririx.AssetManagement.Roadway.ROWPPopupApplet",
							new EventDelegate(ROWPPopupClosed),
							/* withCode */ false,
							rdwy.RoadwayDefinition.RoadwayTypeKey);
		}


		/// <summary>
		/// Opens the distance calculator for the asset's roadway, and DistCalcStartClosed receives
		/// its feet result. The three openers below differ only in their callback.
		/// </summary>
		public Result DistCalcStartBox()
		{
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet",
				new EventDelegate(DistCalcStartClosed),
				ast.Roadway.AssetKey);
		}


		public Result DistCalcEndBox()
		{
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet",
				new EventDelegate(DistCalcEndClosed),
				ast.Roadway.AssetKey);
		}


		public Result DistCalcCrossStartBox()
		{
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet",
				new EventDelegate(DistCalcCrossStartClosed),
				ast.Roadway.AssetKey);
		}


		public Result DistCalcCrossEndBox()
		{
			IRoadwayAsset ast = (IRoadwayAsset)CompList.GetByID(bo_Asset);
			return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet",
				new EventDelegate(DistCalcCrossEndClosed),
				ast.Roadway.AssetKey);
		}


		/// <summary>
		/// Refreshes the reference point text as the start value changes, without validation
		/// messages. It always returns success.
		/// </summary>
		public Result OnStartBoxChange()
		{
			Result result = Result.Success;

			double feetFrom = GetFromFeet(false);

			this.UpdateReferencePointBox(feetFrom);

			return result;
		}
	}
}
