// Stand-in for the host platform (Welririx.Core): the server application's entry points that src/ calls,
// the component factory, the string tables and the settings read from web.config. src/ reaches them as
// ServerApplication: the namespace Welririx.Core.ServerApplication (Strings, UnitsOfMeasureConfig, SysConfig) and,
// in applets and pages, the class ServerApplication their base classes hold (ServerApp's members).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Xml;
using Welririx.Core.Business;
using Welririx.Core.Security;

namespace Welririx.Core
{
	public class ServerApp
	{
		protected ServerApp() { }

		private static string path;
		private static Dictionary<string, string> settings;
		private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>The site root: the web application's folder, or the folder web/ above the running code.</summary>
		public static string Path
		{
			get
			{
				if (path != null) return path;
				if (HttpRuntime.AppDomainAppId != null) return path = HttpRuntime.AppDomainAppPath.TrimEnd('/', '\\');
				string dir = Environment.GetEnvironmentVariable("WELRIRIX_SITE");
				if (string.IsNullOrEmpty(dir))
				{
					for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
					{
						if (File.Exists(System.IO.Path.Combine(d.FullName, "web", "web.config"))) { dir = System.IO.Path.Combine(d.FullName, "web"); break; }
					}
				}
				return path = dir;
			}
		}

		/// <summary>appSettings of web.config; an environment variable WELRIRIX_&lt;KEY&gt; overrides one.</summary>
		public static string Setting(string key)
		{
			if (settings == null)
			{
				Dictionary<string, string> s = new Dictionary<string, string>();
				XmlDocument doc = new XmlDocument();
				doc.Load(System.IO.Path.Combine(Path, "web.config"));
				foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
					s[add.GetAttribute("key")] = add.GetAttribute("value");
				settings = s;
			}
			string env = Environment.GetEnvironmentVariable("WELRIRIX_" + key.ToUpperInvariant());
			if (!string.IsNullOrEmpty(env)) return env;
			string v;
			return settings.TryGetValue(key, out v) ? v : null;
		}

		public static DateTime GetDateNow() { return DateTime.Now; }
		public static DateTime GetDateToday() { return DateTime.Today; }

		/// <summary>The type behind a moniker (its full name); an interface moniker gets the class of its name without the I.</summary>
		public static Type FindType(string moniker)
		{
			lock (types)
			{
				Type t;
				if (types.TryGetValue(moniker, out t)) return t;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					if (a.IsDynamic) continue;
					t = a.GetType(moniker, false);
					if (t != null) break;
				}
				if (t == null)
					t = typeof(ServerApp).Assembly.GetTypes().FirstOrDefault(x => x.GetCustomAttributes(typeof(MonikerAttribute), false).Cast<MonikerAttribute>().Any(m => m.Name == moniker));
				if (t != null && t.IsInterface)
				{
					Type i = t;
					string cls = t.Namespace + "." + t.Name.Substring(1);
					t = t.Assembly.GetType(cls, false) ?? FindType(cls);
					// Else the class of the interface's assembly that first implements it.
					if (t == null)
						t = i.Assembly.GetTypes().FirstOrDefault(x => x.IsClass && !x.IsAbstract && i.IsAssignableFrom(x) && !i.IsAssignableFrom(x.BaseType));
				}
				types[moniker] = t;
				return t;
			}
		}

		/// <summary>The page extensions (the agency's detail pages' fields) of the named pages; the stand-in host defines no fields.</summary>
		public static Result GetPageExtensionCollection(ArrayList pageNames, ref AgencyPageExtensionColl extensions)
		{
			extensions = new AgencyPageExtensionColl();
			foreach (object name in pageNames) extensions.Add(Converter.CastToString(name));
			return Result.Success;
		}

		public static IComponent NewComponent(string moniker) { return NewComponent(moniker, null); }
		/// <summary>With the component it is made for (not needed here) and the user.</summary>
		public static IComponent NewComponent(string moniker, object owner, User user) { return NewComponent(moniker, user); }

		public static IComponent NewComponent(string moniker, User user)
		{
			Type t = FindType(moniker);
			// "Welririx.MetaData.TABLE": a code of the code table TABLE.
			if (t == null && moniker.StartsWith("Welririx.MetaData.")) return new MetaData.CodeValue { TableID = moniker.Substring("Welririx.MetaData.".Length) };
			if (t == null) throw new ArgumentException("No component " + moniker);
			return (IComponent)Activator.CreateInstance(t);
		}

		/// <summary>The host's services by interface: the class of the interface's name without the I.</summary>
		public static T Resolve<T>() { return (T)Activator.CreateInstance(FindType(typeof(T).FullName)); }

		public class Strings : ServerApplication.Strings { }
		public class UnitsOfMeasureConfig : ServerApplication.UnitsOfMeasureConfig { }
		public class SysConfig : ServerApplication.SysConfig { }
	}
}

namespace Welririx.Core
{
	/// <summary>The detail pages that extend a dialog, by name.</summary>
	public class AgencyPageExtensionColl : List<string> { }
}

namespace Welririx.Core.ServerApplication
{
	public class UnitsOfMeasureConfig
	{
		protected UnitsOfMeasureConfig() { }
		public static Configuration.LinearUnit GetLinearUnit(string name) { return Configuration.UnitsConfig.Linear("LENGTH", name); }
	}

	public class SysConfig
	{
		protected SysConfig() { }
		public static bool OpenNewWindows { get { return false; } }
		/// <summary>The culture numbers and dates are shown in.</summary>
		public static System.Globalization.CultureInfo Culture { get { return System.Globalization.CultureInfo.CurrentCulture; } }
	}

	/// <summary>The string tables shipped in web/App_Data/Strings: "key=text" lines, {0} for arguments; a text keeps its trailing spaces (code appends to some).</summary>
	public class Strings
	{
		protected Strings() { }

		private static Dictionary<string, string> table;

		private static bool TryGet(string key, out string text)
		{
			if (table == null)
			{
				Dictionary<string, string> t = new Dictionary<string, string>();
				string dir = System.IO.Path.Combine(ServerApp.Path, "App_Data", "Strings");
				if (Directory.Exists(dir))
					foreach (string file in Directory.GetFiles(dir, "*.txt"))
						foreach (string line in File.ReadAllLines(file))
						{
							int eq = line.IndexOf('=');
							if (eq > 0 && !line.StartsWith("#")) t[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimStart();
						}
				table = t;
			}
			return table.TryGetValue(key ?? "", out text);
		}

		/// <summary>A key of the context's own strings ("ClassName.key", as a class has its own resources) before the shared one.</summary>
		private static bool TryGet(string key, object context, out string text)
		{
			return (context != null && TryGet(context.GetType().Name + "." + key, out text)) || TryGet(key, out text);
		}

		private static string Format(string text, object args)
		{
			object[] a = args is string[] ? ((string[])args).Cast<object>().ToArray() : args is object[] ? (object[])args : args == null ? new object[0] : new[] { args };
			try { return a.Length == 0 ? text : string.Format(text, a); } catch (FormatException) { return text; }
		}

		public static string LoadLocalString(string key, object context) { return LoadLocalString(key, context, null); }
		public static string LoadLocalString(string key, object context, object args)
		{
			string text;
			return TryGet(key, context, out text) ? Format(text, args) : key;
		}

		public static Result LoadLocalString(ref string text, string key) { return LoadLocalString(ref text, null, key, null); }
		public static Result LoadLocalString(ref string text, object context, string key) { return LoadLocalString(ref text, context, key, null); }
		public static Result LoadLocalString(ref string text, object context, string key, params object[] args) { return LoadLocalString(ref text, context, key, (object)args); }

		public static Result LoadLocalString(ref string text, object context, string key, object args)
		{
			string found;
			if (!TryGet(key, context, out found)) return Result.NoDataFound;
			text = Format(found, args);
			return Result.Success;
		}
	}
}
