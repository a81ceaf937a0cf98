// Stand-in for applets of other parts of the host that the module calls (the detail page wizard, the page editor, the
// map, the code event editor): a page that shows what the applet was called with and closes back to the caller.
using System.Collections;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public abstract class StandInApplet : ChildVisualApplet
	{
		public Result InitView(params object[] args)
		{
			SaveStateValue("StandIn.Args", args);
			SaveStateValue("StandIn.Text", GetType().FullName + "(" + string.Join(", ", args.Select(Show)) + ")");
			return OpenModalWindow(SiteUrl("/StandIn/StandIn.aspx"), 400, 300, GetType().Name);
		}

		/// <summary>A value as the page shows it: a component by its ID, a list by its items.</summary>
		internal static string Show(object value)
		{
			if (value is IReadOnlyComponent) return Converter.CastToString(((IReadOnlyComponent)value).GetProperty("ID") ?? value.GetType().Name);
			if (value is IEnumerable && !(value is string)) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Show)) + "]";
			return Converter.CastToString(value);
		}

		protected override Result InitialLoad() { return SetControlValue("lbCalledWith", GetStateValue("StandIn.Text")); }

		/// <summary>What the caller's callback gets back; null: the caller gets nothing back.</summary>
		protected virtual object[] Returned { get { return null; } }

		/// <summary>Back to the caller.</summary>
		public Result StandInCloseRule() { return Returned == null ? CloseModalView(false) : CloseModalView(true, Returned); }
	}
}

namespace Welririx.GIS
{
	/// <summary>The host's map, called with the map module, the selection mode and the assets to show; it returns them.</summary>
	public class MainMapApplet : Welririx.UI.Web.StandInApplet
	{
		protected override object[] Returned { get { return new[] { GetStateValue<object[]>("StandIn.Args").Last() }; } }
	}
}

namespace Welririx.EventMaintenance
{
	/// <summary>
	/// The host's code event editor, called with (owner moniker, event name, "component"[, "", handler]): edits the method
	/// name of the event's handler (the handler named by key or method, else a new one) and saves it.
	/// </summary>
	public class CodeEventApplet : Welririx.UI.Web.ChildVisualApplet
	{
		public Result InitView(params object[] args)
		{
			SaveStateValue("CodeEvent.Args", args);
			return OpenModalWindow(SiteUrl("/StandIn/CodeEvent.aspx"), 400, 300, "Code event");
		}

		private IWelririxEvent Event()
		{
			object[] args = GetStateValue<object[]>("CodeEvent.Args");
			IWelririxEvent evt = (IWelririxEvent)ServerApp.NewComponent("Welririx.Core.WelririxEvent");
			evt.ProductFamilyName = Moniker.GetFamilyName((string)args[0]);
			evt.BusinessObjectName = Moniker.GetCompName((string)args[0]);
			evt.Name = (string)args[1];
			if (evt.Load().IsNoDataFound) evt.Add();
			return evt;
		}

		private IEventHandler Handler(IWelririxEvent evt)
		{
			object[] args = GetStateValue<object[]>("CodeEvent.Args");
			string which = args.Length > 4 ? Converter.CastToString(args[4]) : "";
			evt.AssociatedEvents.Load();
			return evt.AssociatedEvents.Cast<IEventHandler>().FirstOrDefault(h => which != "" && (h.HandlerKey.ToString() == which || h.HandlerDisplayName == which));
		}

		protected override Result InitialLoad()
		{
			IEventHandler handler = Handler(Event());
			return SetControlValue("ebMethodName", handler == null ? "" : handler.HandlerDisplayName);
		}

		public Result CodeEventSaveRule()
		{
			IWelririxEvent evt = Event();
			IEventHandler handler = Handler(evt) ?? (IEventHandler)ServerApp.NewComponent("Welririx.Core.EventHandler");
			handler.EventKey = evt.EventKey;
			handler.HandlerDisplayName = Converter.CastToString(GetControlValue("ebMethodName")).Trim();
			if (handler.HandlerDisplayName.Length == 0) return SetValidationMessage("ebMethodName", LoadLocalString("CodeEvent_MethodRequired"));
			Result r = handler.HandlerKey > 1 ? handler.Update() : handler.Add();
			return r.HasFailed ? r : CloseModalView(true);
		}

		public Result CodeEventCancelRule() { return CloseModalView(false); }
	}
}

namespace Welririx.Core.AgencyUtils
{
	public class CreateDetailPageWizard : Welririx.UI.Web.StandInApplet { }
}

namespace Welririx.Content.Editor
{
	public class PageEditorApplet : Welririx.UI.Web.StandInApplet { }
}
