namespace Welririx.CDR.Planning
{
	using Welririx.UI.Web.Controls;
	
	
	/// <summary>
	///Lists the item types associated with each alert action type fo alert functionality in the Application Detail Page. 
	/// </summary>
	public partial class PlanInitialDepositTypesGridMileStone
	{
		protected Welririx.UI.Web.Controls.Grid gridFeeTypes;
	}
}
