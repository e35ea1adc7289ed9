namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of an inspection result group (a filter group) to an inspection type in it.
	/// </summary>
	public interface IInspectionTypeGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IInspectionType InspectionType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionTypeGroupLink component.
	/// </summary>
	public class InspectionTypeGroupLink : BusinessComponent, IInspectionTypeGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IInspectionType m_InspectionType;

		/// <summary>The key of the link.</summary>
		public int InspectionTypeGroupLinkKey { get; set; }

		/// <summary>The filter group.</summary>
		public IFilterGroup FilterGroup
		{
			get
			{
				// There is no setter, so the filter group's and inspection type's keys are set
				// through these lazily created instances.
				if (m_FilterGroup == null)
					m_FilterGroup = new FilterGroup();
				return m_FilterGroup;
			}
		}

		/// <summary>The inspection type in it.</summary>
		public IInspectionType InspectionType
		{
			get
			{
				if (m_InspectionType == null)
					m_InspectionType = new InspectionType();
				return m_InspectionType;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its inspection type. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			if (InspectionTypeGroupLinkKey == 0)
			{
				InspectionTypeGroupLinkCollection links = new InspectionTypeGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.InspectionType = InspectionType.InspectionTypeKey;
				// A zero key on either side returns NoDataFound before querying, because Load
				// would drop that condition and match links of any group or type. A failed load is
				// also reported as NoDataFound rather than as the failure.
				if (links.FilterGroup == 0 || links.InspectionType == 0 || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				// The first match is taken. The key is kept, so later loads go straight by key.
				InspectionTypeGroupLinkKey = links[0].InspectionTypeGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to inspection types.
	/// </summary>
	public interface IInspectionTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionTypeGroupLinkCollection component.
	/// </summary>
	public class InspectionTypeGroupLinkCollection : BusinessComponentCollection<InspectionTypeGroupLink>, IInspectionTypeGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The key of the inspection type whose links are loaded; 0: of every one.</summary>
		public int InspectionType { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="InspectionType"/>, where set.</summary>
		public override Result Load()
		{
			// Only a 0 key is skipped. Example: FilterGroup 3 and InspectionType 0 give
			// "FilterGroup = 3", and both 0 give a null filter that loads all links.
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (InspectionType != 0)
				filter += (filter == "" ? "" : " AND ") + "InspectionType = " + InspectionType;
			return Load(filter == "" ? null : filter, null);
		}
	}
}
