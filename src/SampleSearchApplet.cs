/*
 * Runs a modal search over a DataTable handed in by the caller and returns the key of the chosen
 * row. InitView stores the table in state, blanks both edit boxes and opens SampleSearch.aspx.
 * InitialLoad and PerformSearch copy matching rows into a new table and load it into the
 * gSampleUnits grid. Select closes the window with the selected key, but only when that key is
 * found in the stored table. The table needs the columns gridSampleKey, gridSampleNum and
 * gridDesc, plus a primary key for Rows.Find.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Security;
using Welririx.UI.Web;
using Welririx.Core.Data;
using Welririx.Core.Diagnostics;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web.Controls;

namespace Welririx.AssetManagement.Roadway
{
	/// <summary>

	/// Summary description for SampleSearchApplet.

	/// </summary>
	public class SampleSearchApplet : Welririx.UI.Web.ChildVisualApplet
	{
		
		/// <summary>
		/// State key for the caller's table; the other two state keys are cleared but not written
		/// in this class.
		/// </summary>
		private const string m_DataTable		= "m_DataTable";
		private const string m_SampleNum		= "SampleNum";
		private const string m_SampleDesc		= "SampleDesc";

		protected override string PageUrl
		{
			get
			{
				return PagePath + "/SampleSearch.aspx";
			}
		}

		#region Initialization
		protected override Result SetDefaultValues()
		{
			//				On Default Values you must call the base class
			return base.SetDefaultValues();
		}

		#endregion
	
		protected override void CleanUpStateSettings() 
		{
			base.CleanUpStateSettings ();
			ClearStateValue(m_DataTable);
			ClearStateValue(m_SampleNum);
			ClearStateValue(m_SampleDesc);
		
		}

		public Result InitView(System.Data.DataTable dt)
		{
			Result result = Result.Success;
			SaveStateValue(m_DataTable, dt);
			// A single space trims to empty, so the first search matches every row.
			SetControlValue(GetDecoratedName("sampleNumEditBox"), " ");
			SetControlValue(GetDecoratedName("descEditBox"), " ");
			if (result.IsSuccess)
				result += OpenModalWindow(PageUrl, 550,436, "Condition Inspection Sample Unit Search");			
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result =result + PerformSearch();
			return result;
		}

		/// <summary>
		/// Rows.Find needs a primary key on the stored table; the grid key is cast to int for the
		/// lookup. With no selection or no matching row, the window stays open.
		/// </summary>
		public Result Select()
		{
			Result result = Result.Success;
			GridState localState = GetControlValueContaining("gSampleUnits") as GridState;			
			DataTable dt = (DataTable) this.GetStateValue(m_DataTable);
			if (localState != null && localState.SelectedKey != null)
			{
				DataRow dr = dt.Rows.Find(Converter.CastToInt(localState.SelectedKey));
				if (dr != null)
				{
					result = result + CloseModalView(Converter.CastToInt(localState.SelectedKey));
				}
			}
			return result;
		}

		public Result PerformSearch()
		{
			Result result = Result.Success;

			GridState localState = GetControlValueContaining("gSampleUnits") as GridState;
			// Text is upper-cased and only the part before the first '%' is used, so "AB%C"
			// searches for "AB" anywhere. Row values are upper-cased too, so matching
			// ignores case.
			string[] sampleNum = GetControlValue(GetDecoratedName("sampleNumEditBox")).ToString().ToUpper().Split('%');
			string[] desc = GetControlValue(GetDecoratedName("descEditBox")).ToString().ToUpper().Split('%');

			Grid cGrid = (Grid)FindControl("gSampleUnits");
			DataTable sourceTable = (DataTable) this.GetStateValue(m_DataTable);

			DataRow[] sourceRows = sourceTable.Select();
			// Clone copies only the schema, so the grid receives just the matching rows.
			DataTable destinationTable = sourceTable.Clone();

			if (sourceTable != null && sourceRows.Length > 0)
			{
				foreach (DataRow sourceRow in sourceRows)
				{
					DataRow newDr = destinationTable.NewRow();
					// A filter that is empty or only whitespace matches every row; both filters
					// must pass for a row to be copied.
					if (sourceRow["gridSampleNum"].ToString().ToUpper().IndexOf(sampleNum[0]) > -1 || sampleNum[0].Trim().Equals(""))
					{
						if (sourceRow["gridDesc"].ToString().ToUpper().IndexOf(desc[0]) > -1 || desc[0].Trim().Equals(""))
						{
							newDr["gridSampleKey"] = sourceRow["gridSampleKey"];
							newDr["gridDesc"] = sourceRow["gridDesc"];
							newDr["gridSampleNum"] = sourceRow["gridSampleNum"];
							destinationTable.Rows.Add(newDr);
						}
					}
				}
				destinationTable.AcceptChanges();
			}

			// Without grid state the data goes straight to the grid control; otherwise it goes
			// through the posted grid state.
			if (localState == null)
			{
				cGrid.AddData(destinationTable);
			}
			else
			{
				localState.AddData(destinationTable);
			}

			return result;
		}
	}
}
