/*
 * Validates the status-check and milestone rows of the plan process manager applet and runs the
 * popups that fill its fields. Validation helpers find a grid by searching VContext.ControlValues
 * for a key ending in a short grid name. They report problems through SetValidationMessage, using
 * a "gridKey!columnId" key so the message lands on one column. Each popup opener stores the
 * current VContext.SourceID in the session under SessionPopupSource and then calls a child applet
 * with a close callback. Most close callbacks read that owner ID back, remove the session entry,
 * and write the picked code or key into the owner control with SetControlValue.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Runs three checks in order and returns the Result of the last one that ran: the
        /// inspection type, then the inspection result code against the database, then duplicates
        /// among the sibling rows of statusCheck. A later check runs only when the earlier Result
        /// is a success and is not NoDataFound. bAdd is true for a new row; when it is false the
        /// row is being edited and is left out of the duplicate scan.
        /// </summary>
        private Result ValidateInspections(IProcessStateInspectionStatusCheck oInsp, IProcessStateStatusCheck statusCheck, bool bAdd)
        {
            Result oResult = Result.Success;

            // A null type, or a type with an empty code, skips the type check, and oResult stays
            // Success.
            if (oInsp.InspectionType != null && oInsp.InspectionType.Code.Length > 0)
            {
                // The new component only serves as a non-null check. The variable is then pointed
                // at the row's own inspection type, and ValidateInspectionType works on that
                // instance by reference.
                IInspectionType inspType = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionType", null, CurrentUser);
                if (inspType != null)
                {
                    inspType = oInsp.InspectionType;
                    // GetGridName gives the full control key that ends in "gCheckTypeInspection",
                    // or an empty string when there is none. Adding "!gcInspectionType" makes the
                    // key that puts the message on the type column.
                    string sGridName = GetGridName("gCheckTypeInspection");
                    string sKey = sGridName + "!" + "gcInspectionType";
                    // The argument is passed by ref so ValidateInspectionType can hand back a
                    // different instance. That instance is stored on the row only when the check
                    // succeeds.
                    oResult = ValidateInspectionType(ref inspType, oInsp.InspectionType.ApplicationType, true, sKey);

                    if (oResult.IsSuccess)
                        oInsp.InspectionType = inspType;
                }

            }
            // This gate stops the chain when the type check failed or found no data, so the result
            // code is never looked up for an invalid type.
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                if (oInsp.InspectionResult.Code != null && oInsp.InspectionResult.Code.Length > 0)
                {
                    // The database check replaces oResult. A failure or a not-found marks the
                    // result column, and its Result also blocks the duplicate scan below.
                    oResult = oInsp.InspectionResult.CheckInDatabase();
                    if (oResult.HasFailed || oResult.IsNoDataFound)
                    {
                        string sGridName = GetGridName("gCheckTypeInspection");
                        string sKey = sGridName + "!" + "gcInspectionResult";
                        SetValidationMessage(sKey, "Invalid value for Inspection Result");
                    }
                }
            }
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                foreach (IProcessStateInspectionStatusCheck insp in statusCheck.ProcessStateInspStatusChecks)
                {
                    // When adding, every sibling with the same inspection type key is compared.
                    // When editing, the sibling whose key equals oInsp's key is skipped, so a row
                    // cannot match itself.
                    if (((!bAdd && (insp.ProcessStateInspectionStatusCheckKey != oInsp.ProcessStateInspectionStatusCheckKey)) || bAdd) && (insp.InspectionType.InspectionTypeKey == oInsp.InspectionType.InspectionTypeKey))
                    {
                        // Two rows match when the new result code is empty and the sibling's is
                        // empty or a single space, or when both codes are equal after ToUpper. For
                        // example, "pass" against "PASS" is a duplicate, and "" against " " is a
                        // duplicate.
                        if ((oInsp.InspectionResult.Code.Length == 0 && (insp.InspectionResult.Code.Length == 0 || insp.InspectionResult.Code.CompareTo(" ") == 0)) || (oInsp.InspectionResult.Code.Length > 0 && insp.InspectionResult.Code.ToUpper() == oInsp.InspectionResult.Code.ToUpper()))
                        {
                            // Code 21 with Stop severity is returned. The message goes on the type
                            // column, and the scan ends at the first duplicate.
                            oResult = new Result(21, ResultSeverity.Stop, "Found existing Inspection Type and Inspection Result check");
                            string sGridName = GetGridName("gCheckTypeInspection");
                            string sKey = sGridName + "!" + "gcInspectionType";
                            SetValidationMessage(sKey, "Found existing Inspection Type and Inspection Result check");
                            break;
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Does the same three-step check as ValidateInspections, for review rows. It uses the
        /// gCheckTypeReview grid and its gcReviewType and gcReviewResult columns, and applies the
        /// same rules for bAdd, case-insensitive codes and single-space codes.
        /// </summary>
        private Result ValidateReviews(IProcessStateReviewStatusCheck oReview, IProcessStateStatusCheck statusCheck, bool bAdd)
        {
            Result oResult = Result.Success;

            if (oReview.ReviewType != null && oReview.ReviewType.Code.Length > 0)
            {
                IReviewType reviewType = (IReviewType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                if (reviewType != null)
                {
                    reviewType = oReview.ReviewType;
                    string sGridName = GetGridName("gCheckTypeReview");
                    string sKey = sGridName + "!" + "gcReviewType";
                    oResult = ValidateReviewType(ref reviewType, oReview.ReviewType.ApplicationType, true, sKey);

                    if (oResult.IsSuccess)
                        oReview.ReviewType = reviewType;
                }
            }
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                if (oReview.ReviewResult.Code != null && oReview.ReviewResult.Code.Length > 0)
                {
                    // A lookup that fails or finds nothing marks the review result column, and its
                    // Result stops the duplicate scan.
                    oResult = oReview.ReviewResult.CheckInDatabase();
                    if (oResult.HasFailed || oResult.IsNoDataFound)
                    {
                        string sGridName = GetGridName("gCheckTypeReview");
                        string sKey = sGridName + "!" + "gcReviewResult";
                        SetValidationMessage(sKey, "Invalid value for Review Result");
                    }
                }
            }
            if (oResult.IsSuccess && !oResult.IsNoDataFound)
            {
                foreach (IProcessStateReviewStatusCheck review in statusCheck.ProcessStateReviewStatusChecks)
                {
                    // When editing, a sibling with the same review status-check key is the row
                    // itself and is skipped. When adding, every sibling with the same review type
                    // key is compared.
                    if (((!bAdd && (review.ProcessStateReviewStatusCheckKey != oReview.ProcessStateReviewStatusCheckKey)) || bAdd) && (review.ReviewType.ReviewTypeKey == oReview.ReviewType.ReviewTypeKey))
                    {
                        // An empty new code matches an empty or single-space sibling code. A
                        // non-empty code matches without regard to case.
                        if ((oReview.ReviewResult.Code.Length == 0 && (review.ReviewResult.Code.Length == 0 || review.ReviewResult.Code.CompareTo(" ") == 0)) || (oReview.ReviewResult.Code.Length > 0 && review.ReviewResult.Code.ToUpper() == oReview.ReviewResult.Code.ToUpper()))
                        {
                            oResult = new Result(21, ResultSeverity.Stop, "Found existing Review Type and Review Result check");
                            string sGridName = GetGridName("gCheckTypeReview");
                            string sKey = sGridName + "!" + "gcReviewType";
                            SetValidationMessage(sKey, "Found existing Review Type and Review Result check");
                            break;
                        }
                    }
                }
            }
            return oResult;
        }

        /// <summary>
        /// Leaves the checks to the hearing row's own ValidateHearingStatusCheck, which returns a
        /// code. Each of the three known codes puts a message on its column and gives NoDataFound.
        /// Any other code returns Success.
        /// </summary>
        private Result ValidateHearingStatusCheck(IProcessStateHearingStatusCheck oHearingStatusCheck, IProcessStateStatusCheck oPSStatusCheck)
        {
            Result oResult = Result.Success;
            string sGridName = GetGridName("gdCheckHearing");

            // oPSStatusCheck is passed so the row can be compared with the other hearing checks of
            // the same status check.
            long result = oHearingStatusCheck.ValidateHearingStatusCheck(oPSStatusCheck);
            if (result == ProcessStateHearingStatusCheck.InvalidHearingType)
            {
                string sKey = sGridName + "!" + "gcHearingType";
                SetValidationMessage(sKey, "Invalid value for hearing type.");
                oResult = Result.NoDataFound;
            }
            else if (result == ProcessStateHearingStatusCheck.InvalidHearingResult)
            {
                string sKey = sGridName + "!" + "gcHearingResult";
                SetValidationMessage(sKey, "Invalid value for hearing Result");
                oResult = Result.NoDataFound;
            }
            else if (result == ProcessStateHearingStatusCheck.DuplicateHearingCheck)
            {
                string sKey = sGridName + "!" + "gcHearingType";
                SetValidationMessage(sKey, "Found existing Hearing Type and Hearing Result check");
                oResult = Result.NoDataFound;
            }
            return oResult;
        }

        /// <summary>
        /// Gets the current status-check component by the m_PlanProcessStateStatusCheck ID, applies
        /// its check type through CheckTypeSwap, and sets PerformToWindow.
        /// </summary>
        public void OnStatusCheckOptionSelect()
        {
            IProcessStateStatusCheck oComp = (IProcessStateStatusCheck)this.CompList.GetByID(m_PlanProcessStateStatusCheck);
            CheckTypeSwap(oComp.CheckType);
            this.PerformToWindow = true;
        }

        /// <summary>
        /// Opens the fee description popup with a fee type component as its argument. If the
        /// component cannot be created, no popup opens and Success is returned.
        /// </summary>
        public Result OnFeeTypePopup()
        {
            Result oResult = Result.Success;
            IFeeType oFeeType =  (IFeeType)Welririx.Core.ServerApplication.NewComponent(Welririx.CDR.Planning.FeeType.MonikerName, null, CurrentUser);
            if (oFeeType != null)
            {
                IProcessStateStatusCheck statusComp = (IProcessStateStatusCheck)this.CompList.GetByID(m_PlanProcessStateStatusCheck);
                if (statusComp != null)
                {
                    // The application type key of the current status check's process state is
                    // copied onto the fee type. When no status check is found, the key is left as
                    // created.
                    oFeeType.ApplicationType.ApplicationTypeKey = statusComp.ProcessState.ApplicationType.ApplicationTypeKey;
                }
                // The owner control is saved before the child opens. FeeTypePopupClosed does not
                // read it back, because it writes straight into the fee grid.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                oResult = CallChildApplet(Welririx.CDR.Planning.PlanFeeDescPopupApplet.MonikerName, new EventDelegate(FeeTypePopupClosed), oFeeType);
            }
            return oResult;
        }

        /// <summary>
        /// Copies the fee type key, description and code from the selected rows into the
        /// "_EDITOR_RECORD_" row of the gCheckTypeFee grid, in the columns gcFeeTypeKey, gcFeeType
        /// and gcFeeCode. When several rows are selected, later rows overwrite earlier ones. It
        /// always returns Success.
        /// </summary>
        public Result FeeTypePopupClosed(params object[] val)
        {
            // The target grid is found before the argument is checked. When it is missing, every
            // write below is skipped.
            GridState gridState = FindGridState("gCheckTypeFee");
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState selectedState = val[0] as GridState;
                if (selectedState != null && selectedState.SelectedRows.Count > 0)
                {
                    foreach (GridState.GridRow row in selectedState.SelectedRows)
                    {
                        foreach (GridState.GridCell oCell in row.Cells)
                        {
                            // Cells with no column ID are ignored. The other cells are matched by
                            // the binding path of their column.
                            if (null != oCell.Column.ID)
                            {
                                if (oCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0)
                                {
                                    // Int32.Parse throws on a value that is not a number. Keys of
                                    // 1 or less are not written, so "1" is skipped and "27" is
                                    // written.
                                    int feeKey = Int32.Parse(oCell.Value.ToString());
                                    if (feeKey > 1 && gridState != null)
                                        gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcFeeTypeKey"], feeKey);
                                }
                                else if (oCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0)
                                {
                                    string description = oCell.Value.ToString();
                                    if (description != null && gridState != null)
                                        gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcFeeType"], description);

                                }
                                else if (oCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0)
                                {
                                    string code = oCell.Value.ToString();
                                    if (code != null && gridState != null)
                                        gridState.SetCellValue("_EDITOR_RECORD_", gridState.Columns["gcFeeCode"], code);
                                }
                            }
                        }
                    }
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// Returns the first ControlValues entry whose key equals sGridID or contains "_" + sGridID
        /// and whose value's full type name is GridState, or null when none match. When several
        /// match, the dictionary's enumeration order picks one.
        /// </summary>
        private GridState FindGridState(string sGridID)
        {
            string sGridIDExt = "_" + sGridID;
            IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // This match is looser than GetGridName's EndsWith test. For example,
                // "x_gCheckTypeFee_y" matches here but not there.
                if (enumerator.Key.ToString() == sGridID || enumerator.Key.ToString().IndexOf(sGridIDExt) != -1)
                {
                    if (enumerator.Value.GetType().FullName == "Welririx.UI.Web.Controls.GridState")
                    {
                        return (GridState)enumerator.Value;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Saves the owner control, then opens the generic search window over
        /// "Welririx.CDR.FeeGroup" with "FeeGroup.Code" and the two flags passed as given.
        /// FeeGroupPopupClosed handles the result.
        /// </summary>
        public void OnFeeGroupPopup()
        {
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            this.OpenGenericSearchWindow(new EventDelegate(FeeGroupPopupClosed), true, true, "Welririx.CDR.FeeGroup", "FeeGroup.Code");
        }

        /// <summary>
        /// Writes the search grid's SelectedKey, as a string, into the saved owner control. The
        /// session entry is removed only when a key was selected.
        /// </summary>
        public Result FeeGroupPopupClosed(params object[] val)
        {
            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState grid = val[0] as GridState;
                if (grid != null)
                {
                    string sCode = grid.SelectedKey == null ? null : grid.SelectedKey.ToString();
                    if (sCode != null)
                    {
                        string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                        VContext.Session.Remove(SessionPopupSource);
                        SetControlValue(sCallBackOwner, sCode);
                    }
                }
            }
            return Result.Success;
        }
        /// <summary>
        /// Returns the first ControlValues key that ends with sName, or "" when none does or the
        /// enumerator is null. For example, a key "tab_gApplicationTypes" ends with
        /// "gApplicationTypes" and is returned whole. Callers add "!" and a column ID to build a
        /// message key.
        /// </summary>
        private string GetGridName(string sName)
        {
            string sGridName = "";
            string strKey = "";
            IDictionaryEnumerator enumerator = VContext.ControlValues.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    strKey = enumerator.Key.ToString();
                    if (strKey.EndsWith(sName))
                    {
                        sGridName = strKey;
                        break;
                    }
                }
            }
            return sGridName;
        }

        /// <summary>
        /// Returns true when the check fails, which is the reverse of CheckBeforeAddOrUpdate. The
        /// check runs only when the plan process state has a code that is neither empty nor a
        /// single space, the application-type process state exists and is marked initial, and its
        /// type key is above 1.
        /// </summary>
        private bool OnPlanApTypeIsInitialCheck()
        {
            Result oResult = Result.Success;
            bool validationFailed = false;

            string sGridName = GetGridName("gApplicationTypes");
            string sKey = sGridName + "!" + "gcType";

            IApplicationProcessState oProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
            IApplicationProcessState apTypeProcessState = (IApplicationProcessState)CompList.GetByID(m_ApProcessState);

            if (oProcessState != null && oProcessState.Code.Length > 0 && oProcessState.Code.CompareTo(" ") != 0 && apTypeProcessState != null)
            {
                IApplicationType oApplType = (IApplicationType)this.NewComponent(ApplicationTypeMoniker, CurrentUser);
                if (oApplType != null)
                {
                    oApplType.ApplicationTypeKey = apTypeProcessState.ApplicationType.ApplicationTypeKey;
                    if (oApplType.ApplicationTypeKey > 1 &&
                        apTypeProcessState.IsInitialProcessState)
                    {
                        // The application type must load before CheckInitialState can report the
                        // code of its current initial state.
                        oResult = oApplType.LoadByKey();

                        if (oResult.IsSuccess)
                        {
                            String sInitialState = "";
                            // A conflict exists only when an initial state exists and its code
                            // differs from this row's code. Re-saving the row that is already the
                            // initial state therefore passes.
                            if (oApplType.CheckInitialState(ref sInitialState) && (sInitialState.CompareTo(apTypeProcessState.Code) != 0))
                            {
                                SetValidationMessage(sKey, "Another milestone is already an initial state for this Application Type");
                                // Besides setting the message, the failing check clears the row's
                                // initial flag, so the component is changed even though the check
                                // fails.
                                apTypeProcessState.IsInitialProcessState = false;
                                validationFailed = true;
                            }
                        }
                    }
                }
            }

            return validationFailed;
        }
        /// <summary>
        /// Returns true when the row may be saved. In order, it checks that the row's application
        /// type exists by ID, that the plan's type has no other milestone with the same application
        /// type key, and that the initial-state rule holds. Each step runs only if the earlier ones
        /// passed.
        /// </summary>
        private bool CheckBeforeAddOrUpdate(IApplicationProcessState processState, bool bUpdate)
        {
            Result oResult = Result.Success;
            bool validationResult = true;

            string sGridName = GetGridName("gApplicationTypes");
            string sKey = sGridName + "!" + "gcType";

            // A blank application type skips the existence check and goes on to the duplicate
            // scan.
            if (processState != null && processState.ApplicationType.ApplicationType.Length > 0)
            {
                oResult = processState.ApplicationType.LoadByID();
                if (oResult.IsNoDataFound)
                {
                    SetValidationMessage(sKey, "Invalid value for Application Type");
                    validationResult = false;
                }
            }

            if (validationResult)
            {
                IApplicationProcessState oProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);

                if (oProcessState != null)
                {
                    foreach ( IApplicationProcessState state in oProcessState.ApplicationType.ApplicationProcessStates )
                    {
                        // The scan stops at the first state with the same application type key. On
                        // update it passes only if that state has the row's own process state key.
                        // For example, with states A and B both on type 5, editing B still fails
                        // because A comes first.
                        if (state.ApplicationType.ApplicationTypeKey == processState.ApplicationType.ApplicationTypeKey)
                        {
                            if (bUpdate)
                            {
                                if (state.ProcessStateKey == processState.ProcessStateKey)
                                    break;//find the milestone key to be updated, then break to validate initial state

                                SetValidationMessage(sKey, "Found existing Application Type");
                                validationResult = false;
                                break;
                            }
                            else
                            {
                                SetValidationMessage(sKey, "Found existing Application Type");
                                validationResult = false;
                                break;
                            }
                        }

                    }

                }
            }

            if (validationResult)
            {
                // The helper returns true on failure, so its value is negated here.
                validationResult = !(OnPlanApTypeIsInitialCheck());
            }

            return validationResult;
        }

        /// <summary>
        /// User clicks Add button in Addup tab page
        /// Check Process State Type 
        /// </summary>
        public Result OnProcessDefultMileStone()
        {
            // Opens the process-state popup from the Add button. The close callback is chosen by
            // the PROCESSSTATE state value.
            Result oResult = Result.Success;

            // vmetadata[0] is always true. vmetadata[1] carries the application type key, and it
            // stays null when the plan process state or the application type component is missing.
            object[] vmetadata = new object[2];
            vmetadata[0] = true;
            IApplicationType applicationType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
            IApplicationProcessState oProcessState = (IApplicationProcessState)this.CompList.GetByID(m_PlanProcessState);

            if (oProcessState != null && applicationType != null)
            {
                // The application type component is pointed at the plan's type and loaded. Its
                // process-state list is tagged with the same key before the popup opens.
                applicationType.ApplicationTypeKey = oProcessState.ApplicationType.ApplicationTypeKey;
                vmetadata[1] = applicationType.ApplicationTypeKey;
                applicationType.LoadByKey();
                applicationType.ApplicationProcessStates.ApplicationType = oProcessState.ApplicationType.ApplicationTypeKey;
            }
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            string sPSState = (string)this.GetStateValue("PROCESSSTATE");

            // Each handled case opens the same popup applet with a different close callback. Any
            // other value, "Inspections" included, opens nothing and returns Success.
            switch (sPSState)
            {
                case "Reviews":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(ReviewAddOnPopupClosed), vmetadata);
                    break;
                case "Conditions":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(ConditionAddOnPopupClosed), vmetadata);
                    break;
                case "Fees":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(FeeAddOnPopupClosed), vmetadata);
                    break;
                case null:
                    if (oProcessState != null)
                    {
                        applicationType.ApplicationTypeKey = oProcessState.ApplicationType.ApplicationTypeKey;
                        vmetadata[1] = applicationType.ApplicationTypeKey;
                        applicationType.LoadByKey();
                        applicationType.ApplicationProcessStates.ApplicationType = oProcessState.ApplicationType.ApplicationTypeKey;
                    }
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), vmetadata);
                    break;
            }

            return oResult;
        }

        /// <summary>
        /// Forwards to ProcessStatePopup and drops its Result.
        /// </summary>
        public void OnApTypePopup()
        {
            ProcessStatePopup();
        }
       
        /// <summary>
        /// User clicks Select in Addup tab page
	    /// </summary>
        public Result ProcessStatePopup()
        {
            // Opens the process-state popup from the Select button. The application type
            // component's own key is used, and it is loaded first if it is not loaded yet.
            Result oResult = Result.Success;
            object[] vmetadata = new object[2];
            vmetadata[0] = true;

            IApplicationType applicationType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);

            if (applicationType != null)
            {
                if (!applicationType.IsLoaded)
                    applicationType.LoadByKey();

                // When the component is missing, vmetadata[1] stays null and the popup still
                // opens.
                vmetadata[1] = applicationType.ApplicationTypeKey;
            }

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            string sPSState = (string)this.GetStateValue("PROCESSSTATE");

            // Unlike the Add path, "Inspections" is handled here. The null case re-seeds the type
            // from the plan process state before opening the popup.
            switch (sPSState)
            {
                case "Inspections":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(InspectionAddOnPopupClosed), vmetadata);
                    break;
                case "Reviews":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(ReviewAddOnPopupClosed), vmetadata);
                    break;
                case "Conditions":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(ConditionAddOnPopupClosed), vmetadata);
                    break;
                case "Fees":
                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(FeeAddOnPopupClosed), vmetadata);
                    break;
                case null:
                    IApplicationProcessState oProcessState = (IApplicationProcessState)this.CompList.GetByID(m_PlanProcessState);
                    if (oProcessState != null)
                    {
                        applicationType.ApplicationTypeKey = oProcessState.ApplicationType.ApplicationTypeKey;
                        vmetadata[1] = applicationType.ApplicationTypeKey;
                        applicationType.LoadByKey();
                        applicationType.ApplicationProcessStates.ApplicationType = oProcessState.ApplicationType.ApplicationTypeKey;
                    }

                    oResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(ProcessStatePopupClosed), vmetadata);
                    break;
            }
            return oResult;
        }
        #region inspection

        /// <summary>
        /// Writes the ApplicationProcessState.Code of the selection into the saved owner control.
        /// The session entry is removed whenever it exists and the argument is a GridState, even
        /// when nothing was picked.
        /// </summary>
        public Result InspectionAddOnPopupClosed(params object[] info)
        {
            string sCode = "";
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    GridState grid = info[0] as GridState;
                    if (grid != null && grid.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in grid.SelectedRows)
                        {
                            foreach (GridState.GridCell oCell in row.Cells)
                            {
                                // The break leaves only the cell loop. The row loop goes on, so
                                // with several selected rows the last one's code wins.
                                if (null != oCell.Column.ID && oCell.Column.Bind.CompareTo("ApplicationProcessState.Code") == 0)
                                {
                                    sCode = oCell.Value.ToString();
                                    break;
                                }
                            }
                        }
                    }

                    // An empty code writes nothing, and Success is returned.
                    if (sCode != "")
                    {
                        return SetControlValue(sCallBackOwner, sCode);
                    }
                }
            }
            return Result.Success;
        }
        #endregion

        #region review

        /// <summary>
        /// Popup function for all task popups If someone selects tasks from within a popup
        /// this method gets called
        /// </summary>
        public Result ReviewAddOnPopupClosed(params object[] info)
        {
            // Writes the popup's SelectedKey, converted by Converter.CastToString, into the saved
            // owner control. With no selection, the owner entry is still removed and Success is
            // returned.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState state = (GridState)info[0];
                    if (state != null && state.SelectedKey != null)
                    {
                        return SetControlValue(sCallBackOwner, Converter.CastToString(state.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }

        #endregion

        #region process state
        public Result ProcessStatePopupClosed(params object[] info)
        {
            // Follows the same owner and SelectedKey pattern as the review callback, for the
            // process-state popup opened when PROCESSSTATE is null.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState state = (GridState)info[0];
                    if (state.SelectedKey != null)
                    {
                        return SetControlValue(sCallBackOwner, Converter.CastToString(state.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }
        #endregion

        #region Condition
        public Result ConditionAddOnPopupClosed(params object[] info)
        {
            // Follows the same owner and SelectedKey pattern as the review callback, for the
            // Conditions state.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState state = (GridState)info[0];
                    if (state != null && state.SelectedKey != null)
                    {
                        return SetControlValue(sCallBackOwner, Converter.CastToString(state.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }
        #endregion

        #region Fee
        public Result FeeAddOnPopupClosed(params object[] info)
        {
            // Works like the other callbacks, and also stores the picked process state key on the
            // fee type component. Then it writes SelectedKey into the owner control.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState state = (GridState)info[0];
                    if (state != null && state.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in state.SelectedRows)
                        {
                            foreach (GridState.GridCell oCell in row.Cells)
                            {
                                if (null != oCell.Column.ID)
                                {
                                    if (oCell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
                                    {
                                        // Int32.Parse throws on a value that is not a number. Keys
                                        // at or below
                                        // ApplicationProcessStateReservedKey.Continuous are not
                                        // stored.
                                        int processStateKey = Int32.Parse(oCell.Value.ToString());
                                        if (processStateKey > (int)ApplicationProcessStateReservedKey.Continuous)
                                        {
                                            // If there is no fee type component, the key is not
                                            // stored, but the owner control is still updated
                                            // below.
                                            IFeeType oFee = (IFeeType)CompList.GetByID(m_FeeType);
                                            if (oFee == null)
                                                break;

                                            oFee.AddOnProcessState.ProcessStateKey = processStateKey;
                                            // This break leaves only the cell loop. Each selected
                                            // row can set the key again, so the last row that
                                            // qualifies wins.
                                            break;
                                        }
                                    }

                                }
                            }
                        }
                    }
                    if (state.SelectedKey != null)
                    {
                        return SetControlValue(sCallBackOwner, Converter.CastToString(state.SelectedKey));
                    }
                }

            }
            return Result.Success;
        }
        #endregion
        public Result ApTypePopupClosed(params object[] info)
        {
            // Writes the popup's SelectedKey into the saved owner control once the session entry
            // has been read and removed.
            if (info != null && info.Length > 0 && info[0] is GridState)
            {
                if (VContext.Session[SessionPopupSource] != null)
                {
                    string sCallBackOwner = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);
                    GridState state = (GridState)info[0];
                    if (state != null && state.SelectedRows.Count > 0)
                    {
                        foreach (GridState.GridRow row in state.SelectedRows)
                        {
                            foreach (GridState.GridCell oCell in row.Cells)
                            {
                                if (null != oCell.Column.ID)
                                {
                                    if (oCell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
                                    {
                                        int processKey = Int32.Parse(oCell.Value.ToString());
                                        if (processKey > (int)ApplicationProcessStateReservedKey.Continuous)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (state.SelectedKey != null)
                    {
                        return SetControlValue(sCallBackOwner, Converter.CastToString(state.SelectedKey));
                    }
                }
            }
            return Result.Success;
        }
    }
}
