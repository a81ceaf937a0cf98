// Stand-in for the host platform (Welririx.Core.Data): a query over one component's table built from operatives,
// and the pages of rows it returns.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core.Business;
using Welririx.Core.Data.Paging;

namespace Welririx.Core.Data
{
	public class SqlBuilder
	{
		private DBOperativeCollection select = new DBOperativeCollection(), where = new DBOperativeCollection(), order = new DBOperativeCollection();
		private Type component;

		public SqlBuilder(string provider) { }

		public void InitializeQuery()
		{
			select = new DBOperativeCollection(); where = new DBOperativeCollection(); order = new DBOperativeCollection();
			component = null;
		}

		public void SetAllSelectColumns(DBOperativeCollection columns) { select = columns; }
		public void SetAllWhereOperatives(DBOperativeCollection operatives) { where = operatives; }
		/// <summary>The component the query reads; a path ("RoadwayAsset.AssociatedAsset") names its first component.</summary>
		public void AddTableToQuery(string module, string cls)
		{
			if (component == null) component = ServerApp.FindType("Welririx." + module + "." + cls.Split('.')[0]);
		}
		public void AddOrderBy(string module, string path) { order.Add(new IDOperativeByCommonID(module, path, OrderByDirection.Ascending)); }
		public void AddOrderBy(IDOperativeByCommonID column) { order.Add(column); }
		public void AddWhereIDOperativeByCommonID(IDOperativeByCommonID condition) { where.Add(condition); }
		/// <summary>The query's conditions, to add to.</summary>
		public DBOperativeCollection WhereOperatives { get { return where; } }
		public void AddSelectColumn(string module, string path) { AddSelectOperativeByCommonID(new IDOperativeByCommonID(module, path)); }

		/// <summary>A column to select; the first one names the table where none was added.</summary>
		public void AddSelectOperativeByCommonID(IDOperativeByCommonID column)
		{
			if (component == null) component = column.Component(null);
			select.Add(column);
		}

		public Result ExecuteSql(ref DataSetPager pager)
		{
			if (component == null) component = where.OfType<IDOperativeByCommonID>().Select(w => w.Component(null)).FirstOrDefault(t => t != null);
			List<object> args = new List<object>();
			string columns = select.Count == 0 ? "*" : string.Join(", ", select.Select(c => c.Column(component)));
			string w = where.Where(component, args);
			string o = order.OrderBy(component);
			DataTable t = Db.Query("SELECT " + (select.IsDistinctSelection ? "DISTINCT " : "") + columns + " FROM " + Component.TableOf(component) +
				(w.Length > 0 ? " WHERE " + w : "") + (o.Length > 0 ? " ORDER BY " + o : ""), args.ToArray());
			pager = new DataSetPager();
			DataTablePager page = new DataTablePager();
			page.Merge(t);
			pager.Tables.Add(page);
			return t.Rows.Count > 0 ? Result.Success : Result.NoDataFound;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	public class DataTablePager : DataTable { }

	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; } = new List<DataTablePager>();
	}
}
