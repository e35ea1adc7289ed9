namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A review type checked by a review status check, with the result its reviews
	/// must have (none: any result).
	/// </summary>
	public interface IProcessStateReviewStatusCheck : IBusinessComponent
	{
		int ProcessStateReviewStatusCheckKey { get; set; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
		IReviewType ReviewType { get; set; }
		IReviewResult ReviewResult { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateReviewStatusCheck component.
	/// </summary>
	public class ProcessStateReviewStatusCheck : BusinessComponent, IProcessStateReviewStatusCheck
	{
		private IProcessStateStatusCheck m_ProcessStateStatusCheck;
		private IReviewType m_ReviewType;
		private IReviewResult m_ReviewResult;

		/// <summary>The key of the review check.</summary>
		public int ProcessStateReviewStatusCheckKey { get; set; }

		/// <summary>The status check it belongs to.</summary>
		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get
			{
				// The status check is created empty on first read and is never null.
				if (m_ProcessStateStatusCheck == null)
					m_ProcessStateStatusCheck = new ProcessStateStatusCheck();
				return m_ProcessStateStatusCheck;
			}
		}

		/// <summary>The review type checked (key 1: any review type).</summary>
		public IReviewType ReviewType
		{
			get
			{
				// Setting null does not stick: the next read creates an empty review type.
				if (m_ReviewType == null)
					m_ReviewType = new ReviewType();
				return m_ReviewType;
			}
			set { m_ReviewType = value; }
		}

		/// <summary>The result the reviews must have (no code: any result).</summary>
		public IReviewResult ReviewResult
		{
			get
			{
				// The result has no setter, so it is chosen by filling the fields of this lazily
				// created instance. An empty code means any result.
				if (m_ReviewResult == null)
					m_ReviewResult = new ReviewResult();
				return m_ReviewResult;
			}
		}
	}

	/// <summary>
	/// The review checks of a status check.
	/// </summary>
	public interface IProcessStateReviewStatusCheckCollection : System.Collections.IEnumerable
	{
		int ProcessStateStatusCheck { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateReviewStatusCheck check);
		Result Remove(IProcessStateReviewStatusCheck check);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateReviewStatusCheckCollection component.
	/// </summary>
	public class ProcessStateReviewStatusCheckCollection : BusinessComponentCollection<ProcessStateReviewStatusCheck>, IProcessStateReviewStatusCheckCollection
	{
		/// <summary>The key of the status check whose review checks are loaded (0: any).</summary>
		public int ProcessStateStatusCheck { get; set; }

		/// <summary>Loads the review checks of <see cref="ProcessStateStatusCheck"/>.</summary>
		public override Result Load()
		{
			// Key 0 loads with no filter, which returns the review checks of every status check.
			return Load(ProcessStateStatusCheck != 0 ? "ProcessStateStatusCheck = " + ProcessStateStatusCheck : null, null);
		}

		/// <summary>
		/// This cast throws InvalidCastException for any implementation other than
		/// ProcessStateReviewStatusCheck.
		/// </summary>
		Result IProcessStateReviewStatusCheckCollection.Add(IProcessStateReviewStatusCheck check)
		{
			return Add((ProcessStateReviewStatusCheck)check);
		}

		Result IProcessStateReviewStatusCheckCollection.Remove(IProcessStateReviewStatusCheck check)
		{
			return Remove((ProcessStateReviewStatusCheck)check);
		}
	}
}
