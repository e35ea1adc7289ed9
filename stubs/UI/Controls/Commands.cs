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

		public override void Apply(System.Web.UI.Control control)
		{
			m_Node.ParentId = m_ParentId;
			((Tree)control).Nodes.Add(m_Node);
		}

		public override string ToString()
		{
			return "AddTreeNode " + ControlId + " " + m_ParentId + " " + m_Node.Id + " \"" + m_Node.Text + "\"";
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
}
