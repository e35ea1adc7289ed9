namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;

	/// <summary>
	/// A detail type of a review type: a page of details (its class) shown for reviews of
	/// the type when its add-on condition allows, under an access item of its own.
	/// </summary>
	public interface IReviewDetailType : IBusinessComponent
	{
		int ReviewDetailTypeKey { get; set; }
		IReviewType ReviewType { get; }
		string Description { get; set; }
		string ClassName { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewDetailType component.
	/// </summary>
	public class ReviewDetailType : BusinessComponent, IReviewDetailType
	{
		private IReviewType m_ReviewType;
		private IEventHandler m_AddOnConditionFormula;
		private IAccessItem m_AccessItem;

		/// <summary>The key of the detail type.</summary>
		public int ReviewDetailTypeKey { get; set; }

		/// <summary>The review type the details belong to.</summary>
		public IReviewType ReviewType
		{
			get
			{
				// Created empty on first read, so this never returns null. With no setter, the
				// review type is filled in through the returned object.
				if (m_ReviewType == null)
					m_ReviewType = new ReviewType();
				return m_ReviewType;
			}
		}

		/// <summary>The name of the detail type.</summary>
		public string Description { get; set; } = NullDefault.StringDefault;

		/// <summary>The class of the page of details.</summary>
		public string ClassName { get; set; } = NullDefault.StringDefault;

		/// <summary>The date from which the detail type may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the detail type may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The formula deciding whether the details are shown.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				// The formula is created empty on first read, never null, and is filled in place
				// because there is no setter.
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>The access item of the detail type.</summary>
		public IAccessItem AccessItem
		{
			get
			{
				// Created on first read in the same way, so every detail type has its own access
				// item object to fill in.
				if (m_AccessItem == null)
					m_AccessItem = new AccessItem();
				return m_AccessItem;
			}
		}
	}

	/// <summary>
	/// Detail types of review types: all of them, or those of one review type.
	/// </summary>
	public interface IReviewDetailTypeCollection : System.Collections.IEnumerable
	{
		int ReviewType { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IReviewDetailType detailType);
		Result Remove(IReviewDetailType detailType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IReviewDetailTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewDetailTypeCollection component.
	/// </summary>
	public class ReviewDetailTypeCollection : BusinessComponentCollection<ReviewDetailType>, IReviewDetailTypeCollection
	{
		/// <summary>The key of the review type whose detail types are loaded (0: any).</summary>
		public int ReviewType { get; set; }

		/// <summary>Loads the detail types of <see cref="ReviewType"/>, or all of them.</summary>
		public override Result Load()
		{
			// A key of 0 or below passes a null filter, which loads the detail types of every
			// review type rather than none. For example, key 12 gives the filter "ReviewType =
			// 12".
			return Load(ReviewType > 0 ? "ReviewType = " + ReviewType : null, null);
		}

		Result IReviewDetailTypeCollection.Add(IReviewDetailType detailType)
		{
			// Only a ReviewDetailType can be added through the interface. Any other implementation
			// fails the cast.
			return Add((ReviewDetailType)detailType);
		}

		Result IReviewDetailTypeCollection.Remove(IReviewDetailType detailType)
		{
			return Remove((ReviewDetailType)detailType);
		}

		Result IReviewDetailTypeCollection.CopyFrom(IReviewDetailTypeCollection source)
		{
			// The source must be a ReviewDetailTypeCollection for the cast to succeed.
			return CopyFrom((ReviewDetailTypeCollection)source);
		}
	}
}
