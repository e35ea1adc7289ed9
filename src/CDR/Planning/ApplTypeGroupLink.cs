namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of an application type to a filter group (the work group it is in).
	/// </summary>
	public interface IApplTypeGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IApplicationType ApplicationType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplTypeGroupLink component.
	/// </summary>
	public class ApplTypeGroupLink : BusinessComponent, IApplTypeGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IApplicationType m_ApplicationType;

		/// <summary>The key of the link.</summary>
		public int ApplTypeGroupLinkKey { get; set; }

		/// <summary>The work group.</summary>
		public IFilterGroup FilterGroup
		{
			get
			{
				// Created empty on first read, so the getter never returns null and callers can
				// set the group's key through it.
				if (m_FilterGroup == null)
					m_FilterGroup = new FilterGroup();
				return m_FilterGroup;
			}
		}

		/// <summary>The application type linked.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
		}

		/// <summary>Adds the link; an application type entered by its name is looked up for its key.</summary>
		public override Result Add()
		{
			// The name is looked up only when no key is set. A key already set is used as it
			// stands.
			if (ApplicationType.ApplicationTypeKey == 0 && !string.IsNullOrEmpty(ApplicationType.ApplicationType))
			{
				Result result = ApplicationType.LoadByID();
				// A failed or empty lookup gives error 100 naming the type, and the link is not
				// added.
				if (!result.IsSuccess || result.IsNoDataFound)
					return new Result(100L, ResultSeverity.Error, "Invalid application type " + ApplicationType.ApplicationType + ".");
			}
			return base.Add();
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its application type. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// With no key, the link is found through the pair of keys it joins.
			if (ApplTypeGroupLinkKey == 0)
			{
				ApplTypeGroupLinkCollection links = new ApplTypeGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.ApplicationType = ApplicationType.ApplicationTypeKey;
				// The || stops before any query when either key is 0. A failed load or no rows
				// gives NoDataFound.
				if (links.FilterGroup == 0 || links.ApplicationType == 0 || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				// The first matching link's key is used, then the row is read by it.
				ApplTypeGroupLinkKey = links[0].ApplTypeGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of one application type or of one work group (or of all) to filter groups.
	/// </summary>
	public interface IApplTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplTypeGroupLinkCollection component.
	/// </summary>
	public class ApplTypeGroupLinkCollection : BusinessComponentCollection<ApplTypeGroupLink>, IApplTypeGroupLinkCollection
	{
		/// <summary>The key of the application type whose links are loaded; 0: all.</summary>
		public int ApplicationType { get; set; }

		/// <summary>The key of the work group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>Loads the links of <see cref="ApplicationType"/> and <see cref="FilterGroup"/>, where set.</summary>
		public override Result Load()
		{
			// For example, type 12 and group 4 give "ApplicationType = 12 AND FilterGroup = 4".
			// Both 0 give a null filter, which loads every link.
			string filter = ApplicationType == 0 ? "" : "ApplicationType = " + ApplicationType;
			if (FilterGroup != 0)
				filter += (filter == "" ? "" : " AND ") + "FilterGroup = " + FilterGroup;
			return Load(filter == "" ? null : filter, null);
		}
	}
}
