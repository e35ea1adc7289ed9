// Stand-in for the Welririx platform: the application server, run as a console. It opens
// applets, shows their views, calls their handlers on typed commands and prints, a line each,
// what the applets send to the browser.
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using Welririx.Core;
	using Welririx.Data;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>The console application server.</summary>
	public class AppServer
	{
		/// <summary>The environment variable that names the store file.</summary>
		public const string StoreSetting = "WELRIRIX_STORE";

		private readonly Assembly m_Project;
		private readonly TextWriter m_Output;
		private readonly List<VisualApplet> m_Applets = new List<VisualApplet>();
		private List<string> m_Printed = new List<string>();

		/// <summary>A server for the applets of <paramref name="project"/>, on a store in <paramref name="storeFile"/> (null: in memory).</summary>
		public AppServer(Assembly project, string storeFile, TextWriter output)
		{
			m_Project = project;
			m_Output = output;
			string seed = project.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("Seed.xml"));
			ServerApplication.Store = new DataStore(storeFile, seed == null ? null : project.GetManifestResourceStream(seed));
			ServerApplication.CurrentUser = new UserContext("admin");
		}

		/// <summary>Runs the console: opens the applet named by the first argument, then reads commands until "quit" or the end of input.</summary>
		public static int Run(Assembly project, string[] args)
		{
			AppServer server = new AppServer(project, Environment.GetEnvironmentVariable(StoreSetting), Console.Out);
			if (args.Length > 0)
				server.Execute("open " + string.Join(" ", args.Select(a => a == "" ? "\"\"" : a)));
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
				server.Execute(line);
			return 0;
		}

		internal VisualApplet Active
		{
			get { return m_Applets.LastOrDefault(); }
		}

		/// <summary>Carries out one typed command; returns the lines it printed.</summary>
		public IList<string> Execute(string line)
		{
			m_Printed = new List<string>();
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				if (words.Length == 0)
					return m_Printed;
				string rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
				switch (words[0])
				{
					case "open":
						// "" stands for an empty argument
						Open(words[1], words.Skip(2).Select(w => w == "\"\"" ? "" : w).Cast<object>().ToArray(), null);
						break;
					case "set":
					case "node":
					case "row":
						Set(words[1], rest);
						break;
					case "expand":
						Expand(words[1], rest);
						break;
					case "menu":
						Menu(words[1], words[2], string.Join(" ", words.Skip(3)));
						break;
					case "answer":
						Answer(words[1]);
						break;
					case "cancel":
						Cancel();
						break;
					case "add":
					case "edit":
					case "delete":
						ChangeGrid(words[0], words[1], rest);
						break;
					case "do":
						Pick(words[1]);
						Call(words[1], words.Skip(2).ToArray());
						break;
					case "popup":
						Popup(words[1]);
						break;
					case "show":
						Show();
						break;
					default:
						Print("Unknown command: " + words[0]);
						break;
				}
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException)
					e = e.InnerException;
				Print("Error: " + e.Message);
			}
			return m_Printed;
		}

		internal void Print(string line)
		{
			m_Printed.Add(line);
			m_Output.WriteLine(line);
		}

		#region Applets
		/// <summary>The applet class named by class name or moniker.</summary>
		internal static Type AppletType(string name)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Welririx")).SelectMany(a => a.GetTypes()).FirstOrDefault(t => (t.Name == name || t.FullName == name) && typeof(VisualApplet).IsAssignableFrom(t) && !t.IsAbstract);
			if (type == null)
				throw new ArgumentException("No applet " + name + ".");
			return type;
		}

		/// <summary>The handler waiting for the answer to the open message box.</summary>
		internal EventDelegate Question { get; set; }

		/// <summary>Creates the applet named by class name or moniker and runs its lifecycle; InitView gets the arguments.</summary>
		internal Result Open(string name, object[] args, EventDelegate closed)
		{
			Type type = AppletType(name);
			VisualApplet applet = (VisualApplet)Activator.CreateInstance(type);
			applet.Server = this;
			applet.Closed = closed;
			m_Applets.Add(applet);
			Print("Open " + type.Name);
			Result result = Report(applet.RunSetDefaultValues());
			if (result.IsSuccess && m_Applets.Contains(applet))
				result = Report(InitView(applet, args ?? new object[0]));
			if (result.IsSuccess && m_Applets.Contains(applet))
				result = Report(applet.RunInitialLoad());
			applet.Loaded = true;
			Refresh();
			return result;
		}

		/// <summary>Runs the InitView of as many parameters as there are arguments; of two such, the one whose parameters take the arguments, typed ones (an enumeration, a number) before text.</summary>
		private static Result InitView(VisualApplet applet, object[] args)
		{
			MethodInfo[] methods = applet.GetType().GetMethods().Where(m => m.Name == "InitView" && m.GetParameters().Length == args.Length)
				.OrderBy(m => m.GetParameters().Count(p => p.ParameterType == typeof(string) || p.ParameterType == typeof(object))).ToArray();
			MethodInfo method = methods.FirstOrDefault(m => Takes(m, args)) ?? methods.FirstOrDefault();
			if (method == null)
				throw new ArgumentException(applet.GetType().Name + " has no InitView of " + args.Length + " arguments.");
			ParameterInfo[] parameters = method.GetParameters();
			// a whole number typed for a parameter of any type is given as a number (a key)
			int number;
			object[] values = args.Select((a, i) => parameters[i].ParameterType == typeof(object) && a is string && int.TryParse((string)a, out number) ? number : ToType(a, parameters[i].ParameterType)).ToArray();
			return (Result)method.Invoke(applet, values);
		}

		/// <summary>Whether each argument converts to the type of its parameter.</summary>
		private static bool Takes(MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			try
			{
				for (int i = 0; i < args.Length; i++)
					ToType(args[i], parameters[i].ParameterType);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		internal Result OpenView(VisualApplet applet, string url, string line, bool modal)
		{
			Print(line);
			View view = new View(applet.GetType().Assembly, url);
			foreach (UserControlContainer container in view.Items.Select(i => i.Control).OfType<UserControlContainer>().Where(c => c.Applet != null))
				container.Child = OpenChild(container.Applet);
			if (!modal && applet.Views.Count > 0)
				applet.Views[applet.Views.Count - 1] = view;
			else
				applet.Views.Add(view);
			Post(applet);
			// a page the applet opens once it runs is loaded as its first page is
			return applet.Loaded ? Report(applet.RunInitialLoad()) : Result.Success;
		}

		/// <summary>Opens the child applet a container of a view holds: it runs within its parent's view, which stays the one shown.</summary>
		private VisualApplet OpenChild(string moniker)
		{
			VisualApplet child = (VisualApplet)Activator.CreateInstance(AppletType(moniker));
			child.Server = this;
			Report(child.RunSetDefaultValues());
			Report(InitView(child, new object[0]));
			return child;
		}

		/// <summary>Closes the modal view of an applet and runs the applet's handler that the first argument names, with the other arguments.</summary>
		internal Result CloseModal(VisualApplet applet, string line, object[] args)
		{
			Print(line);
			applet.Views.RemoveAt(applet.Views.Count - 1);
			if (applet.View != null)
				Post(applet);
			string handler = args != null && args.Length > 0 ? args[0] as string : null;
			if (handler == null || Handlers(applet, handler).Length == 0)
				return Result.Success;
			object[] rest = args.Skip(1).ToArray();
			if (!Handlers(applet, handler).Any(m => IsParamArray(m) || m.GetParameters().Length == rest.Length))
				rest = new object[0];
			return Invoke(applet, handler, rest);
		}

		internal Result Close(VisualApplet applet, string line, object[] args)
		{
			if (!m_Applets.Contains(applet))
				return Result.Success;
			Print(line);
			applet.RunCleanUp();
			m_Applets.Remove(applet);
			if (applet.Closed != null)
				Report(applet.Closed(args ?? new object[0]));
			return Result.Success;
		}

		internal void Apply(VisualApplet applet, PageCommand command)
		{
			Print(command.ToString());
			CmdSwapView swap = command as CmdSwapView;
			if (swap != null && applet.View != null)
			{
				applet.View.Swap(applet.GetType().Assembly, swap.ControlId, swap.Url);
				Post(applet);
				return;
			}
			System.Web.UI.Control control = applet.FindControl(command.ControlId);
			if (control != null)
				command.Apply(control);
			CmdAddTreeNode added = command as CmdAddTreeNode;
			if (added != null && added.Node.ContextMenu.Count > 0)
				Apply(applet, new CmdAddTreeContextMenuCommands(command.ControlId, added.Node.Id, true, added.Node.ContextMenu));
		}

		private Result Report(Result result)
		{
			if (result != null && result.Severity >= ResultSeverity.Warning && result.Message != "")
				Print("Result: " + result);
			return result ?? Result.Success;
		}
		#endregion

		#region Typed commands
		private VisualApplet Current()
		{
			if (Active == null)
				throw new InvalidOperationException("No applet is open.");
			return Active;
		}

		/// <summary>Calls a public handler of the active applet, as a button or menu command does; a handler taking arguments gets the words typed after it.</summary>
		private void Call(string handler, params string[] args)
		{
			Report(Invoke(Current(), handler, args));
			Refresh();
		}

		/// <summary>Whether the applet has a public handler of that name.</summary>
		internal bool HasHandler(VisualApplet applet, string handler)
		{
			return Handlers(applet, handler).Length > 0;
		}

		/// <summary>A handler that a grid of the view names as the picker of a column is run from that column's cell: the request's source is "grid!column".</summary>
		private void Pick(string handler)
		{
			VisualApplet applet = Current();
			if (applet.View == null)
				return;
			foreach (Grid grid in applet.View.Items.Select(i => i.Control).OfType<Grid>())
			{
				KeyValuePair<string, string> picker = grid.PickerHandlers.FirstOrDefault(p => p.Value == handler);
				if (picker.Key != null)
				{
					applet.VContext.SourceID = grid.ID + "!" + picker.Key;
					return;
				}
			}
		}

		private static MethodInfo[] Handlers(VisualApplet applet, string handler)
		{
			return applet.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == handler && (m.ReturnType == typeof(Result) || m.ReturnType == typeof(void))).ToArray();
		}

		/// <summary>Runs a public handler of an applet (returning Result or void) with the arguments given.</summary>
		internal static Result Invoke(VisualApplet applet, string handler, object[] args)
		{
			MethodInfo[] methods = Handlers(applet, handler);
			MethodInfo method = methods.FirstOrDefault(m => !IsParamArray(m) && m.GetParameters().Length == args.Length) ?? methods.FirstOrDefault(IsParamArray);
			if (method == null)
				throw new ArgumentException(applet.GetType().Name + " has no handler " + handler + ".");
			ParameterInfo[] parameters = method.GetParameters();
			object[] values = IsParamArray(method) ? new object[] { args } : args.Select((a, i) => ToType(a, parameters[i].ParameterType)).ToArray();
			return method.Invoke(applet, values) as Result ?? Result.Success;
		}

		/// <summary>Opens a tree node: sets the tree's ActionNodeId and runs the tree's expand handler.</summary>
		private void Expand(string treeId, string nodeId)
		{
			VisualApplet applet = Current();
			ControlInfo info = applet.View.Info(treeId);
			Tree tree = info == null ? null : info.Control as Tree;
			if (tree == null || tree.ExpandHandler == null)
				throw new ArgumentException("No tree " + treeId + " to expand.");
			if (tree.LeafNode != null && tree.LeafNode.Split(';').Contains(nodeId))
				return;
			tree.Value = nodeId;
			applet.VContext.SourceID = treeId;
			Call(tree.ExpandHandler);
		}

		/// <summary>Runs a command of a tree node's context menu, by its handler or text, with the node as the tree's ActionNodeId.</summary>
		private void Menu(string treeId, string nodeId, string command)
		{
			VisualApplet applet = Current();
			Tree tree = applet.FindControl(treeId) as Tree;
			MenuCommandCollection commands;
			if (tree == null || !tree.Menus.TryGetValue(nodeId, out commands))
				throw new ArgumentException("No context menu on " + nodeId + ".");
			MenuCommand menuCommand = commands.FirstOrDefault(c => c.Handler == command || c.Text == command);
			if (menuCommand == null)
				throw new ArgumentException("The menu of " + nodeId + " has no " + command + ".");
			tree.Value = nodeId;
			applet.VContext.SourceID = treeId;
			Call(menuCommand.Handler);
		}

		/// <summary>Closes the window shown, as its close box does: a modal view the applet opened over its view, or else the popup applet, which hands nothing back.</summary>
		private void Cancel()
		{
			VisualApplet applet = Current();
			if (applet.Views.Count > 1)
			{
				CloseModal(applet, "CloseModalView", null);
			}
			else
			{
				applet.Closed = null;
				Close(applet, "CloseView", null);
			}
			Refresh();
		}

		/// <summary>Clicks the popup button of a control (a lookup box, a grid's add button): runs the handler its markup names (PopupHandler) with the control as the source.</summary>
		private void Popup(string id)
		{
			VisualApplet applet = Current();
			ControlInfo info = applet.View == null ? null : applet.View.Info(id);
			if (info == null || info.PopupHandler == null)
				throw new ArgumentException("No popup button on " + id + ".");
			applet.VContext.SourceID = id;
			Call(info.PopupHandler);
		}

		/// <summary>Answers the open message box: its handler gets "Yes" or "No".</summary>
		private void Answer(string answer)
		{
			EventDelegate question = Question;
			if (question == null)
				throw new InvalidOperationException("No message box is open.");
			Question = null;
			Report(question(answer.Equals("yes", StringComparison.OrdinalIgnoreCase) ? "Yes" : "No"));
			Refresh();
		}

		private static bool IsParamArray(MethodInfo method)
		{
			ParameterInfo[] parameters = method.GetParameters();
			return parameters.Length == 1 && parameters[0].IsDefined(typeof(ParamArrayAttribute), false);
		}

		/// <summary>Sets a control's value as the user would; a bound control writes its component field, and the control's handler runs.</summary>
		private void Set(string id, string value)
		{
			VisualApplet applet = Current();
			ControlInfo info = applet.View == null ? null : applet.View.Info(id);
			if (info == null || !(info.Control is IValueControl))
				throw new ArgumentException("No control " + id + " to set.");
			DropDownBox dropDown = info.Control as DropDownBox;
			if (dropDown != null && dropDown.Choices.Count > 0 && !dropDown.Choices.Contains(value))
				throw new ArgumentException(value + " is not offered in " + id + ".");
			((IValueControl)info.Control).Value = value;
			if (info.Component != null && !(info.Control is Grid))
				Bind(applet, info, true);
			GridState.GridRow picked = info.Control is Grid ? ((Grid)info.Control).Rows.FirstOrDefault(r => Convert.ToString(r.Key) == value) : null;
			if (picked != null && info.Handler != null && Handlers(applet, info.Handler).All(m => m.GetParameters().Length == 1 && !IsParamArray(m)))
			{
				// a grid handler taking an argument gets the key of the row picked
				applet.VContext.SourceID = id;
				Report(Invoke(applet, info.Handler, new object[] { picked.Key }));
				Refresh();
			}
			else if (info.Handler != null)
			{
				applet.VContext.SourceID = id;
				Post(applet);
				Call(info.Handler);
			}
			else
			{
				Refresh();
			}
		}

		/// <summary>Posts a grid change as the browser would: "add grid c=v; c=v", "edit grid key c=v; ...", "delete grid key".</summary>
		private void ChangeGrid(string change, string id, string rest)
		{
			VisualApplet applet = Current();
			Grid grid = applet.FindControl(id) as Grid;
			if (grid == null)
				throw new ArgumentException("No grid " + id + ".");
			GridState state = (GridState)grid.Value;
			string key = change == "add" ? null : rest.Split(' ')[0];
			GridState.GridRow existing = grid.Rows.FirstOrDefault(r => Convert.ToString(r.Key) == key);
			if (change != "add" && existing == null)
				throw new ArgumentException("No row " + key + " in " + id + ".");
			if (change == "delete")
			{
				state.DeletedKeys.Add(existing.Key);
			}
			else
			{
				GridState.GridRow row = new GridState.GridRow(existing == null ? null : existing.Key);
				GridState.GridColumnCollection columns = grid.GridColumns;
				if (existing != null)
				{
					foreach (string cellId in existing.Cells.Keys)
						row.Cells[cellId] = new GridState.GridCell { Value = existing.Cells[cellId].Value, Column = columns[cellId] };
				}
				foreach (KeyValuePair<string, object> value in grid.EditorValues)
					row.Cells[value.Key] = new GridState.GridCell { Value = value.Value, Column = columns[value.Key] };
				grid.EditorValues.Clear();
				foreach (string pair in (key == null ? rest : rest.Substring(key.Length)).Split(';'))
				{
					int equals = pair.IndexOf('=');
					if (equals > 0)
						row.Cells[pair.Substring(0, equals).Trim()] = new GridState.GridCell { Value = pair.Substring(equals + 1).Trim(), Column = columns[pair.Substring(0, equals).Trim()] };
				}
				foreach (KeyValuePair<string, string> column in grid.ColumnFields)
				{
					if (!row.Cells.ContainsKey(column.Key))
						row.Cells[column.Key] = new GridState.GridCell { Value = "", Column = columns[column.Key] };
				}
				(change == "add" ? state.AddedRows : state.UpdatedRows).Add(row);
			}
			applet.VContext.SourceID = id;
			string handler = change == "add" ? grid.AddHandler : change == "edit" ? grid.UpdateHandler : grid.DeleteHandler;
			if (handler != null)
			{
				Call(handler);
				state.AcceptEdits();
			}
			else
			{
				Report(applet.RunGridChange(state));
			}
			Refresh();
		}

		/// <summary>A value the applet set in a bound control is posted back with the next request: it goes into the control's component field.</summary>
		internal void Posted(VisualApplet applet, string id)
		{
			ControlInfo info = applet.View == null ? null : applet.View.Info(id);
			if (info != null && info.Component != null && !(info.Control is Grid))
				Bind(applet, info, true);
		}

		/// <summary>Fills the bound controls of the active view from their components.</summary>
		private void Refresh()
		{
			VisualApplet applet = Active;
			if (applet == null || applet.View == null)
				return;
			foreach (ControlInfo info in applet.View.Items.Where(i => i.Component != null))
			{
				if (info.Control is Grid)
					BindGrid(applet, (Grid)info.Control, info);
				else
					Bind(applet, info, false);
			}
			Post(applet);
		}

		/// <summary>Keeps the values of the view's controls as the page posts them with the next request.</summary>
		private static void Post(VisualApplet applet)
		{
			applet.VContext.Page = applet.Page;
			applet.VContext.ControlValues.Clear();
			foreach (ControlInfo info in applet.View.Items.Where(i => i.Control is IValueControl))
				applet.VContext.ControlValues[info.Control.ID] = ((IValueControl)info.Control).Value;
		}

		/// <summary>Fills a bound grid with a row for each component of its collection.</summary>
		private static void BindGrid(VisualApplet applet, Grid grid, ControlInfo info)
		{
			grid.BoundRows.Clear();
			object component = applet.CompList.GetByID(info.Component);
			if (component == null && info.Component.Contains("."))
				component = FieldValue(applet.CompList.GetByID(info.Component.Split('.')[0]), info.Component.Split('.').Skip(1));
			System.Collections.IEnumerable items = (info.Field == null ? component : FieldValue(component, info.Field.Split('.'))) as System.Collections.IEnumerable;
			if (items == null)
				return;
			string[] filter = grid.Filter == null ? null : grid.Filter.Split('=');
			foreach (object item in items)
			{
				if (filter != null && Convert.ToString(FieldValue(item, filter[0].Split('.'))) != filter[1])
					continue;
				Dictionary<string, GridState.GridCell> cells = grid.GridColumns.ToDictionary(c => c.ID, c => new GridState.GridCell { Value = ShownValue(FieldValue(item, c.Bind.Split('.'))), Column = c });
				GridState.GridRow row = new GridState.GridRow(grid.KeyColumn == null ? null : cells[grid.KeyColumn].Value);
				foreach (KeyValuePair<string, GridState.GridCell> cell in cells)
					row.Cells[cell.Key] = cell.Value;
				grid.BoundRows.Add(row);
			}
		}

		/// <summary>A date left empty (the component's DateTime.MinValue) is shown empty.</summary>
		private static object ShownValue(object value)
		{
			return value is DateTime && (DateTime)value == DateTime.MinValue ? "" : value;
		}

		/// <summary>The value at the end of a path of properties ("Component.Field": the component's own field); null where the path meets null.</summary>
		private static object FieldValue(object target, IEnumerable<string> path)
		{
			bool first = true;
			foreach (string name in path)
			{
				if (target == null)
					return null;
				PropertyInfo property = target.GetType().GetProperty(name);
				// after the start, a field the class keeps under another name for its interface ("ApplicationType" of an application type)
				if (property == null && !(first && name == target.GetType().Name))
					property = target.GetType().GetInterfaces().Select(i => i.GetProperty(name)).FirstOrDefault(p => p != null);
				first = false;
				if (property == null && name == target.GetType().Name)
					continue;
				target = property.GetValue(target, null);
			}
			return target;
		}

		internal static void Bind(VisualApplet applet, ControlInfo info, bool toComponent)
		{
			string[] path = info.Field.Split('.');
			object target = FieldValue(applet.CompList.GetByID(info.Component), path.Take(path.Length - 1));
			if (target == null)
				return;
			PropertyInfo property = target.GetType().GetProperty(path[path.Length - 1]);
			IValueControl control = (IValueControl)info.Control;
			if (toComponent)
				property.SetValue(target, ToType(control.Value, property.PropertyType), null);
			else if (control is DropDownBox && property.PropertyType.IsEnum)
				control.Value = ((DropDownBox)control).Choices.FirstOrDefault(c => c.Replace(" ", "") == property.GetValue(target, null).ToString()) ?? property.GetValue(target, null);
			else
				control.Value = ShownValue(property.GetValue(target, null));
		}

		internal static object ToType(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			string text = value.ToString();
			if (text == "" && type.IsValueType)
				return Activator.CreateInstance(type);
			if (type.IsEnum)
				return Enum.Parse(type, text.Replace(" ", ""), true);
			return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>Prints the active view: its controls and values, tree nodes and grid rows.</summary>
		private void Show()
		{
			VisualApplet applet = Current();
			Print("Applet " + applet.GetType().Name + (applet.View == null ? "" : ", view " + applet.View.Url));
			if (applet.View == null)
				return;
			string container = null;
			foreach (ControlInfo info in applet.View.Items)
			{
				if (info.Container != container && info.Container != null)
					Print(info.Container + ": " + applet.View.Swapped[info.Container]);
				container = info.Container;
				System.Web.UI.Control control = info.Control;
				if (control is Tree)
				{
					Print(control.ID + ":");
					ShowNodes((Tree)control, null, "  ");
				}
				else if (control is Grid)
				{
					Print(control.ID + ":");
					foreach (GridState.GridRow row in ((Grid)control).Rows)
						Print("  " + row.Key + ": " + string.Join(", ", row.Cells.Keys.Select(c => c + "=" + row.Cells[c].Value)));
				}
				else if (!control.Visible)
				{
				}
				else if (control is DropDownBox)
				{
					Print(control.ID + " = " + ((DropDownBox)control).Value + " [" + string.Join(", ", ((DropDownBox)control).Choices) + "]");
				}
				else if (control is IValueControl && control.Visible)
				{
					Print(control.ID + " = " + ((IValueControl)control).Value + (control is System.Web.UI.WebControls.WebControl && !((System.Web.UI.WebControls.WebControl)control).Enabled ? " (disabled)" : ""));
				}
			}
		}

		private void ShowNodes(Tree tree, string parentId, string indent)
		{
			foreach (TreeNodeWeb node in tree.Nodes.Where(n => n.ParentId == parentId))
			{
				Print(indent + node.Id + " \"" + node.Text + "\"" + (node.NoMoreNodes ? " (no more nodes)" : ""));
				ShowNodes(tree, node.Id, indent + "  ");
			}
		}
		#endregion
	}
}
