namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Search;

	/// <summary>
	/// The popup in which a user picks a fee type of an application type by its code and description.
	/// </summary>
	public class PlanFeeDescPopupApplet : SearchApplet
	{
		/// <summary>The moniker of the applet.</summary>
		public const string MonikerName = "Welririx.CDR.Planning.PlanFeeDescPopupApplet";
	}
}
