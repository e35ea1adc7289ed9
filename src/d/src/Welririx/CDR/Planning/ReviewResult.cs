namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A review result: what a review of an application found. Kept by its code, which is its key;
	/// filter groups say which review results may be picked.
	/// </summary>
	public interface IReviewResult : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewResult component.
	/// </summary>
	public class ReviewResult : BusinessComponent, IReviewResult
	{
		/// <summary>The key is the code.</summary>
		protected override string KeyField
		{
			get { return "Code"; }
		}

		/// <summary>The code of the review result (its key).</summary>
		public string Code { get; set; }

		/// <summary>What the code means.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the code may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The date from which the code may no longer be used.</summary>
		public DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// The review results, all of them or those that match criteria.
	/// </summary>
	public interface IReviewResultCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result Add(object component);
		Result Clear();
		Result FindByKey(object key, ref IComponent component);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewResultCollection component.
	/// </summary>
	public class ReviewResultCollection : BusinessComponentCollection<ReviewResult>, IReviewResultCollection
	{
		/// <summary>Adds a review result to the list.</summary>
		public Result Add(object component)
		{
			return Add((ReviewResult)component);
		}

		/// <summary>Empties the list.</summary>
		public new Result Clear()
		{
			base.Clear();
			return Result.Success;
		}

		/// <summary>The review result of a code in the list, into <paramref name="component"/> (null when there is none).</summary>
		public Result FindByKey(object key, ref IComponent component)
		{
			component = null;
			foreach (ReviewResult code in m_Items)
			{
				if (code.Code == Convert.ToString(key))
				{
					component = code;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}
	}
}
