// Stand-in for the Welririx platform: an open view. The host creates the view's code-behind
// class with its control fields, as ASP.NET's page parser would, reads the controls and
// bindings of its markup file (if the project ships one), and runs the page's init and load.
namespace Welririx.UI.Web
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Reflection.Emit;
	using System.Text.RegularExpressions;
	using System.Web.UI;
	using Welririx.UI.Web.Controls;

	/// <summary>A control of a view and what the markup says of it.</summary>
	internal class ControlInfo
	{
		public Control Control;
		public string Component;
		public string Field;
		public string Handler;

		/// <summary>The handler of the control's popup button (a lookup box, a grid's add button).</summary>
		public string PopupHandler;

		/// <summary>The container the control was swapped into; null for a control of the view itself.</summary>
		public string Container;
	}

	/// <summary>A view open in the browser.</summary>
	internal class View
	{
		private static ModuleBuilder s_Module;

		public View(Assembly project, string url)
		{
			Url = url;
			string name = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
			string markup = Markup(project, Path.GetFileName(url.Split('?')[0]));
			Match inherits = Regex.Match(markup ?? "", @"Inherits\s*=\s*""([^""]+)""");
			Type type = project.GetTypes().FirstOrDefault(t => typeof(Control).IsAssignableFrom(t) && (inherits.Success ? t.FullName == inherits.Groups[1].Value : string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)))
				?? typeof(Welririx.UI.Web.Controls.Page);
			Instance = (Control)Activator.CreateInstance(type.IsAbstract ? Concrete(type) : type);
			for (Type t = type; t != null && t.Assembly == project; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (typeof(Control).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(Instance) == null)
					{
						Control control = (Control)Activator.CreateInstance(field.FieldType);
						control.ID = field.Name;
						field.SetValue(Instance, control);
						Items.Add(new ControlInfo { Control = control });
					}
				}
			}
			ReadMarkup(markup);
			Invoke("OnInit");
			Invoke("OnLoad");
		}

		/// <summary>The user control in each container, by container id.</summary>
		public Dictionary<string, string> Swapped { get; } = new Dictionary<string, string>();

		/// <summary>Puts the controls of a user control into a container of the view, in the place of those it held; a null url empties the container.</summary>
		public void Swap(Assembly project, string containerId, string url)
		{
			RemoveContainer(containerId);
			if (url == null)
				return;
			View part = new View(project, url);
			int index = Items.FindIndex(i => i.Control.ID == containerId);
			foreach (ControlInfo info in part.Items)
				info.Container = info.Container ?? containerId;
			foreach (KeyValuePair<string, string> inner in part.Swapped)
				Swapped[inner.Key] = inner.Value;
			Items.InsertRange(index < 0 ? Items.Count : index + 1, part.Items);
			Swapped[containerId] = url;
		}

		private void RemoveContainer(string containerId)
		{
			foreach (ControlInfo info in Items.Where(i => i.Container == containerId).ToList())
			{
				if (Swapped.ContainsKey(info.Control.ID))
					RemoveContainer(info.Control.ID);
				Items.Remove(info);
			}
			Swapped.Remove(containerId);
		}

		public string Url { get; private set; }
		public Control Instance { get; private set; }
		public List<ControlInfo> Items { get; } = new List<ControlInfo>();

		public ControlInfo Info(string id)
		{
			return Items.FirstOrDefault(c => c.Control.ID == id);
		}

		public Control Find(string id)
		{
			ControlInfo info = Info(id);
			return info == null ? null : info.Control;
		}

		private void Invoke(string method)
		{
			typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Instance, new object[] { EventArgs.Empty });
		}

		/// <summary>The text of a view's markup file, which the project ships as a resource; null when it ships none.</summary>
		private static string Markup(Assembly project, string fileName)
		{
			string resource = project.GetManifestResourceNames().FirstOrDefault(n => string.Equals(n, fileName, StringComparison.OrdinalIgnoreCase));
			if (resource == null)
				return null;
			using (StreamReader reader = new StreamReader(project.GetManifestResourceStream(resource)))
				return reader.ReadToEnd();
		}

		/// <summary>Reads the tags with an id from the markup: &lt;wx:Type id="x" Component="c" Field="f" Handler="h" Property="value" /&gt;.</summary>
		private void ReadMarkup(string markup)
		{
			if (markup == null)
				return;
			foreach (Match tag in Regex.Matches(markup, @"<\w+:(\w+)\b([^>]*)>"))
			{
				Dictionary<string, string> attributes = Regex.Matches(tag.Groups[2].Value, @"(\w+)\s*=\s*""([^""]*)""")
					.Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value, StringComparer.OrdinalIgnoreCase);
				string id;
				if (!attributes.TryGetValue("id", out id))
					continue;
				ControlInfo info = Info(id);
				if (info == null)
				{
					Type type = typeof(Welririx.UI.Web.Controls.Page).Assembly.GetType("Welririx.UI.Web.Controls." + tag.Groups[1].Value, true);
					info = new ControlInfo { Control = (Control)Activator.CreateInstance(type) };
					info.Control.ID = id;
					Items.Add(info);
				}
				foreach (KeyValuePair<string, string> attribute in attributes)
				{
					switch (attribute.Key.ToLowerInvariant())
					{
						case "id":
						case "runat":
							break;
						case "component":
							info.Component = attribute.Value;
							break;
						case "field":
							info.Field = attribute.Value;
							break;
						case "handler":
							info.Handler = attribute.Value;
							break;
						case "popuphandler":
							info.PopupHandler = attribute.Value;
							break;
						default:
							PropertyInfo property = info.Control.GetType().GetProperty(attribute.Key);
							property.SetValue(info.Control, Convert.ChangeType(attribute.Value, property.PropertyType), null);
							break;
					}
				}
			}
		}

		/// <summary>A class deriving from an abstract code-behind class, as ASP.NET generates for a user control.</summary>
		private static Type Concrete(Type type)
		{
			if (s_Module == null)
				s_Module = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("Views"), AssemblyBuilderAccess.Run).DefineDynamicModule("Views");
			return s_Module.GetType(type.FullName + "_ascx") ?? s_Module.DefineType(type.FullName + "_ascx", TypeAttributes.Public, type).CreateType();
		}
	}
}
