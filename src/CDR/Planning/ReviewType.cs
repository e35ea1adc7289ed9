namespace Welririx.CDR.Planning
{
	using System;
	using System.Globalization;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A type of review that applications of an application type go through, added to the
	/// process at a milestone (its add-on process state) when its add-on condition allows.
	/// </summary>
	public interface IReviewType : IBusinessComponent
	{
		int ReviewTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IApplicationType ApplicationType { get; set; }
		IApplicationProcessState AddOnProcessState { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IEventHandler AssignmentGroupFormula { get; }
		IReviewDetailTypeCollection ReviewDetailTypes { get; }
		string CheckCollectionConstraints();
		Result ValidateReviewType();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewType component.
	/// </summary>
	public class ReviewType : BusinessComponent, IReviewType
	{
		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_AddOnProcessState;
		private IEventHandler m_AddOnConditionFormula;
		private IEventHandler m_AssignmentGroupFormula;
		private ReviewDetailTypeCollection m_ReviewDetailTypes;

		/// <summary>The key of the review type.</summary>
		public int ReviewTypeKey { get; set; }

		/// <summary>The code of the review type.</summary>
		public string Code { get; set; }

		/// <summary>What the review is.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the type may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the type may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The application type the review type belongs to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
			// The setter accepts null; the next read then creates a new empty application type.
			set { m_ApplicationType = value; }
		}

		/// <summary>The milestone at which the review is added to an application.</summary>
		public IApplicationProcessState AddOnProcessState
		{
			get
			{
				if (m_AddOnProcessState == null)
					m_AddOnProcessState = new ApplicationProcessState();
				return m_AddOnProcessState;
			}
			set { m_AddOnProcessState = value; }
		}

		/// <summary>The formula deciding whether the review is added.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>The formula choosing the group the review is assigned to.</summary>
		public IEventHandler AssignmentGroupFormula
		{
			get
			{
				if (m_AssignmentGroupFormula == null)
					m_AssignmentGroupFormula = new Welririx.Core.EventHandler();
				return m_AssignmentGroupFormula;
			}
		}

		/// <summary>The detail types (pages of details) of the review type.</summary>
		public IReviewDetailTypeCollection ReviewDetailTypes
		{
			get
			{
				if (m_ReviewDetailTypes == null)
				{
					m_ReviewDetailTypes = new ReviewDetailTypeCollection();
					// Loaded once, on first read, with the key at that moment. A key set later
					// does not reload the list, and a key of 0 loads the detail types of every
					// review type.
					m_ReviewDetailTypes.ReviewType = ReviewTypeKey;
					m_ReviewDetailTypes.Load();
				}
				return m_ReviewDetailTypes;
			}
		}

		/// <summary>
		/// Loads the review type of the same code at the same milestone (the one its code names in the
		/// application type, else its key; key 1 or less: none) of the same application type;
		/// NoDataFound when there is none.
		/// </summary>
		public override Result LoadByID()
		{
			// The milestone key is resolved before the query, so a milestone given by code can
			// match.
			int milestone = ApplicationProcessState.KeyNamedIn(AddOnProcessState, Convert.ToInt32(ApplicationType.PrimaryKey));
			// Milestone keys of 1 or less mean no milestone and match rows that are NULL or at
			// most 1. For example, milestone 7 adds "AND AddOnProcessState = 7". A null code is
			// searched as an empty literal.
			return LoadFirst("ApplicationType = " + ApplicationType.PrimaryKey
				+ (milestone > 1 ? " AND AddOnProcessState = " + milestone : " AND (AddOnProcessState IS NULL OR AddOnProcessState <= 1)")
				+ " AND Code = " + IDOperativeByCommonID.Literal(Code ?? ""));
		}

		/// <summary>
		/// Looks for a current (not expired) review type of this code in this application type and
		/// takes its key; NoDataFound when there is none.
		/// </summary>
		public Result ValidateReviewType()
		{
			ReviewTypeCollection found = new ReviewTypeCollection();
			// A null primary key converts to 0. A value that is not numeric makes Convert.ToInt32
			// throw.
			Result result = found.LoadCurrent(Convert.ToInt32(ApplicationType.PrimaryKey), Code);
			// When several are current, the lowest key is taken, because LoadCurrent sorts by
			// ReviewTypeKey.
			if (result.IsSuccess && !result.IsNoDataFound)
				ReviewTypeKey = found[0].ReviewTypeKey;
			return result;
		}

		/// <summary>
		/// What still hangs on the review type, so that it cannot be deleted: its detail types and its
		/// links to code-violation groups. Empty when nothing does.
		/// </summary>
		public string CheckCollectionConstraints()
		{
			string message = "";
			// Reading ReviewDetailTypes here loads the list once, filtered by the key this object
			// has at that moment.
			if (ReviewDetailTypes.Count > 0)
				message += "Review type " + Code + " has " + ReviewDetailTypes.Count + " detail type(s). ";
			ReviewTypeCodeViolationGroupCollection groups = new ReviewTypeCodeViolationGroupCollection();
			// A key of 0 drops this condition, so the links of every review type are counted.
			groups.ReviewType = ReviewTypeKey;
			groups.Load();
			if (groups.Count > 0)
				message += "Review type " + Code + " is linked to " + groups.Count + " code violation group(s). ";
			// The closing sentence is added only when something was found, so an empty string
			// always means nothing hangs on the type.
			if (message.Length > 0)
				message += "It cannot be deleted.";
			return message;
		}

		/// <summary>Loads the first review type matching a filter.</summary>
		private Result LoadFirst(string filter)
		{
			ReviewTypeCollection found = new ReviewTypeCollection();
			Result result = found.LoadWhere(filter);
			// Success with no rows leaves the key unchanged and returns that result as it is.
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				ReviewTypeKey = found[0].ReviewTypeKey;
				// Reloads this instance from the key just taken, overwriting the fields used to
				// search.
				result = LoadByKey();
			}
			return result;
		}


		/// <summary>The filter of the types not expired today.</summary>
		internal static string Current
		{
			// The date is formatted with the invariant culture as month/day/four-digit year
			// between # marks, so the filter does not vary with the server's culture. A type
			// expiring today still counts as current.
			get { return "(ExpireDate IS NULL OR ExpireDate >= #" + ServerApplication.GetDateToday().ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#)"; }
		}
	}

	/// <summary>
	/// The review types of an application type, or of one milestone of it.
	/// </summary>
	public interface IReviewTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		int AddOnProcessState { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IReviewType reviewType);
		Result Remove(IReviewType reviewType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IReviewTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ReviewTypeCollection component.
	/// </summary>
	public class ReviewTypeCollection : BusinessComponentCollection<ReviewType>, IReviewTypeCollection
	{
		/// <summary>The key of the application type whose review types are loaded (0: any).</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the milestone whose review types are loaded (1 or less: any).</summary>
		public int AddOnProcessState { get; set; }

		/// <summary>Loads the review types matching the filters that are set.</summary>
		public override Result Load()
		{
			string filter = "";
			// Keys of 0 or below are ignored. The milestone is ignored at 1 or less, the same
			// bound LoadByID uses.
			if (ApplicationType > 0)
				filter = "ApplicationType = " + ApplicationType;
			if (AddOnProcessState > 1)
				filter += (filter.Length > 0 ? " AND " : "") + "AddOnProcessState = " + AddOnProcessState;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>Loads the current (not expired) review types of a code in an application type.</summary>
		internal Result LoadCurrent(int applicationType, string code)
		{
			// Sorted by ReviewTypeKey, so found[0] in ValidateReviewType is the lowest key.
			return Load("ApplicationType = " + applicationType + " AND Code = " + IDOperativeByCommonID.Literal(code ?? "") + " AND " + ReviewType.Current, "ReviewTypeKey");
		}

		/// <summary>
		/// The filter is passed on as is, with no ordering, so which row comes first is not fixed.
		/// </summary>
		internal Result LoadWhere(string filter)
		{
			return Load(filter, null);
		}

		Result IReviewTypeCollection.Add(IReviewType reviewType)
		{
			// Only a ReviewType can be added or removed through the interface; any other
			// implementation fails the cast.
			return Add((ReviewType)reviewType);
		}

		Result IReviewTypeCollection.Remove(IReviewType reviewType)
		{
			return Remove((ReviewType)reviewType);
		}

		/// <summary>Empties the list and leaves it as a new one would be: no application type, no milestone.</summary>
		void IReviewTypeCollection.Clear()
		{
			// The filters are reset only when Clear is called through the interface. Calling Clear
			// on the class keeps them, so a later Load stays narrowed.
			Clear();
			ApplicationType = 0;
			AddOnProcessState = 0;
		}

		Result IReviewTypeCollection.CopyFrom(IReviewTypeCollection source)
		{
			// The source must be a ReviewTypeCollection for the cast to succeed.
			return CopyFrom((ReviewTypeCollection)source);
		}
	}
}
