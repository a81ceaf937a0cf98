// Stand-in for the host platform (Welririx.UI.Web.Controls): the grid. Its rows come from a collection in the
// CompList (Bind), from a table given with AddData or from rows and cells set one by one (AddRow, SetCellData);
// Edit, Delete and Select post their rule with the row, and the rule gets the row's key (KeyColumn).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	public class GridColumn : System.Web.UI.Control
	{
		/// <summary>The item property or table column shown; "A|B" shows the first of them that the item has.</summary>
		public string Bind { get; set; }
		public string HeaderText { get; set; }
		public bool Hidden { get; set; }
		protected override void Render(HtmlTextWriter w) { }
	}

	public class GridCellCollection : List<GridState.GridCell>
	{
		public GridState.GridCell this[string bind] { get { return this.FirstOrDefault(c => c.Column.Bind == bind || c.Column.ID == bind); } }
		public GridState.GridCell GetByInternalColumnID(string id) { return this.FirstOrDefault(c => c.Column.ID == id); }
	}

	public class GridState
	{
		public class GridRow
		{
			/// <summary>The row as the page names it; the key where rows have their own.</summary>
			internal string Id;
			public object Key { get; set; }
			public GridCellCollection Cells { get; } = new GridCellCollection();
		}

		public class GridCell
		{
			public object Value { get; set; }
			public GridColumn Column { get; set; }
		}

		public ArrayList DeletedKeys { get; } = new ArrayList();
		public List<GridRow> SelectedRows { get; } = new List<GridRow>();
		public object SelectedKey { get; set; }
		public bool BoundDataUpdated { get; set; }
		/// <summary>Rows given by code rather than by a bound collection.</summary>
		public DataView Data { get; private set; }
		public Result AddData(DataTable data) { Data = data.DefaultView; return Result.Success; }

		/// <summary>The column that names rows made by AddRow; it stays the table's last column.</summary>
		internal const string RowColumn = "__row";

		public void ClearData()
		{
			if (Data != null) Data.Table.Rows.Clear();
			SelectedRows.Clear();
			SelectedKey = null;
		}

		/// <summary>Adds an empty row and returns its name, which SetCellData takes.</summary>
		public string AddRow()
		{
			if (Data == null) AddData(new DataTable());
			DataTable t = Data.Table;
			if (!t.Columns.Contains(RowColumn)) t.Columns.Add(RowColumn, typeof(string));
			string id = "r" + (t.Rows.Count + 1);
			DataRow r = t.NewRow();
			r[RowColumn] = id;
			t.Rows.Add(r);
			return id;
		}

		/// <summary>Sets the value of a cell (by the column's bind) of a row made by AddRow; the value keeps its type.</summary>
		public void SetCellData(string row, string column, object value)
		{
			DataTable t = Data.Table;
			if (!t.Columns.Contains(column))
			{
				t.Columns.Add(column, typeof(object));
				if (t.Columns.Contains(RowColumn)) t.Columns[RowColumn].SetOrdinal(t.Columns.Count - 1);
			}
			foreach (DataRow r in t.Rows) if ((string)r[RowColumn] == row) r[column] = value ?? DBNull.Value;
		}

		public int GetColumnIndex(string column, bool ignoreCase)
		{
			return Data == null || !Data.Table.Columns.Contains(column) ? -1 : Data.Table.Columns[column].Ordinal;
		}
	}

	public class Grid : AppletControl, IPostedControl
	{
		/// <summary>The item property or table column that keys a row.</summary>
		public string KeyColumn { get; set; }
		public string EditRule { get; set; }
		public string DeleteRule { get; set; }
		public string SelectRule { get; set; }
		/// <summary>The moniker of the component a search applet looks for and shows here.</summary>
		public string SearchComponent { get; set; }
		/// <summary>Rows can be chosen with a radio button for a later rule.</summary>
		public bool Selectable { get; set; }
		/// <summary>The text of the select rule's link on each row.</summary>
		public string SelectText { get; set; } = "Select";

		private IEnumerable<GridColumn> Columns { get { return Controls.OfType<GridColumn>(); } }

		internal GridState State(VisualApplet a)
		{
			GridState s = a.VContext.ControlValues[ID] as GridState;
			if (s == null) a.VContext.ControlValues[ID] = s = new GridState();
			return s;
		}

		public Result AddData(DataTable data)
		{
			State(Applet).AddData(data);
			return Result.Success;
		}

		internal List<GridState.GridRow> Rows(VisualApplet a)
		{
			List<GridState.GridRow> rows = new List<GridState.GridRow>();
			DataView view = State(a).Data;
			if (view != null)
			{
				DataTable data = view.Table;
				foreach (DataRow dr in data.Rows)
				{
					object key = KeyColumn != null && data.Columns.Contains(KeyColumn) ? dr[KeyColumn] : null;
					GridState.GridRow row = new GridState.GridRow { Key = key is DBNull ? null : key };
					row.Id = data.Columns.Contains(GridState.RowColumn) ? (string)dr[GridState.RowColumn] : Format(row.Key);
					foreach (GridColumn c in Columns)
						row.Cells.Add(new GridState.GridCell { Column = c, Value = c.Bind != null && data.Columns.Contains(c.Bind) && !(dr[c.Bind] is System.DBNull) ? dr[c.Bind] : null });
					rows.Add(row);
				}
				return rows;
			}
			string bind = Bind ?? (SearchComponent != null ? Welririx.Search.SearchApplet.SearchResults : "");
			IEnumerable items = bind.Split('|').Select(b => a.CompList.GetValue(b) as IEnumerable).FirstOrDefault(i => i != null);
			if (items == null) return rows;
			foreach (IReadOnlyComponent item in items)
			{
				GridState.GridRow row = new GridState.GridRow { Key = First(item, KeyColumn) };
				row.Id = Format(row.Key);
				foreach (GridColumn c in Columns) row.Cells.Add(new GridState.GridCell { Column = c, Value = First(item, c.Bind) });
				rows.Add(row);
			}
			return rows;
		}

		private static object First(IReadOnlyComponent item, string binds)
		{
			return binds == null ? null : binds.Split('|').Select(b => item.GetProperty(b)).FirstOrDefault(v => v != null);
		}

		/// <summary>A rule shows only where the applet has it (the grid serves several applets).</summary>
		private static string Rule(VisualApplet a, string rule) { return rule != null && a.GetType().GetMethod(rule) != null ? rule : null; }

		private void Select(VisualApplet a, string id)
		{
			GridState s = State(a);
			s.SelectedRows.Clear();
			s.SelectedKey = null;
			GridState.GridRow row = Rows(a).FirstOrDefault(r => r.Id == id);
			if (row == null) return;
			s.SelectedKey = row.Key;
			s.SelectedRows.Add(row);
		}

		/// <summary>A rule posted on a row: the row becomes the selection, and for the delete rule the deleted key. Returns the row's key.</summary>
		internal object Act(VisualApplet a, string rule, string id)
		{
			Select(a, id);
			GridState s = State(a);
			s.DeletedKeys.Clear();
			if (rule == DeleteRule && s.SelectedKey != null) s.DeletedKeys.Add(s.SelectedKey);
			return s.SelectedKey ?? id;
		}

		public void Post(VisualApplet applet, string value) { if (value != null) Select(applet, value); }

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet a = Applet;
			string editRule = Rule(a, EditRule), deleteRule = Rule(a, DeleteRule), selectRule = Rule(a, SelectRule);
			List<GridColumn> cols = Columns.Where(c => !c.Hidden).ToList();
			w.Write("<table class=\"grid\" id=\"" + A(ID) + "\"><tr>" + (Selectable ? "<th></th>" : "") + (selectRule != null ? "<th></th>" : ""));
			foreach (GridColumn c in cols) w.Write("<th>" + H(c.HeaderText ?? c.Bind) + "</th>");
			w.Write((editRule != null || deleteRule != null ? "<th></th>" : "") + "</tr>\n");
			foreach (GridState.GridRow r in Rows(a))
			{
				string key = r.Id;
				w.Write("<tr>");
				if (Selectable) w.Write("<td><input type=\"radio\" name=\"" + A(ID) + "\" value=\"" + A(key) + "\"" + (State(a).SelectedRows.Any(x => x.Id == key) && key != "" ? " checked" : "") + "></td>");
				if (selectRule != null) w.Write("<td>" + RuleLink(selectRule, ID, key, SelectText) + "</td>");
				foreach (GridColumn c in cols) w.Write("<td>" + H(r.Cells.First(x => x.Column == c).Value) + "</td>");
				if (editRule != null || deleteRule != null)
					w.Write("<td class=\"menu\">" + (editRule != null ? RuleLink(editRule, ID, key, "Edit") : "") + (deleteRule != null ? RuleLink(deleteRule, ID, key, "Delete") : "") + "</td>");
				w.Write("</tr>\n");
			}
			w.Write("</table>");
		}
	}
}
