// Stand-in for the Welririx platform: the base classes of applets, run by the application server (AppServer).
namespace Welririx.UI.Web
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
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
	}

	/// <summary>What the current request carries: the control that raised it and the session.</summary>
	public class ViewContext
	{
		public string SourceID { get; internal set; }

		/// <summary>The id of the applet instance the request is for.</summary>
		public string InstanceId { get; } = Guid.NewGuid().ToString("N");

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
			set { m_Applet = value; }
		}

		/// <summary>Sends a command to the page.</summary>
		public Result AddCommand(PageCommand command)
		{
			m_Applet.Server.Apply(m_Applet, command);
			return Result.Success;
		}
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
			VContext = new ViewContext();
		}

		internal AppServer Server { get; set; }
		internal View View { get; set; }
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

		/// <summary>Called with the keys of the grid's rows that the user deleted.</summary>
		protected virtual Result DeleteGridRows(GridState grid)
		{
			return Result.Success;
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
			return Server.OpenView(this, url, "SetViewPage " + url);
		}

		public Result OpenModalWindow(string url, int height, int width, string title)
		{
			return Server.OpenView(this, url, "OpenModalWindow " + url + " \"" + title + "\"");
		}

		public Result CloseView()
		{
			return Server.Close(this, "CloseView", null);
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

		public Result SetControlValue(string id, object value)
		{
			IValueControl control = FindControl(id) as IValueControl;
			if (control == null)
				return Result.Failure;
			control.Value = value;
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
		public void SetValidationMessage(string control, string message)
		{
			Server.Print("Validation " + control + ": " + message);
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

		public bool ValidatePageControls()
		{
			return true;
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

		/// <summary>Opens a child applet; its InitView gets <paramref name="args"/>, and <paramref name="closed"/> gets what it hands back.</summary>
		public Result CallChildApplet(string moniker, EventDelegate closed, object[] args)
		{
			return Server.Open(moniker, args, closed);
		}
		#endregion
	}

	/// <summary>An applet opened by another, closed with what it hands back.</summary>
	public abstract class ChildVisualApplet : VisualApplet
	{
		public Result CloseModalView(bool accepted, object[] args = null)
		{
			return Server.Close(this, "CloseModalView " + accepted + (args == null ? "" : " [" + string.Join(", ", args) + "]"), args);
		}

		/// <summary>Closes the applet and hands <paramref name="args"/> to the parent's delegate.</summary>
		public Result CloseModalView(params object[] args)
		{
			return Server.Close(this, "CloseModalView [" + string.Join(", ", args) + "]", args);
		}
	}
}
