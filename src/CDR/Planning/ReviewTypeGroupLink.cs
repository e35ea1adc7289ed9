namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of a review result group (a filter group) to a review type in it.
	/// </summary>
	public interface IReviewTypeGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IReviewType ReviewType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewTypeGroupLink component.
	/// </summary>
	public class ReviewTypeGroupLink : BusinessComponent, IReviewTypeGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IReviewType m_ReviewType;

		/// <summary>The key of the link.</summary>
		public int ReviewTypeGroupLinkKey { get; set; }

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

		/// <summary>The review type in it.</summary>
		public IReviewType ReviewType
		{
			get
			{
				if (m_ReviewType == null)
					m_ReviewType = new ReviewType();
				return m_ReviewType;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its review type. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// A key of 0 means none is set, so the link is first looked up by its filter group and
			// review type.
			if (ReviewTypeGroupLinkKey == 0)
			{
				ReviewTypeGroupLinkCollection links = new ReviewTypeGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.ReviewType = ReviewType.ReviewTypeKey;
				// Both keys are required. Without one, the collection would drop that condition
				// and match links of any group or type. A failed load is also reported as
				// NoDataFound.
				if (links.FilterGroup == 0 || links.ReviewType == 0 || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				// Only the first match is taken. Several links of the same pair are not told
				// apart.
				ReviewTypeGroupLinkKey = links[0].ReviewTypeGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to review types.
	/// </summary>
	public interface IReviewTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewTypeGroupLinkCollection component.
	/// </summary>
	public class ReviewTypeGroupLinkCollection : BusinessComponentCollection<ReviewTypeGroupLink>, IReviewTypeGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The key of the review type whose links are loaded; 0: of every one.</summary>
		public int ReviewType { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="ReviewType"/>, where set.</summary>
		public override Result Load()
		{
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			// Any non-zero key, negative ones too, becomes a condition, unlike the
			// greater-than-zero checks of the other collections.
			if (ReviewType != 0)
				filter += (filter == "" ? "" : " AND ") + "ReviewType = " + ReviewType;
			// With neither key set, a null filter loads every link.
			return Load(filter == "" ? null : filter, null);
		}
	}
}
