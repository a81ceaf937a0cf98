/*
 * Drives a modal page that creates a roadway attribute or edits an existing one. The InitView
 * overloads store the keys, the reference point and the conversion flags in applet state, then
 * open the window. InitialLoad reads that state back to set up the page: which fields show, the
 * value box binding, and the unit and distance-marker lists. It also shows the stored feet in the
 * user's preferred unit. The conversion rules then move the typed distances between the displayed
 * unit and absolute feet. The save rule validates the range and any list code, then trims or
 * expires overlapping attributes of the same type inside one transaction before adding or
 * updating. InitView must run before InitialLoad and the rules, because they unbox state values
 * that only InitView writes.
 */
using System;
using System.Collections;
using System.Xml;

using Welririx.Core;
using Welririx.Core.Prefs;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Utility;
using Welririx.Core.Extensions;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.MetaData;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Holds two components in CompList: the attribute under bo_Attribute, created in
	/// SetDefaultValues and possibly replaced by the edit InitView, and the loaded attribute type
	/// under bo_AttributeType, added by InitialLoad.
	/// </summary>
	public class CreateAttributeApplet : ChildVisualApplet
	{
		/// <summary>
		/// Used both to open the window and as the key that InitialLoad passes when attaching page
		/// extensions.
		/// </summary>
		protected override string PageUrl
		{
			get { return this.PagePath+"/CreateAttribute.aspx"; }
		}

		/// <summary>
		/// CompList identifiers shared by every method that looks up the type or the attribute.
		/// </summary>
		protected const string bo_AttributeType = "AttributeType";
		protected const string bo_Attribute = "RWAttribute";
		/// <summary>
		/// Appended to ServerApplication.Path; InitialLoad reads the ROADWAY/UNITSOFMEASURE/UOM
		/// nodes from it.
		/// </summary>
		protected const string CONFIGFILENAME = "/AssetManagement.config";

		/// <summary>
		/// Constructor
		/// </summary>
		public CreateAttributeApplet()
		{
		}
		/// <summary>
		/// Sets up a new attribute for the roadway. The window is 800 wide and 500 high, or 700
		/// when the type has a detail page. The window opens even if the type load failed, and the
		/// accumulated result is returned to the caller.
		/// </summary>
		public Result InitView(int AttributeTypeKey,int roadwayKey)
		{
			Result result = Result.Success;
			// Read later by GetFromFeet and GetToFeet for road-end measuring, and by the save rule
			// for range checks.
			this.SaveStateValue("RoadwayKey", roadwayKey);

			// Expects the attribute that SetDefaultValues added, or the loaded one the edit
			// overload swapped in.
			IRWAttribute attribute = (IRWAttribute)CompList.GetByID(bo_Attribute);
			attribute.Roadway.AssetKey = roadwayKey;

			int height = 500;

			// This type is loaded only to inspect DetailPage; InitialLoad loads it again from the
			// saved AttributeTypeKey.
			IAttributeType tempType = (IAttributeType)NewComponent("Welririx.AssetManagement.Roadway.AttributeType");

			tempType.AttributeTypeKey = AttributeTypeKey;
			result += tempType.LoadByKey();

			AgencyPageExtensionColl pageExtColl = null;

			// Verify the Attribute Detail Page
			if (result.IsSuccess && tempType.DetailPage.Length > 0)
			{
				height += 200;

				// A one-element list holding the detail page name, because the extension lookup
				// takes a list.
				ArrayList pageExtensions = new ArrayList(0);
				pageExtensions.Add(tempType.DetailPage);
				result += ServerApplication.GetPageExtensionCollection(pageExtensions, ref pageExtColl);
				if (result.IsSuccess)
				{
					// Saved only on success; InitialLoad attaches extensions only when this state
					// value is non-null.
					this.SaveStateValue("PageExtensions", pageExtColl);
				}
			}

			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");

			OpenWindow(this.PageUrl, 800, height);
			this.SaveStateValue("AttributeTypeKey", AttributeTypeKey);
			// With these false, a unit change only records the new unit and does not rescale the
			// number already typed.
			this.SaveStateValue("ConvertFromOnUnitChange", false);
			this.SaveStateValue("ConvertToOnUnitChange", false);

			return result;
		}
		/// <summary>
		/// Edit variant. It loads the stored attribute and swaps it into CompList before calling
		/// the base overload, so the roadway key set there lands on the loaded record. If the load
		/// finds no data, the blank default attribute stays in place.
		/// </summary>
		public Result InitView(int AttributeTypeKey, int roadwayKey, int AttributeKey)
		{
			IRWAttribute attribute = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
			attribute.RoadwayAttributeKey = AttributeKey;

			Result result = attribute.LoadByKey();
			if (!result.IsNoDataFound)
			{
				IRWAttribute attr = (IRWAttribute)CompList.GetByID(bo_Attribute);
				CompList.Remove(attr, bo_Attribute);
				CompList.Add(attribute, bo_Attribute);
			}
			
			// The base overload writes both conversion flags as false, so the true values below
			// must come after this call. They let unit changes rescale the loaded distances.
			result += this.InitView(AttributeTypeKey, roadwayKey);

			this.SaveStateValue("AttributeKey", AttributeKey);
			this.SaveStateValue("ConvertFromOnUnitChange", true);
			this.SaveStateValue("ConvertToOnUnitChange", true);
			return result;
		}

		/// <summary>
		/// Stores the reference point in feet and its label. Their presence makes InitialLoad show
		/// the reference box and add the RPTS and RPTE measure-from choices. ElementTypeKey is
		/// passed on as the attribute type key.
		/// </summary>
		public Result InitView(int ElementTypeKey, int roadwayKey, double refPointFeet, string refPtID)
		{
			this.SaveStateValue("ReferencePt", refPointFeet);
			this.SaveStateValue("ReferencePtID", refPtID);
			return this.InitView(ElementTypeKey, roadwayKey);
		}
		/// <summary>
		/// Edit counterpart of the reference-point overload.
		/// </summary>
		public Result InitView(int ElementTypeKey, int roadwayKey, int ElementKey, double refPointFeet, string refPtID)
		{
			this.SaveStateValue("ReferencePt", refPointFeet);
			this.SaveStateValue("ReferencePtID", refPtID);
			return this.InitView(ElementTypeKey, roadwayKey, ElementKey);
		}

		// rules
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				IRWAttribute item = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
				item.AutoLoad = false;
				item.ProcessCollectionsRecursively = true;

				this.CompList.Add(item, bo_Attribute);
			}
			return result;
		}
		/// <summary>
		/// Builds the page from state. It attaches extensions and loads the type. When the
		/// accumulated result is not NoDataFound, it configures fields and fills the unit lists. It
		/// always ends by converting the attribute's stored feet into the preferred unit. The
		/// displayed values are saved as OriginalFrom and OriginalTo so the conversion rules can
		/// tell later edits apart.
		/// </summary>
		protected override Result InitialLoad()
		{
			CreateAttributePage page = this.Page as CreateAttributePage;

			DropDownBox distFromUOMBox = page.DistFromUOMBox;
			DropDownBox distToEndUOMBox = page.DistToEndUOMBox;

			Result result = Result.Success;

			// Load any page extensions in and add any additional page X
			Object pageExtensionsState = this.GetStateValue("PageExtensions");
			if (pageExtensionsState != null)
			{
				AgencyPageExtensionColl pageExtColl = (AgencyPageExtensionColl)pageExtensionsState;
				result += this.AddPageExtensionCollection(this.PageUrl, pageExtColl);
			}

			IAttributeType type = (IAttributeType)NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
			// Unboxes directly, so it fails if InitView never saved AttributeTypeKey.
			type.AttributeTypeKey = (int)this.GetStateValue("AttributeTypeKey");
			result += type.LoadByKey();

			// The comparison uses the accumulated result, so an earlier extension failure still
			// lets this block run unless the total equals NoDataFound.
			if (result != Result.NoDataFound)
			{
				IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
				attribute.AttributeType = type.AttributeType;

				// Kept so ValidationTablePopup can read ValidationList later.
				this.CompList.Add(type, bo_AttributeType);

				// "P" hides the end distance and relabels the start as "Distance". "R" shows the
				// end and makes it required. Any other code shows the end as optional. For "P" the
				// save rule also sets the end equal to the start.
				switch (type.AttachmentMethod)
				{
					case "P":
						page.DistanceToEndBox.Visible = false;
						page.DistanceToEndBox.Required = false;
						page.DistToEndUOMBox.IsVisible = false;
						page.DistToEndUOMBox.Required = false;

						page.DistanceToStartBox.LabelText = "Distance";

						break;
					case "R":
						page.DistanceToEndBox.Visible = true;
						page.DistanceToEndBox.Required = true;
						page.DistToEndUOMBox.IsVisible = true;
						page.DistToEndUOMBox.Required = true;
						break;
					default:
						page.DistanceToEndBox.Visible = true;
						page.DistanceToEndBox.Required = false;
						page.DistToEndUOMBox.IsVisible = true;
						page.DistToEndUOMBox.Required = false;
						break;
				}

				if (type.IsValueRequired)
				{
					page.ValueBox.Required = true;
				}
				else
				{
					page.ValueBox.Required = false;
				}

				// Binds the value box by data type. DISTMARK and TEXT use the character field with
				// a length limit. NUMBER uses the float field with decimals. DATE uses the date
				// field. LIST uses the character field plus a popup. Any other type leaves the box
				// as the page defined it.
				switch (type.AttributeType)
				{
					case "DISTMARK":
					case "TEXT":
						page.ValueBox.Bind = "RWAttribute.CharacterFieldValue";
						page.ValueBox.FormatType = EditBox.TextFormats.TEXT;
						page.ValueBox.MaxLength = type.AttributeLength;
						break;
					case "NUMBER":
						page.ValueBox.Bind = "RWAttribute.FloatFieldValue";
						page.ValueBox.FormatType = EditBox.TextFormats.NUMBER;
						page.ValueBox.DecimalPlaces = (short)type.Decimals;
						page.ValueBox.MaxLength = type.AttributeLength;
						break;
					case "DATE":
						page.ValueBox.Bind = "RWAttribute.DateFieldValue";
						page.ValueBox.FormatType = EditBox.TextFormats.DATE;
						break;
					case "LIST":
						page.ValueBox.Bind = "RWAttribute.CharacterFieldValue";
						page.ValueBox.FormatType = EditBox.TextFormats.TEXT;
						page.ValueBox.HasPopupButton = true;
						page.ValueBox.OnPopupSelectedRule = "ValidationTablePopup";
						break;
				}

				// handle the reference point
				object refObj = this.GetStateValue("ReferencePt");
				// The reference box shows only when a reference point was passed to InitView.
				page.RefPointBox.Visible = (refObj == null) ? false : true;
				if (refObj != null)
				{
					IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");

					string startText = "";
					string endText = "";
					Welririx.Core.ServerApplication.Strings.LoadLocalString(ref startText, roadway, "CreateAttributeApplet_StartRefPoint");
					Welririx.Core.ServerApplication.Strings.LoadLocalString(ref endText, roadway, "CreateAttributeApplet_EndRefPoint");

					// GetFromFeet and GetToFeet treat RPTS as reference minus the typed distance
					// and RPTE as reference plus it.
					page.MeasureFromBox.Items.Add(new DropDownItem(startText, "RPTS", ""));
					page.MeasureFromBox.Items.Add(new DropDownItem(endText, "RPTE", ""));
				}

				// Cleared first so that reloading does not duplicate entries.
				distFromUOMBox.Items.Clear();
				distToEndUOMBox.Items.Clear();

				XmlDocument configDom = null;
				result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref configDom);
				if (result.IsSuccess)
				{
					// Each configured name is looked up as a LENGTH unit. The item value is its
					// foot multiplier as a string, which the conversion methods parse back as a
					// factor. For example, with multiplier "3" a typed 2 becomes 6 feet.
					XmlNodeList uomNodeList = configDom.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
					foreach (XmlNode uomNode in uomNodeList)
					{
						UnitOfMeasure uom = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", uomNode.Attributes["name"].Value);
						if (uom != null)
						{
							LinearUnit linUom = (LinearUnit)uom;
							string value = linUom.FootMultiplier.ToString();
							distFromUOMBox.Items.Add(new DropDownItem(uom.UnitName, value, ""));
							distToEndUOMBox.Items.Add(new DropDownItem(uom.UnitName, value, ""));
						}
					}
				}

				// Adds one item per marker, shown as "Code(Name)" with value "DM:" plus the marker
				// key. Every conversion method uses the "DM:" prefix to tell markers apart from
				// numeric multipliers.
				IDistanceMarkerTypeCollection typeColl = (IDistanceMarkerTypeCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerTypeCollection");
				result += typeColl.Load();

				if (result.IsSuccess)
				{
					foreach (IDistanceMarkerType markType in typeColl)
					{
						IDistanceMarkerCollection markColl = (IDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
						markColl.DistMarkTypeKey = markType.DistMarkTypeKey;
						// The result accumulates, so once any marker load fails, the markers of
						// that type and of every later type are skipped.
						result += markColl.Load();

						if (result.IsSuccess)
						{
							foreach (IDistanceMarker mark in markColl)
							{
								distFromUOMBox.Items.Add(new DropDownItem(markType.Code + "(" + mark.Name + ")", "DM:" + mark.DistanceMarkerKey, ""));
								distToEndUOMBox.Items.Add(new DropDownItem(markType.Code + "(" + mark.Name + ")", "DM:" + mark.DistanceMarkerKey, ""));
							}
						}
					}
				}
			}

			// An unset preference defaults to "Feet".
			UserPreferences pref = this.CurrentUser.Preferences;
			object preferenceLinearUnitValue = pref.Get("Welririx8", "Roadway", "UnitOfMeasure");

			String linearUnit;
			if (preferenceLinearUnitValue == null)
			{
				linearUnit = "Feet";
			}
			else
			{
				linearUnit = (String)preferenceLinearUnitValue;
			}

			EditBox startBox = page.DistanceToStartBox;
			EditBox endBox = page.DistanceToEndBox;

			// Zero-like defaults for a new attribute; the stored values when editing.
			double startFromFeet = ((IRWAttribute)this.CompList.GetByID(bo_Attribute)).FeetFromEntity;
			double endToFeet = ((IRWAttribute)this.CompList.GetByID(bo_Attribute)).FeetToEntity;
			
			double fromLinearDistance = 0;
			double toLinearDistance = 0;

			// In the preference, the part after "DM:" is a marker type key, not a marker key. The
			// first marker of that type is the base, and the lookup returns the marker actually
			// used (curMarkKey) and the offset from it.
			if (linearUnit.StartsWith("DM:"))
			{
				int distMarkTypeKey = (int)Converter.StringToObject(linearUnit.Substring(3), "System.Int32");

				IDistanceMarkerCollection distanceMarkerColl = (IDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
				distanceMarkerColl.DistMarkTypeKey = distMarkTypeKey;
				result += distanceMarkerColl.Load();

				if (result.IsSuccess && distanceMarkerColl.Count > 0)
				{
					int curMarkKey = 0;
					int curMarkKeyTo = 0;

					IDistanceMarker distanceMarker = distanceMarkerColl[0];
					result += LinearAssetUtils.GetDistanceMarkerPointFromFeet(((IRWAttribute)this.CompList.GetByID(bo_Attribute)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, startFromFeet, this.CurrentUser, out curMarkKey, out fromLinearDistance);
					result += LinearAssetUtils.GetDistanceMarkerPointFromFeet(((IRWAttribute)this.CompList.GetByID(bo_Attribute)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, endToFeet, this.CurrentUser, out curMarkKeyTo, out toLinearDistance);

					fromLinearDistance = Math.Round(fromLinearDistance, 4);
					toLinearDistance = Math.Round(toLinearDistance, 4);
					
					distFromUOMBox.DefaultValue = "DM:" + curMarkKey;
					distToEndUOMBox.DefaultValue = "DM:" + curMarkKeyTo;
					this.SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + curMarkKey);
					this.SaveStateValue("CurrentToUnitOfMeasure", "DM:" + curMarkKeyTo);
				}
				else if (result.IsSuccess)
				{
					// No markers of this type: the distances are shown in feet.
					fromLinearDistance = Math.Round(startFromFeet, 4);
					toLinearDistance = Math.Round(endToFeet, 4);
					// "1" selects whichever configured unit has a foot multiplier that formats as
					// "1".
					distFromUOMBox.DefaultValue = (1.0d).ToString();
					distToEndUOMBox.DefaultValue = (1.0d).ToString();
					this.SaveStateValue("CurrentFromUnitOfMeasure", (1.0d).ToString());
					this.SaveStateValue("CurrentToUnitOfMeasure", (1.0d).ToString());
				}
			}
			else
			{
				// An unknown unit name falls back to feet with divider 1. For example, 30 stored
				// feet with multiplier 3 display as 10, and both dropdowns default to "3".
				LinearUnit linearUOM = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(linearUnit);
				double linearDivider;
				if (linearUOM != null)
				{
					linearDivider = linearUOM.FootMultiplier;
				}
				else
				{
					linearUnit = "Feet";
					linearDivider = 1;
				}
				
				fromLinearDistance = Math.Round(startFromFeet / linearDivider, 4);
				toLinearDistance = Math.Round(endToFeet / linearDivider, 4);

				distFromUOMBox.DefaultValue = linearDivider.ToString();
				distToEndUOMBox.DefaultValue = linearDivider.ToString();
				this.SaveStateValue("CurrentFromUnitOfMeasure", linearDivider.ToString());
				this.SaveStateValue("CurrentToUnitOfMeasure", linearDivider.ToString());
			}

			startBox.Text = fromLinearDistance.ToString();
			endBox.Text = toLinearDistance.ToString();

			// The conversion rules compare the boxes against these exact values to detect whether
			// the user has typed over them.
			this.SaveStateValue("OriginalFrom", fromLinearDistance);
			this.SaveStateValue("OriginalTo", toLinearDistance);

			this.UpdateReferencePointBox(startFromFeet);
			return result;
		}
		/// <summary>
		/// Reconciles values in units
		/// </summary>
		/// <returns>The result</returns>
		public Result ConvertFromUnit()
		{
			Result result = Result.Success;

			string uom = (string)this.GetControlValue("ddbFromUOM");

			bool onChange = (bool)this.GetStateValue("ConvertFromOnUnitChange");
			if (onChange)
			{
				double originalFrom = (double)this.GetStateValue("OriginalFrom");
				double from = (double)this.GetControlValue("distStartBox");

				// Exact equality works because both values come from the same rounding to 4
				// places.
				if (originalFrom == from)
				{
					if (uom.StartsWith("DM:"))
					{
						IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
						double feet = this.GetFromFeet();

						int curKey = 0;

						int distanceMarkKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");
						// The marker returned can differ from the one selected, so the dropdown is
						// moved to that marker.
						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(attribute.Roadway.AssetKey, distanceMarkKey, feet, this.CurrentUser, out curKey, out from);
						if (result.IsSuccess)
						{
							uom = "DM:" + curKey;
							this.SetControlValue("ddbFromUOM", uom);
							from = Math.Round(from, 4);
							this.SetControlValue("distStartBox", from);
							this.SaveStateValue("OriginalFrom", from);
						}
						else
						{
							CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distStartBox", result.Description);
							this.Page.AddCommand(setValidationMsgCmd);

							// After a failed marker lookup, later unit changes keep the typed
							// number as it is.
							this.SaveStateValue("ConvertFromOnUnitChange", false);
						}
					}
					else
					{
						double newConvertFactor = double.Parse(uom);
						double feet = this.GetFromFeet();

						from = feet / newConvertFactor;
						from = Math.Round(from, 4);

						this.SetControlValue("distStartBox", from);
						this.SaveStateValue("OriginalFrom", from);
					}
				}
				else
				{
					this.SaveStateValue("ConvertFromOnUnitChange", false);
				}
			}

			// Saved even when nothing was converted, so GetFromFeet then reads the box in the
			// newly chosen unit.
			this.SaveStateValue("CurrentFromUnitOfMeasure",uom);

			// get the latest feet value so we can update the reference point box
			double feetValue = this.GetFromFeet(false);
			this.UpdateReferencePointBox(feetValue);

			return result;
		}

		/// <summary>
		/// Mirrors ConvertFromUnit for the end box and end unit, but does not refresh the reference
		/// point text.
		/// </summary>
		public Result ConvertToUnit()
		{
			Result result = Result.Success;
			string uom = (string)this.GetControlValue("ddbToUOM");
			bool onChange = (bool)this.GetStateValue("ConvertToOnUnitChange");

			if (onChange)
			{
				double originalTo = (double)this.GetStateValue("OriginalTo");
				double to = (double)this.GetControlValue("distEndBox");

				if (originalTo == to)
				{
					if (uom.StartsWith("DM:"))
					{
						IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
						double feet = this.GetToFeet();

						int toDistanceMarkKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");
						int curKey = 0;

						result = LinearAssetUtils.GetDistanceMarkerPointFromFeet(attribute.Roadway.AssetKey, toDistanceMarkKey, feet, this.CurrentUser, out curKey, out to);
						if (result.IsSuccess)
						{
							uom = "DM:" + curKey;
							this.SetControlValue("ddbToUOM", uom);
							to = Math.Round(to, 4);
							this.SetControlValue("distEndBox", to);
							this.SaveStateValue("OriginalTo", to);
						}
						else
						{
							CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distEndBox", result.Description);
							this.Page.AddCommand(setValidationMsgCmd);

							this.SaveStateValue("ConvertToOnUnitChange", false);
						}
					}
					else
					{
						double newConvertFactor = double.Parse(uom);
						double feet = this.GetToFeet();

						to = feet / newConvertFactor;
						to = Math.Round(to, 4);

						this.SetControlValue("distEndBox", to);
						this.SaveStateValue("OriginalTo", to);
					}
				}
				else
				{
					this.SaveStateValue("ConvertToOnUnitChange", false);
				}
			}

			this.SaveStateValue("CurrentToUnitOfMeasure", uom);

			return result;
		}
		/// <summary>
		/// Converts the start box to absolute feet using the unit held in state, not the dropdown.
		/// Markers go through the library, and on an Error result feet stays 0. Otherwise the
		/// measure-from choice sets the origin and direction, and unknown values act like "RS".
		/// Example: "RE" on a roadway of length 1000 starting at 200, unit "3", box 10 gives 1200 -
		/// 30 = 1170.
		/// </summary>
		private double GetFromFeet(bool showValidationError)
		{
			string uom = (string)this.GetStateValue("CurrentFromUnitOfMeasure");
			double from = (double)this.GetControlValue("distStartBox");
			double feet = 0;

			if (uom.StartsWith("DM:"))
			{
				IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);

				int distanceMarkKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");

				Result result = LinearAssetUtils.GetFeetFromDistanceMarker(attribute.Roadway.AssetKey, distanceMarkKey, from, this.CurrentUser, out feet);
				if (result.Severity == ResultSeverity.Error)
				{
					if (showValidationError)
					{
						CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distStartBox", result.Description);
						this.Page.AddCommand(setValidationMsgCmd);
					}
				}
			}
			else
			{
				string measFrom = (string)this.GetControlValue("ddbMeasFrom");
				bool addForward = true;
				double origin = 0;
				double distance = 0;
				switch (measFrom)
				{	
					case "RS":
						break;

					case "RE":
						{
							IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
							roadway.AssetKey = (int)this.GetStateValue("RoadwayKey");
							roadway.LoadByKey();
							origin = roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet;
							addForward = false;
						}
						break;

					case "RPTS":
						origin = (double)this.GetStateValue("ReferencePt");
						addForward = false;
						break;

					case "RPTE":
						origin = (double)this.GetStateValue("ReferencePt");
						break;
				}

				// The unit string is a foot multiplier here, as written by InitialLoad and the
				// conversion rules.
				double convertFactor = (double)Converter.StringToObject(uom, "System.Double");

				distance = from * convertFactor;

				if (addForward)
				{
					feet = origin + distance;
				}
				else
				{
					feet = origin - distance;
				}
			}

			return feet;
		}
		/// <summary>
		/// Default form that reports marker errors on the start box.
		/// </summary>
		private double GetFromFeet()
		{
			return this.GetFromFeet(true);
		}

		/// <summary>
		/// Same arithmetic as GetFromFeet, but it uses the end box and CurrentToUnitOfMeasure and
		/// always reports marker errors. The measure-from choice is shared with the start box.
		/// </summary>
		private double GetToFeet()
		{
			string uom = (string)this.GetStateValue("CurrentToUnitOfMeasure");
			double to = (double)this.GetControlValue("distEndBox");
			double feet = 0;

			if (uom.StartsWith("DM:"))
			{
				IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);

				int distanceMarkKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");

				Result result = LinearAssetUtils.GetFeetFromDistanceMarker(attribute.Roadway.AssetKey, distanceMarkKey, to, this.CurrentUser, out feet);
				if (result.Severity == ResultSeverity.Error)
				{
					CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distEndBox", result.Description);
					this.Page.AddCommand(setValidationMsgCmd);
				}
			}
			else
			{
				string measFrom = (string)this.GetControlValue("ddbMeasFrom");
				bool addForward = true;
				double origin = 0;
				double distance = 0;
				switch (measFrom)
				{
					case "RS":
						break;

					case "RE":
						{
							IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
							roadway.AssetKey = (int)this.GetStateValue("RoadwayKey");
							roadway.LoadByKey();
							origin = roadway.RoadwayLengthInFeet + roadway.StartDistanceFeet;
							addForward = false;
						}
						break;

					case "RPTS":
						origin = (double)this.GetStateValue("ReferencePt");
						addForward = false;
						break;

					case "RPTE":
						origin = (double)this.GetStateValue("ReferencePt");
						break;
				}

				double convertFactor = (double)Converter.StringToObject(uom, "System.Double");

				distance = to * convertFactor;

				if (addForward)
				{
					feet = origin + distance;
				}
				else
				{
					feet = origin - distance;
				}
			}

			return feet;
		}

		/// <summary>
		/// Callback from the distance calculator opened by DistCalcStartBox; the first argument is
		/// absolute feet. A marker unit is reloaded and re-resolved to the nearest marker and
		/// offset. A numeric unit is divided directly, so 45 feet with "3" shows 15. With no
		/// arguments nothing changes.
		/// </summary>
		public Result DistCalcStartClosed(params object[] feetFrom)
		{
			Result result = Result.Success;

			if (feetFrom.Length > 0)
			{
				double feet = (double)feetFrom[0];
				double from = 0;

				string uom = (string)this.GetControlValue("ddbFromUOM");
				if (uom.StartsWith("DM:"))
				{
					int distanceMarkKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");

					IDistanceMarker distanceMarker = (IDistanceMarker)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					distanceMarker.DistanceMarkerKey = distanceMarkKey;
					result += distanceMarker.Load();

					if (result.IsSuccess)
					{
						int curMarkKey = 0;
						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet(((IRWAttribute)this.CompList.GetByID(bo_Attribute)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, feet, this.CurrentUser, out curMarkKey, out from);
						from = Math.Round(from, 4);
						this.SetControlValue("ddbFromUOM", "DM:" + curMarkKey);
						this.SaveStateValue("CurrentFromUnitOfMeasure", "DM:" + curMarkKey);
					}
				}
				else
				{
					double convertFactor = (double)Converter.StringToObject(uom, "System.Double");

					from = Math.Round(feet / convertFactor, 4);
				}

				// The box is written only if the marker load and lookup succeeded.
				if (result.IsSuccess)
				{
					this.SetControlValue("distStartBox", from);
				}
			}

			return result;
		}
		/// <summary>
		/// End-box counterpart of DistCalcStartClosed, fed by DistCalcEndBox.
		/// </summary>
		public Result DistCalcEndClosed(params object[] feetTo)
		{
			Result result = Result.Success;

			if (feetTo.Length > 0)
			{
				double feet = (double)feetTo[0];
				double to = 0;

				string uom = (string)this.GetControlValue("ddbToUOM");
				if (uom.StartsWith("DM:"))
				{
					int distanceMarkKey = (int)Converter.StringToObject(uom.Substring(3), "System.Int32");

					IDistanceMarker distanceMarker = (IDistanceMarker)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					distanceMarker.DistanceMarkerKey = distanceMarkKey;
					result += distanceMarker.Load();

					if (result.IsSuccess)
					{
						int curMarkKey = 0;

						result += LinearAssetUtils.GetDistanceMarkerPointFromFeet(((IRWAttribute)this.CompList.GetByID(bo_Attribute)).Roadway.AssetKey, distanceMarker.DistanceMarkerKey, feet, this.CurrentUser, out curMarkKey, out to);
						to = Math.Round(to, 4);
						this.SetControlValue("ddbToUOM", "DM:" + curMarkKey);
						this.SaveStateValue("CurrentToUnitOfMeasure", "DM:" + curMarkKey);
					}
				}
				else
				{
					double convertFactor = (double)Converter.StringToObject(uom, "System.Double");

					to = Math.Round(feet / convertFactor, 4);
				}

				if (result.IsSuccess)
				{
					this.SetControlValue("distEndBox", to);
				}
			}

			return result;
		}

		/// <summary>
		/// Does nothing without a reference point. Otherwise it shows the absolute gap in the
		/// preferred unit, or in the BottomRulerUOM preference when that unit is a marker type. A
		/// positive reference-minus-item gap uses the roadway's FromDirection code, and zero or
		/// negative uses ToDirection. Example: reference 500, item 200, multiplier 3 shows "100",
		/// the unit abbreviation, then the FromDirection code and "of" the label.
		/// </summary>
		private void UpdateReferencePointBox(double itemFeet)
		{
			object referenceVal = this.GetStateValue("ReferencePt");
			if (referenceVal != null)
			{
				string referenceDesc = (string)this.GetStateValue("ReferencePtID");
				double referencePtFeet = (double)referenceVal;

				double difference = (referencePtFeet - itemFeet);

				UserPreferences pref = this.CurrentUser.Preferences;
				object preferenceLinearUnitValue = pref.Get("Welririx8", "Roadway", "UnitOfMeasure");

				IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
				IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				roadway.AssetKey = attribute.Roadway.AssetKey;

				Result result = roadway.LoadByKey();

				String linearUnit;
				if (preferenceLinearUnitValue == null)
				{
					linearUnit = "Feet";
				}
				else
				{
					linearUnit = (String)preferenceLinearUnitValue;
				}

				if (linearUnit.StartsWith("DM:"))
				{
					linearUnit = (String)pref.Get("Welririx8", "Roadway", "BottomRulerUOM");
				}

				LinearUnit linearUOM = Welririx.Core.ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(linearUnit);


				string measureString = Math.Abs(Math.Round(difference / linearUOM.FootMultiplier, 4)).ToString() + " " + linearUOM.Abbreviation + " ";

				if (difference > 0)
				{
					measureString += roadway.FromDirection.Code + " of " + referenceDesc;
				}
				else
				{
					measureString += roadway.ToDirection.Code + " of " + referenceDesc;
				}

				CmdSetControlValue updateCmd = new CmdSetControlValue("ebRefPoint", measureString);
				result += this.Page.AddCommand(updateCmd);
			}
		}

		/// <summary>
		/// Clears every state key this applet writes before handing off to the base cleanup.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			this.ClearStateValue("RoadwayKey");
			this.ClearStateValue("AttributeKey");
			this.ClearStateValue("PageExtensions");
			this.ClearStateValue("AttributeTypeKey");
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

		/// <summary>
		/// Converts the boxes to feet and applies the attachment rules, then checks order, roadway
		/// bounds and list codes. Only then, inside one transaction, it trims or expires each
		/// overlapping live attribute of the same type and adds or updates this one. Failures after
		/// the transaction starts roll back, show a message and throw a ResultException.
		/// </summary>
		public Result CreateAttributeSaveRule()
		{
			Result result = Result.Success;
			IRoadway item = this.NewComponent<IRoadway>();

			IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
			if (attribute.EffectiveDate == NullDefault.DateTimeDefault)
			{
				attribute.EffectiveDate = ServerApplication.GetDateNow();
			}

			IAttributeType type = (IAttributeType)NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
			type.AttributeTypeKey = (int)this.GetStateValue("AttributeTypeKey");
			type.LoadByKey();
			attribute.AttributeDefinition = type;

			string measFrom = (string)this.GetControlValue("ddbMeasFrom");
			// When measuring from the road end, the start box fills the To side and the end box
			// fills the From side. Meters are feet times 0.3048.
			if (measFrom == "RE")
			{
				attribute.FeetToEntity = this.GetFromFeet();
				attribute.MetersToEntity = attribute.FeetToEntity * 0.3048;
			}
			else
			{
				attribute.FeetFromEntity = this.GetFromFeet();
				attribute.MetersFromEntity = attribute.FeetFromEntity * 0.3048;
			}

			string uom = (string)this.GetControlValueContaining("ddbToUOM");
			// For "P" the second side is set to 0, so the copy branch below makes it equal the
			// first side. For example, measuring from "RS" with a start of 120 feet gives From 120
			// and To 120.
			if (measFrom == "RE")
			{
				if (type.AttachmentMethod == "P")
				{
					attribute.FeetFromEntity = 0;
				}
				else
				{
					attribute.FeetFromEntity = this.GetToFeet();
				}

				// An empty end unit or a zero value also collapses the attribute to a single
				// point.
				if ((uom != null) && uom.Length > 0 && attribute.FeetFromEntity != 0)
				{
					attribute.MetersFromEntity = attribute.FeetFromEntity * 0.3048;
				}
				else
				{
					attribute.FeetFromEntity = attribute.FeetToEntity;
					attribute.MetersFromEntity = attribute.MetersToEntity;
				}
			}
			else
			{
				if (type.AttachmentMethod == "P")
				{
					attribute.FeetToEntity = 0;
				}
				else
				{
					attribute.FeetToEntity = this.GetToFeet();
				}

				if ((uom != null) && uom.Length > 0 && attribute.FeetToEntity != 0)
				{
					attribute.MetersToEntity = attribute.FeetToEntity * 0.3048;
				}
				else
				{
					attribute.FeetToEntity = attribute.FeetFromEntity;
					attribute.MetersToEntity = attribute.MetersFromEntity;
				}
			}

			// Check Ranges
			bool validate = true;
			// A negative comparison here means To lies before From, which is rejected with a
			// message on the end box.
			if (attribute.FeetToEntity.CompareAbsTolerance(attribute.FeetFromEntity) < 0)
			{
				validate = false;
				string metaMsg = Welririx.Core.ServerApplication.Strings.LoadLocalString("CreateAttributeApplet_RangeValue", item);
				CmdSetValidationMsg setValidationMsgCmd = new CmdSetValidationMsg("distEndBox", metaMsg);
				this.Page.AddCommand(setValidationMsgCmd);
			}

			if (validate)
			{
				item = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				item.AssetKey = (int)this.GetStateValue("RoadwayKey");
				// This overwrites the result built so far. The bounds run from StartDistanceFeet
				// to StartDistanceFeet plus RoadwayLengthInFeet. For example, start 200 and length
				// 1000 reject a To of 1250 or a From of 150.
				result = item.LoadByKey();

				if (attribute.FeetToEntity.CompareAbsTolerance(item.RoadwayLengthInFeet + item.StartDistanceFeet) > 0)
				{
					validate = false;
					this.SetValidationMessage("distEndBox", this.LoadLocalString("NotOnRoadway"));
				}

				if (attribute.FeetFromEntity.CompareAbsTolerance(item.StartDistanceFeet) < 0)
				{
					validate = false;
					this.SetValidationMessage("distStartBox", this.LoadLocalString("NotOnRoadway"));
				}
				else if (attribute.FeetToEntity.CompareAbsTolerance(item.StartDistanceFeet) < 0)
				{
					validate = false;
					this.SetValidationMessage("distEndBox", this.LoadLocalString("NotOnRoadway"));
				}
			}

			// Checks a LIST value only when a validation table key above 1 and a non-blank value
			// exist. The code is loaded from the component named by the table's product family
			// owner, name and CommonID. No match, or a table that fails to load, blocks the save.
			if ((type.AttributeType == "LIST") && (type.ValidationList > 1) && result.IsSuccess && !string.IsNullOrWhiteSpace(attribute.CharacterFieldValue))
			{
				ITable validTable = (ITable)NewComponent("Welririx.MetaData.Table");
				validTable.Key = type.ValidationList;
				result += validTable.Load();
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					IComponent valValue = base.NewComponent(validTable.ProductFamily.Owner+"."+validTable.ProductFamily.Name+"."+validTable.CommonID);
					result += valValue.SetDataValue("Code", attribute.CharacterFieldValue);
					result += valValue.Load();

					if (result.IsSuccess && result.IsNoDataFound)
					{
						result += this.SetValidationMessage("ebValue", this.LoadLocalString("InvalidCode", validTable.CommonID));
						validate = false;
					}
				}
				else
				{
					validate = false;
				}
			}

			if (validate)
			{
				bool isUpdate = false;
				// Keys above 1 are sent to Update, and any other key to Add.
				if (attribute.RoadwayAttributeKey > 1)
				{
					isUpdate = true;
				}

				// The transaction covers the neighbour adjustments and this attribute's save, so a
				// rollback undoes them together.
				result += attribute.BeginTransaction("SaveAttributes");

				if (result.IsSuccess)
				{
					IRWAttributeCollection attributes = (IRWAttributeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttributeCollection");
					attributes.AttributeDefinition = type.AttributeTypeKey;
					attributes.Roadway = attribute.Roadway.AssetKey;
					attributes.Load();

					// Each unexpired attribute of the same type on this roadway, other than this
					// record, is adjusted before this record is saved.
					foreach (IRWAttribute eaAttr in attributes)
					{
						if (!eaAttr.IsExpired && eaAttr.RoadwayAttributeKey != attribute.RoadwayAttributeKey)
						{
							result += AdjustAndExpireAsNeeded(eaAttr, attribute);
						}
					}
					if (isUpdate)
					{
						result += attribute.Update();
					}
					else
					{
						result += attribute.Add();
					}
				}

				if (result.IsSuccess)
				{
					result = attribute.CommitTransaction("SaveAttributes");
					CloseView();
				}
				else
				{
					attribute.RollBackTransaction("SaveAttributes");
					string message = Welririx.Core.ServerApplication.Strings.LoadLocalString("AttributeCreationFailed", item);
					OpenMessageBox(message);
					throw new ResultException(result);
				}
			}
			return result;
		}

		/// <summary>
		/// Compares the new range with an existing one using tolerance-aware comparisons and
		/// reshapes the existing one. Each reshaping case expires the original, stamped with the
		/// new effective date. Copies get key 0 so that Add creates new rows. Ranges that only
		/// touch do not overlap: new 0–100 against existing 100–200 sets no flag, so nothing
		/// changes.
		/// </summary>
		public Result AdjustAndExpireAsNeeded(IRWAttribute adjustee, IRWAttribute newItem)
		{
			Result result = Result.Success;

			bool before = false;
			bool after = false;
			bool totallyContained = false;
			bool totallyCovered = false;

			if (newItem.FeetFromEntity.CompareAbsTolerance(adjustee.FeetFromEntity) > 0 && newItem.FeetToEntity.CompareAbsTolerance(adjustee.FeetToEntity) < 0)
			{
				// case 1: 
				//      ___New___
				//  ______adjustee______
				totallyContained = true;
			}
			if (newItem.FeetFromEntity.CompareAbsTolerance(adjustee.FeetFromEntity) <= 0 && newItem.FeetToEntity.CompareAbsTolerance(adjustee.FeetFromEntity) > 0)
			{
				// case 2:
				//  _New_
				//  ___adjustee___
				before = true;
			}
			if (newItem.FeetFromEntity.CompareAbsTolerance(adjustee.FeetToEntity) < 0 && newItem.FeetToEntity.CompareAbsTolerance(adjustee.FeetToEntity) >= 0)
			{
				// case 3:
				//      _________New______
				//  ___adjustee___
				after = true;
			}
			if (newItem.FeetFromEntity.CompareAbsTolerance(adjustee.FeetFromEntity) <= 0 && newItem.FeetToEntity.CompareAbsTolerance(adjustee.FeetToEntity) >= 0)
			{
				// case 4:
				//  __________New_____
				//      _adjustee___
				totallyCovered = true;
			}

			// A covering range can also set before and after, so the else-if order makes contained
			// win, then covered. Example: existing 100–500 with new 200–300 keeps 100–200 and
			// 300–500.
			if (totallyContained)
			{
				IRWAttribute adjustee1 = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
				adjustee1.CopyFrom(adjustee);
				IRWAttribute adjustee2 = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
				adjustee2.CopyFrom(adjustee);

				adjustee.IsExpired = true;
				adjustee.ExpireDateTime = newItem.EffectiveDate;

				result += adjustee.Update();

				adjustee1.RoadwayAttributeKey = 0;
				adjustee1.FeetToEntity = newItem.FeetFromEntity;
				adjustee1.MetersToEntity = newItem.MetersFromEntity;
				result += adjustee1.Add();

				adjustee2.RoadwayAttributeKey = 0;
				adjustee2.FeetFromEntity = newItem.FeetToEntity;
				adjustee2.MetersFromEntity = newItem.MetersToEntity;
				result += adjustee2.Add();
			}
			else if (totallyCovered)
			{
				adjustee.ExpireDateTime = newItem.EffectiveDate;
				adjustee.IsExpired = true;
				result += adjustee.Update();
			}
			else if (before)
			{
				IRWAttribute adjustee1 = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
				adjustee1.CopyFrom(adjustee);
				adjustee.IsExpired = true;
				adjustee.ExpireDateTime = newItem.EffectiveDate;
				result += adjustee.Update();

				adjustee1.RoadwayAttributeKey = 0;
				adjustee1.FeetFromEntity = newItem.FeetToEntity;
				adjustee1.MetersFromEntity = newItem.MetersToEntity;
				result += adjustee1.Add();
			}
			else if (after)
			{
				IRWAttribute adjustee1 = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
				adjustee1.CopyFrom(adjustee);
				adjustee.IsExpired = true;
				adjustee.ExpireDateTime = newItem.EffectiveDate;
				result += adjustee.Update();
				adjustee1.RoadwayAttributeKey = 0;
				adjustee1.FeetToEntity = newItem.FeetFromEntity;
				adjustee1.MetersToEntity = newItem.MetersFromEntity;
				result += adjustee1.Add();
			}

			return result;
		}

		/// <summary>
		/// Closes the modal view, returning true to the caller.
		/// </summary>
		public Result CreateAttributeCloseRule()
		{
			return CloseModalView(true,new object[]{ true});
		}

		/// <summary>
		/// Opens the distance calculator for this roadway; its result comes back through
		/// DistCalcStartClosed.
		/// </summary>
		public Result DistCalcStartBox()
		{
			IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
			return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet", new EventDelegate(this.DistCalcStartClosed), new object[] { attribute.Roadway.AssetKey });
		}

		public Result DistCalcEndBox()
		{
			IRWAttribute attribute = (IRWAttribute)this.CompList.GetByID(bo_Attribute);
			return CallChildApplet("Welririx.AssetManagement.Roadway.DistanceCalculatorApplet", new EventDelegate(this.DistCalcEndClosed), new object[] { attribute.Roadway.AssetKey });
		}

		/// <summary>
		/// Refreshes the reference text as the start value changes, without showing marker errors.
		/// </summary>
		public Result OnStartBoxChange()
		{
			Result result = Result.Success;

			double feetValue = this.GetFromFeet(false);
			this.UpdateReferencePointBox(feetValue);

			return result;
		}

		/// <summary>
		/// Relies on the type that InitialLoad stored in CompList. It searches the same component
		/// name the save rule validates against and returns its Code field into the value box.
		/// </summary>
		public Result ValidationTablePopup()
		{
			Result result = Result.Success;

			IAttributeType attrType = (IAttributeType)this.CompList.GetByID(bo_AttributeType);
			
			ITable tempTable = (ITable)this.NewComponent("Welririx.MetaData.Table");
			tempTable.Key = attrType.ValidationList;
			result += tempTable.Load();

			if (result.IsSuccess && !result.IsNoDataFound)
			{
				result += this.SystemPopupSearch(tempTable.ProductFamily.Owner + "." + tempTable.ProductFamily.Name + "." + tempTable.CommonID, tempTable.CommonID + ".Code");
			}

			return result;
		}

	}
}
