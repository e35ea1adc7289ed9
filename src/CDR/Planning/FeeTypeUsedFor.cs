namespace Welririx.CDR.Planning
{
	/// <summary>
	/// What an at cost fee is charged for.
	/// </summary>
	public enum FeeTypeUsedFor
	{
		/// <summary>Not an at cost fee.</summary>
		None,
		/// <summary>Charged for the inspections of the fee's inspection types.</summary>
		Inspection,
		/// <summary>Charged for the reviews of the fee's review types.</summary>
		Review
	}
}
