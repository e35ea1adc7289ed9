namespace Welririx.CDR
{
	/// <summary>
	/// The CDR product families; set-ups and fee libraries are kept per family.
	/// </summary>
	public enum CDRProductFamily
	{
		/// <summary>
		/// Building is 0. The Planning aliases share the value 3, so they compare equal and print
		/// as one name.
		/// </summary>
		Building,
		/// <summary>Planning (product family 3).</summary>
		Planning = 3,
		/// <summary>Another name of Planning.</summary>
		PlanDev = Planning,
		/// <summary>Another name of Planning.</summary>
		PlanningAndZoning = Planning
	}
}
