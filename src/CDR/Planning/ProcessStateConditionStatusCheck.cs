namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A condition type checked by a condition required or condition released status check.
	/// </summary>
	public interface IProcessStateConditionStatusCheck : IBusinessComponent
	{
		int ProcessStateConditionStatusCheckKey { get; set; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
		IConditionType ConditionType { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateConditionStatusCheck component.
	/// </summary>
	public class ProcessStateConditionStatusCheck : BusinessComponent, IProcessStateConditionStatusCheck
	{
		private IProcessStateStatusCheck m_ProcessStateStatusCheck;
		private IConditionType m_ConditionType;

		/// <summary>The key of the condition check.</summary>
		public int ProcessStateConditionStatusCheckKey { get; set; }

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

		/// <summary>The condition type checked.</summary>
		public IConditionType ConditionType
		{
			get
			{
				// Setting null does not stick: the next read creates an empty condition type.
				if (m_ConditionType == null)
					m_ConditionType = new ConditionType();
				return m_ConditionType;
			}
			set { m_ConditionType = value; }
		}
	}

	/// <summary>
	/// The condition checks of a status check, or those on a condition type.
	/// </summary>
	public interface IProcessStateConditionStatusCheckCollection : System.Collections.IEnumerable
	{
		int ProcessStateStatusCheck { get; set; }
		/// <summary>
		/// Unlike the item's ConditionType, this is only the key of a condition type.
		/// </summary>
		int ConditionType { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateConditionStatusCheck check);
		Result Remove(IProcessStateConditionStatusCheck check);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateConditionStatusCheckCollection component.
	/// </summary>
	public class ProcessStateConditionStatusCheckCollection : BusinessComponentCollection<ProcessStateConditionStatusCheck>, IProcessStateConditionStatusCheckCollection
	{
		/// <summary>The key of the status check whose condition checks are loaded (0: any).</summary>
		public int ProcessStateStatusCheck { get; set; }

		/// <summary>The key of the condition type whose checks are loaded (0: any).</summary>
		public int ConditionType { get; set; }

		/// <summary>Loads the condition checks matching the filters that are set.</summary>
		public override Result Load()
		{
			// Each filter is added only when its key is nonzero. For example, keys 5 and 7 give
			// "ProcessStateStatusCheck = 5 AND ConditionType = 7". With both keys at 0 the filter
			// is null, so every condition check is loaded.
			string filter = "";
			if (ProcessStateStatusCheck != 0)
				filter = "ProcessStateStatusCheck = " + ProcessStateStatusCheck;
			if (ConditionType != 0)
				filter += (filter.Length > 0 ? " AND " : "") + "ConditionType = " + ConditionType;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>
		/// This cast throws InvalidCastException for any implementation other than
		/// ProcessStateConditionStatusCheck.
		/// </summary>
		Result IProcessStateConditionStatusCheckCollection.Add(IProcessStateConditionStatusCheck check)
		{
			return Add((ProcessStateConditionStatusCheck)check);
		}

		Result IProcessStateConditionStatusCheckCollection.Remove(IProcessStateConditionStatusCheck check)
		{
			return Remove((ProcessStateConditionStatusCheck)check);
		}
	}
}
