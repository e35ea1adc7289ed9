namespace Welririx.CDR.Planning
{
	using Welririx.Core.Business;

	/// <summary>
	/// The details of a review: the values entered on the page of one of its detail types. The pages
	/// made for detail types keep their values through it.
	/// </summary>
	public interface IReviewDetail : IBusinessComponent
	{
		int ReviewDetailKey { get; set; }
		IReviewDetailType ReviewDetailType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewDetail component.
	/// </summary>
	public class ReviewDetail : BusinessComponent, IReviewDetail
	{
		private IReviewDetailType m_ReviewDetailType;

		/// <summary>The key of the details.</summary>
		public int ReviewDetailKey { get; set; }

		/// <summary>The detail type whose page the details were entered on.</summary>
		public IReviewDetailType ReviewDetailType
		{
			get
			{
				// Created empty on first read, so this never returns null. With no setter, callers
				// fill in the returned detail type in place.
				if (m_ReviewDetailType == null)
					m_ReviewDetailType = new ReviewDetailType();
				return m_ReviewDetailType;
			}
		}
	}
}
