namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of a hearing result group (a filter group) to a hearing type in it.
	/// </summary>
	public interface IHearingTypeGroupLink : IBusinessComponent
	{
		/// <summary>
		/// Never null: on first read a new FilterGroup is made and kept, and later reads return the
		/// same one.
		/// </summary>
		IFilterGroup FilterGroup { get; }
		IPlanHearingType HearingType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingTypeGroupLink component.
	/// </summary>
	public class HearingTypeGroupLink : BusinessComponent, IHearingTypeGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IPlanHearingType m_HearingType;

		/// <summary>The key of the link.</summary>
		public int HearingTypeGroupLinkKey { get; set; }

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

		/// <summary>The hearing type in it.</summary>
		public IPlanHearingType HearingType
		{
			get
			{
				if (m_HearingType == null)
					m_HearingType = new PlanHearingType();
				return m_HearingType;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its hearing type. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// A key of 0 means the link is looked up by its filter group and hearing type. Any
			// other key is loaded as it stands.
			if (HearingTypeGroupLinkKey == 0)
			{
				HearingTypeGroupLinkCollection links = new HearingTypeGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.HearingType = HearingType.HearingTypeKey;
				// The zero tests must come before the load. With either key at 0, the collection
				// drops that condition, loads links of every group or every type, and the first of
				// those would be taken. When several links share the pair, the first one loaded is
				// used.
				if (links.FilterGroup == 0 || links.HearingType == 0 || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				HearingTypeGroupLinkKey = links[0].HearingTypeGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to hearing types.
	/// </summary>
	public interface IHearingTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingTypeGroupLinkCollection component.
	/// </summary>
	public class HearingTypeGroupLinkCollection : BusinessComponentCollection<HearingTypeGroupLink>, IHearingTypeGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The key of the hearing type whose links are loaded; 0: of every one.</summary>
		public int HearingType { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="HearingType"/>, where set.</summary>
		public override Result Load()
		{
			// Example: FilterGroup 3 and HearingType 7 give "FilterGroup = 3 AND HearingType = 7".
			// When both are 0 the filter is null, which loads every link.
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (HearingType != 0)
				filter += (filter == "" ? "" : " AND ") + "HearingType = " + HearingType;
			return Load(filter == "" ? null : filter, null);
		}
	}
}
