namespace Welririx.CDR
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A fee debited to a case of a CDR product, against one of the product's fee types.
	/// </summary>
	public class Fee : BusinessComponent
	{
		/// <summary>The key of the fee.</summary>
		public int FeeKey { get; set; }

		/// <summary>The key of the fee type the fee was debited against.</summary>
		public int FeeTypeKey { get; set; }

		/// <summary>The product family whose fee type it is.</summary>
		public CDRProductFamily CDRProductFamily { get; set; }
	}

	/// <summary>
	/// Fees debited against a fee type.
	/// </summary>
	public interface IFeeCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		/// <summary>
		/// The family is passed as its int value; Planning, for example, is 3.
		/// </summary>
		Result LoadByFeeType(int feeTypeKey, int productFamily);
	}

	/// <summary>
	/// The Welririx.CDR.FeeCollection component.
	/// </summary>
	public class FeeCollection : BusinessComponentCollection<Fee>, IFeeCollection
	{
		/// <summary>Loads the fees debited against a fee type of a product family; NoDataFound when there are none.</summary>
		public Result LoadByFeeType(int feeTypeKey, int productFamily)
		{
			// The filter is built from two ints, so it needs no quoting. A fee must match both the
			// type and the family.
			return Load("[FeeTypeKey] = " + feeTypeKey + " AND [CDRProductFamily] = " + productFamily, null);
		}
	}
}
