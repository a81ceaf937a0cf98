// Stand-in for the host platform (Welririx.Core.Data): query conditions ("operatives") that become
// parameterized WHERE and ORDER BY clauses, and DataServices for SQL that the module writes itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator
	{
		Equal, EqualTo, Equals, EQ, IS, Is, NotEqual, In, IN, InBeginsWith, Like, IsLike, IsNull, ISNULL, IsNotNull,
		Empty, NotEmpty, Greater, GreaterThan, GreaterThanOrEqual, GreaterThanOrEqualTo, GreaterThanEqualTo, GreaterThanEquals,
		GreaterThanOrEqualsTo, GreaterOrEqual, GTEQ, GTHANEQ, Lower, LessThan, LessThanOrEqual, LessThanOrEqualTo, LessThanEqualTo,
		LessThanEquals, LessThanOrEqualsTo, LessOrEqual, LessEqual, LTEQ, LTHANEQ, SubqueryContains,
		OP_EQUALS, OP_IN, OP_GE, OP_LE, OP_IS_NULL, OP_IS_NOT_NULL, IS_NOT, InTableKeys
	}

	public enum Concatinator { And, AND, Or, OR, None, OP_AND, OP_OR }

	public enum OrderByDirection { Ascending, ASC, Descending, DESC }

	/// <summary>One condition or ordering; Concat joins it to the condition before it.</summary>
	public abstract class DBOperative
	{
		public Concatinator Concat = Concatinator.And;
		public OrderByDirection? OrderBy;

		/// <summary>The SQL condition, its values appended to args; null when it only orders.</summary>
		public abstract string ToSql(Type component, List<object> args);
		public virtual string Column(Type component) { return null; }

		protected static string Compare(string column, ComparisonOperator op, object value, List<object> args)
		{
			if (value is char) value = value.ToString();
			switch (op)
			{
				case ComparisonOperator.IsNull: case ComparisonOperator.ISNULL: case ComparisonOperator.OP_IS_NULL: return column + " IS NULL";
				case ComparisonOperator.IsNotNull: case ComparisonOperator.OP_IS_NOT_NULL: case ComparisonOperator.IS_NOT: return column + " IS NOT NULL";
				case ComparisonOperator.IS: case ComparisonOperator.Is:
					if (value is bool) return column + ((bool)value ? " IS NULL" : " IS NOT NULL");
					break;
				case ComparisonOperator.SubqueryContains: return column + " IN (" + ((DBSubQuery)value).ToSql(args) + ")";
				case ComparisonOperator.Empty: return "(" + column + " IS NULL OR " + column + " = '')";
				case ComparisonOperator.NotEmpty: return "(" + column + " IS NOT NULL AND " + column + " <> '')";
				case ComparisonOperator.In: case ComparisonOperator.IN: case ComparisonOperator.OP_IN: case ComparisonOperator.InTableKeys:
				case ComparisonOperator.InBeginsWith:
				{
					IEnumerable values = value is string ? ((string)value).Split(',') : value as IEnumerable ?? new[] { value };
					List<string> parts = new List<string>();
					foreach (object v in values)
					{
						args.Add(op == ComparisonOperator.InBeginsWith ? Converter.CastToString(v).Trim() + "%" : v);
						parts.Add(op == ComparisonOperator.InBeginsWith ? column + " LIKE @p" + (args.Count - 1) : "@p" + (args.Count - 1));
					}
					if (parts.Count == 0) return "1 = 0";
					return op == ComparisonOperator.InBeginsWith ? "(" + string.Join(" OR ", parts) + ")" : column + " IN (" + string.Join(", ", parts) + ")";
				}
			}
			if (value == null || value is DBNull)
				return op == ComparisonOperator.NotEqual ? column + " IS NOT NULL" : column + " IS NULL";
			if (value is bool) value = (bool)value ? "Y" : "N";
			if (op == ComparisonOperator.Like || op == ComparisonOperator.IsLike) value = Converter.CastToString(value).Replace('*', '%');
			args.Add(value);
			string p = "@p" + (args.Count - 1);
			switch (op)
			{
				case ComparisonOperator.NotEqual: return column + " <> " + p;
				case ComparisonOperator.Like: case ComparisonOperator.IsLike: return column + " LIKE " + p;
				case ComparisonOperator.Greater: case ComparisonOperator.GreaterThan: return column + " > " + p;
				case ComparisonOperator.Lower: case ComparisonOperator.LessThan: return column + " < " + p;
				case ComparisonOperator.GreaterThanOrEqual: case ComparisonOperator.GreaterThanOrEqualTo: case ComparisonOperator.GreaterThanEqualTo:
				case ComparisonOperator.GreaterThanEquals: case ComparisonOperator.GreaterThanOrEqualsTo: case ComparisonOperator.GreaterOrEqual:
				case ComparisonOperator.GTEQ: case ComparisonOperator.GTHANEQ: case ComparisonOperator.OP_GE: return column + " >= " + p;
				case ComparisonOperator.LessThanOrEqual: case ComparisonOperator.LessThanOrEqualTo: case ComparisonOperator.LessThanEqualTo:
				case ComparisonOperator.LessThanEquals: case ComparisonOperator.LessThanOrEqualsTo: case ComparisonOperator.LessOrEqual:
				case ComparisonOperator.LessEqual: case ComparisonOperator.LTEQ: case ComparisonOperator.LTHANEQ: case ComparisonOperator.OP_LE: return column + " <= " + p;
				default: return column + " = " + p;
			}
		}
	}

	/// <summary>A condition on a component property path ("Class.Property[.Key]") of a module.</summary>
	public class IDOperativeByCommonID : DBOperative
	{
		public string Module, Path;
		public ComparisonOperator Operator;
		public object Value;

		public IDOperativeByCommonID(string module, string path) { Module = module; Path = path; }
		public IDOperativeByCommonID(string module, string path, OrderByDirection direction) { Module = module; Path = path; OrderBy = direction; }
		public IDOperativeByCommonID(string module, string path, ComparisonOperator op, object value) { Module = module; Path = path; Operator = op; Value = value; }
		/// <summary>The path's value equals the value.</summary>
		public IDOperativeByCommonID(string module, string path, object value) : this(module, path, ComparisonOperator.Equal, value) { }
		public IDOperativeByCommonID(string module, string path, ComparisonOperator op, object value, Concatinator concat) : this(module, path, op, value) { Concat = concat; }

		/// <summary>The component type the path starts from ("Roadway.ID": the module's Roadway).</summary>
		public Type Component(Type component) { return ServerApp.FindType("Welririx." + Module + "." + Path.Split('.')[0]) ?? component; }

		public override string Column(Type component)
		{
			return Business.Component.ColumnOf(Component(component), Path.Split('.').Skip(1).ToArray());
		}

		public override string ToSql(Type component, List<object> args)
		{
			return OrderBy.HasValue ? null : Business.Component.ConditionOn(Component(component), Path.Split('.').Skip(1).ToArray(), c => Compare(c, Operator, Value, args));
		}
	}

	/// <summary>A condition on a table column given as "TABLE.COLUMN".</summary>
	public class IDOperative : DBOperative
	{
		public string Module, TableColumn;
		public ComparisonOperator Operator;
		public object Value;

		public IDOperative(string module, string tableColumn, ComparisonOperator op, object value) { Module = module; TableColumn = tableColumn; Operator = op; Value = value; }
		public IDOperative(string module, string tableColumn, OrderByDirection direction) { Module = module; TableColumn = tableColumn; OrderBy = direction; }

		public override string Column(Type component) { return TableColumn.Substring(TableColumn.LastIndexOf('.') + 1); }
		public override string ToSql(Type component, List<object> args) { return OrderBy.HasValue ? null : Compare(Column(component), Operator, Value, args); }
	}

	/// <summary>A bracketed group: its members joined by Inner, the group joined to the rest by its Concat.</summary>
	public class IDOpNestCollection : DBOperative
	{
		public DBOperativeCollection Operatives;
		public Concatinator Inner;

		public IDOpNestCollection(DBOperativeCollection operatives, Concatinator inner, Concatinator outer) { Operatives = operatives; Inner = inner; Concat = outer; }
		public IDOpNestCollection(DBOperativeCollection operatives) : this(operatives, Concatinator.And, Concatinator.And) { }

		public override string ToSql(Type component, List<object> args)
		{
			foreach (DBOperative op in Operatives) op.Concat = Inner;
			string sql = Operatives.Where(component, args);
			return sql.Length == 0 ? null : "(" + sql + ")";
		}
	}

	/// <summary>A query for a subquery condition: the selected column (its path names the table) and the conditions.</summary>
	public class DBSubQuery
	{
		private readonly DBOperativeCollection select, where;

		public DBSubQuery(DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection groupBy, DBOperativeCollection orderBy)
		{
			this.select = select;
			this.where = where;
		}

		public string ToSql(List<object> args)
		{
			Type t = ((IDOperativeByCommonID)select[0]).Component(null);
			string w = where == null ? "" : where.Where(t, args);
			return "SELECT " + select[0].Column(t) + " FROM " + Business.Component.TableOf(t) + (w.Length > 0 ? " WHERE " + w : "");
		}
	}

	/// <summary>A condition written as SQL by the caller.</summary>
	public class IDOpFreeForm : DBOperative
	{
		public string Sql;
		public IDOpFreeForm(string sql) { Sql = sql; }
		public IDOpFreeForm(string module, string sql) { Sql = sql; }
		public override string ToSql(Type component, List<object> args) { return Sql; }
	}

	public class DBOperativeCollection : List<DBOperative>
	{
		public bool IsDistinctSelection { get; set; }

		public string Where(Type component, List<object> args)
		{
			StringBuilder sb = new StringBuilder();
			foreach (DBOperative op in this)
			{
				string sql = op.ToSql(component, args);
				if (sql == null) continue;
				if (sb.Length > 0) sb.Append(op.Concat == Concatinator.Or || op.Concat == Concatinator.OR || op.Concat == Concatinator.OP_OR ? " OR " : " AND ");
				sb.Append(sql);
			}
			return sb.ToString();
		}

		public string OrderBy(Type component)
		{
			return string.Join(", ", this.Where(o => o.OrderBy.HasValue).Select(o => o.Column(component) +
				(o.OrderBy == OrderByDirection.Descending || o.OrderBy == OrderByDirection.DESC ? " DESC" : "")));
		}
	}
}

namespace Welririx.Core
{
	/// <summary>Runs SQL that the module writes itself, as written.</summary>
	public static class DataServices
	{
		public static DataSet ExecSQL(string sql)
		{
			DataSet ds = new DataSet();
			ds.Tables.Add(Data.Db.Query(sql));
			return ds;
		}

		/// <summary>Runs the SQL on the provider's database (there is one) into the data set.</summary>
		public static Result ExecSQL(string provider, string sql, object parameters, ref DataSet data)
		{
			data = ExecSQL(sql);
			return Result.Success;
		}
	}
}
