namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A filter group: a named group of codes, so that one choice filters the next (the work types
	/// an application type allows, the occupancy types a work group allows, the results a hearing,
	/// review or inspection type allows). Its name is unique.
	/// </summary>
	public interface IFilterGroup : IBusinessComponent
	{
		/// <summary>
		/// The link lists below are built on first read. They are built again whenever
		/// FilterGroupKey no longer matches the key they were built for.
		/// </summary>
		int FilterGroupKey { get; set; }
		string Name { get; set; }
		CDRFilterCodeGroupType GroupType { get; set; }
		bool ShowAllCode { get; set; }
		IApplWorkGroupLinkCollection ApplWorkRelationships { get; }
		IApplWorkGroupLinkCollection WorkOccRelationships { get; }
		IApplTypeGroupLinkCollection ApplicationTypeLinks { get; }
		IWorkTypeGroupLinkCollection WorkTypeLinks { get; }
		IHearingTypeGroupLinkCollection HearingTypeLinks { get; }
		IReviewTypeGroupLinkCollection ReviewTypeLinks { get; }
		IInspectionTypeGroupLinkCollection InspectionTypeLinks { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FilterGroup component.
	/// </summary>
	public class FilterGroup : BusinessComponent, IFilterGroup
	{
		/// <summary>
		/// Null means not built yet. Clear sets them back to null so the next read loads them
		/// again.
		/// </summary>
		private ApplWorkGroupLinkCollection m_ApplWorkRelationships;
		private ApplWorkGroupLinkCollection m_WorkOccRelationships;
		private ApplTypeGroupLinkCollection m_ApplicationTypeLinks;
		private WorkTypeGroupLinkCollection m_WorkTypeLinks;
		private HearingTypeGroupLinkCollection m_HearingTypeLinks;
		private ReviewTypeGroupLinkCollection m_ReviewTypeLinks;
		private InspectionTypeGroupLinkCollection m_InspectionTypeLinks;

		/// <summary>The key of the group.</summary>
		public int FilterGroupKey { get; set; }

		/// <summary>The name of the group (unique).</summary>
		public string Name { get; set; }

		/// <summary>The kind of the group: the codes it links.</summary>
		public CDRFilterCodeGroupType GroupType { get; set; }

		/// <summary>Whether the group allows every code (its code links are then not used).</summary>
		public bool ShowAllCode { get; set; }

		/// <summary>Of an occupancy group: the work groups it is linked to.</summary>
		public IApplWorkGroupLinkCollection ApplWorkRelationships
		{
			get
			{
				// The list remembers the key it was built for. After FilterGroupKey changes it is
				// rebuilt, so links of another group are never returned.
				if (m_ApplWorkRelationships == null || IsStale(m_ApplWorkRelationships.WorkOccGroup))
				{
					m_ApplWorkRelationships = new ApplWorkGroupLinkCollection();
					m_ApplWorkRelationships.WorkOccGroup = FilterGroupKey;
					// A group not yet saved (key 0) has no links in the database, so its list
					// stays empty instead of being loaded.
					if (FilterGroupKey != 0)
						m_ApplWorkRelationships.Load();
				}
				return m_ApplWorkRelationships;
			}
		}

		/// <summary>Of a work group: the occupancy groups it is linked to.</summary>
		public IApplWorkGroupLinkCollection WorkOccRelationships
		{
			get
			{
				// This property reads the same link table as ApplWorkRelationships, but filtered
				// by the other end (ApplWorkGroup instead of WorkOccGroup).
				if (m_WorkOccRelationships == null || IsStale(m_WorkOccRelationships.ApplWorkGroup))
				{
					m_WorkOccRelationships = new ApplWorkGroupLinkCollection();
					m_WorkOccRelationships.ApplWorkGroup = FilterGroupKey;
					if (FilterGroupKey != 0)
						m_WorkOccRelationships.Load();
				}
				return m_WorkOccRelationships;
			}
		}

		/// <summary>Of a work group: the application types in it.</summary>
		public IApplTypeGroupLinkCollection ApplicationTypeLinks
		{
			get
			{
				if (m_ApplicationTypeLinks == null || IsStale(m_ApplicationTypeLinks.FilterGroup))
				{
					m_ApplicationTypeLinks = new ApplTypeGroupLinkCollection();
					m_ApplicationTypeLinks.FilterGroup = FilterGroupKey;
					if (FilterGroupKey != 0)
						m_ApplicationTypeLinks.Load();
				}
				return m_ApplicationTypeLinks;
			}
		}

		/// <summary>Of a work group: the work types it allows.</summary>
		public IWorkTypeGroupLinkCollection WorkTypeLinks
		{
			get
			{
				if (m_WorkTypeLinks == null || IsStale(m_WorkTypeLinks.FilterGroup))
				{
					m_WorkTypeLinks = new WorkTypeGroupLinkCollection();
					m_WorkTypeLinks.FilterGroup = FilterGroupKey;
					if (FilterGroupKey != 0)
						m_WorkTypeLinks.Load();
				}
				return m_WorkTypeLinks;
			}
		}

		/// <summary>Of a hearing result group: the hearing types in it.</summary>
		public IHearingTypeGroupLinkCollection HearingTypeLinks
		{
			get
			{
				if (m_HearingTypeLinks == null || IsStale(m_HearingTypeLinks.FilterGroup))
				{
					m_HearingTypeLinks = new HearingTypeGroupLinkCollection();
					m_HearingTypeLinks.FilterGroup = FilterGroupKey;
					if (FilterGroupKey != 0)
						m_HearingTypeLinks.Load();
				}
				return m_HearingTypeLinks;
			}
		}

		/// <summary>Of a review result group: the review types in it.</summary>
		public IReviewTypeGroupLinkCollection ReviewTypeLinks
		{
			get
			{
				if (m_ReviewTypeLinks == null || IsStale(m_ReviewTypeLinks.FilterGroup))
				{
					m_ReviewTypeLinks = new ReviewTypeGroupLinkCollection();
					m_ReviewTypeLinks.FilterGroup = FilterGroupKey;
					if (FilterGroupKey != 0)
						m_ReviewTypeLinks.Load();
				}
				return m_ReviewTypeLinks;
			}
		}

		/// <summary>Of an inspection result group: the inspection types in it.</summary>
		public IInspectionTypeGroupLinkCollection InspectionTypeLinks
		{
			get
			{
				if (m_InspectionTypeLinks == null || IsStale(m_InspectionTypeLinks.FilterGroup))
				{
					m_InspectionTypeLinks = new InspectionTypeGroupLinkCollection();
					m_InspectionTypeLinks.FilterGroup = FilterGroupKey;
					if (FilterGroupKey != 0)
						m_InspectionTypeLinks.Load();
				}
				return m_InspectionTypeLinks;
			}
		}

		/// <summary>Loads the group by its name (without regard to case, as the database compares it); by its key when it has no name. NoDataFound when there is none.</summary>
		public override Result LoadByID()
		{
			if (string.IsNullOrEmpty(Name))
				return LoadByKey();

			FilterGroupCollection groups = new FilterGroupCollection();
			DBOperativeCollection criteria = new DBOperativeCollection();
			// The name is trimmed before the lookup, so " Residential " finds the group named
			// "Residential".
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.Name", ComparisonOperator.Equal, Name.Trim()));
			Result result = groups.Load(criteria);
			// NoDataFound and failures go back to the caller unchanged. Since the name is unique,
			// the first match is the group.
			if (result.IsNoDataFound || !result.IsSuccess)
				return result;

			// Taking the key and then loading by key fills every field the same way a plain load
			// by key does.
			FilterGroupKey = groups[0].FilterGroupKey;
			return LoadByKey();
		}

		/// <summary>Deletes the group with its links to codes (the links between work and occupancy groups are the caller's to remove first).</summary>
		public override Result Delete()
		{
			// A group with key 0 was never saved, so there is nothing to delete.
			if (FilterGroupKey == 0)
				return Result.NoDataFound;

			// The results are summed, so every kind of link is deleted even when one deletion
			// fails. The group row is deleted only when all of them succeeded.
			Result result = Result.Success;
			ApplTypeGroupLinkCollection applTypes = new ApplTypeGroupLinkCollection();
			applTypes.FilterGroup = FilterGroupKey;
			result += applTypes.DeleteItems();
			WorkTypeGroupLinkCollection workTypes = new WorkTypeGroupLinkCollection();
			workTypes.FilterGroup = FilterGroupKey;
			result += workTypes.DeleteItems();
			// Occupancy type links and result links are deleted here too, though the group has no
			// property for them.
			OccupancyTypeGroupLinkCollection occupancyTypes = new OccupancyTypeGroupLinkCollection();
			occupancyTypes.FilterGroup = FilterGroupKey;
			result += occupancyTypes.DeleteItems();
			HearingTypeGroupLinkCollection hearingTypes = new HearingTypeGroupLinkCollection();
			hearingTypes.FilterGroup = FilterGroupKey;
			result += hearingTypes.DeleteItems();
			HearingResultGroupLinkCollection hearingResults = new HearingResultGroupLinkCollection();
			hearingResults.FilterGroup = FilterGroupKey;
			result += hearingResults.DeleteItems();
			ReviewTypeGroupLinkCollection reviewTypes = new ReviewTypeGroupLinkCollection();
			reviewTypes.FilterGroup = FilterGroupKey;
			result += reviewTypes.DeleteItems();
			ReviewResultGroupLinkCollection reviewResults = new ReviewResultGroupLinkCollection();
			reviewResults.FilterGroup = FilterGroupKey;
			result += reviewResults.DeleteItems();
			InspectionTypeGroupLinkCollection inspectionTypes = new InspectionTypeGroupLinkCollection();
			inspectionTypes.FilterGroup = FilterGroupKey;
			result += inspectionTypes.DeleteItems();
			InspectionResultGroupLinkCollection inspectionResults = new InspectionResultGroupLinkCollection();
			inspectionResults.FilterGroup = FilterGroupKey;
			result += inspectionResults.DeleteItems();
			if (!result.IsSuccess)
				return result;
			return base.Delete();
		}

		/// <summary>Sets every field back to empty, the links dropped.</summary>
		public override Result Clear()
		{
			m_ApplWorkRelationships = null;
			m_WorkOccRelationships = null;
			m_ApplicationTypeLinks = null;
			m_WorkTypeLinks = null;
			m_HearingTypeLinks = null;
			m_ReviewTypeLinks = null;
			m_InspectionTypeLinks = null;
			return base.Clear();
		}

		/// <summary>Whether links loaded for another group must be loaded again.</summary>
		private bool IsStale(int ownerKey)
		{
			return ownerKey != FilterGroupKey;
		}
	}

	/// <summary>
	/// Filter groups, all of them or those that match criteria.
	/// </summary>
	public interface IFilterGroupCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result Load(object columns, DBOperativeCollection criteria, DBOperativeCollection sort);
		Result Add(IFilterGroup group);
		Result Clear();
		Result FindByKey(object key, ref IComponent component);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FilterGroupCollection component.
	/// </summary>
	public class FilterGroupCollection : BusinessComponentCollection<FilterGroup>, IFilterGroupCollection
	{
		/// <summary>Loads the groups that match <paramref name="criteria"/>, in the order of the field the first sort criterion names; NoDataFound when none do.</summary>
		public Result Load(object columns, DBOperativeCollection criteria, DBOperativeCollection sort)
		{
			// Only the first sort criterion is used, and it must be an IDOperativeByCommonID or
			// the cast throws. The columns argument is not read.
			if (sort != null && sort.Count > 0)
				SetOrderBy(((IDOperativeByCommonID)sort[0]).Field);
			return Load(criteria);
		}

		/// <summary>Adds a group to the list.</summary>
		public Result Add(IFilterGroup group)
		{
			// The cast throws InvalidCastException for any IFilterGroup that is not a FilterGroup.
			return base.Add((FilterGroup)group);
		}

		/// <summary>Empties the list.</summary>
		public new Result Clear()
		{
			// This hides the base Clear so the interface gets a Result. It always reports Success.
			base.Clear();
			return Result.Success;
		}

		/// <summary>The group of a key in the list, into <paramref name="component"/> (null when there is none).</summary>
		public Result FindByKey(object key, ref IComponent component)
		{
			// The out value is cleared first, so on NoDataFound the caller never keeps an earlier
			// component.
			component = null;
			foreach (FilterGroup group in m_Items)
			{
				// Keys are compared as text, so the key 42 is found whether it is passed as 42,
				// 42L or "42".
				if (Convert.ToString(group.FilterGroupKey) == Convert.ToString(key))
				{
					component = group;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}
	}
}
