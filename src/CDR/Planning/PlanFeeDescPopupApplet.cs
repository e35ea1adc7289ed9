namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The popup in which a user picks a fee type of an application type by its code and description.
	/// </summary>
	public class PlanFeeDescPopupApplet : SearchApplet
	{
		/// <summary>The moniker of the applet.</summary>
		public const string MonikerName = "Welririx.CDR.Planning.PlanFeeDescPopupApplet";

		private const string SearchTemplateID = "CDR.Planning";

		private int m_ApplicationTypeKey;
		private string m_Description;

		/// <summary>
		/// Opens the popup on the fee types of the application type of a fee type, searching for those
		/// whose description starts with its description (empty: all of them).
		/// </summary>
		/// <param name="feeType">a fee type holding the application type and the description searched for first</param>
		public Result InitView(IFeeType feeType)
		{
			// Kept for InitialLoad, which puts it in the search box. A null feeType throws here, a
			// null ApplicationType on the next line.
			m_Description = feeType.FeeDescription;
			// This overload always opens the popup modal.
			return InitView(true, feeType.ApplicationType.ApplicationTypeKey);
		}

		/// <summary>
		/// Opens the popup on the fee types of an application type (key 1, the reserved "none": those
		/// of every application type).
		/// </summary>
		/// <param name="modal">modal frame?</param>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		public Result InitView(bool modal, int nPlanApplTypeKey)
		{
			m_ApplicationTypeKey = nPlanApplTypeKey;
			return base.InitView(modal, PagePath + "/PlanFeeDescPopup.aspx");
		}

		/// <summary>Puts the description given into the search box, then lists the fee types.</summary>
		protected override Result InitialLoad()
		{
			// A null or empty description leaves the search box as it is.
			if (!string.IsNullOrEmpty(m_Description))
				SetControlValue("ebFeeDescription", m_Description);
			return base.InitialLoad();
		}

		/// <summary>
		/// Lists the fee types of the application type whose description starts with the one typed in
		/// the search box.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			if (wheres != null && wheres.Count > 0)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.FeeLibraryType.FeeDescription", ComparisonOperator.StrStartsLike, wheres[0].Value));
			// Keys above 1 narrow the list to one application type. A key of 1 or below lists fee
			// types of every key above 1, leaving out those of key 1 itself.
			if (m_ApplicationTypeKey > 1)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.ApplicationType", ComparisonOperator.Equal, m_ApplicationTypeKey));
			else
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.ApplicationType", ComparisonOperator.Greater, 1));
			return base.PerformSearch(criteria, substitute);
		}

		/// <summary>
		/// Closes the popup, handing the grid to the caller: its SelectedKey the key of the fee type
		/// picked, the cells of its selected row its key, code and description. Nothing happens while
		/// no row is picked.
		/// </summary>
		public Result OnFeeTypeSelect()
		{
			GridState state = (GridState)GetControlValue("gFeeTypes");
			if (state.SelectedRows.Count == 0)
				return Result.Success;
			// With no row picked the popup does not close; with several, only the first becomes
			// the SelectedKey.
			state.SelectedKey = state.SelectedRows[0].Key;
			return CloseModalView(true, new object[] { state });
		}
	}
}
