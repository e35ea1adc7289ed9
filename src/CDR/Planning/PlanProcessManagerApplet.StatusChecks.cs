/*
 * Manages the status checks attached to a planning process state: it opens a check in a modal
 * editor, saves or deletes it inside a component transaction, picks formulas and check-type items
 * through child popup applets, and keeps the per-type detail grids in step. Most methods share two
 * component-list entries, "ProcessStateStatusCheck" for the check being edited and
 * "ApplicationProcessState" for the owning state. Popup openers store the calling control's ID in
 * the session under SessionPopupSource, and the matching close callback reads that slot and
 * removes it. OnPlanStatusCheckChange stores "CurrentStatusCheckMode", which
 * OnProcessStateStatusCheckSave later reads to choose between Update and Add. The grid bind
 * overrides and OnCheckTypeGridDelete send the work to a per-type helper, based on the CheckType
 * of the shared check.
 */
namespace Welririx.CDR.Planning
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.UI.Web.Events;
    using Welririx.Core.AccessControl;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Opens the modal status-check editor for the grid row whose key is passed in. The key
        /// must be a boxed int, or the cast throws. Keys of 1 or less are ignored and Success is
        /// returned, so key 1 opens nothing. The check is loaded into the shared
        /// "ProcessStateStatusCheck" component itself, so the editor page works on that same
        /// instance.
        /// </summary>
        public Result OnPlanStatusCheckChange(object key)
        {
            Result success = Result.Success;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if ((check != null) && (((int) key) > 1))
            {
                check.ProcessStateStatusCheckKey = (int) key;
                success = check.LoadByKey();
                // NoDataFound is tested apart from IsSuccess, so the editor opens only when a row
                // was really loaded and not on an empty lookup.
                if (success.IsSuccess && success != Result.NoDataFound)
                {
                    // OnProcessStateStatusCheckSave reads this mode back and calls Update instead
                    // of Add. It has to be stored before the window opens.
                    base.SaveStateValue("CurrentStatusCheckMode", "Update");
                    base.SaveStateValue("CurrentPage", "PlanProcessManagerStatusCheck.aspx");
                    success = base.OpenModalWindow(base.PagePath + "/" + "PlanProcessManagerStatusCheck.aspx", 600, 844, "Status Check");
                }
            }
            return success;
        }

        /// <summary>
        /// Deletes the status check whose key is the first deleted key of the "gPlanStatusChecks"
        /// grid. It works on a newly created component, not the shared "ProcessStateStatusCheck"
        /// entry, so the record loaded for editing is not overwritten. The delete and its commit
        /// run inside one transaction, and a failed Delete or a thrown exception rolls it back.
        /// </summary>
        public Result OnPlanStatusCheckDelete()
        {
            Result success = Result.Success;
            try
            {
                GridState state = (GridState) base.GetControlValueContaining("gPlanStatusChecks");
                // A missing grid state or an empty deleted-key list returns an error Result with
                // code 100 and shows no message box.
                if ((state == null) || (state.DeletedKeys.Count == 0))
                {
                    return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                }
                // Only index 0 is used. Any further deleted keys in the same postback are not
                // handled here.
                int deleteKey = (int) state.DeletedKeys[0];
                IProcessStateStatusCheck check = (IProcessStateStatusCheck) ServerApplication.NewComponent("Welririx.CDR.Planning.ProcessStateStatusCheck", null, base.CurrentUser);
                if (check != null)
                {
                    check.ProcessStateStatusCheckKey = deleteKey;
                    success = check.LoadByKey();
                    if (success.IsSuccess && success != Result.NoDataFound)
                    {
                        success = check.BeginTransaction();
                        if (success.IsSuccess)
                        {
                            try
                            {
                                success = check.Delete();
                                if (success.IsSuccess)
                                {
                                    // After the commit, the same key is removed from the in-memory
                                    // ProcessStateStatusChecks of the shared process state, so its
                                    // grid stops listing the row without a reload.
                                    success = check.CommitTransaction();
                                    IApplicationProcessState processState = (IApplicationProcessState) base.CompList.GetByID("ApplicationProcessState");
                                    if (processState != null)
                                    {
                                        processState.ProcessStateStatusChecks.RemoveByKey(deleteKey);
                                    }
                                }
                                else
                                {
                                    check.RollBackTransaction();
                                }
                            }
                            catch (Exception exception)
                            {
                                // The exception goes to an error box, and success keeps the value
                                // it held before the throw. The caller therefore gets that earlier
                                // Result and not a failure built from the exception.
                                check.RollBackTransaction();
                                base.OpenErrorBox(exception);
                            }
                        }
                    }
                    else
                    {
                        // Reached when LoadByKey fails or finds no row for the deleted key.
                        base.OpenMessageBox("Couldn't find the selected status check in the system.");
                    }
                }
            }
            catch (Exception outerException)
            {
                // The outer handler catches failures before the transaction starts, such as a
                // deleted key that is not a boxed int.
                base.OpenErrorBox(outerException);
            }
            return success;
        }

        /// <summary>
        /// Saves the check edited in the modal window, but only when page validation passes. If the
        /// stored mode is "Update", Update is called. Any other mode counts as a new record: the
        /// current user name and server date are stamped on it and Add is called. After a
        /// successful commit the modal closes and the parent runs "OnPlanProcessStateRefreshGrid".
        /// A failed Add or Update is rolled back and rethrown as an exception, so its description
        /// reaches the error box in the catch below.
        /// </summary>
        public Result OnProcessStateStatusCheckSave()
        {
            Result success = Result.Success;
            try
            {
                if (base.ValidatePageControls())
                {
                    string mode = (string) base.GetStateValue("CurrentStatusCheckMode");
                    IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
                    if (check != null)
                    {
                        // An empty formula box clears the formula reference. Otherwise, if a
                        // handler key above None was set earlier by OnFormulaTextChange or
                        // NextStateFormulaPopupClosed, the check type is forced to Formula before
                        // saving.
                        if (this.GetFormulaString("ebPlanCheckFormula") == "")
                        {
                            check.CheckFormula.Clear();
                        }
                        else if (check.CheckFormula.HandlerKey > (int)EventHandlerReservedKey.None)
                        {
                            check.CheckType = PlanningProcessStateCheckType.Formula;
                        }
                        check.ProcessCollectionsRecursively = true;
                        success = check.BeginTransaction();
                        if (success.IsSuccess)
                        {
                            // CompareTo is called on the stored string, so a mode must have been
                            // saved to session before this runs.
                            if (mode.CompareTo("Update") == 0)
                            {
                                success = check.Update();
                            }
                            else
                            {
                                check.AddedBy = base.CurrentUser.UserName;
                                check.AddedDateTime = ServerApplication.GetDateNow();
                                success = check.Add();
                            }
                            if (success.IsSuccess)
                            {
                                // The window closes only after a successful commit. If the commit
                                // fails, its Result is returned and the modal stays open.
                                success = check.CommitTransaction();
                                if (success.IsSuccess)
                                {
                                    success = base.CloseModalView("OnPlanProcessStateRefreshGrid", new object[0]);
                                }
                            }
                            else
                            {
                                check.RollBackTransaction();
                                // Throwing here sends the failed Result's description to the
                                // catch, which shows it to the user.
                                throw new Exception(success.Description);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                base.OpenErrorBox(exception);
            }
            return success;
        }

        /// <summary>
        /// Opens the formula picker popup. By default it targets "NextStateFormula" with the access
        /// numbers 2024, 2025 and 2026. When the calling control's ID ends with "CheckFormula", it
        /// targets "CheckFormula" with 2038, 2039 and 2040 instead. The numbers are passed on to
        /// the child applet as they are.
        /// </summary>
        public Result OnNextStateFormulaPopup()
        {
            Result success = Result.Success;
            string fieldId = "NextStateFormula";
            int addAccess = 2024;
            int updateAccess = 2025;
            int deleteAccess = 2026;
            // The source ID goes into the session before the popup opens, because
            // NextStateFormulaPopupClosed reads it to decide which formula and which control to
            // fill.
            base.VContext.Session[this.SessionPopupSource] = base.VContext.SourceID;
            if (base.VContext.SourceID.EndsWith("CheckFormula"))
            {
                fieldId = "CheckFormula";
                addAccess = 2038;
                updateAccess = 2039;
                deleteAccess = 2040;
            }
            // The argument order is component moniker, field ID, title, then the add, update and
            // delete access numbers.
            success = base.CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", new EventDelegate(this.NextStateFormulaPopupClosed), new object[] { "Welririx.CDR.Planning.PlanningApplication", fieldId, "Formula Popup", addAccess, updateAccess, deleteAccess });
            return success;
        }

        /// <summary>
        /// Resolves a formula name typed into "ebPlanCheckFormula" to a handler key. It loads the
        /// "CheckFormula" event for the planning application's family and component name, then
        /// scans the event's handlers for a display name that matches case-insensitively, and the
        /// first match wins. If nothing matches, handlerKey stays 0 and the check's existing
        /// formula key is left as it was. Blank or whitespace-only text returns Success without a
        /// lookup.
        /// </summary>
        public Result OnFormulaTextChange()
        {
            string formulaDisplayName = "";
            Result success = Result.Success;
            int handlerKey = 0;
            string compMoniker = "Welririx.CDR.Planning.PlanningApplication";
            string eventName = "CheckFormula";
            if (!string.IsNullOrEmpty(base.GetControlValue(base.GetDecoratedName("ebPlanCheckFormula")).ToString().Trim()))
            {
                formulaDisplayName = base.GetControlValue(base.GetDecoratedName("ebPlanCheckFormula")).ToString().Trim();
                IWelririxEvent welririxEvent = (IWelririxEvent) ServerApplication.NewComponent("Welririx.Core.WelririxEvent", null, base.CurrentUser);
                // The moniker is split into product family and component name, which together with
                // Name identify the event to load.
                welririxEvent.ProductFamilyName = Moniker.GetFamilyName(compMoniker);
                welririxEvent.BusinessObjectName = Moniker.GetCompName(compMoniker);
                welririxEvent.Name = eventName;
                success = welririxEvent.Load();
                if (success.IsSuccess)
                {
                    welririxEvent.AssociatedEvents.Load();
                    foreach (IEventHandler handler in welririxEvent.AssociatedEvents)
                    {
                        // For example, typing "fee total" matches a handler whose display name is
                        // "Fee Total", and the loop stops at that first match.
                        if (handler.HandlerDisplayName.Equals(formulaDisplayName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            handlerKey = handler.HandlerKey;
                            break;
                        }
                    }
                    // The starting value of 0 is compared against EventHandlerReservedKey.None.
                    // Only a key above it is written to the shared check.
                    if (handlerKey > (int)EventHandlerReservedKey.None)
                    {
                        IProcessStateStatusCheck statusCheck = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
                        if (statusCheck != null)
                        {
                            statusCheck.CheckFormula.HandlerKey = handlerKey;
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Close callback for the formula popup. It takes the source control ID from the session
        /// and clears the slot. It parses the selected key and stores it either on the check's
        /// formula or on the process state's next-state formula. It then writes the selected row's
        /// display name into the source control.
        /// </summary>
        public Result NextStateFormulaPopupClosed(params object[] val)
        {
            string sourceID = "";
            IApplicationProcessState planProcessState = (IApplicationProcessState) base.CompList.GetByID("ApplicationProcessState");
            if (base.VContext.Session[this.SessionPopupSource] != null)
            {
                sourceID = (string) base.VContext.Session[this.SessionPopupSource];
                // The slot is removed here, so a later popup cannot pick up a stale source ID.
                base.VContext.Session.Remove(this.SessionPopupSource);
            }
            if ((val != null) && ((val.Length > 0) && (val[0] is GridState)))
            {
                GridState state = val[0] as GridState;
                if ((state != null) && (state.SelectedKey != null))
                {
                    // The key is parsed from its string form, so a non-numeric key throws
                    // FormatException.
                    int handlerKey = int.Parse(state.SelectedKey.ToString());
                    if (handlerKey > (int)EventHandlerReservedKey.None)
                    {
                        // A source such as a decorated "...CheckFormula" ID updates the status
                        // check. Any other source updates NextStateFormula on the process state.
                        if (sourceID.EndsWith("CheckFormula"))
                        {
                            IProcessStateStatusCheck statusCheck = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
                            if (statusCheck != null)
                            {
                                statusCheck.CheckFormula.HandlerKey = handlerKey;
                            }
                        }
                        else if (planProcessState != null)
                        {
                            planProcessState.NextStateFormula.HandlerKey = handlerKey;
                        }
                    }
                    if (sourceID != null)
                    {
                        // The text comes from the "dispName" cell of the first selected row. It is
                        // written even when the parsed key is not above None.
                        return base.SetControlValue(sourceID, state.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Returns the first posted control value whose key ends with sID, or "" when no key does.
        /// Matching by suffix lets a decorated control key match the bare ID. If several keys share
        /// the suffix, enumeration order decides which one is returned.
        /// </summary>
        private string GetFormulaString(string sID)
        {
            string returnStr = "";
            string sKey = null;
            IDictionaryEnumerator enumerator = base.VContext.ControlValues.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    sKey = enumerator.Key.ToString();
                    if (sKey.EndsWith(sID))
                    {
                        returnStr = enumerator.Value.ToString();
                        break;
                    }
                }
            }
            return returnStr;
        }

        /// <summary>
        /// Opens the type picker that matches the current check type. Condition-required,
        /// condition-released, review and inspection checks all pass {true, application type key}
        /// and close through AllCheckTypePopupClosed. Hearing checks pass {application type key,
        /// true} to their own popup and close through HearingTypePopupClosed. Any other type opens
        /// nothing and returns Success.
        /// </summary>
        public Result OnPlanningProcessStateCheckTypesPopup()
        {
            Result success = Result.Success;
            object[] popupArgs = new object[2];
            popupArgs[0] = true;
            IApplicationProcessState state = (IApplicationProcessState) base.CompList.GetByID("ApplicationProcessState");
            if (state != null)
            {
                // When no process state is registered, popupArgs[1] stays null.
                popupArgs[1] = state.ApplicationType.ApplicationTypeKey;
            }
            // Saved before the popup opens, so whichever close callback runs can write the chosen
            // value back into the calling control.
            base.VContext.Session[this.SessionPopupSource] = base.VContext.SourceID;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if (check != null)
            {
                if ((check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionRequired) || (check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionReleased))
                {
                    success = base.CallChildApplet("Welririx.CDR.Planning.PlanConditionTypePopupApplet", new EventDelegate(this.AllCheckTypePopupClosed), popupArgs);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeReview)
                {
                    success = base.CallChildApplet("Welririx.CDR.Planning.PlanReviewTypePopupApplet", new EventDelegate(this.AllCheckTypePopupClosed), popupArgs);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeHearing)
                {
                    success = base.CallChildApplet("Welririx.CDR.Planning.PlanningHearingTypePopupApplet", new EventDelegate(this.HearingTypePopupClosed), new object[] { state.ApplicationType.ApplicationTypeKey, true });
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeInspection)
                {
                    success = base.CallChildApplet("Welririx.CDR.Planning.PlanInspectionTypePopupApplet", new EventDelegate(this.AllCheckTypePopupClosed), popupArgs);
                }
            }
            return success;
        }

        /// <summary>
        /// Close callback for the condition, review and inspection pickers. It finds the code
        /// column for the check type, writes that cell of the first selected row into the source
        /// control, and, when the selected key is above 1, copies the key into the first column of
        /// the "_EDITOR_RECORD_" row of that type's detail grid.
        /// </summary>
        public Result AllCheckTypePopupClosed(params object[] val)
        {
            Result success;
            // With no grid state or no selected rows, Success is returned and the session source
            // is left in place.
            if (((val == null) || (val.Length <= 0)) || !(val[0] is GridState))
            {
                success = Result.Success;
            }
            else
            {
                GridState state = val[0] as GridState;
                if ((state == null) || (state.SelectedRows.Count <= 0))
                {
                    success = Result.Success;
                }
                else
                {
                    string sourceID = (string) base.VContext.Session[this.SessionPopupSource];
                    base.VContext.Session.Remove(this.SessionPopupSource);
                    IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
                    if (check != null)
                    {
                        // The loop stops at the code column for the type. For example, a review
                        // check with columns [Key, ReviewType.Code, Description] stops at col 1.
                        // Condition-required and condition-released both look for
                        // "ConditionType.Code".
                        int col = 0;
                        while (col < state.Columns.Count)
                        {
                            if ((check.CheckType != PlanningProcessStateCheckType.CheckTypeConditionRequired) && (check.CheckType != PlanningProcessStateCheckType.CheckTypeConditionReleased))
                            {
                                if (check.CheckType == PlanningProcessStateCheckType.CheckTypeReview)
                                {
                                    if (state.Columns[col].ID == "ReviewType.Code")
                                    {
                                        break;
                                    }
                                }
                                else if ((check.CheckType == PlanningProcessStateCheckType.CheckTypeInspection) && (state.Columns[col].ID == "InspectionType.Code"))
                                {
                                    break;
                                }
                            }
                            else if (state.Columns[col].ID == "ConditionType.Code")
                            {
                                break;
                            }
                            col++;
                        }
                        base.SetControlValue(sourceID, Converter.CastToString(state.SelectedRows[0].Cells[col].Value));
                        // The selected key is parsed from its string form. Only keys above 1 are
                        // copied into a detail grid.
                        if (int.Parse(state.SelectedKey.ToString()) > 1)
                        {
                            GridState targetGrid = null;
                            if ((check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionRequired) || (check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionReleased))
                            {
                                targetGrid = this.FindGridState("gCheckTypeCond");
                            }
                            else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeReview)
                            {
                                targetGrid = this.FindGridState("gCheckTypeReview");
                            }
                            else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeHearing)
                            {
                                targetGrid = this.FindGridState("gdCheckHearing");
                            }
                            else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeInspection)
                            {
                                targetGrid = this.FindGridState("gCheckTypeInspection");
                            }
                            if (targetGrid != null)
                            {
                                // "_EDITOR_RECORD_" names the grid's editor row. The picked key
                                // goes into its first column, which AddGridRows and UpdateGridRows
                                // then read through the per-type helpers.
                                targetGrid.SetCellValue("_EDITOR_RECORD_", targetGrid.Columns[0], state.SelectedKey);
                            }
                        }
                    }
                    success = Result.Success;
                }
            }
            return success;
        }

        /// <summary>
        /// Close callback for the hearing type picker. val[0] is parsed as a hearing type key and
        /// loaded into a new PlanHearingType. On a real row, its HearingType text goes into the
        /// source control and its Description into the "gcHearingTypeDesc" cell of the editor row
        /// in "gdCheckHearing". A null or empty val returns Success and leaves the session source
        /// in place.
        /// </summary>
        public Result HearingTypePopupClosed(params object[] val)
        {
            Result success = Result.Success;
            // The grid is looked up first. A missing grid only skips the description cell; the
            // source control is still set.
            GridState grid = this.FindGridState("gdCheckHearing");
            if (((val != null) && (val.Length > 0)) && (val[0] != null))
            {
                string sourceID = (string) base.VContext.Session[this.SessionPopupSource];
                base.VContext.Session.Remove(this.SessionPopupSource);
                IPlanHearingType planHearingType = (IPlanHearingType) base.NewComponent("Welririx.CDR.Planning.PlanHearingType");
                if (planHearingType != null)
                {
                    planHearingType.HearingTypeKey = int.Parse(val[0].ToString());
                    success = planHearingType.LoadByKey();
                    // IsNoDataFound is checked apart from IsSuccess, so an unknown hearing key
                    // leaves both controls unchanged.
                    if (success.IsSuccess && !success.IsNoDataFound)
                    {
                        base.SetControlValue(sourceID, planHearingType.HearingType);
                        if (grid != null)
                        {
                            grid.SetCellValue("_EDITOR_RECORD_", grid.Columns["gcHearingTypeDesc"], planHearingType.Description);
                        }
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Loads into "uccCheckTypeGridSwap" the user control that edits the given check type, and
        /// uses the empty-grid control for any type not listed. PerformToWindow is set after every
        /// swap, whatever the swap returned.
        /// </summary>
        private Result CheckTypeSwap(PlanningProcessStateCheckType nCheckType)
        {
            Result success = Result.Success;
            switch (nCheckType)
            {
                case PlanningProcessStateCheckType.CheckTypeConditionRequired:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckConditionApproval.ascx");
                    break;

                case PlanningProcessStateCheckType.CheckTypeConditionReleased:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckConditionUnapproved.ascx");
                    break;

                case PlanningProcessStateCheckType.CheckTypeFee:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckFee.ascx");
                    break;

                case PlanningProcessStateCheckType.CheckTypeInspection:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckInspection.ascx");
                    break;

                case PlanningProcessStateCheckType.CheckTypeReview:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckReview.ascx");
                    break;

                case PlanningProcessStateCheckType.Formula:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckFormula.ascx");
                    break;

                case PlanningProcessStateCheckType.None:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckNoneMessage.ascx");
                    break;

                case PlanningProcessStateCheckType.CheckTypeHearing:
                {
                    // For hearing checks, the check's hearing collection is registered under
                    // "ProcessStateHearingStatusCheck" before the swap, so it can be found by that
                    // ID once the hearing control loads.
                    IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
                    if (check != null)
                    {
                        base.CompList.Add(check.ProcessStateHearingStatusChecks, "ProcessStateHearingStatusCheck");
                    }
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "StatusCheckHearing.ascx");
                    break;
                }
                case PlanningProcessStateCheckType.CheckTypeOpenCase:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerStatusCheckOpenCase.ascx");
                    break;

                default:
                    success = this.SwapView("uccCheckTypeGridSwap", base.PagePath + "/" + "PlanProcessManagerCheckTypeGridEmpty.ascx");
                    break;
            }
            base.PerformToWindow = true;
            return success;
        }

        /// <summary>
        /// Keeps bContinue true and passes the grid to AddGridRows, which holds the per-type logic.
        /// </summary>
        protected override Result BindAddedGridRows(GridState grid, out bool bContinue)
        {
            bContinue = true;
            return this.AddGridRows(grid);
        }

        /// <summary>
        /// Keeps bContinue true and passes the grid to UpdateGridRows, which holds the per-type
        /// logic.
        /// </summary>
        protected override Result BindUpdatedGridRows(GridState grid, out bool bContinue)
        {
            bContinue = true;
            return this.UpdateGridRows(grid);
        }

        /// <summary>
        /// Sends added grid rows to the helper for the current check type, passing true to mean
        /// add. Fee, hearing and open-case rows go to their own helpers just like conditions,
        /// reviews and inspections. Formula, None and unknown types do nothing.
        /// </summary>
        protected override Result AddGridRows(GridState grid)
        {
            Result success = Result.Success;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if (check != null)
            {
                if ((check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionRequired) || (check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionReleased))
                {
                    success = this.AddConditionCheckType(true);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeFee)
                {
                    success = this.AddFeeCheckType(true);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeReview)
                {
                    success = this.AddReviewCheckType(true);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeInspection)
                {
                    success = this.AddInspectionCheckType(true);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeHearing)
                {
                    success = this.AddHearingCheckType(true);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeOpenCase)
                {
                    success = this.AddOpenCaseCheckType(true);
                }
            }
            // A grid bound to a path ending in "ApplicationTypeProcessStates" is handled as a
            // process-state add. Its Result replaces any Result from the check-type helper above.
            if (grid.Bind.EndsWith("ApplicationTypeProcessStates"))
            {
                success = this.OnPlanApTypeProcessStateAddUpdate(true);
            }
            return success;
        }

        /// <summary>
        /// Same dispatch as AddGridRows but passes false, so each helper updates instead of adding.
        /// The review and inspection tests are in a different order here, but they exclude each
        /// other, so the result is the same.
        /// </summary>
        protected override Result UpdateGridRows(GridState grid)
        {
            Result success = Result.Success;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if (check != null)
            {
                if ((check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionRequired) || (check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionReleased))
                {
                    success = this.AddConditionCheckType(false);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeFee)
                {
                    success = this.AddFeeCheckType(false);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeInspection)
                {
                    success = this.AddInspectionCheckType(false);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeReview)
                {
                    success = this.AddReviewCheckType(false);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeHearing)
                {
                    success = this.AddHearingCheckType(false);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeOpenCase)
                {
                    success = this.AddOpenCaseCheckType(false);
                }
            }
            // As in AddGridRows, a process-state grid's Result replaces the check-type helper's
            // Result.
            if (grid.Bind.EndsWith("ApplicationTypeProcessStates"))
            {
                success = this.OnPlanApTypeProcessStateAddUpdate(false);
            }
            return success;
        }

        /// <summary>
        /// Deletes the first deleted key of the detail grid that belongs to the current check type.
        /// For most types, a missing grid or empty key list returns an error Result with code 100.
        /// For hearing checks it silently returns Success instead. Hearing and open-case keys of 1
        /// or less are skipped, so key 1 deletes nothing.
        /// </summary>
        public Result OnCheckTypeGridDelete()
        {
            Result success = Result.Success;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if (check != null)
            {
                if ((check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionRequired) || (check.CheckType == PlanningProcessStateCheckType.CheckTypeConditionReleased))
                {
                    // Condition-required and condition-released checks share the "gCheckTypeCond"
                    // grid and the same delete helper.
                    GridState conditionGrid = (GridState) base.GetControlValueContaining("gCheckTypeCond");
                    if ((conditionGrid == null) || (conditionGrid.DeletedKeys.Count == 0))
                    {
                        return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }
                    int deleteKey = (int) conditionGrid.DeletedKeys[0];
                    success = this.DeleteConditionStatusCheck(deleteKey);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeFee)
                {
                    GridState feeGrid = (GridState) base.GetControlValueContaining("gCheckTypeFee");
                    if ((feeGrid == null) || (feeGrid.DeletedKeys.Count == 0))
                    {
                        return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }
                    int nDeletedKey = (int) feeGrid.DeletedKeys[0];
                    success = this.DeleteFeeStatusCheck(nDeletedKey);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeInspection)
                {
                    GridState inspectionGrid = (GridState) base.GetControlValueContaining("gCheckTypeInspection");
                    if ((inspectionGrid == null) || (inspectionGrid.DeletedKeys.Count == 0))
                    {
                        return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }
                    int inspectionDeletedKey = (int) inspectionGrid.DeletedKeys[0];
                    success = this.DeleteInspectionStatusCheck(inspectionDeletedKey);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeReview)
                {
                    GridState reviewGrid = (GridState) base.GetControlValueContaining("gCheckTypeReview");
                    if ((reviewGrid == null) || (reviewGrid.DeletedKeys.Count == 0))
                    {
                        return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }
                    int reviewDeletedKey = (int) reviewGrid.DeletedKeys[0];
                    success = this.DeleteReviewStatusCheck(reviewDeletedKey);
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeHearing)
                {
                    GridState hearingGrid = (GridState) base.GetControlValueContaining("gdCheckHearing");
                    if ((hearingGrid != null) && (hearingGrid.DeletedKeys.Count > 0))
                    {
                        int hearingDeletedKey = (int) hearingGrid.DeletedKeys[0];
                        if (hearingDeletedKey > 1)
                        {
                            success = this.DeleteHearingStatusCheck(hearingDeletedKey);
                        }
                    }
                }
                else if (check.CheckType == PlanningProcessStateCheckType.CheckTypeOpenCase)
                {
                    GridState openCaseGrid = (GridState) base.GetControlValueContaining("gOpenCheckTypeStatus");
                    if ((openCaseGrid == null) || (openCaseGrid.DeletedKeys.Count == 0))
                    {
                        return new Result(100L, ResultSeverity.Error, "Could not find grid deleted keys in control list");
                    }
                    int openCaseDeletedKey = (int) openCaseGrid.DeletedKeys[0];
                    if (openCaseDeletedKey > 1)
                    {
                        success = this.DeleteOpenCaseStatusCheck(openCaseDeletedKey);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Deletes one open-case child of the shared check. If the parent check is loaded, the
        /// child is loaded by key and, inside one transaction, deleted from the store and removed
        /// from the parent's in-memory collection. The transaction is then committed and the
        /// process-state grid refreshed. Any failed step rolls it back. If the parent is not
        /// loaded, only the in-memory entry is removed.
        /// </summary>
        private Result DeleteOpenCaseStatusCheck(int nDeletedKey)
        {
            Result success = Result.Success;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateCaseStatusCheck caseStatusCheck = (IProcessStateCaseStatusCheck) ServerApplication.NewComponent("Welririx.CDR.Planning.ProcessStateCaseStatusCheck", null, base.CurrentUser);
                    if (caseStatusCheck != null)
                    {
                        caseStatusCheck.ProcessStateCaseStatusCheckKey = nDeletedKey;
                        success = caseStatusCheck.LoadByKey();
                        if (success.IsSuccess)
                        {
                            success = caseStatusCheck.BeginTransaction();
                            if (success.IsSuccess)
                            {
                                success = caseStatusCheck.Delete();
                                if (success.IsSuccess)
                                {
                                    // The in-memory removal runs before the commit, so if the
                                    // removal fails the store delete is rolled back as well.
                                    success = check.ProcessStateCaseStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }
                            if (success.IsSuccess)
                            {
                                success = caseStatusCheck.CommitTransaction();
                                // The grid refresh runs only after the commit, and its Result is
                                // not kept. The commit's Result is what gets returned.
                                this.OnPlanProcessStateRefreshGrid();
                            }
                            else
                            {
                                caseStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                    // A loaded parent returns here and never reaches the in-memory-only path
                    // below.
                    return success;
                }
                // The parent has not been loaded from the store, so its child exists only in the
                // collection and removing it is the whole delete.
                success = check.ProcessStateCaseStatusChecks.RemoveByKey(nDeletedKey);
            }
            return success;
        }

        /// <summary>
        /// Same pattern as DeleteOpenCaseStatusCheck, for condition children. A loaded parent gets
        /// a transactional store delete, in-memory removal, commit and grid refresh, with a
        /// rollback on any failure. A parent that is not loaded only drops the key from
        /// ProcessStateConditionStatusChecks.
        /// </summary>
        private Result DeleteConditionStatusCheck(int nDeletedKey)
        {
            Result success = Result.Success;
            IProcessStateStatusCheck check = (IProcessStateStatusCheck) base.CompList.GetByID("ProcessStateStatusCheck");
            if (check != null)
            {
                if (check.IsLoaded)
                {
                    IProcessStateConditionStatusCheck conditionStatusCheck = (IProcessStateConditionStatusCheck) ServerApplication.NewComponent("Welririx.CDR.Planning.ProcessStateConditionStatusCheck", null, base.CurrentUser);
                    if (conditionStatusCheck != null)
                    {
                        conditionStatusCheck.ProcessStateConditionStatusCheckKey = nDeletedKey;
                        success = conditionStatusCheck.LoadByKey();
                        if (success.IsSuccess)
                        {
                            success = conditionStatusCheck.BeginTransaction();
                            if (success.IsSuccess)
                            {
                                success = conditionStatusCheck.Delete();
                                if (success.IsSuccess)
                                {
                                    // The removal from the parent's collection sits inside the
                                    // transaction, so a failure here undoes the store delete
                                    // through the rollback below.
                                    success = check.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);
                                }
                            }
                            if (success.IsSuccess)
                            {
                                success = conditionStatusCheck.CommitTransaction();
                                this.OnPlanProcessStateRefreshGrid();
                            }
                            else
                            {
                                conditionStatusCheck.RollBackTransaction();
                            }
                        }
                    }
                    return success;
                }
                // The parent was never loaded, so removing the key from its in-memory collection
                // is the whole delete.
                success = check.ProcessStateConditionStatusChecks.RemoveByKey(nDeletedKey);
            }
            return success;
        }
    }
}
