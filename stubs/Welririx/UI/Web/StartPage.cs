// Stand-in for the host platform's navigation: the start page lists the module's top-level applets
// (App_Data/StartMenu.txt) and starts the chosen one as the host does, then shows its page. A menu line is
// "moniker|arg|arg=title" (an empty argument is null, a number an int); a line that begins with @ starts the applet
// from a caller stand-in, which passes the value typed on its page for {value} (for {sampleunits} the table of sample units
// that the host's condition inspection passes) and shows what comes back.
using System;
using System.IO;
using System.Linq;
using System.Web;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	public class StartPage : System.Web.UI.Page
	{
		/// <summary>The menu's lines: what to start, and the title.</summary>
		private string[][] Menu()
		{
			return File.ReadAllLines(Server.MapPath("~/App_Data/StartMenu.txt")).Where(l => l.Contains('=') && !l.StartsWith("#"))
				.Select(l => new[] { l.Substring(0, l.IndexOf('=')), l.Substring(l.IndexOf('=') + 1) }).ToArray();
		}

		/// <summary>Starts a menu line's applet; returns the applet whose page shows.</summary>
		public static VisualApplet Start(AppletHost host, string line)
		{
			bool called = line.StartsWith("@");
			string[] parts = line.TrimStart('@').Split('|');
			object[] args = parts.Skip(1).Select(p => p.Length == 0 ? null : p.All(char.IsDigit) ? (object)int.Parse(p) : p).ToArray();
			if (called) return host.Start(typeof(StartCallerApplet).FullName, parts[0], args);
			return host.Start(parts[0], args);
		}

		protected override void OnLoad(EventArgs e)
		{
			string start = Request.QueryString["start"];
			string line = Menu().Select(m => m[0]).FirstOrDefault(m => m == start || m.TrimStart('@').Split('|')[0] == start);
			if (line != null)
			{
				AppletHost host = AppletHost.For(Session);
				VisualApplet started = Start(host, line);
				Response.Redirect((host.Current ?? started).ViewUrl, false);
				Context.ApplicationInstance.CompleteRequest();
				return;
			}
			base.OnLoad(e);
		}

		protected override void Render(System.Web.UI.HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(Request.QueryString["start"])) return;
			w.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Roadway</title></head><body><h2>Roadway</h2><ul>\n");
			foreach (string[] m in Menu())
			{
				string moniker = m[0].TrimStart('@').Split('|')[0];
				if (Welririx.Core.ServerApp.FindType(moniker) == null) continue;
				w.Write("<li><a href=\"" + ResolveUrl("~/Default.aspx") + "?start=" + HttpUtility.UrlEncode(m[0]) + "\">" + HttpUtility.HtmlEncode(m[1]) + "</a></li>\n");
			}
			w.Write("</ul></body></html>");
		}
	}

	/// <summary>
	/// Stands in for a host page that calls one of the module's applets as a child (a field with a lookup button):
	/// the value typed here goes where the menu line has {value}, and what the applet returns is shown.
	/// </summary>
	public class StartCallerApplet : ChildVisualApplet
	{
		public Result InitView(string moniker, object[] args)
		{
			SaveStateValue("Caller.Moniker", moniker);
			SaveStateValue("Caller.Args", args);
			return OpenModalWindow(SiteUrl("/StandIn/StartCaller.aspx"), 400, 300, moniker.Substring(moniker.LastIndexOf('.') + 1));
		}

		public Result CallRule()
		{
			object typed = GetControlValue("ebValue");
			object[] args = GetStateValue<object[]>("Caller.Args").Select(a => (a as string) == "{value}" ? Converter.CastToString(typed)
				: (a as string) == "{sampleunits}" ? Welririx.AssetManagement.ConditionInspectionSampleUnits.Table() : a).ToArray();
			SetControlValue("lbReturned", "");
			return CallChildApplet(GetStateValue<string>("Caller.Moniker"), new EventDelegate(Returned), args);
		}

		/// <summary>Shows the values the applet closed with; a grid's by the cells of its chosen rows.</summary>
		public Result Returned(params object[] values)
		{
			return SetControlValue("lbReturned", string.Join("; ", values.Select(v => v is GridState
				? string.Join(" / ", ((GridState)v).SelectedRows.Select(r => string.Join(", ", r.Cells.Select(c => (c.Column.Bind ?? c.Column.ID) + "=" + StandInApplet.Show(c.Value)))))
				: StandInApplet.Show(v))));
		}
	}
}
