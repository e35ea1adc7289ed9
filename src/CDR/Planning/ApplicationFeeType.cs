namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The class of a fee of a planning application: which set-up page defines it and how it is charged.
	/// </summary>
	public enum ApplicationFeeType
	{
		/// <summary>No class (no fee set-up page is open).</summary>
		None,
		/// <summary>A standard fee: a quantity times a value (PlanFeeStandard).</summary>
		FlatFee,
		/// <summary>A deposit taken when the application starts (PlanFeeInitialDeposit).</summary>
		InitialDeposit,
		/// <summary>A further deposit taken at a milestone (PlanFeeAdditionalDeposit).</summary>
		AdditionalDeposit,
		/// <summary>A fee charged at cost for inspections or reviews (PlanFeeAtCost).</summary>
		AtCost
	}
}
