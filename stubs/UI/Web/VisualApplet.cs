// Stand-in for the Welririx platform: the base classes of applets, run by the application server (AppServer).
namespace Welririx.UI.Web
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>The components an applet keeps by ID; the page's controls bind to them.</summary>
	public class ComponentList
	{
		private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

		public object GetByID(string id)
		{
			object component;
			return m_Components.TryGetValue(id, out component) ? component : null;
		}

		public void Add(object component, string id)
		{
			m_Components[id] = component;
		}

		/// <summary>Makes the component of a moniker and keeps it under an id.</summary>
		public void Add(string moniker, string id)
		{
			Add(ServerApplication.NewComponent(moniker), id);
		}

		/// <summary>Forgets the component kept under an id.</summary>
		public void RemoveByID(string id)
		{
			m_Components.Remove(id);
		}

		/// <summary>Forgets a component kept under an id.</summary>
		public void Remove(object component, string id)
		{
			if (GetByID(id) == component)
				m_Components.Remove(id);
		}

		public Result Clear()
		{
			m_Components.Clear();
			return Result.Success;
		}
	}

	/// <summary>How the page validates its controls before a request.</summary>
	public enum PageValidationMode
	{
		ClientAndServer,
		ClientOnly,
		None
	}

	/// <summary>The context in which to run a handler of another applet (CallEventProc): the applet's moniker and what it is given.</summary>
	public class VisualContext : Context
	{
		public VisualContext(string sourceId, AppletPage page, Hashtable parameters, object parent, string moniker, object data, object state)
		{
			SourceID = sourceId;
			Page = page;
			Parameters = parameters;
			Moniker = moniker;
			Data = data;
		}

		public string SourceID { get; private set; }
		public AppletPage Page { get; private set; }
		public Hashtable Parameters { get; private set; }
		public string Moniker { get; private set; }
		public object Data { get; private set; }
	}

	/// <summary>What the current request carries: the control that raised it and the session.</summary>
	public class ViewContext : Context
	{
		public string SourceID { get; internal set; }

		/// <summary>The page of the request.</summary>
		public AppletPage Page { get; internal set; }

		/// <summary>The data of the request.</summary>
		public object Data { get; internal set; }

		public Hashtable Session { get; } = new Hashtable();

		/// <summary>The values of the view's controls, by their decorated names, as the page posted them.</summary>
		public Hashtable ControlValues { get; } = new Hashtable();
	}

	/// <summary>The applet's handle on its page: commands go through it to the browser. A view's page (Controls.Page) is one.</summary>
	public class AppletPage : System.Web.UI.Page
	{
		private VisualApplet m_Applet;

		public AppletPage()
		{
		}

		internal AppletPage(VisualApplet applet)
		{
			m_Applet = applet;
		}

		internal VisualApplet Applet
		{
			get { return m_Applet; }
			set { m_Applet = value; }
		}

		/// <summary>Sends a command to the page.</summary>
		public Result AddCommand(PageCommand command)
		{
			m_Applet.Server.Apply(m_Applet, command);
			return Result.Success;
		}

		/// <summary>The scripts the page includes.</summary>
		public PageScriptManager ScriptMgr { get; } = new PageScriptManager();
	}

	/// <summary>The scripts a page includes (such as "CALENDAR", the date picker).</summary>
	public class PageScriptManager
	{
		/// <summary>The names of the scripts included.</summary>
		public System.Collections.Generic.List<string> Includes { get; } = new System.Collections.Generic.List<string>();
	}

	/// <summary>An applet with a view.</summary>
	public abstract class VisualApplet
	{
		private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();
		private readonly AppletPage m_Page;

		protected VisualApplet()
		{
			CompList = new ComponentList();
			m_Page = new AppletPage(this);
			VContext = new ViewContext { Page = m_Page };
		}

		internal AppServer Server { get; set; }

		/// <summary>Whether the applet's lifecycle has run: each page it opens then runs InitialLoad.</summary>
		internal bool Loaded { get; set; }

		/// <summary>The views open, the page first and the modal views opened over it after.</summary>
		internal List<View> Views { get; } = new List<View>();

		/// <summary>The view shown: the last one opened.</summary>
		internal View View
		{
			get { return Views.LastOrDefault(); }
		}
		internal EventDelegate Closed { get; set; }

		public ComponentList CompList { get; private set; }

		/// <summary>The page of the open view when its code-behind class is a page, else the applet's own handle on the browser.</summary>
		public AppletPage Page
		{
			get
			{
				AppletPage view = View == null ? null : View.Instance as AppletPage;
				if (view == null)
					return m_Page;
				view.Applet = this;
				return view;
			}
		}

		public ViewContext VContext { get; private set; }

		public UserContext CurrentUser
		{
			get { return ServerApplication.CurrentUser; }
		}

		/// <summary>The folder of the applet's views.</summary>
		protected string PagePath
		{
			get { return "Planning"; }
		}

		/// <summary>The view the applet shows first.</summary>
		protected virtual string PageUrl
		{
			get { return null; }
		}

		#region Lifecycle
		protected virtual Result SetDefaultValues()
		{
			return Result.Success;
		}

		public virtual Result InitView()
		{
			return Result.Success;
		}

		/// <summary>Opens the view of an applet given what its caller hands it.</summary>
		public virtual Result InitView(object parameters)
		{
			return Result.Success;
		}

		/// <summary>The pages of the applet and the components they show.</summary>
		public virtual Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			return Result.Success;
		}

		/// <summary>Shows the applet's page, if no view has been opened yet.</summary>
		protected virtual Result InitialLoad()
		{
			if (View == null && PageUrl != null)
				return SetViewPage(PageUrl);
			return Result.Success;
		}

		protected virtual void CleanUpStateSettings()
		{
		}

		/// <summary>Restores what the applet keeps between requests (the state is kept in memory here).</summary>
		protected virtual Result RetrieveStateSettings()
		{
			return Result.Success;
		}

		/// <summary>Keeps what the applet needs between requests (the state is kept in memory here).</summary>
		protected virtual void SaveStateSettings(bool final)
		{
		}

		internal Result RunSetDefaultValues()
		{
			return SetDefaultValues();
		}

		internal Result RunInitialLoad()
		{
			return InitialLoad();
		}

		internal void RunCleanUp()
		{
			CleanUpStateSettings();
		}

		/// <summary>Called with the grid's rows that the user added.</summary>
		protected virtual Result AddGridRows(GridState grid)
		{
			return Result.Success;
		}

		/// <summary>Called with the grid's rows that the user changed.</summary>
		protected virtual Result UpdateGridRows(GridState grid)
		{
			return Result.Success;
		}

		/// <summary>Called with the keys of the grid's rows that the user deleted: the components of those keys
		/// in the collection the grid is bound to (its Bind), if any, are deleted and taken out of it.</summary>
		protected virtual Result DeleteGridRows(GridState grid)
		{
			IEnumerable items = grid.Bind == null ? null : CompList.GetByID(grid.Bind) as IEnumerable;
			if (items == null)
				return Result.Success;
			Result result = Result.Success;
			foreach (object key in grid.DeletedKeys)
			{
				Welririx.Core.Business.BusinessComponent item = items.OfType<Welririx.Core.Business.BusinessComponent>().FirstOrDefault(c => Convert.ToString(c.KeyValue) == Convert.ToString(key));
				if (item == null)
					continue;
				result += item.Delete();
				if (result.IsSuccess)
					items.GetType().GetMethod("RemoveByKey").Invoke(items, new object[] { key });
			}
			return result;
		}

		internal Result RunGridChange(GridState grid)
		{
			Result result = Result.Success;
			if (grid.AddedRows.Count > 0)
				result += AddGridRows(grid);
			if (grid.UpdatedRows.Count > 0)
				result += UpdateGridRows(grid);
			if (grid.DeletedKeys.Count > 0)
				result += DeleteGridRows(grid);
			grid.AddedRows.Clear();
			grid.UpdatedRows.Clear();
			grid.DeletedKeys.Clear();
			return result;
		}
		#endregion

		#region State
		public object GetStateValue(string key)
		{
			object value;
			return m_State.TryGetValue(key, out value) ? value : null;
		}

		/// <summary>A value kept under a key, as type <typeparamref name="T"/>; its default when none is kept.</summary>
		public T GetStateValue<T>(string key)
		{
			object value = GetStateValue(key);
			return value == null ? default(T) : (T)value;
		}

		public void SaveStateValue(string key, object value)
		{
			m_State[key] = value;
		}

		public void ClearStateValue(string key)
		{
			m_State.Remove(key);
		}
		#endregion

		#region Views and controls
		public Result SetViewPage(string url)
		{
			return Server.OpenView(this, url, "SetViewPage " + url, false);
		}

		/// <summary>Opens a modal view: the applet's first view, or one over the view it shows.</summary>
		public Result OpenModalWindow(string url, int height, int width, string title)
		{
			return Server.OpenView(this, url, "OpenModalWindow " + url + " \"" + title + "\"", true);
		}

		public Result CloseView()
		{
			return Server.Close(this, "CloseView", null);
		}

		/// <summary>Closes the modal view that the applet opened over its view, and runs the applet's handler <paramref name="handler"/> with <paramref name="args"/>.</summary>
		public Result CloseModalView(string handler, params object[] args)
		{
			return CloseModalView(new object[] { handler }.Concat(args).ToArray());
		}

		/// <summary>Closes the modal view that the applet opened over its view, and runs the handler of the applet that the first argument names, with the others;
		/// an applet whose only view is modal is closed, and <paramref name="args"/> go to the parent's delegate, unless the first argument names a handler of its own.</summary>
		public Result CloseModalView(params object[] args)
		{
			if (Views.Count > 1 || (args.Length > 0 && args[0] is string && Server.HasHandler(this, (string)args[0])))
				return Server.CloseModal(this, "CloseModalView" + (args.Length > 0 ? " " + args[0] : ""), args);
			return Server.Close(this, "CloseModalView [" + string.Join(", ", args) + "]", args);
		}

		/// <summary>Puts the user control <paramref name="url"/> into the container <paramref name="containerId"/> of the view; a null url empties the container.</summary>
		public Result SwapView(string containerId, string url)
		{
			CmdSwapView swapView;
			return SwapView(containerId, url, out swapView);
		}

		/// <summary>Puts the user control <paramref name="url"/> into the container <paramref name="containerId"/> of the view; <paramref name="swapView"/> is the command sent.</summary>
		public Result SwapView(string containerId, string url, out CmdSwapView swapView)
		{
			swapView = new CmdSwapView(containerId, url);
			return Page.AddCommand(swapView);
		}

		public System.Web.UI.Control FindControl(string id)
		{
			return View == null ? null : View.Find(id);
		}

		public T FindControl<T>(string id) where T : System.Web.UI.Control
		{
			return FindControl(id) as T;
		}

		public object GetControlValue(string id)
		{
			IValueControl control = FindControl(id) as IValueControl;
			return control == null ? null : control.Value;
		}

		/// <summary>Sets a control's value; a bound control's component field takes it, as the page posts it back with the next request.</summary>
		public Result SetControlValue(string id, object value)
		{
			IValueControl control = FindControl(id) as IValueControl;
			if (control == null && id != null && id.Contains("!") && FindControl(id.Split('!')[0]) is Grid)
			{
				// "grid!column": the cell of the row the user is adding or editing (a picker's choice)
				Grid cellGrid = (Grid)FindControl(id.Split('!')[0]);
				cellGrid.SetCellValue(Grid.EditorRecord, new GridColumn { ID = id.Split('!')[1] }, value);
				Server.Print("SetControlValue " + id + " " + value);
				return Result.Success;
			}
			if (control == null)
				return Result.Failure;
			control.Value = value;
			Server.Posted(this, id);
			Server.Print("SetControlValue " + id + " " + value);
			return Result.Success;
		}

		public Result EnableControl(string id, bool enable)
		{
			System.Web.UI.WebControls.WebControl control = FindControl(id) as System.Web.UI.WebControls.WebControl;
			if (control != null)
				control.Enabled = enable;
			Server.Print("EnableControl " + id + " " + enable);
			return Result.Success;
		}

		/// <summary>The value of the first control of the view whose id contains <paramref name="idPart"/>; null when there is none.</summary>
		public object GetControlValueContaining(string idPart)
		{
			string id = ControlIdContaining(idPart);
			return id == null ? null : GetControlValue(id);
		}

		/// <summary>The value of the first control of the view whose id contains <paramref name="idPart"/>.</summary>
		public object GetControlValContaining(string idPart)
		{
			return GetControlValueContaining(idPart);
		}

		/// <summary>Sets the value of the first control of the view whose id contains <paramref name="idPart"/>.</summary>
		public Result SetControlValueContaining(string idPart, object value)
		{
			string id = ControlIdContaining(idPart);
			return id == null ? Result.NoDataFound : SetControlValue(id, value);
		}

		private string ControlIdContaining(string idPart)
		{
			foreach (object name in VContext.ControlValues.Keys)
			{
				if (name.ToString().IndexOf(idPart, StringComparison.Ordinal) >= 0)
					return name.ToString();
			}
			return null;
		}

		/// <summary>The decorated name under which the page posts a control; null when the view has none.</summary>
		public string GetDecoratedName(string id)
		{
			foreach (object name in VContext.ControlValues.Keys)
			{
				if (name.ToString().EndsWith(id))
					return name.ToString();
			}
			return null;
		}

		/// <summary>Marks a control (a grid cell as "grid!column") with a validation message.</summary>
		public Result SetValidationMessage(string control, string message)
		{
			Server.Print("Validation " + control + ": " + message);
			return Result.Success;
		}

		/// <summary>A string of the local resources of the applet's view (App_LocalResources/&lt;view&gt;.resx), filled with <paramref name="args"/>.</summary>
		public string LoadLocalString(string name, params string[] args)
		{
			System.Reflection.Assembly project = GetType().Assembly;
			string view = View == null ? null : "." + System.IO.Path.GetFileName(View.Url) + ".resources";
			string resource = view == null ? null : Array.Find(project.GetManifestResourceNames(), n => n.EndsWith(view));
			string text = null;
			if (resource != null)
			{
				using (System.Resources.ResourceSet strings = new System.Resources.ResourceSet(project.GetManifestResourceStream(resource)))
					text = strings.GetString(name);
			}
			if (text == null)
				throw new ArgumentException("No local string " + name + ".");
			return args.Length > 0 ? string.Format(text, args) : text;
		}

		/// <summary>A string of the local resources of the applet's view (the strings of <paramref name="owner"/>).</summary>
		public string LoadLocalString(string name, Type owner)
		{
			return LoadLocalString(name);
		}

		/// <summary>A string of the local resources of the applet's view, into <paramref name="text"/>.</summary>
		public Result LoadLocalString(ref string text, string name)
		{
			text = LoadLocalString(name);
			return Result.Success;
		}

		/// <summary>Checks the controls of the view as the page's validators do: a required edit box left empty is marked and fails.</summary>
		public bool ValidatePageControls()
		{
			bool valid = true;
			foreach (EditBox box in View == null ? new EditBox[0] : View.Items.Select(i => i.Control).OfType<EditBox>())
			{
				if (box.Required && box.Text.Trim() == "")
				{
					SetValidationMessage(box.ID, "A value is required.");
					valid = false;
				}
			}
			return valid;
		}

		public Result ValidateChildApplets()
		{
			return Result.Success;
		}
		#endregion

		#region Message boxes
		public Result OpenMessageBox(string message)
		{
			Server.Print("MessageBox: " + message);
			return Result.Success;
		}

		/// <summary>Opens a message box that asks; the answer ("Yes" or "No") goes to <paramref name="answered"/>.</summary>
		public Result OpenMessageBox(string message, CmdShowMessageBox.MessageBoxType type, EventDelegate answered, CmdShowMessageBox.MessageBoxButton defaultButton)
		{
			Server.Print("MessageBox " + type + ": " + message);
			Server.Question = answered;
			return Result.Success;
		}

		public Result OpenErrorBox(Exception exception)
		{
			Server.Print("ErrorBox: " + exception.Message);
			return Result.Success;
		}
		#endregion

		#region Components and child applets
		public object NewComponent(string moniker, params object[] args)
		{
			return ServerApplication.NewComponent(moniker, args);
		}

		/// <summary>Makes the component of an interface: the class of the interface's name without its "I".</summary>
		public T NewComponent<T>()
		{
			return (T)ServerApplication.NewComponent(typeof(T).Namespace + "." + typeof(T).Name.Substring(1));
		}

		/// <summary>Runs a public handler of the applet a context names, as that applet would run it for the context's request.</summary>
		public static Result CallEventProc(VisualContext context, string handler, object state, object[] args)
		{
			Type type = AppServer.AppletType(context.Moniker);
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
			applet.Server = context.Page.Applet.Server;
			return (Result)type.GetMethod(handler).Invoke(applet, args);
		}

		/// <summary>Opens a child applet, whose closing hands nothing back.</summary>
		public Result CallChildApplet(string moniker)
		{
			return CallChildApplet(moniker, null);
		}

		/// <summary>Opens a child applet; its InitView gets <paramref name="args"/>, and <paramref name="closed"/> gets what it hands back.</summary>
		public Result CallChildApplet(string moniker, EventDelegate closed, params object[] args)
		{
			return Server.Open(moniker, args, closed);
		}

		/// <summary>The child applet of a moniker that a container of the view holds; null when there is none.</summary>
		public VisualDelegate FindChild(string moniker)
		{
			if (View == null)
				return null;
			UserControlContainer container = View.Items.Select(i => i.Control).OfType<UserControlContainer>().FirstOrDefault(c => c.Child != null && c.Applet == moniker);
			return container == null ? null : new VisualDelegate(container.Child);
		}

		/// <summary>Runs a public handler of a child applet with <paramref name="args"/>.</summary>
		public Result CallChildApplet(VisualDelegate child, string handler, params object[] args)
		{
			return AppServer.Invoke(child.Applet, handler, args);
		}

		/// <summary>The value of a public property of a child applet.</summary>
		public object GetDelegateProperty(VisualDelegate child, string property)
		{
			return child.Applet.GetType().GetProperty(property).GetValue(child.Applet, null);
		}
		#endregion
	}

	/// <summary>A handle on a child applet that a container of a view holds.</summary>
	public class VisualDelegate
	{
		internal VisualDelegate(VisualApplet applet)
		{
			Applet = applet;
		}

		internal VisualApplet Applet { get; private set; }
	}

	/// <summary>An applet opened by another, closed with what it hands back.</summary>
	public abstract class ChildVisualApplet : VisualApplet
	{
		/// <summary>Whether commands go to the window rather than to the frame of the applet.</summary>
		public bool PerformToWindow { get; set; }

		public Result CloseModalView(bool accepted, object[] args = null)
		{
			if (Views.Count > 1)
				return Server.CloseModal(this, "CloseModalView " + accepted, args);
			return Server.Close(this, "CloseModalView " + accepted + (args == null ? "" : " [" + string.Join(", ", args) + "]"), args);
		}

	}
}
