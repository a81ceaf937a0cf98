// Stand-in for the host platform (Welririx.UI.Web): the applet engine. Applets live in the ASP.NET session
// (AppletHost), each with its components (CompList), state values, control values, parent and callback.
// Rules are public methods run by form POST (AppletHost.Dispatch); child applets open in the same window, or are
// embedded in their parent's page (their views go into its containers, their controls post to them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Security;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web
{
	

	/// <summary>An applet's components by id.</summary>
	public class CompList : IComponentList
	{
		private readonly Dictionary<string, IComponent> items = new Dictionary<string, IComponent>();

		public Result Add(IComponent component, string id) { items[id] = component; return Result.Success; }
		public Result Add(string moniker, string id) { return Add(ServerApp.NewComponent(moniker), id); }
		public Result Remove(IComponent component, string id) { items.Remove(id); return Result.Success; }
		public Result Clear() { items.Clear(); return Result.Success; }
		public IComponent GetByID(string id) { IComponent c; return id != null && items.TryGetValue(id, out c) ? c : null; }
		public T GetById<T>(string id) { return (T)GetByID(id); }

		/// <summary>The value at a bind path "CompListId.Property.Path".</summary>
		public object GetValue(string bind)
		{
			int dot = bind.IndexOf('.');
			IComponent c = GetByID(dot < 0 ? bind : bind.Substring(0, dot));
			return c == null ? null : dot < 0 ? c : c.GetProperty(bind.Substring(dot + 1));
		}

		public void SetValue(string bind, object value)
		{
			int dot = bind.IndexOf('.');
			IComponent c = dot < 0 ? null : GetByID(bind.Substring(0, dot));
			if (c != null) c.SetProperty(bind.Substring(dot + 1), value);
		}
	}

	/// <summary>An applet's preferences of the user, by key.</summary>
	public class AppletPreferences
	{
		private readonly VisualApplet applet;
		public AppletPreferences(VisualApplet applet) { this.applet = applet; }

		public object this[string key]
		{
			get { return applet.CurrentUser.Preferences.Get("Welririx8", applet.GetType().Name, key); }
			set { applet.CurrentUser.Preferences.Set("Welririx8", applet.GetType().Name, key, value); }
		}
	}

	/// <summary>The applet's view of the request: control values by control id, the session and the applet's id.</summary>
	public class Context
	{
		public Hashtable ControlValues = new Hashtable();
		public string SourceID;
		public string InstanceId;
		internal VisualApplet Applet;
		public User CurrentUser { get { return User.Configured; } }
		/// <summary>Values kept for the browser session (applets share them).</summary>
		public SessionValues Session { get; internal set; }
		/// <summary>The page the applet shows.</summary>
		public Controls.Page Page { get { return Applet == null ? null : Applet.Page; } }
	}

	/// <summary>The session's values: the ASP.NET session in a web request, else values of the applet host.</summary>
	public class SessionValues
	{
		private readonly Hashtable values = new Hashtable();
		private static HttpSessionState Web { get { return HttpContext.Current == null ? null : HttpContext.Current.Session; } }

		public object this[string key]
		{
			get { return Web != null ? Web[key] : values[key]; }
			set { if (Web != null) Web[key] = value; else values[key] = value; }
		}

		public void Remove(string key) { if (Web != null) Web.Remove(key); else values.Remove(key); }
	}

	/// <summary>The running applets of one browser session, and the one whose page is shown.</summary>
	public class AppletHost
	{
		private readonly Dictionary<string, VisualApplet> applets = new Dictionary<string, VisualApplet>();
		private readonly SessionValues session = new SessionValues();
		private int next;
		public VisualApplet Current;
		/// <summary>Messages shown on the next page rendered, whichever applet it belongs to.</summary>
		public readonly List<string> Messages = new List<string>();

		public static AppletHost For(HttpSessionState session)
		{
			AppletHost host = session["Welririx.AppletHost"] as AppletHost;
			if (host == null) session["Welririx.AppletHost"] = host = new AppletHost();
			return host;
		}

		/// <summary>Makes an applet by moniker, with its default values, as the host does before InitView.</summary>
		public VisualApplet Create(string moniker, VisualApplet parent)
		{
			System.Type t = ServerApp.FindType(moniker);
			if (t == null || !typeof(VisualApplet).IsAssignableFrom(t)) throw new ArgumentException("No applet " + moniker);
			VisualApplet a = (VisualApplet)Activator.CreateInstance(t);
			a.Host = this;
			a.Parent = parent;
			a.VContext.InstanceId = "A" + (++next);
			a.VContext.Applet = a;
			a.VContext.Session = session;
			applets[a.VContext.InstanceId] = a;
			Result r = a.SetDefaultValuesInternal();
			if (r.HasFailed) throw new ResultException(r);
			return a;
		}

		/// <summary>Starts a top-level applet the way the host's navigation does: create, defaults, InitView(args).</summary>
		public VisualApplet Start(string moniker, params object[] args)
		{
			applets.Clear();
			Current = null;
			VisualApplet a = Create(moniker, null);
			a.InvokeInitView(args ?? new object[0]);
			if (IsOpen(a)) a.SaveStateSettingsInternal();
			if (Current == null) Current = a;
			return a;
		}

		/// <summary>Runs the applet's InitialLoad when its page is first shown; its page's controls are in place by then.</summary>
		public Result Load(VisualApplet applet)
		{
			Result r = Result.Success;
			if (!applet.Loaded)
			{
				applet.RetrieveStateSettingsInternal();
				applet.ShownChoices();
				r = applet.InitialLoadInternal();
				if (IsOpen(applet)) applet.SaveStateSettingsInternal();
			}
			foreach (VisualApplet e in applet.Embedded.ToList()) r += Load(e);
			return r;
		}

		internal void Close(VisualApplet a)
		{
			applets.Remove(a.VContext.InstanceId);
			foreach (VisualApplet e in a.Embedded.ToList()) Close(e);
			if (Current == a) Current = a.Parent != null && IsOpen(a.Parent) ? a.Parent.Top : null;
		}

		internal bool IsOpen(VisualApplet a) { return applets.ContainsValue(a); }
		internal VisualApplet Find(string instanceId) { VisualApplet a; return instanceId != null && applets.TryGetValue(instanceId, out a) ? a : null; }

		/// <summary>Runs a public method of an applet with these arguments (a params method gets them as its array).</summary>
		internal static Result Invoke(VisualApplet applet, string method, object[] args)
		{
			args = args ?? new object[0];
			MethodInfo m = applet.GetType().GetMethods().Where(x => x.Name == method).OrderBy(x => x.GetParameters().Length == args.Length ? 0 : 1)
				.FirstOrDefault(x => x.GetParameters().Length == args.Length || (x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(object[])));
			if (m == null) return Result.Success;
			bool array = m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(object[]) && !(args.Length == 1 && args[0] is object[]);
			try { return m.Invoke(applet, array ? new object[] { args } : args) as Result ?? Result.Success; }
			catch (TargetInvocationException e) { throw e.InnerException ?? e; }
		}

		/// <summary>
		/// Runs a rule of the current applet as a form POST does: posted values by control id go into the control
		/// values and bound properties; a tree gets the node acted on, a grid its selected or deleted row; then the
		/// public method of that name runs, with the argument converted to its parameter where it has one.
		/// </summary>
		public Result Dispatch(VisualApplet applet, string rule, string control, string args, IDictionary<string, string> fields)
		{
			Result res = Result.Success;
			Controls.Page page = applet.Page;
			if (fields != null)
				foreach (IPostedControl c in page.PostedControls())
				{
					string v;
					if (fields.TryGetValue(c.ID, out v) || (c is Controls.CheckBox && fields.ContainsKey(c.ID + "__shown"))) c.Post(page.OwnerOf((System.Web.UI.Control)c), v);
				}
			if (string.IsNullOrEmpty(rule)) return res;
			// A Save button's rule runs only when every required box shown has a value; each empty one says so.
			Controls.Button button = string.IsNullOrEmpty(control) ? null : page.FindAppletControl(control) as Controls.Button;
			if (button != null && button.PredefinedType == Controls.Button.PredefinedButtons.Save)
			{
				foreach (Controls.AppletControl c in page.PostedControls().OfType<Controls.AppletControl>().Where(c => c.Required && c.IsVisible).ToList())
				{
					string v;
					if (fields == null || !fields.TryGetValue(c.ID, out v)) v = c is Controls.EditBox ? ((Controls.EditBox)c).Text : c is Controls.DropDownBox ? ((Controls.DropDownBox)c).SelectedValue : "-";
					if (string.IsNullOrWhiteSpace(v)) res += Result.Failure + page.OwnerOf(c).SetValidationMessage(c.ID, ServerApp.Strings.LoadLocalString("ValueRequired", null));
				}
				if (res.HasFailed) return res;
			}
			object arg = args;
			if (!string.IsNullOrEmpty(control))
			{
				System.Web.UI.Control target = page.FindAppletControl(control);
				// A control of an embedded applet's view posts the rule to that applet, where it has the rule.
				VisualApplet owner = target == null ? applet : page.OwnerOf(target);
				if (owner != applet && owner.GetType().GetMethod(rule) != null) applet = owner;
				if (target is Tree) applet.VContext.ControlValues[control] = new TreeSelectionState { ActionNodeId = args };
				else if (target is Grid && !string.IsNullOrEmpty(args)) arg = ((Grid)target).Act(applet, rule, args);
			}
			applet.VContext.SourceID = control;
			// "a|b" is the argument list of a rule of several parameters (a feature's row and ID).
			string[] parts = (args ?? "").Split('|');
			MethodInfo m = parts.Length > 1 ? applet.GetType().GetMethods().FirstOrDefault(x => x.Name == rule && x.GetParameters().Length == parts.Length) : null;
			if (m != null)
			{
				applet.RetrieveStateSettingsInternal();
				return Run(applet, m, m.GetParameters().Select((p, i) => Converter.StringToObject(parts[i], p.ParameterType)).ToArray());
			}
			m = applet.GetType().GetMethods().FirstOrDefault(x => x.Name == rule && x.GetParameters().Length <= 1 && x.DeclaringType != typeof(object));
			if (m == null)
			{
				Messages.Add("No rule " + rule);
				return Result.Fail("No rule " + rule);
			}
			object[] call = new object[0];
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				if (ps[0].ParameterType == typeof(object[])) call = new object[] { string.IsNullOrEmpty(args) ? new object[0] : new object[] { arg } };
				else call = new[] { Converter.StringToObject(arg, ps[0].ParameterType) };
			}
			applet.RetrieveStateSettingsInternal();
			return res + Run(applet, m, call);
		}

		private Result Run(VisualApplet applet, MethodInfo m, object[] call)
		{
			Result res = Result.Success;
			try
			{
				object r = m.Invoke(applet, call);
				if (r is Result) res += (Result)r;
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				res += inner is ResultException ? ((ResultException)inner).Result : Result.Fail(inner);
				if (!(inner is ResultException)) Messages.Add(inner.Message);
			}
			if (applets.ContainsValue(applet)) applet.SaveStateSettingsInternal();
			return res;
		}
	}

	public abstract partial class VisualApplet
	{
		/// <summary>The server application, as applets name it.</summary>
		public class ServerApplication : ServerApp { }

		internal AppletHost Host;
		internal VisualApplet Parent;
		internal EventDelegate Callback;
		internal bool Loaded;
		private Controls.Page page;
		/// <summary>The applet whose page this one is embedded in, and the applets embedded in this one's page.</summary>
		internal VisualApplet EmbeddedIn;
		internal readonly List<VisualApplet> Embedded = new List<VisualApplet>();
		/// <summary>The applet whose page shows this one.</summary>
		internal VisualApplet Top { get { return EmbeddedIn == null ? this : EmbeddedIn.Top; } }
		private readonly Dictionary<string, object> state = new Dictionary<string, object>();

		/// <summary>The page now shown for this applet, its title, and the user controls swapped into its containers.</summary>
		public string ViewUrl { get; internal set; }
		public string ViewTitle { get; internal set; }
		public readonly Dictionary<string, string> Views = new Dictionary<string, string>();
		/// <summary>What client commands left on the controls: tree nodes, validation messages, grid data.</summary>
		public readonly Dictionary<string, object> ClientState = new Dictionary<string, object>();

		public Context VContext { get; } = new Context();
		public Context Context { get { return VContext; } }
		public CompList CompList { get; } = new CompList();

		public User CurrentUser { get { return User.Configured; } }
		public string PagePath { get { return SiteUrl("/RoadwayApplet"); } }

		/// <summary>A path of the site as the browser asks for it.</summary>
		public static string SiteUrl(string path)
		{
			return (HttpContext.Current != null ? HttpRuntime.AppDomainAppVirtualPath.TrimEnd('/') : "") + path;
		}
		protected virtual string PageUrl { get { return null; } }

		/// <summary>The page of this applet: the one being served, or one built from its view's markup (outside a web request).</summary>
		public Controls.Page Page
		{
			get
			{
				if (EmbeddedIn != null) return EmbeddedIn.Page;
				if (HttpContext.Current != null && page != null && page.ViewUrl == ViewUrl) return page;
				if (page == null || page.ViewUrl != ViewUrl)
				{
					page = Controls.Markup.BuildPage(ViewUrl);
					page.Applet = this;
					page.ViewUrl = ViewUrl;
				}
				page.ShowViews();
				return page;
			}
			internal set { page = value; }
		}

		public IComponent NewComponent(string moniker) { return ServerApp.NewComponent(moniker, CurrentUser); }
		public IComponent NewComponent(string moniker, User user) { return ServerApp.NewComponent(moniker, user); }
		public T NewComponent<T>() { return (T)(object)ServerApp.NewComponent(typeof(T).FullName, CurrentUser); }

		#region Lifecycle
		public virtual Result InitView() { return SetViewPage(PageUrl); }
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual Result RetrieveStateSettings() { return Result.Success; }
		protected virtual void SaveStateSettings() { }
		protected virtual void SaveStateSettings(bool final) { SaveStateSettings(); }
		protected virtual void CleanUpStateSettings() { }

		internal Result SetDefaultValuesInternal() { return SetDefaultValues(); }

		/// <summary>Before the page has posted, a drop-down box of its markup that is not bound has the choice it shows (its first).</summary>
		internal void ShownChoices()
		{
			Controls.Page p = Page;
			foreach (DropDownBox box in Controls.Page.All(p).OfType<DropDownBox>().Where(b => b.ID != null && string.IsNullOrEmpty(b.Bind) && !b.Editable).ToList())
				if (p.OwnerOf(box) == this && !VContext.ControlValues.ContainsKey(box.ID) && box.Items.Count > 0) VContext.ControlValues[box.ID] = box.Items[0].Value;
		}

		internal Result InitialLoadInternal() { Loaded = true; return InitialLoad(); }
		internal void RetrieveStateSettingsInternal() { RetrieveStateSettings(); }
		internal void SaveStateSettingsInternal() { SaveStateSettings(false); }

		/// <summary>Calls the InitView overload that fits the arguments.</summary>
		internal Result InvokeInitView(object[] args)
		{
			MethodInfo best = null;
			int bestScore = -1;
			foreach (MethodInfo m in GetType().GetMethods().Where(x => x.Name == "InitView"))
			{
				ParameterInfo[] ps = m.GetParameters();
				bool paramsArray = ps.Length == 1 && ps[0].ParameterType == typeof(object[]) && ps[0].IsDefined(typeof(ParamArrayAttribute), false);
				if (paramsArray) { if (bestScore < 0) { best = m; bestScore = 0; } continue; }
				if (ps.Length != args.Length) continue;
				int score = 1;
				bool fits = true;
				for (int i = 0; i < ps.Length && fits; i++)
				{
					System.Type pt = ps[i].ParameterType;
					if (args[i] == null) fits = !pt.IsValueType;
					else if (!pt.IsInstanceOfType(args[i])) fits = false;
					else if (pt != typeof(object)) score++;
				}
				if (fits && score > bestScore) { best = m; bestScore = score; }
			}
			if (best == null) throw new ArgumentException(GetType().Name + " has no InitView for " + args.Length + " arguments");
			object[] call = best.GetParameters().Length == 1 && best.GetParameters()[0].ParameterType == typeof(object[]) && !(args.Length == 1 && args[0] is object[]) ? new object[] { args } : args;
			object r = best.Invoke(this, call);
			return r as Result ?? Result.Success;
		}
		#endregion

		#region Views
		/// <summary>The page shown before the current one, and its title.</summary>
		internal string PreviousViewUrl, PreviousViewTitle;

		private Result Show(string url, string title)
		{
			List<string> parts = new List<string>();
			foreach (string p in url.Split('/'))
				if (p == "..") { if (parts.Count > 1) parts.RemoveAt(parts.Count - 1); }
				else if (p != ".") parts.Add(p);
			string shown = string.Join("/", parts);
			if (ViewUrl != null && ViewUrl != shown) { PreviousViewUrl = ViewUrl; PreviousViewTitle = ViewTitle; }
			ViewUrl = shown;
			if (title != null) ViewTitle = title;
			Loaded = false;
			Host.Current = this;
			return Result.Success;
		}

		public Result SetViewPage(string url) { return Show(url, null); }
		public Result SetViewTabTitle(string title) { ViewTitle = title; return Result.Success; }

		/// <summary>Back to a page the applet showed before, as it was left (its InitialLoad does not run again).</summary>
		internal Result ReturnTo(string url, string title)
		{
			Show(url, title);
			Loaded = true;
			modalOverPage = false;
			return Result.Success;
		}
		public Result OpenWindow(string url, int width, int height) { return Show(url, null); }
		public Result OpenModalWindow(string url, int width, int height, string title) { modalOverPage = Loaded; return Show(url, title); }
		public Result OpenModalWindow(string url, int width, int height) { modalOverPage = Loaded; return Show(url, null); }

		/// <summary>A modal window the applet opened over its own page: closing it goes back to that page.</summary>
		private bool modalOverPage;

		/// <summary>Puts a user control into a container of the page; it is in place at once.</summary>
		public Result SwapView(string container, string url)
		{
			Views[container] = url;
			if (Top.page != null) Top.page.ShowViews();
			return Result.Success;
		}

		/// <summary>Goes back to the parent's page; the parent's callback gets the values (after the ok flag) unless ok is false.</summary>
		public Result CloseModalView(params object[] values)
		{
			bool ok = true;
			if (values != null && values.Length > 0 && values[0] is bool) { ok = (bool)values[0]; values = values.Skip(1).ToArray(); }
			if (values != null && values.Length == 1 && values[0] is object[]) values = (object[])values[0];
			return Close(ok, values ?? new object[0]);
		}

		public Result CloseView() { return Close(true, new object[0]); }
		public Result CloseView(bool ok, params object[] values) { return Close(ok, values); }
		public Result CloseView(object value) { return Close(true, new[] { value }); }

		private Result Close(bool ok, object[] values)
		{
			if (modalOverPage)
			{
				// Back on its page, the applet runs the rule the modal window names on closing ("SplitRoadway").
				ReturnTo(PreviousViewUrl, PreviousViewTitle);
				MethodInfo rule = ok && values.Length == 1 && values[0] is string ? GetType().GetMethod((string)values[0], System.Type.EmptyTypes) : null;
				return rule == null ? Result.Success : (Result)rule.Invoke(this, null);
			}
			CleanUpStateSettings();
			Host.Close(this);
			Result res = Result.Success;
			if (ok && Callback != null && Parent != null) res = Callback(values);
			return res;
		}

		public virtual Result DefaultCloseRule() { return CloseView(); }
		public Result DefaultFinishRule() { return CloseView(); }
		public Result DefaultCancelRule() { return CloseView(false); }
		public Result CloseRule() { return CloseView(); }
		#endregion

		/// <summary>The applet that called this one (its ID and moniker), when it gave a callback; null for an applet started on its own.</summary>
		protected VisualDelegate ParentDelegate
		{
			get { return Callback == null || Parent == null ? null : new VisualDelegate { AppletID = Parent.VContext.InstanceId, Moniker = Parent.GetType().FullName }; }
		}

		/// <summary>The pages the applet shows its main business object with, for the host's navigation.</summary>
		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		/// <summary>A state value of the applet that called this one.</summary>
		public T GetStateValueFromParent<T>(string key) { return Parent == null ? default(T) : Parent.GetStateValue<T>(key); }

		public bool HasRight(int right) { return CurrentUser.HasAccess(right); }

		/// <summary>Keeps the assets not expired before today (one that expires today still counts).</summary>
		protected Result AddExpireOperative(DBOperativeCollection where, string module, string className, string property)
		{
			DBOperativeCollection notExpired = new DBOperativeCollection();
			notExpired.Add(new IDOperativeByCommonID(module, className + "." + property, ComparisonOperator.IsNull, null));
			notExpired.Add(new IDOperativeByCommonID(module, className + "." + property, ComparisonOperator.GreaterThanOrEqual, ServerApp.GetDateToday()));
			where.Add(new IDOpNestCollection(notExpired, Concatinator.Or, Concatinator.And));
			return Result.Success;
		}


		protected AppletPreferences Preferences { get { return new AppletPreferences(this); } }

		protected Result SetControlAttribute(string controlId, string attribute, object value) { return Page.AddCommand(new CmdSetControlAttribute(controlId, attribute, value)); }

		/// <summary>Adds the fields of the agency's detail pages to the page; the stand-in host defines none, so there are none to add.</summary>
		protected Result AddPageExtensionCollection(string pageUrl, AgencyPageExtensionColl extensions) { return Result.Success; }

		/// <summary>The checks of the host's child controls in the page: each asset control must hold an asset of its types.</summary>
		protected Result ValidateChildApplets()
		{
			Result r = Result.Success;
			foreach (AssetControl c in Controls.Page.All(Page).OfType<AssetControl>().ToList()) r += c.Validate(this);
			return r;
		}

		/// <summary>The host's popup search of a component's rows: the picked row's value at the path goes into the control that asked.</summary>
		protected Result SystemPopupSearch(string moniker, string returnPath)
		{
			string target = VContext.SourceID;
			return CallChildApplet("Welririx.Search.SystemPopupSearchApplet", values => SetControlValue(target, values[0]), moniker, returnPath);
		}

		/// <summary>Embeds a child applet in this applet's page: its InitView puts its views into this page's containers.</summary>
		protected Result EmbedChildApplet(string moniker, object[] args)
		{
			foreach (VisualApplet old in Embedded.Where(c => c.GetType().FullName == moniker).ToList()) { Embedded.Remove(old); Host.Close(old); }
			VisualApplet child = Host.Create(moniker, this);
			child.EmbeddedIn = this;
			Embedded.Add(child);
			Result r = child.InvokeInitView(args ?? new object[0]);
			if (Host.IsOpen(child)) child.SaveStateSettingsInternal();
			return r;
		}

		/// <summary>An embedded child applet by moniker.</summary>
		public VisualDelegate FindChild(string moniker)
		{
			VisualApplet child = Embedded.FirstOrDefault(c => c.GetType().FullName == moniker);
			return child == null ? null : new VisualDelegate { AppletID = child.VContext.InstanceId, Moniker = moniker };
		}

		/// <summary>Runs a method of an embedded child applet.</summary>
		public Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			VisualApplet a = child == null ? null : Host.Find(child.AppletID);
			return a == null ? Result.Success : AppletHost.Invoke(a, method, args);
		}

		/// <summary>Runs a method of the applet of a context (when it has one).</summary>
		public static Result CallEventProc(Context context, string method, object target, params object[] args)
		{
			return context == null || context.Applet == null ? Result.Success : AppletHost.Invoke(context.Applet, method, args);
		}

		/// <summary>
		/// Runs a method of an applet: of the running one with that ID, else of a new one of the moniker, called as a child
		/// of the applet the callback belongs to (InitView opens it).
		/// </summary>
		public static Result CallEventProc(string appletId, string moniker, string method, object target, object context, Controls.Page page, EventDelegate callback, params object[] args)
		{
			VisualApplet caller = callback != null && callback.Target is VisualApplet ? (VisualApplet)callback.Target : page.Applet;
			VisualApplet a = caller.Host.Find(appletId);
			if (a != null) return AppletHost.Invoke(a, method, args);
			VisualApplet child = caller.Host.Create(moniker, caller);
			child.Callback = callback;
			Result r = method == "InitView" ? child.InvokeInitView(args ?? new object[0]) : AppletHost.Invoke(child, method, args);
			if (caller.Host.IsOpen(child)) child.SaveStateSettingsInternal();
			return r;
		}

		#region Child applets
		/// <summary>Opens a child applet in the same window: made by moniker, its InitView given the arguments.</summary>
		public Result CallChildApplet(string moniker, EventDelegate callback, params object[] args)
		{
			VisualApplet child = Host.Create(moniker, this);
			child.Callback = callback;
			Result r = child.InvokeInitView(args ?? new object[] { null });
			if (Host.IsOpen(child)) child.SaveStateSettingsInternal();
			return r;
		}
		#endregion

		#region State and control values
		public Result SaveStateValue(string key, object value) { state[key] = value; return Result.Success; }
		public object GetStateValue(string key) { object v; return state.TryGetValue(key, out v) ? v : null; }
		public T GetStateValue<T>(string key) { object v = GetStateValue(key); return v is T ? (T)v : default(T); }
		public Result ClearStateValue(string key) { state.Remove(key); return Result.Success; }

		/// <summary>A control's value; an edit box that the page hid (so the browser posted nothing) gives its text.</summary>
		public object GetControlValue(string id)
		{
			if (VContext.ControlValues.ContainsKey(id) || ViewUrl == null) return VContext.ControlValues[id];
			Controls.EditBox box = Page.FindAppletControl(id) as Controls.EditBox;
			return box != null && !box.IsVisible ? box.Text : null;
		}
		public T GetControlValue<T>(string id) { object v = GetControlValue(id); return v is T ? (T)v : default(T); }

		/// <summary>The ID of the page's control named so, or else whose ID contains the name (the host decorates IDs).</summary>
		private string KeyContaining(string name)
		{
			System.Web.UI.Control c = Page.FindAppletControl(name) ?? Controls.Page.All(Page).FirstOrDefault(x => x.ID != null && x.ID.Contains(name));
			if (c != null) return c.ID;
			foreach (object k in VContext.ControlValues.Keys) if (k.ToString().Contains(name)) return k.ToString();
			return name;
		}

		public object GetControlValueContaining(string name) { return VContext.ControlValues[KeyContaining(name)]; }

		/// <summary>Sets what a control shows; it wins over the control's bound value on the next render.</summary>
		public Result SetControlValue(string id, object value)
		{
			VContext.ControlValues[id] = value;
			ClientState["set:" + id] = true;
			return Result.Success;
		}

		public Result SetControlValueContaining(string name, object value) { return SetControlValue(KeyContaining(name), value); }

		/// <summary>The name a control's value goes by: its ID.</summary>
		public string GetDecoratedName(string id) { return id; }

		/// <summary>A message beside a control of this applet (of its view in the page, where it is embedded in another's).</summary>
		public Result SetValidationMessage(string controlId, string message) { new CmdSetValidationMsg(controlId, message).Apply(this); return Result.Success; }

		public System.Web.UI.Control FindControl(string id) { return Page.FindAppletControl(id); }
		public T FindControl<T>(string id) where T : class { return FindControl(id) as T; }
		#endregion

		#region Messages
		public Result OpenMessageBox(string text) { Host.Messages.Add(text); return Result.Success; }
		public Result OpenErrorBox(Exception error) { Host.Messages.Add(error.Message); return Result.Fail(error); }

		/// <summary>A question on the next page; the handler gets the answer ("YES", "NO", "OK") when a button posts it.</summary>
		public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate handler, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			MessageBox = text;
			MessageBoxAnswers = type == CmdShowMessageBox.MessageBoxType.OK ? new[] { "OK" } : type == CmdShowMessageBox.MessageBoxType.YesNo ? new[] { "YES", "NO" } : new[] { "YES", "NO", "CANCEL" };
			messageBoxHandler = handler;
			return Result.Success;
		}

		internal string MessageBox;
		internal string[] MessageBoxAnswers;
		private EventDelegate messageBoxHandler;

		/// <summary>The answer to the open message box goes to its handler.</summary>
		public Result MessageBoxAnswerRule(string answer)
		{
			EventDelegate handler = messageBoxHandler;
			MessageBox = null;
			messageBoxHandler = null;
			return handler == null ? Result.Success : handler(answer);
		}
		public Result OpenErrorBox(Result result) { Host.Messages.Add(result.ToString()); return result; }

		public string LoadLocalString(string key) { return ServerApp.Strings.LoadLocalString(key, this); }
		public string LoadLocalString(string key, params object[] args) { return ServerApp.Strings.LoadLocalString(key, this, args); }
		public Result LoadLocalString(ref string text, string key, params string[] args) { return ServerApp.Strings.LoadLocalString(ref text, this, key, args); }
		public string LoadLocalString(string key, object args) { return ServerApp.Strings.LoadLocalString(key, this, args); }
		public Result LoadLocalString(ref string text, string key) { return ServerApp.Strings.LoadLocalString(ref text, this, key); }
		public Result LoadLocalString(ref string text, string key, object args) { return ServerApp.Strings.LoadLocalString(ref text, this, key, args); }
		#endregion
	}

	public abstract class ChildVisualApplet : VisualApplet
	{
		public virtual Result InitView(object key) { return InitView(); }

		/// <summary>Embeds a child applet in this applet's page (a new one in place of one of the moniker); outputId names its output (none here).</summary>
		protected Result AddChildApplet(string moniker, out string outputId, object container, object context, params object[] args)
		{
			outputId = null;
			return EmbedChildApplet(moniker, args);
		}
	}
}

namespace Welririx.UI.Web
{
	/// <summary>Names a running applet: its ID and moniker.</summary>
	public class VisualDelegate
	{
		public string AppletID, Moniker;
	}

	public class BusObjPageItem
	{
		public string Page, Applet, CompListId;
		public BusObjPageItem(string page, string applet, string compListId) { Page = page; Applet = applet; CompListId = compListId; }
	}

	public class BusObjPageCollection : List<BusObjPageItem> { }
}

namespace Welririx.UI.Web.Events
{
	/// <summary>A callback or rule: gets the values a child applet closed with.</summary>
	public delegate Result EventDelegate(params object[] args);
}
