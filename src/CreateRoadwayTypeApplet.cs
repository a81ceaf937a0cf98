/*
 * Drives the modal dialog that creates or edits a roadway type. SetDefaultValues registers an
 * empty RoadwayType object in CompList under bo_RoadwayType, and InitView opens the dialog over
 * it, optionally after swapping in an existing object to edit. The save rule reads that same
 * object back, rejects a new type whose record already exists, and otherwise adds or updates it
 * inside a transaction before closing the dialog. The close rule shuts the dialog without saving.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateRoadwayTypeApplet : ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateRoadwayTypeApplet).FullName;
		#region Protected Constants
		/// <summary>
		/// Key under which the roadway type being edited is stored in and fetched from CompList;
		/// InitView, SetDefaultValues and the save rule must all use this same key.
		/// </summary>
		protected const string bo_RoadwayType = "RoadwayType";
		#endregion Protected Constants

		#region Protected Overridden Properties
		protected override string PageUrl
		{
			get { return this.PagePath + "/CreateRoadwayType.aspx"; }
		}
		#endregion Protected Overridden Properties

		#region Business Rules

        public CreateRoadwayTypeApplet()
        {
        }
		/// <summary>
		/// Called when the applet page is initially loaded. Performs initialization logic.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public override Result InitView()
		{
			Result result = Result.Success;
			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string headerString = "";
			Welririx.Core.ServerApplication.Strings.LoadLocalString(ref headerString, roadway, "CreateRoadwayTypeApplet_RoadwayTypeDefn");
			OpenModalWindow(PageUrl, 655, 236, headerString);
			return result;
		}

		/// <summary>
		/// Replaces the object registered by SetDefaultValues with the caller's roadway type, so
		/// the dialog and the save rule work on that object; if its key is above 1 the save becomes
		/// an update.
		/// </summary>
		public Result InitView(IRoadwayType rwType){
			IRoadwayType roRwType = (IRoadwayType)this.CompList.GetByID(bo_RoadwayType);
			this.CompList.Remove(roRwType, bo_RoadwayType);
			this.CompList.Add(rwType, bo_RoadwayType);
			return this.InitView();
		}

		/// <summary>
		/// Sets default values for the associated DataSource.
		/// </summary>
		/// <returns>Success or an error.</returns>
		protected override Result SetDefaultValues()
		{
			//initialize business objects
			Result result = base.SetDefaultValues();
			if (result.IsSuccess)
			{
				IRoadwayType roadwayType = (IRoadwayType)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayType");
				roadwayType.AutoLoad = false;
				roadwayType.ProcessCollectionsRecursively = true;
				this.CompList.Add(roadwayType, bo_RoadwayType);
			}

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			
			return result;
		}


		/// <summary>
		/// Enforces a business rule to save data.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result CreateRoadwayTypeSaveRule()
		{
			Result result = Result.Success;
			IRoadwayType rwType = (IRoadwayType)this.CompList.GetByID(bo_RoadwayType);
			bool update = false;
			// A key above 1 marks an existing record to update, and 0 or 1 a new one; for example
			// key 0 leads to Add and key 7 leads to Update.
			if (rwType.RoadwayTypeKey > 1)
			{
				update = true;
			}

			result = rwType.Inquire();
			// Only a new type is blocked when Inquire finds a match: the message is shown on the
			// code field and nothing is saved, while an update goes ahead whether or not a match
			// is found.
			if(update==false && !result.IsNoDataFound){
				IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				string nameAlreadyTakenString = "";
				Welririx.Core.ServerApplication.Strings.LoadLocalString(ref nameAlreadyTakenString, roadway, "CreateRoadwayTypeApplet_NameAlreadyTaken", rwType.RoadwayType);
				result = this.Page.AddCommand(new CmdSetValidationMsg("ebRWtypeCode", nameAlreadyTakenString));
			}
			else{
				// Audit fields are stamped for both add and update.
				rwType.AddedBy = this.CurrentUser.UserName;
				rwType.AddedDateTime = ServerApplication.GetDateNow();
				//need transaction processing so everything gets rolled back.
				result += rwType.BeginTransaction("CreateRoadwayType");
				if (result.IsSuccess)
				{
					if (update)
					{
						result += rwType.Update();
					}
					else
					{
						result += rwType.Add();
					}
				}
            
				if (result.IsSuccess)
				{
					result = rwType.CommitTransaction("CreateRoadwayType");
					//Close the modal window
					this.CloseModalView(true);
				}
				else
				{
					rwType.RollBackTransaction("CreateRoadwayType");
					IRoadway rw = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string creationFail = "";
					Welririx.Core.ServerApplication.Strings.LoadLocalString(ref creationFail, rw, "RoadwayTypeCreationFailed", rwType.RoadwayType);
					OpenMessageBox( creationFail );
					// After the rollback and message box, the failure is raised as an exception
					// carrying the combined result, so the dialog is not closed.
					throw new ResultException( result );
				}
			}
			return result;
		}

		/// <summary>
		/// Enforces a business rule that can close a modal window.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result CreateRoadwayTypeCloseRule()
		{
			return this.CloseModalView(true);
		}

		#endregion Business Rules
	}
}
