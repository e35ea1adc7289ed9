namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A hearing type checked by a hearing status check, with the result its hearings must have
	/// (none: any result).
	/// </summary>
	public interface IProcessStateHearingStatusCheck : IBusinessComponent
	{
		int ProcessStateHearingStatusCheckKey { get; set; }
		IProcessStateStatusCheck ProcessStateStatusCheck { get; }
		IPlanHearingType HearingType { get; }
		IPlanHearingResult HearingResult { get; }
		long ValidateHearingStatusCheck(IProcessStateStatusCheck statusCheck);
		Result DeleteProcessStateStatusCheck();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateHearingStatusCheck component.
	/// </summary>
	public class ProcessStateHearingStatusCheck : BusinessComponent, IProcessStateHearingStatusCheck
	{
		/// <summary>ValidateHearingStatusCheck: the hearing type is not one of the application type's.</summary>
		public const long InvalidHearingType = 4047996L;

		/// <summary>ValidateHearingStatusCheck: there is no hearing result of the code.</summary>
		public const long InvalidHearingResult = 4047995L;

		/// <summary>ValidateHearingStatusCheck: the status check already checks the hearing type with the result.</summary>
		public const long DuplicateHearingCheck = 4047994L;

		private IProcessStateStatusCheck m_ProcessStateStatusCheck;
		private IPlanHearingType m_HearingType;
		private IPlanHearingResult m_HearingResult;

		/// <summary>The key of the hearing check.</summary>
		public int ProcessStateHearingStatusCheckKey { get; set; }

		/// <summary>The status check it belongs to.</summary>
		public IProcessStateStatusCheck ProcessStateStatusCheck
		{
			get
			{
				if (m_ProcessStateStatusCheck == null)
					m_ProcessStateStatusCheck = new ProcessStateStatusCheck();
				return m_ProcessStateStatusCheck;
			}
		}

		/// <summary>The hearing type checked.</summary>
		public IPlanHearingType HearingType
		{
			get
			{
				if (m_HearingType == null)
					m_HearingType = new PlanHearingType();
				return m_HearingType;
			}
		}

		/// <summary>The result the hearings must have (no code: any result).</summary>
		public IPlanHearingResult HearingResult
		{
			get
			{
				if (m_HearingResult == null)
					m_HearingResult = new PlanHearingResult();
				return m_HearingResult;
			}
		}

		/// <summary>
		/// Validates the hearing check as an item of <paramref name="statusCheck"/>: its hearing type
		/// (by its code when it has one) must be a hearing type of the application type of the status
		/// check's milestone, and is then loaded; a result code must be a hearing result; and no other
		/// hearing check of the status check may check the same hearing type with the same result.
		/// Returns 0 when it is valid, otherwise InvalidHearingType, InvalidHearingResult or
		/// DuplicateHearingCheck.
		/// </summary>
		public long ValidateHearingStatusCheck(IProcessStateStatusCheck statusCheck)
		{
			// The application type comes from the milestone. When the milestone carries none but
			// has a key, it is loaded on its own to find one.
			int applicationType = statusCheck.ProcessState.ApplicationType.ApplicationTypeKey;
			if (applicationType == 0 && statusCheck.ProcessState.ProcessStateKey != 0)
			{
				ApplicationProcessState milestone = new ApplicationProcessState();
				milestone.ProcessStateKey = statusCheck.ProcessState.ProcessStateKey;
				milestone.LoadByKey();
				applicationType = milestone.ApplicationType.ApplicationTypeKey;
			}

			IPlanHearingType hearingType = null;
			// A code takes precedence over the key. It is trimmed and compared ignoring case, so "
			// h1 " matches "H1".
			string code = (HearingType.HearingType ?? "").Trim();
			if (code.Length > 0)
			{
				PlanHearingTypeCollection hearingTypes = new PlanHearingTypeCollection();
				hearingTypes.ApplicationType = applicationType;
				hearingTypes.Load();
				foreach (IPlanHearingType candidate in hearingTypes)
				{
					if (string.Equals(candidate.HearingType, code, StringComparison.OrdinalIgnoreCase))
					{
						hearingType = candidate;
						// The first hearing type whose code matches wins.
						break;
					}
				}
			}
			else if (HearingType.HearingTypeKey > 1)
			{
				PlanHearingType candidate = new PlanHearingType();
				candidate.HearingTypeKey = HearingType.HearingTypeKey;
				Result loaded = candidate.LoadByKey();
				if (loaded.IsSuccess && !loaded.IsNoDataFound && candidate.ApplicationType.ApplicationTypeKey == applicationType)
					hearingType = candidate;
			}
			if (hearingType == null)
				return InvalidHearingType;
			// The loaded hearing type replaces the one given, so the duplicate test below compares
			// its stored key. This step must therefore come before that test.
			m_HearingType = hearingType;

			// An empty result code means any result and is not looked up.
			if ((HearingResult.Code ?? "").Trim().Length > 0)
			{
				Result found = HearingResult.CheckInDatabase();
				if (!found.IsSuccess || found.IsNoDataFound)
					return InvalidHearingResult;
			}

			foreach (IProcessStateHearingStatusCheck other in statusCheck.ProcessStateHearingStatusChecks)
			{
				// The check skips itself, either by reference or by a shared nonzero key. An
				// unsaved copy with key 0 is skipped only when it is the same object.
				if (ReferenceEquals(other, this) || (ProcessStateHearingStatusCheckKey != 0 && other.ProcessStateHearingStatusCheckKey == ProcessStateHearingStatusCheckKey))
					continue;
				// Codes are trimmed and compared ignoring case. Two empty codes count as equal, so
				// two "any result" checks on one hearing type are duplicates.
				if (other.HearingType.HearingTypeKey == HearingType.HearingTypeKey
					&& string.Equals((other.HearingResult.Code ?? "").Trim(), (HearingResult.Code ?? "").Trim(), StringComparison.OrdinalIgnoreCase))
					return DuplicateHearingCheck;
			}
			// 0 means the check is valid.
			return 0;
		}

		/// <summary>Deletes the hearing check in a transaction of its own.</summary>
		public Result DeleteProcessStateStatusCheck()
		{
			// If the transaction cannot begin, its result is returned and nothing is deleted.
			Result result = BeginTransaction();
			if (!result.IsSuccess)
				return result;
			result = Delete();
			// When the delete fails, the work is rolled back and the delete's result is returned.
			// The rollback's own result is not returned.
			if (result.IsSuccess)
				result = CommitTransaction();
			else
				RollBackTransaction();
			return result;
		}
	}

	/// <summary>
	/// The hearing checks of a status check.
	/// </summary>
	public interface IProcessStateHearingStatusCheckCollection : System.Collections.IEnumerable
	{
		int ProcessStateStatusCheck { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateHearingStatusCheck check);
		Result Remove(IProcessStateHearingStatusCheck check);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateHearingStatusCheckCollection component.
	/// </summary>
	public class ProcessStateHearingStatusCheckCollection : BusinessComponentCollection<ProcessStateHearingStatusCheck>, IProcessStateHearingStatusCheckCollection
	{
		/// <summary>The key of the status check whose hearing checks are loaded (0: any).</summary>
		public int ProcessStateStatusCheck { get; set; }

		/// <summary>Loads the hearing checks of <see cref="ProcessStateStatusCheck"/>.</summary>
		public override Result Load()
		{
			return Load(ProcessStateStatusCheck != 0 ? "ProcessStateStatusCheck = " + ProcessStateStatusCheck : null, null);
		}

		Result IProcessStateHearingStatusCheckCollection.Add(IProcessStateHearingStatusCheck check)
		{
			return Add((ProcessStateHearingStatusCheck)check);
		}

		Result IProcessStateHearingStatusCheckCollection.Remove(IProcessStateHearingStatusCheck check)
		{
			return Remove((ProcessStateHearingStatusCheck)check);
		}
	}
}
