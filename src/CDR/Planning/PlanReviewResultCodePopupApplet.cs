namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;

	/// <summary>
	/// The popup in which a user picks a review result, to link it to a review result group. It lists
	/// the review results whose code starts with the code entered, and hands back its grid, the
	/// result's code as the selected key.
	/// </summary>
	public class PlanReviewResultCodePopupApplet : SearchApplet
	{
		/// <summary>
		/// Opens the popup listing the review results whose code starts with that of <paramref name="code"/>.
		/// </summary>
		/// <param name="code">the review result entered so far</param>
		/// <returns>Result object</returns>
		public Result InitView(IReviewResult code)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			// A null review result searches with an empty code prefix instead of throwing.
			wheres.Add(new IDOperativeByCommonID("CDR.Planning", "ReviewResult.Code", ComparisonOperator.StrStartsLike, code == null ? "" : code.Code));
			return InitView(true, true, PagePath + "/PlanReviewResultCodePopup.ascx", wheres);
		}
	}
}
