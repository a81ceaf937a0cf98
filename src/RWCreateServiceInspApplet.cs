/*
 * Configures the roadway variant of the service-inspection creation applet and handles its
 * roadway-specific popups. The property overrides return fixed page paths, component monikers and
 * applet class names for the base class. SetDefaultValues registers components under IDs such as
 * ServiceInsp and ServiceInspObservation, and every handler below fetches them from CompList by
 * those IDs. Feature lookup runs as a pair: PopupFeatures opens a child lookup applet, and
 * AfterFeatureSelection receives its grid selection. The right-of-way position lookup works the
 * same way through ROWPPopupSearch and ROWPPopupClosed. The two observation grid handlers load the
 * shared observation component before opening the observation form in a modal.
 */
using System;

using Welririx.Services;
using Welririx.Core;
using Welririx.Common;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.AssetManagement;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class RWCreateServiceInspApplet : AssetCreateServiceInspApplet
	{
		
		public RWCreateServiceInspApplet()
		{
		}
				
		#region Property Overrides

		/// <summary>
		/// Full URL of the create page; m_PAGE_CREATESERVINSPNAME below returns the same page name
		/// without the PagePath prefix.
		/// </summary>
		protected override string m_PAGE_CREATESERVINSP
		{
			get { return PagePath + "/Inspections/RWCreateServiceInspection.aspx"; }
		}

		protected override string m_PAGE_CREATESERVINSPNAME
		{
			get { return  "RWCreateServiceInspection.aspx"; }
		}

        protected override string m_ASSETNAME
        {
            get { return "Roadway"; }
        }
		
		protected override string m_ASSETTYPE
		{
			get { return "roadwayasset"; }
		}

		protected override string m_InspTypeAccessGroupPath
		{
			get { return "Asset Management/Roadway/Inspections/"; }
		}

		/// <summary>
		/// The m_MON_ properties return component monikers and the m_APP_ properties return applet
		/// class names, all in the Roadway namespace, for the base class to use by name.
		/// </summary>
		protected override string m_MON_SERVINSPTYPE
		{
			get { return "Welririx.AssetManagement.Roadway.ServiceInspectionType"; }
		}

		protected override string m_MON_SERVINSPTYPEDETAIL
		{
			get { return "Welririx.AssetManagement.Roadway.ServiceInspTypeDetailLink"; }
		}

		protected override string m_MON_SERVINSP
		{
			get { return "Welririx.AssetManagement.Roadway.RoadwayServiceInspection"; }
		}

		protected override string m_MON_INDXHIST
		{
			get { return "Welririx.AssetManagement.Roadway.IConditionIndexHistory"; }
		}

		protected override string m_MON_SERVINSPTYPEINDX
		{
			get { return "Welririx.AssetManagement.Roadway.ServiceInspectionTypeIndex"; }
		}

		protected override string m_MON_SERVINSPTYPEOBS
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation"; }
		}

		protected override string m_MON_SERVINSPTYPESEV
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverity"; }
		}

		protected override string m_MON_SERVINSPOBS
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionObservation"; }
		}

		protected override string m_MON_SAMPLEUNIT
		{
			get { return "Welririx.AssetManagement.Roadway.InspectionSampleUnit"; }
		}

		protected override string m_APP_INFOVIEWER
		{
			get { return "Welririx.AssetManagement.Roadway.RWUpdateServiceInspApplet"; }
		}

		protected override string m_APP_INFOBUTTON
		{
			get { return "Welririx.AssetManagement.Roadway.RWOpenInstructionApplet"; }
		}

		protected override string m_APP_SEVERSEARCH
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceObsSeveritySearchApplet"; }
		}

		protected override string m_APP_OBSSEARCH
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceObsSearchApplet"; }
		}

		protected override string m_APP_COMPTYPESEARCH
		{
			get { return "Welririx.AssetManagement.Roadway.RWCompTypeSearchApplet"; }
		}

		#endregion

		#region Applet Function Overrides
		/// <summary>
		/// Runs the base defaults first, then registers five components in CompList under the IDs
		/// the handlers read, and saves the isRoadwayInsp state flag as true.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			CompList.Add("Welririx.AssetManagement.Roadway.RoadwayServiceInspection", "ServiceInsp");		
			CompList.Add("Welririx.AssetManagement.Roadway.ConditionIndexHistoryCollection", "IndexHistories");
			CompList.Add("Welririx.AssetManagement.Roadway.ServiceInspectionType", "ServiceInspType");
			CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionObservationCollection", "ServiceInspObservations");
			CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionObservation", "ServiceInspObservation");

			SaveStateValue("isRoadwayInsp",true);
			return result;
		}

		
		/// <summary>
		/// Both default to 1 until RetrieveStateSettings reads them; the three overrides below
		/// round-trip them through the state store under keys of the same name.
		/// </summary>
		private double lastMeasure3 = 1;
		private double lastMeasure4 = 1;
		
		protected override Result RetrieveStateSettings()
		{
			Result result = base.RetrieveStateSettings();

			// The casts expect SaveStateSettings to have stored a double under each key.
			lastMeasure3	= (double)GetStateValue("lastMeasure3");
			lastMeasure4	= (double)GetStateValue("lastMeasure4");
		
			return result;
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		
			SaveStateValue("lastMeasure3",	lastMeasure3);
			SaveStateValue("lastMeasure4",	lastMeasure4);
		}
	
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			// Removes the same two keys that SaveStateSettings writes.
			ClearStateValue("lastMeasure3");
			ClearStateValue("lastMeasure4");
		}

		#endregion

		#region Event Handler Functions
		/// <summary>
		/// Opens the feature lookup for the inspection's roadway asset. When the asset key is 1 or
		/// less, nothing opens and Success is returned.
		/// </summary>
		public Result PopupFeatures()
		{
			Result myResult = Result.Success;

			IRoadwayServiceInspection componentUpdated = (IRoadwayServiceInspection)CompList.GetByID("ServiceInsp");
			int roadwayKey = componentUpdated.Asset.AssetKey;

			if (roadwayKey>1)
			{
				// The ddbFeature selection, the inspection's linear from and to feet, and the
				// roadway key are passed to the child applet, whose selection comes back through
				// AfterFeatureSelection.
				string lookupType	= (string)GetControlValueContaining("ddbFeature");
				double fromFeet		= componentUpdated.LinearFromFeet;
				double toFeet		= componentUpdated.LinearToFeet;
				myResult = myResult + CallChildApplet("Welririx.AssetManagement.Roadway.FeatureLookupApplet", 
					new EventDelegate(AfterFeatureSelection), 
					roadwayKey, lookupType, fromFeet, toFeet);
			}

			return myResult;
		}

		/// <summary>
		/// Callback for the feature lookup. It expects a single GridState argument; any other
		/// argument count returns Success with nothing changed.
		/// </summary>
		public Result AfterFeatureSelection(params object[] parms)
		{
			IMarking	myMarking	= null;
			ILane		myLane		= null;
			IElement	myElement	= null;
			
			Result myResult = Result.Success;
			IRWServiceInspectionObservation componentUpdated = (IRWServiceInspectionObservation)CompList.GetByID("ServiceInspObservation");
			if (parms.Length == 1)
			{
				// The first cell of the first selected row holds the key of the chosen feature.
				GridState gs=(GridState)parms[0];

				// Only Element, Lane and Marking load a component. Any other ddbFeature value
				// leaves all three null, and the second switch below then matches nothing.
				switch ((string)GetControlValueContaining("ddbFeature"))
				{
					case "Element":
							myElement = (IElement)this.NewComponent("Welririx.AssetManagement.Roadway.Element");
							myElement.ElementKey = Converter.CastToInt(gs.SelectedRows[0].Cells[0].Value);
							myResult = myResult + myElement.LoadByKey();
						break;

					case "Lane":
							myLane = (ILane)this.NewComponent("Welririx.AssetManagement.Roadway.Lane");
							myLane.RoadwayLaneKey	= Converter.CastToInt(gs.SelectedRows[0].Cells[0].Value);
							myResult = myResult + myLane.LoadByKey();
						break;

					case "Marking":
							myMarking = (IMarking)this.NewComponent("Welririx.AssetManagement.Roadway.Marking");
							myMarking.RoadwayMarkingKey		= Converter.CastToInt(gs.SelectedRows[0].Cells[0].Value);
							myResult = myResult + myMarking.LoadByKey();
						break;
				}
			
				// Runs only if the load succeeded. The second switch reads ddbFeature again and
				// must hit the same case, so that the component loaded above is the one
				// dereferenced.
				if(myResult.IsSuccess)
				{
					string type				= "";
					string desc				= "";
					double from				= 0.0;
					double to				= 0.0;
					int roadwayFeatureKey	= 0;

					// The observation records the selected feature type text and, in each case
					// below, the feature's key.
					componentUpdated.RoadwayAttributeType	= (string)GetControlValueContaining("ddbFeature");
				
					switch ((string)GetControlValueContaining("ddbFeature"))
					{

						case "Element":
							componentUpdated.RoadwayAttribute	= myElement.ElementKey;
							type								= myElement.ElementDefinition.Code;
							desc								= myElement.CharacterFieldValue;
							from								= myElement.FeetFromEntity;
							to									= myElement.FeetToEntity;
							roadwayFeatureKey					= myElement.Roadway.AssetKey;
							break;

						case "Lane":
							componentUpdated.RoadwayAttribute	= myLane.RoadwayLaneKey;
							type								= myLane.LaneDefinition.Code;
							desc								= myLane.CharacterFieldValue;
							from								= myLane.FeetFromEntity;
							to									= myLane.FeetToEntity;
							roadwayFeatureKey					= myLane.Roadway.AssetKey;
							break;

						case "Marking":
							componentUpdated.RoadwayAttribute	= myMarking.RoadwayMarkingKey;
							type								= myMarking.MarkingDefinition.Code;
							desc								= myMarking.CharacterFieldValue;
							from								= myMarking.FeetFromEntity;
							to									= myMarking.FeetToEntity;
							roadwayFeatureKey					= myMarking.Roadway.AssetKey;
							break;
					}

					// Only the definition code and the character field value reach the form; if no
					// case matched, ebFeatureType and ebFeatureValue are set to empty strings.
					SetControlValueContaining("ebFeatureType", type);
					SetControlValueContaining("ebFeatureValue", desc);
				}
			}
			
			return myResult;
		}

		/// <summary>
		/// Prepares the shared observation component for a new entry and opens the observation form
		/// in a 600 by 586 modal.
		/// </summary>
		public override Result NewItemOnGrid()
		{	
			Welririx.Core.Result myResult = Welririx.Core.Result.Success;
			// Popping and then pushing the same value back leaves the page-name stack unchanged.
			string currentPage = (string)pageName.Pop();
			pageName.Push(currentPage);

			// Setting _IsObsAdd to true marks the form as an add; UpdateItemOnGrid sets it to
			// false.
			this.SaveStateValue("_IsObsAdd", true);

			Welririx.Core.Business.IComponent ServiceInsp				= CompList.GetByID("ServiceInsp");
			Welririx.Core.Business.IComponent ServiceInspObservation		= CompList.GetByID("ServiceInspObservation");

			// Both components must be registered; otherwise no window opens and Success is
			// returned.
			if(ServiceInspObservation!=null && ServiceInsp!=null)
			{
				ServiceInspObservation.Clear();
				// Clearing first drops values left from an earlier observation; the new
				// observation then takes the inspection type of the current inspection.
				ServiceInspObservation.SetProperty("InspectionKey.InspectionType.InspectionType", ServiceInsp.GetProperty("InspectionType.InspectionType"));
				string pageUrl = PagePath + "/Inspections/AssetFeatureInspObsInfo.aspx";
				myResult = OpenModalWindow(pageUrl, 600, 586, "Add Inspection Observation Information");
			}
		
			return myResult;
		}


		/// <summary>
		/// Loads the observation whose ObservationKey equals key into the shared component and
		/// opens the same form for editing. The key must be a boxed int.
		/// </summary>
		public override Result UpdateItemOnGrid(object key)
		{
			Result myResult				= Result.Success;
			int currentKey				= (int)key;

			IComponent ServiceInspObservation = CompList.GetByID("ServiceInspObservation");

			if(ServiceInspObservation!=null)
			{
				ServiceInspObservation.Clear();

				IComponent ServiceInsp = CompList.GetByID("ServiceInsp");
				if(ServiceInsp!=null)
				{
					IComponentCollection components	= ServiceInsp.GetProperty("Observations") as IComponentCollection;		
					if(components!=null)
					{
		
						foreach(IComponent curObservation in components)
						{
							// Only the first match is copied, and its sample unit number is set
							// explicitly before CopyFrom.
							if((int)curObservation.GetProperty("ObservationKey")==currentKey)
							{
								ServiceInspObservation.SetProperty("SampleUnit.SampleUnitNumber", curObservation.GetProperty("SampleUnit.SampleUnitNumber"));
								myResult = ServiceInspObservation.CopyFrom(curObservation);
								break;
							}
						}
					}
				}

				// If no observation matches, the result stays Success and the form opens on the
				// cleared component. The window's own result is not added to myResult.
				if(myResult.IsSuccess)
				{
					this.SaveStateValue("_IsObsAdd", false);
					string pageUrl = PagePath + "/Inspections/AssetFeatureInspObsInfo.aspx";
					OpenModalWindow(pageUrl, 600, 586, "Update Inspection Observation Information");
				}

			}
			return myResult;
		}

		/// <summary>
		/// Opens the right-of-way position lookup when the inspection's roadway has a type key
		/// above 1.
		/// </summary>
		public Result ROWPPopupSearch()
		{
			Result myResult			= Result.Success;
			object[] keyData		= new object[] {true};

			IRoadway roadway		= (IRoadway)ServerApplication.NewComponent("Welririx.AssetManagement.Roadway.Roadway", CurrentUser);
			IComponent ServiceInsp	= CompList.GetByID("ServiceInsp");

			myResult = this.ValidateChildApplets();
			// If validation succeeds with only Information severity, the inspection is switched to
			// recursive collection processing.
			if(myResult.IsSuccess && myResult.Severity==Welririx.Core.ResultSeverity.Information)
			{
				ServiceInsp.ProcessCollectionsRecursively = true;
			}

			// The roadway is loaded by the inspection's asset key so its definition can be read.
			roadway.AssetKey		= Welririx.Core.Converter.CastToInt(ServiceInsp.GetProperty("Asset.AssetKey"));
			myResult				= roadway.LoadByKey();

			if(roadway.RoadwayDefinition!=null && roadway.RoadwayDefinition.RoadwayTypeKey>1)
			{
				// keyData passes a single true to the popup; its closing value comes back through
				// ROWPPopupClosed.
				myResult				= myResult + CallChildApplet(
					"Welririx.AssetManagement.Roadway.ROWPPopupApplet", 
					new EventDelegate (this.ROWPPopupClosed), keyData);
			}
			return myResult;
		}

		/// <summary>
		/// Callback from the right-of-way popup; val[0] must be an int key. An empty argument list,
		/// or a key of 1 or less, leaves the inspection unchanged.
		/// </summary>
		public Result ROWPPopupClosed(params object[] val)
		{
			Result myResult			= Result.Success;
			if(val.Length>0)
			{
				IRoadwayServiceInspection serviceInsp	=(IRoadwayServiceInspection)CompList.GetByID("ServiceInsp");

				int rowpKey						= (int)val[0];
				if(rowpKey>1)
				{
					// Loads the chosen position into the inspection's RightofWayPosition component
					// in place.
					serviceInsp.RightofWayPosition.ROWPKey	= rowpKey;
					myResult			= myResult + serviceInsp.RightofWayPosition.LoadByKey();
				}
			}
			
			return myResult;
		}

		#endregion
	}
}
