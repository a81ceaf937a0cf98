/*
 * Runs the modal dialog that adds or updates a marking type under a roadway type. SetDefaultValues
 * registers a new MarkingType and a Table component in CompList under the IDs "MarkingType" and
 * "Table", and every other method finds them by those IDs. InitView opens CreateMarkingType.aspx
 * and saves the tree node ID in state, which the save and close rules read back. The save rule
 * resolves the chosen validation table and, for a new record, checks for a duplicate code. It then
 * adds or updates inside a named transaction. Popup callbacks can replace the marking type with a
 * copy, set its detail page, or pick the validation table.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.MetaData;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateMarkingTypeApplet : ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateMarkingTypeApplet).FullName;
		protected const string bo_MarkingType = "MarkingType";
		protected const string bo_DBTable = "Table";
		/// <summary>
		/// Dialog page, resolved under PagePath and opened as a modal window by InitView.
		/// </summary>
		protected override string PageUrl { get { return this.PagePath + "/CreateMarkingType.aspx"; } }

		/// <summary>
		/// Clears only the two state keys this applet writes, then lets the base class clean up its
		/// own.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			this.ClearStateValue("treeNodeID");
			this.ClearStateValue("PageToDelete");
			base.CleanUpStateSettings();
		}
	
		#region Applet Namescope Methods

		/// <summary>
		/// Opens the 630x279 modal with a localized title and stores treeNodeID. The save rule
		/// parses the text after the first "." as the roadway type key, so "RT.12" gives 12. With
		/// no dot, IndexOf returns -1 and the whole string is parsed, so "12" also gives 12.
		/// </summary>
		public Result InitView(string treeNodeID)
		{
			Result result = Result.Success;
			IRoadway roadway = (IRoadway)NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string title = "";
			Strings.LoadLocalString(ref title, roadway, "CreateMarkingTypeApplet_MarkingTypeDef", new string[0]);
			OpenModalWindow(this.PageUrl, 630, 279, title);
			SaveStateValue("treeNodeID",treeNodeID);
			return result;
		}

		/// <summary>
		/// Swaps the registered marking type for the caller's object under the same ID before
		/// opening the dialog. All later rules therefore work on newMarkingType.
		/// </summary>
		public Result InitView(string treeNodeID, IMarkingType newMarkingType)
		{
			IMarkingType markingType = (IMarkingType)this.CompList.GetByID(bo_MarkingType);
			this.CompList.Remove(markingType, bo_MarkingType);
			this.CompList.Add(newMarkingType, bo_MarkingType);

			return this.InitView(treeNodeID);
		}
		
		/// <summary>
		/// Registers the components only when the base defaults succeed. The marking type has
		/// AutoLoad off and recursive collection processing on. The table is added by its type
		/// name.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				IMarkingType markingType = (IMarkingType)NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
				markingType.AutoLoad = false;
				markingType.ProcessCollectionsRecursively = true;
				this.CompList.Add(markingType, bo_MarkingType);
				this.CompList.Add("Welririx.MetaData.Table", bo_DBTable);
			}
			return result;
		}

		/// <summary>
		/// Keys the table by the marking type's ValidationList and loads it, adding the load result
		/// to the returned Result.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			IMarkingType markingType = (IMarkingType)this.CompList.GetByID(bo_MarkingType);
			ITable dbTable = (ITable)this.CompList.GetByID(bo_DBTable);
			dbTable.Key = markingType.ValidationList;
			result += dbTable.Load();

			return result;
		}

		public Result CreateMarkingTypeSaveRule()
		{
			string treeNodeID = (string)this.GetStateValue("treeNodeID");
			
			Result result = Result.Success;
			IMarkingType markingType = (IMarkingType)CompList.GetByID(bo_MarkingType);
			ITable dbTable = (ITable)this.CompList.GetByID(bo_DBTable);
			// Resets to 0 first, so an empty table ID, a failed load or no data leaves the marking
			// type with no validation list.
			markingType.ValidationList = 0;
			if (dbTable.CommonID.Length > 0)
			{
				result += dbTable.LoadByID();
				if (result.IsSuccess && !result.IsNoDataFound)
				{
					markingType.ValidationList = dbTable.Key;
				}
			}
			bool update = false;
			bool duplicate = false;

			// A key above 1 takes the update path. A key of 0 or 1 is treated as new and goes
			// through the duplicate-code check.
			if (markingType.MarkingKey > 1)
			    update = true;
			else //check for duplicate Code for new marking type.
			{
				IMarkingTypeCollection typeCol = (IMarkingTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.MarkingTypeCollection");				
				typeCol.RoadwayType = int.Parse(treeNodeID.Substring(treeNodeID.IndexOf(".") + 1));
				result += typeCol.Load();
				// Compares the code against every marking type loaded for this roadway type. Any
				// exact, case-sensitive match marks it as a duplicate.
				foreach (IMarkingType mt in typeCol)
				{
					if (mt.Code == markingType.Code)
					{
						duplicate = true;
					}
				}
			}

			// The roadway type key is set on both the add and update paths, using the same parse
			// as above.
			markingType.RoadwayType.RoadwayTypeKey = int.Parse(treeNodeID.Substring(treeNodeID.IndexOf(".") + 1));
			//refresh the page so the control values on the page will show the update
			if (!update && duplicate != false)
			{
				IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				string message = "";
				string[] codes = new string[] {markingType.Code};
				Strings.LoadLocalString(ref message, roadway, "CreateMarkingTypeApplet_CodeAlreadyTaken", codes);
				result = Page.AddCommand(new CmdSetValidationMsg("ebMRKtypeCode", message));
			}
			else
			{
				// Add or Update runs only if the transaction began, and both use the same
				// transaction name for commit and rollback.
				result += markingType.BeginTransaction("CreateMarkingType");
				if (result.IsSuccess)
				{
					if (update)
					{
						result += markingType.Update();
					}
					else
					{
						result += markingType.Add();
					}
				}

				if (result.IsSuccess)
				{
					// The commit result replaces the accumulated result rather than adding to it.
					result = markingType.CommitTransaction("CreateMarkingType");

					// Remove PageNameExtension as it may have been typed in, but
					// it will already be an extension of the new page.
					object oPageToDelete = this.GetStateValue("PageToDelete");
					// PageToDelete is only set by DetailPageAppletClosed in CREATENEW mode, and
					// only when a non-empty name was returned.
					if ( oPageToDelete != null && ((string)oPageToDelete).Length > 0 )
						this.RemoveAgencyPageExtension((string)oPageToDelete);

					// If successful complete the Applet

					this.CloseModalView(true, treeNodeID);
				}
				else
				{
					// if not successful roll back the transaction and return an error
					markingType.RollBackTransaction("CreateMarkingType");
					// After the rollback and message box, a ResultException is thrown, so callers
					// never get a failure result from this method by return.
					IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string message = "";
					string[] codes = new string[] {markingType.Code};
					Strings.LoadLocalString(ref message, roadway, "MarkingTypeCreationFailed", codes);
					this.OpenMessageBox(message);
					throw new ResultException(result);
				}
			}
			return result;
		}

		/// <summary>
		/// Closes the modal and passes back the stored tree node ID, the same way a successful save
		/// does.
		/// </summary>
		public Result CreateMarkingTypeCloseRule()
		{
			string treeNodeID = (string)this.GetStateValue("treeNodeID");
			return this.CloseModalView(true, treeNodeID);
		}
		
		public Result MarkingTypePopupSearch()
		{
			// Opens the marking type search popup with the argument true and routes its return
			// values to MarkingTypePopupClosed.
			return CallChildApplet("Welririx.AssetManagement.Roadway.MarkingTypePopupApplet", new EventDelegate(this.MarkingTypePopupClosed), new object[]{true});
		}

		/// <summary>
		/// val[0] must be an int marking key. The loaded type is copied into a new component with
		/// MarkingKey 0 and RoadwayType null, so the save rule treats the copy as new and checks
		/// its code for duplicates.
		/// </summary>
		public Result MarkingTypePopupClosed(params object[] val)
		{ 
			Result result = Result.Success;
			if (val.Length > 0)
			{
				IMarkingType markingType = (IMarkingType)NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
				markingType.MarkingKey = (int)val[0];
				result = markingType.LoadByKey();

				// The registered marking type is replaced unless the load reports no data.
				if (!result.IsNoDataFound)
				{
					IMarkingType newMarkingType = (IMarkingType)NewComponent("Welririx.AssetManagement.Roadway.MarkingType");
					newMarkingType.CopyFrom(markingType);
					newMarkingType.MarkingKey = 0;
					newMarkingType.RoadwayType = null; 
					IMarkingType currentMarkingType = (IMarkingType)this.CompList.GetByID(bo_MarkingType);
					if ( currentMarkingType!=null )
					    this.CompList.Remove(currentMarkingType, bo_MarkingType);
					this.CompList.Add(newMarkingType, bo_MarkingType);
				}
			}
			return result;
		}

		/// <summary>
		/// DetailPageAppletClosed() 
		/// closes Detail Page and processes return parameters
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result DetailPageAppletClosed(params object[] val)
		{
			Result result = Result.Success;

			// Just get the component so it can be populated
			IMarkingType theMarkingType = (IMarkingType)this.CompList.GetByID(bo_MarkingType);

			if (val.Length > 0)
			{
				// val[1] carries a PageResultState as an int. AGENCY_EXTENSION and BUILTIN only
				// set DetailPage. CREATENEW also reads val[2] as the page to delete, and an empty
				// string clears the stored name. A non-empty val therefore needs at least two
				// elements, or three for CREATENEW.
				if ((int)val[1] == (int)PageResultState.AGENCY_EXTENSION || (int)val[1] == (int)PageResultState.BUILTIN)
				{
					theMarkingType.DetailPage   = (string) val[0];
				}

				// process return value for Create New Agency Extension Mode
				if ((int)val[1] == (int)PageResultState.CREATENEW)
				{
					theMarkingType.DetailPage   = (string) val[0];
					if ( ((string)val[2]).Length > 0 )
						this.SaveStateValue("PageToDelete", val[2]);
					else
						this.ClearStateValue("PageToDelete");
				}

			}
			return result;
		}

		/// <summary>
		/// CallDetailPagePopup()
		/// calls the detail page applet for the marking type
		/// </summary>
		/// <returns>Result.Success or Failure</returns>
		public Result CallDetailPagePopup() 				
		{
			// Passes "Marking" and the current marking type to the detail page applet, with
			// DetailPageAppletClosed as the callback.
			return CallChildApplet("Welririx.AssetManagement.Roadway.DetailPageApplet", new EventDelegate(this.DetailPageAppletClosed), new object[]{"Marking", (IMarkingType)this.CompList.GetByID(bo_MarkingType)});
		}

		/// <summary>
		/// RemoveAgencyPageExtension()
		/// </summary>
		/// <param name="PageClass"></param>
		/// <returns>Result indicating success/failure</returns>
		[Obsolete("This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result result = Result.Success;
			return result;
		}
		/// <summary>
		/// Passes the table's current CommonID as the popup's only argument and adds the call
		/// result to Success.
		/// </summary>
		public Result ValidationListPopup()
		{
			Result result = Result.Success;
			ITable dbTable = (ITable)this.CompList.GetByID(bo_DBTable);
			result = result + CallChildApplet("Welririx.AssetManagement.Roadway.ValidationListPopupApplet", new EventDelegate(this.OnReturnFromValidationListPopup), new object[]{dbTable.CommonID});
			return result;
		}

		/// <summary>
		/// OnReturnFromValidationListPopup processes returned parameters from
		/// the executed popup applet
		/// </summary>
		/// <param name="parameter">array of returned parameters, the first array item must contain the validation list key property</param>
		/// <returns>Result OK or not</returns>
		public Result OnReturnFromValidationListPopup(params object[] parameter)
		{
			Result result = Result.Success;
			// The returned parameters are used only when the first one is an int. The table is
			// reloaded by that key, and its CommonID is written into the control whose ID contains
			// "ebDBTableID".
			if (parameter != null && parameter.Length > 0 && parameter[0] is int)
			{
				// Populate the dbTable key
				// using the returned value
				ITable dbTable  = (ITable)this.CompList.GetByID(bo_DBTable);
				dbTable.Key = Converter.CastToInt(parameter[0]);
				result += dbTable.LoadByKey();
				
				// populate the edit box on the panel
				result += this.SetControlValueContaining("ebDBTableID", dbTable.CommonID);
			}						
			return result;
		}

		#endregion
	}
}
