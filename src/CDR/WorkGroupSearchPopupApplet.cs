namespace Welririx.CDR
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;

	/// <summary>
	/// The popup in which a user picks a work group (a filter group of application types and the
	/// work types they allow), to link it to an occupancy group. It hands back its grid, the
	/// group's name as the selected key.
	/// </summary>
	public class WorkGroupSearchPopupApplet : SearchApplet
	{
		/// <summary>
		/// Opens the popup listing the work groups of a module.
		/// </summary>
		/// <param name="commonId">the common id of the module whose groups are listed ("CDR.Planning")</param>
		/// <returns>Result object</returns>
		public Result InitView(string commonId)
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			// Lists only the groups of the application-work group type that belong to the given
			// module.
			wheres.Add(new IDOperativeByCommonID(commonId, "FilterGroup.GroupType", ComparisonOperator.Equal, CDRFilterCodeGroupType.FilterCodeApplWork));
			// The control is found under this applet's PagePath.
			return InitView(true, true, PagePath + "/WorkGroupSearchPopup.ascx", wheres);
		}
	}
}
