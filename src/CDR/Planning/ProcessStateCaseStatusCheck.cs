namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A status of Code Enforcement cases checked by an open case status check.
	/// </summary>
	public interface IProcessStateCaseStatusCheck : IBusinessComponent
	{
		/// <summary>
		/// This property holds the key of the open case check itself, not the key of its status
		/// check.
		/// </summary>
		int ProcessStateCaseStatusCheckKey { get; set; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
		string CaseInfoStatus { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateCaseStatusCheck component.
	/// </summary>
	public class ProcessStateCaseStatusCheck : BusinessComponent, IProcessStateCaseStatusCheck
	{
		private IProcessStateStatusCheck m_ProcessStateStatusCheck;

		/// <summary>The key of the open case check.</summary>
		public int ProcessStateCaseStatusCheckKey { get; set; }

		/// <summary>The status check it belongs to.</summary>
		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get
			{
				// The status check is created empty on first read and is never null. It has no
				// setter, so it is filled through its own fields.
				if (m_ProcessStateStatusCheck == null)
					m_ProcessStateStatusCheck = new ProcessStateStatusCheck();
				return m_ProcessStateStatusCheck;
			}
		}

		/// <summary>The code of the Code Enforcement case status checked.</summary>
		public string CaseInfoStatus { get; set; } = NullDefault.StringDefault;
	}

	/// <summary>
	/// The open case checks of a status check.
	/// </summary>
	public interface IProcessStateCaseStatusCheckCollection : System.Collections.IEnumerable
	{
		/// <summary>
		/// Despite its name, this property holds the key of the status check.
		/// </summary>
		int ProcessStateStatusCheck { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateCaseStatusCheck check);
		Result Remove(IProcessStateCaseStatusCheck check);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateCaseStatusCheckCollection component.
	/// </summary>
	public class ProcessStateCaseStatusCheckCollection : BusinessComponentCollection<ProcessStateCaseStatusCheck>, IProcessStateCaseStatusCheckCollection
	{
		/// <summary>The key of the status check whose open case checks are loaded (0: any).</summary>
		public int ProcessStateStatusCheck { get; set; }

		/// <summary>Loads the open case checks of <see cref="ProcessStateStatusCheck"/>.</summary>
		public override Result Load()
		{
			// Key 0 loads with no filter, which returns the open case checks of every status
			// check. For example, key 42 gives the filter "ProcessStateStatusCheck = 42".
			return Load(ProcessStateStatusCheck != 0 ? "ProcessStateStatusCheck = " + ProcessStateStatusCheck : null, null);
		}

		/// <summary>
		/// This cast throws InvalidCastException for any implementation other than
		/// ProcessStateCaseStatusCheck.
		/// </summary>
		Result IProcessStateCaseStatusCheckCollection.Add(IProcessStateCaseStatusCheck check)
		{
			return Add((ProcessStateCaseStatusCheck)check);
		}

		Result IProcessStateCaseStatusCheckCollection.Remove(IProcessStateCaseStatusCheck check)
		{
			return Remove((ProcessStateCaseStatusCheck)check);
		}
	}
}
