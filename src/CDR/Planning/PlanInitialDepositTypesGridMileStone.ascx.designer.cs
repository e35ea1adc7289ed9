namespace Welririx.CDR.Planning
{
	using Welririx.UI.Web.Controls;
	
	
	/// <summary>
	///Lists the initial deposit fee types of a milestone. 
	/// </summary>
	public partial class PlanInitialDepositTypesGridMileStone
	{
		protected Welririx.UI.Web.Controls.Grid gridFeeTypes;
	}
}
