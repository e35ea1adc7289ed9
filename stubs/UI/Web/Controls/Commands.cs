// Stand-in for the Welririx platform: the commands an applet sends to its page.
namespace Welririx.UI.Web.Controls
{
	using System.Linq;

	/// <summary>A command for one control of the page; the host applies it and prints it.</summary>
	public abstract class PageCommand
	{
		protected PageCommand(string controlId)
		{
			ControlId = controlId;
		}

		public string ControlId { get; private set; }

		/// <summary>Changes the control as the browser would.</summary>
		public abstract void Apply(System.Web.UI.Control control);
	}

	/// <summary>Removes the children of a tree node, to be listed again.</summary>
	public class CmdResetNode : PageCommand
	{
		private readonly string m_NodeId;

		public CmdResetNode(string treeId, string nodeId) : base(treeId)
		{
			m_NodeId = nodeId;
		}

		public override void Apply(System.Web.UI.Control control)
		{
			((Tree)control).RemoveChildren(m_NodeId);
		}

		public override string ToString()
		{
			return "ResetNode " + ControlId + " " + m_NodeId;
		}
	}

	/// <summary>Adds a node under a tree node.</summary>
	public class CmdAddTreeNode : PageCommand
	{
		private readonly string m_ParentId;
		private readonly TreeNodeWeb m_Node;

		public CmdAddTreeNode(string treeId, string parentId, TreeNodeWeb node) : base(treeId)
		{
			m_ParentId = parentId;
			m_Node = node;
		}

		/// <summary>Adds a node; <paramref name="expand"/>: the parent is shown open.</summary>
		public CmdAddTreeNode(string treeId, string parentId, TreeNodeWeb node, bool expand) : this(treeId, parentId, node)
		{
		}

		/// <summary>The node added (its context menu is given to it with it).</summary>
		public TreeNodeWeb Node
		{
			get { return m_Node; }
		}

		public override void Apply(System.Web.UI.Control control)
		{
			m_Node.ParentId = m_ParentId;
			((Tree)control).Nodes.RemoveAll(n => n.Id == m_Node.Id);
			((Tree)control).Nodes.Add(m_Node);
			// a node given a child has more nodes
			foreach (TreeNodeWeb parent in ((Tree)control).Nodes.Where(n => n.Id == m_ParentId))
				parent.NoMoreNodes = false;
		}

		public override string ToString()
		{
			return "AddTreeNode " + ControlId + " " + m_ParentId + " " + m_Node.Id + " \"" + m_Node.Text + "\"";
		}
	}

	/// <summary>Adds a node at the top of a tree.</summary>
	public class CmdAddRootTreeNode : CmdAddTreeNode
	{
		public CmdAddRootTreeNode(string treeId, TreeNodeWeb node) : base(treeId, null, node)
		{
		}

		public override string ToString()
		{
			return "AddRootTreeNode " + ControlId + " " + Node.Id + " \"" + Node.Text + "\"";
		}
	}

	/// <summary>Marks a tree node as having no child nodes.</summary>
	public class CmdNoMoreTreeNodes : PageCommand
	{
		private readonly string m_NodeId;

		public CmdNoMoreTreeNodes(string treeId, string nodeId) : base(treeId)
		{
			m_NodeId = nodeId;
		}

		public override void Apply(System.Web.UI.Control control)
		{
			TreeNodeWeb node = ((Tree)control).Nodes.FirstOrDefault(n => n.Id == m_NodeId);
			if (node != null)
				node.NoMoreNodes = true;
		}

		public override string ToString()
		{
			return "NoMoreTreeNodes " + ControlId + " " + m_NodeId;
		}
	}

	/// <summary>Takes a choice out of a drop-down box: the one the item name begins (item "Asset", choice "Assets").</summary>
	public class CmdRemoveDropDownSelection : PageCommand
	{
		private readonly string m_Choice;

		public CmdRemoveDropDownSelection(string dropDownId, string choice) : base(dropDownId)
		{
			m_Choice = choice;
		}

		public override void Apply(System.Web.UI.Control control)
		{
			((DropDownBox)control).Choices.RemoveAll(c => c.StartsWith(m_Choice, System.StringComparison.OrdinalIgnoreCase));
		}

		public override string ToString()
		{
			return "RemoveDropDownSelection " + ControlId + " " + m_Choice;
		}
	}

	/// <summary>Puts a user control into a container of the page.</summary>
	public class CmdSwapView : PageCommand
	{
		public CmdSwapView(string containerId, string url) : base(containerId)
		{
			Url = url;
		}

		public string Url { get; private set; }

		public override void Apply(System.Web.UI.Control control)
		{
		}

		public override string ToString()
		{
			return "SwapView " + ControlId + " " + Url;
		}
	}

	/// <summary>Gives a tree node its context menu.</summary>
	public class CmdAddTreeContextMenuCommands : PageCommand
	{
		private readonly string m_NodeId;
		private readonly MenuCommandCollection m_Commands;

		public CmdAddTreeContextMenuCommands(string treeId, string nodeId, bool replace, MenuCommandCollection commands) : base(treeId)
		{
			m_NodeId = nodeId;
			m_Commands = commands;
		}

		public override void Apply(System.Web.UI.Control control)
		{
			((Tree)control).Menus[m_NodeId] = m_Commands;
		}

		public override string ToString()
		{
			return "ContextMenu " + ControlId + " " + m_NodeId + " [" + string.Join(", ", m_Commands.Select(c => c.Text)) + "]";
		}
	}

	/// <summary>Takes a node and its children out of a tree.</summary>
	public class CmdTreeDeleteNode : PageCommand
	{
		private readonly string m_NodeId;

		public CmdTreeDeleteNode(string treeId, string nodeId) : base(treeId)
		{
			m_NodeId = nodeId;
		}

		public override void Apply(System.Web.UI.Control control)
		{
			((Tree)control).RemoveChildren(m_NodeId);
			((Tree)control).Nodes.RemoveAll(n => n.Id == m_NodeId);
		}

		public override string ToString()
		{
			return "DeleteTreeNode " + ControlId + " " + m_NodeId;
		}
	}

	/// <summary>Puts a new node in the place of a tree node.</summary>
	public class CmdTreeReplaceNode : PageCommand
	{
		private readonly string m_NodeId;
		private readonly TreeNodeWeb m_Node;

		public CmdTreeReplaceNode(string treeId, string nodeId, TreeNodeWeb node) : base(treeId)
		{
			m_NodeId = nodeId;
			m_Node = node;
		}

		public override void Apply(System.Web.UI.Control control)
		{
			Tree tree = (Tree)control;
			TreeNodeWeb old = tree.Nodes.FirstOrDefault(n => n.Id == m_NodeId);
			if (old == null)
				return;
			m_Node.ParentId = old.ParentId;
			tree.Nodes[tree.Nodes.IndexOf(old)] = m_Node;
		}

		public override string ToString()
		{
			return "ReplaceTreeNode " + ControlId + " " + m_NodeId + " " + m_Node.Id + " \"" + m_Node.Text + "\"";
		}
	}

	/// <summary>A command to the page (the name some applets give PageCommand).</summary>
	public abstract class Command : PageCommand
	{
		protected Command(string controlId) : base(controlId)
		{
		}
	}

	/// <summary>Disables (or enables) a button of the navigation bar of a modal window.</summary>
	public class CmdSetInternalButtonDisabled : Command
	{
		private readonly bool m_Disabled;

		public CmdSetInternalButtonDisabled(string buttonId, bool disabled) : base(buttonId)
		{
			m_Disabled = disabled;
		}

		public override void Apply(System.Web.UI.Control control)
		{
		}

		public override string ToString()
		{
			return "SetButtonDisabled " + ControlId + " " + m_Disabled;
		}
	}

	/// <summary>The answers a dialog window closes with.</summary>
	public enum DialogResult
	{
		None,
		OK,
		Cancel,
		Abort,
		Retry,
		Ignore,
		Yes,
		No
	}

	/// <summary>Puts the focus on a control.</summary>
	public class CmdSetFocus : PageCommand
	{
		public CmdSetFocus(string controlId) : base(controlId)
		{
		}

		public override void Apply(System.Web.UI.Control control)
		{
		}

		public override string ToString()
		{
			return "SetFocus " + ControlId;
		}
	}

	/// <summary>The kinds and buttons of message boxes.</summary>
	public class CmdShowMessageBox
	{
		public enum MessageBoxType
		{
			OK,
			YesNo,
			OK_Cancel
		}

		public enum MessageBoxButton
		{
			YES,
			NO,
			Yes = YES
		}
	}
}
