namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;

	/// <summary>
	/// A detail type of an inspection type: a page of details (its class) shown for inspections of
	/// the type when its add-on condition allows, under an access item of its own.
	/// </summary>
	public interface IInspectionDetailType : IBusinessComponent
	{
		int InspectionDetailTypeKey { get; set; }
		IInspectionType InspectionType { get; }
		string Description { get; set; }
		string ClassName { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IAccessItem AccessItem { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionDetailType component.
	/// </summary>
	public class InspectionDetailType : BusinessComponent, IInspectionDetailType
	{
		private IInspectionType m_InspectionType;
		private IEventHandler m_AddOnConditionFormula;
		private IAccessItem m_AccessItem;

		/// <summary>The key of the detail type.</summary>
		public int InspectionDetailTypeKey { get; set; }

		/// <summary>The inspection type the details belong to.</summary>
		public IInspectionType InspectionType
		{
			get
			{
				if (m_InspectionType == null)
					m_InspectionType = new InspectionType();
				return m_InspectionType;
			}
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
				// Never null, like the other getters here. The first read makes an empty
				// EventHandler and later reads return it. With no setter, this is the only formula
				// object the type holds.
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
	/// Detail types of inspection types: all of them, or those of one inspection type.
	/// </summary>
	public interface IInspectionDetailTypeCollection : System.Collections.IEnumerable
	{
		int InspectionType { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IInspectionDetailType detailType);
		Result Remove(IInspectionDetailType detailType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IInspectionDetailTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionDetailTypeCollection component.
	/// </summary>
	public class InspectionDetailTypeCollection : BusinessComponentCollection<InspectionDetailType>, IInspectionDetailTypeCollection
	{
		/// <summary>The key of the inspection type whose detail types are loaded (0: any).</summary>
		public int InspectionType { get; set; }

		/// <summary>Loads the detail types of <see cref="InspectionType"/>, or all of them.</summary>
		public override Result Load()
		{
			// Any key of 0 or below loads the detail types of every inspection type. Example: key
			// 8 gives "InspectionType = 8".
			return Load(InspectionType > 0 ? "InspectionType = " + InspectionType : null, null);
		}

		Result IInspectionDetailTypeCollection.Add(IInspectionDetailType detailType)
		{
			// The argument must be an InspectionDetailType. Any other implementation of the
			// interface throws InvalidCastException here, and the same holds for Remove.
			return Add((InspectionDetailType)detailType);
		}

		Result IInspectionDetailTypeCollection.Remove(IInspectionDetailType detailType)
		{
			return Remove((InspectionDetailType)detailType);
		}

		Result IInspectionDetailTypeCollection.CopyFrom(IInspectionDetailTypeCollection source)
		{
			// The source must be an InspectionDetailTypeCollection, or the cast throws
			// InvalidCastException.
			return CopyFrom((InspectionDetailTypeCollection)source);
		}
	}
}
