// Stand-in for the host platform (Welririx.Search): the search applet. It shows the applet's search control (.ascx)
// on the host's search page; a search reads the "SearchEdit_" boxes (their SearchField names the property) and
// fills the grid that names the searched component (SearchComponent).
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public abstract class SearchApplet : ChildVisualApplet
	{
		public const string SearchResults = "SearchResults";

		/// <summary>The session key of conditions that the next search starts from, set before InitView.</summary>
		protected string SessionInitialValues { get { return "Search.InitialValues." + GetType().FullName; } }

		/// <summary>Opens the search page with the search control; autoSearch runs a search at once.</summary>
		public Result InitView(bool modal, bool autoSearch, string searchControlUrl)
		{
			SwapView("SearchContainer", searchControlUrl);
			SaveStateValue("Search.Auto", autoSearch);
			SaveStateValue("Search.Initial", VContext.Session[SessionInitialValues]);
			VContext.Session.Remove(SessionInitialValues);
			return OpenModalWindow(SiteUrl("/Search/SearchPage.aspx"), 600, 450, LoadLocalString("Search_Title"));
		}

		protected override Result InitialLoad()
		{
			return GetStateValue<bool>("Search.Auto") ? PerformSearch() : Result.Success;
		}

		public virtual Result PerformSearch() { return PerformSearch(null, false); }

		protected virtual Result PerformSearch(DBOperativeCollection operatives, bool all)
		{
			Grid grid = Page.PostedControls().OfType<Grid>().FirstOrDefault(g => !string.IsNullOrEmpty(g.SearchComponent));
			if (grid == null) return Result.NoDataFound;
			string moniker = grid.SearchComponent;
			string[] parts = moniker.Split('.');
			string module = string.Join(".", parts.Skip(1).Take(parts.Length - 2)), cls = parts[parts.Length - 1];
			DBOperativeCollection ops = new DBOperativeCollection();
			if (operatives != null) ops.AddRange(operatives);
			if (GetStateValue("Search.Initial") is DBOperativeCollection) ops.AddRange((DBOperativeCollection)GetStateValue("Search.Initial"));
			ClearStateValue("Search.Initial");
			AddSearchEdits(Page, module, cls, ops);
			SearchCollection results = new SearchCollection(ServerApp.FindType(moniker));
			Result r = results.Load(ops);
			CompList.Add(results, SearchResults);
			return r;
		}

		/// <summary>Searches the grid's component with these conditions and the page's "SearchEdit_" boxes.</summary>
		protected Result PerformSearchAddingWhereOps(DBOperativeCollection operatives) { return PerformSearch(operatives, false); }

		/// <summary>Runs a query the applet built and shows its rows in the search grid (LoadGridData may change them first).</summary>
		protected Result PerformSearch(DBOperativeCollection operatives, SqlBuilder builder, UnionType union)
		{
			if (operatives != null) builder.WhereOperatives.AddRange(operatives);
			DataSetPager pager = null;
			Result r = builder.ExecuteSql(ref pager);
			if (r.HasFailed) return r;
			Grid grid = Page.PostedControls().OfType<Grid>().FirstOrDefault(g => !string.IsNullOrEmpty(g.SearchComponent)) ?? Page.PostedControls().OfType<Grid>().First();
			GridState state = grid.StateOf(this);
			state.ClearData();
			return r + LoadGridData(pager.Tables[0], state);
		}

		protected virtual Result LoadGridData(DataTablePager table, GridState gdState) { return gdState.AddData(table); }

		/// <summary>The criteria typed into the page's "SearchEdit_" boxes: the property each names begins with the text.</summary>
		public static void AddSearchEdits(Welririx.UI.Web.Controls.Page page, string module, string cls, DBOperativeCollection ops)
		{
			foreach (EditBox box in page.PostedControls().OfType<EditBox>().Where(b => b.ID.StartsWith("SearchEdit_") && !string.IsNullOrEmpty(b.SearchField)))
				if (box.Text.Trim().Length > 0) ops.Add(new IDOperativeByCommonID(module, cls + "." + box.SearchField, ComparisonOperator.InBeginsWith, box.Text.Trim()));
		}

		/// <summary>Returns the key of the chosen row of the results to the caller.</summary>
		public Result SearchSelectRule()
		{
			Grid grid = Page.PostedControls().OfType<Grid>().FirstOrDefault(g => !string.IsNullOrEmpty(g.SearchComponent));
			GridState state = grid == null ? null : GetControlValue(grid.ID) as GridState;
			if (state == null || state.SelectedRows.Count == 0) return OpenMessageBox(LoadLocalString("SelectOnlyOneItem"));
			return CloseModalView(true, state.SelectedKey);
		}

		/// <summary>Returns the chosen rows of the results (the grid's state: the chosen row's key and cells) to the caller.</summary>
		public Result SearchReturnRowsRule()
		{
			Grid grid = Page.PostedControls().OfType<Grid>().FirstOrDefault(g => !string.IsNullOrEmpty(g.SearchComponent)) ?? Page.PostedControls().OfType<Grid>().FirstOrDefault();
			GridState state = grid == null ? null : GetControlValue(grid.ID) as GridState;
			if (state == null || state.SelectedRows.Count == 0) return OpenMessageBox(LoadLocalString("SelectOnlyOneItem"));
			return CloseModalView(true, state);
		}

		/// <summary>
		/// The user's preferred units, from the roadway unit chosen ("UnitOfMeasure": a length unit's name or "DM:" and a
		/// distance marker's): UoM2 the length unit's foot multiplier, UoM3 the marker; null where not chosen.
		/// </summary>
		protected object UoMUserPreference
		{
			get
			{
				string chosen = Converter.CastToString(CurrentUser.Preferences.Get("Welririx8", "Roadway", "UnitOfMeasure"));
				if (chosen.StartsWith("DM:")) return new UoM { UoM3 = new UoM.Marker { Name = chosen.Substring(3) } };
				Welririx.Core.Configuration.LinearUnit unit = ServerApp.UnitsOfMeasureConfig.GetLinearUnit(chosen);
				return new UoM { UoM2 = unit == null ? null : (object)unit.FootMultiplier };
			}
		}
	}
}

namespace Welririx.Search
{
	/// <summary>How a query's rows join those of another: here a query stands alone.</summary>
	public enum UnionType { NoData, Union, UnionAll }

	/// <summary>The components of one type that a search found; a search grid shows them.</summary>
	public class SearchCollection : ComponentCollection<IComponent>
	{
		private readonly System.Type itemType;
		public SearchCollection(System.Type itemType) { this.itemType = itemType; }
		protected override System.Type ItemType { get { return itemType; } }
	}

	/// <summary>Preferred units of measure: UoM2 the length unit's, UoM3 the distance marker's.</summary>
	public class UoM
	{
		public class Marker { public string Name { get; set; } }
		public object UoM2 { get; set; }
		public Marker UoM3 { get; set; }
	}
}
