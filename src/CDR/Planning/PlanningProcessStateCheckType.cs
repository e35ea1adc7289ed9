namespace Welririx.CDR.Planning
{
	/// <summary>
	/// What a status check of a milestone checks before an application may reach the milestone.
	/// </summary>
	public enum PlanningProcessStateCheckType
	{
		/// <summary>Conditions of the given types must be approved.</summary>
		CheckTypeConditionRequired,
		/// <summary>Conditions of the given types must be released (not approved).</summary>
		CheckTypeConditionReleased,
		/// <summary>Fees of the given types must be paid.</summary>
		CheckTypeFee,
		/// <summary>Inspections of the given types must have the given results.</summary>
		CheckTypeInspection,
		/// <summary>Reviews of the given types must have the given results.</summary>
		CheckTypeReview,
		/// <summary>A calculation decides.</summary>
		Formula,
		/// <summary>Nothing is checked.</summary>
		None,
		/// <summary>Hearings of the given types must have the given results.</summary>
		CheckTypeHearing,
		/// <summary>Code Enforcement cases are checked for the given case statuses.</summary>
		CheckTypeOpenCase,
		/// <summary>The check across divisions, on Code Enforcement (offered only with a Code Enforcement licence).</summary>
		APINTERDIVISIONVALUE
	}
}
