// Stand-in for the host platform (Welririx.UI.Web.Controls): the grid. Its rows come from a collection in the
// CompList (Bind), from a table given with AddData or from rows and cells set one by one (AddRow, SetCellData);
// Edit, Delete and Select post their rule with the row, and the rule gets the row's key (KeyColumn). A grid can
// let several rows be checked (MultiSelect: the form posts the grid's field once per checked row, joined with ",")
// and its editable columns' cells be typed in (each cell posts a field of its own, GridID__row__column, whose
// value goes into the grid's data). Rows of a table without a key are named by their index.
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
		/// <summary>The name code gives the column (GetByInternalColumnID); its ID where none is given.</summary>
		public string InternalColumnID { get; set; }
		/// <summary>The type of the cells' values ("Int32", "Double" …), converted from the row's data; as stored where none is given.</summary>
		public string DataType { get; set; }
		/// <summary>The user types the cells' values; what is posted goes into the grid's data.</summary>
		public bool Editable { get; set; }
		protected override void Render(HtmlTextWriter w) { }

		internal string InternalID { get { return InternalColumnID ?? ID; } }

		internal object Convert(object value)
		{
			return value == null || string.IsNullOrEmpty(DataType) ? value : Converter.StringToObject(value, System.Type.GetType("System." + DataType));
		}

		/// <summary>A copy of the column's settings, kept with the grid's state (not the page's control).</summary>
		internal GridColumn Detached()
		{
			return new GridColumn { ID = ID, Bind = Bind, HeaderText = HeaderText, Hidden = Hidden, InternalColumnID = InternalColumnID, DataType = DataType, Editable = Editable };
		}
	}

	public class GridCellCollection : List<GridState.GridCell>
	{
		public GridState.GridCell this[string bind] { get { return this.FirstOrDefault(c => c.Column.Bind == bind || c.Column.ID == bind || c.Column.InternalColumnID == bind); } }
		public GridState.GridCell GetByInternalColumnID(string id) { return this.FirstOrDefault(c => c.Column.InternalID == id); }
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

		/// <summary>The ID of the grid the state is of.</summary>
		public string ID { get; internal set; }
		/// <summary>The grid's key column and columns, as its page last had them.</summary>
		internal string KeyColumn;
		internal List<GridColumn> Columns = new List<GridColumn>();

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

		/// <summary>The row of the grid's data: its key, its name (the row column, else the key, else its index) and its cells.</summary>
		internal GridRow RowOf(DataRow dr, IEnumerable<GridColumn> columns, int index = -1)
		{
			DataTable data = dr.Table;
			object key = KeyColumn != null && data.Columns.Contains(KeyColumn) ? dr[KeyColumn] : null;
			GridRow row = new GridRow { Key = key is DBNull ? null : key };
			row.Id = data.Columns.Contains(RowColumn) ? (string)dr[RowColumn] : row.Key != null ? AppletControl.Format(row.Key) : (index < 0 ? data.Rows.IndexOf(dr) : index).ToString();
			foreach (GridColumn c in columns)
				row.Cells.Add(new GridCell { Column = c, Value = c.Convert(c.Bind != null && data.Columns.Contains(c.Bind) && !(dr[c.Bind] is DBNull) ? dr[c.Bind] : null) });
			return row;
		}

		/// <summary>The rows of the data, with these columns' cells.</summary>
		internal List<GridRow> DataRows(IEnumerable<GridColumn> columns)
		{
			List<GridColumn> cols = columns.ToList();
			return Data == null ? new List<GridRow>() : Data.Table.Rows.Cast<DataRow>().Select((dr, i) => RowOf(dr, cols, i)).ToList();
		}

		/// <summary>Checks (or unchecks) a row of the grid's data; the other checked rows stay so.</summary>
		public void SelectRow(DataRow row, bool selected)
		{
			GridRow r = RowOf(row, Columns);
			SelectedRows.RemoveAll(x => x.Id == r.Id);
			if (selected) { SelectedRows.Add(r); SelectedKey = r.Key; }
			else if (Equals(SelectedKey, r.Key)) SelectedKey = SelectedRows.Count > 0 ? SelectedRows[0].Key : null;
		}

		/// <summary>The value typed into a cell goes into the data (in the type of its table column), and into the row if it is checked.</summary>
		internal void SetCell(string rowId, GridColumn column, string value)
		{
			if (Data == null || column.Bind == null) return;
			DataTable t = Data.Table;
			DataRow dr = t.Rows.Cast<DataRow>().Where((x, i) => RowOf(x, new GridColumn[0], i).Id == rowId).FirstOrDefault();
			if (dr == null) return;
			if (!t.Columns.Contains(column.Bind)) t.Columns.Add(column.Bind, typeof(object));
			System.Type type = t.Columns[column.Bind].DataType;
			dr[column.Bind] = string.IsNullOrEmpty(value) && type != typeof(string) ? DBNull.Value : Converter.StringToObject(value, type == typeof(object) ? typeof(string) : type);
			for (int i = 0; i < SelectedRows.Count; i++)
				if (SelectedRows[i].Id == rowId) SelectedRows[i] = RowOf(dr, SelectedRows[i].Cells.Select(c => c.Column));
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
		/// <summary>Rows are checked with check boxes, several at once (the selected rows).</summary>
		public bool MultiSelect { get; set; }
		/// <summary>The grid's title (CmdGridChangeTitle changes it).</summary>
		public string Title { get; set; }
		/// <summary>The text of the select rule's link on each row.</summary>
		public string SelectText { get; set; } = "Select";

		private IEnumerable<GridColumn> Columns { get { return Controls.OfType<GridColumn>(); } }

		/// <summary>The grid's state with its applet (the control value of its ID).</summary>
		public GridState State { get { return StateOf(Applet); } }

		internal GridState StateOf(VisualApplet a)
		{
			GridState s = a.VContext.ControlValues[ID] as GridState;
			if (s == null) a.VContext.ControlValues[ID] = s = new GridState();
			s.ID = ID;
			s.KeyColumn = KeyColumn;
			s.Columns = Columns.Select(c => c.Detached()).ToList();
			return s;
		}

		public Result AddData(DataTable data)
		{
			StateOf(Applet).AddData(data);
			return Result.Success;
		}

		internal List<GridState.GridRow> Rows(VisualApplet a)
		{
			List<GridState.GridRow> rows = new List<GridState.GridRow>();
			GridState state = StateOf(a);
			if (state.Data != null) return state.DataRows(Columns);
			string bind = Bind ?? (SearchComponent != null ? Welririx.Search.SearchApplet.SearchResults : "");
			IEnumerable items = bind.Split('|').Select(b => a.CompList.GetValue(b) as IEnumerable).FirstOrDefault(i => i != null);
			if (items == null) return rows;
			foreach (IReadOnlyComponent item in items)
			{
				GridState.GridRow row = new GridState.GridRow { Key = First(item, KeyColumn) };
				row.Id = row.Key != null ? Format(row.Key) : rows.Count.ToString();
				foreach (GridColumn c in Columns) row.Cells.Add(new GridState.GridCell { Column = c, Value = c.Convert(First(item, c.Bind)) });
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
			GridState s = StateOf(a);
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
			GridState s = StateOf(a);
			s.DeletedKeys.Clear();
			if (rule == DeleteRule && s.SelectedKey != null) s.DeletedKeys.Add(s.SelectedKey);
			return s.SelectedKey ?? id;
		}

		/// <summary>The posted selection: one row's name, or for a multi-select grid the checked rows' names joined with ",".</summary>
		public void Post(VisualApplet applet, string value)
		{
			if (value == null) return;
			if (!MultiSelect) { Select(applet, value); return; }
			HashSet<string> ids = new HashSet<string>(value.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0));
			GridState s = StateOf(applet);
			s.SelectedRows.Clear();
			s.SelectedRows.AddRange(Rows(applet).Where(r => ids.Contains(r.Id)));
			s.SelectedKey = s.SelectedRows.Count > 0 ? s.SelectedRows[0].Key : null;
		}

		/// <summary>The posted field name of an editable cell.</summary>
		internal string CellName(string rowId, GridColumn column) { return ID + "__" + rowId + "__" + column.InternalID; }

		/// <summary>The editable cells of the grid's data, each a posted field of its own.</summary>
		internal IEnumerable<IPostedControl> CellEditors()
		{
			VisualApplet a = Applet;
			List<GridColumn> editable = Columns.Where(c => c.Editable).ToList();
			if (a == null || editable.Count == 0 || StateOf(a).Data == null) return new IPostedControl[0];
			return Rows(a).SelectMany(r => editable.Select(c => (IPostedControl)new GridCellEditor(this, r.Id, c))).ToList();
		}

		/// <summary>An editable cell as a posted field: its value goes into the grid's data.</summary>
		private sealed class GridCellEditor : System.Web.UI.Control, IPostedControl
		{
			private readonly Grid grid;
			private readonly string row;
			private readonly GridColumn column;
			public GridCellEditor(Grid grid, string row, GridColumn column) { this.grid = grid; this.row = row; this.column = column; ID = grid.CellName(row, column); }
			public void Post(VisualApplet applet, string value) { grid.StateOf(grid.Applet ?? applet).SetCell(row, column, value); }
		}

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet a = Applet;
			string editRule = Rule(a, EditRule), deleteRule = Rule(a, DeleteRule), selectRule = Rule(a, SelectRule);
			List<GridColumn> cols = Columns.Where(c => !c.Hidden).ToList();
			object title;
			if (!a.ClientState.TryGetValue("title:" + ID, out title)) title = Title;
			// A multi-select grid posts its field even with no row checked, so unchecking every row clears the selection.
			if (MultiSelect) w.Write("<input type=\"hidden\" name=\"" + A(ID) + "\" value=\"\">");
			w.Write("<table class=\"grid\" id=\"" + A(ID) + "\">" + (string.IsNullOrEmpty((string)title) ? "" : "<caption>" + H(title) + "</caption>") +
				"<tr>" + (Selectable || MultiSelect ? "<th></th>" : "") + (selectRule != null ? "<th></th>" : ""));
			foreach (GridColumn c in cols) w.Write("<th>" + H(c.HeaderText ?? c.Bind) + "</th>");
			w.Write((editRule != null || deleteRule != null ? "<th></th>" : "") + "</tr>\n");
			foreach (GridState.GridRow r in Rows(a))
			{
				string key = r.Id;
				w.Write("<tr>");
				bool chosen = StateOf(a).SelectedRows.Any(x => x.Id == key) && key != "";
				if (MultiSelect) w.Write("<td><input type=\"checkbox\" name=\"" + A(ID) + "\" value=\"" + A(key) + "\"" + (chosen ? " checked" : "") + "></td>");
				else if (Selectable) w.Write("<td><input type=\"radio\" name=\"" + A(ID) + "\" value=\"" + A(key) + "\"" + (chosen ? " checked" : "") + "></td>");
				if (selectRule != null) w.Write("<td>" + RuleLink(selectRule, ID, key, SelectText) + "</td>");
				foreach (GridColumn c in cols)
				{
					object v = r.Cells.First(x => x.Column == c).Value;
					w.Write(c.Editable && StateOf(a).Data != null ? "<td><input type=\"text\" size=\"6\" name=\"" + A(CellName(key, c)) + "\" value=\"" + A(v) + "\"></td>" : "<td>" + H(v) + "</td>");
				}
				if (editRule != null || deleteRule != null)
					w.Write("<td class=\"menu\">" + (editRule != null ? RuleLink(editRule, ID, key, "Edit") : "") + (deleteRule != null ? RuleLink(deleteRule, ID, key, "Delete") : "") + "</td>");
				w.Write("</tr>\n");
			}
			w.Write("</table>");
		}
	}
}
