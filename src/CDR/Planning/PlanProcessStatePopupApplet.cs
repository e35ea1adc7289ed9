namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// The popup in which a user picks one milestone of an application type. The grid's rows carry
	/// the milestone's code (the row's key) and its key, as the callers read them.
	/// </summary>
	public class PlanProcessStatePopupApplet : ChildVisualApplet
	{
		private const string ProcessStatesID = "ApplicationProcessStates";
		private const string ProcessStateCollectionMoniker = "Welririx.CDR.Planning.ApplicationProcessStateCollection";

		/// <summary>
		/// Opens the popup on the milestones of an application type, in the order they come in its process.
		/// </summary>
		/// <param name="modal">modal frame?</param>
		/// <param name="nPlanApplTypeKey">the key of the application type</param>
		public Result InitView(bool modal, int nPlanApplTypeKey)
		{
			IApplicationProcessStateCollection states = (IApplicationProcessStateCollection)NewComponent(ProcessStateCollectionMoniker);
			states.ApplicationType = nPlanApplTypeKey;
			// The order is set before Load so that it applies to the rows the load brings back.
			states.SetOrderBy("DisplayOrder", OrderByDirection.Ascending);
			states.Load();
			// Kept in CompList under ProcessStatesID so the popup page can reach the loaded
			// states.
			CompList.Add(states, ProcessStatesID);
			if (modal)
				return OpenModalWindow(PagePath + "/PlanProcessStatePopup.aspx", 0, 0, "Milestone");
			return SetViewPage(PagePath + "/PlanProcessStatePopup.aspx");
		}

		/// <summary>
		/// Closes the popup, handing the grid to the caller: its SelectedKey the code of the milestone
		/// picked, the cells of its selected row its code, description and key. Nothing happens while no row is picked.
		/// </summary>
		public Result OnProcessStateSelect()
		{
			GridState state = (GridState)GetControlValue("gProcessStates");
			// With no row picked, the popup stays open rather than closing with an empty
			// selection.
			if (state.SelectedRows.Count == 0)
				return Result.Success;
			// The whole GridState goes back, so the close handler reads SelectedKey and the row
			// cells itself.
			return CloseModalView(true, new object[] { state });
		}
	}
}
