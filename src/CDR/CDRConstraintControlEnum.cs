namespace Welririx.CDR
{
	/// <summary>
	/// The parts of an application's page that a constraint of an application type or milestone controls.
	/// </summary>
	public enum CDRConstraintControlEnum
	{
		/// <summary>
		/// Numbering starts at 1, so 0 names no part. The parts run from 1 to 6.
		/// </summary>
		Status = 1,
		Action,
		ProcessingPeriod,
		Attachments,
		Conditions,
		Contact
	}
}
