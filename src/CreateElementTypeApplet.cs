using System;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.MetaData;

namespace Welririx.AssetManagement.Roadway
{
	public class CreateElementTypeApplet : ChildVisualApplet
	{
		public static readonly string AppletName = typeof(CreateElementTypeApplet).FullName;
		protected const string bo_ElementType	= "ElementType";			// stores a Welririx.AssetManagement.Roadway.ElementType object
		protected const string bo_DBTable		= "Table";					// stores a Welririx.MetaData.Table object

		protected override string PageUrl
		{
			get { return PagePath + "/CreateElementType.aspx"; }
		}

		/// <summary>
		/// Both state values are cleared so a later dialog does not reuse a stale tree node or
		/// delete a page left from an earlier session.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			ClearStateValue("treeNodeID");

			//a new state (string) to store Page (file) to delete, when user selects to not use custom page
			ClearStateValue("PageToDelete");

			base.CleanUpStateSettings();
		}

		public CreateElementTypeApplet()
		{
		}

		public Result InitView(string treeNodeID)
		{
			Result returnValue = Result.Success;
			IRoadway roadway = NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName) as IRoadway;
			string headerTitle = "";
			ServerApplication.Strings.LoadLocalString(ref headerTitle, roadway, "CreateElementTypeApplet_ElementTypeDef");
			OpenModalWindow(PageUrl, 660, 329, headerTitle);
			SaveStateValue("treeNodeID", treeNodeID);
			return returnValue;
		}

		public Result InitView(string treeNodeID, IElementType elType)
		{
			// A copied element type replaces the default one created by SetDefaultValues before
			// the dialog opens.
			IElementType currentElementType = (IElementType)CompList.GetByID(bo_ElementType);
			CompList.Remove(currentElementType, bo_ElementType);
			CompList.Add(elType, bo_ElementType);
			return InitView(treeNodeID);
		}

		protected override Result SetDefaultValues()
		{
			Result returnValue = base.SetDefaultValues();
			if (returnValue.IsSuccess)
			{
				IElementType elementType = (IElementType)NewComponent(typeof(Welririx.AssetManagement.Roadway.ElementType).FullName);
				elementType.AutoLoad = false;
				elementType.ProcessCollectionsRecursively = true;
				CompList.Add(elementType, bo_ElementType);
				CompList.Add(typeof(Welririx.MetaData.Table).FullName, bo_DBTable);
				
			}
			return returnValue;
		}

		protected override Result InitialLoad()
		{
			Result returnValue = Result.Success;
			IElementType elementType = (IElementType)CompList.GetByID(bo_ElementType);
			ITable table = (ITable)CompList.GetByID(bo_DBTable);
			// The validation list key of the element type selects which table is loaded for
			// display; a new element type uses its default key.
			table.Key = elementType.ValidationList;
			returnValue += table.Load();

			return returnValue;
		}

		/// <summary>
		/// Rule that will be executed when the applets receives 
		/// the event <b>SAVE</b> from the client.
		/// </summary>
		/// <remarks>
		/// Server rules are functions that perform shared application 
		/// logic. Rules are assigned to events that occur on a client.
		/// <para>Occuring events can propagate to server side for server rule execution.</para>
		/// <para>You define server rules in the applet class file. <b>&lt;==</b></para>
		/// <list type="">
		/// <para>Do not changed the function name.</para>
		/// </list>
		/// </remarks>
		public Result CreateElementTypeSaveRule()
		{
			string treeNodeID = (string)GetStateValue("treeNodeID");
			Result returnValue = Result.Success;
			IElementType elementType = (IElementType)CompList.GetByID(bo_ElementType);
			ITable table = (ITable)CompList.GetByID(bo_DBTable);
			// The validation list is reset first so that an empty or unknown table id saves as 0
			// rather than keeping a previously linked list.
			elementType.ValidationList = 0;
			if (table.CommonID.Length>0)
			{
				returnValue += table.LoadByID();
				// A successful load that found no row must not link the table, so NoDataFound is
				// checked along with IsSuccess.
				if (returnValue.IsSuccess && returnValue.IsNoDataFound==false)
				{
					elementType.ValidationList = table.Key;
				}
			}

			bool keyExists = false;
			bool codeExists = false;
			// A key of 0 or 1 is treated as a new element type, so only then is the code checked
			// for duplicates; any larger key means an existing row and the save becomes an Update
			// with no code check.
			if (elementType.ElementKey <= 1)
			{
				IElementTypeCollection elTypeRCollection = (IElementTypeCollection)NewComponent(typeof(Welririx.AssetManagement.Roadway.ElementTypeCollection).FullName);
				// The road type key is whatever follows the first dot in the tree node id, e.g.
				// "RT.12" gives 12; with no dot IndexOf returns -1 and the whole id is parsed, and
				// a non-numeric suffix throws FormatException.
				elTypeRCollection.RoadwayType = Int32.Parse(treeNodeID.Substring(treeNodeID.IndexOf(".") + 1));
				returnValue = returnValue + elTypeRCollection.Load();
				foreach (IElementType elType in elTypeRCollection)
				{
					// The code comparison is exact and case-sensitive, and every element type of
					// the road type is scanned, including any row whose code already matches.
					if (elType.Code == elementType.Code)
					{
						codeExists = true;
					}
				}
			}
			else
			{
				keyExists = true;
			}
			// The road type key is set after the duplicate check and before Add or Update; a
			// copied element arrives with RoadwayType set to null, so this line depends on that
			// property being non-null at save time.
			elementType.RoadwayType.RoadwayTypeKey = Int32.Parse(treeNodeID.Substring(treeNodeID.IndexOf(".") + 1));
			
			if (keyExists == false && codeExists == true)
			{
				IRoadway roadway = (IRoadway)NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName);
				string msg = "";
				string[] param = { elementType.Code };
				ServerApplication.Strings.LoadLocalString(ref msg, roadway, "CreateElementTypeApplet_ElementCodeAlreadyTaken", param);
				// On a duplicate code the returned result is replaced by the validation message
				// command, so earlier load results are discarded and no transaction is opened.
				returnValue = Page.AddCommand(new Welririx.UI.Web.Controls.CmdSetValidationMsg("ebELMtypeCode", msg));
			}
			else
			{
				returnValue += elementType.BeginTransaction("CreateElementType");
				if (returnValue.IsSuccess == true)
				{
					if (keyExists == true)
					{
						returnValue += elementType.Update();
					}
					else
					{
						returnValue += elementType.Add();
					}
				}

				if (returnValue.IsSuccess)
				{
					// The pending page deletion and the dialog close run only after a successful
					// commit, so a failed save leaves the state value in place.
					returnValue = elementType.CommitTransaction("CreateElementType");
					
					object PageFileToDelete = GetStateValue("PageToDelete");

					if ((PageFileToDelete != null) && (((string)PageFileToDelete).Length > 0))
						RemoveAgencyPageExtension((string)PageFileToDelete);

					CloseModalView(true, treeNodeID);
				}
				else
				{
					elementType.RollBackTransaction("CreateElementType");
					IRoadway roadway = (IRoadway)NewComponent(typeof(Welririx.AssetManagement.Roadway.Roadway).FullName);
					string msg = "";
					string[] param = { elementType.Code };
					ServerApplication.Strings.LoadLocalString(ref msg, roadway, "CreateElementTypeApplet_ElementTypeCreationFailed", param);
					OpenMessageBox(msg);
					// The failure message is queued before the throw; the exception carries the
					// accumulated result of the load, transaction and Add or Update calls.
					throw new Welririx.Core.ResultException(returnValue);
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Rule that will be executed when the applets receives 
		/// the event <b>CLOSE</b> from the client.
		/// </summary>
		/// <remarks>
		/// Server rules are functions that perform shared application 
		/// logic. Rules are assigned to events that occur on a client.
		/// <para>Occuring events can propagate to server side for server rule execution.</para>
		/// <para>You define server rules in the applet class file. <b>&lt;==</b></para>
		/// <list type="">
		/// <para>Do not changed the function name.</para>
		/// </list>
		/// </remarks>
		public Result CreateElementTypeCloseRule()
		{
			string treeNodeID = (string)GetStateValue("treeNodeID");
			return CloseModalView(true, treeNodeID);
		}

		public Result ElementTypePopupSearch()
		{
			return CallChildApplet(typeof(Welririx.AssetManagement.Roadway.ElementTypePopupApplet).FullName, 
							new EventDelegate(ElementTypePopupClosed), 
							true);
		}

		public Result ElementTypePopupClosed(params object[] val)
		{
			Result result = Result.Success;

			if (val.Length > 0)
			{
				IElementType elType = (IElementType)NewComponent(typeof(Welririx.AssetManagement.Roadway.ElementType).FullName);
				elType.ElementKey = (int)val[0];
				result = elType.LoadByKey();
				// Only a result that is not NoDataFound replaces the current element type; the
				// load result is returned either way.
				if (!result.IsNoDataFound)
				{
					IElementType elementType = (IElementType)NewComponent(typeof(Welririx.AssetManagement.Roadway.ElementType).FullName);
					elementType.CopyFrom(elType);
					// The copy gets key 0 so that saving treats it as new and runs the
					// duplicate-code check, and its road type is cleared so it is assigned from
					// the tree node on save.
					elementType.ElementKey = 0;
					elementType.RoadwayType = null;
					IElementType currentElementType = (IElementType)CompList.GetByID(bo_ElementType);
					if (currentElementType != null)
					{
						CompList.Remove(currentElementType, bo_ElementType);
					}
					CompList.Add(elementType, bo_ElementType);
				}
			}

			return result;
		}

		public Result DetailPageAppletClosed(params object[] val)
		{
			Result returnValue = Result.Success;
			IElementType el = (IElementType)CompList.GetByID(bo_ElementType);  //the current state of the element being created

			if (val.Length > 0)
			{
				// val[1] holds the operation code, val[0] the page name and, for a delete, val[2]
				// the page file; other operation codes leave the element unchanged.
				switch ((int)val[1])
				{                  //the int for which operation was performed on the detail page
					case (int)Enumerators.eDetailPageUpdateActions.Add:        //edit detail page operation
					case (int)Enumerators.eDetailPageUpdateActions.Edit:        //create detail page operation
						el.DetailPage = (string)val[0];          // the name of the asp.net file
						break;
					case (int)Enumerators.eDetailPageUpdateActions.Delete:        //deleted the detail page 
						el.DetailPage = (string)val[0];          // the empty string to remove reference
						// An empty file name means the default page was removed, so any deletion
						// saved earlier is cleared.
						if (((string)val[2]).Length > 0)      //if the file was actually deleted and not the default
							SaveStateValue("PageToDelete", val[2]);  //save this to the state for when the applet saves we remove the appsetting
						else
							ClearStateValue("PageToDelete");   //to ensure it was not set previously in the state
						break;
				}
			}
			return returnValue;
		}

		public Result CallDetailPagePopup()
		{
			return CallChildApplet("Welririx.AssetManagement.Roadway.DetailPageApplet",
						new EventDelegate(DetailPageAppletClosed), "Element",
						(IElementType)CompList.GetByID(bo_ElementType));
		}
		
		[Obsolete("This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result returnValue = Result.Success;
			return returnValue;
		}
		public Result ValidationListPopup()
		{
			Result returnValue = Result.Success;

			ITable dbTable = (ITable)CompList.GetByID(bo_DBTable);
			returnValue = returnValue +
				CallChildApplet("Welririx.AssetManagement.Roadway.ValidationListPopupApplet",
								new EventDelegate(OnReturnFromValidationListPopup),
								dbTable.CommonID);

			return returnValue;
		}

		public Result OnReturnFromValidationListPopup(params object[] parameter)
		{
			Result returnValue = Result.Success;
			// Only an Int32 table key is accepted; any other return from the popup leaves the
			// table unchanged.
			if (parameter != null && parameter.Length > 0 && parameter[0] is Int32)
			{
				ITable dbTable = (ITable)CompList.GetByID(bo_DBTable);
				dbTable.Key = Converter.CastToInt(parameter[0]);
				returnValue += dbTable.LoadByKey();
				returnValue += SetControlValueContaining("ebDBTableID", dbTable.CommonID);
			}
			return returnValue;
		}
	}
}
