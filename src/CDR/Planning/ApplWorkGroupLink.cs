namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of an occupancy group to a work group: the occupancy types of the occupancy group are
	/// allowed for the work types of the work group.
	/// </summary>
	public interface IApplWorkGroupLink : IBusinessComponent
	{
		IFilterGroup WorkOccGroup { get; }
		IFilterGroup ApplWorkGroup { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplWorkGroupLink component.
	/// </summary>
	public class ApplWorkGroupLink : BusinessComponent, IApplWorkGroupLink
	{
		private IFilterGroup m_WorkOccGroup;
		private IFilterGroup m_ApplWorkGroup;

		/// <summary>The key of the link.</summary>
		public int ApplWorkGroupLinkKey { get; set; }

		/// <summary>The occupancy group.</summary>
		public IFilterGroup WorkOccGroup
		{
			get
			{
				// Created empty on first read, so the getter never returns null and callers can
				// set the group's key through it.
				if (m_WorkOccGroup == null)
					m_WorkOccGroup = new FilterGroup();
				return m_WorkOccGroup;
			}
		}

		/// <summary>The work group.</summary>
		public IFilterGroup ApplWorkGroup
		{
			get
			{
				if (m_ApplWorkGroup == null)
					m_ApplWorkGroup = new FilterGroup();
				return m_ApplWorkGroup;
			}
		}

		/// <summary>Adds the link; a work group entered by its name is looked up for its key.</summary>
		public override Result Add()
		{
			// Only the work group is looked up by name. The occupancy group must already carry its
			// key.
			if (ApplWorkGroup.FilterGroupKey == 0 && !string.IsNullOrEmpty(ApplWorkGroup.Name))
			{
				Result result = ApplWorkGroup.LoadByID();
				// A failed or empty lookup gives error 100 naming the group, and the link is not
				// added.
				if (!result.IsSuccess || result.IsNoDataFound)
					return new Result(100L, ResultSeverity.Error, "Invalid group " + ApplWorkGroup.Name + ".");
			}
			return base.Add();
		}

		/// <summary>Loads the link of its occupancy group to its work group. NoDataFound when there is none.</summary>
		public Result Load()
		{
			// With no key, the link is found through the two group keys it joins.
			if (ApplWorkGroupLinkKey == 0)
			{
				ApplWorkGroupLinkCollection links = new ApplWorkGroupLinkCollection();
				links.WorkOccGroup = WorkOccGroup.FilterGroupKey;
				links.ApplWorkGroup = ApplWorkGroup.FilterGroupKey;
				// The || stops before any query when either key is 0. A failed load or no rows
				// gives NoDataFound.
				if (links.WorkOccGroup == 0 || links.ApplWorkGroup == 0 || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				ApplWorkGroupLinkKey = links[0].ApplWorkGroupLinkKey;
			}
			// A key already held is loaded directly, with no lookup by the groups.
			return LoadByKey();
		}
	}

	/// <summary>
	/// The links of an occupancy group to work groups, or of a work group to occupancy groups.
	/// </summary>
	public interface IApplWorkGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int WorkOccGroup { get; set; }
		int ApplWorkGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplWorkGroupLinkCollection component.
	/// </summary>
	public class ApplWorkGroupLinkCollection : BusinessComponentCollection<ApplWorkGroupLink>, IApplWorkGroupLinkCollection
	{
		/// <summary>The key of the occupancy group whose links are loaded; 0: of every one.</summary>
		public int WorkOccGroup { get; set; }

		/// <summary>The key of the work group whose links are loaded; 0: of every one.</summary>
		public int ApplWorkGroup { get; set; }

		/// <summary>Loads the links of <see cref="WorkOccGroup"/> and <see cref="ApplWorkGroup"/>, where set.</summary>
		public override Result Load()
		{
			// For example, occupancy group 7 and work group 3 give "WorkOccGroup = 7 AND
			// ApplWorkGroup = 3". Both 0 give a null filter, which loads all links.
			string filter = WorkOccGroup == 0 ? "" : "WorkOccGroup = " + WorkOccGroup;
			if (ApplWorkGroup != 0)
				filter += (filter == "" ? "" : " AND ") + "ApplWorkGroup = " + ApplWorkGroup;
			return Load(filter == "" ? null : filter, null);
		}
	}
}
