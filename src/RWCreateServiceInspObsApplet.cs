/*
 * Adapts the generic service inspection observation applet to roadways. The overridden properties
 * give the inherited applet the fully qualified names of the roadway search applets and business
 * components it should use. SetDefaultValues registers the roadway observation component under the
 * ID "ServiceInspObservation", and both search methods fetch it by that ID, so it must run before
 * either of them. PopupFeatures opens a feature lookup for the inspection's roadway, and
 * AfterFeatureSelection receives the pick, loads the chosen Element, Lane or Marking, and writes
 * it to the observation and the feature edit boxes.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;


using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.SaveManager;
using Welririx.Core.SharedCS.Engine;
using Welririx.Core.Events;
using Welririx.Utilities;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Data;
using Welririx.UI.Web.Events;

using Welririx.AssetManagement;

namespace Welririx.AssetManagement.Roadway
{
	public class RWCreateServiceInspObsApplet : Welririx.AssetManagement.AssetCreateServiceInspObsApplet
	{
		/// <summary>
		/// Init variable with correct values.
		/// </summary>
		#region Init variables

		override protected string m_APP_SEVERSEARCH
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceObsSeveritySearchApplet"; }
		}
		override protected string m_APP_OBSSEARCH
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceObsSearchApplet"; }
		}
		override protected string m_APP_COMPTYPESEARCH
		{
			get { return "Welririx.AssetManagement.Roadway.RWCompTypeSearchApplet"; }
		}

		override protected string m_MON_SERVINSPTYPEOBS
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObservation"; }
		}

		override protected string m_MON_SERVINSPTYPESEV
		{
			get { return "Welririx.AssetManagement.Roadway.RWServiceInspectionTypeObSeverity"; }
		}

		override protected string m_MON_SERVINSP
		{
			get { return "Welririx.AssetManagement.Roadway.RoadwayServiceInspection"; }
		}

		override protected string m_MON_SAMPLEUNIT
		{
			get { return "Welririx.AssetManagement.Roadway.RWInspectionSampleUnit"; }
		}

		#endregion

		#region SaveData

		override protected Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();
			// This ID is hard-coded again in PopupFeatures and AfterFeatureSelection, so renaming
			// it here breaks both lookups.
			CompList.Add("Welririx.AssetManagement.Roadway.RWServiceInspectionObservation", "ServiceInspObservation");
			// Stores true under "isRoadwayInsp" in the applet's saved state after the base
			// defaults are set.
			SaveStateValue("isRoadwayInsp", true);
			return res;
		}

		#endregion

		#region Search

		/// <summary>
		/// Display a new screen with available Feature
		/// </summary>
		public Result PopupFeatures()
		{
			Result res = Result.Success;
			IRWServiceInspectionObservation oServiceInspObs =
				(IRWServiceInspectionObservation)CompList.GetByID("ServiceInspObservation");

			IRoadwayServiceInspection oServiceInsp =
				(IRoadwayServiceInspection)oServiceInspObs.GetProperty("InspectionKey");

			// A key of 1 or less skips the lookup: for a key of 1 the method returns Success
			// without opening any applet.
			int iRoadwayKey = oServiceInsp.Asset.AssetKey;
			if (iRoadwayKey > 1)
			{
				string strAttribute = (string)this.GetControlValueContaining("ddbFeature");
				double fLinearFrom = oServiceInsp.LinearFromFeet;
				double fLinearTo = oServiceInsp.LinearToFeet;
				// The lookup receives the roadway key, the selected feature kind and the
				// inspection's linear range in feet, in that order. AfterFeatureSelection is
				// registered as the callback for its result.
				res = res + CallChildApplet("Welririx.AssetManagement.Roadway.FeatureLookupApplet"
						, new EventDelegate(AfterFeatureSelection)
						, iRoadwayKey, strAttribute, fLinearFrom, fLinearTo);
			}
			return res;
		}

		/// <summary>
		/// Get the result of the search.
		/// </summary>
		public Result AfterFeatureSelection(params object[] parms)
		{
			IMarking m = null;
			ILane l = null;
			IElement e = null;
			Result res = Result.Success;
			IRWServiceInspectionObservation oServiceInspObs =
				(IRWServiceInspectionObservation)CompList.GetByID("ServiceInspObservation");

			// Only a single-argument call is handled; any other count returns Success with nothing
			// changed.
			if (parms.Length == 1)
			{
				GridState gs = (GridState)parms[0];

				// A feature kind other than these three leaves all three components null and res
				// unchanged.
				switch ((string)this.GetControlValueContaining("ddbFeature"))
				{
					case "Element":
						e = (IElement)NewComponent("Welririx.AssetManagement.Roadway.Element");
						// The key is read from the first cell of the first selected row of the
						// returned grid.
						e.ElementKey = Converter.CastToInt(gs.SelectedRows[0].Cells[0].Value);
						res += e.LoadByKey();
						break;
					case "Lane":
						l = (ILane)NewComponent("Welririx.AssetManagement.Roadway.Lane");
						l.RoadwayLaneKey = Converter.CastToInt(gs.SelectedRows[0].Cells[0].Value);
						res += l.LoadByKey();
						break;
					case "Marking":
						m = (IMarking)NewComponent("Welririx.AssetManagement.Roadway.Marking");
						m.RoadwayMarkingKey = Converter.CastToInt(gs.SelectedRows[0].Cells[0].Value);
						res += m.LoadByKey();
						break;
				}
				// Fields are written only if loading the selected feature succeeded; a failed load
				// leaves the observation and edit boxes untouched.
				if (res.IsSuccess)
				{
					string sFeatureType = "";
					string sFeatureValue = "";
					// The dropdown is read again rather than cached. For an unlisted kind, the
					// type is still stored and both edit boxes are set to empty strings.
					oServiceInspObs.RoadwayAttributeType = ((string)this.GetControlValueContaining("ddbFeature"));
					switch ((string)this.GetControlValueContaining("ddbFeature"))
					{
						case "Element":
							oServiceInspObs.RoadwayAttribute = e.ElementKey;
							sFeatureType = e.ElementDefinition.Code;
							sFeatureValue = e.CharacterFieldValue;
							break;
						case "Lane":
							oServiceInspObs.RoadwayAttribute = l.RoadwayLaneKey;
							sFeatureType = l.LaneDefinition.Code;
							sFeatureValue = l.CharacterFieldValue;
							break;
						case "Marking":
							oServiceInspObs.RoadwayAttribute = m.RoadwayMarkingKey;
							sFeatureType = m.MarkingDefinition.Code;
							sFeatureValue = m.CharacterFieldValue;
							break;
					}
					// The feature type shows the definition's code, and the feature value shows
					// the component's character field value.
					SetControlValueContaining("ebFeatureType", sFeatureType);
					SetControlValueContaining("ebFeatureValue", sFeatureValue);
				}
			}
			return res;
		}

		#endregion
	}

}
