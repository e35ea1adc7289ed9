namespace Welririx.CDR
{
	/// <summary>
	/// The setting of a constraint: how the part it controls is offered.
	/// </summary>
	public enum CDRConstraintsEnum
	{
		/// <summary>
		/// Default is 0, the value of a setting that was never assigned.
		/// </summary>
		Default,
		Available,
		Required,
		DisplayOnly,
		NotPresent
	}
}
