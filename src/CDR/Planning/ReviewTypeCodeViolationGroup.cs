namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// The link of a review type to a code-violation group, for a period.
	/// </summary>
	public interface IReviewTypeCodeViolationGroup : IBusinessComponent
	{
		int ReviewTypeCodeViolationGroupKey { get; set; }
		IReviewType ReviewType { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewTypeCodeViolationGroup component.
	/// </summary>
	public class ReviewTypeCodeViolationGroup : BusinessComponent, IReviewTypeCodeViolationGroup
	{
		private IReviewType m_ReviewType;
		private ICodeViolationGroup m_CodeViolationGroup;

		/// <summary>The key of the link.</summary>
		public int ReviewTypeCodeViolationGroupKey { get; set; }

		/// <summary>The review type linked.</summary>
		public IReviewType ReviewType
		{
			get
			{
				if (m_ReviewType == null)
					m_ReviewType = new ReviewType();
				return m_ReviewType;
			}
			// The setter accepts null; the next read then creates a new empty review type.
			set { m_ReviewType = value; }
		}

		/// <summary>The code-violation group the review type is linked to (set by its code).</summary>
		public ICodeViolationGroup CodeViolationGroup
		{
			get
			{
				if (m_CodeViolationGroup == null)
					m_CodeViolationGroup = new CodeViolationGroup();
				return m_CodeViolationGroup;
			}
			// Null is accepted here as well; the next read creates a new empty group.
			set { m_CodeViolationGroup = value; }
		}

		/// <summary>The date from which the link holds.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the link holds.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>Loads the link whose key is set.</summary>
		public Result Load()
		{
			// Uses the key only, so ReviewTypeCodeViolationGroupKey must be set before calling.
			return LoadByKey();
		}

		/// <summary>
		/// Loads the link of the review type to the code-violation group of its code; NoDataFound
		/// (the key left as it was) when there is none.
		/// </summary>
		public override Result LoadByID()
		{
			// The group is resolved from its code first, because its key is the filter used below.
			Result result = FindGroup();
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			ReviewTypeCodeViolationGroupCollection found = new ReviewTypeCodeViolationGroupCollection();
			// A review type key of 0 drops this condition, so a link of any review type to the
			// group can match.
			found.ReviewType = ReviewType.ReviewTypeKey;
			found.CodeViolationGroup = CodeViolationGroup.CodeViolationGroupKey;
			result = found.Load();
			// Only the first match is taken. On no match, the link key stays as it was.
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				ReviewTypeCodeViolationGroupKey = found[0].ReviewTypeCodeViolationGroupKey;
				// Reloads this instance from the stored row, replacing the dates and ends set
				// before.
				result = LoadByKey();
			}
			return result;
		}

		/// <summary>Adds the link, to the group of the code set.</summary>
		public override Result Add()
		{
			// Add and Update run only once the group code has been found. Otherwise they return
			// the lookup's own result and write nothing.
			Result result = FindGroup();
			return result.IsSuccess && !result.IsNoDataFound ? base.Add() : result;
		}

		/// <summary>Writes the link, to the group of the code set.</summary>
		public override Result Update()
		{
			Result result = FindGroup();
			return result.IsSuccess && !result.IsNoDataFound ? base.Update() : result;
		}

		/// <summary>Takes the key of the group whose code is set.</summary>
		private Result FindGroup()
		{
			return CodeViolationGroup.LoadByID();
		}
	}

	/// <summary>
	/// Links of review types to code-violation groups.
	/// </summary>
	public interface IReviewTypeCodeViolationGroupCollection : System.Collections.IEnumerable
	{
		int ReviewType { get; set; }
		int CodeViolationGroup { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result LoadByAppType(int applicationTypeKey);
		void Clear();
		Result RemoveByKey(object key);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewTypeCodeViolationGroupCollection component.
	/// </summary>
	public class ReviewTypeCodeViolationGroupCollection : BusinessComponentCollection<ReviewTypeCodeViolationGroup>, IReviewTypeCodeViolationGroupCollection
	{
		/// <summary>The key of the review type whose links are loaded (0: any).</summary>
		public int ReviewType { get; set; }

		/// <summary>The key of the code-violation group whose links are loaded (0: any).</summary>
		public int CodeViolationGroup { get; set; }

		/// <summary>Loads the links matching the filters that are set.</summary>
		public override Result Load()
		{
			string filter = "";
			// Keys of 0 or below are ignored, and set conditions are joined with AND. For example,
			// review type 3 and group 9 give "ReviewType = 3 AND CodeViolationGroup = 9".
			if (ReviewType > 0)
				filter = "ReviewType = " + ReviewType;
			if (CodeViolationGroup > 0)
				filter += (filter.Length > 0 ? " AND " : "") + "CodeViolationGroup = " + CodeViolationGroup;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>Loads the links of the review types of an application type.</summary>
		public Result LoadByAppType(int applicationTypeKey)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			// The criterion follows the link through its review type to that type's application
			// type, matching the key given.
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewTypeCodeViolationGroup.ReviewType.ApplicationType", ComparisonOperator.Equal, applicationTypeKey));
			return Load(criteria);
		}
	}
}
