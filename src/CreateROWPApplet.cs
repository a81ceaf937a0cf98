using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Child applet behind the right-of-way position dialog; the position being edited lives in CompList
	/// under bo_ROWP and the tree node it was opened from is kept in state.
	/// </summary>
	public class CreateROWPApplet : ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateROWPApplet).FullName;
		#region Protected Constants
		protected const string bo_ROWP = "ROWP";
		#endregion Protected Constants

		#region Protected Overridden Properties
		protected override string PageUrl
		{
			get { return this.PagePath + "/CreateROWP.aspx"; }
		}
		#endregion Protected Overridden Properties

		#region Business Rules

		protected override void CleanUpStateSettings()
		{
			// treeNodeID is cleared here because it was saved in InitView and is needed until the
			// dialog closes.
			ClearStateValue("treeNodeID");

			base.CleanUpStateSettings();
		}

        public CreateROWPApplet()
        {
        }
		/// <summary>
		/// Called when the applet page is initially loaded. Performs initialization logic.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result InitView(string treeNodeID)
		{
			Result result = Result.Success;
			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string headerString = "";
			Welririx.Core.ServerApplication.Strings.LoadLocalString(ref headerString, roadway, "CreateROWPApplet_CheckPostnDefn");
			OpenModalWindow(PageUrl, 615, 246, headerString);
			// The tree node is needed by the save and close rules to find the roadway type and
			// parent, and to refresh that node on close.
			SaveStateValue("treeNodeID", treeNodeID);
			return result;
		}

		/// <summary>
		/// Replaces the default ROWP with the one passed in so an existing position is edited.
		/// </summary>
		public Result InitView(string treeNodeID, IRoadwayROWP rowpType){
			IRoadwayROWP roROWP = (IRoadwayROWP)this.CompList.GetByID(bo_ROWP);
			this.CompList.Remove(roROWP, bo_ROWP);
			this.CompList.Add(rowpType, bo_ROWP);
			return this.InitView(treeNodeID);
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
				IRoadwayROWP rowpType = (IRoadwayROWP)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				rowpType.AutoLoad = false;
				rowpType.ProcessCollectionsRecursively = true;
				this.CompList.Add(rowpType, bo_ROWP);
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
		public Result CreateROWPSaveRule()
		{
			string parent = (string)GetStateValue("treeNodeID");
			Result result = Result.Success;
			bool valid = true;
			IRoadwayROWP rowpType = (IRoadwayROWP)this.CompList.GetByID(bo_ROWP);
			
			//first check if reverse ROWP is valid
			if (rowpType.ReverseROWP.Length>0){
				IRoadwayROWP checkRevr = (IRoadwayROWP)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				checkRevr.ROWP = rowpType.ReverseROWP;
				result = checkRevr.Load();
				//see an invalid ROWP is not allowed
				if (result.IsNoDataFound){
					IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string rowpInvalid = "ROWPInvalid";
					Welririx.Core.ServerApplication.Strings.LoadLocalString(ref rowpInvalid, roadway, rowpInvalid);
					result += SetValidationMessage("ebReverseROWP", rowpInvalid);
					// valid stays false so nothing is saved, but the steps below still run.
					valid = false;
				}
			}
		
				bool update = false;
				if (rowpType.ROWPKey > 1)
				{
					update = true;
				}
				//Set roadway type key
				if (parent.LastIndexOf(".")==4){
					rowpType.RoadwayType.RoadwayTypeKey = int.Parse(parent.Substring(parent.IndexOf(".") + 1));
				}else{
					rowpType.RoadwayType.RoadwayTypeKey = int.Parse(parent.Substring(5,parent.LastIndexOf(".")-5));
					rowpType.ROWPParent.ROWPKey =int.Parse(parent.Substring(parent.LastIndexOf(".") + 1));
				}
				
				// if  (button Create  OR key  not set)  and  key record found,  message  code exists
				IRoadwayROWP defTest =(IRoadwayROWP)this.NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				// The duplicate check matches on code and roadway type, so the same code may exist
				// under another roadway type.
				defTest.ROWP = rowpType.ROWP;
				defTest.RoadwayType = rowpType.RoadwayType;
				result = defTest.Inquire();
				
				if (valid)
				{
					// Only a new position is refused on a match; an update keeps its own code.
					if(update==false && !result.IsNoDataFound){
						IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
						string rowpExists = "";
						Welririx.Core.ServerApplication.Strings.LoadLocalString(ref rowpExists, roadway, "CreateROWPApplet_CodeExists", rowpType.ROWP);
						// The message is attached to ebELMtypeCode.
						result = this.Page.AddCommand(new CmdSetValidationMsg("ebELMtypeCode", rowpExists));
					}
					else{
									
						rowpType.AddedBy = this.CurrentUser.UserName;
						rowpType.AddedDateTime = ServerApplication.GetDateNow();
            
						//need transaction processing so everything gets rolled back.
						result += rowpType.BeginTransaction("CreateROWP");
						if (result.IsSuccess)
						{
							if (update)
							{
								result += rowpType.Update();
							}
							else
							{
								result += rowpType.Add();
							}
						}
            
						if (result.IsSuccess)
						{
							result = rowpType.CommitTransaction("CreateROWP");
							//Close the modal window
							this.CloseModalView(true, parent);
						}
						else
						{
							rowpType.RollBackTransaction("CreateROWP");
							IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
							string creationFail = "";
							Welririx.Core.ServerApplication.Strings.LoadLocalString(ref creationFail, roadway, "ROWPTypeCreationFailed", rowpType.ROWP);
							OpenMessageBox( creationFail );
							// Rolled back and reported, then rethrown so the caller still sees the
							// failure.
							throw new ResultException( result );
						}
					}
				}
			return result;
		}

		/// <summary>
		/// Enforces a business rule that can close a modal window.
		/// </summary>
		/// <returns>Success or an error.</returns>
		public Result CreateROWPCloseRule()
		{
			string parent = (string)GetStateValue("treeNodeID");
			return this.CloseModalView(true, parent);
		}
		#endregion Business Rules

		#region ROWP Popup

		public Result ROWPPopupSearch()
		{
			return this.CallChildApplet("Welririx.AssetManagement.Roadway.ROWPPopupApplet",
			                              new EventDelegate(ROWPPopupClosed),
			                              new object[]{true});
		}

		/// <summary>
		/// Callback from the ROWP popup; val[0] is the chosen ROWP key, and an empty array changes
		/// nothing.
		/// </summary>
		public Result ROWPPopupClosed(params object[] val)
		{
			Result result = Result.Success;
			if (val.Length > 0)
			{
				IRoadwayROWP rowp = (IRoadwayROWP)NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
				rowp.ROWPKey = (int)val[0];
				result = rowp.LoadByKey();

				//figure out where we are coming from
				if (this.VContext.SourceID.Equals("ebReverseROWP"))
				{
					IRoadwayROWP rowPType = (IRoadwayROWP)this.CompList.GetByID(bo_ROWP);
					rowPType.ReverseROWP = rowp.ROWP;
				}
				else if (!result.IsNoDataFound)
				{
					// Otherwise the chosen position becomes a template: key 0 makes the save an
					// Add, and the roadway type is cleared so the save rule sets it from the tree
					// node.
					IRoadwayROWP rowPType = (IRoadwayROWP)NewComponent("Welririx.AssetManagement.Roadway.RoadwayROWP");
					rowPType.CopyFrom(rowp);
					rowPType.ROWPKey = 0;
					rowPType.RoadwayType = null;

					IRoadwayROWP oldrowPType = (IRoadwayROWP)this.CompList.GetByID(bo_ROWP);
					if (oldrowPType != null)
						this.CompList.Remove(oldrowPType, bo_ROWP);
					this.CompList.Add(rowPType, bo_ROWP);
				}
				
			}

			return result;
		}
		#endregion ROWP Popup
	}
}
