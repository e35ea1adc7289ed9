/*
 * Part of PlanProcessManagerApplet: turns the rows a user added or edited in three grids of a
 * milestone's status check (review, hearing and open case checks) into check components, and
 * validates condition and fee checks. Each Add…CheckType method fetches the parent status check
 * from CompList by m_PlanProcessStateStatusCheck, builds one component per grid row, fills it from
 * the row's cells and runs a validator. A valid check is then handled in one of two ways. While
 * the parent is not loaded, the check is only kept in the parent's in-memory list, keyed from
 * NextProcessStateStatusCheckKey. Once the parent is loaded, each row is written through the
 * component's own Add or Update inside its own transaction. The validators report bad values with
 * NoDataFound or a Stop result and a message on the grid cell, which the Add methods treat as
 * "skip this row".
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet
    {
        /// <summary>
        /// Add Review Check Type
        /// </summary>
        /// <param name="bAdd">true to process added rows, false to process updated rows</param>
        private Result AddReviewCheckType(bool bAdd)
        {
            // result drives the row loop and is what the caller sees; sRes holds only the
            // validator's verdict, so a rejected row is skipped without stopping the rows after
            // it.
            Result result = Result.Success;
            Result sRes = Result.Success;
            IProcessStateStatusCheck pProcessStateStatusCheck;
            GridState pGrid;

            // The parent status check is shared through CompList under
            // m_PlanProcessStateStatusCheck; when it or the grid is missing, nothing is processed
            // and Success is returned.
            pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            pGrid = FindGridState("gCheckTypeReview");

            if (pProcessStateStatusCheck != null && pGrid != null && result.IsSuccess)
            {
                try
                {
                    // What to process - added or updated rows.
                    IEnumerator en;
                    // The same body serves both passes: bAdd true walks the new rows, false walks
                    // the edited ones, and later branches pick Add or Update from the same flag.
                    if (bAdd)
                        en = pGrid.AddedRows.GetEnumerator();
                    else
                        en = pGrid.UpdatedRows.GetEnumerator();

                    // Stops at the first row whose processing fails; rows before it that were
                    // already committed in their own transactions stay in the database.
                    while (result.IsSuccess && en.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)en.Current;

                        // A fresh component is made for every row; for an update it is either
                        // loaded from the database or swapped for the instance already held in the
                        // parent's list.
                        IProcessStateReviewStatusCheck sCheck = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent(

                            "Welririx.CDR.Planning.ProcessStateReviewStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && sCheck != null)
                        {


                            // Look for ListView Key in case of update...
                            int nKey;
                            GridState.GridCell cKey;
                            Core.Business.IComponent pcomponent;
                            // New rows have no key yet, so only updated rows look up the existing
                            // check through the hidden gcKey cell.
                            if (!bAdd)
                            {
                                nKey = 0;
                                cKey = row.Cells["gcKey"];
                                // Int32.Parse throws on a blank or non-numeric key; the catch
                                // below turns that into the critical 30138 result.
                                nKey = Int32.Parse(cKey.Value.ToString());
                                // A key below 1 leaves the fresh, unloaded component in place,
                                // filled only from the row's cells.
                                if (nKey >= 1)
                                {
                                    // When the parent is loaded, the check is read back from the
                                    // database by its key so unshown fields keep their stored
                                    // values.
                                    if (pProcessStateStatusCheck.IsLoaded)
                                    {
                                        sCheck.ProcessStateReviewStatusCheckKey = nKey;
                                        result = sCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        pcomponent = null;
                                        // While the parent is not loaded, the check exists only in
                                        // the parent's list, so it is found there by the key given
                                        // to it when it was added.
                                        result = pGrid.FindSelectedComponent(nKey, pProcessStateStatusCheck.ProcessStateReviewStatusChecks, out pcomponent);
                                        if (pcomponent != null)
                                        {
                                            // From here the cells are written onto the instance in
                                            // the list itself, so the edit shows up in the parent
                                            // without being added again.
                                            sCheck = (IProcessStateReviewStatusCheck)pcomponent;
                                        }
                                    }
                                }
                            }

                            // Each cell is bound to a property by its column's Bind path; the
                            // first failing SetProperty stops the copy and leaves result failed,
                            // so the row goes no further.
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (!result.IsSuccess)
                                    break;
                                result = sCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // A review type code that is empty or a single space counts as
                                // none; otherwise the review type takes the application type of
                                // the parent's milestone.
                                if (sCheck.ReviewType.Code.Length > 0 && (sCheck.ReviewType.Code.CompareTo(" ") != 0))
                                {
                                    sCheck.ReviewType.ApplicationType = pProcessStateStatusCheck.ProcessState.ApplicationType;
                                }
                                else
                                {
                                    // With no review type the reference is cleared and reset to
                                    // key 1 rather than left with half-filled values from the row.
                                    sCheck.ReviewType.Clear();
                                    sCheck.ReviewType.ReviewTypeKey = 1;
                                }

                                // The validator's result is kept apart from result; only Success
                                // without NoDataFound lets the row be stored.
                                sRes = ValidateReviews(sCheck, pProcessStateStatusCheck, bAdd);

                                //Add to the list.
                                if (result.IsSuccess && sRes.IsSuccess && !sRes.IsNoDataFound)
                                {
                                    // An unloaded parent has no database row to hang children on,
                                    // so new checks are kept in memory and given a key from
                                    // NextProcessStateStatusCheckKey that the update pass can find
                                    // again.
                                    if (!pProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            sCheck.ProcessStateReviewStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = pProcessStateStatusCheck.ProcessStateReviewStatusChecks.Add(sCheck);
                                        }
                                        // Send changes back to list view
                                        pGrid.AcceptEdits();
                                        // The grid is told to accept its edits and redraw so the
                                        // added or updated rows no longer show as pending.
                                        pGrid.Refresh(true);


                                    }
                                    else
                                    {
                                        // Before writing, the check is tied to its parent by
                                        // copying the parent's key into it.
                                        sCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pProcessStateStatusCheck.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            // Each row gets its own transaction, so a failure
                                            // affects only that row's write.
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Add();
                                                if (result.IsSuccess)
                                                {
                                                    // Only after the commit succeeds is the check added
                                                    // to the parent's list and the grid accepted, so a
                                                    // failed commit leaves the grid rows pending.
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = pProcessStateStatusCheck.ProcessStateReviewStatusChecks.Add(sCheck);
                                                        // Send changes back to list view
                                                        pGrid.AcceptEdits();
                                                        pGrid.Refresh(true);

                                                    }
                                                }
                                                else
                                                {
                                                    // A failed Add is rolled back; result keeps the
                                                    // Add's failure, which ends the row loop.
                                                    sCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Update();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // After an update the parent is reloaded by its key,
                                                        // which re-reads its lists from the database instead
                                                        // of patching the list entry.
                                                        result = pProcessStateStatusCheck.LoadByKey();

                                                        // Send changes back to list view
                                                        pGrid.AcceptEdits();
                                                        pGrid.Refresh(true);

                                                    }
                                                }
                                                else
                                                {
                                                    sCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    // Any exception, such as a bad key in gcKey, becomes a critical result 30138
                    // carrying the exception, and no further rows are handled.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data" + e.Message, e);
                }
            }
            return result;
        }


        /// <summary>
        /// Add Hearing Check Type
        /// </summary>
        /// <param name="bAdd">true to process added rows, false to process updated rows</param>
        private Result AddHearingCheckType(bool bAdd)
        {
            Result result = Result.Success;
            Result sRes = Result.Success;
            IProcessStateStatusCheck pProcessStateStatusCheck;
            GridState pGrid;

            pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            // Same flow as the review checks, on the gdCheckHearing grid and the parent's hearing
            // check list.
            pGrid = FindGridState("gdCheckHearing");

            if (pProcessStateStatusCheck != null && pGrid != null && result.IsSuccess)
            {
                try
                {
                    // What to process - added or updated rows.
                    IEnumerator en;
                    if (bAdd)
                        en = pGrid.AddedRows.GetEnumerator();
                    else
                        en = pGrid.UpdatedRows.GetEnumerator();

                    // The loop ends at the first row that fails; a row rejected only by the
                    // validator does not end it.
                    while (result.IsSuccess && en.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)en.Current;

                        // Unlike review checks, hearing checks get no normalising of a referenced
                        // type before validation.
                        IProcessStateHearingStatusCheck sCheck = (IProcessStateHearingStatusCheck)ServerApplication.NewComponent(

                            "Welririx.CDR.Planning.ProcessStateHearingStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && sCheck != null)
                        {


                            // Look for ListView Key in case of update...
                            int nKey;
                            GridState.GridCell cKey;
                            Core.Business.IComponent pcomponent;
                            if (!bAdd)
                            {
                                nKey = 0;
                                cKey = row.Cells["gcKey"];
                                // The key comes from the hidden gcKey cell; a non-numeric value
                                // throws and is turned into the 30138 result below.
                                nKey = Int32.Parse(cKey.Value.ToString());
                                if (nKey >= 1)
                                {
                                    // Loaded parent: read the stored hearing check; unloaded
                                    // parent: edit the instance already held in its hearing check
                                    // list.
                                    if (pProcessStateStatusCheck.IsLoaded)
                                    {
                                        sCheck.ProcessStateHearingStatusCheckKey = nKey;
                                        result = sCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        pcomponent = null;
                                        // The key searched for is the one given from
                                        // NextProcessStateStatusCheckKey when the row was first
                                        // added while the parent was unloaded.
                                        result = pGrid.FindSelectedComponent(nKey, pProcessStateStatusCheck.ProcessStateHearingStatusChecks, out pcomponent);
                                        if (pcomponent != null)
                                        {
                                            sCheck = (IProcessStateHearingStatusCheck)pcomponent;
                                        }
                                    }
                                }
                            }

                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (!result.IsSuccess)
                                    break;
                                result = sCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // The hearing validator is not given bAdd, so it sees added and
                                // updated rows the same way.
                                sRes = ValidateHearingStatusCheck(sCheck, pProcessStateStatusCheck);

                                //Add to the list.
                                if (result.IsSuccess && sRes.IsSuccess && !sRes.IsNoDataFound)
                                {
                                    if (!pProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // In memory only: the check is numbered and appended
                                            // to the parent's hearing list; for an update the
                                            // instance in the list was already edited in place.
                                            sCheck.ProcessStateHearingStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = pProcessStateStatusCheck.ProcessStateHearingStatusChecks.Add(sCheck);
                                        }
                                        // Send changes back to list view
                                        pGrid.AcceptEdits();
                                        pGrid.Refresh(true);


                                    }
                                    else
                                    {
                                        // The check is linked to the parent's key before it is
                                        // added or updated in the database.
                                        sCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pProcessStateStatusCheck.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Add();
                                                if (result.IsSuccess)
                                                {
                                                    // The commit must succeed before the check joins the
                                                    // parent's list and the grid's pending edits are
                                                    // accepted.
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = pProcessStateStatusCheck.ProcessStateHearingStatusChecks.Add(sCheck);
                                                        // Send changes back to list view
                                                        pGrid.AcceptEdits();
                                                        pGrid.Refresh(true);

                                                    }
                                                }
                                                else
                                                {
                                                    sCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Update();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // A committed update reloads the parent so its
                                                        // hearing list reflects what was stored.
                                                        result = pProcessStateStatusCheck.LoadByKey();

                                                        // Send changes back to list view
                                                        pGrid.AcceptEdits();
                                                        pGrid.Refresh(true);

                                                    }
                                                }
                                                else
                                                {
                                                    sCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    // Exceptions end the whole pass with a critical 30138 result that carries the
                    // exception.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data" + e.Message, e);
                }
            }
            return result;
        }


        /// <summary>
        /// Add Open Case Check Type
        /// </summary>
        /// <param name="bAdd">true to process added rows, false to process updated rows</param>
        private Result AddOpenCaseCheckType(bool bAdd)
        {
            Result result = Result.Success;
            Result sRes = Result.Success;
            IProcessStateStatusCheck pProcessStateStatusCheck;
            GridState pGrid;

            pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            // Same flow again for the open case checks on the gOpenCheckTypeStatus grid and the
            // parent's case check list.
            pGrid = FindGridState("gOpenCheckTypeStatus");

            if (pProcessStateStatusCheck != null && pGrid != null && result.IsSuccess)
            {
                try
                {
                    // What to process - added or updated rows.
                    IEnumerator en;
                    if (bAdd)
                        en = pGrid.AddedRows.GetEnumerator();
                    else
                        en = pGrid.UpdatedRows.GetEnumerator();

                    while (result.IsSuccess && en.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)en.Current;

                        // One case check component per row; for updates it is replaced by the
                        // stored or listed instance.
                        IProcessStateCaseStatusCheck sCheck = (IProcessStateCaseStatusCheck)ServerApplication.NewComponent(

                            "Welririx.CDR.Planning.ProcessStateCaseStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && sCheck != null)
                        {


                            // Look for ListView Key in case of update...
                            int nKey;
                            GridState.GridCell cKey;
                            Core.Business.IComponent pcomponent;
                            if (!bAdd)
                            {
                                nKey = 0;
                                cKey = row.Cells["gcKey"];
                                // Updated rows carry their check's key in gcKey; parsing fails
                                // loudly on anything that is not a whole number.
                                nKey = Int32.Parse(cKey.Value.ToString());
                                if (nKey >= 1)
                                {
                                    if (pProcessStateStatusCheck.IsLoaded)
                                    {
                                        sCheck.ProcessStateCaseStatusCheckKey = nKey;
                                        result = sCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        pcomponent = null;
                                        // With the parent unloaded the check is looked up in the
                                        // in-memory case check list, then edited in place.
                                        result = pGrid.FindSelectedComponent(nKey, pProcessStateStatusCheck.ProcessStateCaseStatusChecks, out pcomponent);
                                        if (pcomponent != null)
                                        {
                                            sCheck = (IProcessStateCaseStatusCheck)pcomponent;
                                        }
                                    }
                                }
                            }

                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (!result.IsSuccess)
                                    break;
                                result = sCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // Only Success without NoDataFound from the open case validator
                                // lets the row be stored.
                                sRes = ValidateOpenCases(sCheck, pProcessStateStatusCheck, bAdd);

                                //Add to the list.
                                if (result.IsSuccess && sRes.IsSuccess && !sRes.IsNoDataFound)
                                {
                                    if (!pProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // New case checks in an unloaded parent are numbered
                                            // from NextProcessStateStatusCheckKey so the update
                                            // pass can match them through gcKey.
                                            sCheck.ProcessStateCaseStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = pProcessStateStatusCheck.ProcessStateCaseStatusChecks.Add(sCheck);
                                        }
                                        // Send changes back to list view
                                        pGrid.AcceptEdits();
                                        pGrid.Refresh(true);


                                    }
                                    else
                                    {
                                        // A loaded parent's key is copied onto the check so the
                                        // stored row belongs to it.
                                        sCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pProcessStateStatusCheck.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                // Add, commit, then append to the parent's list; a
                                                // failed Add is rolled back and stops the loop.
                                                result = sCheck.Add();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        result = pProcessStateStatusCheck.ProcessStateCaseStatusChecks.Add(sCheck);
                                                        // Send changes back to list view
                                                        pGrid.AcceptEdits();
                                                        pGrid.Refresh(true);

                                                    }
                                                }
                                                else
                                                {
                                                    sCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Update();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // After a committed update the parent is reloaded so
                                                        // its case check list matches the database.
                                                        result = pProcessStateStatusCheck.LoadByKey();

                                                        // Send changes back to list view
                                                        pGrid.AcceptEdits();
                                                        pGrid.Refresh(true);

                                                    }
                                                }
                                                else
                                                {
                                                    sCheck.RollBackTransaction();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception e)
                {
                    // An exception ends the pass with the critical 30138 result carrying it.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data" + e.Message, e);
                }
            }
            return result;
        }


        /// <summary>
        /// Validates a condition check: its condition type is one of the application type's, and no other check of the milestone is on the same condition type.
        /// </summary>
        private Result ValidateConditions(IProcessStateConditionStatusCheck oCond, IProcessStateStatusCheck statusCheck, bool bAdd)
        {
            Result oResult = Result.Success;

            // Without a condition type code the lookup is skipped and oResult stays Success, so
            // only the duplicate test below runs.
            if (oCond.ConditionType != null && oCond.ConditionType.Code.Length > 0)
            {
                IConditionTypeCollection condTypes = (IConditionTypeCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionTypeCollection", null, CurrentUser);
                if (condTypes != null)
                {
                    // The candidate list is limited to the application type set on the condition
                    // type itself.
                    condTypes.ApplicationType = oCond.ConditionType.ApplicationType.ApplicationTypeKey;
                    oResult = condTypes.Load();
                    IConditionType found = null;
                    foreach (IConditionType condType in condTypes)
                    {
                        // Codes are compared in upper case, so "abc" typed in the grid matches a
                        // stored "ABC".
                        if (condType.Code.ToUpper() == oCond.ConditionType.Code.ToUpper())
                        {
                            found = condType;
                            break;
                        }
                    }
                    // No match gives NoDataFound, which the caller treats as a rejected row, and
                    // puts a message on the condition type cell.
                    if (found == null)
                    {
                        oResult = Result.NoDataFound;
                        string sGridName = GetGridName("gCheckTypeCond");
                        // Validation messages are keyed as grid name, "!", then the column id, so
                        // the message lands on that cell.
                        string sKey = sGridName + "!" + "gcConditionType";
                        SetValidationMessage(sKey, "Invalid value for Condition Type");
                    }
                    else
                    {
                        oResult = Result.Success;
                        // The typed value is replaced by the found component, which carries the
                        // real ConditionTypeKey the duplicate test compares.
                        oCond.ConditionType = found;
                    }
                }
            }
            // The duplicate test runs only when the type was accepted or no code was given.
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                foreach (IProcessStateConditionStatusCheck cond in statusCheck.ProcessStateConditionStatusChecks)
                {
                    // When adding, any existing check on the same condition type is a duplicate;
                    // when updating, the check being edited is skipped by its key. Example:
                    // editing key 7 on type 3 passes against itself but fails if key 9 is also on
                    // type 3.
                    if (((!bAdd && (cond.ProcessStateConditionStatusCheckKey != oCond.ProcessStateConditionStatusCheckKey)) || bAdd) && (cond.ConditionType.ConditionTypeKey == oCond.ConditionType.ConditionTypeKey))
                    {
                        // A duplicate gives a Stop result 21, which fails IsSuccess and so is also
                        // rejected by the caller.
                        oResult = new Result(21, ResultSeverity.Stop, "Found existing Condition Type check");
                        string sGridName = GetGridName("gCheckTypeCond");
                        string sKey = sGridName + "!" + "gcConditionType";
                        SetValidationMessage(sKey, "Found existing Condition Type check");
                        break;
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Validates a fee check: its fee code is a fee type of the application type.
        /// </summary>
        private Result ValidateFeeType(IProcessStateFeeStatusCheck oFee)
        {
            Result oResult = Result.Success;
            // The fee code is read through FeeType.FeeLibraryType, as typed into the fee grid.
            string sFeeCode = oFee.FeeType.FeeLibraryType.FeeCode;

            // A null or empty fee code is not checked and returns Success.
            if (sFeeCode != null && sFeeCode.Length > 0)
            {
                IFeeTypeCollection feeTypes = (IFeeTypeCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.FeeTypeCollection", null, CurrentUser);
                if (feeTypes != null)
                {
                    // Only fee types of the fee type's own application type are candidates.
                    feeTypes.ApplicationType = oFee.FeeType.ApplicationType.ApplicationTypeKey;
                    feeTypes.Load();
                    // The result starts as NoDataFound, so an empty fee type list or no match
                    // rejects the code.
                    oResult = Result.NoDataFound;
                    foreach (IFeeType feeType in feeTypes)
                    {
                        // Matching ignores case by comparing upper-cased fee codes.
                        if (feeType.FeeLibraryType.FeeCode.ToUpper() == sFeeCode.ToUpper())
                        {
                            // A match copies the fee type's key into the check, so the check
                            // refers to the stored fee type.
                            oFee.FeeType.FeeTypeKey = feeType.FeeTypeKey;
                            oResult = Result.Success;
                            break;
                        }
                    }
                    // A rejected code puts a message on the gcFeeCode cell of the fee grid.
                    if (oResult.IsNoDataFound)
                    {
                        string sGridName = GetGridName("gCheckTypeFee");
                        string sKey = sGridName + "!" + "gcFeeCode";
                        SetValidationMessage(sKey, "Invalid value for Fee Type");
                    }
                }
            }
            return oResult;
        }
    }
}
