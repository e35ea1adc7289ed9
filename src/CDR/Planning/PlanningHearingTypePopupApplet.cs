namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The popup in which a user picks one hearing type of an application type (and of one of its
	/// milestones, where one is given), searching by the start of its description.
	/// </summary>
	public class PlanningHearingTypePopupApplet : SearchApplet
	{
		/// <summary>
		/// Every search criterion is resolved against this template.
		/// </summary>
		private const string SearchTemplateID = "CDR.Planning";

		private int m_ApplicationTypeKey;
		private int m_ProcessStateKey;
		private string m_Description;

		/// <summary>
		/// Opens the popup on the hearing types of an application type (key 1, the reserved "none":
		/// those of every application type).
		/// </summary>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		public Result InitView(int nPlanApplTypeKey)
		{
			return InitView(nPlanApplTypeKey, true);
		}

		/// <summary>
		/// Opens the popup on the hearing types of an application type (key 1, the reserved "none":
		/// those of every application type).
		/// </summary>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		/// <param name="modal">modal frame?</param>
		public Result InitView(int nPlanApplTypeKey, bool modal)
		{
			m_ApplicationTypeKey = nPlanApplTypeKey;
			// PerformSearch reads this key, so it is stored before the view is opened.
			return base.InitView(modal, PagePath + "/PlanningHearingTypePopup.aspx");
		}

		/// <summary>
		/// Opens the popup on the hearing types of an application type added at one of its milestones
		/// (key 1 or less: at any), searching for those whose description starts with the one given.
		/// </summary>
		/// <param name="sDescription">the description searched for first</param>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		/// <param name="nProcessStateKey">the key of the milestone</param>
		public Result InitView(string sDescription, int nPlanApplTypeKey, int nProcessStateKey)
		{
			// The two-argument overload never resets these two fields, so values stored here carry
			// over to a later call of that overload.
			m_Description = sDescription;
			m_ProcessStateKey = nProcessStateKey;
			return InitView(nPlanApplTypeKey, true);
		}

		/// <summary>Puts the description given into the search box, then lists the hearing types.</summary>
		protected override Result InitialLoad()
		{
			// A null description leaves the search box as it is, but an empty string is still
			// written into it.
			if (m_Description != null)
				SetControlValue("ebDescription", m_Description);
			return base.InitialLoad();
		}

		/// <summary>
		/// Lists the hearing types of the application type and milestone whose description starts with
		/// the one typed in the search box.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			// Only the first where is used, and its value is matched as the start of the
			// description. With no where, every hearing type of the application type is listed.
			if (wheres != null && wheres.Count > 0)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "PlanHearingType.Description", ComparisonOperator.StrStartsLike, wheres[0].Value));
			// A key of 1 or less matches every key above 1, so the reserved key 1 and key 0 are
			// never listed. For example, key 0 adds "ApplicationType > 1".
			if (m_ApplicationTypeKey > 1)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "PlanHearingType.ApplicationType", ComparisonOperator.Equal, m_ApplicationTypeKey));
			else
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "PlanHearingType.ApplicationType", ComparisonOperator.Greater, 1));
			// A milestone key of 1 or less adds no milestone filter.
			if (m_ProcessStateKey > 1)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "PlanHearingType.AddOnProcessState", ComparisonOperator.Equal, m_ProcessStateKey));
			return base.PerformSearch(criteria, substitute);
		}

		/// <summary>
		/// Closes the popup, handing the grid to the caller: its SelectedKey the key of the hearing type
		/// picked, the cells of its selected row its code, description (DESCRIPT) and key. Nothing
		/// happens while no row is picked.
		/// </summary>
		public Result OnHearingTypeSelect()
		{
			GridState state = (GridState)GetControlValue("gHearingTypes");
			// With no row picked, the popup stays open and success is returned.
			if (state.SelectedRows.Count == 0)
				return Result.Success;
			// When several rows are picked, only the first one's key is handed on.
			state.SelectedKey = state.SelectedRows[0].Key;
			return CloseModalView(true, new object[] { state });
		}
	}
}
