namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of a work group (a filter group) to a work type it allows.
	/// </summary>
	public interface IWorkTypeGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IWorkType WorkType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.WorkTypeGroupLink component.
	/// </summary>
	public class WorkTypeGroupLink : BusinessComponent, IWorkTypeGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IWorkType m_WorkType;

		/// <summary>The key of the link.</summary>
		public int WorkTypeGroupLinkKey { get; set; }

		/// <summary>The filter group.</summary>
		public IFilterGroup FilterGroup
		{
			get
			{
				if (m_FilterGroup == null)
					m_FilterGroup = new FilterGroup();
				return m_FilterGroup;
			}
		}

		/// <summary>The work type it allows.</summary>
		public IWorkType WorkType
		{
			get
			{
				if (m_WorkType == null)
					m_WorkType = new WorkType();
				return m_WorkType;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its work type. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// A key of 0 means the link is not yet identified, so it is looked up by its filter
			// group and work type.
			if (WorkTypeGroupLinkKey == 0)
			{
				WorkTypeGroupLinkCollection links = new WorkTypeGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.WorkType = WorkType.Code;
				// If either half of the pair is missing, no query is made. A load that fails is
				// also reported as NoDataFound rather than as its own error.
				if (links.FilterGroup == 0 || string.IsNullOrEmpty(links.WorkType) || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				// If several links share the pair, the first one loaded is used.
				WorkTypeGroupLinkKey = links[0].WorkTypeGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to work types.
	/// </summary>
	public interface IWorkTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.WorkTypeGroupLinkCollection component.
	/// </summary>
	public class WorkTypeGroupLinkCollection : BusinessComponentCollection<WorkTypeGroupLink>, IWorkTypeGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The code of the work type whose links are loaded; empty: of every one.</summary>
		public string WorkType { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="WorkType"/>, where set.</summary>
		public override Result Load()
		{
			// Group 0 adds no condition. Group 3 gives "FilterGroup = 3".
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (!string.IsNullOrEmpty(WorkType))
				filter += (filter == "" ? "" : " AND ") + "WorkType = " + IDOperativeByCommonID.Literal(WorkType);
			// With neither group nor type set, the filter is null and every link is loaded.
			return Load(filter == "" ? null : filter, null);
		}
	}
}
