/*
 * Manages the review types grid of the planning applet and the formula popups used by the
 * inspection and review type grids. Each popup opener saves the calling control's ID in session
 * under SessionPopupSource and then opens the shared formula popup applet. The matching
 * ...PopupClosed callback reads and removes that ID, writes the chosen display name into the
 * control, and writes the chosen key into a hidden column of the parent grid's edited row. The
 * create, edit and delete handlers read the added, updated or deleted rows from the grid state and
 * build fresh IReviewType components. Each change runs in its own transaction and adds, renames or
 * removes the matching access group, which is found by a path built from the application type and
 * code. The collection registered under m_ReviewTypeCollCompId is then kept in step with the grid.
 */
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR.Planning;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Inspection and Review Assignment Groups

        /// <summary>
        /// After the Popup applet is closed, navigate back to the review plan standard and sets the review type
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result AssignmentGroupFormulaPopupClosed(params object[] val)
        {
            //ok we are back processing now, we need to refamiliarize src
            Result r = Result.Success;
            //restore the SessionSet value
            String src = "";
            
            // The opener saved the ID of the control that raised the popup. It is read once and
            // removed, so a later callback with no new opener sees an empty source and changes
            // nothing.
            if (VContext.Session[SessionPopupSource] != null)
            {
                src = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Acts only when the popup handed back a GridState as its first argument and a source
            // ID was recovered. Otherwise nothing is written, and the method still returns
            // Success.
            if (val != null && val.Length > 0 && val[0] is GridState && src != null && src != "")
            {
                string parentControlID = "";
                string keyColumnID = "";
                // The parent grid is chosen by a substring of the source ID. For example, an ID
                // containing "gridReviewTypes" takes the second branch. Both branches use the same
                // key column, and if neither name matches, parentControlID stays empty.
                if (src.IndexOf("gridInspectionTypes") > -1)
                {
                    parentControlID = "gridInspectionTypes";
                    keyColumnID = "gcAssignGroupFormulaKey";
                }
                else if (src.IndexOf("gridReviewTypes") > -1)
                {
                    parentControlID = "gridReviewTypes";
                    keyColumnID = "gcAssignGroupFormulaKey";
                }

                GridState objGS = val[0] as GridState;
                if (objGS != null && objGS.SelectedKey != null)
                {
                    // The selected key is converted through its string form. A non-numeric key
                    // throws here, and this method does not catch it.
                    int intSelKey = int.Parse(objGS.SelectedKey.ToString());
                    // Keys of 1 or less are not written back. OnCreateReviewType gives a formula
                    // with a blank display name the key 1, so that value is treated as no
                    // selection.
                    if (intSelKey > 1)
                    {
                        // The display text comes from the "dispName" cell of the first selected
                        // row, so SelectedRows must hold at least one row whenever SelectedKey is
                        // set.
                        SetControlValue(src, objGS.SelectedRows[0].Cells["dispName"].Value);

                        // Link Assignment Group Formula key to grid's hidden col.
                        GridState oParentGrd = FindGridState(parentControlID);
                        // If no grid state is found, for example when parentControlID stayed
                        // empty, the display name is still set on the source control but no key is
                        // linked.
                        if (oParentGrd != null)
                        {
                            // "_EDITOR_RECORD_" addresses the row being edited in the parent grid,
                            // so the key lands in the hidden column of that row.
                            oParentGrd.SetCellValue("_EDITOR_RECORD_", oParentGrd.Columns[keyColumnID], intSelKey);
                        }
                    }
                }
            }
            // Returns Success on every path, so the caller cannot tell a cancelled popup from an
            // applied selection.
            return Result.Success;
        }

        /// <summary>
        /// On the Inspection Assignment group can be null
        /// </summary>
        /// <returns></returns>
        public Result OnInspectionAssignmentGroupFormulaPopup()
        {
            Result r = Result.Success;

            // Stores the ID of the control that raised this event. This must happen before
            // CallChildApplet because AssignmentGroupFormulaPopupClosed reads this entry and
            // clears it.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Opens the shared formula popup with AssignmentGroupFormulaPopupClosed as the return
            // delegate. The strings and the three numbers are passed to CallChildApplet as given.
            r = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
                new EventDelegate(AssignmentGroupFormulaPopupClosed), "Welririx.CDR.Planning.PlanningApplication",
                "InspectionAssignmentGroup", "Formula Popup", 
                37769, 37771, 37770);

            // Returns only the outcome of opening the popup; the chosen formula is applied by the
            // callback, not here.
            return r;
        }

        /// <summary>
        /// On the smartsearch of the Desc of the assignment group of a Review type this
        /// is going to create a flow control to pop up and ensure that it was set we will take the existing applet
        /// see OnPlanFormulaPopup for the original code
        /// </summary>
        /// <returns></returns>
        public Result OnAssignmentGroupFormulaPopup()
        {
            Result r = Result.Success;

            // Same pattern as the inspection opener. Both openers share one callback, which tells
            // the two grids apart by the source ID saved here.
            VContext.Session[SessionPopupSource] =  VContext.SourceID;
            // Differs from the inspection opener only in the context string and the three numbers
            // handed to CallChildApplet.
            r = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", 
                new EventDelegate(AssignmentGroupFormulaPopupClosed), "Welririx.CDR.Planning.PlanningApplication", 
                "AssignmentGroup", "Formula Popup", 
                3212, 3214, 3213);

            return r;
        }
        #endregion
        #region Inspection Schedule Condition
        /// <summary>
        /// After the Popup applet is closed, The user needs to select a state and after 
        /// that we are allowing the user to view these handler information
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public Result ScheduleConditionFormulaPopupClosed(params object[] val)
        {
            //ok we are back processing now, we need to refamiliarize src
            Result r = Result.Success;
            //restore the SessionSet value
            String src = "";
            // Same session hand-off as the assignment group callback: the source ID is read once
            // and removed.
            if (VContext.Session[SessionPopupSource] != null)
            {
                src = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            if (val != null && val.Length > 0 && val[0] is GridState && src != null && src != "")
            {
                // Schedule condition formulas exist only on the inspection types grid, so the
                // parent grid is fixed rather than derived from the source ID.
                string parentControlID = "gridInspectionTypes";
                
                GridState objGS = val[0] as GridState;
                if (objGS != null && objGS.SelectedKey != null)
                {
                    // Parsing a non-numeric key throws, and this method does not catch it.
                    int intSelKey = int.Parse(objGS.SelectedKey.ToString());
                    
                    // A key of 1 or less is treated as no selection, as in
                    // AssignmentGroupFormulaPopupClosed.
                    if (intSelKey > 1)
                    {
                        // Requires at least one selected row; the first row's "dispName" becomes
                        // the source control's text.
                        SetControlValue(src, objGS.SelectedRows[0].Cells["dispName"].Value);

                        // Link Formula key to grid's hidden col.
                        GridState oParentGrd = FindGridState(parentControlID);
                        if (oParentGrd != null)
                        {
                            // The key column is found by scanning bindings rather than by a fixed
                            // column ID. The first column whose Bind contains
                            // "ScheduleConditionFormula.HandlerKey" receives the key.
                            foreach (GridColumn gc in oParentGrd.Columns)
                            {
                                // The gc.ID is hardcoded in aspx
                                if (gc.Bind.IndexOf("ScheduleConditionFormula.HandlerKey") != -1)
                                {
                                    oParentGrd.SetCellValue("_EDITOR_RECORD_", 
                                        oParentGrd.Columns[gc.ID], 
                                        intSelKey);
                                    // Stops after the first match, so at most one column is
                                    // written.
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Returns Success on every path, whether or not anything was applied.
            return Result.Success;
        }

        /// <summary>
        /// this is going to create a flow control to pop up and ensure that it was set we will take the existing applet
        /// see OnPlanFormulaPopup for the original code
        /// </summary>
        /// <returns></returns>
        public Result OnScheduleConditionFormulaPopup()
        {
            Result r = Result.Success;
            // Must be set before the popup opens, since ScheduleConditionFormulaPopupClosed reads
            // and removes this entry.
            VContext.Session[SessionPopupSource] =  VContext.SourceID;
            // Uses a CallChildApplet overload that takes an extra true and -1 in addition to the
            // arguments the other openers pass.
            r = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", 
                new EventDelegate(ScheduleConditionFormulaPopupClosed), 
                true, "Welririx.CDR.Planning.PlanningApplication", 
                "InspectionScheduleCondition", -1, 
                "Formula Popup", 
                37772, 37774, 37773);
         
            return r;
        }
	    #endregion
        #region Review Types

        /// <summary>
        /// On click of the delete review type menu item delete the selected review
        /// </summary>
        /// <returns>success or failure</returns>
        public Result OnDeleteReviewType()
        {
            // Holds the result of the last step reached and is returned as is. An early exit
            // returns a new error Result instead.
            Result r = Result.Success;
            try
            {
                // The grid state is found by an ID containing "gridReviewTypes". Its DeletedKeys
                // are the rows the user removed.
                GridState gsCurrent = (GridState)GetControlValueContaining("gridReviewTypes");
                if (gsCurrent == null || gsCurrent.DeletedKeys.Count == 0)
                {
                    // Nothing is deleted when the grid is missing or no row was marked deleted.
                    return new Result(100, ResultSeverity.Error, "Could not find grid or deleted keys in control list");  
                }

                // Only the first deleted key is handled by this call. If the key is not boxed as
                // an int, the cast throws and the outer catch shows the error.
                int iRevTypeKey = (int)gsCurrent.DeletedKeys[0];

                // A fresh component is created and loaded by key, so the delete works on stored
                // data rather than on grid values.
                IReviewType iRevType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                if (iRevType != null)
                {
                    iRevType.ReviewTypeKey = iRevTypeKey;
                    r = iRevType.LoadByKey();
                    // Continues only when loading succeeded and a row was found. Otherwise the
                    // user is told the review type could not be found.
                    if (r.IsSuccess && r != Result.NoDataFound)
                    {
                        // A message that is not null, empty or a single space blocks the delete.
                        // The message is shown, the grid is refreshed, and the successful load
                        // result is returned.
                        String sMessage = iRevType.CheckCollectionConstraints();
                        if (sMessage != null && sMessage.Length > 0 && sMessage != " ")
                        {
                            OpenMessageBox(sMessage);
                            gsCurrent.Refresh();
                            return r;
                        }

                        // The transaction is opened before the delete. It is committed only after
                        // the access group step succeeds, and every failure path inside rolls it
                        // back.
                        r = iRevType.BeginTransaction("OnDeleteReviewType");
                        if (r.IsSuccess)
                        {
                            try
                            {
                                // Both values are read before Delete because the access group path
                                // is built from them after the record has been deleted.
                                string sCurAppTypeLinkDesc = iRevType.ApplicationType.ApplicationType;  // used for getting access id
                                string sCode = iRevType.Code;                                           // used for getting access id
                                r = iRevType.Delete();
                                if (r.IsSuccess)
                                {
                                    bool bLastReview = true;
                                    // Looks for another review type in the same application type
                                    // with the same code. A match with a different key means the
                                    // shared access group is still in use. For example, when
                                    // deleting key 5, a sibling with key 9 and the same code keeps
                                    // the group.
                                    foreach (IReviewType oType in iRevType.ApplicationType.ReviewTypes)
                                    {
                                        if (oType.Code.CompareTo(sCode) == 0 && oType.ReviewTypeKey != iRevTypeKey)
                                        {
                                            bLastReview = false;
                                        }
                                    }

                                    if (bLastReview)
                                    {
                                        // For an application type "Residential" and code "RV",
                                        // this gives "CDR/Planning/Application
                                        // Types/Residential/Review/RV".
                                        string sGroupName = "CDR/Planning/Application Types/" + sCurAppTypeLinkDesc + "/Review/" + sCode;
                                        // GetGroupId writes its status into r, but r is then
                                        // replaced by DeleteAccessGrp's result. Only the outcome
                                        // of the delete decides whether the transaction commits.
                                        int intGroupID = CurrentUser.GetGroupId(sGroupName, ref r);

                                        IAccessGroup accControl = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                        r = accControl.DeleteAccessGrp(intGroupID);
                                    }

                                    // When the access group was kept (not the last review type), r
                                    // still holds the successful Delete result, so the transaction
                                    // commits.
                                    if (r.IsSuccess)
                                    {
                                        // After a successful commit, the row is removed from the
                                        // in-memory collection by key, so the collection matches
                                        // the grid without a reload.
                                        r = iRevType.CommitTransaction("OnDeleteReviewType");

                                        // remove grid row from component list collection
                                        IReviewTypeCollection iRevTypeColl = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                                        if (r.IsSuccess && iRevTypeColl != null)
                                        {
                                            // IsClean is set only after the commit succeeded and
                                            // the collection was found.
                                            IsClean = true;

                                            r = iRevTypeColl.RemoveByKey(iRevTypeKey);    
                                        }
                                    }
                                    else
                                    {
                                        // A failed access group removal undoes the record delete
                                        // as well, because both happen inside the same open
                                        // transaction.
                                        iRevType.RollBackTransaction("OnDeleteReviewType");
                                        OpenMessageBox("Failed to delete the selected Review type.");
                                    }
                                }
                                else
                                {
                                    iRevType.RollBackTransaction("OnDeleteReviewType");
                                    OpenMessageBox("Failed to delete the selected Review type.");
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any exception while the transaction is open rolls it back before
                                // the error is shown. r keeps the value of the last step reached.
                                iRevType.RollBackTransaction("OnDeleteReviewType");
                                OpenErrorBox(ex);
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected review type in the system.");
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the transaction, such as a failed cast of the grid state or
                // key, are shown to the user without rethrowing.
                OpenErrorBox(ex);
            }
            return r;
        }

        /// <summary>
        /// On click of the add review type menu item adds any new review types
        /// </summary>
        /// <returns>success or failure</returns>
        public Result OnCreateReviewType()
        {
            Result r = Result.Success;
            try
            {
                // The collection in the component list supplies the application type key for new
                // rows and a default add-on process state.
                IReviewTypeCollection iRevTypeColl = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                if (iRevTypeColl == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Review Type Collection from component list."); 
                }
                int intAppTypeKey = iRevTypeColl.ApplicationType;
                
                // This first component is used only for the null check; each added row gets its
                // own fresh component below.
                IReviewType iRevType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                if (iRevType != null)
                {
                    GridState gsCurrent = (GridState)GetControlValueContaining("gridReviewTypes");
                    // Nothing is created when the grid is missing or has no added rows.
                    if (gsCurrent == null || gsCurrent.AddedRows.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid or grids added rows in control list");  
                    }

                    try
                    {
                        // Rows are handled one at a time, each with its own transaction. Once r
                        // holds a failure, the remaining rows are skipped, but the grid is still
                        // refreshed.
                        foreach (GridState.GridRow gr in gsCurrent.AddedRows)
                        {
                            if (r.IsSuccess)
                            {
                                iRevType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                                if (r.IsSuccess)
                                {
                                    // Cells are mapped by their column binding. Formula display
                                    // names and keys and the add-on process state code go to
                                    // nested objects; every other binding goes through
                                    // SetProperty.
                                    foreach (GridState.GridCell gc in gr.Cells)
                                    {
                                        string sBinding = gc.Column.Bind;
                                        if (sBinding.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                        {
                                            iRevType.AddOnConditionFormula.HandlerDisplayName = (string)gc.Value;
                                        }
                                        else if (sBinding.EndsWith("AddOnConditionFormula.HandlerKey"))
                                        {
                                            // An empty key cell is skipped, so the key keeps the
                                            // value the new component starts with.
                                            if (gc.Value.ToString().Length > 0)
                                            {
                                                iRevType.AddOnConditionFormula.HandlerKey = int.Parse(gc.Value.ToString());
                                            }
                                        }
                                        else if (sBinding.Equals("AddOnProcessState.Code"))
                                        {
                                            iRevType.AddOnProcessState.Code = (string)gc.Value;
                                        }
                                        else if (sBinding.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                        {
                                            iRevType.AssignmentGroupFormula.HandlerDisplayName = (string)gc.Value;
                                        }
                                        else if (sBinding.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                        {
                                            if (gc.Value.ToString().Length > 0)
                                            {
                                                iRevType.AssignmentGroupFormula.HandlerKey = int.Parse(gc.Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            r = iRevType.SetProperty(sBinding, gc.Value);
                                        }
                                    }

                                    // A blank display name gives the formula the key 1, which the
                                    // popup callbacks also treat as no selection.
                                    // HandlerDisplayName must not be null here, or Trim throws.
                                    if (iRevType.AddOnConditionFormula.HandlerDisplayName.Trim() == "")
                                    {
                                        iRevType.AddOnConditionFormula.HandlerKey = 1;
                                    }
                                    if (iRevType.AssignmentGroupFormula.HandlerDisplayName.Trim() == "")
                                    {
                                        iRevType.AssignmentGroupFormula.HandlerKey = 1;
                                    }

                                    // Load Add On Process State
                                    if (iRevTypeColl.AddOnProcessState > 1)
                                    {
                                        iRevType.AddOnProcessState.ProcessStateKey = iRevTypeColl.AddOnProcessState;
                                    }

                                    // The application type is set and loaded before the duplicate
                                    // check, so the lookup and the message use this application
                                    // type.
                                    iRevType.ApplicationType.ApplicationTypeKey = intAppTypeKey;
                                    iRevType.ApplicationType.LoadByKey();

                                    // LoadByID serves as a duplicate check. Any result other than
                                    // no-data-found means a matching review type is already
                                    // stored, and the row is reported instead of added.
                                    r = iRevType.LoadByID();
                                    if (!r.IsNoDataFound)
                                    {
                                        OpenMessageBox("Review type " + iRevType.Code + " with Application type " 
                                                    + iRevType.ApplicationType.ApplicationType + " already exists."); 
                                    }
                                    else
                                    {
                                        // A non-empty add-on state code is resolved within the
                                        // same application type. An empty code clears the add-on
                                        // state entirely.
                                        if (iRevType.AddOnProcessState.Code.Length > 0)
                                        {
                                            iRevType.AddOnProcessState.ApplicationType.ApplicationTypeKey = intAppTypeKey;
                                            iRevType.AddOnProcessState.ApplicationType.LoadByKey();
                                            iRevType.AddOnProcessState.Load();
                                        }
                                        else
                                        {
                                            iRevType.AddOnProcessState.Clear();
                                        }

                                        // Add and access group creation share one transaction. A
                                        // failure in either rolls back, and the row is then
                                        // neither stored nor added to the collection.
                                        r = iRevType.BeginTransaction("OnCreateReviewType");
                                        if (r.IsSuccess)
                                        {
                                            r = iRevType.Add();
                                            if (r.IsSuccess)
                                            {
                                                // The access group result is combined into r rather
                                                // than replacing it, so the commit depends on both
                                                // results.
                                                r += CreateReviewTypeAccessGroup(ref iRevType);
                                                if (r.IsSuccess)
                                                {
                                                    r = iRevType.CommitTransaction("OnCreateReviewType");
                                                    if (r.IsSuccess)
                                                    {
                                                        IsClean = true;

                                                        // The new component joins the in-memory collection
                                                        // only after a successful commit.
                                                        iRevTypeColl.Add(iRevType);
                                                    }
                                                }
                                                else
                                                {
                                                    iRevType.RollBackTransaction("OnCreateReviewType");
                                                }
                                            }
                                            else
                                            {
                                                iRevType.RollBackTransaction("OnCreateReviewType");
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Refreshes once after all added rows, including rows that were skipped or
                        // reported as duplicates.
                        gsCurrent.Refresh();
                    }
                    catch (Exception ex)
                    {
                        OpenErrorBox(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return r;
        }

        /// <summary>
        /// Created the access group required for Review Types if it needs to be created.
        /// </summary>
        /// <param name="ReviewType"></param>
        /// <returns></returns>
        private Result CreateReviewTypeAccessGroup(ref IReviewType ReviewType)
        {
            // Stays Success unless AddTypeAccessGroup runs. Lookup failures go to r1 and never
            // fail the caller's transaction.
            Result r = Result.Success;

            try
            {
                if (ReviewType != null)
                {
                    Result r1 = Result.Success;
                    int intAccessId = 0;
                    // The application type is reloaded so its name is current when the access path
                    // is built.
                    ReviewType.ApplicationType.LoadByKey();

                    // first check if its already there, its in /CDR/Planning/Application Types/<sAppTypeDesc>/Review/<ste.Code>/<ste.Code>
                    intAccessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ReviewType.ApplicationType.ApplicationType + "/Review/" + 
                                                            ReviewType.Code + "/" + ReviewType.Code, ref r1);
                    // An access ID of 0 means the code has no group yet. When one exists, nothing
                    // is created, so codes shared by several review types get one group.
                    if (intAccessId == 0)       // if doesn't exist in the group hierarchy
                    {
                        // The "Review/Review" access item of the application type leads to the
                        // parent group under which the new code's group is added.
                        int intReviewAccess = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ReviewType.ApplicationType.ApplicationType + "/Review/Review", ref r1);
                        // When the parent cannot be found, no group is created and Success is
                        // still returned.
                        if (r1.IsSuccess && intReviewAccess > 0)
                        {
                            IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (item != null)
                            {
                                item.AccessId = intReviewAccess;
                                item.LoadByKey();
                                item.AccessGroup.LoadByKey();

                                // Passes the parent's group key, the source group key held in
                                // m_ReviewTypeSourceAccessGroupKey and the review code to
                                // AddTypeAccessGroup.
                                r = AddTypeAccessGroup( item.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is shown to the user, and r keeps whatever it held before the
                // exception.
                OpenErrorBox(ex);
            }
            return r;
        }

        /// <summary>
        /// Updates the access group for a given Review Type, if needed
        /// </summary>
        /// <param name="ReviewType"></param>
        /// <returns></returns>
        private Result UpdateReviewTypeAccessGroup(ref IReviewType ReviewType)
        {
            Result r = Result.Success;
            Result r1 = Result.Success;

            try
            {
                if (ReviewType != null)
                {
                    int intExistAccess = 0;
                    int intNewAccess = 0;
                    int intCount = 0;
                    // Loads the stored version by key to compare the old code with the edited one.
                    // OnEditReviewType calls this before Update, while the stored row still has
                    // the old values.
                    IReviewType iExistingType = (IReviewType)NewComponent("Welririx.CDR.Planning.ReviewType");
                    if (iExistingType != null)
                    {
                        iExistingType.ReviewTypeKey = ReviewType.ReviewTypeKey;
                        iExistingType.LoadByKey();

                        // Both lookups write their status into r1, so after the second call r1
                        // reflects the lookup of the new path.
                        intExistAccess = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + iExistingType.ApplicationType.ApplicationType + "/Review/" +
                                                                    iExistingType.Code + "/" + iExistingType.Code, ref r1);
                        intNewAccess = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ReviewType.ApplicationType.ApplicationType + "/Review/" +
                                                                ReviewType.Code + "/" + ReviewType.Code, ref r1);

                        // Counts review types in the stored application type that use the old
                        // code, including the one being edited. A count of 1 means no other review
                        // type depends on the old group.
                        foreach (IReviewType oType in iExistingType.ApplicationType.ReviewTypes)
                        {
                            if (oType.Code.CompareTo(iExistingType.Code) == 0)
                            {
                                intCount++;
                            }
                        }

                        // When the code changed, there are four cases. If the new code already has
                        // a group and the old code has no other users, the old group is deleted.
                        // If the new code has no group, the old group is renamed when it exists
                        // and has no other users; otherwise a new group is added.
                        if (iExistingType.Code.CompareTo(ReviewType.Code) != 0)  // Review code changed
                        {
                            if (intNewAccess > 0)     // New review code exists in access group already
                            {
                                // If other review types still use the old code, the old group
                                // stays and the edited type joins the existing group for the new
                                // code.
                                if (intCount == 1)      // Only one code belongs to the app type, can delete
                                {
                                    r += DeleteTypeAccessGroup(intExistAccess);
                                }
                            }
                            else                        // Also the new review code doesn't exist in access group
                            {
                                // Example: code "A" becomes "B", no group exists for "B", and the
                                // group for "A" exists with a count of 1. The "A" group is renamed
                                // to "B" instead of a new one being created.
                                if (intExistAccess > 0 && intCount == 1)
                                {
                                    r += UpdateTypeAccessGroup(intExistAccess, ReviewType.Code);
                                }
                                else
                                {
                                    // A new group is added under the application type's
                                    // "Review/Review" parent, as in CreateReviewTypeAccessGroup.
                                    int intReviewAccess = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ReviewType.ApplicationType.ApplicationType + "/Review/Review", ref r1);

                                    IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                    if (item != null)
                                    {
                                        item.AccessId = intReviewAccess;
                                        item.LoadByKey();
                                        item.AccessGroup.LoadByKey();

                                        // The result is combined into r, so a failed add makes the
                                        // caller roll back the update.
                                        r += AddTypeAccessGroup(item.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
                                    }
                                }
                            }
                        }
                        else                // code not changed but still need to check if r1 = 2934002L
                        {
                            // With the code unchanged, a group is added only when the last lookup
                            // returned result code 2934002L and the old path has no access item.
                            if (r1.Code == 2934002L && intExistAccess == 0)     // Exists in Review Type table but doesn't exist in group hierarchy
                            {
                                int intReviewAccess = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ReviewType.ApplicationType.ApplicationType + "/Review/Review", ref r1);

                                IAccessItem item = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                if (item != null)
                                {
                                    item.AccessId = intReviewAccess;
                                    item.LoadByKey();
                                    item.AccessGroup.LoadByKey();

                                    r += AddTypeAccessGroup(item.AccessGroup.AccessGroupKey, m_ReviewTypeSourceAccessGroupKey, ReviewType.Code);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown rather than thrown, so the caller sees only r and may still
                // commit.
                OpenErrorBox(ex);
            }
            return r;
        }

        /// <summary>
        /// On click of edit review type menu item edit new review type
        /// </summary>
        /// <returns>success or failure</returns>
        public Result OnEditReviewType()
        {
            Result r = Result.Success;
            try
            {
                // The collection in the component list supplies the application type key and is
                // reloaded after all edits.
                IReviewTypeCollection iRevTypeColl = (IReviewTypeCollection)CompList.GetByID(m_ReviewTypeCollCompId);
                if (iRevTypeColl == null)
                {
                    return new Result(100, ResultSeverity.Error, "Could not load Review Type Collection from component list."); 
                }
                int intAppTypeKey = iRevTypeColl.ApplicationType;
                
                IReviewType iRevType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                if (iRevType != null)
                {
                    GridState gsCurrent = (GridState)GetControlValueContaining("gridReviewTypes");
                    // Nothing is edited when the grid is missing or has no updated rows.
                    if (gsCurrent == null || gsCurrent.UpdatedRows.Count == 0)
                    {
                        return new Result(100, ResultSeverity.Error, "Could not find grid or updated rows in control list");   
                    }

                    try
                    {
                        // Per-row flags that record a blank formula display name; they are reset
                        // at the start of each row.
                        bool bEmptyHandlerDisplayName = false;
                        bool bEmptyAssignDisplayName = false;
                        bool bCanUpdate = true;

                        // Each updated row gets its own component and transaction. Once r holds a
                        // failure, later rows are skipped.
                        foreach (GridState.GridRow gr in gsCurrent.UpdatedRows)
                        {
                            bEmptyHandlerDisplayName = false;
                            bEmptyAssignDisplayName = false;
                            bCanUpdate = true;

                            if (r.IsSuccess)
                            {
                                iRevType = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                                if (r.IsSuccess)
                                {
                                    // These fixed column IDs must exist and hold parseable values.
                                    // A parse failure throws to the inner catch, which also skips
                                    // the collection reload and grid refresh below.
                                    int intKey = int.Parse(gr.Cells["gcKey"].Value.ToString());
                                    
                                    iRevType.Code = gr.Cells["gcType"].Value.ToString();
                                    iRevType.Description = gr.Cells["gcDescription"].Value.ToString();

                                    iRevType.AddOnProcessState.ProcessStateKey = int.Parse(gr.Cells["gcProcessStateKey"].Value.ToString());

                                    iRevType.ApplicationType.ApplicationTypeKey = intAppTypeKey;
                                    iRevType.ApplicationType.LoadByKey();

                                    // Duplicate check on the edited values. A match whose key
                                    // differs from this row's key means another record already
                                    // uses them. For example, row 12 changed to a code that record
                                    // 7 uses loads record 7, so the row is rejected.
                                    r = iRevType.LoadByID();
                                    if (!r.IsNoDataFound && intKey != iRevType.ReviewTypeKey)
                                    {
                                        OpenMessageBox("Review Type already exists"); 
                                        bCanUpdate = false;
                                    }

                                    if (bCanUpdate)
                                    {
                                        // The component is then reloaded by the row's own key, so
                                        // the grid values are applied to the stored record rather
                                        // than to whatever LoadByID loaded.
                                        iRevType.ReviewTypeKey = intKey;
                                        r = iRevType.LoadByKey();
                                        if (r.IsSuccess)
                                        {
                                            foreach (GridState.GridCell gc in gr.Cells)
                                            {
                                                string sBinding = gc.Column.Bind;
                                                if (sBinding.EndsWith("AddOnConditionFormula.HandlerDisplayName"))
                                                {
                                                    // A blank display name is not copied. It sets a
                                                    // flag, and the whole formula is cleared after the
                                                    // cells are processed.
                                                    if (gc.Value.ToString().Trim() != "")
                                                    {
                                                        iRevType.AddOnConditionFormula.HandlerDisplayName = (string)gc.Value;
                                                    }
                                                    else
                                                    {
                                                        bEmptyHandlerDisplayName = true;
                                                    }
                                                }
                                                else if (sBinding.EndsWith("AddOnConditionFormula.HandlerKey"))
                                                {
                                                    if (gc.Value.ToString().Length > 0)
                                                    {
                                                        iRevType.AddOnConditionFormula.HandlerKey = int.Parse(gc.Value.ToString());
                                                    }
                                                }
                                                else if (sBinding.Equals("AddOnProcessState.Code"))
                                                {
                                                    // An empty process state code sets the key to 1. A
                                                    // non-empty code is kept and resolved after the
                                                    // cells.
                                                    if ((string)gc.Value == "")
                                                    {
                                                        iRevType.AddOnProcessState.ProcessStateKey = 1;
                                                    }
                                                    else
                                                    {
                                                        iRevType.AddOnProcessState.Code = (string)gc.Value;
                                                    }
                                                }
                                                else if (sBinding.EndsWith("AssignmentGroupFormula.HandlerDisplayName"))
                                                {
                                                    if (gc.Value.ToString().Trim() != "")
                                                    {
                                                        iRevType.AssignmentGroupFormula.HandlerDisplayName = (string)gc.Value;
                                                    }
                                                    else
                                                    {
                                                        bEmptyAssignDisplayName = true;
                                                    }
                                                }
                                                else if (sBinding.EndsWith("AssignmentGroupFormula.HandlerKey"))
                                                {
                                                    if (gc.Value.ToString().Length > 0)
                                                    {
                                                        iRevType.AssignmentGroupFormula.HandlerKey = int.Parse(gc.Value.ToString());
                                                    }
                                                }
                                                else if (sBinding.EndsWith("AddOnProcessState.ProcessStateKey"))
                                                {
                                                    // The key cell is ignored once a blank code has set
                                                    // the key to 1, so a blank code wins over a key cell
                                                    // that follows it.
                                                    if (iRevType.AddOnProcessState.ProcessStateKey != 1 && gc.Value.ToString().Length > 0)
                                                    {
                                                        iRevType.AddOnProcessState.ProcessStateKey = int.Parse(gc.Value.ToString());
                                                    }
                                                }
                                                else
                                                {
                                                    // Unlike in OnCreateReviewType, the SetProperty
                                                    // result is not kept in r.
                                                    iRevType.SetProperty(sBinding, gc.Value);
                                                }
                                            }

                                            if (bEmptyHandlerDisplayName)   // If the current row has an empty handler display name, the key should be clear too
                                            {
                                                // Clearing the formula drops its key together with
                                                // the blank name, so no stale key survives.
                                                iRevType.AddOnConditionFormula.Clear();
                                            }
                                            if (bEmptyAssignDisplayName)    // If the current row has an empty assignment group name, the key should be clear too
                                            {
                                                iRevType.AssignmentGroupFormula.Clear();
                                            }
 
                                            // Load Add On Process State
                                            if (iRevType.AddOnProcessState.Code.Length > 0)
                                            {
                                                iRevType.AddOnProcessState.ProcessStateKey = 1;
                                                iRevType.AddOnProcessState.ApplicationType.ApplicationTypeKey = intAppTypeKey;
                                                iRevType.AddOnProcessState.ApplicationType.LoadByKey();
                                                r = iRevType.AddOnProcessState.Load();
                                            }
                                            else
                                            {
                                                iRevType.AddOnProcessState.Clear();
                                            }
                                            // The transaction replaces r, so a failed process
                                            // state load does not stop the update. The access
                                            // group step runs before Update because it compares
                                            // against the stored old code.
                                            r = iRevType.BeginTransaction("OnEditReviewType");
                                            if (r.IsSuccess)
                                            {
                                                r = UpdateReviewTypeAccessGroup(ref iRevType);
                                                if (r.IsSuccess)
                                                {
                                                    r = iRevType.Update();
                                                    if (r.IsSuccess)
                                                    {
                                                        // IsClean is set before the commit here, whereas the
                                                        // create and delete handlers set it only after
                                                        // committing.
                                                        IsClean = true;
                                                        r = iRevType.CommitTransaction("OnEditReviewType");
                                                    }
                                                    else
                                                    {
                                                        iRevType.RollBackTransaction("OnEditReviewType");
                                                    }
                                                }
                                                else
                                                {
                                                    iRevType.RollBackTransaction("OnEditReviewType");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The whole collection is reloaded from storage rather than patched, and
                        // its result is combined into r.
                        r += iRevTypeColl.Load();
                        gsCurrent.Refresh();
                    }
                    catch (Exception ex)
                    {
                        OpenErrorBox(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return r;
        }
        #endregion

    }
}
