namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Application type keys that stand for no particular application type.
	/// </summary>
	public enum ApplicationTypes
	{
		/// <summary>No application type: a calculation's owner of no type.</summary>
		Invalid = -1,

		/// <summary>Any planning application: the reserved application type of key 1.</summary>
		PlanningApplication = 1
	}
}
