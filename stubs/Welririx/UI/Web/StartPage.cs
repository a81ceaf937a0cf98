// Stand-in for the host platform's navigation: the start page lists the module's top-level applets
// (App_Data/StartMenu.txt) and starts the chosen one as the host does, then shows its page.
using System;
using System.IO;
using System.Linq;
using System.Web;

namespace Welririx.UI.Web
{
	public class StartPage : System.Web.UI.Page
	{
		protected override void OnLoad(EventArgs e)
		{
			string start = Request.QueryString["start"];
			if (!string.IsNullOrEmpty(start))
			{
				VisualApplet a = AppletHost.For(Session).Start(start);
				VisualApplet shown = AppletHost.For(Session).Current ?? a;
				Response.Redirect(shown.ViewUrl, false);
				Context.ApplicationInstance.CompleteRequest();
				return;
			}
			base.OnLoad(e);
		}

		protected override void Render(System.Web.UI.HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(Request.QueryString["start"])) return;
			w.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>Roadway</title></head><body><h2>Roadway</h2><ul>\n");
			foreach (string line in File.ReadAllLines(Server.MapPath("~/App_Data/StartMenu.txt")).Where(l => l.Contains('=') && !l.StartsWith("#")))
			{
				string moniker = line.Substring(0, line.IndexOf('=')), title = line.Substring(line.IndexOf('=') + 1);
				if (Welririx.Core.ServerApp.FindType(moniker) == null) continue;
				w.Write("<li><a href=\"" + ResolveUrl("~/Default.aspx") + "?start=" + HttpUtility.UrlEncode(moniker) + "\">" + HttpUtility.HtmlEncode(title) + "</a></li>\n");
			}
			w.Write("</ul></body></html>");
		}
	}
}
