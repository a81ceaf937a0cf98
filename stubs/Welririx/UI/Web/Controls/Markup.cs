// Stand-in for the host platform (Welririx.UI.Web.Controls): an applet's page outside a web request (as the tests
// drive it) is built from the same .aspx/.ascx markup the server compiles: the Inherits class, the w: controls with
// their attributes, and the code-behind's fields set to the controls of their IDs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Welririx.Core;

namespace Welririx.UI.Web.Controls
{
	public static class Markup
	{
		private static readonly Regex Tag = new Regex(@"<(/?)w:(\w+)((?:\s+\w+=""[^""]*"")*)\s*(/?)>|<%@\s*(?:Page|Control)[^%]*Inherits=""([^""]+)""[^%]*%>");
		private static readonly Regex Attr = new Regex(@"(\w+)=""([^""]*)""");

		private static string FileOf(string url)
		{
			if (string.IsNullOrEmpty(url) || ServerApp.Path == null) return null;
			string file = Path.Combine(ServerApp.Path, url.TrimStart('/'));
			return File.Exists(file) ? file : null;
		}

		/// <summary>The page of an applet's view, or a bare page where the view has no markup.</summary>
		public static Page BuildPage(string url)
		{
			string file = FileOf(url);
			Page page = null;
			if (file != null) page = (Page)Build(File.ReadAllText(file), t => t != null && typeof(Page).IsAssignableFrom(t) ? (System.Web.UI.Control)Activator.CreateInstance(t) : null);
			return page ?? new Page();
		}

		/// <summary>A user control (.ascx) from its markup; an abstract code-behind gives a plain user control.</summary>
		public static System.Web.UI.Control BuildControl(string url)
		{
			string file = FileOf(url);
			if (file == null) return new System.Web.UI.UserControl();
			return Build(File.ReadAllText(file), t => t != null && !t.IsAbstract ? (System.Web.UI.Control)Activator.CreateInstance(t) : new System.Web.UI.UserControl());
		}

		private static System.Web.UI.Control Build(string text, Func<System.Type, System.Web.UI.Control> root)
		{
			System.Web.UI.Control top = null;
			Stack<System.Web.UI.Control> open = new Stack<System.Web.UI.Control>();
			foreach (Match m in Tag.Matches(text))
			{
				if (m.Groups[5].Success)
				{
					top = root(ServerApp.FindType(m.Groups[5].Value));
					if (top == null) return null;
					open.Push(top);
					continue;
				}
				if (m.Groups[1].Value == "/") { open.Pop(); continue; }
				System.Type t = typeof(Page).Assembly.GetType("Welririx.UI.Web.Controls." + m.Groups[2].Value);
				System.Web.UI.Control c = (System.Web.UI.Control)Activator.CreateInstance(t);
				foreach (Match a in Attr.Matches(m.Groups[3].Value))
				{
					PropertyInfo p = t.GetProperty(a.Groups[1].Value);
					if (p != null && p.CanWrite) p.SetValue(c, Converter.StringToObject(a.Groups[2].Value, p.PropertyType), null);
				}
				open.Peek().Controls.Add(c);
				if (c.ID != null)
					for (System.Type bt = top.GetType(); bt != null; bt = bt.BaseType)
					{
						FieldInfo f = bt.GetField(c.ID, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
						if (f != null && f.FieldType.IsInstanceOfType(c)) { f.SetValue(top, c); break; }
					}
				if (m.Groups[4].Value != "/") open.Push(c);
			}
			return top;
		}
	}
}
