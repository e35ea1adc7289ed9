namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Resources;

	/// <summary>
	/// A type of hearing (a hearing template) that applications of an application type go through,
	/// added at a milestone (its add-on process state) when its add-on condition allows.
	/// </summary>
	public interface IPlanHearingType : IBusinessComponent
	{
		int HearingTypeKey { get; set; }
		string HearingType { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IApplicationType ApplicationType { get; set; }
		IApplicationProcessState AddOnProcessState { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IHearingDetailTypeCollection HearingDetailTypes { get; }
		ITimeSchedule TimeSchedule { get; }
		bool AutoLoad { get; set; }
		string CheckCollectionConstraints();
		Result DeleteHearingType();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingType component.
	/// </summary>
	public class PlanHearingType : BusinessComponent, IPlanHearingType
	{
		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_AddOnProcessState;
		private IEventHandler m_AddOnConditionFormula;
		private HearingDetailTypeCollection m_HearingDetailTypes;
		private ITimeSchedule m_TimeSchedule;

		/// <summary>The key is HearingTypeKey.</summary>
		protected override string KeyField
		{
			get { return "HearingTypeKey"; }
		}

		/// <summary>The key of the hearing type.</summary>
		public int HearingTypeKey { get; set; }

		/// <summary>The code of the hearing type.</summary>
		public string HearingType { get; set; }

		/// <summary>The name of the hearing type.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the type may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the type may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The application type the hearing type belongs to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				// An empty component is created on first read, so callers never get null. Nothing
				// is loaded into it here.
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
			set { m_ApplicationType = value; }
		}

		/// <summary>The milestone at which the hearing is added to an application.</summary>
		public IApplicationProcessState AddOnProcessState
		{
			get
			{
				// An empty component is created on first read, so callers never get null. Nothing
				// is loaded into it here.
				if (m_AddOnProcessState == null)
					m_AddOnProcessState = new ApplicationProcessState();
				return m_AddOnProcessState;
			}
			set { m_AddOnProcessState = value; }
		}

		/// <summary>The formula deciding whether the hearing is added.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>The detail types (pages of details) of the hearing type.</summary>
		public IHearingDetailTypeCollection HearingDetailTypes
		{
			get
			{
				if (m_HearingDetailTypes == null)
				{
					m_HearingDetailTypes = new HearingDetailTypeCollection();
					// The key must be set before Load because the collection filters on it. The
					// list is loaded once and cached, so a later change to HearingTypeKey does not
					// reload it.
					m_HearingDetailTypes.HearingType = HearingTypeKey;
					m_HearingDetailTypes.Load();
				}
				return m_HearingDetailTypes;
			}
		}

		/// <summary>The schedule on which hearings of the type are held.</summary>
		public ITimeSchedule TimeSchedule
		{
			get
			{
				if (m_TimeSchedule == null)
					m_TimeSchedule = new TimeSchedule();
				return m_TimeSchedule;
			}
		}

		/// <summary>Whether the hearing type is loaded as soon as its key is bound; the hearing template applet loads it itself.</summary>
		public bool AutoLoad { get; set; }

		/// <summary>
		/// What still hangs on the hearing type, so that it cannot be deleted: its detail types. Empty
		/// when nothing does.
		/// </summary>
		public string CheckCollectionConstraints()
		{
			// Reading Count here triggers the lazy database load of the detail types on first use.
			if (HearingDetailTypes.Count > 0)
				return "Hearing type " + HearingType + " has " + HearingDetailTypes.Count + " detail type(s). It cannot be deleted.";
			// An empty string is the signal that the type may be deleted.
			return "";
		}

		/// <summary>Deletes the hearing type with the collections it owns.</summary>
		public Result DeleteHearingType()
		{
			// This is set before Delete so the owned collections are deleted too. It is never
			// reset afterwards.
			ProcessCollectionsRecursively = true;
			return Delete();
		}
	}

	/// <summary>
	/// The hearing types of an application type, or of one milestone of it.
	/// </summary>
	public interface IPlanHearingTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		int AddOnProcessState { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IPlanHearingType hearingType);
		Result Remove(IPlanHearingType hearingType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IPlanHearingTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingTypeCollection component.
	/// </summary>
	public class PlanHearingTypeCollection : BusinessComponentCollection<PlanHearingType>, IPlanHearingTypeCollection
	{
		/// <summary>The key of the application type whose hearing types are loaded (0: any).</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the milestone whose hearing types are loaded (1 or less: any).</summary>
		public int AddOnProcessState { get; set; }

		/// <summary>Loads the hearing types matching the filters that are set.</summary>
		public override Result Load()
		{
			string filter = "";
			// A key of 0 or less adds no application type filter.
			if (ApplicationType > 0)
				filter = "ApplicationType = " + ApplicationType;
			// A milestone key of 1 or less counts as unset, so the threshold here is 1, not 0.
			if (AddOnProcessState > 1)
				filter += (filter.Length > 0 ? " AND " : "") + "AddOnProcessState = " + AddOnProcessState;
			// With no filter, null is passed and every hearing type is loaded.
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>Empties the list and its filters, to be loaded for the filters set next (the process manager sets the milestone only for a milestone's list).</summary>
		void IPlanHearingTypeCollection.Clear()
		{
			// The filters are reset before clearing, so a later Load that sets no filter loads all
			// types rather than the previous selection.
			ApplicationType = 0;
			AddOnProcessState = 0;
			Clear();
		}

		Result IPlanHearingTypeCollection.Add(IPlanHearingType hearingType)
		{
			// Another IPlanHearingType implementation makes this cast throw InvalidCastException.
			return Add((PlanHearingType)hearingType);
		}

		Result IPlanHearingTypeCollection.Remove(IPlanHearingType hearingType)
		{
			return Remove((PlanHearingType)hearingType);
		}

		Result IPlanHearingTypeCollection.CopyFrom(IPlanHearingTypeCollection source)
		{
			// The source must be a PlanHearingTypeCollection, or the cast throws.
			return CopyFrom((PlanHearingTypeCollection)source);
		}
	}
}
