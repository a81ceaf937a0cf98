// Stand-in for the host platform (Welririx.UI.Web.Controls): the grid. Its rows come from a collection in the
// CompList (Bind) or from a table given with AddData; Edit, Delete and Select post their rule with the row key.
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
		public DataTable Data { get; private set; }
		public void AddData(DataTable data) { Data = data; }
	}

	public class Grid : AppletControl, IPostedControl
	{
		/// <summary>KeyBind: the item property or table column that keys a row.</summary>
		public string KeyBind { get; set; }
		public string EditRule { get; set; }
		public string DeleteRule { get; set; }
		public string SelectRule { get; set; }
		/// <summary>The moniker of the component a search applet looks for and shows here.</summary>
		public string SearchComponent { get; set; }
		/// <summary>Rows can be chosen with a radio button for a later rule.</summary>
		public bool Selectable { get; set; }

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
			DataTable data = State(a).Data;
			if (data != null)
			{
				foreach (DataRow dr in data.Rows)
				{
					GridState.GridRow row = new GridState.GridRow { Key = KeyBind != null && data.Columns.Contains(KeyBind) ? dr[KeyBind] : null };
					foreach (GridColumn c in Columns) row.Cells.Add(new GridState.GridCell { Column = c, Value = c.Bind != null && data.Columns.Contains(c.Bind) ? dr[c.Bind] : null });
					rows.Add(row);
				}
				return rows;
			}
			string bind = Bind ?? (SearchComponent != null ? Welririx.Search.SearchApplet.SearchResults : "");
			IEnumerable items = bind.Split('|').Select(b => a.CompList.GetValue(b) as IEnumerable).FirstOrDefault(i => i != null);
			if (items == null) return rows;
			foreach (IReadOnlyComponent item in items)
			{
				GridState.GridRow row = new GridState.GridRow { Key = First(item, KeyBind) };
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

		private void Select(VisualApplet a, string key)
		{
			GridState s = State(a);
			s.SelectedRows.Clear();
			s.SelectedKey = null;
			GridState.GridRow row = Rows(a).FirstOrDefault(r => Format(r.Key) == key);
			if (row == null) return;
			s.SelectedKey = row.Key;
			s.SelectedRows.Add(row);
		}

		/// <summary>A rule posted on a row: the row becomes the selection, and for the delete rule the deleted key.</summary>
		internal void Act(VisualApplet a, string rule, string key)
		{
			Select(a, key);
			GridState s = State(a);
			s.DeletedKeys.Clear();
			if (rule == DeleteRule && s.SelectedKey != null) s.DeletedKeys.Add(s.SelectedKey);
		}

		public void Post(VisualApplet applet, string value) { if (value != null) Select(applet, value); }

		protected override void Render(HtmlTextWriter w)
		{
			VisualApplet a = Applet;
			object selected = State(a).SelectedKey;
			string editRule = Rule(a, EditRule), deleteRule = Rule(a, DeleteRule), selectRule = Rule(a, SelectRule);
			List<GridColumn> cols = Columns.Where(c => !c.Hidden).ToList();
			w.Write("<table class=\"grid\" id=\"" + A(ID) + "\"><tr>" + (Selectable || selectRule != null ? "<th></th>" : ""));
			foreach (GridColumn c in cols) w.Write("<th>" + H(c.HeaderText ?? c.Bind) + "</th>");
			w.Write((editRule != null || deleteRule != null ? "<th></th>" : "") + "</tr>\n");
			foreach (GridState.GridRow r in Rows(a))
			{
				string key = Format(r.Key);
				w.Write("<tr>");
				if (Selectable) w.Write("<td><input type=\"radio\" name=\"" + A(ID) + "\" value=\"" + A(key) + "\"" + (Format(selected) == key && key != "" ? " checked" : "") + "></td>");
				else if (selectRule != null) w.Write("<td>" + RuleLink(selectRule, ID, key, "Select") + "</td>");
				foreach (GridColumn c in cols) w.Write("<td>" + H(r.Cells.First(x => x.Column == c).Value) + "</td>");
				if (editRule != null || deleteRule != null)
					w.Write("<td class=\"menu\">" + (editRule != null ? RuleLink(editRule, ID, key, "Edit") : "") + (deleteRule != null ? RuleLink(deleteRule, ID, key, "Delete") : "") + "</td>");
				w.Write("</tr>\n");
			}
			w.Write("</table>");
		}
	}
}
