namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The reserved keys of milestones.
	/// </summary>
	public enum ApplicationProcessStateReservedKey
	{
		/// <summary>No milestone: the process continues without a set next milestone (key 1).</summary>
		Continuous = 1
	}
}
