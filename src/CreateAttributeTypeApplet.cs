using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.MetaData;
using System.Web;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Summary description for CreateAttributeType.
	/// </summary>
	public class CreateAttributeTypeApplet : ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateAttributeTypeApplet).FullName;
		/// <summary>
		/// Opened as a modal window by InitView; the path is relative to the applet's PagePath.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/CreateAttributeType.aspx";
			}
		}

		/// <summary>
		/// CompList keys; every handler looks the components up by these ids, so they must match
		/// SetDefaultValues.
		/// </summary>
		protected const string bo_AttributeType				= "AttributeType";
		protected const string bo_DBTable					= "Table";

		/// <summary>
		/// Both state values outlive a single request, so they are cleared here to keep them from
		/// leaking into the next use of the dialog.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clean up any state info ...
			this.ClearStateValue("treeNodeID");
			this.ClearStateValue("PageToDelete");
			base.CleanUpStateSettings();
		}

		public CreateAttributeTypeApplet()
		{
		}

		#region InitView overloads

		/// <summary>
		/// Opens the CreateAttributeType.aspx page in a modal window and saves the treeNodeID in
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
				"CreateAttributeTypeApplet_AttributeTypeDef");

			// The window is 660 by 375; the distance marker dialog uses 660 by 306 for a shorter
			// form.
			base.OpenModalWindow(PageUrl, 660, 375, title);

			// save treeNodeID in state
			this.SaveStateValue("treeNodeID", treeNodeID);

			return result;
		}

		/// <summary>
		/// Opens the CreateAttributeType.aspx page in a modal window and saves the treeNodeID in
		/// the state value 'treeNodeID'. It then removes the existing AttributeType and replaces
		/// it with the supplied AttributeType element.
		/// </summary>
		/// <param name="treeNodeID">the tree node to save in state</param>
		/// <param name="attrType">an initialised AttributeType element.</param>
		/// <returns>Result</returns>
		public Result InitView(string treeNodeID, IAttributeType attrType)
		{
			// Get rid of the existing element
			IAttributeType existingAttrType = (IAttributeType)this.CompList.GetByID(bo_AttributeType);
			// Remove runs before Add so only one component is held under the AttributeType id.
			this.CompList.Remove(existingAttrType, bo_AttributeType);

			// Add our processed element
			this.CompList.Add(attrType, bo_AttributeType);

			// Delegates to the single-argument overload so the window opens and treeNodeID is
			// stored the same way in both paths.
			return InitView(treeNodeID);
		}

		#endregion

		/// <summary>
		/// Set default values - create default elements  
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// Components are only created when the base defaults succeed; otherwise CompList has
			// neither entry and later GetByID calls return nothing.
			Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				IAttributeType attrType = (IAttributeType) this.NewComponent(
					"Welririx.AssetManagement.Roadway.AttributeType");
				// AutoLoad is off so the empty element is not loaded from the database before a
				// key is set.
				attrType.AutoLoad = false;
				attrType.ProcessCollectionsRecursively = true;
				this.CompList.Add(attrType, bo_AttributeType);
				this.CompList.Add("Welririx.MetaData.Table", bo_DBTable);
			}
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			IAttributeType type = (IAttributeType)CompList.GetByID(bo_AttributeType);

			// Load table table info if we have one
			ITable table = (ITable)CompList.GetByID(bo_DBTable);
			// The table is keyed by the type's ValidationList, so a type with no list loads using
			// whatever key that is.
			table.Key = type.ValidationList;
			result += table.Load() ;	

			//Get the Initial Datatype, this is based on the first record that is loaded
			//from the DB combo, or if loaded by key by the corresponding db record.
			//To handle the case when the 'New User Activity Type' link is clicked, 
			//the dropdown will need to have text saying Select.. type the type should be blank in the
			//DB so put some blank text in there.
			string curType = type.AttributeType;
			// A new type has an empty AttributeType, so the dropdown's current value decides which
			// fields are shown.
			if(curType == "")
				curType = (string)this.GetControlValue("ddbAttrDataType");
			MorphPageAccordingToType(curType);

			return result;
		}

		#region Save & Close Business Rule(s)

		public Result CreateAttributeTypeSaveRule()
		{
			// treeNodeID is expected as "prefix.number"; the part after the first dot is parsed as
			// the roadway type key, e.g. "RT.12" gives 12. With no dot, IndexOf returns -1 and the
			// whole string is parsed.
			string treeNodeID = (string)this.GetStateValue("treeNodeID");
			Result result = Result.Success;

			IAttributeType type = (IAttributeType)CompList.GetByID(bo_AttributeType);
			ITable table = (ITable)CompList.GetByID(bo_DBTable);
			
			//Check to see if we have a valid table selected
			type.ValidationList = 0;
			if (table.CommonID.Length > 0)
			{
				result += table.LoadByID();
				if(result.IsSuccess && !result.IsNoDataFound)
				{
					type.ValidationList = table.Key;
				}
			}
            //determine if this is an update or a new record being saved
            bool bIsUpdate = false;
            bool nameExists = false;
            // Keys of 1 or less are treated as a new record, so a key of exactly 1 is saved
            // through Add.
            if( type.AttributeTypeKey > 1 )
            {//this is an update
                bIsUpdate = true;
            }
            else
            {
                // Codes are only checked against attribute types of the same roadway type, so the
                // same code may exist under another roadway type.
                Welririx.AssetManagement.Roadway.AttributeTypeCollection atc = 
                    (Welririx.AssetManagement.Roadway.AttributeTypeCollection)
                    this.NewComponent("Welririx.AssetManagement.Roadway.AttributeTypeCollection");
                atc.RoadwayType = Convert.ToInt32(
                    treeNodeID.Substring( treeNodeID.IndexOf(".") + 1));
                result += atc.Load();
                foreach( Welririx.AssetManagement.Roadway.AttributeType at in atc )
                {
                    // A match on Code alone counts as taken; the check is skipped for updates.
                    if ( at.Code == type.Code )
                    {
                        nameExists = true;
                        break;
                    }
                }
            }

            // The attribute type is assumed to always be based against the current roadway type
            // this code doesn't override the classification or Section.
            // (though this page is accessible from multiple places, so the treenode of it's location 
            // could be outside the Roadway aka AssetType clasification).

            type.RoadwayType.RoadwayTypeKey = Convert.ToInt32(
                 treeNodeID.Substring( treeNodeID.IndexOf(".") + 1));

            //this code assumes a full refresh of the page so the most recent element is assigned.
            //start a transaction
            if ( !bIsUpdate && nameExists != false )
            {
                IRoadway roadwayComp = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                string validationMsg = "";
                string[] replacements = new string[1];
                replacements[0] = type.Code;
                Welririx.Core.ServerApplication.Strings.LoadLocalString(ref validationMsg, roadwayComp, "CreateAttributeTypeApplet_Value", replacements);
                
                //if name is taken, display an error message.
                result = Page.AddCommand(new CmdSetValidationMsg("ebMRKtypeCode", validationMsg));
            }
            else
            {
                // Add or Update runs only if the transaction began; any failure in either rolls
                // the whole save back.
                result += type.BeginTransaction("CreateAttributeType");
                //save the record to the database
                if(result.IsSuccess)
                    if(bIsUpdate)
                    {
                        result += type.Update();
                    }
                    else
                    {
                        result += type.Add();
                    }

                //if the result of the save is success then close the view, otherwise
                //display a messagebox showing that the save failed.
                if(result.IsSuccess)
                {
                    // After a successful commit the pending detail page removal is handled before
                    // the view closes.
                    result = type.CommitTransaction("CreateAttributeType");

                    // Check for Detail page removal
                    object PageToDelete = this.GetStateValue("PageToDelete");
                    if (PageToDelete != null && PageToDelete.ToString().Length > 0)
                        RemoveAgencyPageExtension(PageToDelete.ToString());

                    this.CloseModalView(true, treeNodeID);
                }
                else
                {
                    // Rollback happens before the message is shown, then ResultException is thrown
                    // so the caller sees the failure.
                    type.RollBackTransaction("CreateAttributeType");
                    IRoadway roadwayComp = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
                    string ErrorMsg = "";
                    string[] replacements = new string[1];
                    replacements[0] = type.Code;
                    Welririx.Core.ServerApplication.Strings.LoadLocalString(ref ErrorMsg, roadwayComp, "AttributeTypeCreationFailed", replacements);
                    this.OpenMessageBox( ErrorMsg );
                    throw new ResultException(result);
                }
            }
			return result;
		}

		#endregion Save & Close Business Rule(s)
	
		#region Event Handlers
		public Result AttributeTypeSelected()
		{
			Result result = Result.Success;
			IAttributeType type = (IAttributeType)CompList.GetByID(bo_AttributeType);
			// Re-applies field visibility whenever the data type dropdown changes.
			MorphPageAccordingToType(type.AttributeType);
			return result;
		}
		public Result CreateAttributeTypeCloseRule()
		{
			string treeNodeID = (string)this.GetStateValue("treeNodeID");
			return this.CloseModalView(true, treeNodeID);
		}
		#endregion EventHandlers
	
		#region Validation List Popup Methods

		public Result AttributeTypePopupSearch()
		{
			return CallChildApplet(
				"Welririx.AssetManagement.Roadway.AttributeTypePopupApplet",
				new EventDelegate(AttributeTypePopupClosed), 
				true	// single select
				);
		}
		
		public Result AttributeTypePopupClosed(params object[] val)
		{	
			Result result = Result.Success;

			// An empty array means the popup closed without a selection and nothing changes.
			if(val.Length > 0)
			{
				// Populate the AttributeType in Session with the key from the popup
				IAttributeType attrTypeTemplate = (IAttributeType)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeType");

				// val[0] must be a boxed int; any other type throws InvalidCastException.
				attrTypeTemplate.AttributeTypeKey = (int)val[0];
				result = attrTypeTemplate.LoadByKey();
				if (!result.IsNoDataFound)
				{
					// Use the Template as the AttributeTypeCollection
					IAttributeType attrType = (IAttributeType)this.NewComponent("Welririx.AssetManagement.Roadway.AttributeType");
					attrType.CopyFrom(attrTypeTemplate);

					// Null the key, as this is no longer a valid AttributeType in the database.
					attrType.AttributeTypeKey = 0;

					// clear the RoadwayType, as the roadway we're working with
					// may not be the same roadway type as the template.
					attrType.RoadwayType = null;

					// Remove the Element currently in AttributeTypeCollection
					IAttributeType currentAttrType = (IAttributeType)this.CompList.GetByID(
						bo_AttributeType);
					if (currentAttrType != null)
					{
						this.CompList.Remove(currentAttrType, bo_AttributeType);
					}
					
					// Add our processed element
					this.CompList.Add(attrType, bo_AttributeType);					
				}

			}
			return result;
		}

		public Result DetailPageAppletClosed(params object[] val)
		{
			Result result = Result.Success;
			IAttributeType type = (IAttributeType)CompList.GetByID(bo_AttributeType);
			if(val.Length > 0)
			{
				// val[1] is the popup's action code: 1 or 3 set the detail page; 4 also records,
				// in val[2], a page to remove when saving.
				if((int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Add || (int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Edit)
					type.DetailPage = (string)val[0];
				if((int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Delete)
				{
					//Delete selected button was used so clear the code and save the name of the 
					// page to delete in state
					type.DetailPage = (string) val[0];
					string pageToDelete = (string) val[2];
					// An empty name clears any earlier pending removal so a later save does not
					// act on it.
					if (pageToDelete.Length > 0)
						this.SaveStateValue("PageToDelete", val[2]);
					else
						this.ClearStateValue("PageToDelete");
				}
			}
			return result;
		}

		public Result CallDetailPagePopup()
		{
			return CallChildApplet(
				 "Welririx.AssetManagement.Roadway.DetailPageApplet", 
				  new EventDelegate(DetailPageAppletClosed),
				"Attribute",
				(IAttributeType)CompList.GetByID(bo_AttributeType));
		}

		[Obsolete("This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result result = Result.Success;

            return result;
		}

		/// <summary>
		/// Called when the user clicks the Search button to the right of the Validation List field.
		/// Calls the ValidationListPopupApplet to let them pick a validation list.
		/// </summary>
		/// <returns>A result object.</returns>
		public Result ValidationListPopup()
		{
			Result result = Result.Success;
			ITable table = (ITable)CompList.GetByID(bo_DBTable);
			result = result + CallChildApplet(
				"Welririx.AssetManagement.Roadway.ValidationListPopupApplet",
				new EventDelegate(OnReturnFromValidationListPopup),
				table.CommonID);
			return result;
		}

		/// <summary>
		/// Called when the ValidationListPopupApplet closes.
		/// </summary>
		/// <param name="parameter">An array of parameters returned from the popup.</param>
		/// <returns>Returns a Result object.</returns>
		public Result OnReturnFromValidationListPopup(params object[] parameter)
		{
			Result result = Result.Success;
			// Only an int in the first slot counts as a selection; a cancelled or empty return
			// leaves the table as it was.
			if(parameter != null && parameter.Length > 0 && parameter[0] is int)
			{
				// There is one selected from the popup.
				ITable table = (ITable)CompList.GetByID(bo_DBTable);
				table.Key = Converter.CastToInt(parameter[0]);
				result = result + table.LoadByKey();
				// The field shows the table's CommonID, which the save rule later reads to resolve
				// the key.
				result = result + this.SetControlValueContaining("ebDBTableID", table.CommonID);
			}
			return result;
		}
		#endregion Validation List Popup Methods

		/// <summary>
		/// Shows only the fields for the data type: ebDBTableID for LIST, EditBox1 for TEXT,
		/// DISTMARK and NUMBER, EditBox2 only for NUMBER, none for DATE. Unknown or empty types
		/// leave the visibility unchanged.
		/// </summary>
		public void MorphPageAccordingToType(string attributeType)
		{
			switch(attributeType)
			{
				case "DISTMARK":
				case "TEXT":
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("ebDBTableID", "Visible", false));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox1", "Visible", true));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox2", "Visible", false));
					break;

				case "NUMBER":
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("ebDBTableID", "Visible", false));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox1", "Visible", true));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox2", "Visible", true));
					break;

				case "DATE":
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("ebDBTableID", "Visible", false));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox1", "Visible", false));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox2", "Visible", false));
					break;

				case "LIST":
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("ebDBTableID", "Visible", true));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox1", "Visible", false));
					Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetControlAttribute("EditBox2", "Visible", false));
					break;

				default:
					break;
			}
		}
	}
}
