namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The popup in which a user picks one inspection type of an application type (and of one of its
	/// milestones, where one is given), searching by the start of its code.
	/// </summary>
	public class PlanInspectionTypePopupApplet : SearchApplet
	{
		private const string SearchTemplateID = "CDR.Planning";

		private int m_ApplicationTypeKey;
		private int m_ProcessStateKey;

		/// <summary>
		/// Opens the popup on the inspection types of an application type (key 1, the reserved "none":
		/// those of every application type).
		/// </summary>
		/// <param name="modal">modal frame?</param>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		public Result InitView(bool modal, int nPlanApplTypeKey)
		{
			// Milestone key 0 adds no milestone filter, because only keys above 1 filter.
			return InitView(modal, nPlanApplTypeKey, 0);
		}

		/// <summary>
		/// Opens the popup on the inspection types of an application type added at one of its
		/// milestones (key 1 or less: at any).
		/// </summary>
		/// <param name="modal">modal frame?</param>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		/// <param name="nProcessStateKey">the key of the milestone</param>
		public Result InitView(bool modal, int nPlanApplTypeKey, int nProcessStateKey)
		{
			m_ApplicationTypeKey = nPlanApplTypeKey;
			m_ProcessStateKey = nProcessStateKey;
			return base.InitView(modal, PagePath + "/PlanInspectionTypePopup.aspx");
		}

		/// <summary>
		/// Lists the inspection types of the application type and milestone whose code starts with
		/// the one typed in the search box.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			if (wheres != null && wheres.Count > 0)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "InspectionType.Code", ComparisonOperator.StrStartsLike, wheres[0].Value));
			if (m_ApplicationTypeKey > 1)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "InspectionType.ApplicationType", ComparisonOperator.Equal, m_ApplicationTypeKey));
			else
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "InspectionType.ApplicationType", ComparisonOperator.Greater, 1));
			if (m_ProcessStateKey > 1)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "InspectionType.AddOnProcessState", ComparisonOperator.Equal, m_ProcessStateKey));
			return base.PerformSearch(criteria, substitute);
		}

		/// <summary>
		/// Closes the popup, handing the grid to the caller: its SelectedKey the key of the inspection
		/// type picked, the cells of its selected row its code and key. Nothing happens while no row is picked.
		/// </summary>
		public Result OnInspectionTypeSelect()
		{
			GridState state = (GridState)GetControlValue("gInspectionTypes");
			if (state.SelectedRows.Count == 0)
				return Result.Success;
			// Set from the first selected row so the caller can read the key from SelectedKey.
			state.SelectedKey = state.SelectedRows[0].Key;
			return CloseModalView(true, new object[] { state });
		}
	}
}
