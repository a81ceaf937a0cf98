/*
 * Runs a search popup over table metadata that lists only tables whose Table.Type is 'C'. The
 * table code given to InitView is saved in state between requests and put into the table-ID search
 * box on the first load. OnSelect closes the window with true and the "Key" cell of the first
 * selected row in gTables.
 */
using System;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>

	/// Summary description for ValidationListPopupApplet.

	/// </summary>

	public class ValidationListPopupApplet : Welririx.Search.SearchApplet
	{
     
		#region constants
		
		/// <summary>
		/// Kept across requests under "mTableCode": it is saved in SaveStateSettings and read back
		/// in RetrieveStateSettings.
		/// </summary>
		protected string m_TableCode = "";
		#endregion



		protected override string PageUrl
		{
			get
			{
				return PagePath + "/ValidationListPopup.ascx";
			}
		}

		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings (final);
			this.SaveStateValue("mTableCode", m_TableCode);
		}

		protected override Result RetrieveStateSettings()
		{
			m_TableCode = this.GetStateValue<string>("mTableCode");
			return base.RetrieveStateSettings(); 
		}

		protected override void CleanUpStateSettings() 
		{
			base.CleanUpStateSettings ();
			ClearStateValue("mTableCode");
		}

		public Result InitView(string TableCode) 
		{
			Result result = Result.Success;
			m_TableCode = TableCode;
			result += base.InitView(true, false, PageUrl);
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;

			result += base.InitialLoad();
			// The box is filled only if the page contains it.
			EditBox oFocus = (EditBox)FindControl("SearchEdit_ebDBTableID");
			if (oFocus != null)
			{
				oFocus.Text = m_TableCode;
			}
			return result;
		}

		public override Result PerformSearch()
		{
			Result result = Result.Success;
			DBOperativeCollection oDBOperatives = new DBOperativeCollection();
			oDBOperatives.Add(new IDOperativeByCommonID("MetaData", "Table.Type", ComparisonOperator.Equal, 'C'));
			result += base.PerformSearch(oDBOperatives, false);
			return result;
		}

		public Result OnSelect()
		{
			Result result = Result.Success;
			GridState gridState = (GridState)GetControlValueContaining("gTables");
			// Only the first selected row is used; with no selection the method returns Success
			// and the window stays open.
			if (gridState.SelectedRows.Count > 0)
			{
				result += CloseModalView(true, gridState.SelectedRows[0].Cells.GetByInternalColumnID("Key").Value);
			}
			return result;
		}
	}
}
