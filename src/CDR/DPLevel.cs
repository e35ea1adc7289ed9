namespace Welririx.CDR
{
	/// <summary>
	/// Who the dynamic portal shows a type to.
	/// </summary>
	public enum DPLevel
	{
		/// <summary>
		/// NotDisplayed is 0, so a type whose level was never set is not shown.
		/// </summary>
		NotDisplayed,
		GeneralPublic,
		RegisteredUsers
	}
}
