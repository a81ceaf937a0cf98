// Stand-in for the host platform (Welririx.UI.Web.Controls): the value of an editable drop-down box (a choice, or
// text typed in), and the grid commands that retitle a grid and check rows by their keys.
using System.Collections;
using System.Linq;

namespace Welririx.UI.Web.Controls
{
	/// <summary>
	/// The value of an editable drop-down box: Value is the chosen item's value ("" when the text typed is none of the
	/// items), DisplayValue the text shown.
	/// </summary>
	public class DropDownExtendedValue
	{
		public string Value { get; set; }
		public string DisplayValue { get; set; }

		public DropDownExtendedValue(string value, string displayValue)
		{
			Value = value ?? "";
			DisplayValue = displayValue ?? "";
		}

		public override string ToString() { return Value; }
	}

	/// <summary>Changes the title a grid shows.</summary>
	public class CmdGridChangeTitle : ClientCommand
	{
		private readonly string gridId, title;
		public CmdGridChangeTitle(string gridId, string title) { this.gridId = gridId; this.title = title; }
		internal override void Apply(VisualApplet a) { a.ClientState["title:" + gridId] = title; }
	}

	/// <summary>
	/// Checks (select true) or unchecks the rows of a grid's data whose keys are given; unless add is true, the other
	/// rows are unchecked first.
	/// </summary>
	public class CmdSelectMultipleGridRows : ClientCommand
	{
		private readonly string gridId;
		private readonly ArrayList keys;
		private readonly bool select, add;

		public CmdSelectMultipleGridRows(string gridId, ArrayList keys, bool select, bool add)
		{
			this.gridId = gridId;
			this.keys = keys ?? new ArrayList();
			this.select = select;
			this.add = add;
		}

		internal override void Apply(VisualApplet a)
		{
			GridState s = gridId == null ? null : a.VContext.ControlValues[gridId] as GridState;
			if (s == null || s.Data == null) return;
			if (!add) { s.SelectedRows.Clear(); s.SelectedKey = null; }
			foreach (System.Data.DataRow dr in s.Data.Table.Rows)
			{
				GridState.GridRow r = s.RowOf(dr, s.Columns);
				if (r.Key != null && keys.Cast<object>().Any(k => Equals(k, r.Key) || AppletControl.Format(k) == AppletControl.Format(r.Key)))
					s.SelectRow(dr, select);
			}
		}
	}
}
