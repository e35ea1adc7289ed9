namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The access groups of the agency's access tree that new access groups of the Planning set-up copy.
	/// </summary>
	public enum DDefaultAccessGroup
	{
		/// <summary>The group a hearing detail type's access group repeats (with the groups under it).</summary>
		AccessGroupDefaultTree = 6179
	}
}
