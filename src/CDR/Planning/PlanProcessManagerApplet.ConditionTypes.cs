/*
 * Maintains inspection and condition types from editable grids. Each handler reads a GridState
 * from the page, builds a fresh business component for each grid row, loads related records by key
 * or ID, and saves inside a BeginTransaction/CommitTransaction pair, rolling back when a step
 * fails. Creating an inspection type also creates its access group: it looks up navigation paths
 * built from the application type and code, then copies from a parent group, and a separate
 * routine handles a changed code. OnConditionFormulaRule stores the ID of the control that raised
 * it in session and opens a popup; ConditionFormulaPopupClosed reads and removes that ID, then
 * writes the chosen formula into that control and the grid's editor record. Failures show a
 * message or error box, and a failed Result stops any remaining rows.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommonApplet;
using Welririx.CDR;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// PL Process Manager Applet
    /// </summary>
    public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary> 
        /// Created the new Inspection Type
        /// </summary>
        /// <returns>Result (Success or Error)</returns>
        public Result OnCreateInspectionType()
        {
            // create .net result object
            Result oResult = Result.Success;
            // maximum inspection fee code and description entered in the grid
            string sFeeCode = "";
            // Both fee values are declared outside the row loop, so a value set by one row carries
            // into the next row unless that row sets it again; the fee is only looked up when both
            // are non-empty.
            string sFeeDescription = "";
            // inspection type (added)
            IInspectionType oInspType;
            // inspection type collection (currently displayed)
            IInspectionTypeCollection oInspTypeColl;
            // user selection
            GridState oGridCommon;
            // Any exception thrown outside the inner try shows an error box, and the method
            // returns oResult as it stood at that moment.
            try
            {
                // get record id in query results to retrieve collection object for inspection types
                oInspTypeColl = base.CompList.GetByID(m_InspTypeCollCompId) as IInspectionTypeCollection;
                // collection exists?
                if (oInspTypeColl == null)
                {
                    // no, exit!
                    return new Result(100L, ResultSeverity.Error, "Could not load Inspection Type Collection from component list.");
                }
                // get application type
                int iAppType = oInspTypeColl.ApplicationType;

                // create new component object
                oInspType = ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionType", null, CurrentUser) as IInspectionType;
                // If the component cannot be created, nothing else runs and the initial Success
                // result is returned.
                if (oInspType != null)
                {
                    // get grid state object
                    oGridCommon = GetControlValueContaining("gridInspectionTypes") as GridState;
                    // The method works only on rows added in the grid; updated and deleted rows
                    // are ignored here.
                    if (oGridCommon == null || oGridCommon.AddedRows.Count == 0)
                    {
                        // no added rows -- exit
                        return new Result(100L, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                    }
                    // An exception inside the row loop, such as int.Parse on non-numeric text,
                    // shows an error box and skips the grid refresh below.
                    try
                    {
                        // foreach added rows, update ADDED entities and save
                        foreach (GridState.GridRow row in oGridCommon.AddedRows)
                        {
                            // Once any row fails (a failed transaction step or lookup), every
                            // later row is skipped, because oResult is not reset between rows.
                            if (oResult.IsSuccess)
                            {
                                // clear inspection type
                                oInspType = ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionType", null, CurrentUser) as IInspectionType;
                                // if created successfully
                                if (oResult.IsSuccess)
                                {

                                    // go through each cell in added row
                                    foreach (GridState.GridCell cell in row.Cells)
                                    {
                                        // get the property that's bound to each column
                                        string sProp = cell.Column.Bind;
                                        // Columns are matched on the end of their bind path, so a
                                        // prefixed bind such as
                                        // "X.AddOnConditionFormula.HandlerDisplayName" is still
                                        // routed here; only the process state code needs an exact
                                        // match.
                                        if (sProp.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                        {
                                            // set val via handler display name
                                            oInspType.AddOnConditionFormula.HandlerDisplayName = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("AddOnConditionFormula.HandlerKey"))
                                        {
                                            // set val via handler key
                                            if (cell.Value.ToString().Length > 0)
                                            {
                                                // Empty key cells leave the handler key at its
                                                // default; non-empty text must parse as an int or
                                                // the inner catch is reached.
                                                oInspType.AddOnConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                            }
                                        }
                                        else if (sProp == "AddOnProcessState.Code")
                                        {
                                            // set val via process state code
                                            oInspType.AddOnProcessState.Code = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("MaximumInspectionFormula.HandlerKey"))
                                        {
                                            // set val via handler key
                                            if (cell.Value.ToString().Length > 0)
                                            {
                                                // Same rule as the other handler keys: an empty cell
                                                // is skipped and any other text must be an integer.
                                                oInspType.MaximumInspectionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                            }
                                        }
                                        else if (sProp.EndsWith("MaximumInspectionFormula.HandlerDisplayName"))
                                        {
                                            // set val via handler display name
                                            oInspType.MaximumInspectionFormula.HandlerDisplayName = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("MaximumInspectionFee.FeeTypeKey"))
                                        {
                                            // set val via fee type key
                                            if (cell.Value.ToString().Length > 0)
                                            {
                                                // The fee type key from the grid is later
                                                // overwritten with 0 when both a fee code and a
                                                // description are present.
                                                oInspType.MaximumInspectionFee.FeeTypeKey = int.Parse(cell.Value.ToString());
                                            }
                                        }
                                        else if (sProp.EndsWith("MaximumInspectionFee.FeeDescription"))
                                        {
                                            // The bind names a property under
                                            // MaximumInspectionFee, but the value is written one
                                            // level deeper on FeeLibraryType, which is why this
                                            // column is not left to SetProperty.
                                            oInspType.MaximumInspectionFee.FeeLibraryType.FeeDescription = (string)cell.Value;
                                            // The description is also kept in a local so the fee
                                            // lookup after the cell loop can check it and set it
                                            // again.
                                            sFeeDescription = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("MaximumInspectionFee.FeeCode"))
                                        {
                                            // As with the description, the code is written to the
                                            // fee library type rather than to the fee itself.
                                            oInspType.MaximumInspectionFee.FeeLibraryType.FeeCode = (string)cell.Value;
                                            // The code kept here, together with sFeeDescription,
                                            // decides whether the fee is loaded or cleared further
                                            // down.
                                            sFeeCode = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                        {
                                            // set val via handler display name
                                            oInspType.AssignmentGroupFormula.HandlerDisplayName = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                        {
                                            // set val via handler key
                                            if (cell.Value.ToString().Length > 0)
                                            {
                                                // An empty key cell leaves the key alone; the blank
                                                // display-name check after the loop then sets the
                                                // default key 1.
                                                oInspType.AssignmentGroupFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                            }
                                        }
                                        else if (sProp.EndsWith("ScheduleConditionFormula.HandlerDisplayName"))
                                        {
                                            // set val via handler display name
                                            oInspType.ScheduleConditionFormula.HandlerDisplayName = (string)cell.Value;
                                        }
                                        else if (sProp.EndsWith("ScheduleConditionFormula.HandlerKey"))
                                        {
                                            // set val via handler key
                                            if (cell.Value.ToString().Length > 0)
                                            {
                                                // Same parsing rule as the assignment group key; a
                                                // blank display name later forces key 1.
                                                oInspType.ScheduleConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            // set property val to row val
                                            oInspType.SetProperty(sProp, cell.Value);
                                        }
                                    // end iterating over each cell
                                    }

                                    // no assignment group formula selected - use the default handler
                                    if(oInspType.AssignmentGroupFormula.HandlerDisplayName.Trim()=="")
                                        oInspType.AssignmentGroupFormula.HandlerKey = 1;

                                    // no schedule condition formula selected - use the default handler
                                    if (oInspType.ScheduleConditionFormula.HandlerDisplayName.Trim() == "")
                                        oInspType.ScheduleConditionFormula.HandlerKey = 1;

                                    // A process state key above 1 held by the collection replaces
                                    // whatever key the grid set for this row; a value of 0 or 1
                                    // keeps the grid's value.
                                    if (oInspTypeColl.AddOnProcessState > 1)
                                        oInspType.AddOnProcessState.ProcessStateKey = oInspTypeColl.AddOnProcessState;


                                    // set application type
                                    oInspType.ApplicationType.ApplicationTypeKey = iAppType;
                                    // The application type must be loaded so the existence check
                                    // and the duplicate message below can use its name.
                                    oInspType.ApplicationType.LoadByKey();

                                    // Does inspection type already exist?
                                    oResult = oInspType.LoadByID();

                                    // Only a lookup that found no data creates a new record. Any
                                    // other outcome falls to the else branch: a found record shows
                                    // the duplicate message, and a failed lookup leaves a failed
                                    // oResult that stops the remaining rows.
                                    if (oResult.IsNoDataFound)
                                    {
                                        // A process state code from the grid is resolved within
                                        // the same application type; with no code the related
                                        // state is cleared so no link is stored.
                                        if (oInspType.AddOnProcessState.Code.Length > 0)
                                        {
                                            // The application type is set and loaded before Load
                                            // so the state is found within this row's application
                                            // type.
                                            oInspType.AddOnProcessState.ApplicationType.ApplicationTypeKey = iAppType;
                                            oInspType.AddOnProcessState.ApplicationType.LoadByKey();
                                            oInspType.AddOnProcessState.Load();
                                        }
                                        else
                                        {
                                            // Without a code, the state is cleared so the new
                                            // inspection type is added with no process state link.
                                            oInspType.AddOnProcessState.Clear();
                                        }

                                        // The fee is resolved only when both code and description
                                        // are present; for example, a code "F1" with a blank
                                        // description clears the fee at the check further down.
                                        if (sFeeCode.Length > 0 && sFeeDescription.Length > 0)
                                        {
                                            // The fee and its library type are tied to the
                                            // collection's application type and the Planning
                                            // product family before they are loaded by ID.
                                            oInspType.MaximumInspectionFee.ApplicationType.ApplicationTypeKey = iAppType;
                                            oInspType.MaximumInspectionFee.ApplicationType.LoadByKey();
                                            oInspType.MaximumInspectionFee.FeeLibraryType.CDRProductFamily = CDRProductFamily.Planning;
                                            oInspType.MaximumInspectionFee.FeeLibraryType.FeeCode = sFeeCode;
                                            oInspType.MaximumInspectionFee.FeeLibraryType.FeeDescription = sFeeDescription;
                                            // The key is reset to 0 before LoadByID, so the grid's
                                            // fee type key is dropped and any key the library type
                                            // ends up with comes from LoadByID.
                                            oInspType.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;
                                            // The library type is loaded first so that the fee's
                                            // own LoadByID runs with it already filled in.
                                            oInspType.MaximumInspectionFee.FeeLibraryType.LoadByID();
                                            oInspType.MaximumInspectionFee.LoadByID();
                                        }

                                        // A formula with no display name is cleared so no link to
                                        // an empty formula is stored.
                                        if (oInspType.AddOnConditionFormula.HandlerDisplayName.Length == 0)
                                            oInspType.AddOnConditionFormula.Clear();

                                        // Same rule for the maximum inspection formula: a blank
                                        // display name clears it.
                                        if (oInspType.MaximumInspectionFormula.HandlerDisplayName.Length == 0)
                                            oInspType.MaximumInspectionFormula.Clear();

                                        // This is the complement of the fee lookup above: a
                                        // missing code or description clears the fee entirely.
                                        if (sFeeCode.Length == 0 || sFeeDescription.Length == 0)
                                            oInspType.MaximumInspectionFee.Clear();

                                        // begin transaction
                                        oResult = oInspType.BeginTransaction("OnCreateInspectionType");
                                        // add new inspection type
                                        if (oResult.IsSuccess)
                                            oResult = oInspType.Add();
                                        // added fine?
                                        if (oResult.IsSuccess)
                                        {
                                            // create access group for that inspection type.
                                            oResult += CreateInspectionTypeAccessGroup(ref oInspType);
                                            // access group created?
                                            if (oResult.IsSuccess)
                                            {
                                                // now save inspection type
                                                oResult = oInspType.CommitTransaction("OnCreateInspectionType");
                                                // Only after a successful commit is the new type
                                                // added to the in-memory collection the grid shows.
                                                if (oResult.IsSuccess)
                                                {
                                                    // Set only after this row's commit has succeeded.
                                                    this.IsClean = true;
                                                    // add to collection
                                                    oInspTypeColl.Add(oInspType);
                                                }
                                            }
                                            else
                                            {
                                                // rollback transaction
                                                oInspType.RollBackTransaction("OnCreateInspectionType");
                                            }
                                        }
                                        else
                                        {
                                            // rollback transaction
                                            oInspType.RollBackTransaction("OnCreateInspectionType");
                                        }
                                    }
                                    else
                                    {
                                        // Only the duplicate case reaches this message; the loop
                                        // then continues, because a successful LoadByID leaves
                                        // oResult successful.
                                        OpenMessageBox("Inspection type " + oInspType.Code + " with Application type " +
                                                       oInspType.ApplicationType.ApplicationType + " already exists.");
                                    }
                                }
                            }
                        // end iterating over added grid rows
                        }
                        // refresh control
                        oGridCommon.Refresh(true);
                    }
                    catch (Exception exp)
                    {
                        // open error box
                        OpenErrorBox(exp);
                    }
                }
            }
            catch (Exception exp)
            {
                // open error box
                OpenErrorBox(exp);
            }
            // return result
            return oResult;
        }

		/// <summary> 
        /// Creates inspection type access group (copies it)
        /// </summary>
        /// <returns>Result (Success or Error)</returns>
        private Result CreateInspectionTypeAccessGroup(ref IInspectionType InspectionType)
        {
            // create .net result object
            Result oResult = Result.Success;
            // Exceptions show an error box, and the method then returns Success, since oResult has
            // not been changed before the failing call.
            try
            {
                // A null argument returns Success without creating anything.
                if (InspectionType != null)
                {
                    // oNavResult is passed by reference to both navigation lookups and is checked
                    // only after the second one.
                    Result oNavResult = Result.Success;
                    // 0 means the type's own navigation entry is not registered; only in that case
                    // is a group created.
                    int iTypeAccessID = 0;
                    // The application type name is needed to build both navigation paths.
                    InspectionType.ApplicationType.LoadByKey();
                    // check out navigation is already registered
                    iTypeAccessID = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionType.ApplicationType.ApplicationType +
                            "/Inspection/" + InspectionType.Code + "/" + InspectionType.Code, ref oNavResult);
                    // A type that already has its navigation entry keeps its existing group, and
                    // Success is returned.
                    if (iTypeAccessID == 0)
                    {
                        // The parent entry "…/Inspection/Inspection" under the same application
                        // type supplies the group that the new group is created under.
                        int iUnderAccessID = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionType.ApplicationType.ApplicationType +
                            "/Inspection/Inspection", ref oNavResult);
                        // If the parent entry is missing or its lookup failed, nothing is created
                        // and Success is still returned.
                        if (oNavResult.IsSuccess && iUnderAccessID > 0)
                        {
                            // get it's assigned access group
                            IAccessItem oAccIt = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            // The access item is only a carrier: its AccessId selects the item
                            // whose access group key is read.
                            if (oAccIt != null)
                            {
                                // retrieve assigned access group
                                oAccIt.AccessId = iUnderAccessID;
                                // Load the item, then its group, so that AccessGroupKey holds the
                                // parent's group key.
                                oAccIt.LoadByKey();
                                // The parent group key, the source group in
                                // m_InspTypeSourceAccessGroupKey and the type code are passed to
                                // AddTypeAccessGroup, whose Result becomes this method's result.
                                oAccIt.AccessGroup.LoadByKey();
                                // add a new type access group based on a specified source
                                oResult = AddTypeAccessGroup(oAccIt.AccessGroup.AccessGroupKey, m_InspTypeSourceAccessGroupKey, InspectionType.Code);

                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // exception handler message box
                OpenErrorBox(exp);
            }
            // return result 
            return oResult;
        }

		/// <summary> 
        /// Updates inspection type access group
        /// </summary>
        /// <returns>Result (Success or Error)</returns>
		private Result UpdateInspectionTypeAccessGroup(ref IInspectionType InspectionType)
        {
			// create .net result object
            Result oResult = Result.Success;
            // Shared by every GetAccessId call below, so its Code reflects what those calls leave
            // in it, and the copy-paste branch checks it after both lookups.
            Result oNavResult = Result.Success;
            // An exception shows an error box and returns whatever has been combined into oResult
            // so far.
            try
            {
                // A null argument is a no-op returning Success.
                if (InspectionType != null)
                {
                    // The old and new navigation IDs are 0 when no entry is registered for that
                    // path.
                    int iOldAccID = 0;
                    int iNewAccID = 0;
                    // Counts the types under the old application type whose code equals the old
                    // code; a count of 1 means no other type there uses the old code.
                    int iTheSameOldTypeCnt = 0;
                    // get previous value from the database
                    IInspectionType oOldType = (IInspectionType)NewComponent("Welririx.CDR.Planning.InspectionType");
                    // The stored copy, loaded by the same key, supplies the old code and
                    // application type before the edit.
                    if (oOldType != null)
                    {
                        // Only the key is copied, so LoadByKey fills the rest from storage rather
                        // than from the edited object.
                        oOldType.InspectionTypeKey = InspectionType.InspectionTypeKey;
                        oOldType.LoadByKey();
                        // check out previous navigation is already registered
                        iOldAccID = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + oOldType.ApplicationType.ApplicationType +
                            "/Inspection/" + oOldType.Code + "/" + oOldType.Code, ref oNavResult);
                        // check out new navigation is already registered
                        iNewAccID = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionType.ApplicationType.ApplicationType +
                            "/Inspection/" + InspectionType.Code + "/" + InspectionType.Code, ref oNavResult);

                        // any other inspection types with the same old type code ?
                        foreach (IInspectionType oType in oOldType.ApplicationType.InspectionTypes)
                        {
                            // CompareTo gives an exact, case-sensitive string match here.
                            if (oType.Code.CompareTo(oOldType.Code) == 0)
                            {
                                // Example: types "A", "A", "B" with old code "A" give a count of
                                // 2, so the old group is neither deleted nor renamed.
                                iTheSameOldTypeCnt++;
                            }
                        }

                        // has id been changed?
                        if (oOldType.Code.CompareTo(InspectionType.Code) != 0)
                        {
                            // When the new code already has navigation, the old group is deleted
                            // only if no other type still uses the old code.
                            if (iNewAccID > 0)
                            {
                                // does the old one has to be deleted?
                                if (iTheSameOldTypeCnt == 1)
                                {
                                    // The old group's ID is deleted even when it is 0 (for
                                    // example, the old code was never registered); the call's
                                    // result is added to oResult.
                                    oResult += DeleteTypeAccessGroup(iOldAccID);
                                }
                            }
                            else
                            {
                                // If no entry exists for the new code, the old group is renamed
                                // when only this type used it; otherwise a new group is created
                                // for the new code.
                                if (iOldAccID > 0 && iTheSameOldTypeCnt == 1)
                                {
                                    // Renaming keeps the old group's access settings under the new
                                    // code.
                                    oResult += UpdateTypeAccessGroup(iOldAccID, InspectionType.Code);
                                }
                                else
                                {
                                    // get under navigation
                                    int iUnderAccessID = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionType.ApplicationType.ApplicationType +
                                        "/Inspection/Inspection", ref oNavResult);
                                    // get it's assigned access group
                                    IAccessItem oAccIt = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                    // Mirrors the create path: the parent "Inspection" entry's
                                    // group is the base for the new group; unlike that path, the
                                    // parent ID is not checked to be above 0.
                                    if (oAccIt != null)
                                    {
                                        // retrieve assigned access group
                                        oAccIt.AccessId = iUnderAccessID;
                                        // Load the item, then its group, so that the parent's
                                        // group key is available.
                                        oAccIt.LoadByKey();
                                        // The group must be loaded for AccessGroupKey to hold a
                                        // value.
                                        oAccIt.AccessGroup.LoadByKey();
                                        // add a new type access group based on a specified source
                                        oResult += AddTypeAccessGroup(oAccIt.AccessGroup.AccessGroupKey, m_InspTypeSourceAccessGroupKey, InspectionType.Code);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // process copy-paste case (navigation not found)
                            if (oNavResult.Code == 2934002L && iOldAccID == 0)
                            {
                                // get under navigation
                                int iUnderAccessID = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionType.ApplicationType.ApplicationType +
                                    "/Inspection/Inspection", ref oNavResult);
                                // get it's assigned access group
                                IAccessItem oAccIt = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                // The same unchanged code without a registered navigation entry is
                                // treated as a copy and gets a fresh group from the parent entry.
                                if (oAccIt != null)
                                {
                                    // retrieve assigned access group
                                    oAccIt.AccessId = iUnderAccessID;
                                    // Load the item first, then its access group, as in the other
                                    // branches.
                                    oAccIt.LoadByKey();
                                    // Needed so the parent's AccessGroupKey can be passed to
                                    // AddTypeAccessGroup.
                                    oAccIt.AccessGroup.LoadByKey();
                                    // add a new type access group based on a specified source
                                    oResult += AddTypeAccessGroup(oAccIt.AccessGroup.AccessGroupKey, m_InspTypeSourceAccessGroupKey, InspectionType.Code);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // exception handler message box
                OpenErrorBox(exp);
            }
            // return result 
            return oResult;
        }


		/// <summary> 
        /// Removes Condition Type
        /// </summary>
        /// <returns>Result (Success or Error)</returns>
		public Result OnDeleteConditionType()
        {
            // create .net result object
            Result oResult = Result.Success;
            // Exceptions outside the inner delete try show an error box and return oResult as last
            // set.
            try
            {
                // get a reference to the grid
                // instead of GridState.SelectedRows, we use "DeletedKeys", which gives us a list of
                // keys of the rows that have been removed
                GridState oGridCommon = GetControlValueContaining("gridConditionTypes") as GridState;
                // With no grid or no deleted keys there is nothing to delete, and error code 100
                // is returned.
                if (oGridCommon == null || oGridCommon.DeletedKeys.Count == 0)
                {
                    // The same error code 100 is used by the other handlers for a missing grid or
                    // missing rows.
                    return new Result(100L, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
                }
                // Only the first deleted key is handled per call; any others in DeletedKeys are
                // not touched here.
                int key = (int)oGridCommon.DeletedKeys[0];

                // create new Condition Type object
                IConditionType theConditionType = ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionType", null, CurrentUser) as IConditionType;
                // create new Condition collection object
                IConditionCollection oConditionCollReadOnly = ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionCollection", null, CurrentUser) as IConditionCollection;
                // create new process-state-condition-status-check collection object
                IProcessStateConditionStatusCheckCollection oProcessStateConditionStatusCheckCollReadOnly = ServerApplication.NewComponent(
                        "Welririx.CDR.Planning.ProcessStateConditionStatusCheckCollection", null, CurrentUser)
                        as IProcessStateConditionStatusCheckCollection;
                // is everything ok, data-wise?
                bool isStillInUse = false;
                // If any of the three components cannot be created, nothing runs and Success is
                // returned.
                if (theConditionType != null && oConditionCollReadOnly != null && oProcessStateConditionStatusCheckCollReadOnly != null)
                {
                    // The key from the grid selects the stored record to check and delete.
                    theConditionType.ConditionTypeKey = key;
                    // The loaded condition type supplies its key for the usage checks and its code
                    // for the in-use message.
                    oResult = theConditionType.LoadByKey();
                    // Proceeds only when the load succeeded and found the record; otherwise the
                    // "couldn't find" message is shown.
                    if (oResult.IsSuccess && oResult != Result.NoDataFound)
                    {
                        // validate if the corresponding condition type is being used in any conditions
                        oConditionCollReadOnly.ConditionType = theConditionType.ConditionTypeKey;
                        // Any conditions returned for this type mean it is still referenced and
                        // cannot be deleted.
                        oResult = oConditionCollReadOnly.Load();
                        // A successful load with data marks the type in use. A failed load leaves
                        // isStillInUse false but oResult failed, so neither the delete nor the
                        // in-use message runs.
                        if (oResult.IsSuccess && !oResult.IsNoDataFound)
                        {
                            // Once marked in use, the status-check lookup is skipped.
                            isStillInUse = true;
                        }
                        else if (oResult.IsSuccess)
                        {
                            // validate if the corresponding condition type is still being associated with any status check
                            oProcessStateConditionStatusCheckCollReadOnly.ConditionType = theConditionType.ConditionTypeKey;
                            // The second check covers status-check rows that reference the
                            // condition type.
                            oResult = oProcessStateConditionStatusCheckCollReadOnly.Load();
                            // Same rule: only a successful load that returned rows counts as use.
                            if (oResult.IsSuccess && !oResult.IsNoDataFound)
                            {
                                // Reaches the in-use message below instead of deleting.
                                isStillInUse = true;
                            }
                        }
                        // Deletion needs both checks to have returned no data successfully; a
                        // failed load of either collection skips it silently and returns the
                        // failure.
                        if (!isStillInUse && oResult.IsSuccess)
                        {
                            // begin transaction
                            oResult = theConditionType.BeginTransaction();
                            // If the transaction cannot start, nothing is deleted and that failure
                            // is returned.
                            if (oResult.IsSuccess)
                            {
                                // An exception during delete or commit rolls back before showing
                                // the error box.
                                try
                                {
                                    // The record is deleted inside the transaction; on failure it
                                    // is rolled back below.
                                    oResult = theConditionType.Delete();
                                    // Commit and removal from the in-memory collection happen only
                                    // after a successful delete.
                                    if (oResult.IsSuccess)
                                    {
                                        // commit the transaction obtained earlier
                                        oResult = theConditionType.CommitTransaction();
                                        // get reference to condition type collection object 
                                        IConditionTypeCollection oConditionTypeColl = base.CompList.GetByID(m_ConditionTypeCollCompId) as IConditionTypeCollection;
                                        // The grid's collection is updated only if the commit
                                        // succeeded and the collection is in the component list.
                                        if (oResult.IsSuccess && oConditionTypeColl != null)
                                        {
                                            // The page is marked clean before the row is removed
                                            // from the collection.
                                            this.IsClean = true;
                                            // remove row from list
                                            oResult = oConditionTypeColl.RemoveByKey(key);
                                        }
                                    }
                                    else
                                    {
                                        // cannot delete ConditionType
                                        theConditionType.RollBackTransaction();
                                    }
                                }
                                catch (Exception exp)
                                {
                                    // rollback transaction
                                    theConditionType.RollBackTransaction();
                                    // open error box
                                    OpenErrorBox(exp);
                                }
                            }
                        }
                        else if (isStillInUse)
                        {
                            // The grid is refreshed so the row the user removed shows again, since
                            // nothing was deleted.
                            OpenMessageBox(theConditionType.Code + " is In Use.");
                            // refresh control
                            oGridCommon.Refresh(true);
                        }
                    }
                    else
                    {
                        // Shown when the key did not load, including when the load failed for
                        // another reason.
                        OpenMessageBox("Couldn't find the selected condition type in the system.");
                    }
                }

            }
            catch (Exception exp)
            {
                // open error box
                OpenErrorBox(exp);
            }
            // return result
            return oResult;
        }
		
		/// <summary> 
        /// Saves the selected formula to the relevant row of grid
        /// </summary>
		public Result ConditionFormulaPopupClosed(params object[] val)
        {
            // Holds the ID of the control that opened the popup, as saved in session by
            // OnConditionFormulaRule.
            String sourceSessionID = "";
            IConditionTypeCollection oConditionTypeReadOnlyColl = base.CompList.GetByID(m_ConditionTypeCollCompId) as IConditionTypeCollection;
            // The session entry is removed once read, so a later close without a new popup call
            // finds no source.
            if (VContext.Session[SessionPopupSource] != null)
            {
                // The stored value is cast straight to string.
                sourceSessionID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }
            // The popup passes its own grid as the first argument; any other call shape is
            // ignored, and Success is returned.
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState oFormulaGrid = val[0] as GridState;
                // Without a selected key there is no formula to apply.
                if (oFormulaGrid != null && oFormulaGrid.SelectedKey != null)
                {
                    // The selected key must be an integer; anything else throws here, since this
                    // method has no try/catch.
                    int formulaKey = int.Parse(oFormulaGrid.SelectedKey.ToString());

                    // Keys of 1 or lower are not written back; for example, a selected key of 1
                    // leaves both the control and the grid unchanged.
                    if (sourceSessionID != null && formulaKey > 1)
                    {
						// The formula name from the first selected row is shown in the control
						// that raised the popup.
						SetControlValue(sourceSessionID, oFormulaGrid.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);
                        // The key goes to the condition type grid's current editor record rather
                        // than to a selected row.
                        GridState theActivatedGrid = FindGridState("gridConditionTypes");
	                    if (theActivatedGrid != null)
	                    {
	                        // The "_EDITOR_RECORD_" row is the one being edited; its
	                        // gcConditionKey cell receives the formula key.
	                        theActivatedGrid.SetCellValue("_EDITOR_RECORD_", theActivatedGrid.Columns["gcConditionKey"], formulaKey);
	                    }
                    }
                }
            }
            // Always Success, whether or not a formula was applied.
            return Result.Success;
        }

		/// <summary> 
        /// Calls Formula Popup
        /// </summary>
		public Result OnConditionFormulaRule()
        {
            // The popup's Result is what this method returns.
            Result oResult = Result.Success;
            // Saving the source control ID lets ConditionFormulaPopupClosed know which control to
            // fill when the popup closes.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
			// ConditionFormulaPopupClosed is called back when the popup closes; the object array
			// is passed to the popup applet unchanged.
			oResult = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
							new EventDelegate(ConditionFormulaPopupClosed),
							new object[] { 
							true, 
							"Welririx.CDR.Planning.PlanningApplication", 
							"AddOnCondition", 
							-1, 
							"Formula Popup", 
							1863, 
							1864, 
							1865 });
            // Returns CallChildApplet's result, so a failure to open the popup reaches the caller.
            return oResult;
        }

		/// <summary> 
        /// Updates the changes into DB
        /// </summary>
        /// <returns>Result (Success or Error)</returns>
		public Result OnEditConditionType()
        {
            // create .net result object
            Result oResult = Result.Success;
            // Exceptions outside the inner try show an error box and return oResult as it was last
            // set.
            try
            {
                // get Condition Type Collection object  related to the selected application type that was set by OnFormLoad 
                IConditionTypeCollection oConditionTypeReadOnlyColl = base.CompList.GetByID(m_ConditionTypeCollCompId) as IConditionTypeCollection;
                // The collection registered under m_ConditionTypeCollCompId supplies the
                // application type and is reloaded after the rows are saved.
                if (oConditionTypeReadOnlyColl == null)
                {
                    // Error code 100 is returned for a missing collection, as in the other
                    // handlers.
                    return new Result(100L, ResultSeverity.Error, "Could not load Condition Type Collection from component list.");
                }
                // get application type
                int iAppType = oConditionTypeReadOnlyColl.ApplicationType;
                // create new Condition Type object
                IConditionType oNewConditType = ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionType", null, CurrentUser) as IConditionType;
                // If the first component cannot be created, nothing runs and Success is returned.
                if (oNewConditType != null)
                {
                    // get reference to the current grid object
                    GridState oGridCommon = GetControlValueContaining("gridConditionTypes") as GridState;
                    // exit if no updated rows exist
                    if (oGridCommon == null || oGridCommon.UpdatedRows.Count == 0)
                    {
                        // Only rows edited in the grid are processed; an empty set is an error
                        // here.
                        return new Result(100L, ResultSeverity.Error, "Could not find grid or updated rows in control list");
                    }
                    
                    // An exception in any row shows an error box and skips the collection reload
                    // and grid refresh.
                    try
                    {
                        // is 'unassign formula' (which means as 'null link' to Web Formula) selected?
                        // in other words, validate if Handler Display Name is empty so  that Handler key should be initialized with NULL
                        bool isFormulaRemoved = false;
                        // iterate through each updated row
                        foreach (GridState.GridRow row in oGridCommon.UpdatedRows)
                        {
                            // A failed save or load for one row stops all remaining rows, because
                            // oResult carries over between rows.
                            if (oResult.IsSuccess)
                            {
                                // The flag is reset for each row, so a cleared formula in one row
                                // does not clear the next.
                                isFormulaRemoved = false;
                                // create new Condition Type object
                                oNewConditType = ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionType", null, CurrentUser) as IConditionType;
                                // did create new component
                                if (oResult.IsSuccess)
                                {
                                    // get Condition Type key of the row
                                    int nConditionTypeKey = int.Parse(row.Cells["gcKey"].Value.ToString());
                                    // Condition Type Code
                                    oNewConditType.Code = row.Cells["gcType"].Value.ToString();
                                    // State
                                    oNewConditType.AddOnProcessState.ProcessStateKey = int.Parse(row.Cells["gcProcessStateKey"].Value.ToString());
                                    // set application type
                                    oNewConditType.ApplicationType.ApplicationTypeKey = iAppType;
                                    // The code, process state and application type set here are
                                    // the values LoadByID uses to look for an existing record.
                                    oNewConditType.ApplicationType.LoadByKey();
                                    // load pre-edit object from server
                                    oResult = oNewConditType.LoadByID();
                                    // A record found under another key means the new code clashes;
                                    // for example, row key 12 renamed to a code held by key 7
                                    // loads key 7, and 7 ≠ 12 skips the row.
                                    if (!oResult.IsNoDataFound && nConditionTypeKey != oNewConditType.ConditionTypeKey)
                                    {
                                        // The row is skipped without being saved, and later rows
                                        // continue.
                                        OpenMessageBox("Condition Type already exists");
                                        // oResult still holds LoadByID's success, so the loop
                                        // keeps going.
                                        continue;
                                    }
                                    // assign pk value to each prop...
                                    oNewConditType.ConditionTypeKey = nConditionTypeKey;
                                    // The key from the grid replaces the key LoadByID may have
                                    // set, and the stored record is loaded; the cell loop then
                                    // writes the grid values onto it.
                                    oResult = oNewConditType.LoadByKey();
                                    
                                    // did load object
                                    if (oResult.IsSuccess)
                                    {
                                        // Description
                                        oNewConditType.Description = row.Cells["gcDescription"].Value.ToString();

                                        // go through each cell in updated row
                                        foreach (GridState.GridCell cell in row.Cells)
                                        {
                                            // get the property that's bound to each column
                                            string sProp = cell.Column.Bind;
                                            // Any bind ending in HandlerDisplayName is applied to
                                            // the add-on condition formula.
                                            if (sProp.EndsWith("HandlerDisplayName"))
                                            {
                                                // A blank name is only flagged here; the formula is
                                                // cleared after the loop so a HandlerKey cell read
                                                // later cannot set it again.
                                                if (cell.Value.ToString().Trim() != "")
                                                {
                                                    // a new formula is assigned
                                                    oNewConditType.AddOnConditionFormula.HandlerDisplayName = (string)cell.Value;
                                                }
                                                else
                                                {
                                                    // remove an existing formula
                                                    isFormulaRemoved = true;
                                                }
                                            }
                                            else if (sProp.EndsWith("HandlerKey"))
                                            {
                                                // An empty key cell keeps the loaded key; other text
                                                // must be an integer.
                                                if (cell.Value.ToString().Length > 0)
                                                {
                                                    // Written to the add-on condition formula no matter
                                                    // what the bind path starts with.
                                                    oNewConditType.AddOnConditionFormula.HandlerKey = int.Parse(cell.Value.ToString());
                                                }
                                            }
                                            else if (sProp == "AddOnProcessState.Code")
                                            {
                                                // A blank state code sets key 1; the ProcessStateKey
                                                // cell branch below then ignores the grid key if it
                                                // comes later in the row.
                                                if (string.IsNullOrEmpty(cell.Value.ToString().Trim()))
                                                {
                                                    // Key 1 is the value the code below treats as "keep
                                                    // the loaded state key".
                                                    oNewConditType.AddOnProcessState.ProcessStateKey = 1;
                                                }
                                                else
                                                {
                                                    // A state code is kept, and the state is resolved
                                                    // from it after the loop.
                                                    oNewConditType.AddOnProcessState.Code = (string)cell.Value;
                                                }
                                            }
                                            else if (sProp.EndsWith("AddOnProcessState.ProcessStateKey"))
                                            {
                                                // Depends on cell order: if the blank-code cell set
                                                // key 1 first, this cell's key is ignored; otherwise
                                                // a non-empty value replaces the key.
                                                if (oNewConditType.AddOnProcessState.ProcessStateKey != 1 && cell.Value.ToString().Length > 0)
                                                {
                                                    // Non-empty key text must parse as an int.
                                                    oNewConditType.AddOnProcessState.ProcessStateKey = int.Parse(cell.Value.ToString());
                                                }
                                            }
                                            else
                                            {
                                                // set property val to row val
                                                oNewConditType.SetProperty(sProp, cell.Value);
                                            }
                                        // end iterating over each cell
                                        }
                                        // Clearing after the loop makes a blank display name win
                                        // over any key cell in the same row.
                                        if (isFormulaRemoved)
                                            oNewConditType.AddOnConditionFormula.Clear();

                                        // With a code present, the key is set to 1 and the state
                                        // is loaded under this application type, so any key taken
                                        // from the grid is dropped.
                                        if (oNewConditType.AddOnProcessState.Code.Length > 0)
                                        {
                                            oNewConditType.AddOnProcessState.ProcessStateKey = 1;
                                            // The application type is set and loaded so Load looks
                                            // up the state within it.
                                            oNewConditType.AddOnProcessState.ApplicationType.ApplicationTypeKey = iAppType;
                                            oNewConditType.AddOnProcessState.ApplicationType.LoadByKey();
                                            // The state's load result becomes oResult, but it is
                                            // then overwritten by the transaction calls below.
                                            oResult = oNewConditType.AddOnProcessState.Load();
                                        }
                                        else
                                        {
                                            // With no code, the state is cleared so the condition
                                            // type is saved with no process state link.
                                            oNewConditType.AddOnProcessState.Clear();
                                        }

                                        // begin transaction
                                        oResult = oNewConditType.BeginTransaction();
                                        // update condition type
                                        oResult = oNewConditType.Update();
                                        // updated fine?
                                        if (oResult.IsSuccess)
                                        {
                                            // The page is marked clean before the commit is
                                            // attempted.
                                            this.IsClean = true;
                                            // commit the transaction obtained earlier
                                            oResult = oNewConditType.CommitTransaction();
                                        }
                                        else
                                        {
                                            // rollback transaction
                                            oNewConditType.RollBackTransaction();
                                            // The update failure is shown to the user; the failed
                                            // oResult then stops the remaining rows.
                                            OpenMessageBox(oResult.Description);
                                        }
                                    }
                                }
                            }
                        // end iterating over updated grid rows
                        }
                        // refresh control readonly component
                        oResult += oConditionTypeReadOnlyColl.Load();
                        // refresh control
                        oGridCommon.Refresh(true);
                    }
                    catch (Exception exp)
                    {
                        // open error box
                        OpenErrorBox(exp);
                    }
                }
            }
            catch (Exception exp)
            {
                // open error box
                OpenErrorBox(exp);
            }
            // return result
            return oResult;
        }
    }
}
