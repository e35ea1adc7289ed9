namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;

	/// <summary>
	/// The popup in which a user picks an inspection result, to link it to an inspection result group. It lists
	/// the inspection results whose code starts with the code entered, and hands back its grid, the
	/// result's code as the selected key.
	/// </summary>
	public class PlanInspectionResultCodePopupApplet : SearchApplet
	{
		/// <summary>
		/// Opens the popup listing the inspection results whose code starts with that of <paramref name="code"/>.
		/// </summary>
		/// <param name="code">the inspection result entered so far</param>
		/// <returns>Result object</returns>
		public Result InitView(IInspectionResult code)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			// A null code gives an empty prefix, which lists every inspection result.
			wheres.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionResult.Code", ComparisonOperator.StrStartsLike, code == null ? "" : code.Code));
			return InitView(true, true, PagePath + "/PlanInspectionResultCodePopup.ascx", wheres);
		}
	}
}
