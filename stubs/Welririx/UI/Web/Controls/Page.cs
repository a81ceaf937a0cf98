// Stand-in for the host platform (Welririx.UI.Web.Controls): the page base. It serves the current applet of
// the session: runs InitialLoad on first show, maps a form POST to the applet's rule, follows the applet to
// another page when a rule opens or closes one, and renders the applet's controls as a plain HTML form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Security;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		/// <summary>The server application, as pages name it.</summary>
		public class ServerApplication : ServerApp { }

		private bool redirected;
		private readonly Dictionary<string, string> shownViews = new Dictionary<string, string>();

		public VisualApplet Applet { get; set; }
		/// <summary>The view the page was built for.</summary>
		internal string ViewUrl { get; set; }
		public string HeaderTitle { get; set; }
		public Welririx.Core.Security.User CurrentUser { get { return Welririx.Core.Security.User.Configured; } }
		public int ViewWidth { get { return 800; } }
		/// <summary>The file name of the page shown.</summary>
		public string ViewPage { get { return System.IO.Path.GetFileName(ViewUrl ?? ""); } }
		/// <summary>The page serves the request (rather than being built from markup).</summary>
		private bool live;

		/// <summary>Applies a client command to the applet's controls; it shows on the next render.</summary>
		public Result AddCommand(ClientCommand command)
		{
			command.Apply(Applet);
			return Result.Success;
		}

		public NavigationBar FindNaviBar() { return All(this).OfType<NavigationBar>().FirstOrDefault(); }

		internal static IEnumerable<System.Web.UI.Control> All(System.Web.UI.Control root)
		{
			foreach (System.Web.UI.Control c in root.Controls)
			{
				yield return c;
				foreach (System.Web.UI.Control d in All(c)) yield return d;
			}
		}

		public System.Web.UI.Control FindAppletControl(string id) { return All(this).FirstOrDefault(c => c.ID == id); }
		/// <summary>The controls whose fields a form posts: the page's, and the editable cells of its grids.</summary>
		public IEnumerable<IPostedControl> PostedControls()
		{
			List<IPostedControl> posted = All(this).OfType<IPostedControl>().ToList();
			foreach (Grid g in All(this).OfType<Grid>().ToList()) posted.AddRange(g.CellEditors());
			return posted;
		}

		private void Go(string url)
		{
			redirected = true;
			Response.Redirect(url ?? "~/Default.aspx", false);
			Context.ApplicationInstance.CompleteRequest();
		}

		/// <summary>The containers whose views are embedded applets', by container ID.</summary>
		private readonly Dictionary<string, VisualApplet> owners = new Dictionary<string, VisualApplet>();

		/// <summary>The applet a control belongs to: the embedded applet whose view holds it, else the page's.</summary>
		public VisualApplet OwnerOf(System.Web.UI.Control control)
		{
			for (System.Web.UI.Control c = control; c != null; c = c.Parent)
			{
				VisualApplet owner;
				if (c is UserControlContainer && c.ID != null && owners.TryGetValue(c.ID, out owner)) return owner;
			}
			return Applet;
		}

		private static IEnumerable<VisualApplet> WithEmbedded(VisualApplet a)
		{
			yield return a;
			foreach (VisualApplet e in a.Embedded) foreach (VisualApplet d in WithEmbedded(e)) yield return d;
		}

		/// <summary>Loads the user controls that SwapView put into the containers (the page applet's and its embedded applets').</summary>
		internal void ShowViews()
		{
			foreach (VisualApplet applet in WithEmbedded(Applet).ToList())
			foreach (KeyValuePair<string, string> v in applet.Views.ToList())
			{
				if (applet != Applet) owners[v.Key] = applet;
				string shown;
				if (shownViews.TryGetValue(v.Key, out shown) && shown == v.Value) continue;
				System.Web.UI.Control container = FindAppletControl(v.Key);
				if (container == null) continue;
				container.Controls.Clear();
				System.Web.UI.Control view = live ? LoadControl(v.Value) : Markup.BuildControl(v.Value);
				container.Controls.Add(view);
				shownViews[v.Key] = v.Value;
				foreach (AppletControl c in All(view).OfType<AppletControl>().ToList())
				{
					object renamed;
					if (c.ID != null && applet.ClientState.TryGetValue("id:" + v.Key + ":" + c.ID, out renamed)) c.ID = (string)renamed;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			AppletHost host = AppletHost.For(Session);
			Applet = host.Current;
			if (Applet == null || !string.Equals(Applet.ViewUrl, Request.Path, StringComparison.OrdinalIgnoreCase))
			{
				Go(Applet == null ? null : Applet.ViewUrl);
				return;
			}
			Applet.Page = this;
			ViewUrl = Applet.ViewUrl;
			live = true;
			ShowViews();
			Result loaded = host.Load(Applet);
			if (loaded.HasFailed) host.Messages.AddRange(loaded.Messages);
			if (Request.HttpMethod == "POST")
			{
				Dictionary<string, string> fields = Request.Form.AllKeys.Where(k => k != null).ToDictionary(k => k, k => Request.Form[k]);
				Result r = host.Dispatch(Applet, Request.Form["__rule"], Request.Form["__control"], Request.Form["__args"], fields);
				if (r.HasFailed && r.Messages.Count > 0 && host.Messages.Count == 0) host.Messages.AddRange(r.Messages);
				if (host.Current != Applet || !Applet.Loaded || !string.Equals(Applet.ViewUrl, Request.Path, StringComparison.OrdinalIgnoreCase))
				{
					Go(host.Current == null ? null : host.Current.ViewUrl);
					return;
				}
			}
			base.OnLoad(e);
		}

		protected override void OnPreRender(EventArgs e)
		{
			if (!redirected && Applet != null) ShowViews();
			base.OnPreRender(e);
		}

		protected override void Render(HtmlTextWriter w)
		{
			if (redirected || Applet == null) return;
			AppletHost host = AppletHost.For(Session);
			string title = HeaderTitle ?? Applet.ViewTitle ?? "";
			w.Write("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>" + HttpUtility.HtmlEncode(title) + "</title>" +
				"<style>body{font-family:sans-serif;font-size:14px} .msg{background:#ffd;border:1px solid #cc8;padding:4px} .val{color:#b00} " +
				"table.grid{border-collapse:collapse} table.grid td,table.grid th{border:1px solid #aaa;padding:2px 6px} ul.tree{list-style:none;padding-left:16px} " +
				"fieldset{margin:6px 0} .menu a{font-size:12px;margin-left:6px}</style>" +
				"<script>function wx(r,c,a){var f=document.forms[0];f.__rule.value=r;f.__control.value=c||'';f.__args.value=a||'';f.submit();return false;}</script>" +
				"</head><body>\n<p><a href=\"" + ResolveUrl("~/Default.aspx") + "\">Start</a></p><h2>" + HttpUtility.HtmlEncode(title) + "</h2>\n");
			foreach (string m in host.Messages) w.Write("<div class=\"msg\">" + HttpUtility.HtmlEncode(m) + "</div>\n");
			host.Messages.Clear();
			if (Applet.MessageBox != null)
			{
				w.Write("<div class=\"msg\">" + HttpUtility.HtmlEncode(Applet.MessageBox));
				foreach (string answer in Applet.MessageBoxAnswers)
					w.Write(" <button type=\"button\" onclick=\"return wx('MessageBoxAnswerRule','','" + answer + "')\">" + answer + "</button>");
				w.Write("</div>\n");
			}
			w.Write("<form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(Request.Path) + "\">" +
				"<input type=\"hidden\" name=\"__rule\"><input type=\"hidden\" name=\"__control\"><input type=\"hidden\" name=\"__args\">\n");
			base.Render(w);
			w.Write("\n</form></body></html>");
			foreach (VisualApplet a in WithEmbedded(Applet).ToList())
				foreach (string k in a.ClientState.Keys.Where(k => k.StartsWith("set:") || k.StartsWith("msg:")).ToList()) a.ClientState.Remove(k);
		}
	}
}
