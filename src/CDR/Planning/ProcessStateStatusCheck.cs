namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A status check of a milestone: what must hold before an application reaches the milestone.
	/// Its check type says which of its lists of item checks applies (conditions, fees, inspections,
	/// reviews, hearings, open cases), or that a formula decides.
	/// </summary>
	public interface IProcessStateStatusCheck : IBusinessComponent
	{
		int ProcessStateStatusCheckKey { get; set; }
		PlanningProcessStateCheckType CheckType { get; set; }
		IEventHandler CheckFormula { get; }
		IApplicationProcessState ProcessState { get; }
		string AddedBy { get; set; }
		DateTime AddedDateTime { get; set; }
		IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks { get; }
		IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks { get; }
		IProcessStateInspectionStatusCheckCollection ProcessStateInspStatusChecks { get; }
		IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks { get; }
		IProcessStateHearingStatusCheckCollection ProcessStateHearingStatusChecks { get; }
		IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusChecks { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateStatusCheck component.
	/// </summary>
	public class ProcessStateStatusCheck : BusinessComponent, IProcessStateStatusCheck
	{
		private IApplicationProcessState m_ProcessState;
		private IEventHandler m_CheckFormula;
		/// <summary>
		/// The collections are held as their concrete types so that RenumberNew can take them.
		/// </summary>
		private ProcessStateConditionStatusCheckCollection m_ProcessStateConditionStatusChecks;
		private ProcessStateFeeStatusCheckCollection m_ProcessStateFeeStatusChecks;
		private ProcessStateInspectionStatusCheckCollection m_ProcessStateInspStatusChecks;
		private ProcessStateReviewStatusCheckCollection m_ProcessStateReviewStatusChecks;
		private ProcessStateHearingStatusCheckCollection m_ProcessStateHearingStatusChecks;
		private ProcessStateCaseStatusCheckCollection m_ProcessStateCaseStatusChecks;

		/// <summary>The key of the status check.</summary>
		public int ProcessStateStatusCheckKey { get; set; }

		/// <summary>What the status check checks.</summary>
		public PlanningProcessStateCheckType CheckType { get; set; }

		/// <summary>The calculation that decides a formula check.</summary>
		public IEventHandler CheckFormula
		{
			get
			{
				// The formula is created empty on first read and is never null.
				if (m_CheckFormula == null)
					m_CheckFormula = new Welririx.Core.EventHandler();
				return m_CheckFormula;
			}
		}

		/// <summary>The milestone the status check belongs to; given by its key only, it is loaded when next read.</summary>
		public IApplicationProcessState ProcessState
		{
			get
			{
				if (m_ProcessState == null)
					m_ProcessState = new ApplicationProcessState();
				else if (!m_ProcessState.IsLoaded && m_ProcessState.ProcessStateKey > (int)ApplicationProcessStateReservedKey.Continuous)
					m_ProcessState.LoadByKey();
				return m_ProcessState;
			}
		}

		/// <summary>The name of the user who added the status check.</summary>
		public string AddedBy { get; set; }

		/// <summary>When the status check was added.</summary>
		public DateTime AddedDateTime { get; set; }

		/// <summary>The condition types checked (condition required and condition released checks).</summary>
		public IProcessStateConditionStatusCheckCollection ProcessStateConditionStatusChecks
		{
			get
			{
				// The collection is rebuilt when it is missing or was built for another nonzero
				// status check key. A collection built while the key was 0 is kept once a key is
				// set, so item checks gathered before the status check was added survive.
				if (m_ProcessStateConditionStatusChecks == null || Stale(m_ProcessStateConditionStatusChecks.ProcessStateStatusCheck))
				{
					m_ProcessStateConditionStatusChecks = new ProcessStateConditionStatusCheckCollection();
					m_ProcessStateConditionStatusChecks.ProcessStateStatusCheck = ProcessStateStatusCheckKey;
					// An unsaved status check (key 0) gets an empty collection without loading,
					// because Load with key 0 has no filter and would return the item checks of
					// every status check.
					if (ProcessStateStatusCheckKey != 0)
						m_ProcessStateConditionStatusChecks.Load();
				}
				return m_ProcessStateConditionStatusChecks;
			}
		}

		/// <summary>The fee types checked (fee checks).</summary>
		public IProcessStateFeeStatusCheckCollection ProcessStateFeeStatusChecks
		{
			get
			{
				if (m_ProcessStateFeeStatusChecks == null || Stale(m_ProcessStateFeeStatusChecks.ProcessStateStatusCheck))
				{
					m_ProcessStateFeeStatusChecks = new ProcessStateFeeStatusCheckCollection();
					m_ProcessStateFeeStatusChecks.ProcessStateStatusCheck = ProcessStateStatusCheckKey;
					if (ProcessStateStatusCheckKey != 0)
						m_ProcessStateFeeStatusChecks.Load();
				}
				return m_ProcessStateFeeStatusChecks;
			}
		}

		/// <summary>The inspection types and results checked (inspection checks).</summary>
		public IProcessStateInspectionStatusCheckCollection ProcessStateInspStatusChecks
		{
			get
			{
				if (m_ProcessStateInspStatusChecks == null || Stale(m_ProcessStateInspStatusChecks.ProcessStateStatusCheck))
				{
					m_ProcessStateInspStatusChecks = new ProcessStateInspectionStatusCheckCollection();
					m_ProcessStateInspStatusChecks.ProcessStateStatusCheck = ProcessStateStatusCheckKey;
					if (ProcessStateStatusCheckKey != 0)
						m_ProcessStateInspStatusChecks.Load();
				}
				return m_ProcessStateInspStatusChecks;
			}
		}

		/// <summary>The review types and results checked (review checks).</summary>
		public IProcessStateReviewStatusCheckCollection ProcessStateReviewStatusChecks
		{
			get
			{
				if (m_ProcessStateReviewStatusChecks == null || Stale(m_ProcessStateReviewStatusChecks.ProcessStateStatusCheck))
				{
					m_ProcessStateReviewStatusChecks = new ProcessStateReviewStatusCheckCollection();
					m_ProcessStateReviewStatusChecks.ProcessStateStatusCheck = ProcessStateStatusCheckKey;
					if (ProcessStateStatusCheckKey != 0)
						m_ProcessStateReviewStatusChecks.Load();
				}
				return m_ProcessStateReviewStatusChecks;
			}
		}

		/// <summary>The hearing types and results checked (hearing checks).</summary>
		public IProcessStateHearingStatusCheckCollection ProcessStateHearingStatusChecks
		{
			get
			{
				if (m_ProcessStateHearingStatusChecks == null || Stale(m_ProcessStateHearingStatusChecks.ProcessStateStatusCheck))
				{
					m_ProcessStateHearingStatusChecks = new ProcessStateHearingStatusCheckCollection();
					m_ProcessStateHearingStatusChecks.ProcessStateStatusCheck = ProcessStateStatusCheckKey;
					if (ProcessStateStatusCheckKey != 0)
						m_ProcessStateHearingStatusChecks.Load();
				}
				return m_ProcessStateHearingStatusChecks;
			}
		}

		/// <summary>The Code Enforcement case statuses checked (open case checks).</summary>
		public IProcessStateCaseStatusCheckCollection ProcessStateCaseStatusChecks
		{
			get
			{
				if (m_ProcessStateCaseStatusChecks == null || Stale(m_ProcessStateCaseStatusChecks.ProcessStateStatusCheck))
				{
					m_ProcessStateCaseStatusChecks = new ProcessStateCaseStatusCheckCollection();
					m_ProcessStateCaseStatusChecks.ProcessStateStatusCheck = ProcessStateStatusCheckKey;
					if (ProcessStateStatusCheckKey != 0)
						m_ProcessStateCaseStatusChecks.Load();
				}
				return m_ProcessStateCaseStatusChecks;
			}
		}

		/// <summary>
		/// Adds the status check. Item checks gathered before it was added carry keys numbered on the
		/// page only: with its collections, they are added as new ones and numbered by the store.
		/// </summary>
		public override Result Add()
		{
			// The fields are read here rather than the properties, so no load is triggered.
			// Collections never built are skipped.
			if (ProcessCollectionsRecursively)
			{
				RenumberNew(m_ProcessStateConditionStatusChecks);
				RenumberNew(m_ProcessStateFeeStatusChecks);
				RenumberNew(m_ProcessStateInspStatusChecks);
				RenumberNew(m_ProcessStateReviewStatusChecks);
				RenumberNew(m_ProcessStateHearingStatusChecks);
				RenumberNew(m_ProcessStateCaseStatusChecks);
			}
			// The keys must be cleared before this call so that the item checks are added as new
			// ones.
			return base.Add();
		}

		/// <summary>Deletes the status check with its item checks.</summary>
		public override Result Delete()
		{
			// With key 0 nothing is stored, so there are no item checks to delete.
			if (ProcessStateStatusCheckKey != 0)
			{
				// The properties are used here, not the fields, so collections not yet built are
				// loaded before their items are deleted.
				IChildCollection[] items = new IChildCollection[]
				{
					(IChildCollection)ProcessStateConditionStatusChecks,
					(IChildCollection)ProcessStateFeeStatusChecks,
					(IChildCollection)ProcessStateInspStatusChecks,
					(IChildCollection)ProcessStateReviewStatusChecks,
					(IChildCollection)ProcessStateHearingStatusChecks,
					(IChildCollection)ProcessStateCaseStatusChecks
				};
				foreach (IChildCollection checks in items)
				{
					// Item checks are deleted before the status check itself. The first failure is
					// returned, and the status check is left undeleted.
					Result result = checks.DeleteItems();
					if (!result.IsSuccess)
						return result;
				}
			}
			return base.Delete();
		}

		/// <summary>Sets every field back to its empty value and lets the item checks load again.</summary>
		public override Result Clear()
		{
			// The collections and the milestone are dropped after the base clear, so the next read
			// builds them again for the cleared key.
			Result result = base.Clear();
			DropCollections();
			m_ProcessState = null;
			return result;
		}

		/// <summary>Loads the row of the key, letting the item checks load again for it.</summary>
		public override Result LoadByKey()
		{
			// The collections are dropped even when the key is unchanged, so item checks edited in
			// memory are discarded and loaded again.
			DropCollections();
			return base.LoadByKey();
		}

		/// <summary>Whether a collection loaded for another status check must be loaded again.</summary>
		private bool Stale(int owner)
		{
			// For example, owner 0 is never stale; owner 7 with key 7 is not stale; owner 7 with
			// key 9 is stale.
			return owner != 0 && owner != ProcessStateStatusCheckKey;
		}

		private void DropCollections()
		{
			m_ProcessStateConditionStatusChecks = null;
			m_ProcessStateFeeStatusChecks = null;
			m_ProcessStateInspStatusChecks = null;
			m_ProcessStateReviewStatusChecks = null;
			m_ProcessStateHearingStatusChecks = null;
			m_ProcessStateCaseStatusChecks = null;
		}

		/// <summary>Clears the keys of the item checks of a collection, so that they are added as new ones.</summary>
		private static void RenumberNew<T>(BusinessComponentCollection<T> checks) where T : BusinessComponent, new()
		{
			// A null collection was never read, so it holds nothing to renumber.
			if (checks == null)
				return;
			foreach (T check in checks)
				check.PrimaryKey = 0;
		}
	}

	/// <summary>
	/// The status checks of a milestone.
	/// </summary>
	public interface IProcessStateStatusCheckCollection : System.Collections.IEnumerable
	{
		int ProcessState { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IProcessStateStatusCheck statusCheck);
		Result Remove(IProcessStateStatusCheck statusCheck);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ProcessStateStatusCheckCollection component.
	/// </summary>
	public class ProcessStateStatusCheckCollection : BusinessComponentCollection<ProcessStateStatusCheck>, IProcessStateStatusCheckCollection
	{
		/// <summary>The key of the milestone whose status checks are loaded (0: any).</summary>
		public int ProcessState { get; set; }

		/// <summary>Loads the status checks of <see cref="ProcessState"/>.</summary>
		public override Result Load()
		{
			// Key 0 loads with no filter, which returns the status checks of every milestone.
			return Load(ProcessState != 0 ? "ProcessState = " + ProcessState : null, null);
		}

		Result IProcessStateStatusCheckCollection.Add(IProcessStateStatusCheck statusCheck)
		{
			return Add((ProcessStateStatusCheck)statusCheck);
		}

		Result IProcessStateStatusCheckCollection.Remove(IProcessStateStatusCheck statusCheck)
		{
			return Remove((ProcessStateStatusCheck)statusCheck);
		}
	}
}
