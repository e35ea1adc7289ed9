namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// An inspection type checked by an inspection status check, with the result its inspections
	/// must have (none: any result).
	/// </summary>
	public interface IProcessStateInspectionStatusCheck : IBusinessComponent
	{
		int ProcessStateInspectionStatusCheckKey { get; set; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
		IInspectionType InspectionType { get; set; }
		IInspectionResult InspectionResult { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateInspectionStatusCheck component.
	/// </summary>
	public class ProcessStateInspectionStatusCheck : BusinessComponent, IProcessStateInspectionStatusCheck
	{
		private IProcessStateStatusCheck m_ProcessStateStatusCheck;
		private IInspectionType m_InspectionType;
		private IInspectionResult m_InspectionResult;

		/// <summary>The key of the inspection check.</summary>
		public int ProcessStateInspectionStatusCheckKey { get; set; }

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

		/// <summary>The inspection type checked (key 1: any inspection type).</summary>
		public IInspectionType InspectionType
		{
			get
			{
				// Setting null does not stick: the next read creates an empty inspection type.
				if (m_InspectionType == null)
					m_InspectionType = new InspectionType();
				return m_InspectionType;
			}
			set { m_InspectionType = value; }
		}

		/// <summary>The result the inspections must have (no code: any result).</summary>
		public IInspectionResult InspectionResult
		{
			get
			{
				// The result has no setter, so it is chosen by filling the fields of this lazily
				// created instance. An empty code means any result.
				if (m_InspectionResult == null)
					m_InspectionResult = new InspectionResult();
				return m_InspectionResult;
			}
		}
	}

	/// <summary>
	/// The inspection checks of a status check.
	/// </summary>
	public interface IProcessStateInspectionStatusCheckCollection : System.Collections.IEnumerable
	{
		int ProcessStateStatusCheck { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateInspectionStatusCheck check);
		Result Remove(IProcessStateInspectionStatusCheck check);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateInspectionStatusCheckCollection component.
	/// </summary>
	public class ProcessStateInspectionStatusCheckCollection : BusinessComponentCollection<ProcessStateInspectionStatusCheck>, IProcessStateInspectionStatusCheckCollection
	{
		/// <summary>The key of the status check whose inspection checks are loaded (0: any).</summary>
		public int ProcessStateStatusCheck { get; set; }

		/// <summary>Loads the inspection checks of <see cref="ProcessStateStatusCheck"/>.</summary>
		public override Result Load()
		{
			// Key 0 loads with no filter, which returns the inspection checks of every status
			// check.
			return Load(ProcessStateStatusCheck != 0 ? "ProcessStateStatusCheck = " + ProcessStateStatusCheck : null, null);
		}

		/// <summary>
		/// This cast throws InvalidCastException for any implementation other than
		/// ProcessStateInspectionStatusCheck.
		/// </summary>
		Result IProcessStateInspectionStatusCheckCollection.Add(IProcessStateInspectionStatusCheck check)
		{
			return Add((ProcessStateInspectionStatusCheck)check);
		}

		Result IProcessStateInspectionStatusCheckCollection.Remove(IProcessStateInspectionStatusCheck check)
		{
			return Remove((ProcessStateInspectionStatusCheck)check);
		}
	}
}
