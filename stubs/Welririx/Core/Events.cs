// Stand-in for the host platform (Welririx.Core): business events and the code handlers registered for them. An event
// is named by its product family, business object and name (CORE.EVENTDEF); its handlers (CORE.EVENTHANDLER) name the
// method that runs when the event fires.
using System;
using Welririx.Core.Business;

namespace Welririx.Core
{
	public interface IWelririxEvent : IComponent
	{
		int EventKey { get; set; }
		string ProductFamilyName { get; set; }
		string BusinessObjectName { get; set; }
		string Name { get; set; }
		IEventHandlerCollection AssociatedEvents { get; }
	}

	[Table("CORE.EVENTDEF")]
	public class WelririxEvent : Component, IWelririxEvent
	{
		private EventHandlerCollection handlers;

		[Column("EVENTKEY", Key = true)] public int EventKey { get; set; }
		[Column("FAMILY")] public string ProductFamilyName { get; set; } = "";
		[Column("BUSOBJ")] public string BusinessObjectName { get; set; } = "";
		[Column("NAME")] public string Name { get; set; } = "";

		/// <summary>By product family, business object and name.</summary>
		public override Result Load() { return LoadBy("ProductFamilyName", "BusinessObjectName", "Name"); }

		/// <summary>The handlers of the event (Load fills them).</summary>
		public IEventHandlerCollection AssociatedEvents
		{
			get
			{
				if (handlers == null || handlers.EventKey != EventKey) handlers = new EventHandlerCollection { EventKey = EventKey };
				return handlers;
			}
		}
	}

	public class WelririxEventCollection : ComponentCollection<IWelririxEvent> { }

	public interface IEventHandler : IComponent
	{
		int HandlerKey { get; set; }
		int EventKey { get; set; }
		string HandlerDisplayName { get; set; }
	}

	/// <summary>The moniker Welririx.Core.EventHandler.</summary>
	[Table("CORE.EVENTHANDLER"), Moniker("Welririx.Core.EventHandler")]
	public class BusinessEventHandler : Component, IEventHandler
	{
		[Column("HANDLERKEY", Key = true)] public int HandlerKey { get; set; }
		[Column("EVENTKEY")] public int EventKey { get; set; }
		/// <summary>The method that handles the event.</summary>
		[Column("METHOD")] public string HandlerDisplayName { get; set; } = "";
	}

	public interface IEventHandlerCollection : IComponentCollection { int EventKey { get; set; } }

	public class EventHandlerCollection : ComponentCollection<IEventHandler>, IEventHandlerCollection
	{
		/// <summary>The handlers of one event; 0 is no event, which has none.</summary>
		[Column("EVENTKEY")] public int EventKey { get; set; }

		public override Result Load(Data.DBOperativeCollection operatives, bool all)
		{
			if (EventKey > 1) return base.Load(operatives, all);
			Clear();
			return Result.NoDataFound;
		}
	}

	/// <summary>A component's moniker "Welririx.Family.Component": the product family and the component's name.</summary>
	public static class Moniker
	{
		public static string GetFamilyName(string moniker)
		{
			string[] parts = moniker.Split('.');
			return string.Join(".", parts, 1, Math.Max(parts.Length - 2, 0));
		}

		public static string GetCompName(string moniker) { return moniker.Substring(moniker.LastIndexOf('.') + 1); }
	}

	/// <summary>The moniker a class is made by where it is not the class's full name.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class MonikerAttribute : Attribute
	{
		public readonly string Name;
		public MonikerAttribute(string name) { Name = name; }
	}
}
