namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A review type whose reviews an at cost fee type is charged for.
	/// </summary>
	public interface IFeeReviewTypeLink : IBusinessComponent
	{
		IFeeType FeeType { get; }
		IReviewType ReviewType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeReviewTypeLink component.
	/// </summary>
	public class FeeReviewTypeLink : BusinessComponent, IFeeReviewTypeLink
	{
		private IFeeType m_FeeType;
		private IReviewType m_ReviewType;

		/// <summary>The key of the link.</summary>
		public int FeeReviewTypeLinkKey { get; set; }

		/// <summary>The at cost fee type.</summary>
		public IFeeType FeeType
		{
			get
			{
				// Created on first read and read-only. Set the fee type's key on the object
				// returned.
				if (m_FeeType == null)
					m_FeeType = new FeeType();
				return m_FeeType;
			}
		}

		/// <summary>The review type the fee is charged for.</summary>
		public IReviewType ReviewType
		{
			get
			{
				// Created on first read and read-only. Set the review type's key on the object
				// returned.
				if (m_ReviewType == null)
					m_ReviewType = new ReviewType();
				return m_ReviewType;
			}
		}
	}

	/// <summary>
	/// The review types of a fee type.
	/// </summary>
	public interface IFeeReviewTypeLinkCollection : System.Collections.IEnumerable
	{
		Result Add(IFeeReviewTypeLink link);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeReviewTypeLinkCollection component.
	/// </summary>
	public class FeeReviewTypeLinkCollection : BusinessComponentCollection<FeeReviewTypeLink>, IFeeReviewTypeLinkCollection
	{
		/// <summary>The key of the fee type whose review types are loaded.</summary>
		public int FeeType { get; set; }

		/// <summary>Loads the review types of <see cref="FeeType"/>.</summary>
		public override Result Load()
		{
			// Always filtered. A FeeType of 0 gives "[FeeType] = 0", not every link.
			return Load("[FeeType] = " + FeeType, null);
		}

		Result IFeeReviewTypeLinkCollection.Add(IFeeReviewTypeLink link)
		{
			// The cast throws for an IFeeReviewTypeLink of any other class.
			return Add((FeeReviewTypeLink)link);
		}
	}
}
