namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A fee that applications of an application type are charged: an entry of the Planning fee
	/// library, charged from the start or from one milestone (its add-on process state), with the
	/// formulas that work out its quantity, value and condition.
	/// </summary>
	public interface IFeeType : Welririx.CDR.IFeeTypeCommon
	{
		int FeeTypeKey { get; set; }
		IApplicationType ApplicationType { get; set; }
		IApplicationProcessState AddOnProcessState { get; }
		IApplicationProcessState AdditionalDepositMilestone { get; }
		IApplicationProcessState PayFeeMilestone { get; }
		Welririx.CDR.IFeeType FeeLibraryType { get; set; }
		Welririx.CDR.IFeeType InitialDepositFeeLibraryType { get; }
		IFeeGroup FeeGroup { get; }
		ApplicationFeeType FeeClass { get; }
		FeeTypeUsedFor UsedFor { get; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		decimal Quantity { get; set; }
		decimal Value { get; set; }
		decimal MinimumBalance { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IEventHandler QuantityFormula { get; }
		IEventHandler ValueFormula { get; }
		IEventHandler MinimumBalanceFormula { get; }
		IFeeInspectionTypeLinkCollection InspectionTypes { get; }
		IFeeReviewTypeLinkCollection ReviewTypes { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeType component.
	/// </summary>
	public class FeeType : BusinessComponent, IFeeType
	{
		/// <summary>The moniker of the component.</summary>
		public const string Moniker = "Welririx.CDR.Planning.FeeType";

		/// <summary>The moniker of the component.</summary>
		public const string MonikerName = Moniker;

		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_AddOnProcessState;
		private IApplicationProcessState m_AdditionalDepositMilestone;
		private IApplicationProcessState m_PayFeeMilestone;
		private Welririx.CDR.IFeeType m_FeeLibraryType;
		private Welririx.CDR.IFeeType m_InitialDepositFeeLibraryType;
		private IFeeGroup m_FeeGroup;
		private IEventHandler m_AddOnConditionFormula;
		private IEventHandler m_QuantityFormula;
		private IEventHandler m_ValueFormula;
		private IEventHandler m_MinimumBalanceFormula;
		private FeeInspectionTypeLinkCollection m_InspectionTypes;
		private FeeReviewTypeLinkCollection m_ReviewTypes;

		/// <summary>The key of the fee type; 1 or less stands for a fee type not yet added.</summary>
		public int FeeTypeKey { get; set; }

		/// <summary>The application type whose applications are charged the fee.</summary>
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

		/// <summary>The milestone from which the fee is charged; none: from the start of the application.</summary>
		public IApplicationProcessState AddOnProcessState
		{
			get
			{
				// The milestones and formulas are cleared as soon as they are created and have no
				// setter. Edit the object returned instead of replacing it.
				if (m_AddOnProcessState == null)
				{
					m_AddOnProcessState = new ApplicationProcessState();
					m_AddOnProcessState.Clear();
				}
				return m_AddOnProcessState;
			}
		}

		/// <summary>The milestone at which an additional deposit is taken.</summary>
		public IApplicationProcessState AdditionalDepositMilestone
		{
			get
			{
				if (m_AdditionalDepositMilestone == null)
				{
					m_AdditionalDepositMilestone = new ApplicationProcessState();
					m_AdditionalDepositMilestone.Clear();
				}
				return m_AdditionalDepositMilestone;
			}
		}

		/// <summary>The milestone by which the fee is to be paid.</summary>
		public IApplicationProcessState PayFeeMilestone
		{
			get
			{
				if (m_PayFeeMilestone == null)
				{
					m_PayFeeMilestone = new ApplicationProcessState();
					m_PayFeeMilestone.Clear();
				}
				return m_PayFeeMilestone;
			}
		}

		/// <summary>The entry of the fee library that the fee charges.</summary>
		public Welririx.CDR.IFeeType FeeLibraryType
		{
			get
			{
				if (m_FeeLibraryType == null)
					m_FeeLibraryType = new Welririx.CDR.FeeType();
				return m_FeeLibraryType;
			}
			set { m_FeeLibraryType = value; }
		}

		/// <summary>The library entry of the initial deposit that the fee draws on.</summary>
		public Welririx.CDR.IFeeType InitialDepositFeeLibraryType
		{
			get
			{
				if (m_InitialDepositFeeLibraryType == null)
					m_InitialDepositFeeLibraryType = new Welririx.CDR.FeeType();
				return m_InitialDepositFeeLibraryType;
			}
		}

		/// <summary>The fee group (fee schedule) the fee is filed under.</summary>
		public IFeeGroup FeeGroup
		{
			get
			{
				if (m_FeeGroup == null)
					m_FeeGroup = new FeeGroup();
				return m_FeeGroup;
			}
		}

		/// <summary>The code of the fee: that of its library entry.</summary>
		public string FeeCode
		{
			// Reads and writes go through to FeeLibraryType. Replacing FeeLibraryType changes the
			// code read here, and the same holds for the description.
			get { return FeeLibraryType.FeeCode; }
			set { FeeLibraryType.FeeCode = value; }
		}

		/// <summary>The description of the fee: that of its library entry.</summary>
		public string FeeDescription
		{
			get { return FeeLibraryType.FeeDescription; }
			set { FeeLibraryType.FeeDescription = value; }
		}

		/// <summary>The class of the fee: that of its library entry.</summary>
		public ApplicationFeeType FeeClass
		{
			// FeeClass and UsedFor follow the library entry and cannot be set on the fee type.
			get { return FeeLibraryType.FeeClass; }
		}

		/// <summary>What an at cost fee is charged for: that of its library entry.</summary>
		public FeeTypeUsedFor UsedFor
		{
			get { return FeeLibraryType.UsedFor; }
		}

		/// <summary>The date from which the fee is charged.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the fee is charged.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The quantity charged, when no quantity formula works it out.</summary>
		public decimal Quantity { get; set; }

		/// <summary>The value of one unit, when no value formula works it out.</summary>
		public decimal Value { get; set; }

		/// <summary>The balance below which a deposit is topped up, when no formula works it out.</summary>
		public decimal MinimumBalance { get; set; }

		/// <summary>The formula that decides whether an application is charged the fee.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				if (m_AddOnConditionFormula == null)
				{
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
					m_AddOnConditionFormula.Clear();
				}
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>The formula that works out the quantity charged.</summary>
		public IEventHandler QuantityFormula
		{
			get
			{
				if (m_QuantityFormula == null)
				{
					m_QuantityFormula = new Welririx.Core.EventHandler();
					m_QuantityFormula.Clear();
				}
				return m_QuantityFormula;
			}
		}

		/// <summary>The formula that works out the value of one unit.</summary>
		public IEventHandler ValueFormula
		{
			get
			{
				if (m_ValueFormula == null)
				{
					m_ValueFormula = new Welririx.Core.EventHandler();
					m_ValueFormula.Clear();
				}
				return m_ValueFormula;
			}
		}

		/// <summary>The formula that works out the minimum balance of a deposit.</summary>
		public IEventHandler MinimumBalanceFormula
		{
			get
			{
				if (m_MinimumBalanceFormula == null)
				{
					m_MinimumBalanceFormula = new Welririx.Core.EventHandler();
					m_MinimumBalanceFormula.Clear();
				}
				return m_MinimumBalanceFormula;
			}
		}

		/// <summary>The inspection types whose inspections an at cost fee is charged for; saved with the fee type.</summary>
		public IFeeInspectionTypeLinkCollection InspectionTypes
		{
			get
			{
				if (m_InspectionTypes == null)
				{
					m_InspectionTypes = new FeeInspectionTypeLinkCollection();
					// The key is copied once, when the list is built. A later change to FeeTypeKey
					// does not retarget it; only LoadByKey drops the list.
					m_InspectionTypes.FeeType = FeeTypeKey;
					// A fee type not yet loaded gets an empty list, so links can be added before
					// it is saved.
					if (IsLoaded)
						m_InspectionTypes.Load();
				}
				return m_InspectionTypes;
			}
		}

		/// <summary>The review types whose reviews an at cost fee is charged for; saved with the fee type.</summary>
		public IFeeReviewTypeLinkCollection ReviewTypes
		{
			get
			{
				if (m_ReviewTypes == null)
				{
					// Built like InspectionTypes: the key is copied once, and the list is filled
					// only for a loaded fee type.
					m_ReviewTypes = new FeeReviewTypeLinkCollection();
					m_ReviewTypes.FeeType = FeeTypeKey;
					if (IsLoaded)
						m_ReviewTypes.Load();
				}
				return m_ReviewTypes;
			}
		}

		/// <summary>Adds the fee type; a key of 1 or less (a fee type not yet added) is numbered.</summary>
		public override Result Add()
		{
			// Keys of 1 or less are set to 0 before adding. A copy still keyed 1, say, is given a
			// new key.
			if (FeeTypeKey <= 1)
				FeeTypeKey = 0;
			// The group is looked up by its code before the row is written, so the group key
			// stored matches the code entered.
			LoadFeeGroup();
			return base.Add();
		}

		/// <summary>Writes the fee type over its row.</summary>
		public override Result Update()
		{
			// Looked up again on every update, so a changed group code takes effect.
			LoadFeeGroup();
			return base.Update();
		}

		/// <summary>Loads the fee group named by the code entered for it, so that the fee type keeps its key; no code: no group.</summary>
		private void LoadFeeGroup()
		{
			// Trimmed first, so a code of blanks alone means no group.
			if (FeeGroup.Code.Trim().Length > 0)
				FeeGroup.LoadByID();
			else
				FeeGroup.Clear();
		}

		/// <summary>Loads the fee type whose key is FeeTypeKey, its inspection and review types loaded afresh on access.</summary>
		public override Result LoadByKey()
		{
			// The cached links are dropped, so on next access they load for the key now being
			// loaded.
			m_InspectionTypes = null;
			m_ReviewTypes = null;
			return base.LoadByKey();
		}

		/// <summary>Loads the fee type by its key.</summary>
		public Result Load()
		{
			return LoadByKey();
		}

		/// <summary>
		/// Loads the fee type by its ID: the fee of its library entry that its application type charges
		/// from its milestone (the milestone named by its code, or by its key; none: from the start).
		/// NoDataFound when the application type has no such fee.
		/// </summary>
		public override Result LoadByID()
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "FeeType.ApplicationType", ComparisonOperator.Equal, ApplicationType.ApplicationTypeKey));
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "FeeType.FeeLibraryType", ComparisonOperator.Equal, FeeLibraryType.FeeTypeKey));
			// A null milestone code counts as an empty one.
			string processState = AddOnProcessState.Code == null ? "" : AddOnProcessState.Code.Trim();
			// When a milestone code is given, it is matched instead of the milestone's key.
			if (processState.Length > 0)
				criteria.Add(new IDOperativeByCommonID("CDR.Planning", "FeeType.AddOnProcessState.Code", ComparisonOperator.Equal, processState));
			else
				criteria.Add(new IDOperativeByCommonID("CDR.Planning", "FeeType.AddOnProcessState", ComparisonOperator.Equal, AddOnProcessState.PrimaryKey));

			FeeTypeCollection feeTypes = new FeeTypeCollection();
			Result result = feeTypes.Load(criteria);
			// NoDataFound counts as success, so it is tested apart and leaves FeeTypeKey as it
			// was.
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			// Only the first match is used. Reloading by key then fills every field and drops the
			// cached links.
			FeeTypeKey = feeTypes[0].FeeTypeKey;
			return LoadByKey();
		}
	}

	/// <summary>
	/// The fee types of an application type, or of one of its milestones.
	/// </summary>
	public interface IFeeTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		int AddOnProcessState { get; set; }
		string FeeGroup { get; set; }
		IFeeTypeCollection GetApplicationTypeFeeType { get; }
		int Count { get; }
		Result Load();
		void Clear();
		Result Remove(IFeeType feeType);
		Result RemoveByKey(object key);
		Result CopyFrom(IFeeTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeTypeCollection component.
	/// </summary>
	public class FeeTypeCollection : BusinessComponentCollection<FeeType>, IFeeTypeCollection
	{
		/// <summary>The key of the application type whose fee types are loaded (0: all).</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the milestone whose fee types are loaded (0: those of every milestone and none).</summary>
		public int AddOnProcessState { get; set; }

		/// <summary>The code of the fee group whose fee types are loaded (none: those of every group and none).</summary>
		public string FeeGroup { get; set; }

		/// <summary>The criteria of the fee types of an application type (its ApplicationType and AddOnProcessState): those of this collection.</summary>
		public IFeeTypeCollection GetApplicationTypeFeeType
		{
			// Returns this same collection, so filters set through it change this one.
			get { return this; }
		}

		/// <summary>Loads the fee types of <see cref="ApplicationType"/>, <see cref="AddOnProcessState"/> and <see cref="FeeGroup"/>, those set.</summary>
		public override Result Load()
		{
			// Rows with no application type are always excluded. ApplicationType 4 with
			// AddOnProcessState 0 gives "[ApplicationType] IS NOT NULL AND [ApplicationType] = 4":
			// the fee types of every milestone and of none.
			string filter = "[ApplicationType] IS NOT NULL";
			if (ApplicationType > 0)
				filter += " AND [ApplicationType] = " + ApplicationType;
			if (AddOnProcessState > 0)
				filter += " AND [AddOnProcessState] = " + AddOnProcessState;
			if (!string.IsNullOrEmpty(FeeGroup))
			{
				// The filter uses the group's key, so the code is first looked up with one more
				// load.
				FeeGroup group = new FeeGroup();
				group.Code = FeeGroup;
				group.LoadByID();
				filter += " AND [FeeGroup] = " + group.FeeGroupKey;
			}
			return Load(filter, null);
		}

		Result IFeeTypeCollection.Remove(IFeeType feeType)
		{
			// The cast throws for an IFeeType of any other class.
			return Remove((FeeType)feeType);
		}

		/// <summary>Fills the collection with copies of the fee types of another, to be added as new ones.</summary>
		public Result CopyFrom(IFeeTypeCollection source)
		{
			// The source must be a FeeTypeCollection, or the cast throws.
			return base.CopyFrom((FeeTypeCollection)source);
		}
	}
}
