namespace Welririx.CDR.CDRCommonApplet
{
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The base of the CDR process manager applets: views swapped into containers, controls found by part of their id, searches.
	/// </summary>
	public abstract class CDRProcessManagerAppletBase : ChildVisualApplet
	{
		protected virtual Result BindAddedGridRows(GridState grid, out bool handled) { handled = false; return Result.Success; }
		protected virtual Result BindUpdatedGridRows(GridState grid, out bool handled) { handled = false; return Result.Success; }
	}
}
