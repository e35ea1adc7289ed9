namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A link of an inspection result group (a filter group) to an inspection result it allows.
	/// </summary>
	public interface IInspectionResultGroupLink : IBusinessComponent
	{
		IFilterGroup FilterGroup { get; }
		IInspectionResult InspectionResult { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionResultGroupLink component.
	/// </summary>
	public class InspectionResultGroupLink : BusinessComponent, IInspectionResultGroupLink
	{
		private IFilterGroup m_FilterGroup;
		private IInspectionResult m_InspectionResult;

		/// <summary>The key of the link.</summary>
		public int InspectionResultGroupLinkKey { get; set; }

		/// <summary>The filter group.</summary>
		public IFilterGroup FilterGroup
		{
			get
			{
				// Never null: on first read a new FilterGroup is made and kept.
				if (m_FilterGroup == null)
					m_FilterGroup = new FilterGroup();
				return m_FilterGroup;
			}
		}

		/// <summary>The inspection result it allows.</summary>
		public IInspectionResult InspectionResult
		{
			get
			{
				if (m_InspectionResult == null)
					m_InspectionResult = new InspectionResult();
				return m_InspectionResult;
			}
		}

		/// <summary>Loads the link by its key; without one, the link of its filter group to its inspection result. NoDataFound when there is none.</summary>
		public override Result LoadByKey()
		{
			// A key of 0 means the link is looked up by its filter group and the code of its
			// inspection result. Any other key is loaded directly.
			if (InspectionResultGroupLinkKey == 0)
			{
				InspectionResultGroupLinkCollection links = new InspectionResultGroupLinkCollection();
				links.FilterGroup = FilterGroup.FilterGroupKey;
				links.InspectionResult = InspectionResult.Code;
				// Both tests must come before the load. With group 0 or an empty code, the
				// collection drops that condition, loads links of every group or every result, and
				// the first would be taken. When several links share the pair, the first one
				// loaded is used.
				if (links.FilterGroup == 0 || string.IsNullOrEmpty(links.InspectionResult) || !links.Load().IsSuccess || links.Count == 0)
					return Result.NoDataFound;
				InspectionResultGroupLinkKey = links[0].InspectionResultGroupLinkKey;
			}
			return base.LoadByKey();
		}
	}

	/// <summary>
	/// The links of a filter group (or of all) to inspection results.
	/// </summary>
	public interface IInspectionResultGroupLinkCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		int FilterGroup { get; set; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result RemoveByKey(object key);
		void Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionResultGroupLinkCollection component.
	/// </summary>
	public class InspectionResultGroupLinkCollection : BusinessComponentCollection<InspectionResultGroupLink>, IInspectionResultGroupLinkCollection
	{
		/// <summary>The key of the filter group whose links are loaded; 0: of every group.</summary>
		public int FilterGroup { get; set; }

		/// <summary>The code of the inspection result whose links are loaded; empty: of every one.</summary>
		public string InspectionResult { get; set; }

		/// <summary>Loads the links of <see cref="FilterGroup"/> and <see cref="InspectionResult"/>, where set.</summary>
		public override Result Load()
		{
			string filter = FilterGroup == 0 ? "" : "FilterGroup = " + FilterGroup;
			if (!string.IsNullOrEmpty(InspectionResult))
				filter += (filter == "" ? "" : " AND ") + "InspectionResult = " + IDOperativeByCommonID.Literal(InspectionResult);
			return Load(filter == "" ? null : filter, null);
		}
	}
}
