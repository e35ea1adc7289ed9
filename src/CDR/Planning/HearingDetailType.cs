namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;

	/// <summary>
	/// A detail type of a hearing type: a page of details (its class) shown for hearings of
	/// the type when its add-on condition allows, under an access item of its own.
	/// </summary>
	public interface IHearingDetailType : IBusinessComponent
	{
		int HearingDetailTypeKey { get; set; }
		IPlanHearingType HearingType { get; }
		IApplicationType ApplicationType { get; }
		string Description { get; set; }
		string ClassName { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingDetailType component.
	/// </summary>
	public class HearingDetailType : BusinessComponent, IHearingDetailType
	{
		private IPlanHearingType m_HearingType;
		private IEventHandler m_AddOnConditionFormula;
		private IAccessItem m_AccessItem;

		/// <summary>The key of the detail type.</summary>
		public int HearingDetailTypeKey { get; set; }

		/// <summary>The hearing type the details belong to.</summary>
		public IPlanHearingType HearingType
		{
			get
			{
				// An empty hearing type is made on first read, so ApplicationType below can read
				// through it without a null check.
				if (m_HearingType == null)
					m_HearingType = new PlanHearingType();
				return m_HearingType;
			}
		}

		/// <summary>The application type of the hearing type.</summary>
		public IApplicationType ApplicationType
		{
			// This is read through HearingType, so it is only as loaded as that hearing type.
			get { return HearingType.ApplicationType; }
		}

		/// <summary>The name of the detail type.</summary>
		public string Description { get; set; } = NullDefault.StringDefault;

		/// <summary>The class of the page of details.</summary>
		public string ClassName { get; set; } = NullDefault.StringDefault;

		/// <summary>The date from which the detail type may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the detail type may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The formula deciding whether the details are shown.</summary>
		public IEventHandler AddOnConditionFormula
		{
			get
			{
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>The access item of the detail type.</summary>
		public IAccessItem AccessItem
		{
			get
			{
				if (m_AccessItem == null)
					m_AccessItem = new AccessItem();
				return m_AccessItem;
			}
		}
	}

	/// <summary>
	/// Detail types of hearing types: all of them, or those of one hearing type.
	/// </summary>
	public interface IHearingDetailTypeCollection : System.Collections.IEnumerable
	{
		int HearingType { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IHearingDetailType detailType);
		Result Remove(IHearingDetailType detailType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IHearingDetailTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingDetailTypeCollection component.
	/// </summary>
	public class HearingDetailTypeCollection : BusinessComponentCollection<HearingDetailType>, IHearingDetailTypeCollection
	{
		/// <summary>The key of the hearing type whose detail types are loaded (0: any).</summary>
		public int HearingType { get; set; }

		/// <summary>Loads the detail types of <see cref="HearingType"/>, or all of them.</summary>
		public override Result Load()
		{
			// Only a positive key filters. A key of 0 or below loads every detail type. The key is
			// numeric, so it goes into the filter without quoting.
			return Load(HearingType > 0 ? "HearingType = " + HearingType : null, null);
		}

		/// <summary>
		/// These explicit implementations cast to the concrete types and throw InvalidCastException
		/// for any other implementation.
		/// </summary>
		Result IHearingDetailTypeCollection.Add(IHearingDetailType detailType)
		{
			return Add((HearingDetailType)detailType);
		}

		Result IHearingDetailTypeCollection.Remove(IHearingDetailType detailType)
		{
			return Remove((HearingDetailType)detailType);
		}

		Result IHearingDetailTypeCollection.CopyFrom(IHearingDetailTypeCollection source)
		{
			return CopyFrom((HearingDetailTypeCollection)source);
		}
	}
}
