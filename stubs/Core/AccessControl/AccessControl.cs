// Stand-in for the Welririx platform: access control. Access groups are the nodes of the access
// tree; access items are the permissions filed under them. A virtual group repeats another
// group (its source group) elsewhere in the tree, with virtual items pointing to the source's items.
namespace Welririx.Core.AccessControl
{
	using System.Collections;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>A node of the access tree.</summary>
	public interface IAccessGroup : IBusinessComponent
	{
		int AccessGroupKey { get; set; }
	}

	/// <summary>The Welririx.Core.AccessControl.AccessGroup component.</summary>
	public class AccessGroup : BusinessComponent, IAccessGroup
	{
		public int AccessGroupKey { get; set; }

		/// <summary>The group a virtual group repeats.</summary>
		public int SourceGroupKey { get; set; }

		/// <summary>"Y" for a virtual group.</summary>
		public string IsVirtual { get; set; }
	}

	/// <summary>A permission filed under an access group.</summary>
	public interface IAccessItem : IBusinessComponent
	{
		int AccessId { get; set; }
		string AccessName { get; set; }
		IAccessGroup AccessGroup { get; set; }
		bool GroupPermission { get; set; }
		int SourceId { get; set; }
	}

	/// <summary>The Welririx.Core.AccessControl.AccessItem component.</summary>
	public class AccessItem : BusinessComponent, IAccessItem
	{
		private IAccessGroup m_AccessGroup;

		protected override string KeyField
		{
			get { return "AccessId"; }
		}

		public int AccessId { get; set; }
		public string AccessName { get; set; }

		/// <summary>The group the item is filed under.</summary>
		public IAccessGroup AccessGroup
		{
			get
			{
				if (m_AccessGroup == null)
					m_AccessGroup = new AccessGroup();
				return m_AccessGroup;
			}
			set { m_AccessGroup = value; }
		}

		/// <summary>Whether the item takes the permissions of its group.</summary>
		public bool GroupPermission { get; set; }

		/// <summary>For an item of a virtual group: the AccessId of the item it repeats.</summary>
		public int SourceId { get; set; }
	}

	public interface IAccessGroupCollection : IEnumerable
	{
		Result Load(DBOperativeCollection criteria);
	}

	/// <summary>The Welririx.Core.AccessControl.AccessGroupCollection component.</summary>
	public class AccessGroupCollection : BusinessComponentCollection<AccessGroup>, IAccessGroupCollection
	{
	}

	public interface IAccessItemCollection : IEnumerable
	{
		Result Load(DBOperativeCollection criteria);
	}

	/// <summary>The Welririx.Core.AccessControl.AccessItemCollection component.</summary>
	public class AccessItemCollection : BusinessComponentCollection<AccessItem>, IAccessItemCollection
	{
	}
}
