namespace Welririx.CDR.Planning
{
	using Welririx.UI.Web.Controls;
	
	
	/// <summary>
	///Lists the initial deposit fee types. 
	/// </summary>
	public partial class PlanInitialDepositTypesGrid
	{
		protected Welririx.UI.Web.Controls.Grid gridFeeTypes;
	}
}
