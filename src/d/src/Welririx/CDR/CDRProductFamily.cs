namespace Welririx.CDR
{
	/// <summary>
	/// The CDR product families; set-ups and fee libraries are kept per family.
	/// </summary>
	public enum CDRProductFamily
	{
		Building,
		Planning,
		/// <summary>Planning, by its former name.</summary>
		PlanDev = Planning,
		/// <summary>Planning, by its former name.</summary>
		PlanningAndZoning = Planning
	}
}
