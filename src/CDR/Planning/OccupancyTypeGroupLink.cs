namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of an occupancy group (a filter group) to an occupancy type it allows.
	/// </summary>
	public interface IOccupancyTypeGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IOccupancyType OccupancyType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.OccupancyTypeGroupLink component.
	/// </summary>
	public class OccupancyTypeGroupLink : BusinessComponent, IOccupancyTypeGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IOccupancyType m_OccupancyType;

		/// <summary>The key of the link.</summary>
		public int OccupancyTypeGroupLinkKey { get; set; }

		/// <summary>The filter group.</summary>
		public IFilterGroup FilterGroup
		{
			get
			{
				// There is no setter, so the group key and occupancy code are set through these
				// lazily created instances.
				if (m_FilterGroup == null)
					m_FilterGroup = new FilterGroup();
				return m_FilterGroup;
			}
		}

		/// <summary>The occupancy type it allows.</summary>
		public IOccupancyType OccupancyType
		{
			get
			{
				if (m_OccupancyType == null)
					m_OccupancyType = new OccupancyType();
				return m_OccupancyType;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its occupancy type. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			if (OccupancyTypeGroupLinkKey == 0)
			{
				OccupancyTypeGroupLinkCollection links = new OccupancyTypeGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.OccupancyType = OccupancyType.Code;
				// A zero filter group or empty code returns NoDataFound before querying, since
				// Load would drop that condition and match any group or type. A failed load is
				// also reported as NoDataFound.
				if (links.FilterGroup == 0 || string.IsNullOrEmpty(links.OccupancyType) || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				// The first match is taken, and the key is kept so later loads go by key.
				OccupancyTypeGroupLinkKey = links[0].OccupancyTypeGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to occupancy types.
	/// </summary>
	public interface IOccupancyTypeGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.OccupancyTypeGroupLinkCollection component.
	/// </summary>
	public class OccupancyTypeGroupLinkCollection : BusinessComponentCollection<OccupancyTypeGroupLink>, IOccupancyTypeGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The code of the occupancy type whose links are loaded; empty: of every one.</summary>
		public string OccupancyType { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="OccupancyType"/>, where set.</summary>
		public override Result Load()
		{
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (!string.IsNullOrEmpty(OccupancyType))
				filter += (filter == "" ? "" : " AND ") + "OccupancyType = " + IDOperativeByCommonID.Literal(OccupancyType);
			return Load(filter == "" ? null : filter, null);
		}
	}
}
