using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Configuration;
using Welririx.Core.Extensions;
using Welririx.Core.Internationalization;
using Welririx.Core.AccessControl;
using Welririx.Core.Prefs;
using Welririx.Core.Search;
using Welririx.Core.Search.SQLBuilder;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Applet for creating a Attached Distance Marker.
	/// </summary>
	public class CreateAttachedDistMarkerApplet : ChildVisualApplet
	{
		protected const string bo_DMType = "DMType";
		protected const string bo_attDM = "AttDistMarker";
		protected const string CONFIGFILENAME = "/AssetManagement.config";
		
		protected override string PageUrl
		{
			get { return PagePath + "/CreateAttachedDistMarker.aspx"; }
		}

		
		/// <summary>
		/// Initializes a new instance of the <see cref="CreateAttachedDistMarkerApplet"/> class.
		/// </summary>
		public CreateAttachedDistMarkerApplet()
		{
			
		}

		#region InitView() variations

        ///	<summary>
        /// Initializes the create view.
        ///	</summary>
		///	<param name="attDMTypeKey">the Attached Distance Marker Type in need of creation.</param>
		///	<param name="roadwayKey">the roadway the marker is attached to.</param>
        ///	<returns>Welririx.Core.Result</returns>
		public Result InitView(int attDMTypeKey, int roadwayKey)
		{
			Result result = Result.Success;

			//Create BO's
			
			IAttachedDistanceMarker attDM = (IAttachedDistanceMarker)CompList.GetByID(bo_attDM);
			attDM.Roadway.AssetKey = roadwayKey;
			attDM.DistanceMarkerType.DistMarkTypeKey = attDMTypeKey;

			IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string newDMLabel = "";

			ServerApplication.Strings.LoadLocalString(ref newDMLabel, roadway, "CreateAttachedDistMarkerApplet_DistMarkDef");
			OpenModalWindow(PageUrl, 695, 326, newDMLabel);

			this.SaveStateValue("dmTypeKey", attDMTypeKey);

			return result;
		}


        ///	<summary>
        /// Initializes the edit  view.
        ///	</summary>
		///	<param name="attDmTypeKey">the Attached Distance Marker Type.</param>
		///	<param name="roadwayKey">the roadway the marker is attached to.</param>
		///	<param name="attDMKey">the attached distance marker to edit.</param>
        ///	<returns>Welririx.Core.Result</returns>
		public Result InitView(int attDmTypeKey, int roadwayKey, int attDMKey)
		{
			IAttachedDistanceMarker myAttDistMark = (IAttachedDistanceMarker)NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarker");
			myAttDistMark.AttachedDistMarkKey = attDMKey;
			//this is not a collection, only one marker
			Result result = myAttDistMark.LoadByKey();

			// If no marker is found the new blank marker stays, and the screen opens as a create
			// view.
			if (!result.IsNoDataFound)
			{
				IAttachedDistanceMarker attDistMark = (IAttachedDistanceMarker)CompList.GetByID(bo_attDM);
				//Now, remove the NEW marker and add in the LOADED marker
				CompList.Remove(attDistMark, bo_attDM);
				CompList.Add(myAttDistMark, bo_attDM);
			}
			
			// Runs after the loaded marker replaces the new one, so the shared set-up and window
			// work on the edited marker.
			result += InitView(attDmTypeKey, roadwayKey);

			this.SaveStateValue("attDMKey", attDMKey);

			return result;
		}
		#endregion

		/// <summary>
		/// Creates the BO's needed by this applet
		/// </summary>
		/// <returns>Welririx.Core.Result</returns>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				//Create BO's
				IAttachedDistanceMarker attachedDMBO = (IAttachedDistanceMarker)NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarker");
				// Child collections are processed with the marker on save.
				attachedDMBO.ProcessCollectionsRecursively = true;

				CompList.Add(attachedDMBO, bo_attDM);
			}

			return result;
		}

		#region InitialLoad
		/// <summary>
		/// Initializes the DropDownBoxes and TextBox on the UI
		/// </summary>
		/// <returns></returns>
		protected override Result InitialLoad()
		{
			CreateAttDistMarkPage page = this.Page as CreateAttDistMarkPage;
			DropDownBox fromUOMBox = page.DistFromUOMBox;
			DropDownBox toUOMBox = page.DistToEndUOMBox;

			IDistanceMarkerType markerType = (IDistanceMarkerType)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
			// Set in InitView; this cast fails if InitView did not run first.
			markerType.DistMarkTypeKey = (int)GetStateValue("dmTypeKey");
			Result result = markerType.LoadByKey();
			// Without a loaded type, no units are listed and no values or state are set.
			if (result != Result.NoDataFound)
			{
				CompList.Add(markerType, bo_DMType);

				IDistanceMarkerCollection dmCollection = (IDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerCollection");
				dmCollection.DistMarkTypeKey = (int)GetStateValue("dmTypeKey");
				dmCollection.Load();

				CompList.Add(dmCollection, "DistMarkerCollection");
				
				//clear out the boxes
				fromUOMBox.Items.Clear();
				toUOMBox.Items.Clear();
				

				XmlDocument configDoc = null;
				//Load up the unitsOfMeasures in both boxes
				result += XmlUtils.LoadXMLDomFromFile(ServerApplication.Path + CONFIGFILENAME, ref configDoc);
				if (result.IsSuccess)
				{
					//Load up the unitsOfMeasures in both boxes
					XmlNodeList uomNodes = configDoc.SelectNodes("//ROADWAY/UNITSOFMEASURE/UOM");
					foreach (XmlNode uomNode in uomNodes)
					{
						// Only configured names that resolve to a length unit are listed, with the
						// same items in both boxes.
						UnitOfMeasure uom = AssetUnitsOfMeasure.GetConfigUOM("LENGTH", uomNode.Attributes["name"].Value);
						if (uom != null)
						{
							double multiplier = ((LinearUnit)uom).FootMultiplier;
							string stringMultiplier = multiplier.ToString();
							fromUOMBox.Items.Add(new DropDownItem(uom.UnitName, stringMultiplier));
							toUOMBox.Items.Add(new DropDownItem(uom.UnitName, stringMultiplier));
						}
					}
				}

				//Set up defaults
				object myUOMObj = CurrentUser.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure");

				string myUOM;

				if (myUOMObj == null)
				{
					myUOM = "Feet";
				}
				else
				{
					myUOM = (string)myUOMObj;
				}

				//hmmmm, this never would have been quite right, but specifically doing this for DistMarkers now.
				if (myUOM.StartsWith("DM:"))
				{
					myUOM = (string)CurrentUser.Preferences.Get("Welririx8", "Roadway", "BottomRulerUOM");
				}

				LinearUnit myLinearUOM = ServerApplication.UnitsOfMeasureConfig.GetLinearUnit(myUOM);

				double multiplierToFeet;

				if (myLinearUOM != null)
				{
					multiplierToFeet = myLinearUOM.FootMultiplier;
				}
				else
				{
					// An unknown or missing unit falls back to feet, multiplier 1.0.
					myUOM = "Feet";
					multiplierToFeet = 1.0;
				}

                EditBox distFromBox = page.DistanceToStartBox;
                EditBox distToBox = page.DistanceToEndBox;

				double startFoot = ((IAttachedDistanceMarker)CompList.GetByID(bo_attDM)).FeetFromEntity;
				double endFoot = ((IAttachedDistanceMarker)CompList.GetByID(bo_attDM)).FeetToEntity;

				//Show distance marker in UOM specified by the user
				double uomFromDist = Math.Round(startFoot / multiplierToFeet, 4);


				distFromBox.Text = uomFromDist.ToString();

				fromUOMBox.DefaultValue = multiplierToFeet.ToString();
				toUOMBox.DefaultValue = multiplierToFeet.ToString();

				double uomToDist = 0;

				uomToDist = Math.Round(endFoot / multiplierToFeet, 4);

				distToBox.Text = uomToDist.ToString();

				// Both units and both last values are stored here so the first Convert call can
				// tell a unit change from a typed edit.
				SaveStateValue("CurrentFromUnitOfMeasure", multiplierToFeet);
				SaveStateValue("CurrentToUnitOfMeasure", multiplierToFeet);
				SaveStateValue("MostRecentFromValue", uomFromDist);
				SaveStateValue("MostRecentToValue", uomToDist);
			}

			return result;
		}
		
		/// <summary>
		/// Convert the measureFrom text into the proper new unit of measure
		/// </summary>
		/// <returns></returns>
		public Result ConvertFromUnit()
		{
			Result result = Result.Success;

			double inputNumber = (double)GetControlValue("distStartBox");
			double mostRecentNumber = (double)GetStateValue("MostRecentFromValue");

			// The drop-down value is the unit's FootMultiplier as text, so it parses back to feet
			// per unit.
			double newMultiplier = double.Parse((string)GetControlValue("ddbFromUOM"));

			//If the user changed the distMarkerNumber, simply save it and don't convert
			//otherwise, convert to some new UOM
			if (inputNumber == mostRecentNumber)
			{
				// Typed value still equals the last value shown, so it is read as a unit change:
				// convert through feet. E.g. 100 in a 1.0 multiplier unit is 100 feet; a new
				// multiplier of 3.0 shows 33.3333.
				double resultInFeet = GetFromFeet();

				double resultInNewUOM = resultInFeet / newMultiplier;


                resultInNewUOM = Math.Round(resultInNewUOM, 4);


				SetControlValue("distStartBox", resultInNewUOM);
				SaveStateValue("MostRecentFromValue", resultInNewUOM);

			}
			else
			{
				// A different typed value is kept as entered and is not converted; only the
				// current unit is updated below.
				SaveStateValue("MostRecentFromValue", inputNumber);
			}

			SaveStateValue("CurrentFromUnitOfMeasure", newMultiplier);

			return result;
		}

		/// <summary>
		/// Convert the measureTo text into the proper new unit of measure
		/// </summary>
		/// <returns></returns>
		public Result ConvertToUnit()
		{
			Result result = Result.Success;

			double inputNumber = (double)GetControlValue("distEndBox");
			double mostRecentNumber = (double)GetStateValue("MostRecentToValue");

			string newMultiplierString = (string)GetControlValue("ddbToUOM");
			double newMultiplier = 0;


			//For the TO work, we have to account for the user deleting the measure TO
			//allow default behavior
			if (newMultiplierString.Length > 0)
			{
				newMultiplier = double.Parse(newMultiplierString);

				//If the user changed the distMarkerNumber, simply save it and don't convert
				//otherwise, convert to some new UOM
				if (inputNumber == mostRecentNumber)
				{

					double resultInFeet = GetToFeet();

					if (newMultiplierString.Length > 0)
					{
						double resultInNewUOM = resultInFeet / newMultiplier;


                        resultInNewUOM = Math.Round(resultInNewUOM, 4);

						SetControlValue("distEndBox", resultInNewUOM);
						SaveStateValue("MostRecentToValue", resultInNewUOM);
					}
				}
				else
				{
					SaveStateValue("MostRecentToValue", inputNumber);
				}

				SaveStateValue("CurrentToUnitOfMeasure", newMultiplier);
			}

			return result;
		}

		/// <summary>
		/// gets the "from" feet value
		/// </summary>
		/// <returns>the start distance in feet</returns>
		private double GetFromFeet()
		{
			// Uses the unit stored in state, not the drop-down, so it must be the unit the box
			// value was entered in; ConvertFromUnit updates it after converting.
			double multiplierToFeetFrom = (double)GetStateValue("CurrentFromUnitOfMeasure");
			double uomFromDist = (double)GetControlValue("distStartBox");

			return uomFromDist * multiplierToFeetFrom;
		}

		/// <summary>
		/// gets the "to" feet value
		/// </summary>
		/// <returns>the end distance in feet</returns>
		private double GetToFeet()
		{
			// Same rule as GetFromFeet, using the "to" unit state kept by ConvertToUnit.
			double multiplierToFeetTo = (double)GetStateValue("CurrentToUnitOfMeasure");
			double uomToDist = (double)GetControlValue("distEndBox");

			return uomToDist * multiplierToFeetTo;
		}

		/// <summary>
		/// Tells you if there is a physical location overlap
		/// </summary>
		/// <returns>Bool</returns>
		private bool PhysicalLocationOverlapExists(IAttachedDistanceMarker dmFirst, IAttachedDistanceMarker dmSecond)
		{
			//set bool
			bool returnBool = false;

			// Test the pattern
			//  ---f----------t---
			//	    ---f---
			if (dmFirst.FeetFromEntity.CompareAbsTolerance(dmSecond.FeetFromEntity) < 0
				&& dmFirst.FeetToEntity.CompareAbsTolerance(dmSecond.FeetFromEntity) > 0)
			{
				returnBool = true;
			}

			// Test the pattern
			//  ---f----------t---
			//	    ---t---
			if (dmFirst.FeetFromEntity.CompareAbsTolerance(dmSecond.FeetToEntity) < 0
				&& dmFirst.FeetToEntity.CompareAbsTolerance(dmSecond.FeetToEntity) > 0)
			{
				returnBool = true;
			}

			return returnBool;
		}
		#endregion
		/// <summary>
		/// Tells you if there is a marking/numbering overlap
		/// </summary>
		/// <returns>Bool</returns>
		private bool MarkingNumberingOverlapExists(IAttachedDistanceMarker dmFirst, IAttachedDistanceMarker dmSecond)
		{
			//set bool
			bool returnBool = false;

			// Test the pattern
			//  ---f----------t---
			//	    ---f---
			if (dmFirst.DistanceMarkerFrom.CompareAbsTolerance(dmSecond.DistanceMarkerFrom) < 0
				&& dmFirst.DistanceMarkerTo.CompareAbsTolerance(dmSecond.DistanceMarkerFrom) > 0)
			{
				returnBool = true;
			}

			// Test the pattern
			//  ---f----------t---
			//	    ---t---
			if (dmFirst.DistanceMarkerFrom.CompareAbsTolerance(dmSecond.DistanceMarkerTo) < 0
				&& dmFirst.DistanceMarkerTo.CompareAbsTolerance(dmSecond.DistanceMarkerTo) > 0)
			{
				returnBool = true;
			}

			return returnBool;
		}

		/// <summary>
		/// Overriden to clean up the state values.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears every value this applet stores, so a later open does not see old keys or
			// units.
			this.ClearStateValue("dmTypeKey");
			this.ClearStateValue("attDMKey");
			this.ClearStateValue("CurrentFromUnitOfMeasure");
			this.ClearStateValue("CurrentToUnitOfMeasure");
			this.ClearStateValue("MostRecentFromValue");
			this.ClearStateValue("MostRecentToValue");

			base.CleanUpStateSettings();
		}

		#region CreateADM Rules

		/// <summary>
		/// Rule for saving the user's inputted values of create ADM or modify ADM
		/// </summary>
		public Welririx.Core.Result CreateADMSaveRule()
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			//save to BO

			IRoadway roadway = NewComponent<IRoadway>();

			IAttachedDistanceMarker attDM = (IAttachedDistanceMarker)CompList.GetByID(bo_attDM);

            // A default effective date is replaced with today's date; any set date is kept.
            if (attDM.EffectiveDate == NullDefault.DateTimeDefault)
            {
                attDM.EffectiveDate = ServerApplication.GetDateNow();
            }

			IDistanceMarkerType attDMType = (IDistanceMarkerType)NewComponent("Welririx.AssetManagement.Roadway.DistanceMarkerType");
			attDMType.DistMarkTypeKey = (int)GetStateValue("dmTypeKey");
			attDMType.LoadByKey();

			attDM.FeetFromEntity = GetFromFeet();
			// 0.3048 meters per foot, so 100 feet stores 30.48 meters.
			attDM.MetersFromEntity = attDM.FeetFromEntity * .3048;

			string distEndUOM = (string)GetControlValueContaining("ddbToUOM");
			
			attDM.FeetToEntity = GetToFeet();

			// With no end unit, or an end of exactly zero, the marker becomes a point: the end
			// takes the start's feet and meters.
			if (distEndUOM != null && distEndUOM.Length > 0 && attDM.FeetToEntity != 0)
			{
				attDM.MetersToEntity = attDM.FeetToEntity * .3048;
			}
			else //otherwise, set the TO to the value of the FROM
			{
				attDM.FeetToEntity = attDM.FeetFromEntity;
				attDM.MetersToEntity = attDM.MetersFromEntity;
			}

			bool validated = true;

			//check if the start value is greater than the end value
			if (attDM.FeetToEntity < attDM.FeetFromEntity)
			{
				validated = false;
				var err = ServerApplication.Strings.LoadLocalString("CreateAttachedDistMarkerApplet_CheckRangeValue", roadway);
				var setError = new CmdSetValidationMsg("distEndBox", err);
				this.Page.AddCommand(setError);
			}

			//check if the start of the dm is less than the start of the roadway
			if (attDM.FeetFromEntity.CompareAbsTolerance(attDM.Roadway.StartDistanceFeet) < 0)
			{
				validated = false;
				result += SetValidationMessage("distStartBox", this.LoadLocalString("NotOnRoadway", new string[] {}));
			}

			//check if the end of the dm is greater than the end of the roadway
			if (attDM.FeetToEntity.CompareAbsTolerance(attDM.Roadway.RoadwayLengthInFeet + attDM.Roadway.StartDistanceFeet) > 0)
			{
				validated = false;
				// The end check also reports on the start box.
				result += SetValidationMessage("distStartBox", this.LoadLocalString("NotOnRoadway", new string[] {}));
			}

			IAttachedDistanceMarkerCollection myADMCollection = (IAttachedDistanceMarkerCollection)NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarkerCollection");

			myADMCollection.DistanceMarkerType = attDM.DistanceMarkerType.DistMarkTypeKey;
			myADMCollection.Roadway = attDM.Roadway.AssetKey;
			result += myADMCollection.Load();

			//Because we allow multiple ADMs to exist with the same dist marker type, we can 
			//flip start/end but not allow them to share locations or overlap locations
			bool locOverlapExists = false;
			if (result.IsSuccess)
			{
				foreach (IAttachedDistanceMarker existingADM in myADMCollection)
				{
					//If the attdistmarkkey is the same, then it's an update to the same ADM
					//saving it's own location..
					if (existingADM.AttachedDistMarkKey != attDM.AttachedDistMarkKey)
					{
						//check for overlap, existing method is a bit mislabeled
						//since it should test for overlaps between 2 OR more distance markers
						//meaning, that ideally, you would test once for all of them, not 
						//repetitively call this method.  So, we'll work with it and simply
						//call again.  Unfortunate, because the logic should be pushed into the BO
						//and then 1 yes or no from the BO.. and we still likely wouldn't want to
						//save anything to the database at that point for constraints.  
						//Session-based save would be more ideal, but this works in terms of testing
						//but just not a good practice

						if (PhysicalLocationOverlapExists(existingADM, attDM))
						{
							locOverlapExists = true;
							//Dont break, if no error msg and you move to 1st tab, you'll get a major error
						}
					}
				}
			}

			if (locOverlapExists)
			{
				validated = false;

				//these softer, lighterweight validations are the updated way to work with validations, so that
				//on the first page you don't get an error.
				var err = ServerApplication.Strings.LoadLocalString("CreateAttachedDistMarkerApplet_LocationOverlap", roadway);
				var setError = new CmdSetValidationMsg("distStartBox", err);
				this.Page.AddCommand(setError);
			}

			//Now test for overlaps on created marking values as its possible that a new dist mark and end values
			//might not cause a physical overlap but might have overlapping marking and numbering..
			//Currently, we don't enforce marking/numbering being valid against the state/dir/routenum prefixes
			//thus, they could be on different roads or have different sort keys, etc.
			//We simply test against all ADM's that share the same rdwy key and dist mark type
			result += myADMCollection.Clear();

			myADMCollection.DistanceMarker = attDM.DistanceMarker.DistanceMarkerKey;
			myADMCollection.Roadway = attDM.Roadway.AssetKey;
			result += myADMCollection.Load();

			//Because we allow multiple ADMs to exist with the same dist marker type, we can 
			//flip start/end but not allow them to share locations or overlap locations
			bool numberingOverlapExists = false;
			if (result.IsSuccess)
			{
				foreach (IAttachedDistanceMarker existingADM in myADMCollection)
				{
					//If the attdistmarkkey is the same, then it's an update to the same ADM
					//saving it's own location..
					if (existingADM.AttachedDistMarkKey != attDM.AttachedDistMarkKey)
					{
						//check for overlap, existing method is a bit mislabeled
						//since it should test for overlaps between 2 OR more distance markers
						//meaning, that ideally, you would test once for all of them, not 
						//repetitively call this method.  So, we'll work with it and simply
						//call again.  Unfortunate, because the logic should be pushed into the BO
						//and then 1 yes or no from the BO.. and we still likely wouldn't want to
						//save anything to the database at that point for constraints.  
						//Session-based save would be more ideal, but this works in terms of testing
						//but just not a good practice

						if (MarkingNumberingOverlapExists(existingADM, attDM))
						{

							numberingOverlapExists = true;
							//Dont break, if no error msg and you move to 1st tab, you'll get a major error
						}
					}
				}
			}

			if (numberingOverlapExists)
			{
                validated = false;

				//these softer, lighterweight validations are the updated way to work with validations, so that
				//on the first page you don't get an error.
                var err = ServerApplication.Strings.LoadLocalString("CreateAttachedDistMarkerApplet_RangeOverlap", roadway);
                var setError = new CmdSetValidationMsg("ebDMStarNum", err);
                this.Page.AddCommand(setError);
			}

			//Save the data that is set
			if (validated)
			{
				bool update = false;

				//If it's an update, we need to update the attdistmarkkeys along the way to reflect a new 
				//location.  If they INPUT a new marknumstart/end values but their loc/rdwy mile values are unchanged
				//we'll simply update an existing ADM.
				if (attDM.AttachedDistMarkKey > 1)
				{
					update = true;
				}

				attDM.DistanceMarkerType = attDMType;

				//We can set these at this level rather than in each NEW pageBO as they share the same createdby
				attDM.AddedBy = CurrentUser.UserName;
				attDM.AddedDateTime = ServerApplication.GetDateNow();

                // Every save step below runs in the "UpdateDistMarker" transaction and is
                // committed or rolled back as one.
                result += attDM.BeginTransaction("UpdateDistMarker");

                if (result.IsSuccess)
                {
					if (update)
					{
						//Calc labels and save signs
						result += attDM.Update();
					}
					else
					{
						// A new marker is added first, then signalled, then updated, so the update
						// step sees the stored row.
						result += attDM.Add();

						result += attDM.FireSignalDMLabelLogic();

						result += attDM.FireSignalHasDMPark();

						//Now calc labels and save signs
						result += attDM.Update();
					}
                }

				//Commit or rollback resultant query transactions
                if (result.IsSuccess)
                {
                    result = attDM.CommitTransaction("UpdateDistMarker");
                    // Close applet
                    this.CloseModalView(true);
				}
                else
                {
                    // After rollback the error is shown and the result is thrown, so the modal
                    // view stays open.
                    attDM.RollBackTransaction("UpdateDistMarker");

                    var err = ServerApplication.Strings.LoadLocalString(
						"DistanceMarkerCreationFailed", roadway);

                    OpenMessageBox(err);
                    throw new ResultException(result);
                }
			}

			return result;
		}

		/// <summary>
		/// Rule for closing the create ADM page
		/// </summary>
		public Welririx.Core.Result CreateADMCloseRule()
		{
			// Close applet
			return this.CloseModalView(true);
		}

		#endregion
	}
}
