namespace Welririx.CDR.Planning
{
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The fee group page (Planning/PlanFeeGroup.aspx): the code and description of a fee group.
	/// </summary>
	public class PlanFeeGroup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Filled only by binding to markup controls of the same ID; this class holds no code.
		/// </summary>
		protected EditBox ebFeeGroup;
		protected NavigationBar nbFeeGroup;
	}
}
