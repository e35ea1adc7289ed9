namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of a hearing result group (a filter group) to a hearing result it allows.
	/// </summary>
	public interface IHearingResultGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IPlanHearingResult HearingResult { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingResultGroupLink component.
	/// </summary>
	public class HearingResultGroupLink : BusinessComponent, IHearingResultGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IPlanHearingResult m_HearingResult;

		/// <summary>The key of the link.</summary>
		public int HearingResultGroupLinkKey { get; set; }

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

		/// <summary>The hearing result it allows.</summary>
		public IPlanHearingResult HearingResult
		{
			get
			{
				if (m_HearingResult == null)
					m_HearingResult = new PlanHearingResult();
				return m_HearingResult;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its hearing result. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// Without a key, the link is found by its two ends. Both must be set, and the first
			// match supplies the key.
			if (HearingResultGroupLinkKey == 0)
			{
				HearingResultGroupLinkCollection links = new HearingResultGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.HearingResult = HearingResult.Code;
				// A failed load is reported as NoDataFound as well, the same as a missing link.
				if (links.FilterGroup == 0 || string.IsNullOrEmpty(links.HearingResult) || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				HearingResultGroupLinkKey = links[0].HearingResultGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to hearing results.
	/// </summary>
	public interface IHearingResultGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingResultGroupLinkCollection component.
	/// </summary>
	public class HearingResultGroupLinkCollection : BusinessComponentCollection<HearingResultGroupLink>, IHearingResultGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The code of the hearing result whose links are loaded; empty: of every one.</summary>
		public string HearingResult { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="HearingResult"/>, where set.</summary>
		public override Result Load()
		{
			// Each part of the filter is added only when it is set. With neither set, the filter
			// is null and every link is loaded.
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (!string.IsNullOrEmpty(HearingResult))
				filter += (filter == "" ? "" : " AND ") + "HearingResult = " + IDOperativeByCommonID.Literal(HearingResult);
			return Load(filter == "" ? null : filter, null);
		}
	}
}
