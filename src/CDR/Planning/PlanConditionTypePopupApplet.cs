namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The popup in which a user picks one condition type of an application type, searching by the
	/// start of its code.
	/// </summary>
	public class PlanConditionTypePopupApplet : SearchApplet
	{
		private const string SearchTemplateID = "CDR.Planning";

		private int m_ApplicationTypeKey;

		/// <summary>
		/// Opens the popup on the condition types of an application type (key 1, the reserved "none":
		/// those of every application type).
		/// </summary>
		/// <param name="modal">modal frame?</param>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		public Result InitView(bool modal, int nPlanApplTypeKey)
		{
			m_ApplicationTypeKey = nPlanApplTypeKey;
			return base.InitView(modal, PagePath + "/PlanConditionTypePopup.aspx");
		}

		/// <summary>
		/// Lists the condition types of the application type whose code starts with the
		/// one typed in the search box.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			// Only the first search condition is used, and only its value; it is matched against
			// the start of the code.
			if (wheres != null && wheres.Count > 0)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "ConditionType.Code", ComparisonOperator.StrStartsLike, wheres[0].Value));
			// Keys above 1 narrow the list to one application type. A key of 1 or below lists
			// every type with a key above 1, leaving out condition types of key 1 itself.
			if (m_ApplicationTypeKey > 1)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "ConditionType.ApplicationType", ComparisonOperator.Equal, m_ApplicationTypeKey));
			else
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "ConditionType.ApplicationType", ComparisonOperator.Greater, 1));
			return base.PerformSearch(criteria, substitute);
		}

		/// <summary>
		/// Closes the popup, handing the grid to the caller: its SelectedKey the key of the condition
		/// type picked, the cells of its selected row its code and key. Nothing happens while no row is picked.
		/// </summary>
		public Result OnConditionTypeSelect()
		{
			GridState state = (GridState)GetControlValue("gConditionTypes");
			// With no row picked the popup does not close, and Success is returned.
			if (state.SelectedRows.Count == 0)
				return Result.Success;
			// When several rows are picked, only the first becomes the SelectedKey.
			state.SelectedKey = state.SelectedRows[0].Key;
			return CloseModalView(true, new object[] { state });
		}
	}
}
