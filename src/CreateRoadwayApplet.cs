using System;
using System.Collections;
using System.Data;
using System.Xml;
using Welririx.Core;
using Welririx.Core.Prefs;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.ServerApplication;
using Welririx.AssetManagement;
using Welririx.UI.Web.Controls;
using Welririx.Core.ServerApplication.WSResult;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Creates or edits a roadway. Length and start distance are shown in a chosen unit whose
	/// dropdown value is its feet multiplier, and they are stored in feet.
	/// </summary>
	public class CreateRoadwayApplet : AssetManagementApplet
	{
		#region Components
		protected const string bo_Roadway = "Roadway";
		protected const string bo_RoadwayCol = "RoadwayCol";
		protected const string bo_RWTypeColl = "RoadwayTypes";
		protected const string bo_DirectionColl = "Directions";
		protected const string CONFIGFILENAME = "/AssetManagement.config";
		#endregion

		public CreateRoadwayApplet() : base()
		{
		}

		#region Attributes
		protected override string PageUrl {get { return PagePath + m_constDefaultPage; } }
		protected const string m_constDefaultPage = "/CreateRoadway.aspx";
		#endregion

		#region Public Methods
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			try
			{
				result = base.InitialLoad();
				IRoadwayTypeCollection rws = (IRoadwayTypeCollection) NewComponent("Welririx.AssetManagement.Roadway.RoadwayTypeCollection");
				if (rws != null)
				{
					result += rws.Load();
					if (result.IsSuccess)
						CompList.Add(rws, bo_RWTypeColl);
				}
                IDirectionCollection dirColl = (IDirectionCollection)NewComponent("Welririx.AssetManagement.Roadway.DirectionCollection");
				if (dirColl != null)
				{
					result += dirColl.Load();
					if (result.IsSuccess)
						CompList.Add(dirColl, bo_DirectionColl);
				}

				CreateRoadwayPage currentPage = Page as CreateRoadwayPage;
				DropDownBox ddbPrimaryUOM = currentPage.UOMbox;
				DropDownBox ddbStartDistUOM = ((DropDownBox)FindControl("ddbUOMStart"));

				ddbStartDistUOM.Items.Clear();
				ddbPrimaryUOM.Items.Clear();

				XmlDocument XmlDoc = null;
				// Each configured length unit is added to both dropdowns with its FootMultiplier
				// as the value. For example, a unit with multiplier 5280 has a value of "5280".
				result = result +  XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref XmlDoc);

				//Load Units of Measure
				if (result.IsSuccess)
				{
					XmlNodeList UOMList = XmlDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
					foreach (XmlNode UOMNode in UOMList)
					{
						UnitOfMeasure tempUOM = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", UOMNode.Attributes["name"].Value);
						if (tempUOM != null)
						{
							string footMult = ((LinearUnit)tempUOM).FootMultiplier.ToString();
							ddbPrimaryUOM.Items.Add(new DropDownItem(tempUOM.UnitName, footMult, ""));
							ddbStartDistUOM.Items.Add(new DropDownItem(tempUOM.UnitName, footMult, ""));
						}
					}
				}

				// handle the display formatting requirement for the GIS retrieved feet 
				UserPreferences os = CurrentUser.Preferences;

				// With no stored unit preference, Feet is used. A preference beginning "DM:" falls
				// back to the bottom ruler unit; if that unit is unknown, feet with multiplier 1
				// is used.
				object ruler = ((ObjectPreferences)os).Get("Welririx8",bo_Roadway,"UnitOfMeasure");
				string TopRulerUOM;
				if (ruler == null ) 
				{
					TopRulerUOM = "Feet";
				}
				else
				{
					TopRulerUOM = (string)ruler;
				}

				if (TopRulerUOM.StartsWith("DM:")) 
				{
					TopRulerUOM = (string)((ObjectPreferences)CurrentUser.Preferences).Get("Welririx8",bo_Roadway,"BottomRulerUOM"); 
				}

				LinearUnit PrefLinearUnit = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit( TopRulerUOM );
				double footMultiplier;
				if (PrefLinearUnit != null)
				{
					footMultiplier = PrefLinearUnit.FootMultiplier;
				}
				else 
				{
					TopRulerUOM = "Feet";
					footMultiplier = 1;
				}

				EditBox ebLength = currentPage.RWLenEdBox;
				double length = ((IRoadway)CompList.GetByID(bo_Roadway)).RoadwayLengthInFeet;
				// Stored feet are divided by the multiplier and rounded to 4 places. For example,
				// 10560 ft with multiplier 5280 gives 2.
				double distFromFeet = length / footMultiplier;
				distFromFeet = Math.Round(distFromFeet, 4);
				ebLength.Text = distFromFeet.ToString();
				ddbPrimaryUOM.DefaultValue = footMultiplier.ToString();

				// Set our state variables up: current unit of measure, last converted value
				SaveStateValue("CurrentFromUnitOfMeasure", footMultiplier);
				SaveStateValue( "MostRecentFromValue",distFromFeet );

				//Set the startsign value
				EditBox ebStartSign = (EditBox)FindControl("ebRoadwayStart");;
				double startDist = ((IRoadway)CompList.GetByID(bo_Roadway)).StartDistanceFeet;
				startDist = startDist / footMultiplier;
				startDist = Math.Round(startDist, 4);
				ebStartSign.Text = startDist.ToString();  
				ddbStartDistUOM.DefaultValue = footMultiplier.ToString();

				// Set startapplet's state variables: current unit of measure, last converted value
				SaveStateValue( "CurrentStartDistUnitOfMeasure",footMultiplier );
				SaveStateValue( "MostRecentStartDist",startDist );

				// When editing an existing roadway, length, start distance and their units are
				// read-only.
				bool updExisting = (bool)GetStateValue("updExisting");
				if (updExisting)
				{
					ebStartSign.Enabled = false;
					ddbStartDistUOM.Enabled = false;
					ebLength.Enabled = false;
					ddbPrimaryUOM.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

		public override Result InitView()
		{
			this.IsNewWindow = false;
			return this.SetViewPage(PageUrl);
		}

		/// <summary>
		/// Replaces the default roadway with the one loaded by key and flags the applet as an
		/// update.
		/// </summary>
		public Result InitView(int roadwayKey)
		{
			IRoadway roadway = (IRoadway) CompList.GetByID(bo_Roadway);
			CompList.Remove(roadway, bo_Roadway);
			IRoadway givenRoadway = (IRoadway) NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			givenRoadway.AssetKey = roadwayKey;
			givenRoadway.LoadByKey();
			CompList.Add(givenRoadway, bo_Roadway);
			
			IRoadway rd = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string title = "";
            Strings.LoadLocalString(ref title, rd, "CreateRoadwayApplet_Edit", new string[0]);
            Result result = OpenModalWindow(PageUrl, 680, 320, title);

			//set the updateExisting flag
			SaveStateValue("updExisting", true);
			this.IsNewWindow = true;

			return result;
		}

		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				IRoadway obj = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				obj.AutoLoad = false;
				obj.ProcessCollectionsRecursively = true;
				this.CompList.Add(obj, bo_Roadway);

				//this is an create new asset!  set flag to false
				SaveStateValue("updExisting", false);
			}
			return result;
		}

		/// <summary>
		/// Called on Leave/OnChange on the .ddbUOM DropDownBox.
		/// If the value of the LineageLow while we're still in the same unit of measure, no conversion
		/// just save off current unit of measure and get out.  
		/// Otherwise, convert to feet and back to the new unit of measure.
		/// </summary>
		/// <returns></returns>
		public Result ConvertUnit()
		{
			Result result = Result.Success;

			// Grab the value of the LineageLow edit box, and grab the value of the 
			// state variable containing the last unit of measure we converted to.  
			double currentVal = (double) GetControlValue("LineageLow");			
			double mostRecentUnitVal = (double)GetStateValue("MostRecentFromValue");
			double newUOM = double.Parse((string)GetControlValue("ddbUOM"));
			if ( currentVal == mostRecentUnitVal ) 
			{
				double feetVal = GetFromFeet( "LineageLow", "CurrentFromUnitOfMeasure" );
				// caluclate new unit, round to 4 decimal places
				double calcVal = feetVal / newUOM;
				calcVal = Math.Round(calcVal, 4);
				// Update the edit box, and save off current value
				SetControlValue("LineageLow", calcVal);
				SaveStateValue( "MostRecentFromValue",calcVal );
			}
			else // save off the current value - probably bad input, but we'll worry about that later
				SaveStateValue( "MostRecentFromValue",currentVal );

			// Either way, save off the current unit of measure
			SaveStateValue("CurrentFromUnitOfMeasure", newUOM);

			return result;
		}

		/// <summary>
		/// this function is called on leave and on change from the uom dd.  rules 8 and 11
		/// </summary>
		/// <returns></returns>
		public Result StartDistUnitConverter()
		{
			Result result = Result.Success;

			double curStartDist = (double) GetControlValue("ebRoadwayStart");
            double MostRecStartDist = (double)GetStateValue("MostRecentStartDist");
			double newUOM = double.Parse((string)GetControlValue("ddbUOMStart"));
			if ( curStartDist == MostRecStartDist )
			{
				double feetVal = GetFromFeet( "ebRoadwayStart", "CurrentStartDistUnitOfMeasure" );

				// caluclate new unit, round to 4 decimal places
				double calcVal = feetVal / newUOM;
				calcVal = Math.Round(calcVal, 4);
				// Update the edit box, and save off current value
				SetControlValue("ebRoadwayStart", calcVal);
				SaveStateValue("MostRecentStartDist", calcVal);

			}
			else // save off the current value - probably bad input, but we'll worry about that later
				SaveStateValue( "MostRecentStartDist",curStartDist );

			// Either way, save off the current unit of measure
            SaveStateValue("CurrentStartDistUnitOfMeasure", newUOM);

			return result;
		}
		/// <summary>
		/// converts the control value to feet
		/// </summary>
		/// <param name="sControlVal">the .bo attribute contol</param>
		/// <param name="sUnitOfMeasure">the uom control</param>
		/// <returns></returns>
		private double GetFromFeet(string sControlVal, string sUnitOfMeasure)
		{
			double sFootMultiplier = (double)GetStateValue(sUnitOfMeasure);
			double sTarget = (double) GetControlValue(sControlVal);
			return sTarget * sFootMultiplier;
		}
		
		/// <summary>
		/// Rule 9 to finish creation of the roadway
		/// </summary>
		/// <returns>Result of BO Add function</returns>
		public Result OnFinishCreateRoadway()
		{
			IRoadway rd = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string sMessage = "";
			string[] sMsgParamValArr;
			Result result = Result.Success;

			// Set the roadway length
            IRoadway rwObj = (IRoadway)this.CompList.GetByID(bo_Roadway);
			double currUOM = double.Parse((string)GetControlValueContaining("ddbUOM"));
			double sLength = (double) GetControlValueContaining("LineageLow");
            // Length and start are converted to feet by the selected multiplier, then to meters at
            // 0.3048 m per foot. For example, 2 × 5280 = 10560 ft, which is 3218.688 m.
            rwObj.RoadwayLengthInFeet = sLength * currUOM;
            rwObj.RoadwayLengthInMeters = rwObj.RoadwayLengthInFeet * 0.3048;

            // Set the roadway start distance (roadway mileage marker)
            sLength = (double) GetControlValueContaining("ebRoadwayStart");
			currUOM = Converter.CastToDouble(GetControlValueContaining("ddbUOMStart"));
            rwObj.StartDistanceFeet = sLength * currUOM;
            rwObj.StartDistanceMeters = rwObj.StartDistanceFeet * 0.3048;

			// A negative length only sets a validation message and saves nothing; zero is allowed.
			if (rwObj.RoadwayLengthInFeet < 0)
			{
                sMessage = "RoadwayPositiveLength";
                this.LoadLocalString(ref sMessage, sMessage, new string[] { });
				this.SetValidationMessage("LineageLow", sMessage);
			}
			else
			{
				bool updExisting = (bool)GetStateValue("updExisting");

                // The asset type is always set to 100 before saving.
                rwObj.AssetType.AssetType = 100; 
			
				//non-create new asset
				result += rwObj.BeginTransaction("SaveRoadwayAsset");
				if (result.IsSuccess)
				{
					if (updExisting)
					{
                        result += rwObj.Update();
					}
					else
					{
                        result += rwObj.Add();
					}
				}

				if (result.IsSuccess)
				{
					result += rwObj.CommitTransaction("SaveRoadwayAsset");
					
					sMsgParamValArr = new string[]{rwObj.ID};
					if (updExisting)
					{
						//messsage 13
						Strings.LoadLocalString(ref sMessage, rd, "RoadwayIDUpdated", sMsgParamValArr);
						result += OpenMessageBox(sMessage);

						//on existing asset, finish up the create applet
						result += CloseRule(); //call this if we are updating the RW.  if creating new and using workflow, we need to call CloseRule() immediately after ISaveWFComponent
					}
					else
					{
						//message 12
						Strings.LoadLocalString(ref sMessage, rd, "RoadwayIDCreated", new string[0]);
						// New roadways return to the home page first when not shown in a new
						// window, then open the status applet with the new asset key.
						if (this.IsNewWindow == false)
						{
							this.ReturnToHomePage();
						}
				
						//Show Status Applet
						int roadwayKey = rwObj.AssetKey;
						this.CallChildApplet(
							"Welririx.AssetManagement.AssetManagementStatusApplet",	// Applet To Call
							null,									// Callback Method
							new object[]{ true,				// Show Results
										   roadwayKey,		// ID of the newAsset (required by show info applet to function
										   sMessage,		// message
										   rwObj.ID,			// ID of the Roadway
										   "Welririx.AssetManagement.Roadway.RoadwayInfoViewerApplet", //internal name of the info viewer applet
										   roadwayKey });	// Any other params that the info viewer applet requires (assetkey)
						this.IsClean = true;
					}
				}
				else 
				{
					result += rwObj.RollBackTransaction("SaveRoadwayAsset");
				}
			}

			return result;
		}

		public Result CloseRule()
		{
			return this.DefaultCloseRule();
		}

		protected override void CleanUpStateSettings()
		{
			ClearStateValue("CurrentFromUnitOfMeasure");
			ClearStateValue("MostRecentFromValue");
			ClearStateValue("updExisting");
            ClearStateValue("MostRecentStartDist");
		    ClearStateValue("CurrentStartDistUnitOfMeasure");
			base.CleanUpStateSettings();
		}
        
		/// <summary>
		/// Always returns false, because a NoDataFound result is not a success.
		/// </summary>
		public bool IsRoadwayIDTaken(string roadwayID)
		{
			Result result = Result.NoDataFound;
			
			return result.IsSuccess;

		}

		/// <summary>
		/// HandleSessionExpiration() is the workflow rule callback for handling sessions expiring.
		/// Validation Callback Code:	4600015
		/// </summary>
		/// <returns>Result object with either Result.Success or Result.Failure</returns>
		protected Result HandleSessionExpiration()
		{
			Result result = Result.Success;
			IRoadway obj = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");

			string message = "";
			Strings.LoadLocalString(ref message, obj, "SessionExpiry", new string[0]);
			result = this.OpenMessageBox(message);

			if (result.IsSuccess)
				result = this.CloseView();

			return result;
		}

		/// <summary>
		/// for retrieving control valus in web controls we make articial Ids,
		/// but in this case we need to retrieve them and this will allow us to 
		/// find the control id so we can retrieve its value.
		/// see GetControlValue while you are in here
		/// </summary>
		/// <param name="sName"></param>
		/// <returns></returns>
		private string GetControlName(string sName)
		{
			string sReturn = "";
			// loop thru and get that value 
			System.Collections.IDictionaryEnumerator dicEnumerator = this.VContext.ControlValues.GetEnumerator();
			if (dicEnumerator != null)
			{
				while (dicEnumerator.MoveNext()) 
				{
					if (dicEnumerator.Key.ToString().EndsWith(sName))
					{
						sReturn = dicEnumerator.Key.ToString(); 
						break;
					}
				}
			}
			return sReturn;
		}
		#endregion
	}
}
