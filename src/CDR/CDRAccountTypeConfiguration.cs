namespace Welririx.CDR
{
	/// <summary>
	/// How the billing accounts of an application type's applications are kept.
	/// </summary>
	public enum CDRAccountTypeConfiguration
	{
		/// <summary>No account of its own.</summary>
		NONE,
		/// <summary>An account kept for the permit itself.</summary>
		PERMITTO
	}
}
