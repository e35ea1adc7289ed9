namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;

	/// <summary>
	/// A detail type of an application type: a page of details (its class) shown for applications of
	/// the type from a milestone (its add-on process state) when its add-on condition allows, under
	/// an access item of its own.
	/// </summary>
	public interface IApplicationDetailType : IBusinessComponent
	{
		int ApplicationDetailTypeKey { get; set; }
		IApplicationType ApplicationType { get; }
		IApplicationProcessState AddOnProcessState { get; }
		string Description { get; set; }
		string ClassName { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IEventHandler AddOnConditionFormula { get; }
		IAccessItem AccessItem { get; }
		bool IsShownInStartApplication { get; set; }
		int DisplayOrder { get; set; }
		UserContext UserInfo { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationDetailType component.
	/// </summary>
	public class ApplicationDetailType : BusinessComponent, IApplicationDetailType
	{
		private IApplicationType m_ApplicationType;
		private IApplicationProcessState m_AddOnProcessState;
		private IEventHandler m_AddOnConditionFormula;
		private IAccessItem m_AccessItem;

		/// <summary>The key of the detail type.</summary>
		public int ApplicationDetailTypeKey { get; set; }

		/// <summary>The application type the details belong to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				// This and the getters below create an empty component on first read, so they
				// never return null.
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
		}

		/// <summary>The milestone from which the details are shown.</summary>
		public IApplicationProcessState AddOnProcessState
		{
			get
			{
				if (m_AddOnProcessState == null)
					m_AddOnProcessState = new ApplicationProcessState();
				return m_AddOnProcessState;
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
				if (m_AddOnConditionFormula == null)
					m_AddOnConditionFormula = new Welririx.Core.EventHandler();
				return m_AddOnConditionFormula;
			}
		}

		/// <summary>Whether the page is shown when an application is started.</summary>
		public bool IsShownInStartApplication { get; set; }

		/// <summary>The place of the page among the detail pages of an application.</summary>
		public int DisplayOrder { get; set; }

		/// <summary>The user the detail type is worked on for.</summary>
		public UserContext UserInfo
		{
			// Read from the current user each time and never stored on the detail type.
			get { return ServerApplication.CurrentUser; }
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
	/// Detail types of application types: all of them, or those of one application type or milestone.
	/// </summary>
	public interface IApplicationDetailTypeCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		int AddOnProcessState { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Add(IApplicationDetailType detailType);
		Result Remove(IApplicationDetailType detailType);
		Result RemoveByKey(object key);
		void Clear();
		Result CopyFrom(IApplicationDetailTypeCollection source);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationDetailTypeCollection component.
	/// </summary>
	public class ApplicationDetailTypeCollection : BusinessComponentCollection<ApplicationDetailType>, IApplicationDetailTypeCollection
	{
		/// <summary>The key of the application type whose detail types are loaded (0: any).</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the milestone whose detail types are loaded (1 or less: any).</summary>
		public int AddOnProcessState { get; set; }

		/// <summary>Loads the detail types matching the filters that are set.</summary>
		public override Result Load()
		{
			string filter = "";
			// Keys of 0 or less leave the application type unfiltered.
			if (ApplicationType > 0)
				filter = "ApplicationType = " + ApplicationType;
			// Above 1 only, so both 0 and the reserved Continuous key 1 mean any milestone. For
			// example, 12 and 40 give "ApplicationType = 12 AND AddOnProcessState = 40".
			if (AddOnProcessState > 1)
				filter += (filter.Length > 0 ? " AND " : "") + "AddOnProcessState = " + AddOnProcessState;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>
		/// This method and the two below cast to the concrete class, so any other implementation of
		/// the interface throws InvalidCastException.
		/// </summary>
		Result IApplicationDetailTypeCollection.Add(IApplicationDetailType detailType)
		{
			return Add((ApplicationDetailType)detailType);
		}

		Result IApplicationDetailTypeCollection.Remove(IApplicationDetailType detailType)
		{
			return Remove((ApplicationDetailType)detailType);
		}

		Result IApplicationDetailTypeCollection.CopyFrom(IApplicationDetailTypeCollection source)
		{
			return CopyFrom((ApplicationDetailTypeCollection)source);
		}
	}
}
