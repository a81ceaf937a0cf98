// Stand-in for the host platform (Welririx.Core.Security): the one configured user that sign-in is stood in
// for (name, employee and rights from web.config) and the licence checks, which always refuse.
using System;
using System.Collections.Generic;
using System.Linq;
using Welririx.Core.Prefs;

namespace Welririx.Core.Security
{
	public interface IUser
	{
		string UserName { get; }
		UserPreferences Preferences { get; }
	}

	public class Employee
	{
		public string EmployeeID { get; set; }
	}

	public class UserInfo
	{
		public string UsersDefaultProvider { get { return "Default"; } }
	}

	public class User : IUser, AccessControl.IAccessUser, Business.IReadOnlyComponent
	{
		public bool AutoLoad { get; set; }
		public Result Load() { return Result.Success; }
		public object GetProperty(string path) { var p = GetType().GetProperty(path); return p == null ? null : p.GetValue(this, null); }
		Business.CDBProvider Business.IReadOnlyComponent.GetProvider() { return new Business.CDBProvider(); }

		public UserInfo UserInfo { get; } = new UserInfo();
		private static User configured;
		private readonly HashSet<string> rights;

		/// <summary>The user named in web.config (UserName, EmployeeID, UserKey, Rights: "*" or a comma list).</summary>
		public static User Configured
		{
			get
			{
				return configured ?? (configured = new User(
					ServerApp.Setting("UserName") ?? "user",
					ServerApp.Setting("EmployeeID") ?? "",
					Converter.CastToInt(ServerApp.Setting("UserKey")),
					ServerApp.Setting("Rights") ?? ""));
			}
		}

		public User(string userName, string employeeId, int userKey, string rights)
		{
			UserName = userName;
			UserKey = userKey;
			Employee = new Employee { EmployeeID = employeeId };
			this.rights = new HashSet<string>(rights.Split(',').Select(r => r.Trim()).Where(r => r.Length > 0));
			Preferences = new ObjectPreferences(userName);
		}

		public string UserName { get; private set; }
		public int UserKey { get; private set; }
		public Employee Employee { get; private set; }
		public UserPreferences Preferences { get; private set; }

		/// <summary>The data provider of the user's database.</summary>
		public string GetProvider() { return UserInfo.UsersDefaultProvider; }

		public bool HasAccess(int right) { return rights.Contains("*") || rights.Contains(right.ToString()); }
		public bool HasAccess(List<string> rightPath) { return rights.Contains("*") || rights.Contains(string.Join("/", rightPath)); }

		/// <summary>Stands in for the licence server: no licence is ever granted.</summary>
		public bool HasLicense(string license) { return false; }
		/// <summary>Stands in for the licence server: no server licence is ever purchased.</summary>
		public bool HasPurchasedServerLicense(string license) { return false; }
	}
}

namespace Welririx.Core.Prefs
{
	/// <summary>
	/// A user's preferences by (application, section, key). Set keeps a value for the running server; Save stores the
	/// user's values (CORE.USERPREF, with their type), which a new server reads back.
	/// </summary>
	public class UserPreferences
	{
		private static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		private static readonly HashSet<string> read = new HashSet<string>();
		private readonly string user;

		public UserPreferences(string user) { this.user = user; }

		private void Read()
		{
			lock (store)
			{
				if (!read.Add(user)) return;
				foreach (System.Data.DataRow r in Data.Db.Query("SELECT PREFKEY, VALTYPE, PREFVALUE FROM CORE.USERPREF WHERE USERNAME = @p0", user).Rows)
				{
					string key = user + "/" + r["PREFKEY"];
					if (!store.ContainsKey(key)) store[key] = Converter.StringToObject(r["PREFVALUE"], Type.GetType((string)r["VALTYPE"]));
				}
			}
		}

		public object Get(string application, string section, string key)
		{
			Read();
			object v;
			lock (store) return store.TryGetValue(user + "/" + application + "/" + section + "/" + key, out v) ? v : null;
		}

		/// <summary>Keeps a value (the value first, as the module passes it) under application, section and key.</summary>
		public void Set(object value, string application, string section, string key)
		{
			Read();
			lock (store) store[user + "/" + application + "/" + section + "/" + key] = value;
		}

		/// <summary>By a path of application, section and key.</summary>
		public object Get(string[] path) { return Get(path[0], path[1], path[2]); }

		/// <summary>Stores the user's values.</summary>
		public Result Save()
		{
			Read();
			lock (store)
			{
				Data.Db.Execute("DELETE FROM CORE.USERPREF WHERE USERNAME = @p0", user);
				foreach (KeyValuePair<string, object> p in store.Where(p => p.Key.StartsWith(user + "/") && p.Value != null))
					Data.Db.Execute("INSERT INTO CORE.USERPREF (USERNAME, PREFKEY, VALTYPE, PREFVALUE) VALUES (@p0, @p1, @p2, @p3)",
						user, p.Key.Substring(user.Length + 1), p.Value.GetType().FullName, Converter.CastToString(p.Value));
			}
			return Result.Success;
		}
	}

	/// <summary>The preferences as objects of any type (the user's preferences are these).</summary>
	public class ObjectPreferences : UserPreferences
	{
		public ObjectPreferences(string user) : base(user) { }
	}
}

namespace Welririx.Core
{
	public static class UserPreferencesExtensions
	{
		/// <summary>Set with the value last (as the host's own applets pass it).</summary>
		public static void Set(this Prefs.UserPreferences preferences, string application, string section, string key, object value)
		{
			preferences.Set(value, application, section, key);
		}
	}
}

namespace Welririx.Core.AccessControl
{
	/// <summary>A user as access control sees it.</summary>
	public interface IAccessUser
	{
		string UserName { get; }
	}
}
