namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of a review result group (a filter group) to a review result it allows.
	/// </summary>
	public interface IReviewResultGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IReviewResult ReviewResult { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewResultGroupLink component.
	/// </summary>
	public class ReviewResultGroupLink : BusinessComponent, IReviewResultGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IReviewResult m_ReviewResult;

		/// <summary>The key of the link.</summary>
		public int ReviewResultGroupLinkKey { get; set; }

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

		/// <summary>The review result it allows.</summary>
		public IReviewResult ReviewResult
		{
			get
			{
				if (m_ReviewResult == null)
					m_ReviewResult = new ReviewResult();
				return m_ReviewResult;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its review result. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// A key of 0 means none is set, so the link is first looked up by its two ends to
			// obtain a key.
			if (ReviewResultGroupLinkKey == 0)
			{
				ReviewResultGroupLinkCollection links = new ReviewResultGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.ReviewResult = ReviewResult.Code;
				// Both ends are required. Without one, the collection would drop that condition
				// and match links of any group or result. A failed load is also reported as
				// NoDataFound, not as its own error.
				if (links.FilterGroup == 0 || string.IsNullOrEmpty(links.ReviewResult) || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				// Only the first match is taken. Several links of the same pair are not told
				// apart.
				ReviewResultGroupLinkKey = links[0].ReviewResultGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to review results.
	/// </summary>
	public interface IReviewResultGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewResultGroupLinkCollection component.
	/// </summary>
	public class ReviewResultGroupLinkCollection : BusinessComponentCollection<ReviewResultGroupLink>, IReviewResultGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The code of the review result whose links are loaded; empty: of every one.</summary>
		public string ReviewResult { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="ReviewResult"/>, where set.</summary>
		public override Result Load()
		{
			// Each condition is added only when set and joined with AND. For example, group 5 and
			// code A give "FilterGroup = 5 AND ReviewResult = " followed by the literal of A.
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (!string.IsNullOrEmpty(ReviewResult))
				filter += (filter == "" ? "" : " AND ") + "ReviewResult = " + IDOperativeByCommonID.Literal(ReviewResult);
			// With neither set, a null filter loads every link.
			return Load(filter == "" ? null : filter, null);
		}
	}
}
