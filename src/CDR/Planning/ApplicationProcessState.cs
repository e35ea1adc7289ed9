namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A milestone of the process of an application type: the status an application reaches with it.
	/// Key 1 is reserved (<see cref="ApplicationProcessStateReservedKey.Continuous"/>: no milestone).
	/// </summary>
	public interface IApplicationProcessState : IBusinessComponent
	{
		int ProcessStateKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		int DisplayOrder { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		bool IsInitialProcessState { get; set; }
		bool IsCompletedProcessState { get; set; }
		IApplicationType ApplicationType { get; set; }
		IStatusCode PlanApplicationStatus { get; }
		IApplicationProcessState DefaultNextState { get; set; }
		IEventHandler NextStateFormula { get; }
		IConstraintCollection Constraints { get; }
		IInspectionTypeCollection InspectionTypes { get; }
		IReviewTypeCollection ReviewTypes { get; }
		IPlanHearingTypeCollection HearingTypes { get; }
		IProcessStateStatusCheckCollection ProcessStateStatusChecks { get; }
		Result Load();
		Result AddConstraints();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationProcessState component.
	/// </summary>
	public class ApplicationProcessState : BusinessComponent, IApplicationProcessState
	{
		private IStatusCode m_PlanApplicationStatus;
		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_DefaultNextState;
		private IEventHandler m_NextStateFormula;
		private ConstraintCollection m_Constraints;
		private InspectionTypeCollection m_InspectionTypes;
		private ReviewTypeCollection m_ReviewTypes;
		private PlanHearingTypeCollection m_HearingTypes;
		private ProcessStateStatusCheckCollection m_ProcessStateStatusChecks;
		private string m_Code;
		private int m_ProcessStateKey;
		/// <summary>
		/// True only while m_Code came from the row of m_ProcessStateKey.
		/// </summary>
		private bool m_CodeLoaded;

		/// <summary>The key is ProcessStateKey.</summary>
		protected override string KeyField
		{
			// Naming the key field lets the base load, save and delete by ProcessStateKey.
			get { return "ProcessStateKey"; }
		}

		/// <summary>The key of the milestone; given another key, it gives the code of that key (none for key 1), unless a code was set since it was loaded.</summary>
		public int ProcessStateKey
		{
			get { return m_ProcessStateKey; }
			set
			{
				// Only a loaded code is dropped when the key changes, and IsLoaded is cleared so
				// the next Code read loads the new key's row. A code set by hand survives, so
				// LoadByID can look it up.
				if (m_CodeLoaded && value != m_ProcessStateKey)
				{
					m_Code = "";
					m_CodeLoaded = false;
					IsLoaded = false;
				}
				m_ProcessStateKey = value;
			}
		}

		/// <summary>The code of the milestone (unique within its application type); given by its key only, the milestone is loaded when its code is read.</summary>
		public string Code
		{
			get
			{
				// A lazy load happens only with no code, not loaded, and a key above 1. Keys 0 and
				// 1 never query, and the code then stays as set, possibly null.
				if (string.IsNullOrEmpty(m_Code) && !IsLoaded && ProcessStateKey > (int)ApplicationProcessStateReservedKey.Continuous)
					LoadByKey();
				return m_Code;
			}
			set
			{
				m_Code = value;
				// A code set by hand is kept even if the key changes afterwards.
				m_CodeLoaded = false;
			}
		}

		/// <summary>What the milestone is.</summary>
		public string Description { get; set; }

		/// <summary>Where the milestone comes in the process of its application type.</summary>
		public int DisplayOrder { get; set; }

		/// <summary>The date from which the milestone is in use.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the milestone is in use.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>Whether applications start at this milestone (one per application type).</summary>
		public bool IsInitialProcessState { get; set; }

		/// <summary>Whether applications are completed at this milestone (one per application type).</summary>
		public bool IsCompletedProcessState { get; set; }

		/// <summary>The application type whose process it belongs to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
			set { m_ApplicationType = value; }
		}

		/// <summary>The status an application is in at this milestone.</summary>
		public IStatusCode PlanApplicationStatus
		{
			get
			{
				if (m_PlanApplicationStatus == null)
					m_PlanApplicationStatus = new StatusCode();
				return m_PlanApplicationStatus;
			}
		}

		/// <summary>The milestone an application goes to next unless the next state formula says otherwise (Continuous: none).</summary>
		public IApplicationProcessState DefaultNextState
		{
			get
			{
				if (m_DefaultNextState == null)
					m_DefaultNextState = new ApplicationProcessState();
				return m_DefaultNextState;
			}
			set { m_DefaultNextState = value; }
		}

		/// <summary>The calculation of the milestone an application goes to next.</summary>
		public IEventHandler NextStateFormula
		{
			get
			{
				if (m_NextStateFormula == null)
					m_NextStateFormula = new Welririx.Core.EventHandler();
				return m_NextStateFormula;
			}
		}

		/// <summary>The constraints of the application's page at this milestone (none loaded before the milestone is added).</summary>
		public IConstraintCollection Constraints
		{
			get
			{
				// A collection built while the key was 0 is kept once the milestone gets its key,
				// so constraints added before the first save are not lost. One built for a
				// different key is rebuilt.
				if (m_Constraints == null || (m_Constraints.Milestone != 0 && m_Constraints.Milestone != ProcessStateKey))
				{
					m_Constraints = new ConstraintCollection();
					// Constraints are filed under the PlanningApplication type key, whatever this
					// milestone's ApplicationType is.
					m_Constraints.ApplicationTypeKey = (int)ApplicationTypes.PlanningApplication;
					m_Constraints.Milestone = ProcessStateKey;
					// With key 0 nothing is queried and the collection starts empty.
					if (ProcessStateKey != 0)
						m_Constraints.Load();
				}
				return m_Constraints;
			}
		}

		/// <summary>The inspection types added at this milestone.</summary>
		public IInspectionTypeCollection InspectionTypes
		{
			get
			{
				if (m_InspectionTypes == null || (m_InspectionTypes.AddOnProcessState != 0 && m_InspectionTypes.AddOnProcessState != ProcessStateKey))
				{
					m_InspectionTypes = new InspectionTypeCollection();
					// The type key is taken only when the collection is built. Changing
					// ApplicationType later does not rebuild it, as this getter and the two below
					// rebuild only on a milestone change.
					m_InspectionTypes.ApplicationType = ApplicationType.ApplicationTypeKey;
					m_InspectionTypes.AddOnProcessState = ProcessStateKey;
					if (ProcessStateKey != 0)
						m_InspectionTypes.Load();
				}
				return m_InspectionTypes;
			}
		}

		/// <summary>The review types added at this milestone.</summary>
		public IReviewTypeCollection ReviewTypes
		{
			get
			{
				if (m_ReviewTypes == null || (m_ReviewTypes.AddOnProcessState != 0 && m_ReviewTypes.AddOnProcessState != ProcessStateKey))
				{
					m_ReviewTypes = new ReviewTypeCollection();
					m_ReviewTypes.ApplicationType = ApplicationType.ApplicationTypeKey;
					m_ReviewTypes.AddOnProcessState = ProcessStateKey;
					if (ProcessStateKey != 0)
						m_ReviewTypes.Load();
				}
				return m_ReviewTypes;
			}
		}

		/// <summary>The hearing types added at this milestone.</summary>
		public IPlanHearingTypeCollection HearingTypes
		{
			get
			{
				if (m_HearingTypes == null || (m_HearingTypes.AddOnProcessState != 0 && m_HearingTypes.AddOnProcessState != ProcessStateKey))
				{
					m_HearingTypes = new PlanHearingTypeCollection();
					m_HearingTypes.ApplicationType = ApplicationType.ApplicationTypeKey;
					m_HearingTypes.AddOnProcessState = ProcessStateKey;
					if (ProcessStateKey != 0)
						m_HearingTypes.Load();
				}
				return m_HearingTypes;
			}
		}

		/// <summary>The status checks an application must pass to leave the milestone.</summary>
		public IProcessStateStatusCheckCollection ProcessStateStatusChecks
		{
			get
			{
				// Status checks are tied to the milestone alone, with no application type.
				if (m_ProcessStateStatusChecks == null || (m_ProcessStateStatusChecks.ProcessState != 0 && m_ProcessStateStatusChecks.ProcessState != ProcessStateKey))
				{
					m_ProcessStateStatusChecks = new ProcessStateStatusCheckCollection();
					m_ProcessStateStatusChecks.ProcessState = ProcessStateKey;
					if (ProcessStateKey != 0)
						m_ProcessStateStatusChecks.Load();
				}
				return m_ProcessStateStatusChecks;
			}
		}

		/// <summary>Sets every field back to its empty value, lets go of the components it holds (which other components may share) and lets the child collections load again.</summary>
		public override Result Clear()
		{
			// The held components are dropped rather than cleared, because other objects may share
			// them. The getters then make new empty ones.
			m_ApplicationType = null;
			m_PlanApplicationStatus = null;
			m_DefaultNextState = null;
			m_NextStateFormula = null;
			Result result = base.Clear();
			// The collections are nulled after base.Clear, so any created during it are dropped
			// too, and the next read builds them for the cleared key.
			m_Constraints = null;
			m_InspectionTypes = null;
			m_ReviewTypes = null;
			m_HearingTypes = null;
			m_ProcessStateStatusChecks = null;
			return result;
		}

		/// <summary>Loads the row of the key with components of its own for those the row holds (the ones it held may be shared), letting the child collections load again for it.</summary>
		public override Result LoadByKey()
		{
			// The old components are kept so they can be put back if the key has no row, leaving
			// the milestone as it was.
			IApplicationType applicationType = m_ApplicationType;
			IStatusCode planApplicationStatus = m_PlanApplicationStatus;
			IApplicationProcessState defaultNextState = m_DefaultNextState;
			IEventHandler nextStateFormula = m_NextStateFormula;
			m_ApplicationType = null;
			m_PlanApplicationStatus = null;
			m_DefaultNextState = null;
			m_NextStateFormula = null;
			// The collections are not restored on NoDataFound. They reload on next read for the
			// current key.
			m_Constraints = null;
			m_InspectionTypes = null;
			m_ReviewTypes = null;
			m_HearingTypes = null;
			m_ProcessStateStatusChecks = null;
			Result result = base.LoadByKey();
			if (result.IsNoDataFound)
			{
				m_ApplicationType = applicationType;
				m_PlanApplicationStatus = planApplicationStatus;
				m_DefaultNextState = defaultNextState;
				m_NextStateFormula = nextStateFormula;
			}
			else
				m_CodeLoaded = result.IsSuccess;
			return result;
		}

		/// <summary>Loads the milestone by its code within its application type, or by its key when it has no code.</summary>
		public Result Load()
		{
			// The interface's Load is the same lookup as LoadByID.
			return LoadByID();
		}

		/// <summary>Loads the milestone by its code within its application type (by its key when it has no code); NoDataFound when there is none.</summary>
		public override Result LoadByID()
		{
			// Reading Code here may itself load by key when no code is held. A code of only spaces
			// counts as none.
			if (string.IsNullOrEmpty(Code) || Code.Trim().Length == 0)
				return LoadByKey();

			ApplicationProcessStateCollection states = new ApplicationProcessStateCollection();
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "ApplicationProcessState.Code", ComparisonOperator.Equal, Code));
			// Without a type key, the code matches in any application type and the first match is
			// taken.
			if (ApplicationType.ApplicationTypeKey != 0)
				criteria.Add(new IDOperativeByCommonID("CDR.Planning", "ApplicationProcessState.ApplicationType", ComparisonOperator.Equal, ApplicationType.ApplicationTypeKey));
			Result result = states.Load(criteria);
			if (result.IsNoDataFound || !result.IsSuccess)
				return result;

			// The found key replaces the one held, and LoadByKey reloads every field from that
			// row.
			ProcessStateKey = states[0].ProcessStateKey;
			return LoadByKey();
		}

		/// <summary>Deletes the milestone with its constraints; refused (6012) while another milestone has it as its default next milestone,
		/// unless it is deleted with its application type (recursively), whose milestones all go.</summary>
		public override Result Delete()
		{
			// When the whole application type is deleted, its milestones all go, so the link check
			// and the constraint delete are skipped.
			if (!ProcessCollectionsRecursively)
			{
				ApplicationProcessStateCollection states = new ApplicationProcessStateCollection();
				DBOperativeCollection criteria = new DBOperativeCollection();
				criteria.Add(new IDOperativeByCommonID("CDR.Planning", "ApplicationProcessState.DefaultNextState", ComparisonOperator.Equal, ProcessStateKey));
				states.Load(criteria);
				foreach (ApplicationProcessState state in states)
				{
					// A milestone that is its own default next does not block its deletion.
					if (state.ProcessStateKey != ProcessStateKey)
						return new Result(this, 6012, ResultSeverity.Error, "Milestone " + Code + " is the default next milestone of milestone " + state.Code + ".");
				}
				// The constraints are deleted before the row. If they fail to delete, the
				// milestone is kept.
				Result result = ((ConstraintCollection)Constraints).DeleteItems();
				if (!result.IsSuccess)
					return result;
			}
			return base.Delete();
		}

		/// <summary>The key of the milestone that the code of <paramref name="state"/> names in an application type, else the key it holds.</summary>
		internal static int KeyNamedIn(IApplicationProcessState state, int applicationType)
		{
			// The key is found by code. For example, "REV" with key 40 in one type, asked of a
			// type where "REV" has key 72, gives 72. Where that type has no "REV", it gives 40.
			ApplicationProcessState named = new ApplicationProcessState { Code = state.Code };
			named.ApplicationType.ApplicationTypeKey = applicationType;
			// The held key is read through PrimaryKey, converted to int.
			return named.LoadByID().IsNoDataFound ? Convert.ToInt32(state.PrimaryKey) : named.ProcessStateKey;
		}

		/// <summary>Gives the milestone a constraint, set to Default, for each part of the page it has none for yet (saved with the milestone).</summary>
		public Result AddConstraints()
		{
			Result result = Result.Success;
			ConstraintCollection constraints = (ConstraintCollection)Constraints;
			// Every part from Status to Contact is visited, and those already present are skipped,
			// so repeat calls add nothing.
			foreach (CDRConstraintControlEnum control in Enum.GetValues(typeof(CDRConstraintControlEnum)))
			{
				if (constraints.Contains(control))
					continue;
				Constraint constraint = Constraint.NewConstraint(control);
				// This is the PlanningApplication key the Constraints getter loads by, so added
				// constraints are found again on reload.
				constraint.ApplicationTypeKey.ApplicationTypeKey = (int)ApplicationTypes.PlanningApplication;
				constraint.Milestone.ProcessStateKey = ProcessStateKey;
				// The results are summed, so one failed add does not stop the parts after it.
				result += constraints.Add(constraint);
			}
			return result;
		}
	}

	/// <summary>
	/// The milestones, or those of one application type.
	/// </summary>
	public interface IApplicationProcessStateCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		bool IsLoaded { get; }
		int Count { get; }
		Result Load();
		Result Add(IApplicationProcessState state);
		Result RemoveByKey(object key);
		Result CopyFrom(IApplicationProcessStateCollection source);
		void SetOrderBy(string field, OrderByDirection direction);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationProcessStateCollection component.
	/// </summary>
	public class ApplicationProcessStateCollection : BusinessComponentCollection<ApplicationProcessState>, IApplicationProcessStateCollection
	{
		/// <summary>The key of the application type whose milestones are loaded; 0: all.</summary>
		public int ApplicationType { get; set; }

		/// <summary>Loads the milestones of <see cref="ApplicationType"/> (all when it is 0).</summary>
		public override Result Load()
		{
			// Type 12, for example, gives "ApplicationType = 12". A type of 0 gives a null filter,
			// which loads every milestone.
			return Load(ApplicationType == 0 ? null : "ApplicationType = " + ApplicationType, null);
		}

		/// <summary>
		/// This method and the one below cast to the concrete classes, so other implementations of
		/// the interface throw InvalidCastException.
		/// </summary>
		Result IApplicationProcessStateCollection.Add(IApplicationProcessState state)
		{
			return Add((ApplicationProcessState)state);
		}

		Result IApplicationProcessStateCollection.CopyFrom(IApplicationProcessStateCollection source)
		{
			return CopyFrom((ApplicationProcessStateCollection)source);
		}
	}
}
