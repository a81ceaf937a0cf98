/*
 * Drives a small confirmation dialog that deletes one roadway feature. InitView opens the dialog
 * and stores the feature type and ID in state, InitialLoad reads the type back to build the
 * confirmation text, and ConfirmDeleteFeature reads both to pick the business object, load it by
 * key and delete it inside its own transaction. Both the confirm and cancel rules close the
 * dialog, and CleanUpStateSettings clears the two state values.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class DeleteFeatureApplet : ChildVisualApplet
	{
		#region Protected Overridden Properties
		protected override string PageUrl
		{
			get { return this.PagePath + "/DeleteFeature.aspx"; }
		}
		#endregion Protected Overridden Properties

		#region Business Rules

		protected override void CleanUpStateSettings()
		{
			ClearStateValue("featType");
			ClearStateValue("featID");

			base.CleanUpStateSettings();
		}

        public DeleteFeatureApplet()
        {
        }
		/// <summary>
		/// Called when the applet page is initially loaded. Performs initialization logic.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result InitView(string featType, string featID)
		{
			Result result = Result.Success;
			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string headerString = "";
			Welririx.Core.ServerApplication.Strings.LoadLocalString(ref headerString, roadway, "DeleteFeatureApplet_Delete", featType);
			// featType is also passed into the heading string, and the dialog opens at a fixed 340
			// by 146 size.
			OpenModalWindow(PageUrl, 340, 146, headerString);
			// Both values have to be saved here because InitialLoad and ConfirmDeleteFeature read
			// them from state rather than receiving them as arguments.
			SaveStateValue("featType", featType);
			SaveStateValue("featID", featID);
			return result;
		}


		/// <summary>
		/// Called when the applet page is initially loaded. Performs initialization logic.
		/// </summary>
		/// <returns>Success or an error.</returns>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			// Relies on the page for this applet being a DeleteFeaturePage, whose ConfLabel
			// exposes the confirmation label.
			DeleteFeaturePage currentPage = Page as DeleteFeaturePage;
			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string confStr = "";
			Welririx.Core.ServerApplication.Strings.LoadLocalString(ref confStr, roadway, "DeleteFeatureApplet_DeleteOption");
			currentPage.ConfLabel.Text = confStr;
			string featType = (string)GetStateValue("featType");
			// The noun appended depends on the prefix of featType; for example "LaneType.12" gives
			// the localized prefix followed by "lane?". No string can start with two of these six
			// prefixes, so at most one noun is appended, and an unmatched type leaves only the
			// prefix text.
			if (featType.StartsWith("AssetType."))
				currentPage.ConfLabel.Text += "asset?";
			if (featType.StartsWith("AttributeType."))
				currentPage.ConfLabel.Text += "attribute?";
			if (featType.StartsWith("ElementType."))
				currentPage.ConfLabel.Text += "element?";
			if (featType.StartsWith("LaneType."))
				currentPage.ConfLabel.Text += "lane?";
			if (featType.StartsWith("MarkingType."))
				currentPage.ConfLabel.Text += "marking?";
			if (featType.StartsWith("DistMarkerType."))
				currentPage.ConfLabel.Text += "distance marker?";
			
			return result;
		}

		/// <summary>
		/// Deletes the selected feature and closes the modal window.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result ConfirmDeleteFeature()
		{
			Result result = Result.Success;
			string featType = (string)GetStateValue("featType");
			string featID = (string)GetStateValue("featID");
			// The key is the text after the first dot in featID; for example "Lane.42" gives 42,
			// and an ID without a dot is parsed whole. Anything non-numeric after the first dot,
			// such as "a.b.7", makes int.Parse throw before any deletion.
			int key = int.Parse(featID.Substring(featID.IndexOf(".") + 1));
			// Each branch below follows the same steps on a different business object: set its
			// key, call LoadByKey, and only when a record is found begin a named transaction,
			// delete, then commit on success or roll back on failure; every step's result is added
			// into result.
			if (featType.StartsWith("AssetType."))
			{
				IRoadwayAsset asset = (IRoadwayAsset)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayAsset");
				asset.AttachedAssetKey = key;
				result += asset.LoadByKey();
				// A missing record skips the delete entirely, and the no-data result from the load
				// stays in result.
				if (!result.IsNoDataFound)
				{
					result += asset.BeginTransaction("DeleteAssetFeature");
					if (result.IsSuccess)
					{
						result += asset.Delete();
						if (result.IsSuccess){
							result += asset.CommitTransaction("DeleteAssetFeature");
						}
						else
							result += asset.RollBackTransaction("DeleteAssetFeature");
					}
				}
			}
			
			if (featType.StartsWith("AttributeType."))
			{
				IRWAttribute attr = (IRWAttribute)this.NewComponent("Welririx.AssetManagement.Roadway.RWAttribute");
				attr.RoadwayAttributeKey = key;
				result += attr.LoadByKey();
				if (!result.IsNoDataFound)
				{
					result += attr.BeginTransaction("DeleteAttribute");
					if (result.IsSuccess)
					{
						result += attr.Delete();
						if (result.IsSuccess){
							result += attr.CommitTransaction("DeleteAttribute");
						}
						else
							result += attr.RollBackTransaction("DeleteAttribute");
					}
				}
			}
			
			if (featType.StartsWith("ElementType."))
			{
				IElement elm = (IElement)this.NewComponent("Welririx.AssetManagement.Roadway.Element");
				elm.ElementKey = key;
				result += elm.LoadByKey();
				if (!result.IsNoDataFound)
				{
					result += elm.BeginTransaction("DeleteElement");
					if (result.IsSuccess)
					{
						result += elm.Delete();
						if (result.IsSuccess){
							result += elm.CommitTransaction("DeleteElement");
						}
						else
							result += elm.RollBackTransaction("DeleteElement");
					}
				}
			}
			
			if (featType.StartsWith("LaneType."))
			{
				ILane ln = (ILane)this.NewComponent("Welririx.AssetManagement.Roadway.Lane");
				ln.RoadwayLaneKey = key;
				result += ln.LoadByKey();
				if (!result.IsNoDataFound)
				{
					result += ln.BeginTransaction("DeleteLane");
					if (result.IsSuccess)
					{
						result += ln.Delete();
						if (result.IsSuccess){
							result += ln.CommitTransaction("DeleteLane");
						}
						else
							result += ln.RollBackTransaction("DeleteLane");
					}
				}
			}
			
			if (featType.StartsWith("MarkingType."))
			{
				IMarking mk = (IMarking)this.NewComponent("Welririx.AssetManagement.Roadway.Marking");
				mk.RoadwayMarkingKey = key;
				result += mk.LoadByKey();
				if (!result.IsNoDataFound)
				{
					result += mk.BeginTransaction("DeleteMarking");
					if (result.IsSuccess)
					{
						result += mk.Delete();
						if (result.IsSuccess){
							result += mk.CommitTransaction("DeleteMarking");
						}
						else
							result += mk.RollBackTransaction("DeleteMarking");
					}
				}
			}
			
			if (featType.StartsWith("DistMarkerType."))
			{
				IAttachedDistanceMarker dm = (IAttachedDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.AttachedDistanceMarker");
				dm.AttachedDistMarkKey = key;
				result += dm.LoadByKey();
				if (!result.IsNoDataFound)
				{
					result += dm.BeginTransaction("DeleteDM");
					if (result.IsSuccess)
					{
						result += dm.Delete();
						if (result.IsSuccess){
							result += dm.CommitTransaction("DeleteDM");
						}
						else
							result += dm.RollBackTransaction("DeleteDM");
					}
				}
			}
			
			
			// The dialog is closed whatever the delete outcome, including when no prefix matched
			// and nothing was deleted; the close result is added to the rest.
			result += this.CloseModalView(true);
			return result;
		}

		/// <summary>
		/// Enforces a business rule that can close a modal window.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result CancelDeleteFeature()
		{
			// Closes the dialog without deleting anything.
			return this.CloseModalView(true);
		}
		#endregion Business Rules
	}
}
