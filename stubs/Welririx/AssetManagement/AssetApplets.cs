// Stand-in for the host platform (Welririx.AssetManagement): the base of the asset applets and the generic asset
// lookup (search page, result grid, expire confirmation, select, map), and stand-ins for the host's asset status
// page and its asset control lookup, which embeds an asset type's own lookup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.AssetManagement
{
	public abstract class AssetManagementApplet : ChildVisualApplet
	{
		/// <summary>The applet was opened in a window of its own (not in place of the home page).</summary>
		public bool IsNewWindow { get; set; }
		/// <summary>Nothing is left unsaved.</summary>
		public bool IsClean { get; set; }

		/// <summary>Leaves the applet for the home page; what it opens next shows instead.</summary>
		public Result ReturnToHomePage()
		{
			CleanUpStateSettings();
			Host.Close(this);
			return Result.Success;
		}
	}

	/// <summary>
	/// Searches the assets of one kind (AssetMoniker): the asset type's search control (with its "SearchEdit_" boxes and
	/// the result grid gdSearch) on the host's lookup page. A search selects the grid's columns that are the asset's
	/// properties, hands the others to ValidateUnknownGridColumn, and fills the grid through LoadGridData.
	/// </summary>
	public abstract class AssetLookupBaseApplet : AssetManagementApplet
	{
		public const string LookupPage = "/AssetManagementApplet/AssetLookup.aspx";
		public const string ResultGrid = "gdSearch";

		protected abstract string AssetMoniker { get; }
		protected bool UseCustomSearchCache { get; set; }
		/// <summary>The criteria start from their defaults when the lookup is shown.</summary>
		public bool PopulateDefaultParameters { get; set; } = true;
		protected System.Web.UI.Control FirstFocusControl { get; set; }
		/// <summary>The most rows a search shows; 0 for all.</summary>
		protected int MaxRecords { get; set; }

		private string Module { get { string[] p = AssetMoniker.Split('.'); return string.Join(".", p.Skip(1).Take(p.Length - 2)); } }
		private string ClassName { get { return AssetMoniker.Split('.').Last(); } }

		/// <summary>Keeps a component of the asset under the given id.</summary>
		protected Result SetDefaultValues(string assetId)
		{
			return CompList.Add(AssetMoniker, assetId);
		}

		/// <summary>Shows the lookup page with the asset type's search control.</summary>
		public Result InitView(string searchControlUrl)
		{
			Views["SearchContainer"] = searchControlUrl;
			return OpenModalWindow(SiteUrl(LookupPage), 800, 600, LoadLocalString("AssetLookup_Title"));
		}

		protected override Result InitialLoad()
		{
			// The select button returns to a caller; a lookup started on its own has none.
			return Page.AddCommand(new CmdSetControlAttribute("btnSelectAsset", "Visible", ParentDelegate != null));
		}

		protected virtual Result ValidateUnknownGridColumn(GridColumn Column, ArrayList ComponentCollection, SqlBuilder Builder) { return Result.Success; }

		public virtual Result PerformSearch() { return PerformSearchAddingWhereOps(new DBOperativeCollection()); }

		/// <summary>Runs the search with these conditions and the page's "SearchEdit_" boxes, then fills the result grid.</summary>
		protected Result PerformSearchAddingWhereOps(DBOperativeCollection where)
		{
			Grid grid = FindControl<Grid>(ResultGrid);
			Type asset = ServerApp.FindType(AssetMoniker);
			SqlBuilder q = new SqlBuilder(CurrentUser.GetProvider());
			q.InitializeQuery();
			q.AddTableToQuery(Module, ClassName);
			foreach (GridColumn column in grid.Controls.OfType<GridColumn>())
			{
				string[] path = (column.Bind ?? "").Split('.');
				if (path.Length == 2 && path[0] == ClassName && asset.GetProperty(path[1]) != null) q.AddSelectColumn(Module, column.Bind);
				else ValidateUnknownGridColumn(column, new ArrayList(), q);
			}
			DBOperativeCollection ops = new DBOperativeCollection();
			ops.AddRange(where);
			Welririx.Search.SearchApplet.AddSearchEdits(Page, Module, ClassName, ops);
			q.SetAllWhereOperatives(ops);
			DataSetPager pager = null;
			Result r = q.ExecuteSql(ref pager);
			if (r.HasFailed) return r;
			DataTablePager table = pager.Tables[0];
			while (MaxRecords > 0 && table.Rows.Count > MaxRecords) table.Rows.RemoveAt(table.Rows.Count - 1);
			return LoadGridData(table, grid.StateOf(this));
		}

		/// <summary>Shows the found rows as they are.</summary>
		protected virtual Result LoadGridData(DataTablePager table, GridState gdState)
		{
			return gdState.AddData(table);
		}

		/// <summary>Expires the asset the confirmation page is about; an asset type's lookup says how.</summary>
		public virtual Result ExpireAsset(string ExpireName, DateTime ExpireDt) { return Result.Success; }

		/// <summary>The expire confirmation page's OK: expires with the name and date shown, then back to the refreshed search.</summary>
		public Result ExpireConfirmRule()
		{
			DateTime date = (DateTime)Converter.StringToObject(GetControlValue("ebExpiredDate"), typeof(DateTime));
			Result r = ExpireAsset(Converter.CastToString(GetControlValue("ebExpiredBy")), date);
			if (r.HasFailed) return r;
			ReturnTo(PreviousViewUrl, PreviousViewTitle);
			return r + PerformSearch();
		}

		public Result ExpireCancelRule() { return ReturnTo(PreviousViewUrl, PreviousViewTitle); }

		/// <summary>Returns the result grid, with its chosen rows, to the caller.</summary>
		public Result SelectAssetRule()
		{
			GridState state = GetControlValue(ResultGrid) as GridState;
			if (state == null || state.SelectedRows.Count != 1) return OpenMessageBox(LoadLocalString("SelectOnlyOneItem"));
			return CloseModalView(true, state);
		}

		/// <summary>The map's callback: the lookup keeps its results.</summary>
		public Result MapDelegate(params object[] args) { return Result.Success; }

		/// <summary>"Module|Mode": the map module and whether it gets the selected rows (0) or all (1).</summary>
		protected void SplitMapID(string mapId, out string module, out string mode)
		{
			string[] parts = (mapId ?? "").Split('|');
			module = parts[0];
			mode = parts.Length > 1 ? parts[1] : "";
		}
	}

	/// <summary>
	/// Stand-in for the host's asset status page: shows the message and the asset's ID after a save, with a link to the
	/// asset's viewer (its moniker and arguments come after the ID).
	/// </summary>
	public class AssetManagementStatusApplet : ChildVisualApplet
	{
		public Result InitView(params object[] args)
		{
			SaveStateValue("Status.Args", args);
			return OpenModalWindow(SiteUrl("/AssetManagementApplet/AssetManagementStatus.aspx"), 400, 300, LoadLocalString("AssetManagementStatus_Title"));
		}

		protected override Result InitialLoad()
		{
			object[] args = GetStateValue<object[]>("Status.Args");
			SetControlValue("lbMessage", args[2]);
			return SetControlValue("lbAssetID", args[3]);
		}

		public Result OpenViewerRule()
		{
			object[] args = GetStateValue<object[]>("Status.Args");
			return CallChildApplet((string)args[4], null, args.Skip(5).ToArray());
		}
	}

	/// <summary>
	/// Stand-in for the host's asset control lookup: it embeds the lookup of the asset type (100, roadways: the
	/// roadway lookup as a child) on the lookup page, with the ID typed so far, and hands the chosen rows to its caller.
	/// </summary>
	public class AssetControlLookupApplet : ChildVisualApplet
	{
		private static readonly Dictionary<int, string[]> lookups = new Dictionary<int, string[]>
		{
			{ 100, new[] { "Welririx.AssetManagement.Roadway.RoadwayLookupChildApplet", "/RoadwayApplet/RoadwayLookup.ascx", "SearchEdit_ebRWID" } }
		};

		public Result InitView(DBOperativeCollection operatives, int assetType, string controlUrl, string assetName)
		{
			string[] lookup = lookups[assetType];
			VisualApplet child = Host.Create(lookup[0], this);
			child.Callback = Chosen;
			child.Views["SearchContainer"] = SiteUrl(lookup[1]);
			child.OpenModalWindow(SiteUrl(AssetLookupBaseApplet.LookupPage), 800, 600, assetName);
			IDOperativeByCommonID typed = operatives == null ? null : operatives.OfType<IDOperativeByCommonID>().FirstOrDefault();
			if (typed != null) child.SetControlValue(lookup[2], typed.Value);
			Result r = child.InvokeInitView(new object[0]);
			child.Loaded = true;
			return r;
		}

		public Result Chosen(params object[] values) { return CloseModalView(true, values); }
	}
}
