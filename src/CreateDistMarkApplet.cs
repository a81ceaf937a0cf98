using System;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for CreateDistMark.
	/// </summary>
	public class CreateDistMarkApplet : ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateDistMarkApplet).FullName;
		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/CreateDistMark.aspx";
			}
		}

		protected const string bo_DM = "DM";
		protected const string CONFIGFILENAME = "/AssetManagement.config";

		public CreateDistMarkApplet()
		{
		}

		#region InitView overloads

		/// <summary>
		/// Opens the CreateDistMark.aspx page in a modal window and saves the treeNodeID in
		/// the state value 'treeNodeID'.
		/// </summary>
		/// <param name="treeNodeID">the tree node to save in state</param>
		/// <returns>Result</returns>
		public Result InitView(string treeNodeID)
		{
			Result result = Result.Success;

			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string title = "";
			Welririx.Core.ServerApplication.Strings.LoadLocalString(ref title, roadway, 
				"CreateDistMarkApplet_DistMarkDef");

			base.OpenModalWindow(PageUrl, 660, 306, title);

			// save treeNodeID in state
			this.SaveStateValue("treeNodeID", treeNodeID);

			return result;
		}

		/// <summary>
		/// Opens the CreateDistMark.aspx page in a modal window and saves the treeNodeID in
		/// the state value 'treeNodeID'. It then removes the existing DM and replaces
		/// it with the supplied DM element.
		/// </summary>
		/// <param name="treeNodeID">the tree node to save in state</param>
		/// <param name="dm">an initialised DM element.</param>
		/// <returns>Result</returns>
		public Result InitView(string treeNodeID, IDistanceMarker dm)
		{
			// Get rid of the existing element
			IDistanceMarker existingDM = (IDistanceMarker)this.CompList.GetByID(bo_DM);
			// Remove runs before Add so only one marker is held under the DM id.
			this.CompList.Remove(existingDM, bo_DM);

			// Add our processed element
			this.CompList.Add(dm, bo_DM);

			return InitView(treeNodeID);
		}

		#endregion

		/// <summary>
		/// Set default values - create default elements  
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				IDistanceMarker newDM = (IDistanceMarker) this.NewComponent(
					"Welririx.AssetManagement.Roadway.DistanceMarker");
				// AutoLoad is off so the empty marker is not loaded before a key is set.
				newDM.AutoLoad = false;
				newDM.ProcessCollectionsRecursively = true;
				this.CompList.Add(newDM, bo_DM);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			return result;
		}

		#region Save & Close Business Rule(s)
		protected override void CleanUpStateSettings()
		{
			// Clean up any state info ...
			this.ClearStateValue("treeNodeID");

			base.CleanUpStateSettings();
		}

		public Result CreateDistMarkSaveRule()
		{
			// The number after the first dot of treeNodeID becomes the marker's type key, e.g.
			// "DMT.7" gives 7.
			string treeNodeID = (string)this.GetStateValue("treeNodeID");
			Result result = Result.Success;

			IDistanceMarker dm = (IDistanceMarker)CompList.GetByID(bo_DM);

			//determine if this is an update or a new record being saved
			bool bIsUpdate = false;
			// Keys of 1 or less are treated as a new marker and saved through Add.
			if( dm.DistanceMarkerKey > 1 )
			{ //this is an update
				bIsUpdate = true;
			}

			// The attribute type is assumed to always be based against the current roadway type
			// this code doesn't override the classification or Section.
			// (though this page is accessible from multiple places, so the treenode of it's location 
			// could be outside the Roadway aka AssetType clasification).

            dm.DistMarkTypeKey.DistMarkTypeKey = Convert.ToInt32(
                treeNodeID.Substring( treeNodeID.IndexOf(".") + 1));

            // Check for Uniqueness on the "Name" field
            result = dm.Inquire();
            if (!bIsUpdate && !result.IsNoDataFound)
            {   // If displaying a new style page and Name is found, everything is wrong, so throw up an error message on the name
                IRoadway roadwayComp = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                string validationMsg = "";
                string[] replacements = new string[1];
                replacements[0] = dm.Name;
                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref validationMsg, roadwayComp, 
                    "CreateDistMarkApplet_NameTaken", replacements);

                //if name is taken, display an error message.
                result = Page.AddCommand(new CmdSetValidationMsg("ebDMname", validationMsg));
            }
            else
            {
                //this code assumes a full refresh of the page so the most recent element is assigned.
                //start a transaction
                result += dm.BeginTransaction("CreateDistMark");
                // Save runs only after the transaction begins; a failure rolls it back and throws
                // ResultException after the message box.
                if(result.IsSuccess)
                    if(bIsUpdate)
                    {
                        result += dm.Update();
                    }
                    else
                    {
                        result += dm.Add();
                    }

                // if the result of the save is success then close the view, otherwise
                // display a messagebox showing that the save failed.
                if(result.IsSuccess)
                {
                    result = dm.CommitTransaction("CreateDistMark");
                    this.CloseModalView(true, treeNodeID);
                }
                else
                {
                    dm.RollBackTransaction("CreateDistMark");
                    IRoadway roadwayComp = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string ErrorMsg = "";
                    string[] replacements = new string[1];
                    replacements[0] = dm.Name;
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref ErrorMsg, roadwayComp, 
                        "DistMarkCreationFailed", replacements);

                    this.OpenMessageBox( ErrorMsg );
                    throw new ResultException(result);
                }

            }
			return result;
		}

		#endregion Save & Close Business Rule(s)

		public Result CreateDistMarkCloseRule()
		{
			string treeNodeID = (string)this.GetStateValue("treeNodeID");
			return this.CloseModalView(true, treeNodeID);
		}
	
		#region Distance Marker Popup Methods

		/// <summary>
		/// Called when the user clicks the Search button to the right of the DM field.
		/// Calls the DistanceMarkerPopupApplet to let them pick a Distance Marker.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result DistMarkPopupSearch()
		{
			return CallChildApplet(
				"Welririx.AssetManagement.Roadway.DistanceMarkerPopupApplet",
				new EventDelegate(DistMarkPopupClosed), 
				true	// single select
				);
		}
		
		/// <summary>
		/// Called when the DistanceMarkerPopupApplet closes.
		/// </summary>
		/// <param name="val">An array of parameters returned from the popup.</param>
		/// <returns>Returns a Result object.</returns>
		public Result DistMarkPopupClosed(params object[] val)
		{	
			Result result = Result.Success;

			if(val.Length > 0)
			{
				// Populate the DistanceMarker in Session with the key from the popup
				IDistanceMarker dmTemplate = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");

				// val[0] must be a boxed int marker key.
				dmTemplate.DistanceMarkerKey = (int)val[0];
				result = dmTemplate.LoadByKey();
				if (!result.IsNoDataFound)
				{
					// Use the Template as the DistanceMarkerCollection
					IDistanceMarker dm = (IDistanceMarker)this.NewComponent("Welririx.AssetManagement.Roadway.DistanceMarker");
					dm.CopyFrom(dmTemplate);

					// Null the key, as this is no longer a valid DistanceMarker in the database.
					dm.DistanceMarkerKey = 0;

					// clear the DistMarkTypeKey, as the Distance Marker object
					// may not be the same DistMarkTypeKey as the template.
					dm.DistMarkTypeKey = null;

					// Remove the Element currently in DistanceMarkerCollection
					IDistanceMarker currentDM = (IDistanceMarker)this.CompList.GetByID(
						bo_DM);
					if (currentDM != null)
					{
						this.CompList.Remove(currentDM, bo_DM);
					}
					
					// Add our processed element
					this.CompList.Add(dm, bo_DM);					
				}

			}
			return result;
		}

		#endregion Distance Marker Popup Methods
	}
}
