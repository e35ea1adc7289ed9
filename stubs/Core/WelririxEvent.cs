// Stand-in for the Welririx platform: the events of components and the handlers (calculations)
// attached to them, kept in the store's EventHandler table.
namespace Welririx.Core
{
	using Welririx.Core.Business;

	/// <summary>An event of a component, named by product family, component and event name.</summary>
	public interface IWelririxEvent
	{
		string ProductFamilyName { get; set; }
		string BusinessObjectName { get; set; }
		string Name { get; set; }
		EventHandlerCollection AssociatedEvents { get; }
		Result Load();
		Result LoadByID();
	}

	public class WelririxEvent : IWelririxEvent, IComponent
	{
		/// <summary>An event is always in effect.</summary>
		public bool IsEffective
		{
			get { return true; }
		}

		public WelririxEvent()
		{
			AssociatedEvents = new EventHandlerCollection(this);
		}

		public string ProductFamilyName { get; set; }
		public string BusinessObjectName { get; set; }
		public string Name { get; set; }

		/// <summary>The handlers attached to the event.</summary>
		public EventHandlerCollection AssociatedEvents { get; private set; }

		/// <summary>Loads the event with its handlers; NoDataFound when none is attached.</summary>
		public Result Load()
		{
			return AssociatedEvents.Load();
		}

		/// <summary>Loads the event named by its product family, component and name.</summary>
		public Result LoadByID()
		{
			return Load();
		}
	}

	/// <summary>A calculation attached to an event: its display name, method name and code.</summary>
	public interface IEventHandler : IBusinessComponent
	{
		int HandlerKey { get; set; }
		string HandlerDisplayName { get; set; }
		IWelririxEvent Event { get; }
		Result Load();
	}

	public class EventHandler : BusinessComponent, IEventHandler
	{
		protected override string KeyField
		{
			get { return "HandlerKey"; }
		}

		public int HandlerKey { get; set; }
		public string HandlerDisplayName { get; set; }
		public string MethodName { get; set; }
		public string Code { get; set; }
		public string ProductFamilyName { get; set; }
		public string BusinessObjectName { get; set; }
		public string EventName { get; set; }

		/// <summary>The event the handler is attached to.</summary>
		public IWelririxEvent Event
		{
			get
			{
				if (m_Event == null)
					m_Event = new WelririxEvent();
				return m_Event;
			}
		}

		private IWelririxEvent m_Event;

		/// <summary>Loads the handler whose key is HandlerKey.</summary>
		public Result Load()
		{
			return LoadByKey();
		}

		/// <summary>Loads the handler of its event whose display name is HandlerDisplayName (NoDataFound when the
		/// event has none of that name); a handler given without its event, by its key.</summary>
		public override Result LoadByID()
		{
			if (string.IsNullOrEmpty(Event.Name))
				return LoadByKey();
			Event.AssociatedEvents.Load();
			foreach (EventHandler handler in Event.AssociatedEvents)
			{
				if (string.Equals(handler.HandlerDisplayName, HandlerDisplayName, System.StringComparison.OrdinalIgnoreCase))
				{
					HandlerKey = handler.HandlerKey;
					return LoadByKey();
				}
			}
			return Result.NoDataFound;
		}
	}

	/// <summary>The handlers of an event.</summary>
	public interface IEventHandlerCollection : System.Collections.IEnumerable
	{
	}

	/// <summary>The reserved keys of event handlers: key 1 is the handler that does nothing.</summary>
	public enum EventHandlerReservedKey
	{
		None = 1
	}

	/// <summary>The handlers of one event, by display name.</summary>
	public class EventHandlerCollection : BusinessComponentCollection<EventHandler>, IEventHandlerCollection
	{
		private readonly IWelririxEvent m_Event;

		public EventHandlerCollection(IWelririxEvent welririxEvent)
		{
			m_Event = welririxEvent;
		}

		public override Result Load()
		{
			return Load("ProductFamilyName = " + Literal(m_Event.ProductFamilyName) + " AND BusinessObjectName = " + Literal(m_Event.BusinessObjectName)
				+ " AND EventName = " + Literal(m_Event.Name), "HandlerDisplayName");
		}

		private static string Literal(string value)
		{
			return Welririx.Core.Data.IDOperativeByCommonID.Literal(value ?? "");
		}
	}
}
