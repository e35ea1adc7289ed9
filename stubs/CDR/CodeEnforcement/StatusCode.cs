// Stand-in for the Welririx platform: the status codes of cases of Welririx CDR Code Enforcement,
// a separately licensed product whose status codes a planning milestone can check.
namespace Welririx.CDR.CodeEnforcement
{
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>A status of Code Enforcement cases.</summary>
	public interface IStatusCode : IBusinessComponent
	{
		string Code { get; set; }
		Result CheckInDatabase();
	}

	/// <summary>The Welririx.CDR.CodeEnforcement.StatusCode component (table CodeEnforcementStatusCode).</summary>
	public class StatusCode : BusinessComponent, IStatusCode
	{
		protected override string TableName
		{
			get { return "CodeEnforcementStatusCode"; }
		}

		public int StatusCodeKey { get; set; }
		public string Code { get; set; }
		public string Description { get; set; }

		/// <summary>Success when a status with this code exists; NoDataFound otherwise.</summary>
		public Result CheckInDatabase()
		{
			return Select(GetType(), "Code = " + Welririx.Core.Data.IDOperativeByCommonID.Literal(Code ?? ""), null).Any() ? Result.Success : Result.NoDataFound;
		}
	}
}
