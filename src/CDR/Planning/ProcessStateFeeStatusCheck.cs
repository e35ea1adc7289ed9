namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A fee type checked by a fee status check.
	/// </summary>
	public interface IProcessStateFeeStatusCheck : IBusinessComponent
	{
		int ProcessStateFeeStatusCheckKey { get; set; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
		IFeeType FeeType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateFeeStatusCheck component.
	/// </summary>
	public class ProcessStateFeeStatusCheck : BusinessComponent, IProcessStateFeeStatusCheck
	{
		private IProcessStateStatusCheck m_ProcessStateStatusCheck;
		private IFeeType m_FeeType;

		/// <summary>The key of the fee check.</summary>
		public int ProcessStateFeeStatusCheckKey { get; set; }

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

		/// <summary>The fee type checked.</summary>
		public IFeeType FeeType
		{
			get
			{
				// FeeType has no setter, so the fee type is chosen by filling the fields of this
				// lazily created instance.
				if (m_FeeType == null)
					m_FeeType = new FeeType();
				return m_FeeType;
			}
		}
	}

	/// <summary>
	/// The fee checks of a status check, or those on a fee type.
	/// </summary>
	public interface IProcessStateFeeStatusCheckCollection : System.Collections.IEnumerable
	{
		int ProcessStateStatusCheck { get; set; }
		/// <summary>
		/// Unlike the item's FeeType, this is only the key of a fee type.
		/// </summary>
		int FeeType { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateFeeStatusCheck check);
		Result Remove(IProcessStateFeeStatusCheck check);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateFeeStatusCheckCollection component.
	/// </summary>
	public class ProcessStateFeeStatusCheckCollection : BusinessComponentCollection<ProcessStateFeeStatusCheck>, IProcessStateFeeStatusCheckCollection
	{
		/// <summary>The key of the status check whose fee checks are loaded (0: any).</summary>
		public int ProcessStateStatusCheck { get; set; }

		/// <summary>The key of the fee type whose checks are loaded (0: any).</summary>
		public int FeeType { get; set; }

		/// <summary>Loads the fee checks matching the filters that are set.</summary>
		public override Result Load()
		{
			// Each filter is added only when its key is nonzero. For example, keys 3 and 8 give
			// "ProcessStateStatusCheck = 3 AND FeeType = 8". With both keys at 0 the filter is
			// null, so every fee check is loaded.
			string filter = "";
			if (ProcessStateStatusCheck != 0)
				filter = "ProcessStateStatusCheck = " + ProcessStateStatusCheck;
			if (FeeType != 0)
				filter += (filter.Length > 0 ? " AND " : "") + "FeeType = " + FeeType;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>
		/// This cast throws InvalidCastException for any implementation other than
		/// ProcessStateFeeStatusCheck.
		/// </summary>
		Result IProcessStateFeeStatusCheckCollection.Add(IProcessStateFeeStatusCheck check)
		{
			return Add((ProcessStateFeeStatusCheck)check);
		}

		Result IProcessStateFeeStatusCheckCollection.Remove(IProcessStateFeeStatusCheck check)
		{
			return Remove((ProcessStateFeeStatusCheck)check);
		}
	}
}
