// Stand-in for the host platform (Welririx.Core.Business): business components and collections. A component
// maps to one table ([Table]) and its properties to columns ([Column]); a property that holds another
// component stores that component's key. Keys come from the table (AUTO_INCREMENT from 2). A component class
// whose base class has a table of its own adds a second table joined on the same key (a roadway is a host asset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
	public static class NullDefault
	{
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
		public static readonly string StringDefault = "";
	}

	public enum PlatformVendor { Oracle, Microsoft }

	/// <summary>The database a component reads: MariaDB in Oracle mode, so it reports Oracle.</summary>
	public class CDBProvider
	{
		public PlatformVendor PlatformVendor { get { return PlatformVendor.Oracle; } }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class TableAttribute : Attribute
	{
		public readonly string Name;
		public TableAttribute(string name) { Name = name; }
	}

	/// <summary>Key: the table's key (the first one is made by the table when it is 0 or 1). ID: what LoadByID looks up. Unique: what Inquire matches on.</summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ColumnAttribute : Attribute
	{
		public readonly string Name;
		public bool Key, ID, Unique;
		public ColumnAttribute(string name) { Name = name; }
	}

	public interface IReadOnlyComponent
	{
		bool AutoLoad { get; set; }
		Result Load();
		object GetProperty(string path);
		CDBProvider GetProvider();
	}

	/// <summary>Components kept by id.</summary>
	public interface IComponentList
	{
		IComponent GetByID(string id);
	}

	/// <summary>A component whose values are set by name.</summary>
	public interface IBase : IReadOnlyComponent
	{
		Result SetDataValue(string name, object value);
	}

	public interface IComponent : IBase
	{
		bool ProcessCollectionsRecursively { get; set; }
		/// <summary>Loads what meets the conditions (a component: the first such record).</summary>
		Result Load(DBOperativeCollection operatives);
		Result LoadByKey();
		Result LoadByID();
		Result Inquire();
		Result Add();
		Result Update();
		Result Delete();
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
		T GetProperty<T>(string path);
		void SetProperty(string path, object value);
		/// <summary>The moniker the component was made by: its class's full name.</summary>
		string MonikerName { get; }
		/// <summary>Back to the values of a new component.</summary>
		Result Clear();
		/// <summary>Takes the stored values of another component of the same kind.</summary>
		Result CopyFrom(IComponent source);
	}

	public interface IComponentCollection : IComponent, IEnumerable
	{
		int Count { get; }
		IComponent this[int index] { get; }
		Result Load(DBOperativeCollection tables, DBOperativeCollection operatives);
		Result Load(bool all);
		Result Load(DBOperativeCollection operatives);
		Result Load(DBOperativeCollection operatives, bool all);
		/// <summary>The order the next loads list the items in (a property of the items).</summary>
		Result SetOrderBy(string property, OrderByDirection direction);
		/// <summary>Puts a component into the collection (stored when the collection or its owner is).</summary>
		void Add(IComponent item);
	}

	/// <summary>Reads and writes properties by path and runs the named transactions; shared by components and collections.</summary>
	public abstract class ComponentBase
	{
		public bool AutoLoad { get; set; } = true;
		public bool ProcessCollectionsRecursively { get; set; }
		public CDBProvider GetProvider() { return new CDBProvider(); }
		public string MonikerName { get { return GetType().FullName; } }

		public Result BeginTransaction(string name) { return Db.Begin(name); }
		public Result CommitTransaction(string name) { return Db.Commit(name); }
		public Result RollBackTransaction(string name) { return Db.RollBack(name); }

		/// <summary>Runs the work in the named transaction: committed when it succeeds, rolled back when it fails or throws.</summary>
		protected Result InTransaction(string name, Func<Result> work)
		{
			Result r = BeginTransaction(name);
			try { r += work(); }
			catch { RollBackTransaction(name); throw; }
			if (r.HasFailed) RollBackTransaction(name);
			else r += CommitTransaction(name);
			return r;
		}

		/// <summary>A public property of the object's class, or one of its interfaces implemented explicitly.</summary>
		internal static PropertyInfo PropertyOf(object o, string name)
		{
			Type t = o.GetType();
			return t.GetProperty(name) ?? t.GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
		}

		public object GetProperty(string path)
		{
			object o = this;
			foreach (string name in path.Split('.'))
			{
				if (o == null) return null;
				PropertyInfo p = PropertyOf(o, name);
				if (p == null) return null;
				o = p.GetValue(o, null);
			}
			return o;
		}

		public T GetProperty<T>(string path) { return (T)Converter.StringToObject(GetProperty(path), typeof(T)); }
		public Result SetDataValue(string name, object value) { SetProperty(name, value); return Result.Success; }

		public void SetProperty(string path, object value)
		{
			object o = this;
			string[] names = path.Split('.');
			for (int i = 0; i < names.Length - 1 && o != null; i++)
			{
				PropertyInfo np = PropertyOf(o, names[i]);
				o = np == null ? null : np.GetValue(o, null);
			}
			PropertyInfo p = o == null ? null : PropertyOf(o, names[names.Length - 1]);
			if (p != null && p.CanWrite) p.SetValue(o, Converter.StringToObject(value, p.PropertyType), null);
		}

		/// <summary>The component held by a property, made when first asked for; one that holds only a stored key loads itself (AutoLoad).</summary>
		protected T Ref<T>(ref T field) where T : class
		{
			if (field == null) field = (T)(object)ServerApp.NewComponent(typeof(T).FullName);
			Component held = field as Component;
			if (held != null) held.LoadHeld();
			return field;
		}
	}

	public abstract class Component : ComponentBase, IComponent
	{
		private sealed class Map
		{
			/// <summary>The tables from the base class's down, each with the columns of its class.</summary>
			public List<KeyValuePair<string, List<KeyValuePair<PropertyInfo, ColumnAttribute>>>> Parts = new List<KeyValuePair<string, List<KeyValuePair<PropertyInfo, ColumnAttribute>>>>();
			public PropertyInfo Key;
			public List<KeyValuePair<PropertyInfo, ColumnAttribute>> Columns = new List<KeyValuePair<PropertyInfo, ColumnAttribute>>();
			public string KeyColumn { get { return Columns.First(c => c.Value.Key).Value.Name; } }
			/// <summary>The FROM clause: the table, or the tables joined on the key.</summary>
			public string Table
			{
				get { return Parts.Count == 0 ? null : string.Join(" JOIN ", Parts.Select(p => p.Key)) + (Parts.Count > 1 ? " USING (" + KeyColumn + ")" : ""); }
			}
		}

		private static readonly Dictionary<Type, Map> maps = new Dictionary<Type, Map>();

		private static Map MapOf(Type t)
		{
			lock (maps)
			{
				Map m;
				if (maps.TryGetValue(t, out m)) return m;
				m = new Map();
				List<Type> tabled = new List<Type>();
				for (Type b = t; b != null; b = b.BaseType)
					if (b.GetCustomAttributes(typeof(TableAttribute), false).Length > 0) tabled.Insert(0, b);
				foreach (Type b in tabled)
					m.Parts.Add(new KeyValuePair<string, List<KeyValuePair<PropertyInfo, ColumnAttribute>>>(
						((TableAttribute)b.GetCustomAttributes(typeof(TableAttribute), false)[0]).Name, new List<KeyValuePair<PropertyInfo, ColumnAttribute>>()));
				foreach (PropertyInfo p in t.GetProperties())
				{
					ColumnAttribute c = (ColumnAttribute)p.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault();
					if (c == null) continue;
					KeyValuePair<PropertyInfo, ColumnAttribute> col = new KeyValuePair<PropertyInfo, ColumnAttribute>(p, c);
					m.Columns.Add(col);
					if (c.Key && m.Key == null) m.Key = p;
					int part = tabled.FindLastIndex(b => b.IsAssignableFrom(p.DeclaringType));
					if (m.Parts.Count > 0) m.Parts[Math.Max(part, 0)].Value.Add(col);
				}
				return maps[t] = m;
			}
		}

		public static string TableOf(Type t) { return MapOf(t).Table; }

		/// <summary>The column behind a property path of a component type ("Code", "RoadwayType.RoadwayTypeKey").</summary>
		public static string ColumnOf(Type t, string[] path)
		{
			if (path.Length == 0) return MapOf(t).KeyColumn;
			var c = MapOf(t).Columns.FirstOrDefault(x => x.Key.Name == path[0]);
			return c.Value != null ? c.Value.Name : path[0].ToUpperInvariant();
		}

		/// <summary>
		/// A condition on a property path: where the path goes on past a held component to another of its properties,
		/// the held component's column is matched against the keys of its own table's rows that meet the condition.
		/// </summary>
		public static string ConditionOn(Type t, string[] path, Func<string, string> condition)
		{
			var c = path.Length == 0 ? default(KeyValuePair<PropertyInfo, ColumnAttribute>) : MapOf(t).Columns.FirstOrDefault(x => x.Key.Name == path[0]);
			if (c.Value == null || path.Length < 2 || !IsComponent(c.Key.PropertyType)) return condition(ColumnOf(t, path));
			Type held = ServerApp.FindType(c.Key.PropertyType.FullName);
			string[] rest = path.Skip(1).ToArray();
			if (rest.Length == 1 && MapOf(held).Key != null && MapOf(held).Key.Name == rest[0]) return condition(c.Value.Name);
			return c.Value.Name + " IN (SELECT " + MapOf(held).KeyColumn + " FROM " + MapOf(held).Table + " WHERE " + ConditionOn(held, rest, condition) + ")";
		}

		private Map Mapping { get { return MapOf(GetType()); } }
		private int loadedKey = -1;
		/// <summary>The component holds the stored values of its key.</summary>
		private bool Loaded { get { return Mapping.Key != null && loadedKey == KeyValue; } }
		internal void LoadHeld() { if (AutoLoad && !Loaded && KeyValue > 1 && Mapping.Table != null) { Load(); loadedKey = KeyValue; } }

		protected int KeyValue
		{
			get { return Converter.CastToInt(Mapping.Key.GetValue(this, null)); }
			set { Mapping.Key.SetValue(this, value, null); }
		}

		private static bool IsComponent(Type t) { return typeof(IReadOnlyComponent).IsAssignableFrom(t); }

		private static string Assign(IEnumerable<KeyValuePair<PropertyInfo, ColumnAttribute>> columns, string separator, Func<PropertyInfo, object> value, List<object> args)
		{
			return string.Join(separator, columns.Select(c => { args.Add(value(c.Key)); return c.Value.Name + " = @p" + (args.Count - 1); }));
		}

		/// <summary>The value a property stores: a held component stores its key, a flag Y/N, an unset date NULL.</summary>
		private object ColumnValue(PropertyInfo p)
		{
			object v = p.GetValue(this, null);
			if (v == null) return p.PropertyType == typeof(string) ? "" : null;
			if (v is Component) return ((Component)v).KeyValue;
			if (v is bool) return (bool)v ? "Y" : "N";
			if (v is char) return v.ToString();
			if (v is DateTime && (DateTime)v == NullDefault.DateTimeDefault) return null;
			return v;
		}

		/// <summary>Sets the properties from a row of this component's table.</summary>
		public void Fill(DataRow row)
		{
			foreach (var c in Mapping.Columns)
			{
				if (!row.Table.Columns.Contains(c.Value.Name)) continue;
				object v = row[c.Value.Name];
				PropertyInfo p = c.Key;
				if (IsComponent(p.PropertyType))
				{
					Component held = (Component)p.GetValue(this, null) ?? (Component)ServerApp.NewComponent(p.PropertyType.FullName);
					held.KeyValue = Converter.CastToInt(v);
					if (p.CanWrite) p.SetValue(this, held, null);
				}
				else if (p.CanWrite) p.SetValue(this, Converter.StringToObject(v, p.PropertyType), null);
			}
			if (Mapping.Key != null) loadedKey = KeyValue;
		}

		public Result Clear()
		{
			CopyFrom((IComponent)Activator.CreateInstance(GetType()));
			loadedKey = -1;
			return Result.Success;
		}

		/// <summary>Makes the component a new record (no key yet), to be added as a copy.</summary>
		public void AsNew() { KeyValue = 0; loadedKey = -1; }

		/// <summary>
		/// Fires the component's business event of that name: runs the handlers registered for it, each a public static
		/// method ("Namespace.Class.Method") that takes the component.
		/// </summary>
		protected Result FireSignal(string eventName)
		{
			WelririxEvent evt = new WelririxEvent { ProductFamilyName = Moniker.GetFamilyName(MonikerName), BusinessObjectName = Moniker.GetCompName(MonikerName), Name = eventName };
			if (evt.Load().IsNoDataFound) return Result.Success;
			evt.AssociatedEvents.Load();
			Result r = Result.Success;
			foreach (IEventHandler handler in evt.AssociatedEvents)
			{
				string name = handler.HandlerDisplayName;
				int dot = name.LastIndexOf('.');
				Type t = dot < 0 ? null : ServerApp.FindType(name.Substring(0, dot));
				MethodInfo m = t == null ? null : t.GetMethod(name.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(IComponent) }, null);
				r += m == null ? Result.Fail("No handler method " + name) : (Result)m.Invoke(null, new object[] { this });
			}
			return r;
		}

		/// <summary>Copies the stored values of another component of the same kind.</summary>
		public void CopyFrom(IComponent source)
		{
			foreach (var c in Mapping.Columns)
				if (c.Key.CanWrite) c.Key.SetValue(this, c.Key.GetValue(source, null), null);
		}

		Result IComponent.CopyFrom(IComponent source) { CopyFrom(source); return Result.Success; }

		private Result LoadWhere(IEnumerable<KeyValuePair<PropertyInfo, ColumnAttribute>> columns)
		{
			List<object> args = new List<object>();
			string where = string.Join(" AND ", columns.Select(c => { args.Add(ColumnValue(c.Key)); return c.Value.Name + " = @p" + (args.Count - 1); }));
			DataTable t = Db.Query("SELECT * FROM " + Mapping.Table + " WHERE " + where, args.ToArray());
			if (t.Rows.Count == 0) return Result.NoDataFound;
			Fill(t.Rows[0]);
			return Result.Success;
		}

		/// <summary>Loads the first stored record whose columns of these properties hold this component's values.</summary>
		protected Result LoadBy(params string[] properties)
		{
			return LoadWhere(Mapping.Columns.Where(c => properties.Contains(c.Key.Name)));
		}

		private IEnumerable<KeyValuePair<PropertyInfo, ColumnAttribute>> Keys { get { return Mapping.Columns.Where(c => c.Value.Key); } }

		public virtual Result Load() { return LoadWhere(Keys); }

		public Result Load(DBOperativeCollection operatives)
		{
			List<object> args = new List<object>();
			string where = operatives == null ? "" : operatives.Where(GetType(), args);
			DataTable t = Db.Query("SELECT * FROM " + Mapping.Table + (where.Length > 0 ? " WHERE " + where : ""), args.ToArray());
			if (t.Rows.Count == 0) return Result.NoDataFound;
			Fill(t.Rows[0]);
			return Result.Success;
		}
		public virtual Result LoadByKey() { return Load(); }

		/// <summary>Loads by the ID column where the component has one, else by its key.</summary>
		public virtual Result LoadByID()
		{
			var id = Mapping.Columns.Where(c => c.Value.ID).ToList();
			return id.Count > 0 ? LoadWhere(id) : Load();
		}

		/// <summary>Tells whether another stored record has the same unique values; the component is left as it is.</summary>
		public virtual Result Inquire()
		{
			List<object> args = new List<object>();
			string where = string.Join(" AND ", Mapping.Columns.Where(c => c.Value.Unique).Select(c => { args.Add(ColumnValue(c.Key)); return c.Value.Name + " = @p" + (args.Count - 1); }));
			if (where.Length == 0) where = "1 = 1";
			string self = string.Join(" AND ", Keys.Select(c => { args.Add(ColumnValue(c.Key)); return c.Value.Name + " = @p" + (args.Count - 1); }));
			DataTable t = Db.Query("SELECT COUNT(*) FROM " + Mapping.Table + " WHERE " + where + " AND NOT (" + self + ")", args.ToArray());
			return Converter.CastToInt(t.Rows[0][0]) > 0 ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Inserts a row into each table; the first table gives a new key where the key is 0 or 1.</summary>
		public virtual Result Add()
		{
			foreach (var part in Mapping.Parts)
			{
				var cols = part.Value.Where(c => !c.Value.Key || Converter.CastToInt(ColumnValue(c.Key)) > 1).ToList();
				if (part.Key != Mapping.Parts[0].Key) cols.Insert(0, Mapping.Columns.First(c => c.Key == Mapping.Key));
				object[] args = cols.Select(c => ColumnValue(c.Key)).ToArray();
				long key = Db.Insert("INSERT INTO " + part.Key + " (" + string.Join(", ", cols.Select(c => c.Value.Name)) + ") VALUES (" +
					string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")", args);
				if (KeyValue <= 1) KeyValue = (int)key;
			}
			return Result.Success;
		}

		private string KeyWhere(List<object> args)
		{
			return string.Join(" AND ", Keys.Select(c => { args.Add(ColumnValue(c.Key)); return c.Value.Name + " = @p" + (args.Count - 1); }));
		}

		public virtual Result Update()
		{
			int n = 0;
			foreach (var part in Mapping.Parts)
			{
				List<object> args = new List<object>();
				string set = Assign(part.Value.Where(c => !c.Value.Key), ", ", ColumnValue, args);
				if (set.Length > 0) n += Db.Execute("UPDATE " + part.Key + " SET " + set + " WHERE " + KeyWhere(args), args.ToArray());
			}
			return n > 0 ? Result.Success : Result.NoDataFound;
		}

		public virtual Result Delete()
		{
			int n = 0;
			foreach (var part in Mapping.Parts.AsEnumerable().Reverse())
			{
				List<object> args = new List<object>();
				n += Db.Execute("DELETE FROM " + part.Key + " WHERE " + KeyWhere(args), args.ToArray());
			}
			return n > 0 ? Result.Success : Result.NoDataFound;
		}
	}

	/// <summary>A collection of components of type T; its [Column] properties filter the load when they are set.</summary>
	public abstract class ComponentCollection<T> : ComponentBase, IComponentCollection, IEnumerable<T> where T : IComponent
	{
		protected readonly List<T> items = new List<T>();

		public int Count { get { return items.Count; } }
		public T this[int index] { get { return items[index]; } }
		IComponent IComponentCollection.this[int index] { get { return items[index]; } }
		public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
		public void Add(T item) { items.Add(item); }
		void IComponentCollection.Add(IComponent item) { items.Add((T)item); }
		public Result Clear() { items.Clear(); return Result.Success; }

		/// <summary>Takes the items of another collection of the same kind.</summary>
		public Result CopyFrom(IComponent source)
		{
			items.Clear();
			items.AddRange((IEnumerable<T>)source);
			return Result.Success;
		}

		protected virtual Type ItemType { get { return ServerApp.FindType(typeof(T).FullName); } }

		private string orderBy;
		public Result SetOrderBy(string property, OrderByDirection direction)
		{
			orderBy = Component.ColumnOf(ItemType, new[] { property }) + (direction == OrderByDirection.Descending || direction == OrderByDirection.DESC ? " DESC" : "");
			return Result.Success;
		}

		/// <summary>Loads with the conditions; the first collection names the table (the collection's own here).</summary>
		public Result Load(DBOperativeCollection tables, DBOperativeCollection operatives) { return Load(operatives, false); }

		public virtual Result Load() { return Load(null, false); }
		public Result Load(bool all) { return Load(null, all); }
		public Result Load(DBOperativeCollection operatives) { return Load(operatives, false); }

		/// <summary>Loads the rows that match the set filter properties and the operatives, in key order.</summary>
		public virtual Result Load(DBOperativeCollection operatives, bool all)
		{
			items.Clear();
			Type itemType = ItemType;
			List<object> args = new List<object>();
			List<string> where = new List<string>();
			foreach (PropertyInfo p in GetType().GetProperties())
			{
				ColumnAttribute c = (ColumnAttribute)p.GetCustomAttributes(typeof(ColumnAttribute), true).FirstOrDefault();
				object v = c == null ? null : p.GetValue(this, null);
				if (v == null || (v is int && (int)v == 0) || (v is string && (string)v == "")) continue;
				args.Add(v is bool ? ((bool)v ? "Y" : "N") : v);
				where.Add(c.Name + " = @p" + (args.Count - 1));
			}
			if (operatives != null)
			{
				string w = operatives.Where(itemType, args);
				if (w.Length > 0) where.Add("(" + w + ")");
			}
			string order = operatives == null ? "" : operatives.OrderBy(itemType);
			if (order.Length == 0) order = orderBy ?? Component.ColumnOf(itemType, new string[0]);
			DataTable t = Db.Query("SELECT * FROM " + Component.TableOf(itemType) + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "") +
				" ORDER BY " + order, args.ToArray());
			foreach (DataRow row in t.Rows)
			{
				T item = (T)(object)Activator.CreateInstance(itemType);
				((Component)(object)item).Fill(row);
				items.Add(item);
			}
			return items.Count > 0 ? Result.Success : Result.NoDataFound;
		}

		public Result LoadByKey() { return Load(); }
		public Result LoadByID() { return Load(); }
		public Result Inquire() { return Load(); }
		public Result Add() { return Each(i => i.Add()); }
		public Result Update() { return Each(i => i.Update()); }
		public Result Delete() { return Each(i => i.Delete()); }

		private Result Each(Func<T, Result> f)
		{
			Result r = Result.Success;
			foreach (T item in items) r += f(item);
			return r;
		}
	}
}
