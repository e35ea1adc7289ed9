namespace Welririx.CDR
{
	/// <summary>
	/// Who holds the account responsible for the fees of an application.
	/// </summary>
	public enum CDRRespAccountHolder
	{
		/// <summary>
		/// The responsible holder drop-down offers these names in this order, so renaming one
		/// changes the choices shown.
		/// </summary>
		Applicant,
		Owner,
		Contractor
	}
}
