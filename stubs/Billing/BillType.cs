// Stand-in for the Welririx platform: the bill types of Welririx Billing, a separately licensed
// product. Only the "CDR Billing" licence reaches them, and it is never purchased here.
namespace Welririx.Billing
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>The billing families of bill types.</summary>
	public enum BillingFamily
	{
		CDR = 1
	}

	/// <summary>The reserved bill type keys.</summary>
	public enum BillTypeReservedKey
	{
		UnBillable = 0
	}

	/// <summary>A bill type of Welririx Billing.</summary>
	public interface IBillType : IBusinessComponent
	{
		int BillTypeKey { get; set; }
		Result Load(DBOperativeCollection criteria);
	}

	/// <summary>The Welririx.Billing.BillType component.</summary>
	public class BillType : BusinessComponent, IBillType
	{
		public int BillTypeKey { get; set; }

		/// <summary>Loads the first bill type that matches the criteria.</summary>
		public Result Load(DBOperativeCollection criteria)
		{
			BusinessComponent first = Select(GetType(), criteria.Filter(GetType()), null).Find(b => true);
			if (first == null)
				return Result.NoDataFound;
			BillTypeKey = ((BillType)first).BillTypeKey;
			return LoadByKey();
		}
	}
}
