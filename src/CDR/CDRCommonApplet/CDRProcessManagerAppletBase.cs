namespace Welririx.CDR.CDRCommonApplet
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	/// <summary>
	/// The base of the CDR process manager applets: the state of their pages, the responsible account
	/// holder drop-down, the generic search popup, and the hooks that bind posted grid rows.
	/// </summary>
	public abstract class CDRProcessManagerAppletBase : ChildVisualApplet
	{
		/// <summary>The moniker of the platform's generic search popup.</summary>
		private const string GenericSearchMoniker = "Welririx.Search.GenericSearchApplet";

		#region Properties
		/// <summary>Whether the page has no unsaved changes (the browser does not ask before leaving it).</summary>
		public bool IsClean { get; set; }

		/// <summary>Whether an application type is being cloned.</summary>
		public bool IsCloningApplication { get; set; }

		/// <summary>How the page validates its controls.</summary>
		public PageValidationMode PageValidationMode { get; set; }
		#endregion

		#region Controls
		/// <summary>Offers the responsible account holders in the drop-down <paramref name="controlId"/>.</summary>
		public Result SetRespAccountHolderDropDownProperties(string controlId)
		{
			// Null both when no control has the id and when the control is not a DropDownBox;
			// either way nothing is changed.
			DropDownBox dropDown = FindControl(controlId) as DropDownBox;
			if (dropDown == null)
				return Result.NoDataFound;
			// Clearing first lets the method run again without listing each holder twice.
			dropDown.Choices.Clear();
			// The choices are the enum names in declaration order: Applicant, Owner, Contractor.
			foreach (CDRRespAccountHolder holder in Enum.GetValues(typeof(CDRRespAccountHolder)))
				dropDown.Choices.Add(holder.ToString());
			return Result.Success;
		}
		#endregion

		#region Searches
		/// <summary>Opens the platform's search of the components of <paramref name="moniker"/>, listing <paramref name="field"/>; the grid of the row picked goes to <paramref name="closed"/>.</summary>
		public Result SystemPopupSearch(string moniker, string field, EventDelegate closed)
		{
			return CallChildApplet(GenericSearchMoniker, closed, moniker, field);
		}

		/// <summary>Opens the platform's search of the components of <paramref name="moniker"/> in a window of its own.</summary>
		public Result OpenGenericSearchWindow(EventDelegate closed, bool modal, bool searchAtOnce, string moniker, string field)
		{
			// The window opens through the same generic search popup as SystemPopupSearch, with
			// the same moniker and field.
			return SystemPopupSearch(moniker, field, closed);
		}
		#endregion

		#region Grid rows
		/// <summary>Binds the rows the user added to a grid to their components; <paramref name="handled"/>: nothing else need be done.</summary>
		protected virtual Result BindAddedGridRows(GridState grid, out bool handled)
		{
			// The base binds nothing and leaves handled false. Applets that bind rows override
			// this.
			handled = false;
			return Result.Success;
		}

		/// <summary>Binds the rows the user changed in a grid to their components; <paramref name="handled"/>: nothing else need be done.</summary>
		protected virtual Result BindUpdatedGridRows(GridState grid, out bool handled)
		{
			handled = false;
			return Result.Success;
		}
		#endregion
	}
}
