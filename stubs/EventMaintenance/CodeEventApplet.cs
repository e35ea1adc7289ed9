// Stand-in for the Welririx platform: the event maintenance editor, in which the user writes a
// calculation (a handler of a component's event: its method name, display name and code).
// Saving records it in the store and closes the editor.
namespace Welririx.EventMaintenance
{
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>Writes a new calculation of an event, or edits the one named by its method name.</summary>
	public class CodeEventApplet : ChildVisualApplet
	{
		protected override string PageUrl
		{
			get { return "EventMaintenance/CodeEvent.aspx"; }
		}

		/// <summary>Opens the editor on a new calculation of the event <paramref name="evtName"/> of the component <paramref name="owner"/>.</summary>
		public Result InitView(string owner, string evtName, string scope)
		{
			return InitView(owner, evtName, scope, "", "");
		}

		/// <summary>Opens the editor on the event's calculation whose method is <paramref name="methodName"/> (a new one when there is none).</summary>
		public Result InitView(string owner, string evtName, string scope, string className, string methodName)
		{
			SaveStateValue("owner", owner);
			SaveStateValue("event", evtName);
			Result res = OpenModalWindow(PageUrl, 400, 600, "Code Event");
			WelririxEvent welririxEvent = Event();
			welririxEvent.AssociatedEvents.Load();
			foreach (EventHandler handler in welririxEvent.AssociatedEvents)
			{
				if (handler.MethodName == methodName)
				{
					SaveStateValue("handler", handler.HandlerKey);
					SetControlValue("MethodName", handler.MethodName);
					SetControlValue("HandlerDisplayName", handler.HandlerDisplayName);
					SetControlValue("Code", handler.Code);
				}
			}
			return res;
		}

		/// <summary>Records the calculation on the event and closes the editor.</summary>
		public Result OnSave()
		{
			WelririxEvent welririxEvent = Event();
			object key = GetStateValue("handler");
			EventHandler handler = new EventHandler();
			handler.HandlerKey = key == null ? 0 : (int)key;
			handler.MethodName = (string)GetControlValue("MethodName");
			handler.HandlerDisplayName = (string)GetControlValue("HandlerDisplayName");
			handler.Code = (string)GetControlValue("Code");
			handler.ProductFamilyName = welririxEvent.ProductFamilyName;
			handler.BusinessObjectName = welririxEvent.BusinessObjectName;
			handler.EventName = welririxEvent.Name;
			Result res = key == null ? handler.Add() : handler.Update();
			if (res.IsSuccess)
				res = CloseModalView(true);
			return res;
		}

		private WelririxEvent Event()
		{
			string owner = (string)GetStateValue("owner");
			WelririxEvent welririxEvent = new WelririxEvent();
			welririxEvent.ProductFamilyName = Moniker.GetFamilyName(owner);
			welririxEvent.BusinessObjectName = Moniker.GetCompName(owner);
			welririxEvent.Name = (string)GetStateValue("event");
			return welririxEvent;
		}
	}

	/// <summary>The editor's page: the calculation's method name, display name and code.</summary>
	public class CodeEvent : Page
	{
		protected EditBox MethodName;
		protected EditBox HandlerDisplayName;
		protected EditBox Code;
	}
}
