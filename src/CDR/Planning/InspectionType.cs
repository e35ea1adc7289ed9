namespace Welririx.CDR.Planning
{
	using System;
	using System.Globalization;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A type of inspection that applications of an application type go through, added to the
	/// process at a milestone (its add-on process state) when its add-on condition allows.
	/// </summary>
	public interface IInspectionType : IBusinessComponent
	{
		int InspectionTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IApplicationType ApplicationType { get; set; }
		IApplicationProcessState AddOnProcessState { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IEventHandler MaximumInspectionFormula { get; }
		IEventHandler AssignmentGroupFormula { get; }
		IEventHandler ScheduleConditionFormula { get; }
		IFeeType MaximumInspectionFee { get; }
		IInspectionDetailTypeCollection InspectionDetailTypes { get; }
		string CheckCollectionConstraints();
		Result ValidateInspectionType();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionType component.
	/// </summary>
	public class InspectionType : BusinessComponent, IInspectionType
	{
		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_AddOnProcessState;
		private IEventHandler m_AddOnConditionFormula;
		private IEventHandler m_MaximumInspectionFormula;
		private IEventHandler m_AssignmentGroupFormula;
		private IEventHandler m_ScheduleConditionFormula;
		private IFeeType m_MaximumInspectionFee;
		private InspectionDetailTypeCollection m_InspectionDetailTypes;

		/// <summary>The key of the inspection type.</summary>
		public int InspectionTypeKey { get; set; }

		/// <summary>The code of the inspection type.</summary>
		public string Code { get; set; }

		/// <summary>What the inspection is.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the type may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the type may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The application type the inspection type belongs to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
			// The setter accepts null. The next read then makes a fresh ApplicationType in its
			// place; AddOnProcessState behaves the same way.
			set { m_ApplicationType = value; }
		}

		/// <summary>The milestone at which the inspection is added to an application.</summary>
		public IApplicationProcessState AddOnProcessState
		{
			get
			{
				if (m_AddOnProcessState == null)
					m_AddOnProcessState = new ApplicationProcessState();
				return m_AddOnProcessState;
			}
			set { m_AddOnProcessState = value; }
		}

		/// <summary>The formula deciding whether the inspection is added.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>The formula giving the maximum number of inspections.</summary>
		public IEventHandler MaximumInspectionFormula
		{
			get
			{
				if (m_MaximumInspectionFormula == null)
					m_MaximumInspectionFormula = new Welririx.Core.EventHandler();
				return m_MaximumInspectionFormula;
			}
		}

		/// <summary>The formula choosing the group the inspection is assigned to.</summary>
		public IEventHandler AssignmentGroupFormula
		{
			get
			{
				if (m_AssignmentGroupFormula == null)
					m_AssignmentGroupFormula = new Welririx.Core.EventHandler();
				return m_AssignmentGroupFormula;
			}
		}

		/// <summary>The formula deciding whether the inspection may be scheduled.</summary>
		public IEventHandler ScheduleConditionFormula
		{
			get
			{
				if (m_ScheduleConditionFormula == null)
					m_ScheduleConditionFormula = new Welririx.Core.EventHandler();
				return m_ScheduleConditionFormula;
			}
		}

		/// <summary>The fee charged for inspections beyond the maximum.</summary>
		public IFeeType MaximumInspectionFee
		{
			get
			{
				if (m_MaximumInspectionFee == null)
					m_MaximumInspectionFee = new FeeType();
				return m_MaximumInspectionFee;
			}
		}

		/// <summary>The detail types (pages of details) of the inspection type.</summary>
		public IInspectionDetailTypeCollection InspectionDetailTypes
		{
			get
			{
				// The list is loaded once, on first read, with the InspectionTypeKey of that
				// moment. If it is read while the key is 0, it holds the detail types of every
				// inspection type, and a later change of key does not reload it.
				if (m_InspectionDetailTypes == null)
				{
					m_InspectionDetailTypes = new InspectionDetailTypeCollection();
					m_InspectionDetailTypes.InspectionType = InspectionTypeKey;
					m_InspectionDetailTypes.Load();
				}
				return m_InspectionDetailTypes;
			}
		}

		/// <summary>
		/// Loads the inspection type of the same code at the same milestone (the one its code names in the
		/// application type, else its key; key 1 or less: none) of the same application type;
		/// NoDataFound when there is none.
		/// </summary>
		public override Result LoadByID()
		{
			// A milestone of 1 or less counts as none and matches rows with no add-on state or one
			// of 1 or less. Example: milestone 4 adds " AND AddOnProcessState = 4".
			int milestone = ApplicationProcessState.KeyNamedIn(AddOnProcessState, Convert.ToInt32(ApplicationType.PrimaryKey));
			return LoadFirst("ApplicationType = " + ApplicationType.PrimaryKey
				+ (milestone > 1 ? " AND AddOnProcessState = " + milestone : " AND (AddOnProcessState IS NULL OR AddOnProcessState <= 1)")
				+ " AND Code = " + IDOperativeByCommonID.Literal(Code ?? ""));
		}

		/// <summary>
		/// Looks for a current (not expired) inspection type of this code in this application type and
		/// takes its key; NoDataFound when there is none.
		/// </summary>
		public Result ValidateInspectionType()
		{
			InspectionTypeCollection found = new InspectionTypeCollection();
			Result result = found.LoadCurrent(Convert.ToInt32(ApplicationType.PrimaryKey), Code);
			// NoDataFound is tested apart from IsSuccess, so found[0] is read only when rows came
			// back. If several current types share the code, the first one loaded gives the key.
			if (result.IsSuccess && !result.IsNoDataFound)
				InspectionTypeKey = found[0].InspectionTypeKey;
			// On NoDataFound or failure, InspectionTypeKey keeps whatever it held before.
			return result;
		}

		/// <summary>
		/// What still hangs on the inspection type, so that it cannot be deleted: its detail types and its
		/// links to code-violation groups. Empty when nothing does.
		/// </summary>
		public string CheckCollectionConstraints()
		{
			string message = "";
			// This read loads the detail types if they were not yet loaded, with the key of that
			// moment.
			if (InspectionDetailTypes.Count > 0)
				message += "Inspection type " + Code + " has " + InspectionDetailTypes.Count + " detail type(s). ";
			InspectionTypeCodeViolationGroupCollection groups = new InspectionTypeCodeViolationGroupCollection();
			groups.InspectionType = InspectionTypeKey;
			groups.Load();
			if (groups.Count > 0)
				message += "Inspection type " + Code + " is linked to " + groups.Count + " code violation group(s). ";
			// The closing sentence is added only when something was found, so an empty string
			// means nothing blocks deletion. Example: 2 detail types and no groups give
			// "Inspection type C has 2 detail type(s). It cannot be deleted."
			if (message.Length > 0)
				message += "It cannot be deleted.";
			return message;
		}

		/// <summary>Loads the first inspection type matching a filter.</summary>
		private Result LoadFirst(string filter)
		{
			InspectionTypeCollection found = new InspectionTypeCollection();
			Result result = found.LoadWhere(filter);
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				InspectionTypeKey = found[0].InspectionTypeKey;
				// The key is taken from the match and the type is reloaded by that key, so every
				// field comes from the stored row rather than from the values used in the filter.
				result = LoadByKey();
			}
			return result;
		}


		/// <summary>The filter of the types not expired today.</summary>
		internal static string Current
		{
			// The invariant culture keeps the month-first form and plain digits whatever the
			// server culture is. A type expiring today is still current, and one with no
			// ExpireDate never expires.
			get { return "(ExpireDate IS NULL OR ExpireDate >= #" + ServerApplication.GetDateToday().ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#)"; }
		}
	}

	/// <summary>
	/// The inspection types of an application type, or of one milestone of it.
	/// </summary>
	public interface IInspectionTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		int AddOnProcessState { get; set; }
		int MaximumInspectionFee { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IInspectionType inspectionType);
		Result Remove(IInspectionType inspectionType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IInspectionTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionTypeCollection component.
	/// </summary>
	public class InspectionTypeCollection : BusinessComponentCollection<InspectionType>, IInspectionTypeCollection
	{
		/// <summary>The key of the application type whose inspection types are loaded (0: any).</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the milestone whose inspection types are loaded (1 or less: any).</summary>
		public int AddOnProcessState { get; set; }

		/// <summary>The key of the fee type charged beyond the maximum of the inspection types loaded (0: any).</summary>
		public int MaximumInspectionFee { get; set; }

		/// <summary>Loads the inspection types matching the filters that are set.</summary>
		public override Result Load()
		{
			string filter = "";
			if (ApplicationType > 0)
				filter = "ApplicationType = " + ApplicationType;
			// A milestone of 1 or less adds no condition here, whereas LoadByID then asks for rows
			// with none. Example: application type 12, milestone 1 and fee 3 give "ApplicationType
			// = 12 AND MaximumInspectionFee = 3".
			if (AddOnProcessState > 1)
				filter += (filter.Length > 0 ? " AND " : "") + "AddOnProcessState = " + AddOnProcessState;
			if (MaximumInspectionFee > 0)
				filter += (filter.Length > 0 ? " AND " : "") + "MaximumInspectionFee = " + MaximumInspectionFee;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>Loads the current (not expired) inspection types of a code in an application type.</summary>
		internal Result LoadCurrent(int applicationType, string code)
		{
			return Load("ApplicationType = " + applicationType + " AND Code = " + IDOperativeByCommonID.Literal(code ?? "") + " AND " + InspectionType.Current, "InspectionTypeKey");
		}

		internal Result LoadWhere(string filter)
		{
			return Load(filter, null);
		}

		Result IInspectionTypeCollection.Add(IInspectionType inspectionType)
		{
			return Add((InspectionType)inspectionType);
		}

		Result IInspectionTypeCollection.Remove(IInspectionType inspectionType)
		{
			return Remove((InspectionType)inspectionType);
		}

		/// <summary>Empties the list and leaves it as a new one would be: no application type, no milestone.</summary>
		void IInspectionTypeCollection.Clear()
		{
			// This calls the class's own Clear, not this method again. Only a Clear through the
			// interface resets the filters, so a later Load then loads every inspection type.
			Clear();
			ApplicationType = 0;
			AddOnProcessState = 0;
			MaximumInspectionFee = 0;
		}

		Result IInspectionTypeCollection.CopyFrom(IInspectionTypeCollection source)
		{
			// The source must be an InspectionTypeCollection, or the cast throws
			// InvalidCastException. Add and Remove likewise need an InspectionType.
			return CopyFrom((InspectionTypeCollection)source);
		}
	}
}
