// Stand-in for the Welririx platform: the web controls of applet views, built on System.Web's.
namespace Welririx.UI.Web.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>A control whose value the applet reads and sets (GetControlValue, SetControlValue).</summary>
	public interface IValueControl
	{
		object Value { get; set; }
	}

	/// <summary>The page of an applet view.</summary>
	public class Page : Welririx.UI.Web.AppletPage
	{
		public string HeaderTitle { get; set; }
	}

	/// <summary>A page shown inside the info viewer.</summary>
	public class InfoViewerPage : Page
	{
	}

	public class EditBox : System.Web.UI.WebControls.TextBox, IValueControl
	{
		/// <summary>The field the box is bound to, and the moniker of its component (a lookup box).</summary>
		public string Bind { get; set; }
		public string Moniker { get; set; }
		public bool Required { get; set; }

		public object Value
		{
			get { return Text; }
			set { Text = value == null ? "" : value.ToString(); }
		}
	}

	public class HTMLComments : EditBox
	{
	}

	public class CheckBox : System.Web.UI.WebControls.CheckBox, IValueControl
	{
		public bool IsVisible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		public object Value
		{
			get { return Checked; }
			set { Checked = value is bool ? (bool)value : "true".Equals(Convert.ToString(value), StringComparison.OrdinalIgnoreCase); }
		}
	}

	/// <summary>An item that a page declares for a drop-down box.</summary>
	public class DropDownItem : System.Web.UI.Control
	{
		public string Text { get; set; }
		public string Value { get; set; }
	}

	public class DropDownBox : System.Web.UI.WebControls.WebControl, IValueControl
	{
		private string m_Value;

		/// <summary>The choices offered, comma separated in the markup.</summary>
		public List<string> Choices { get; private set; } = new List<string>();

		public string Items
		{
			set { Choices = value.Split(',').Select(s => s.Trim()).ToList(); }
		}

		/// <summary>Offers one more choice.</summary>
		public void AddItem(DropDownItem item)
		{
			Choices.Add(item.Value ?? item.Text);
		}

		public string DefaultValue
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public object Value
		{
			get { return m_Value; }
			set { m_Value = value == null ? null : value.ToString(); }
		}
	}

	public class GroupBox : System.Web.UI.WebControls.Panel
	{
	}

	public class NavigationBar : System.Web.UI.WebControls.WebControl
	{
		/// <summary>The buttons of the bar (Save, Cancel, ...).</summary>
		public List<MenuCommand> Items { get; } = new List<MenuCommand> { new MenuCommand("Save", "Save"), new MenuCommand("Cancel", "Cancel") };
	}

	public class Button : System.Web.UI.WebControls.Button
	{
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}

	public class UserControlContainer : System.Web.UI.WebControls.PlaceHolder
	{
		/// <summary>The moniker of the child applet the container holds (markup); the host opens it with the view.</summary>
		public string Applet { get; set; }

		/// <summary>The child applet the container holds.</summary>
		internal Welririx.UI.Web.VisualApplet Child { get; set; }
	}

	/// <summary>A column of a grid: its id and the field path it binds.</summary>
	public class GridColumn : System.Web.UI.Control
	{
		public string Bind { get; set; }

		/// <summary>The other name by which the applet finds the column's cells (GetByInternalColumnID).</summary>
		public string InternalColumnID { get; set; }
	}

	/// <summary>What the user did on a grid: the row selected and the rows added, changed or deleted.</summary>
	public class GridState
	{
		/// <summary>A cell of a grid row, with the column it is in.</summary>
		public class GridCell
		{
			public object Value { get; set; }
			public GridColumn Column { get; set; }
		}

		/// <summary>The cells of a row by column id, in column order.</summary>
		public class GridCellCollection : IEnumerable<GridCell>
		{
			private readonly List<KeyValuePair<string, GridCell>> m_Cells = new List<KeyValuePair<string, GridCell>>();

			public GridCell this[string id]
			{
				get { return m_Cells.Where(c => c.Key == id).Select(c => c.Value).FirstOrDefault(); }
				set
				{
					m_Cells.RemoveAll(c => c.Key == id);
					if (value.Column == null)
						value.Column = new GridColumn { ID = id, Bind = id };
					m_Cells.Add(new KeyValuePair<string, GridCell>(id, value));
				}
			}

			/// <summary>The cell of the column whose internal id is <paramref name="id"/>; failing that, of the column of that id.</summary>
			public GridCell GetByInternalColumnID(string id)
			{
				return m_Cells.Where(c => c.Value.Column.InternalColumnID == id).Select(c => c.Value).FirstOrDefault() ?? this[id];
			}

			/// <summary>The cell at a position.</summary>
			public GridCell this[int index]
			{
				get { return m_Cells[index].Value; }
			}

			public bool ContainsKey(string id)
			{
				return m_Cells.Any(c => c.Key == id);
			}

			public IEnumerable<string> Keys
			{
				get { return m_Cells.Select(c => c.Key); }
			}

			public IEnumerator<GridCell> GetEnumerator()
			{
				return m_Cells.Select(c => c.Value).GetEnumerator();
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>A grid row: its key and its cells by column id.</summary>
		public class GridRow
		{
			public GridRow(object key)
			{
				Key = key;
			}

			public object Key { get; private set; }
			public GridCellCollection Cells { get; } = new GridCellCollection();
		}

		/// <summary>The columns of a grid, by index or id.</summary>
		public class GridColumnCollection : List<GridColumn>
		{
			public GridColumn this[string id]
			{
				get { return Find(c => c.ID == id); }
			}
		}

		public object SelectedKey { get; set; }
		public List<GridRow> AddedRows { get; private set; } = new List<GridRow>();
		public List<GridRow> UpdatedRows { get; private set; } = new List<GridRow>();
		public List<object> DeletedKeys { get; private set; } = new List<object>();

		internal Grid Grid { get; set; }

		/// <summary>The id of the grid.</summary>
		public string ID
		{
			get { return Grid == null ? null : Grid.ID; }
		}

		/// <summary>The collection the grid is bound to.</summary>
		public string Bind
		{
			get { return Grid == null ? null : Grid.Bind; }
		}

		/// <summary>The columns of the grid.</summary>
		public GridColumnCollection Columns
		{
			get { return Grid == null ? new GridColumnCollection() : Grid.GridColumns; }
		}

		/// <summary>The rows whose key is the selected key.</summary>
		public List<GridRow> SelectedRows
		{
			get { return Grid == null || SelectedKey == null ? new List<GridRow>() : Grid.Rows.Where(r => Convert.ToString(r.Key) == Convert.ToString(SelectedKey)).ToList(); }
		}

		/// <summary>Asks for the grid to be shown again from its data.</summary>
		public Welririx.Core.Result Refresh(bool reload = true)
		{
			return Welririx.Core.Result.Success;
		}

		/// <summary>Takes the user's additions, changes and deletions as done (a handler still going through them goes on).</summary>
		public Welririx.Core.Result AcceptEdits()
		{
			AddedRows = new List<GridRow>();
			UpdatedRows = new List<GridRow>();
			DeletedKeys = new List<object>();
			return Welririx.Core.Result.Success;
		}

		/// <summary>Sets a cell of a row ("_EDITOR_RECORD_": the row the user is adding or editing) to a value.</summary>
		public void SetCellValue(string row, GridColumn column, object value)
		{
			Grid.SetCellValue(row, column, value);
		}

		public void ClearData()
		{
			Grid.ClearData();
		}

		public string AddRow()
		{
			return Grid.AddRow();
		}

		public void SetCellData(string row, string column, object value)
		{
			Grid.SetCellData(row, column, value);
		}

		public void SetCellValueList(string row, string column, System.Collections.Specialized.ListDictionary choices, string value)
		{
			Grid.SetCellValueList(row, column, choices, value);
		}

		/// <summary>The component of a collection whose key is <paramref name="key"/>.</summary>
		public Welririx.Core.Result FindSelectedComponent(object key, System.Collections.IEnumerable collection, out Welririx.Core.Business.IComponent component)
		{
			component = collection.Cast<Welririx.Core.Business.BusinessComponent>().FirstOrDefault(c => Convert.ToString(c.KeyValue) == Convert.ToString(key));
			return component == null ? Welririx.Core.Result.NoDataFound : Welririx.Core.Result.Success;
		}

		/// <summary>Shows the rows of a table in the grid, in the place of its rows.</summary>
		public void AddData(System.Data.DataTable data)
		{
			Grid.AddData(data);
		}

		/// <summary>Shows the rows of a table in the grid: after its rows (append) or in their place.</summary>
		public void AddData(System.Data.DataTable data, bool append)
		{
			if (append && Grid.Data != null)
				Grid.Data.Merge(data);
			else
				Grid.AddData(data);
		}

		/// <summary>The key of the row selected.</summary>
		public override string ToString()
		{
			return Convert.ToString(SelectedKey);
		}
	}

	/// <summary>A grid of rows, filled from a DataTable (AddData), from rows the applet adds (AddRow) or from the component collection it is bound to.</summary>
	public class Grid : System.Web.UI.WebControls.WebControl, IValueControl
	{
		/// <summary>The id of the row the user is adding or editing.</summary>
		public const string EditorRecord = "_EDITOR_RECORD_";

		private readonly GridState m_State = new GridState();
		private System.Data.DataTable m_Data;
		private readonly List<GridState.GridRow> m_AddedRows = new List<GridState.GridRow>();

		public Grid()
		{
			m_State.Grid = this;
		}

		internal System.Data.DataTable Data
		{
			get { return m_Data; }
		}

		/// <summary>The handler run when the user deletes a row, while its key is in DeletedKeys (markup).</summary>
		public string DeleteHandler { get; set; }

		/// <summary>The handlers run when the user adds or changes a row (markup); without them the applet's AddGridRows/UpdateGridRows run.</summary>
		public string AddHandler { get; set; }
		public string UpdateHandler { get; set; }

		/// <summary>The collection the grid is bound to (markup).</summary>
		public string Bind { get; set; }

		/// <summary>The rows of a bound grid, filled by the host.</summary>
		public List<GridState.GridRow> BoundRows { get; } = new List<GridState.GridRow>();

		/// <summary>The cells of the row the user is adding or editing, set by the applet (a picker's choice).</summary>
		public Dictionary<string, object> EditorValues { get; } = new Dictionary<string, object>();

		/// <summary>The columns of a bound grid and the fields they show: "gcA=FieldA,gcB=FieldB" in the markup.</summary>
		public string Columns { get; set; }

		/// <summary>The columns whose cell has a picker, a handler that fills it: "gcA=OnPickA,gcB=OnPickB" in the markup.</summary>
		public string Pickers { get; set; }

		/// <summary>Each column id with the handler of its picker.</summary>
		internal IEnumerable<KeyValuePair<string, string>> PickerHandlers
		{
			get
			{
				return (Pickers ?? "").Split(',').Select(c => c.Split('=')).Where(c => c.Length == 2)
					.Select(c => new KeyValuePair<string, string>(c[0].Trim(), c[1].Trim()));
			}
		}

		/// <summary>The internal ids of columns: "gcA=InternalA" in the markup; a column not in Columns is added for each.</summary>
		public string InternalColumnIDs { get; set; }

		/// <summary>The bound columns: each column id with the field path it shows.</summary>
		internal IEnumerable<KeyValuePair<string, string>> ColumnFields
		{
			get
			{
				return (Columns ?? "").Split(',').Select(c => c.Split('=')).Where(c => c.Length == 2)
					.Select(c => new KeyValuePair<string, string>(c[0].Trim(), c[1].Trim()));
			}
		}

		/// <summary>The columns as objects.</summary>
		internal GridState.GridColumnCollection GridColumns
		{
			get
			{
				GridState.GridColumnCollection columns = new GridState.GridColumnCollection();
				columns.AddRange(ColumnFields.Select(c => new GridColumn { ID = c.Key, Bind = c.Value }));
				foreach (string[] pair in (InternalColumnIDs ?? "").Split(',').Select(c => c.Split('=')).Where(c => c.Length == 2))
				{
					if (columns[pair[0].Trim()] == null)
						columns.Add(new GridColumn { ID = pair[0].Trim(), Bind = pair[0].Trim() });
					columns[pair[0].Trim()].InternalColumnID = pair[1].Trim();
				}
				return columns;
			}
		}

		/// <summary>Of a bound grid, the items shown: "Field.Path=Value" (markup); none: all of them.</summary>
		public string Filter { get; set; }

		/// <summary>The column whose value is a row's key.</summary>
		public string KeyColumn { get; set; }

		public string SortColumn { get; set; }
		public bool SortAscending { get; set; }
		public int AddAccessID { get; set; }
		public int EditAccessID { get; set; }
		public int DeleteAccessID { get; set; }

		public object Value
		{
			get { return m_State; }
			set { m_State.SelectedKey = value; }
		}

		/// <summary>Shows the rows of a table.</summary>
		public void AddData(System.Data.DataTable data)
		{
			m_Data = data;
		}

		/// <summary>Empties the grid.</summary>
		public void ClearData()
		{
			m_Data = null;
			m_AddedRows.Clear();
		}

		/// <summary>Adds an empty row; returns its id.</summary>
		public string AddRow()
		{
			string id = (m_AddedRows.Count + 1).ToString();
			m_AddedRows.Add(new GridState.GridRow(id));
			return id;
		}

		/// <summary>Sets a cell of a row added with AddRow; the key column's value becomes the row's key.</summary>
		public void SetCellData(string row, string column, object value)
		{
			int index = m_AddedRows.FindIndex(r => Convert.ToString(r.Key) == row);
			GridState.GridRow target = m_AddedRows[index];
			if (column == KeyColumn)
			{
				GridState.GridRow keyed = new GridState.GridRow(value);
				foreach (string id in target.Cells.Keys)
					keyed.Cells[id] = target.Cells[id];
				m_AddedRows[index] = target = keyed;
			}
			target.Cells[column] = new GridState.GridCell { Value = value, Column = GridColumns[column] };
		}

		/// <summary>Sets a cell of a row added with AddRow to one of a list of choices.</summary>
		public void SetCellValueList(string row, string column, System.Collections.Specialized.ListDictionary choices, string value)
		{
			SetCellData(row, column, value);
		}

		/// <summary>Sets a cell of a row; of the row being added or edited (EditorRecord), for the next row the user posts.</summary>
		public void SetCellValue(string row, GridColumn column, object value)
		{
			if (row == EditorRecord)
				EditorValues[column.ID] = value;
			else
				SetCellData(row, column.ID, value);
		}

		/// <summary>The rows shown.</summary>
		public IEnumerable<GridState.GridRow> Rows
		{
			get
			{
				if (m_AddedRows.Count > 0)
					return m_AddedRows;
				if (m_Data == null)
					return BoundRows;
				System.Data.DataView view = new System.Data.DataView(m_Data);
				if (SortColumn != null && m_Data.Columns.Contains(SortColumn))
					view.Sort = SortColumn;
				GridState.GridColumnCollection columns = GridColumns;
				return view.Cast<System.Data.DataRowView>().Select(r =>
				{
					GridState.GridRow row = new GridState.GridRow(r[KeyColumn ?? m_Data.Columns[0].ColumnName]);
					foreach (System.Data.DataColumn column in m_Data.Columns)
						row.Cells[column.ColumnName] = new GridState.GridCell { Value = r[column.ColumnName], Column = columns[column.ColumnName] };
					return row;
				}).ToList();
			}
		}
	}

	/// <summary>A node of a tree.</summary>
	public class TreeNodeWeb
	{
		public TreeNodeWeb(string id, string text)
		{
			Id = id;
			Text = text;
		}

		public string Id { get; private set; }

		/// <summary>The id of the node (its Id).</summary>
		public string NodeId
		{
			get { return Id; }
		}

		public string Text { get; set; }

		/// <summary>Whether the node is shown open when the tree is first shown.</summary>
		public bool IsInitiallyExpanded { get; set; }

		public string IconUrl { get; set; }
		public string ParentId { get; internal set; }
		public bool NoMoreNodes { get; internal set; }

		/// <summary>The node's context menu.</summary>
		public MenuCommandCollection ContextMenu { get; } = new MenuCommandCollection();

		/// <summary>Whether the node's children are shown in the order of their text.</summary>
		public bool IsSortedByText { get; set; }
	}

	/// <summary>What the user did last on a tree: the node acted on.</summary>
	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; } = Welririx.Core.NullDefault.StringDefault;

		/// <summary>The nodes selected, the last one selected last.</summary>
		public List<string> SelectedNodeIds { get; } = new List<string>();
	}

	/// <summary>A tree whose nodes the applet adds with commands.</summary>
	public class Tree : System.Web.UI.WebControls.WebControl, IValueControl
	{
		private readonly TreeSelectionState m_State = new TreeSelectionState();

		public List<TreeNodeWeb> Nodes { get; } = new List<TreeNodeWeb>();

		/// <summary>The context menus of nodes, by node id.</summary>
		public Dictionary<string, MenuCommandCollection> Menus { get; } = new Dictionary<string, MenuCommandCollection>();

		/// <summary>The handler run when a node is opened (markup).</summary>
		public string ExpandHandler { get; set; }

		/// <summary>The root nodes the page declares without children, ids separated by ";" (markup): opening one runs no handler.</summary>
		public string LeafNode { get; set; }

		/// <summary>The context menus of nodes declared by the page: "nodeId:Text=Handler;Text=Handler", several separated by "|".</summary>
		public string NodeMenu
		{
			set
			{
				foreach (string menu in value.Split('|'))
				{
					string[] parts = menu.Split(new[] { ':' }, 2);
					MenuCommandCollection commands = new MenuCommandCollection();
					foreach (string command in parts[1].Split(';'))
					{
						string[] pair = command.Split('=');
						commands.Add(new MenuCommand(pair[0].Trim(), pair[1].Trim()));
					}
					Menus[parts[0].Trim()] = commands;
				}
			}
		}

		/// <summary>The root nodes the page declares: "id" or "id:text", several separated by ";".</summary>
		public string RootNode
		{
			set
			{
				foreach (string node in value.Split(';'))
				{
					string[] parts = node.Split(':');
					Nodes.Add(new TreeNodeWeb(parts[0], parts.Length > 1 ? parts[1] : parts[0]));
				}
			}
		}

		public object Value
		{
			get { return m_State; }
			set
			{
				m_State.ActionNodeId = value == null ? Welririx.Core.NullDefault.StringDefault : value.ToString();
				m_State.SelectedNodeIds.Remove(m_State.ActionNodeId);
				m_State.SelectedNodeIds.Add(m_State.ActionNodeId);
			}
		}

		internal void RemoveChildren(string nodeId)
		{
			foreach (TreeNodeWeb child in Nodes.Where(n => n.ParentId == nodeId).ToList())
			{
				RemoveChildren(child.Id);
				Nodes.Remove(child);
			}
		}
	}

	/// <summary>A command of a context menu: its text, the handler it runs and the access it needs.</summary>
	public class MenuCommand
	{
		public MenuCommand(string text, string handler)
		{
			Text = text;
			Handler = handler;
		}

		public string Text { get; private set; }

		/// <summary>The handler of the applet that the command runs.</summary>
		public string Handler { get; private set; }

		/// <summary>The access id a user needs to see the command.</summary>
		public int ViewAccessId { get; set; }
	}

	/// <summary>The commands of a context menu.</summary>
	public class MenuCommandCollection : List<MenuCommand>
	{
	}
}
