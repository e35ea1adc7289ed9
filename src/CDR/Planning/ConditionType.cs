namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A type of condition set on applications of an application type, added at a milestone (its
	/// add-on process state) when its add-on condition allows.
	/// </summary>
	public interface IConditionType : IBusinessComponent
	{
		int ConditionTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IApplicationType ApplicationType { get; set; }
		IApplicationProcessState AddOnProcessState { get; set; }
		IEventHandler AddOnConditionFormula { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ConditionType component.
	/// </summary>
	public class ConditionType : BusinessComponent, IConditionType
	{
		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_AddOnProcessState;
		private IEventHandler m_AddOnConditionFormula;

		/// <summary>The key of the condition type.</summary>
		public int ConditionTypeKey { get; set; }

		/// <summary>The code of the condition type.</summary>
		public string Code { get; set; }

		/// <summary>What the condition is.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the type may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the type may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The application type the condition type belongs to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				// Created on first read, so it is never null. Setting null makes the next read
				// create a blank one.
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
			set { m_ApplicationType = value; }
		}

		/// <summary>The milestone at which the condition is added to an application.</summary>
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

		/// <summary>The formula deciding whether the condition is added.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				// There is no setter: the formula is edited in place on the instance returned.
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>
		/// Loads the condition type of the same code at the same milestone (the one its code names in the
		/// application type, else its key; key 1 or less: none) of the same application type;
		/// NoDataFound when there is none.
		/// </summary>
		public override Result LoadByID()
		{
			// A milestone of 1 or less matches rows whose milestone is null or 1 or less rather
			// than one exact key. For example, 5 adds "AND AddOnProcessState = 5".
			int milestone = ApplicationProcessState.KeyNamedIn(AddOnProcessState, Convert.ToInt32(ApplicationType.PrimaryKey));
			// The application type key is joined into the filter as it is. Only the code goes
			// through Literal, and a null code is searched as an empty one.
			return LoadFirst("ApplicationType = " + ApplicationType.PrimaryKey
				+ (milestone > 1 ? " AND AddOnProcessState = " + milestone : " AND (AddOnProcessState IS NULL OR AddOnProcessState <= 1)")
				+ " AND Code = " + IDOperativeByCommonID.Literal(Code ?? ""));
		}

		/// <summary>Loads the first condition type matching a filter.</summary>
		private Result LoadFirst(string filter)
		{
			ConditionTypeCollection found = new ConditionTypeCollection();
			Result result = found.LoadWhere(filter);
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				// Only the first match is used. Reloading by key then fills every field from its
				// row.
				ConditionTypeKey = found[0].ConditionTypeKey;
				result = LoadByKey();
			}
			return result;
		}

	}

	/// <summary>
	/// The condition types of an application type, or of one milestone of it.
	/// </summary>
	public interface IConditionTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		int AddOnProcessState { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IConditionType conditionType);
		Result Remove(IConditionType conditionType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IConditionTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ConditionTypeCollection component.
	/// </summary>
	public class ConditionTypeCollection : BusinessComponentCollection<ConditionType>, IConditionTypeCollection
	{
		/// <summary>The key of the application type whose condition types are loaded (0: any).</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the milestone whose condition types are loaded (1 or less: any).</summary>
		public int AddOnProcessState { get; set; }

		/// <summary>Loads the condition types matching the filters that are set.</summary>
		public override Result Load()
		{
			// Each filter is added only when set, and with none set every condition type is
			// loaded. ApplicationType 3 with AddOnProcessState 1 gives "ApplicationType = 3",
			// since milestone 1 means any.
			string filter = "";
			if (ApplicationType > 0)
				filter = "ApplicationType = " + ApplicationType;
			if (AddOnProcessState > 1)
				filter += (filter.Length > 0 ? " AND " : "") + "AddOnProcessState = " + AddOnProcessState;
			// An empty filter is passed as null, the form for no filter.
			return Load(filter.Length > 0 ? filter : null, null);
		}

		internal Result LoadWhere(string filter)
		{
			return Load(filter, null);
		}

		Result IConditionTypeCollection.Add(IConditionType conditionType)
		{
			// The cast throws InvalidCastException for an IConditionType of any other class.
			return Add((ConditionType)conditionType);
		}

		Result IConditionTypeCollection.Remove(IConditionType conditionType)
		{
			return Remove((ConditionType)conditionType);
		}

		/// <summary>Empties the list and leaves it as a new one would be: no application type, no milestone.</summary>
		void IConditionTypeCollection.Clear()
		{
			// The filters are reset too, so a later Load does not reuse the old application type
			// or milestone.
			Clear();
			ApplicationType = 0;
			AddOnProcessState = 0;
		}

		Result IConditionTypeCollection.CopyFrom(IConditionTypeCollection source)
		{
			// The source must be a ConditionTypeCollection, or the cast throws.
			return CopyFrom((ConditionTypeCollection)source);
		}
	}
}
