namespace Welririx.CDR
{
	/// <summary>
	/// The kinds of filter groups. The filter code type manager names a group's kind by the codes it
	/// links (application types to work types, work groups to occupancy types, hearing, review and
	/// inspection types to their results); the filter code popup names it by the codes it picks from
	/// the group. Each pair of names is one kind.
	/// </summary>
	public enum CDRFilterCodeGroupType
	{
		/// <summary>A work group: application types and the work types they allow.</summary>
		FilterCodeApplWork = 1,
		/// <summary>A work group, as the popup of work types filters by it.</summary>
		WorkType = FilterCodeApplWork,
		/// <summary>An occupancy group: work groups and the occupancy types they allow.</summary>
		FilterCodeWorkOcc = 2,
		/// <summary>An occupancy group, as the popup of occupancy types filters by it.</summary>
		OccupancyType = FilterCodeWorkOcc,
		/// <summary>A hearing result group: hearing types and the results they allow.</summary>
		FilterCodePlanHearing = 3,
		/// <summary>A hearing result group, as the popup of hearing results filters by it.</summary>
		PlanHearingResult = FilterCodePlanHearing,
		/// <summary>A review result group: review types and the results they allow.</summary>
		FilterCodePlanReview = 4,
		/// <summary>A review result group, as the popup of review results filters by it.</summary>
		ReviewResult = FilterCodePlanReview,
		/// <summary>An inspection result group: inspection types and the results they allow.</summary>
		FilterCodePlanInspection = 5,
		/// <summary>An inspection result group, as the popup of inspection results filters by it.</summary>
		InspectionResult = FilterCodePlanInspection,
		/// <summary>The popup of occupancy types filtered by an application type alone (through its work groups); no group is of this kind.</summary>
		OccupancyTypeA = 6
	}
}
