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
	}

	public class Button : System.Web.UI.WebControls.Button
	{
	}

	public class Label : System.Web.UI.WebControls.Label
	{
	}

	public class UserControlContainer : System.Web.UI.WebControls.PlaceHolder
	{
	}

	public class GridColumn : System.Web.UI.Control
	{
	}

	/// <summary>A cell of a grid row.</summary>
	public class GridCell
	{
		public object Value { get; set; }
	}

	/// <summary>A grid row: its key and its cells by column id.</summary>
	public class GridRow
	{
		public GridRow(object key)
		{
			Key = key;
		}

		public object Key { get; private set; }
		public Dictionary<string, GridCell> Cells { get; } = new Dictionary<string, GridCell>();
	}

	/// <summary>What the user did on a grid: the row selected and the rows added, changed or deleted.</summary>
	public class GridState
	{
		public object SelectedKey { get; set; }
		public List<GridRow> AddedRows { get; } = new List<GridRow>();
		public List<GridRow> UpdatedRows { get; } = new List<GridRow>();
		public List<object> DeletedKeys { get; } = new List<object>();

		internal Grid Grid { get; set; }

		/// <summary>Asks for the grid to be shown again from its data.</summary>
		public void Refresh(bool reload)
		{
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

	/// <summary>A grid of rows, filled from a DataTable (AddData) or from the component collection it is bound to.</summary>
	public class Grid : System.Web.UI.WebControls.WebControl, IValueControl
	{
		private readonly GridState m_State = new GridState();
		private System.Data.DataTable m_Data;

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

		/// <summary>The rows of a bound grid, filled by the host.</summary>
		public List<GridRow> BoundRows { get; } = new List<GridRow>();

		/// <summary>The columns of a bound grid and the fields they show: "gcA=FieldA,gcB=FieldB" in the markup.</summary>
		public string Columns { get; set; }

		/// <summary>The bound columns: each column id with the field path it shows.</summary>
		internal IEnumerable<KeyValuePair<string, string>> ColumnFields
		{
			get
			{
				return (Columns ?? "").Split(',').Select(c => c.Split('=')).Where(c => c.Length == 2)
					.Select(c => new KeyValuePair<string, string>(c[0].Trim(), c[1].Trim()));
			}
		}

		/// <summary>The column whose value is a row's key.</summary>
		public string KeyColumn { get; set; }

		public string SortColumn { get; set; }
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

		/// <summary>The rows shown.</summary>
		public IEnumerable<GridRow> Rows
		{
			get
			{
				if (m_Data == null)
					return BoundRows;
				System.Data.DataView view = new System.Data.DataView(m_Data);
				if (SortColumn != null && m_Data.Columns.Contains(SortColumn))
					view.Sort = SortColumn;
				return view.Cast<System.Data.DataRowView>().Select(r =>
				{
					GridRow row = new GridRow(r[KeyColumn ?? m_Data.Columns[0].ColumnName]);
					foreach (System.Data.DataColumn column in m_Data.Columns)
						row.Cells[column.ColumnName] = new GridCell { Value = r[column.ColumnName] };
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
		public string Text { get; set; }
		public string IconUrl { get; set; }
		public string ParentId { get; internal set; }
		public bool NoMoreNodes { get; internal set; }
	}

	/// <summary>What the user did last on a tree: the node acted on.</summary>
	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; } = Welririx.Core.NullDefault.StringDefault;
	}

	/// <summary>A tree whose nodes the applet adds with commands.</summary>
	public class Tree : System.Web.UI.WebControls.WebControl, IValueControl
	{
		private readonly TreeSelectionState m_State = new TreeSelectionState();

		public List<TreeNodeWeb> Nodes { get; } = new List<TreeNodeWeb>();

		/// <summary>The root node the page declares: "id" or "id:text".</summary>
		public string RootNode
		{
			set
			{
				string[] parts = value.Split(':');
				Nodes.Add(new TreeNodeWeb(parts[0], parts.Length > 1 ? parts[1] : parts[0]));
			}
		}

		public object Value
		{
			get { return m_State; }
			set { m_State.ActionNodeId = value == null ? Welririx.Core.NullDefault.StringDefault : value.ToString(); }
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
	}

	/// <summary>The commands of a context menu.</summary>
	public class MenuCommandCollection : List<MenuCommand>
	{
	}
}
