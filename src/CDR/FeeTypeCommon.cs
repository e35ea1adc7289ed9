namespace Welririx.CDR
{
	using Welririx.Core.Business;

	/// <summary>
	/// What every fee type of the CDR products shows: its code and description.
	/// </summary>
	public interface IFeeTypeCommon : IBusinessComponent
	{
		/// <summary>
		/// FeeType supplies these, and its getters return empty, never null.
		/// </summary>
		string FeeCode { get; set; }
		string FeeDescription { get; set; }
	}
}
