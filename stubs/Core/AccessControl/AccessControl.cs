// Stand-in for the Welririx platform: access control. Access groups are the nodes of the access
// tree; access items are the permissions filed under them. A virtual group repeats another
// group (its source group) elsewhere in the tree, with virtual items pointing to the source's items.
namespace Welririx.Core.AccessControl
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>A node of the access tree.</summary>
	public interface IAccessGroup : IBusinessComponent
	{
		int AccessGroupKey { get; set; }
		string AccessGroupName { get; set; }
		IAccessGroup AccessGroupParent { get; }
		int SourceGroupKey { get; set; }
		bool Display { get; set; }
		Result addAccessGrp(ref int accessId);
		Result UpdateAccessGroup();
		Result DeleteAccessGrp(int accessGroupKey);
	}

	/// <summary>The Welririx.Core.AccessControl.AccessGroup component.</summary>
	public class AccessGroup : BusinessComponent, IAccessGroup
	{
		private IAccessGroup m_AccessGroupParent;

		public int AccessGroupKey { get; set; }

		/// <summary>The name of the group, one step of an access path.</summary>
		public string AccessGroupName { get; set; }

		/// <summary>The group this one is filed under.</summary>
		public IAccessGroup AccessGroupParent
		{
			get
			{
				if (m_AccessGroupParent == null)
					m_AccessGroupParent = new AccessGroup();
				return m_AccessGroupParent;
			}
		}

		/// <summary>The group a virtual group repeats.</summary>
		public int SourceGroupKey { get; set; }

		/// <summary>"Y" for a virtual group.</summary>
		public string IsVirtual { get; set; }

		/// <summary>Whether the group is shown in the access tree.</summary>
		public bool Display { get; set; }

		/// <summary>Adds the group under its parent, with an access item of its own name (whose AccessId is the group's key where that id is free),
		/// and hands back the id of that item; a group with a source group repeats it, with a virtual item for each of the source's items.</summary>
		public Result addAccessGrp(ref int accessId)
		{
			IsVirtual = SourceGroupKey > 0 ? "Y" : null;
			Result result = Add();
			if (!result.IsSuccess)
				return result;
			AccessItem own = new AccessItem { AccessId = AccessGroupKey, AccessName = AccessGroupName };
			if (own.Exists())
				own.AccessId = 0;
			own.AccessGroup.AccessGroupKey = AccessGroupKey;
			result += own.Add();
			accessId = own.AccessId;
			if (SourceGroupKey > 0)
			{
				foreach (AccessItem source in Items(SourceGroupKey))
				{
					AccessItem item = new AccessItem { AccessName = source.AccessName, SourceId = source.AccessId, GroupPermission = source.GroupPermission };
					item.AccessGroup.AccessGroupKey = AccessGroupKey;
					result += item.Add();
				}
			}
			return result;
		}

		/// <summary>Saves the group's name and place.</summary>
		public Result UpdateAccessGroup()
		{
			return Update();
		}

		/// <summary>Deletes a group with its items and the groups under it.</summary>
		public Result DeleteAccessGrp(int accessGroupKey)
		{
			if (!new AccessGroup { AccessGroupKey = accessGroupKey }.Exists())
				return Result.NoDataFound;
			Result result = Result.Success;
			foreach (AccessGroup child in Children(accessGroupKey))
				result += DeleteAccessGrp(child.AccessGroupKey);
			foreach (AccessItem item in Items(accessGroupKey))
				result += item.Delete();
			AccessGroup group = new AccessGroup { AccessGroupKey = accessGroupKey };
			return result + group.Delete();
		}

		internal static IEnumerable<AccessGroup> Children(int parentKey)
		{
			return Select(typeof(AccessGroup), "AccessGroupParent = " + parentKey, null).Cast<AccessGroup>();
		}

		internal static IEnumerable<AccessItem> Items(int groupKey)
		{
			return Select(typeof(AccessItem), "AccessGroup = " + groupKey, null).Cast<AccessItem>();
		}

		/// <summary>The key of the group at the end of a path of group names from the top of the tree; 0 when there is none.</summary>
		internal static int GroupAt(IEnumerable<string> path)
		{
			int key = 0;
			foreach (string name in path)
			{
				AccessGroup group = Children(key).FirstOrDefault(g => string.Equals(g.AccessGroupName, name, System.StringComparison.OrdinalIgnoreCase));
				if (group == null)
					return 0;
				key = group.AccessGroupKey;
			}
			return key;
		}
	}

	/// <summary>A permission filed under an access group.</summary>
	public interface IAccessItem : IBusinessComponent
	{
		int AccessId { get; set; }
		string AccessName { get; set; }
		IAccessGroup AccessGroup { get; set; }
		bool GroupPermission { get; set; }
		int SourceId { get; set; }
		int AccessNameColumnLength { get; }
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

		/// <summary>The longest name an item may have.</summary>
		public int AccessNameColumnLength
		{
			get { return 50; }
		}
	}

	public interface IAccessGroupCollection : IEnumerable
	{
		Result Load(DBOperativeCollection criteria);
		Result CopyGroups(int sourceGroupKey, int destinationGroupKey, out int accessId);
	}

	/// <summary>The Welririx.Core.AccessControl.AccessGroupCollection component.</summary>
	public class AccessGroupCollection : BusinessComponentCollection<AccessGroup>, IAccessGroupCollection
	{
		/// <summary>Repeats the groups under a source group under another group, each a virtual group of its source; gives the access id of the last group's own item.</summary>
		public Result CopyGroups(int sourceGroupKey, int destinationGroupKey, out int accessId)
		{
			Result result = Result.Success;
			accessId = 0;
			foreach (AccessGroup source in AccessGroup.Children(sourceGroupKey))
			{
				AccessGroup copy = new AccessGroup { AccessGroupName = source.AccessGroupName, SourceGroupKey = source.AccessGroupKey, Display = source.Display };
				copy.AccessGroupParent.AccessGroupKey = destinationGroupKey;
				result += copy.addAccessGrp(ref accessId);
				int inner;
				result += CopyGroups(source.AccessGroupKey, copy.AccessGroupKey, out inner);
			}
			return result;
		}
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
