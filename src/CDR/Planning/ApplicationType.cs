namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A type of planning application: its process (milestones), the status codes its applications
	/// may take and the constraints of its pages. Key 1 is reserved ("no application type").
	/// </summary>
	public interface IApplicationType : IBusinessComponent
	{
		int ApplicationTypeKey { get; set; }
		string ApplicationType { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IApplicationTypeCategory ApplicationTypeCategory { get; }
		int BillTypeKey { get; set; }
		CDRRespAccountHolder RespAccountHolder { get; set; }
		CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }
		DPLevel DynamicPORTALDisplayLevel { get; set; }
		IEventHandler ExpirationDateFormula { get; }
		IApplicationProcessStateCollection ApplicationProcessStates { get; }
		IStatusCodeLinkCollection StatusCodes { get; }
		IConstraintCollection Constraints { get; }
		IFeeTypeCollection FeeTypes { get; }
		IInspectionTypeCollection InspectionTypes { get; }
		IReviewTypeCollection ReviewTypes { get; }
		IConditionTypeCollection ConditionTypes { get; }
		IPlanHearingTypeCollection HearingTypes { get; }
		IApplicationDetailTypeCollection ApplicationDetailTypes { get; }
		IApplTypeGroupLinkCollection FilterGroupLinks { get; }
		Result Load();
		Result AddStatusCodes();
		Result AddConstraints();
		bool CheckInitialState(ref string initialState);
		Result ValidateStatusCode(IStatusCode status);
		Result CloneApplicationType(CloningRule rule, out IComponent clone);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationType component.
	/// </summary>
	public class ApplicationType : BusinessComponent, IApplicationType
	{
		private IApplicationTypeCategory m_ApplicationTypeCategory;
		private IEventHandler m_ExpirationDateFormula;
		private ApplicationProcessStateCollection m_ApplicationProcessStates;
		private StatusCodeLinkCollection m_StatusCodes;
		private ConstraintCollection m_Constraints;
		private FeeTypeCollection m_FeeTypes;
		private InspectionTypeCollection m_InspectionTypes;
		private ReviewTypeCollection m_ReviewTypes;
		private ConditionTypeCollection m_ConditionTypes;
		private PlanHearingTypeCollection m_HearingTypes;
		private ApplicationDetailTypeCollection m_ApplicationDetailTypes;
		private ApplTypeGroupLinkCollection m_FilterGroupLinks;

		/// <summary>The key of the application type.</summary>
		public int ApplicationTypeKey { get; set; }

		/// <summary>The name of the application type (unique).</summary>
		public string ApplicationTypeName { get; set; }

		/// <summary>The name of the application type (kept as ApplicationTypeName: no member of a class may bear the class's name).</summary>
		string IApplicationType.ApplicationType
		{
			get { return ApplicationTypeName; }
			set { ApplicationTypeName = value; }
		}

		/// <summary>What the application type is for.</summary>
		public string Description { get; set; }

		/// <summary>The date from which applications of the type may be made.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which applications of the type may be made.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The category the type is filed under.</summary>
		public IApplicationTypeCategory ApplicationTypeCategory
		{
			get
			{
				// Never returns null: an unloaded, empty category stands in until one is set.
				if (m_ApplicationTypeCategory == null)
					m_ApplicationTypeCategory = new ApplicationTypeCategory();
				return m_ApplicationTypeCategory;
			}
		}

		/// <summary>The key of the bill type its fees are billed under (CDR Billing).</summary>
		public int BillTypeKey { get; set; }

		/// <summary>Who holds the account responsible for the fees of its applications.</summary>
		public CDRRespAccountHolder RespAccountHolder { get; set; }

		/// <summary>How the billing accounts of its applications are kept.</summary>
		public CDRAccountTypeConfiguration AccountTypeConfiguration { get; set; }

		/// <summary>Who the dynamic portal shows the type to.</summary>
		public DPLevel DynamicPORTALDisplayLevel { get; set; }

		/// <summary>The calculation of the expiry date of its applications.</summary>
		public IEventHandler ExpirationDateFormula
		{
			get
			{
				if (m_ExpirationDateFormula == null)
					m_ExpirationDateFormula = new Welririx.Core.EventHandler();
				return m_ExpirationDateFormula;
			}
		}

		/// <summary>The milestones of its process (none loaded before the type is added).</summary>
		public IApplicationProcessStateCollection ApplicationProcessStates
		{
			get
			{
				// A collection is made again only when missing or loaded for another key; the
				// getters below follow the same rule.
				if (m_ApplicationProcessStates == null || IsStale(m_ApplicationProcessStates.ApplicationType))
				{
					m_ApplicationProcessStates = new ApplicationProcessStateCollection();
					m_ApplicationProcessStates.ApplicationType = ApplicationTypeKey;
					// With key 0 there is no row to read from, so the collection starts empty and
					// holds only what is added to it.
					if (ApplicationTypeKey != 0)
						m_ApplicationProcessStates.Load();
				}
				return m_ApplicationProcessStates;
			}
		}

		/// <summary>The links to the status codes its applications may take.</summary>
		public IStatusCodeLinkCollection StatusCodes
		{
			get
			{
				if (m_StatusCodes == null || IsStale(m_StatusCodes.PlanTypeKey))
				{
					m_StatusCodes = new StatusCodeLinkCollection();
					m_StatusCodes.PlanTypeKey = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_StatusCodes.Load();
				}
				return m_StatusCodes;
			}
		}

		/// <summary>The constraints of the type's pages (those of no milestone).</summary>
		public IConstraintCollection Constraints
		{
			get
			{
				if (m_Constraints == null || IsStale(m_Constraints.ApplicationTypeKey))
				{
					m_Constraints = new ConstraintCollection();
					m_Constraints.ApplicationTypeKey = ApplicationTypeKey;
					// Key 1 (Continuous) marks the type's own page constraints, as opposed to
					// those of a milestone.
					m_Constraints.Milestone = (int)ApplicationProcessStateReservedKey.Continuous;
					if (ApplicationTypeKey != 0)
						m_Constraints.Load();
				}
				return m_Constraints;
			}
		}

		/// <summary>The fees of the type and of its milestones.</summary>
		public IFeeTypeCollection FeeTypes
		{
			get
			{
				if (m_FeeTypes == null || IsStale(m_FeeTypes.ApplicationType))
				{
					m_FeeTypes = new FeeTypeCollection();
					m_FeeTypes.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_FeeTypes.Load();
				}
				return m_FeeTypes;
			}
		}

		/// <summary>The inspection types of the type and of its milestones.</summary>
		public IInspectionTypeCollection InspectionTypes
		{
			get
			{
				if (m_InspectionTypes == null || IsStale(m_InspectionTypes.ApplicationType))
				{
					m_InspectionTypes = new InspectionTypeCollection();
					m_InspectionTypes.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_InspectionTypes.Load();
				}
				return m_InspectionTypes;
			}
		}

		/// <summary>The review types of the type and of its milestones.</summary>
		public IReviewTypeCollection ReviewTypes
		{
			get
			{
				if (m_ReviewTypes == null || IsStale(m_ReviewTypes.ApplicationType))
				{
					m_ReviewTypes = new ReviewTypeCollection();
					m_ReviewTypes.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_ReviewTypes.Load();
				}
				return m_ReviewTypes;
			}
		}

		/// <summary>The condition types of the type and of its milestones.</summary>
		public IConditionTypeCollection ConditionTypes
		{
			get
			{
				if (m_ConditionTypes == null || IsStale(m_ConditionTypes.ApplicationType))
				{
					m_ConditionTypes = new ConditionTypeCollection();
					m_ConditionTypes.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_ConditionTypes.Load();
				}
				return m_ConditionTypes;
			}
		}

		/// <summary>The hearing types of the type and of its milestones.</summary>
		public IPlanHearingTypeCollection HearingTypes
		{
			get
			{
				if (m_HearingTypes == null || IsStale(m_HearingTypes.ApplicationType))
				{
					m_HearingTypes = new PlanHearingTypeCollection();
					m_HearingTypes.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_HearingTypes.Load();
				}
				return m_HearingTypes;
			}
		}

		/// <summary>The detail types of the type's applications.</summary>
		public IApplicationDetailTypeCollection ApplicationDetailTypes
		{
			get
			{
				if (m_ApplicationDetailTypes == null || IsStale(m_ApplicationDetailTypes.ApplicationType))
				{
					m_ApplicationDetailTypes = new ApplicationDetailTypeCollection();
					m_ApplicationDetailTypes.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_ApplicationDetailTypes.Load();
				}
				return m_ApplicationDetailTypes;
			}
		}

		/// <summary>The filter groups the type is in.</summary>
		public IApplTypeGroupLinkCollection FilterGroupLinks
		{
			get
			{
				if (m_FilterGroupLinks == null || IsStale(m_FilterGroupLinks.ApplicationType))
				{
					m_FilterGroupLinks = new ApplTypeGroupLinkCollection();
					m_FilterGroupLinks.ApplicationType = ApplicationTypeKey;
					if (ApplicationTypeKey != 0)
						m_FilterGroupLinks.Load();
				}
				return m_FilterGroupLinks;
			}
		}

		/// <summary>Sets every field back to its empty value and lets the child collections load again.</summary>
		public override Result Clear()
		{
			Result result = base.Clear();
			// Dropped after base.Clear, so no child collection survives from the record that was
			// cleared.
			ClearChildren();
			return result;
		}

		/// <summary>Loads the row of the key, letting the child collections load again for it.</summary>
		public override Result LoadByKey()
		{
			// IsStale keeps collections whose owner equals the current key, so without this a
			// reload of the same key would keep the old child collections and any unsaved edits in
			// them.
			ClearChildren();
			return base.LoadByKey();
		}

		/// <summary>Loads the type by its key, or by its name when no key is set.</summary>
		public Result Load()
		{
			// A set key wins over the name.
			if (ApplicationTypeKey != 0)
				return LoadByKey();
			return LoadByID();
		}

		/// <summary>Loads the type by its name (by its key when it has no name); NoDataFound when there is none.</summary>
		public override Result LoadByID()
		{
			// An empty name falls back to the key, even when that key is 0.
			if (string.IsNullOrEmpty(ApplicationTypeName))
				return LoadByKey();

			ApplicationTypeCollection types = new ApplicationTypeCollection();
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "ApplicationType.ApplicationTypeName", ComparisonOperator.Equal, ApplicationTypeName));
			Result result = types.Load(criteria);
			// NoDataFound is passed on as it is; so is any failure.
			if (result.IsNoDataFound || !result.IsSuccess)
				return result;

			// Only the first match is used.
			ApplicationTypeKey = types[0].ApplicationTypeKey;
			return LoadByKey();
		}

		/// <summary>Deletes the type with all it holds: its links to status codes, its constraints, its milestones (with theirs) and its fee, inspection, review, condition, hearing and detail types.</summary>
		public override Result Delete()
		{
			// Makes base.Delete also delete the child collections, rather than the type's own row
			// alone.
			ProcessCollectionsRecursively = true;
			return base.Delete();
		}

		/// <summary>Links the type to every status code it is not linked to yet (saved with the type).</summary>
		public Result AddStatusCodes()
		{
			StatusCodeCollection statusCodes = new StatusCodeCollection();
			Result result = statusCodes.Load();
			// Having no status codes is nothing to link, not an error; any other failure is
			// returned, with the results of the links added after it.
			if (result.IsNoDataFound)
				return Result.Success;

			foreach (StatusCode status in statusCodes)
			{
				bool linked = false;
				// Links added in earlier passes are already in StatusCodes, so two status codes
				// sharing a code get one link. Codes are compared with ==, which is
				// case-sensitive.
				foreach (IStatusCodeLink link in StatusCodes)
				{
					if (link.StatusCode.Code == status.Code)
					{
						linked = true;
						break;
					}
				}
				if (!linked)
				{
					StatusCodeLink link = new StatusCodeLink();
					link.StatusCode = status;
					link.PlanTypeKey.ApplicationTypeKey = ApplicationTypeKey;
					// Adds to the collection only; nothing is written until the type is saved.
					result += StatusCodes.Add(link);
				}
			}
			return result;
		}

		/// <summary>Gives the type a constraint, set to Default, for each part of the page it has none for yet (saved with the type).</summary>
		public Result AddConstraints()
		{
			Result result = Result.Success;
			ConstraintCollection constraints = (ConstraintCollection)Constraints;
			foreach (CDRConstraintControlEnum control in Enum.GetValues(typeof(CDRConstraintControlEnum)))
			{
				// Controls that already have a constraint keep it, so calling this again adds only
				// the missing ones.
				if (constraints.Contains(control))
					continue;
				Constraint constraint = Constraint.NewConstraint(control);
				constraint.ApplicationTypeKey.ApplicationTypeKey = ApplicationTypeKey;
				// Key 1 (Continuous) makes the constraint the type's own rather than a
				// milestone's.
				constraint.Milestone.ProcessStateKey = (int)ApplicationProcessStateReservedKey.Continuous;
				result += constraints.Add(constraint);
			}
			return result;
		}

		/// <summary>Whether the type has an initial milestone; <paramref name="initialState"/> gets its code.</summary>
		public bool CheckInitialState(ref string initialState)
		{
			foreach (IApplicationProcessState state in ApplicationProcessStates)
			{
				if (state.IsInitialProcessState)
				{
					// The first initial milestone found wins; when there is none, initialState is
					// left as it was.
					initialState = state.Code;
					return true;
				}
			}
			return false;
		}

		/// <summary>Refuses a status code that is not one of the type's status codes.</summary>
		public Result ValidateStatusCode(IStatusCode status)
		{
			foreach (IStatusCodeLink link in StatusCodes)
			{
				// Unlike AddStatusCodes, codes here match ignoring case.
				if (string.Equals(link.StatusCode.Code, status.Code, StringComparison.OrdinalIgnoreCase))
					return Result.Success;
			}
			// The row is read only to put the type's name in the message; LoadByKey also drops the
			// child collections.
			if (string.IsNullOrEmpty(ApplicationTypeName))
				LoadByKey();
			return new Result(this, -1, ResultSeverity.Error, "Status code " + status.Code + " is not a status code of application type " + ApplicationTypeName + ".");
		}

		/// <summary>
		/// Adds a new application type with the values this one holds and, by <paramref name="rule"/>,
		/// copies of its child records. The copied milestones' default next milestones are pointed to
		/// the copies, and the new type offers the status codes this one offers.
		/// </summary>
		public Result CloneApplicationType(CloningRule rule, out IComponent clone)
		{
			BusinessComponent copy;
			Result result = rule.Clone(this, out copy);
			// clone is set even when cloning fails, so callers must check the result before using
			// it.
			clone = copy as IComponent;
			if (!result.IsSuccess)
				return result;

			ApplicationType cloneType = (ApplicationType)copy;
			foreach (ApplicationProcessState state in cloneType.ApplicationProcessStates)
			{
				IApplicationProcessState nextState = state.DefaultNextState;
				// Copied milestones still point at this type's milestones. Only those are pointed
				// to the copy with the same code; a next milestone of another type is left as it
				// is.
				if (nextState.ApplicationType.ApplicationTypeKey != ApplicationTypeKey)
					continue;
				foreach (ApplicationProcessState nextStateCopy in cloneType.ApplicationProcessStates)
				{
					if (nextStateCopy.Code == nextState.Code)
					{
						state.DefaultNextState = nextStateCopy;
						// The clone is already added, so each change is written at once.
						result += state.Update();
						break;
					}
				}
			}

			foreach (IStatusCodeLink link in StatusCodes)
			{
				// Stops at the first failure, including a failed milestone update above.
				if (!result.IsSuccess)
					break;
				StatusCodeLink linkCopy = new StatusCodeLink();
				linkCopy.StatusCode = link.StatusCode;
				linkCopy.PlanTypeKey.ApplicationTypeKey = cloneType.ApplicationTypeKey;
				// Written directly, not through the clone's collection, because the clone is
				// already saved.
				result += linkCopy.Add();
			}
			return result;
		}

		/// <summary>Whether a child collection was loaded for another type than the one of the key the type now has (one made before the type was added, for key 0, holds the records to add with it).</summary>
		private bool IsStale(int ownerKey)
		{
			// A collection made for key 0, before the type was added, is never stale, so the
			// records put in it are kept once the type gets its key. One loaded for key 42 goes
			// stale when the key becomes 57 and is reloaded for 57.
			return ownerKey != 0 && ownerKey != ApplicationTypeKey;
		}

		/// <summary>Drops the child collections, to be loaded again for the key the type then has.</summary>
		private void ClearChildren()
		{
			m_ApplicationProcessStates = null;
			m_StatusCodes = null;
			m_Constraints = null;
			m_FeeTypes = null;
			m_InspectionTypes = null;
			m_ReviewTypes = null;
			m_ConditionTypes = null;
			m_HearingTypes = null;
			m_ApplicationDetailTypes = null;
			m_FilterGroupLinks = null;
		}
	}

	/// <summary>
	/// The application types, or those of one category.
	/// </summary>
	public interface IApplicationTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationTypeCategory { get; set; }
		bool IsLoaded { get; }
		int Count { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationTypeCollection component.
	/// </summary>
	public class ApplicationTypeCollection : BusinessComponentCollection<ApplicationType>, IApplicationTypeCollection
	{
		/// <summary>The key of the category whose types are loaded; 0: all.</summary>
		public int ApplicationTypeCategory { get; set; }

		/// <summary>Loads the types of <see cref="ApplicationTypeCategory"/> (all when it is 0).</summary>
		public override Result Load()
		{
			// Category 0 passes no filter, so every type is loaded.
			return Load(ApplicationTypeCategory == 0 ? null : "ApplicationTypeCategory = " + ApplicationTypeCategory, null);
		}
	}
}
