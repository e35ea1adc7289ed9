/*
 * Deletes fee, inspection, review and hearing status checks, and adds or updates condition, fee
 * and inspection status checks, all belonging to the parent status check that the applet keeps in
 * CompList under m_PlanProcessStateStatusCheck. Every method first fetches that parent and
 * branches on its IsLoaded flag. When the parent is loaded, each child change is written to the
 * store through the child's own load, transaction and delete, add or update calls, and is then
 * mirrored in the parent's collection. Otherwise only the in-memory collection changes, and new
 * children take keys from NextProcessStateStatusCheckKey. The add methods walk one named grid's
 * added or updated rows, copy each cell into a component by column binding, validate it, then
 * accept the grid's edits and refresh it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.CDR;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using System.Web.UI.WebControls;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {

        /// <summary>
        /// Delete Fee Type checks
        /// </summary>
        private Result DeleteFeeStatusCheck(int nDeletedKey)
        {
            // Starts as success, so a missing parent or a null child component deletes nothing and
            // still reports success to the caller.
            Result result = Result.Success;

            // The parent is looked up by its stored ID in the applet's component list; the child
            // collections that get trimmed below hang off this object.
            IProcessStateStatusCheck pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            if (pProcessStateStatusCheck != null)
            {
                // A loaded parent means the child row must also be deleted from the store; an
                // unloaded parent only needs its in-memory collection changed.
                if (pProcessStateStatusCheck.IsLoaded)
                {
                    // A fresh fee status check component is created for the current user only to
                    // load and delete the stored row with key nDeletedKey.
                    IProcessStateFeeStatusCheck pFeeStatusCheck = (IProcessStateFeeStatusCheck)ServerApplication.NewComponent(

                        "Welririx.CDR.Planning.ProcessStateFeeStatusCheck", null, CurrentUser);
                    
                    if (pFeeStatusCheck != null)
                    {
                        pFeeStatusCheck.ProcessStateFeeStatusCheckKey = nDeletedKey;
                        // If the load fails, no transaction is opened, nothing is removed, and the
                        // failing result is returned as is.
                        result = pFeeStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = pFeeStatusCheck.BeginTransaction();
                            if (result.IsSuccess)
                            {
                                result = pFeeStatusCheck.Delete();
                                if (result.IsSuccess)
                                {
                                    // The collection entry is removed while the transaction is
                                    // still open, so a failed removal leads to the rollback below
                                    // instead of a commit.
                                    result = pProcessStateStatusCheck.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }
                            // This check catches a failure at any of the steps above: begin,
                            // delete or removal. Only when all three succeed is the transaction
                            // committed.
                            if (result.IsSuccess)
                            {
                                result = pFeeStatusCheck.CommitTransaction();
                                // The grid is refreshed after the commit whatever the commit
                                // returned; the commit's result is what the method returns.
                                OnPlanProcessStateRefreshGrid();
                            }
                            else
                            {
                                pFeeStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // For an unsaved parent only the in-memory entry is removed, and the result of
                    // that removal is returned.
                    result = pProcessStateStatusCheck.ProcessStateFeeStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }
        /// <summary>
        /// Delete Inspection Type checks
        /// </summary>
        private Result DeleteInspectionStatusCheck(int nDeletedKey)
        {
            // Follows the same steps as the fee delete, applied to inspection status checks and
            // the parent's ProcessStateInspStatusChecks collection.
            Result result = Result.Success;

            IProcessStateStatusCheck pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            if (pProcessStateStatusCheck != null)
            {
                if (pProcessStateStatusCheck.IsLoaded)
                {
                    // A fresh inspection component is used only to load and delete the stored row;
                    // a null component leaves result at success.
                    IProcessStateInspectionStatusCheck pInspectionStatusCheck = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent(

                        "Welririx.CDR.Planning.ProcessStateInspectionStatusCheck", null, CurrentUser);
                    if (pInspectionStatusCheck != null)
                    {
                        pInspectionStatusCheck.ProcessStateInspectionStatusCheckKey = nDeletedKey;
                        result = pInspectionStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = pInspectionStatusCheck.BeginTransaction();
                            if (result.IsSuccess)
                            {
                                result = pInspectionStatusCheck.Delete();
                                if (result.IsSuccess)
                                {
                                    // Removal happens inside the open transaction, so its failure
                                    // rolls back the stored delete.
                                    result = pProcessStateStatusCheck.ProcessStateInspStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }
                            if (result.IsSuccess)
                            {
                                result = pInspectionStatusCheck.CommitTransaction();
                                // The refresh follows the commit call whether or not the commit
                                // succeeded.
                                OnPlanProcessStateRefreshGrid();
                            }
                            else
                            {
                                pInspectionStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // Unsaved parent: only the in-memory inspection entry is dropped.
                    result = pProcessStateStatusCheck.ProcessStateInspStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Delete Review Type checks
        /// </summary>
        private Result DeleteReviewStatusCheck(int nDeletedKey)
        {
            // Same steps again, applied to review status checks and the
            // ProcessStateReviewStatusChecks collection.
            Result result = Result.Success;

            IProcessStateStatusCheck pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            if (pProcessStateStatusCheck != null)
            {
                if (pProcessStateStatusCheck.IsLoaded)
                {
                    IProcessStateReviewStatusCheck pReviewStatusCheck = (IProcessStateReviewStatusCheck)ServerApplication.NewComponent(

                        "Welririx.CDR.Planning.ProcessStateReviewStatusCheck", null, CurrentUser);
                    if (pReviewStatusCheck != null)
                    {
                        pReviewStatusCheck.ProcessStateReviewStatusCheckKey = nDeletedKey;
                        // A failed load skips the transaction entirely and its result is returned.
                        result = pReviewStatusCheck.LoadByKey();
                        if (result.IsSuccess)
                        {
                            result = pReviewStatusCheck.BeginTransaction();
                            if (result.IsSuccess)
                            {
                                result = pReviewStatusCheck.Delete();
                                if (result.IsSuccess)
                                {
                                    result = pProcessStateStatusCheck.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }
                            // A failure in begin, delete or removal sends control to the rollback;
                            // otherwise the transaction is committed and the grid refreshed.
                            if (result.IsSuccess)
                            {
                                result = pReviewStatusCheck.CommitTransaction();
                                OnPlanProcessStateRefreshGrid();
                            }
                            else
                            {
                                pReviewStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                }
                else
                {
                    // Unsaved parent: only the in-memory review entry is dropped.
                    result = pProcessStateStatusCheck.ProcessStateReviewStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }

        /// <summary>
        /// Delete Hearing Type checks
        /// </summary>
        private Result DeleteHearingStatusCheck(int nDeletedKey)
        {
            // Unlike the other three deletes, this one opens no transaction here and refreshes the
            // grid only after a successful removal.
            Result result = Result.Success;

            IProcessStateStatusCheck pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            if (pProcessStateStatusCheck != null)
            {
                if (pProcessStateStatusCheck.IsLoaded)
                {
                    // The hearing component comes from the applet's own NewComponent call with two
                    // arguments rather than from ServerApplication.NewComponent.
                    IProcessStateHearingStatusCheck pHearingStatusCheck = (IProcessStateHearingStatusCheck)NewComponent(

                        "Welririx.CDR.Planning.ProcessStateHearingStatusCheck", CurrentUser);
                    if (pHearingStatusCheck != null)
                    {
                        pHearingStatusCheck.ProcessStateHearingStatusCheckKey = nDeletedKey;
                        result = pHearingStatusCheck.LoadByKey();
                        // A load that succeeds but finds no row skips both the delete and the
                        // removal; that no-data result, which still counts as success, is
                        // returned.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            // No BeginTransaction, CommitTransaction or RollBackTransaction is
                            // called in this method around the delete.
                            result = pHearingStatusCheck.DeleteProcessStateStatusCheck();
                            if (result.IsSuccess)
                            {
                                // The collection entry is removed only after the stored delete
                                // succeeded.
                                result = pProcessStateStatusCheck.ProcessStateHearingStatusChecks.RemoveByKey(nDeletedKey);
                                if (result.IsSuccess)
                                {
                                    // The refresh happens only when both the delete and the
                                    // removal succeeded.
                                    OnPlanProcessStateRefreshGrid();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Unsaved parent: only the in-memory hearing entry is dropped.
                    result = pProcessStateStatusCheck.ProcessStateHearingStatusChecks.RemoveByKey(nDeletedKey);
                }
            }
            return result;
        }



        /// <summary>
        /// Add Condition Check Type Status
        /// </summary>
        /// <param name="bAdd">true to process added rows, false to process updated rows</param>
        private Result AddConditionCheckType(bool bAdd)
        {
            // result carries failures from loads, property sets, transactions and collection adds,
            // and any failure ends the row loop; sRes holds only the validation outcome and is
            // never copied into result.
            Result result = Result.Success;
            Result sRes = Result.Success;
            IProcessStateStatusCheck pProcessStateStatusCheck;
            GridState pGrid;

            pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            // Rows come from the grid state named gCheckTypeCond; a missing grid leaves result at
            // success and nothing is processed.
            pGrid = FindGridState("gCheckTypeCond");

            if (pProcessStateStatusCheck != null && pGrid != null && pProcessStateStatusCheck != null && result.IsSuccess)
            {
                try
                {
                    // What to process - added or updated rows.
                    IEnumerator en;
                    // bAdd chooses between the grid's added rows and its updated rows, so one call
                    // handles only one of the two sets.
                    if (bAdd)
                        en = pGrid.AddedRows.GetEnumerator();
                    else
                        en = pGrid.UpdatedRows.GetEnumerator();

                    // The loop stops at the first row that leaves result failed; the rows after it
                    // are not processed.
                    while (result.IsSuccess && en.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)en.Current;

                        // Each row starts from a fresh component. In the update case with an
                        // unsaved parent, a component found in the parent's collection may replace
                        // it.
                        IProcessStateConditionStatusCheck sCheck = (IProcessStateConditionStatusCheck)ServerApplication.NewComponent(

                            "Welririx.CDR.Planning.ProcessStateConditionStatusCheck", null, CurrentUser);

                        if (result.IsSuccess && sCheck != null)
                        {
                            // Look for ListView Key in case of update...
                            int nKey;
                            GridState.GridCell cKey;
                            Core.Business.IComponent pcomponent;
                            // Only updated rows carry an existing key in the gcKey cell; added
                            // rows skip this lookup.
                            if (!bAdd)
                            {
                                nKey = 0;
                                cKey = row.Cells["gcKey"];
                                // Int32.Parse throws on a null, empty or non-numeric key cell. The
                                // catch below turns the exception into result 30138 and ends the
                                // whole call.
                                nKey = Int32.Parse(cKey.Value.ToString());
                                // Keys below 1 skip the lookup, so the row's values go onto the
                                // fresh, empty component instead.
                                if (nKey >= 1)
                                {
                                    // For a saved parent, the existing row is reloaded from the
                                    // store by its key before the grid values are applied.
                                    if (pProcessStateStatusCheck.IsLoaded)
                                    {
                                        sCheck.ProcessStateConditionStatusCheckKey = nKey;
                                        result = sCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        pcomponent = null;
                                        // For an unsaved parent, the component
                                        // FindSelectedComponent returns from the parent's
                                        // collection is used instead; if none is returned, the
                                        // fresh component stays.
                                        result = pGrid.FindSelectedComponent(nKey, pProcessStateStatusCheck.ProcessStateConditionStatusChecks, out pcomponent);
                                        if (pcomponent != null)
                                        {
                                            sCheck = (IProcessStateConditionStatusCheck)pcomponent;
                                        }
                                    }
                                }
                            }

                            // Each cell's value is written to the property named by its column's
                            // Bind. The first failing write stops the copying and leaves result
                            // failed.
                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (!result.IsSuccess)
                                    break;
                                result = sCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // A code that is empty or a single space counts as no selection.
                                // For example, code "A1" keeps its type and takes the parent's
                                // application type, while " " clears the type and sets its key to
                                // 1.
                                if (sCheck.ConditionType.Code.Length > 0 && (sCheck.ConditionType.Code.CompareTo(" ") != 0))
                                {
                                    sCheck.ConditionType.ApplicationType = pProcessStateStatusCheck.ProcessState.ApplicationType;
                                }
                                else
                                {
                                    sCheck.ConditionType.Clear();
                                    sCheck.ConditionType.ConditionTypeKey = 1;
                                }

                                // Validation runs even when the type was reset to key 1, and
                                // receives the parent and the bAdd flag.
                                sRes = ValidateConditions(sCheck, pProcessStateStatusCheck, bAdd);
                                //Add to the list.
                                if (result.IsSuccess && sRes.IsSuccess && !sRes.IsNoDataFound)
                                {
                                    // Rows get here only when validation succeeded and found data.
                                    // A failed validation leaves result untouched, so the row is
                                    // skipped silently and the loop goes on.
                                    if (!pProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // A new child of an unsaved parent gets its key from
                                            // NextProcessStateStatusCheckKey before it joins the
                                            // in-memory collection.
                                            sCheck.ProcessStateConditionStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = pProcessStateStatusCheck.ProcessStateConditionStatusChecks.Add(sCheck);
                                        }
                                        // Send changes back to list view
                                        pGrid.AcceptEdits();
                                        // Edits are accepted and the grid refreshed after every
                                        // processed row, not once at the end. For updates to an
                                        // unsaved parent, nothing is added here.
                                        pGrid.Refresh(true);


                                    }
                                    else
                                    {
                                        // For a saved parent the child is tied to it by copying
                                        // the parent's key before the child is written.
                                        sCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pProcessStateStatusCheck.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            // Each new row is added in its own transaction. It is
                                            // rolled back only when Add fails; a failed commit
                                            // just becomes the result and ends the loop.
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Add();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // The new component joins the parent's collection,
                                                        // and the grid is refreshed, only after the commit
                                                        // succeeded.
                                                        result = pProcessStateStatusCheck.ProcessStateConditionStatusChecks.Add(sCheck);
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
                                            // Each updated row is saved in its own transaction. It
                                            // is rolled back only when Update fails.
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                result = sCheck.Update();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // After an update the whole parent is reloaded from
                                                        // the store rather than the collection entry being
                                                        // changed. A failed reload becomes the result and
                                                        // stops the loop.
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
                    // Any exception, including a bad key cell, replaces result with critical
                    // result 30138 carrying the exception. Rows committed before the exception
                    // stay committed.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data", e);
                }
            }
            return result;
        }


        /// <summary>
        /// Add Fee Check Type
        /// </summary>
        /// <param name="bAdd">true to process added rows, false to process updated rows</param>
        private Result AddFeeCheckType(bool bAdd)
        {
            // Follows the condition method's flow for fee status checks, except that the fee type
            // is rebuilt from two named cells rather than taken from the cell copy.
            Result result = Result.Success;
            Result sRes = Result.Success;
            IProcessStateStatusCheck pProcessStateStatusCheck;
            GridState pGrid;

            pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            // Fee rows come from the grid state named gCheckTypeFee.
            pGrid = FindGridState("gCheckTypeFee");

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

                    // Processing stops at the first row that leaves result failed.
                    while (result.IsSuccess && en.MoveNext())
                    {
                        GridState.GridRow row = (GridState.GridRow)en.Current;

                        IProcessStateFeeStatusCheck sCheck = (IProcessStateFeeStatusCheck)ServerApplication.NewComponent(

                            "Welririx.CDR.Planning.ProcessStateFeeStatusCheck", null, CurrentUser);
                        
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
                                // A non-numeric or null key cell throws here, and the catch turns
                                // that into result 30138.
                                nKey = Int32.Parse(cKey.Value.ToString());
                                if (nKey >= 1)
                                {
                                    if (pProcessStateStatusCheck.IsLoaded)
                                    {
                                        sCheck.ProcessStateFeeStatusCheckKey = nKey;
                                        // Saved parent: the stored fee row is reloaded by its key
                                        // before the grid values are applied.
                                        result = sCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        pcomponent = null;
                                        // Unsaved parent: the matching entry is taken from the
                                        // parent's ProcessStateFeeStatusChecks collection when one
                                        // is found.
                                        result = pGrid.FindSelectedComponent(nKey, pProcessStateStatusCheck.ProcessStateFeeStatusChecks, out pcomponent);
                                        if (pcomponent != null)
                                        {
                                            sCheck = (IProcessStateFeeStatusCheck)pcomponent;
                                        }
                                    }
                                }
                            }

                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (!result.IsSuccess)
                                    break;
                                // The first failing property write stops the copying.
                                result = sCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            // Protect against no grid selection 
                            sCheck.FeeType.FeeLibraryType.Clear();
                            // The clears run after the cell copy and even when result has already
                            // failed, so any fee type values written from cells are discarded and
                            // rebuilt below.
                            sCheck.FeeType.Clear();

                            // Add fee code and description
                            sCheck.FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Planning;
                            // The fee code and description are read from the gcFeeCode and
                            // gcFeeType cells by name; a null value in either throws, and the
                            // catch turns that into result 30138.
                            sCheck.FeeType.FeeLibraryType.FeeCode = row.Cells["gcFeeCode"].Value.ToString();
                            sCheck.FeeType.FeeLibraryType.FeeDescription = row.Cells["gcFeeType"].Value.ToString();
                            // The fee type takes its application type from the parent's process
                            // state, as the other check types do.
                            sCheck.FeeType.ApplicationType = pProcessStateStatusCheck.ProcessState.ApplicationType;
                            

                            if (result.IsSuccess)
                            {
                                // ValidateFeeType receives only the check, not the parent or the
                                // bAdd flag.
                                sRes = ValidateFeeType(sCheck);
                                // Whatever key validation left, 1 or less is reset: the fee type
                                // is cleared and given key 1, so both 0 and 1 end as 1.
                                if (sCheck.FeeType.FeeTypeKey <= 1)
                                {
                                    sCheck.FeeType.Clear();
                                    sCheck.FeeType.FeeTypeKey = 1;
                                }
                                //Add to the list.
                                if (result.IsSuccess && sRes.IsSuccess && !sRes.IsNoDataFound)
                                {
                                    // Unsaved parent: new rows get the next local key and join the
                                    // collection; found entries need no add.
                                    if (!pProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // The key comes from NextProcessStateStatusCheckKey,
                                            // as for the other check types.
                                            sCheck.ProcessStateFeeStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = pProcessStateStatusCheck.ProcessStateFeeStatusChecks.Add(sCheck);
                                        }
                                        // Send changes back to list view
                                        pGrid.AcceptEdits();
                                        pGrid.Refresh(true);


                                    }
                                    else
                                    {
                                        // Saved parent: the child takes the parent's key before it
                                        // is written.
                                        sCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pProcessStateStatusCheck.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                // Add runs in its own transaction per row; only a
                                                // failed Add is rolled back.
                                                result = sCheck.Add();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // The new component joins the parent's fee
                                                        // collection only after a successful commit.
                                                        result = pProcessStateStatusCheck.ProcessStateFeeStatusChecks.Add(sCheck);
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
                                                // Update runs in its own transaction; only a failed
                                                // Update is rolled back.
                                                result = sCheck.Update();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // After the commit the parent is reloaded from the
                                                        // store, and a failed reload ends the loop.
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
                    // Exceptions become critical result 30138; work already committed for earlier
                    // rows stays committed.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data", e);
                }
            }
            return result;
        }



        /// <summary>
        /// Add Inspection Check Type
        /// </summary>
        /// <param name="bAdd">true to process added rows, false to process updated rows</param>
        private Result AddInspectionCheckType(bool bAdd)
        {
            // Follows the condition method's flow for inspection status checks and the
            // ProcessStateInspStatusChecks collection.
            Result result = Result.Success;
            Result sRes = Result.Success;
            IProcessStateStatusCheck pProcessStateStatusCheck;
            GridState pGrid;

            pProcessStateStatusCheck = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
            // Inspection rows come from the grid state named gCheckTypeInspection.
            pGrid = FindGridState("gCheckTypeInspection");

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

                        IProcessStateInspectionStatusCheck sCheck = (IProcessStateInspectionStatusCheck)ServerApplication.NewComponent(

                            "Welririx.CDR.Planning.ProcessStateInspectionStatusCheck", null, CurrentUser);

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
                                // A null or non-numeric key cell throws, and the catch turns that
                                // into result 30138.
                                nKey = Int32.Parse(cKey.Value.ToString());
                                if (nKey >= 1)
                                {
                                    if (pProcessStateStatusCheck.IsLoaded)
                                    {
                                        sCheck.ProcessStateInspectionStatusCheckKey = nKey;
                                        // Saved parent: the stored inspection row is reloaded by
                                        // its key first.
                                        result = sCheck.LoadByKey();
                                    }
                                    else
                                    {
                                        pcomponent = null;
                                        // Unsaved parent: the matching entry is taken from
                                        // ProcessStateInspStatusChecks when one is found.
                                        result = pGrid.FindSelectedComponent(nKey, pProcessStateStatusCheck.ProcessStateInspStatusChecks, out pcomponent);
                                        if (pcomponent != null)
                                        {
                                            sCheck = (IProcessStateInspectionStatusCheck)pcomponent;
                                        }
                                    }
                                }
                            }

                            foreach (GridState.GridCell cell in row.Cells)
                            {
                                if (!result.IsSuccess)
                                    break;
                                // The first failing property write stops the copying and leaves
                                // result failed.
                                result = sCheck.SetProperty(cell.Column.Bind, cell.Value);
                            }

                            if (result.IsSuccess)
                            {
                                // As with conditions, an empty or single-space code counts as no
                                // selection: the type is cleared and given key 1; otherwise it
                                // takes the parent's application type.
                                if (sCheck.InspectionType.Code.Length > 0 && (sCheck.InspectionType.Code.CompareTo(" ") != 0))
                                {
                                    sCheck.InspectionType.ApplicationType = pProcessStateStatusCheck.ProcessState.ApplicationType;
                                }
                                else
                                {
                                    sCheck.InspectionType.Clear();
                                    sCheck.InspectionType.InspectionTypeKey = 1;
                                }

                                // A failed validation does not change result, so the row is
                                // skipped and the loop continues.
                                sRes = ValidateInspections(sCheck, pProcessStateStatusCheck, bAdd);

                                //Add to the list.
                                if (result.IsSuccess && sRes.IsSuccess && !sRes.IsNoDataFound)
                                {
                                    if (!pProcessStateStatusCheck.IsLoaded)
                                    {
                                        if (bAdd)
                                        {
                                            // New rows of an unsaved parent get a local key from
                                            // NextProcessStateStatusCheckKey.
                                            sCheck.ProcessStateInspectionStatusCheckKey = NextProcessStateStatusCheckKey;
                                            result = pProcessStateStatusCheck.ProcessStateInspStatusChecks.Add(sCheck);
                                        }
                                        // Send changes back to list view
                                        pGrid.AcceptEdits();
                                        pGrid.Refresh(true);


                                    }
                                    else
                                    {
                                        // The child takes the parent's key before any write to the
                                        // store.
                                        sCheck.ProcessStateStatusCheck.ProcessStateStatusCheckKey = pProcessStateStatusCheck.ProcessStateStatusCheckKey;
                                        if (bAdd)
                                        {
                                            result = sCheck.BeginTransaction();
                                            if (result.IsSuccess)
                                            {
                                                // Add runs in its own transaction; only a failed Add
                                                // is rolled back.
                                                result = sCheck.Add();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // The new component joins the collection only after
                                                        // the commit succeeded.
                                                        result = pProcessStateStatusCheck.ProcessStateInspStatusChecks.Add(sCheck);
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
                                                // Update runs in its own transaction; only a failed
                                                // Update is rolled back.
                                                result = sCheck.Update();
                                                if (result.IsSuccess)
                                                {
                                                    result = sCheck.CommitTransaction();
                                                    if (result.IsSuccess)
                                                    {
                                                        // The parent is reloaded after a committed update
                                                        // rather than the collection entry being changed.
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
                    // Unlike the other two add methods, the exception message is appended directly
                    // to the result text here.
                    result = new Result(30138, ResultSeverity.Critical, "Exception adding grid data" + e.Message, e);
                }
            }
            return result;
        }

    }
}
