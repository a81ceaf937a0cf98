using System;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.AssetManagement;
using Welririx.AssetManagement.Roadway;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>
	/// Child applet that edits one IAssetType, kept in CompList under "AssetType". It saves that
	/// type at the roadway type level taken from the selected tree node.
	/// </summary>
	public class CreateAssetTypeApplet : Welririx.UI.Web.ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateAssetTypeApplet).FullName;

		#region Constants

		protected const string bo_AssetType = "AssetType";
		protected const string m_typesList = "RoadwayAssetTypes";

		#endregion

		#region Protected Methods

		/// <summary>
		/// The URL of the page shown by this applet.
		/// </summary>
		protected override string PageUrl
		{
			get { return PagePath + "/CreateAssetType.aspx"; }
		}

		/// <summary>
		/// Just to make sure we don't leave any trash in the state.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// there are no applet states to save for a P_ or S_ state in this applet so delete the ones on the stack.
			ClearStateValue("treeNodeID");
			ClearStateValue("updExisting");
			ClearStateValue("PageToDelete");
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Instantiates a new IAssetType and places it in the Applet's CompList as "AssetType".
		/// </summary>
		/// <returns>The default settings for this Applet.</returns>
		protected override Welririx.Core.Result SetDefaultValues()
		{
			Welririx.Core.Result result = base.SetDefaultValues();

			if (result.IsSuccess)
			{
				Welririx.AssetManagement.Roadway.IAssetType assetType = (Welririx.AssetManagement.Roadway.IAssetType)this.NewComponent("Welririx.AssetManagement.Roadway.AssetType");
				// The component is filled by a later copy or load, not by its own automatic load.
				assetType.AutoLoad = false; //don't autoload
				assetType.ProcessCollectionsRecursively = true;

				// Every other method finds the type through this "AssetType" id, so the id must
				// stay the same everywhere.
				this.CompList.Add(assetType, bo_AssetType);
			}

			return result;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The Constructor for this applet.
		/// </summary>
		public CreateAssetTypeApplet():base()
		{
		}

		/// <summary>
		/// Opens the applet inside of a modal window.
		/// </summary>
		/// <param name="treeNodeID">The asset type currently selected when the "Create Base Asset Type" button was clicked.</param>
		/// <returns></returns>
		public Welririx.Core.Result InitView(string treeNodeID)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			IRoadway roadway = (IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
			string modalTitle = "";
			ServerApplication.Strings.LoadLocalString(ref modalTitle, roadway, "CreateAssetTypeApplet_TypeDef");
			this.OpenModalWindow(this.PageUrl, 660, 400, modalTitle);

			this.SaveStateValue("treeNodeID", treeNodeID);
			this.SaveStateValue("updExisting", false);
			return result;
		}

		/// <summary>
		/// Opens the applet inside of a modal window and sets up the new asset type to be an update of asset type passed in.
		/// </summary>
		/// <param name="treeNodeID">The asset type currently selected when the "Create Base Asset Type" button was clicked.</param>
		/// <returns></returns>
		public Welririx.Core.Result InitView(string treeNodeID, Welririx.AssetManagement.Roadway.IAssetType sourceType)
		{
			Welririx.Core.Result result = Welririx.Core.Result.Success;
			
			// Swaps the default component for the passed-in type, so the save rule updates that
			// instance instead of adding a new one.
			Welririx.AssetManagement.Roadway.IAssetType assetType = (Welririx.AssetManagement.Roadway.IAssetType)this.CompList.GetByID(bo_AssetType);
			this.CompList.Remove(assetType, bo_AssetType);
			this.CompList.Add(sourceType, bo_AssetType);

			// InitView(string) sets updExisting to false. This overload runs it first and then
			// sets the flag to true; reversing the order would turn an update into an add.
			result = InitView(treeNodeID);

			this.SaveStateValue("updExisting", true);
			return result;
		}

		/// <summary>
		/// Initial laod of the page.
		/// </summary>
		/// <returns></returns>
		protected override Welririx.Core.Result InitialLoad()
		{
			var assetList = ServerApplication.Resolve<Welririx.AssetManagement.IAssetList>();
			assetList.ListId = m_typesList;
			var assetTypeList = assetList.CreateAssetTypeList().PurchasedAssetTypes;
			// When the list is empty, the drop-down keeps its existing items.
			if (assetTypeList.Count() > 0)
			{
				CreateAssetType page = (CreateAssetType)this.Page;
				page.AssetTypeBox.Items.Clear();
				foreach (var t in assetTypeList)
				{
					var new_dd_item = new DropDownItem(t.FullDisplayName, t.AssetType.ToString(), "");
					page.AssetTypeBox.Items.Add(new_dd_item);
				}
				// The blank entry with value "1" is appended last and made the default, so no
				// asset type is preselected.
				var blank_dd_item = new DropDownItem("", "1", "");
				page.AssetTypeBox.Items.Add(blank_dd_item);
				page.AssetTypeBox.DefaultValue = "1";
			}
			return Result.Success;
		}

		/// <summary>
		/// The save rule for this applet.
		/// </summary>
		/// <returns></returns>
		public Welririx.Core.Result CreateAssetTypeSaveRule()
		{
			//grab the selected treenode in state
			string sTreeNodeID = (string)GetStateValue("treeNodeID");
			Welririx.Core.Result result = Welririx.Core.Result.Success;

			//retrieve the IAssetType from the applet's CompList
			Welririx.AssetManagement.Roadway.IAssetType newAssetType = (Welririx.AssetManagement.Roadway.IAssetType)this.CompList.GetByID(bo_AssetType);

			//set the applet in state appropriately and append the sTreeNodeID's type to the AssetTypeCollection's RoadwayType
			//determined by which tree node is selected when the new asset type is created.

			bool updExisting = (bool)GetStateValue("updExisting");

			bool assetAlreadyAttachedToType = false;
			if (!updExisting)
			{
				Welririx.AssetManagement.Roadway.IAssetTypeCollection assetTypeCollectionCheck = (Welririx.AssetManagement.Roadway.IAssetTypeCollection)this.NewComponent("Welririx.AssetManagement.Roadway.AssetTypeCollection");
				// The roadway type is the text after the first "." in the node id. For example,
				// "R.12" gives 12. With no ".", IndexOf returns -1 and the whole id is parsed.
				// Input that is not numeric throws FormatException.
				assetTypeCollectionCheck.RoadwayType = Int32.Parse(sTreeNodeID.Substring(sTreeNodeID.IndexOf(".") + 1));
				assetTypeCollectionCheck.AssetTypeKey = newAssetType.AssetTypeKey;
				// Looks for an existing link between this asset type key and the roadway type. Any
				// match blocks the add below.
				result += assetTypeCollectionCheck.Load();
				//check to see if this AssetType has already been attached to this level in the tree.
				if (assetTypeCollectionCheck.Count > 0)
				{
					assetAlreadyAttachedToType = true;
				}
			}


			// The roadway type is always taken from the tree node, even for updates and copied
			// types, whose RoadwayType was reset to 0.
			newAssetType.RoadwayType = Int32.Parse(sTreeNodeID.Substring(sTreeNodeID.IndexOf(".") + 1));

			if (!updExisting && assetAlreadyAttachedToType != false)
			{
				//throw an error that this type is already attached
				Welririx.AssetManagement.Roadway.IRoadway roadway = (Welririx.AssetManagement.Roadway.IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
				string assetExists = "";
				ServerApplication.Strings.LoadLocalString(ref assetExists, roadway, "CreateAssetTypeApplet_AssetDefined");
				// This replaces the accumulated result with the outcome of showing the message, so
				// no add is attempted.
				result = ((CreateAssetType)this.Page).AddCommand(new CmdSetValidationMsg("ddbAssetTypes", assetExists));
			}
			else
			{
				// The add or update and the commit share the "UpdateMarkingType" transaction name.
				// On any failure the same name is rolled back.
				result += newAssetType.BeginTransaction("UpdateMarkingType");
				if (result.IsSuccess)
				{
					if (updExisting)
					{
						result += newAssetType.Update();
					}
					else
					{
						result += newAssetType.Add();
					}
				}
				if (result.IsSuccess)
				{
					// Assignment rather than +=, so the commit outcome alone decides what this
					// method returns.
					result = newAssetType.CommitTransaction("UpdateMarkingType");

					// Remove the old agency-defined page this type replaced, if any.
					object o_Page = GetStateValue("PageToDelete");
					// Runs only when DetailPageAppletClosed stored a non-empty page name for
					// option 4.
					if (o_Page != null)
					{
						if (((string)o_Page).Length > 0)
							RemoveAgencyPageExtension((string)o_Page);
					}

					this.CloseModalView(true, sTreeNodeID);

				}
				else
				{
					// Every failure after BeginTransaction is reported with the
					// "AssetTypeAttached" message, whatever the actual cause.
					newAssetType.RollBackTransaction("UpdateMarkingType");
					//throw an error that this type is already attached
					
					Welririx.AssetManagement.Roadway.IRoadway roadway = (Welririx.AssetManagement.Roadway.IRoadway)this.NewComponent("Welririx.AssetManagement.Roadway.Roadway");
					string assetExists = "";
					string[] parms = { newAssetType.AssetTypeKey_Reference.Description };
					ServerApplication.Strings.LoadLocalString(ref assetExists, roadway, "AssetTypeAttached", parms);

					this.OpenMessageBox(assetExists);

					return result;
				}
			}

			return result;
		}

		/// <summary>
		/// Closes the modal window and returns the result.
		/// </summary>
		/// <returns></returns>
		public Welririx.Core.Result CreateAssetTypeCloseRule()
		{
			//grab the selected treenode in state
			string sTreeNodeID = (string)GetStateValue("treeNodeID");
			return this.CloseModalView(true, sTreeNodeID);
		}

		/// <summary>
		/// Searches for Asset Types that have been marked up.  If one is selected it is added to the CompList
		/// and will update the current asset type.  It will not overwrite the RoadType column so the new sub-type 
		/// will be added at the correct level in the tree.
		/// </summary>
		/// <returns></returns>
		public Welririx.Core.Result AssetTypePopupSearch()
		{
			return this.CallChildApplet(
				"Welririx.AssetManagement.Roadway.AssetTypePopupApplet",
				new EventDelegate(this.AssetTypePopupClosed), true);
		}


		/// <summary>
		/// Called when the asset popup closes.  Retrieves the asset type passed back from the popup
		/// and adds a copy of the asset type (not connected to a collection at the Road Type Level) to the CompList.
		/// Called by AssetTypePopupSearch()
		/// </summary>
		/// <param name="val">Contains a single item that is the found asset type key.</param>
		/// <returns></returns>
		public Welririx.Core.Result AssetTypePopupClosed(params object[] val)
		{
			Result result = Result.Success;
			// An empty array means the popup closed with nothing chosen, and CompList is left
			// unchanged.
			if (val.Length > 0)
			{
				Welririx.AssetManagement.Roadway.IAssetType sourceType = (Welririx.AssetManagement.Roadway.IAssetType)this.NewComponent("Welririx.AssetManagement.Roadway.AssetType");
				sourceType.AssetTypeKey = (int)val[0];
				result = sourceType.LoadByKey();
				// Any result other than no-data is treated as a successful load, and the copy is
				// made.
				if (!result.IsNoDataFound)
				{
					Welririx.AssetManagement.Roadway.IAssetType newAssetType = (Welririx.AssetManagement.Roadway.IAssetType)this.NewComponent("Welririx.AssetManagement.Roadway.AssetType");
					newAssetType.CopyFrom(sourceType);
					// Key 0 makes the save insert a new row instead of changing the source type.
					newAssetType.AssetTypeKey = 0; //give it a new id so it will be inserted in the Update()
					// RoadwayType is cleared here and set from the tree node at save time.
					newAssetType.RoadwayType = 0; //reset the roadway type.
					Welririx.AssetManagement.Roadway.IAssetType newAssetTypeRemove = (Welririx.AssetManagement.Roadway.IAssetType)this.CompList.GetByID(bo_AssetType);
					// Removes any current "AssetType" entry first so CompList holds at most one.
					if(!object.ReferenceEquals(newAssetTypeRemove,null))
					{
						this.CompList.Remove(newAssetTypeRemove, bo_AssetType);
					}
					this.CompList.Add(newAssetType, bo_AssetType);
				}
			}

			return result;
		}

		/// <summary>
		/// Called when the detail page popup closes.  Retrieves string passed back from the popup
		/// and sets the current asset type to the applet comp.
		/// Called by CallDetailPagePopup()
		/// </summary>
		/// <param name="val">The detail page, the selected option and the page to delete.</param>
		/// <returns></returns>
		public Welririx.Core.Result DetailPageAppletClosed(params object[] val)
		{
			Result result = Result.Success;
			Welririx.AssetManagement.Roadway.IAssetType newAssetType = (Welririx.AssetManagement.Roadway.IAssetType)this.CompList.GetByID(bo_AssetType);
			// val[1] selects the action. Options 1 and 3 set only DetailPage. Option 4 also
			// records val[2] as the page to delete, or clears it when empty. Other values change
			// nothing. The casts assume val holds string, int, string.
			if (val.Length > 0)
			{
				if ((int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Add || (int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Edit)
				{
					newAssetType.DetailPage = (string)val[0];
				}
				if ((int)val[1] == (int)Enumerators.eDetailPageUpdateActions.Delete)
				{
					newAssetType.DetailPage = (string)val[0];
					if (((string)val[2]).Length > 0)
						this.SaveStateValue("PageToDelete", val[2]);
					else
						this.ClearStateValue("PageToDelete");
				}
			}

			return result;
		}

		/// <summary>
		/// Passes the current asset type to DetailPageApplet under "Asset". The choice comes back
		/// through DetailPageAppletClosed.
		/// </summary>
		public Welririx.Core.Result CallDetailPagePopup()
		{
			return CallChildApplet ("Welririx.AssetManagement.Roadway.DetailPageApplet", new EventDelegate(this.DetailPageAppletClosed), "Asset", (Welririx.AssetManagement.Roadway.IAssetType)this.CompList.GetByID(bo_AssetType));
		}

		/// <summary>
		/// Formerly removed an agency defined page; it no longer does anything.
		/// </summary>
		/// <param name="PageClass"></param>
		/// <returns></returns>
		[Obsolete("This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Welririx.Core.Result RemoveAgencyPageExtension(string PageClass)
		{
			return Result.Success;
		}
		#endregion
	}
}
