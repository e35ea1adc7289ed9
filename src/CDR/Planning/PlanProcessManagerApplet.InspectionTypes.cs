/*
 * Creates, edits and deletes condition types and inspection types from grid rows, and runs the
 * popups that pick formulas and fees for the inspection and review grids. The add, edit and delete
 * handlers share one pattern. They read a GridState from the page controls and build a fresh
 * component for each row with ServerApplication.NewComponent. They check for an existing record by
 * loading it, then wrap the write in a Begin/Commit/RollBack transaction and update the cached
 * collection held in CompList. Each popup launcher stores the calling control ID in session under
 * SessionPopupSource before CallChildApplet. Its matching close handler takes that entry out of
 * session and writes the chosen name and key back into the form and the grid's editor record.
 */
using System;
using System.Web;

using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;

using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web;
using Welririx.CDR;
using System.Collections.Generic;


namespace Welririx.CDR.Planning {
    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Create a Condition Type object based on input from UI Grid
        /// </summary>
        /// <returns>Result</returns>
        public Result OnCreateConditionType() 
        {
            // Starts as Success. Each added row is processed only while result is still a success,
            // so the first row that fails at the transaction step stops all later rows.
            Result result = Result.Success;
            try    
            {
                // The cached condition type collection gives the application type key and the
                // add-on process state used for every new row. Each component that commits is
                // appended to it.
                IConditionTypeCollection conditionTypeCollection = (IConditionTypeCollection)CompList.GetByID(m_ConditionTypeCollCompId);

                if (conditionTypeCollection == null) {
                    // Returns before the grid is read, so nothing is created.
                    return new Result ((int)CoreResult.InvalidProcessParameter,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                // Read once and applied to every row's component, so all rows added in one pass
                // share the collection's application type.
                int appTypeKey = conditionTypeCollection.ApplicationType;
                
                // This instance only gates the pass. If creation gives null, the grid is never
                // read and Success is returned. Each row then creates its own component below.
                IConditionType condTypeComp = (IConditionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionType",null,CurrentUser);
                
                if (condTypeComp != null) 
                {
                    // Only the grid's AddedRows are used here. Updated and deleted rows are
                    // handled by other handlers.
                    GridState gs = (GridState)GetControlValueContaining("gridConditionTypes");
                    
                    // An empty add is reported as an error rather than treated as a no-op.
                    if (gs == null || gs.AddedRows.Count == 0) {
                        return new Result ((int)CoreResult.InvalidProcessParameter, ResultSeverity.Error, "Could not find grid or grids added rows in control list");
                    }
                    
                    try 
                    {
                        // Every added row becomes its own component with its own transaction, so a
                        // committed row stays committed even if a later row fails.
                        foreach (GridState.GridRow gridRow in gs.AddedRows) 
                        {
                            // Once result has failed, the remaining rows are skipped, but the grid
                            // is still refreshed after the loop.
                            if (result.IsSuccess)
                            {
                                // A fresh component per row keeps property values from the
                                // previous row from carrying over.
                                condTypeComp = (IConditionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionType",null,CurrentUser);
                                
                                if (result.IsSuccess) 
                                {
                                    // Cells are routed by their column's Bind path. Formula and
                                    // process state paths are written to sub-objects directly, and
                                    // every other path goes through SetProperty.
                                    foreach (GridState.GridCell gridCell in gridRow.Cells) 
                                    {
                                        string gridBind = gridCell.Column.Bind;

                                        // EndsWith matches any Bind path ending in this segment,
                                        // and the value goes onto AddOnConditionFormula rather
                                        // than through SetProperty.
                                        if (gridBind.EndsWith("HandlerDisplayName")) {
                                            condTypeComp.AddOnConditionFormula.HandlerDisplayName = (string)gridCell.Value;
                                        }
                                        else if (gridBind.EndsWith("HandlerKey")) {
                                            // An empty cell leaves HandlerKey at its default. A
                                            // non-numeric value makes int.Parse throw, which ends
                                            // the whole loop at the inner catch, so the grid
                                            // refresh does not run.
                                            if (gridCell.Value.ToString().Length > 0) {
                                                condTypeComp.AddOnConditionFormula.HandlerKey = int.Parse(gridCell.Value.ToString());
                                            }
                                        }
                                        else if (gridBind == "AddOnProcessState.Code") {
                                            // Only the code is set here. The matching process
                                            // state is loaded from it after the duplicate check.
                                            condTypeComp.AddOnProcessState.Code = (string)gridCell.Value;
                                        }
                                        else {
                                            // The SetProperty result is overwritten by the
                                            // LoadByID call below, so a failing SetProperty does
                                            // not by itself stop the row.
                                            result = condTypeComp.SetProperty(gridBind,gridCell.Value);
                                        }
                                    }

                                    // Set the key if it is valid.
                                    if (conditionTypeCollection.AddOnProcessState > 1) {
                                        // Collection values of 1 or below are not copied and the
                                        // component keeps its own key. For example, a collection
                                        // value of 5 sets key 5, and a value of 1 leaves the key
                                        // unchanged.
                                        condTypeComp.AddOnProcessState.ProcessStateKey = conditionTypeCollection.AddOnProcessState;
                                    }

                                    // Load the Application Type which is needed to load the CodeTable for the default grid Plan Condition State.
                                    condTypeComp.ApplicationType.ApplicationTypeKey = appTypeKey;
                                    condTypeComp.ApplicationType.LoadByKey();
                                    // LoadByID serves as the duplicate check, using the code and
                                    // application type the row just set, as the message below
                                    // shows.
                                    result = condTypeComp.LoadByID();
                                    // Any outcome other than NoDataFound, including an error, is
                                    // reported as an existing type and the row is skipped. A found
                                    // record leaves result successful, so the next row still runs.
                                    // An error result makes the later rows skip.
                                    if (!result.IsNoDataFound) {
                                        OpenMessageBox("Condition type " + condTypeComp.Code + " with Application type " + condTypeComp.ApplicationType.ApplicationType + " already exists.");
                                        continue;
                                    }
                                    
                                    // With a code present, the process state is loaded under the
                                    // same application type as the condition type. Otherwise it is
                                    // cleared so it loads fresh later.
                                    if (condTypeComp.AddOnProcessState.Code.Length > 0) {
                                        condTypeComp.AddOnProcessState.ApplicationType.ApplicationTypeKey = appTypeKey;
                                        condTypeComp.AddOnProcessState.ApplicationType.LoadByKey();
                                        condTypeComp.AddOnProcessState.Load();
                                    }
                                    else {
                                        // 0008669 - Clear the list to ensure the load is called next time a load is invoked.
                                        condTypeComp.AddOnProcessState.Clear();
                                    }

                                    // Add runs only if the transaction opened. If either step
                                    // fails, the else branch rolls back.
                                    result = condTypeComp.BeginTransaction();
                                    if (result.IsSuccess)
                                        result = condTypeComp.Add(); 

                                    if (result.IsSuccess)
                                    {
                                        result = condTypeComp.CommitTransaction();
                                        
                                        if (result.IsSuccess) 
                                        {
                                            // IsClean and the collection append happen only after
                                            // a successful commit, so the cached collection holds
                                            // only rows that were saved.
                                            IsClean = true;
                                            conditionTypeCollection.Add(condTypeComp);
                                        }
                                    }
                                    else
                                    {                       
                                        // The rollback result is ignored. result keeps the Begin
                                        // or Add failure, which skips all remaining rows.
                                        condTypeComp.RollBackTransaction();
                                    }                                
                                }
                            }
                        }
                        // Clears the grid's added-row state once every row has been handled. This
                        // is skipped when an exception leaves the loop.
                        gs.Refresh(true);
                    }
                    catch (Exception e) 
                    {
                        // The exception is shown to the user, and result keeps whatever value it
                        // had before the exception, so the caller may still see Success.
                        OpenErrorBox (e);
                    }
                }
            }
            catch (Exception e) 
            {
                OpenErrorBox (e);
            }
            // Returns the outcome of the last step that ran: a commit, a failed add, or a
            // duplicate lookup.
            return result;
        }


        /// <summary>
        /// Delete a component based on input from UI Grid
        /// </summary>
        /// <returns>Result</returns>
        public Result OnDeleteInspectionType ()
        {
            // Stays Success on paths that only show a message, such as a constraint failure, so
            // the caller is not told the delete was refused.
            Result result = Result.Success;
		
            try 
            {
                // Only the first of the grid's DeletedKeys is used. One row is deleted per call.
                GridState gs = (GridState)GetControlValueContaining ("gridInspectionTypes");
                if (gs == null || gs.DeletedKeys.Count == 0) {
                    return new Result ((int)CoreResult.InvalidProcessParameter, ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                }

                // One row is deleted at a time, load the object of the selected key
                int deletedRowPK = (int)gs.DeletedKeys[0];
                // A fresh component is given the deleted row's key and loaded, so the delete works
                // on the stored record, not on grid values.
                IInspectionType inspTypeComp = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionType",null,CurrentUser);
                
                if (inspTypeComp != null) {
                    inspTypeComp.InspectionTypeKey = deletedRowPK;
                    result = inspTypeComp.LoadByKey();
                    
                    // A missing record, whether reported as a failure or as NoDataFound, goes to
                    // the "couldn't find" message in the else branch.
                    if (result.IsSuccess && result != Result.NoDataFound) 
                    {
                        // CheckCollectionConstraints returns a message text. A null, empty or
                        // single-space value means the delete may go ahead, and any other text
                        // blocks it and is shown to the user.
                        string sValidation = inspTypeComp.CheckCollectionConstraints();
                        if( null != sValidation && sValidation.Length > 0 && " "!=sValidation)
                        {
                            //#0009123 - Display validation error when delete button clicked
                            //construct a message box and show it
                            OpenMessageBox(sValidation);
                            //refresh so control doesn't cache deleted row
                            gs.Refresh(true);
                        }
                        else
                        {
                            // The same transaction name is passed to BeginTransaction,
                            // CommitTransaction and every RollBackTransaction in this method.
                            if ((result = inspTypeComp.BeginTransaction ("OnDeleteInspectionType")).IsSuccess) 
                            {
                                try 
                                {
                                    // Get the Application Type Code and the 
                                    // Inspection Type code for the inspection type that 
                                    // will be deleted to pass to the Access Group routines.
                                    string appTypeCode = inspTypeComp.ApplicationType.ApplicationType;
                                    string inspTypeCode = inspTypeComp.Code;

                                    // Delete runs inside the transaction, so a failure in the
                                    // access group steps that follow still undoes it through
                                    // rollback.
                                    result = inspTypeComp.Delete();

                                    if (result.IsSuccess)
                                    {
                                        // see if any other inspection type has the same inspection type
                                        // code before deleting the access group
                                        bool uniqueInspType = true;
                                        // The access group is shared by every inspection type with
                                        // the same code under this application type. It is kept if
                                        // any other key still uses the code. For example, deleting
                                        // key 12 with code "FIN" while key 15 also has "FIN"
                                        // leaves the group in place.
                                        foreach (IInspectionType inspType in inspTypeComp.ApplicationType.InspectionTypes)
                                        {
                                            //pass inspection type key to dont delete if other inspection type with same code and app type exist
                                            //note an inspection type key is only available after build
                                            if (inspType.Code.CompareTo(inspTypeCode) == 0 && inspType.InspectionTypeKey != deletedRowPK)
                                                uniqueInspType = false;
                                        }

                                        if (uniqueInspType)
                                        {
                                            // The group path is built from the captured codes. For
                                            // application type "BLD" and code "FIN" it becomes
                                            // "CDR/Planning/Application Types/BLD/Inspection/FIN".
                                            string groupName = "CDR/Planning/Application Types/" + appTypeCode +
                                                "/Inspection/" + inspTypeCode;

                                            // Determine if an Access Group was created for the
                                            // inspection type being deleted.
                                            // If the group was found delete it from the Access Group
                                            int groupId = CurrentUser.GetGroupId(groupName,ref result);

                                            // If GetGroupId reports failure through result, no
                                            // group is deleted and the failure rolls back the
                                            // whole inspection type delete in the else branch
                                            // below.
                                            if(result.IsSuccess) {
                                                // Created through the applet's own NewComponent
                                                // rather than ServerApplication.NewComponent, unlike
                                                // the planning components above.
                                                IAccessGroup accessGroup =(IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                                result = accessGroup.DeleteAccessGrp(groupId);
                                            }
                                        }

                                        // Commits only when both the record delete and any group
                                        // delete succeeded.
                                        if(result.IsSuccess) {
                                            result = inspTypeComp.CommitTransaction ("OnDeleteInspectionType");

                                            // The collection is looked up only after the commit.
                                            // If it is missing, the database delete stands but the
                                            // cache is left alone.
                                            IInspectionTypeCollection inspTypeCollCom = (IInspectionTypeCollection)CompList.GetByID (m_InspTypeCollCompId);
                                            if (result.IsSuccess && inspTypeCollCom != null)
                                            {
                                                IsClean = true;
                                                // Removes the deleted key from the cached collection
                                                // so it matches the database. IsClean is set just
                                                // before.
                                                result = inspTypeCollCom.RemoveByKey(deletedRowPK);
                                            }
                                        }
                                        else {
                                            // Covers a failure in the group lookup or group
                                            // delete: the record delete is undone too.
                                            inspTypeComp.RollBackTransaction ("OnDeleteInspectionType");
                                            OpenMessageBox ("Failed to delete the selected Inspection type.");
                                        }
                                    }
                                    else {
                                        // Covers a failed Delete call.
                                        inspTypeComp.RollBackTransaction ("OnDeleteInspectionType");
                                        OpenMessageBox ("Failed to delete the selected Inspection type.");
                                    }
                                } catch (Exception e) 
                                {
                                    // Any exception after BeginTransaction rolls back before the
                                    // error is shown, so no half-finished delete is committed.
                                    inspTypeComp.RollBackTransaction ("OnDeleteInspectionType");
                                    OpenErrorBox (e);
                                }
                            }
                        }
                    }
                    else {
                        // Reached when LoadByKey fails or returns NoDataFound for the deleted key.
                        OpenMessageBox ("Couldn't find the selected inspection type in the system.");
                    }
                }
            } 
            catch (Exception e) 
            {
                OpenErrorBox (e);
            }

            // Returns the last step's result. Paths that only show a message can still return
            // Success.
            return result;
        }


        /// <summary>
        /// Event handler fired when a popup window for selecting a calc ID
        /// is closed, and sets the form field value and the grid state
        /// </summary>
        /// <param name="val">the popup applet</param>
        /// <returns>the result of the operation</returns>
        public Result InspectionConditionFormulaPopupClosed(params object[] val) 
        {
            // Set from session below. It holds the ID of the control that opened the popup.
            string sessionCtrlId = "";

            IInspectionTypeCollection inspectionTypeCollCom = (IInspectionTypeCollection) CompList.GetByID (m_InspTypeCollCompId);
            Result result = Result.Success;
            // The session entry is taken out as it is read, so a later popup close cannot reuse a
            // stale control ID.
            if (VContext.Session[SessionPopupSource] != null) {
                sessionCtrlId = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Only a GridState first argument is handled. Any other argument falls through to
            // Success with no change.
            if (val != null && val.Length > 0 && val[0] is GridState) {
                GridState gs = val[0] as GridState;

                if (gs != null) {
                    if (gs.SelectedKey != null) {

                        // There is no try block in this handler, so a non-numeric selected key
                        // makes int.Parse throw out of it.
                        int selectedKey = int.Parse(gs.SelectedKey.ToString());

                        if (sessionCtrlId != null) {
                            // beginning as mentioned in  Defect ID: 0009039
                            if (selectedKey > 1) {
                                // Keys of 1 or below are ignored and the form is left unchanged.
                                // For key 7, the first selected row's "dispName" goes into the
                                // calling control and 7 goes into gcConditionKey.
                                SetControlValue(sessionCtrlId,gs.SelectedRows[0].Cells["dispName"].Value);

                                // The key is written to the row named "_EDITOR_RECORD_" in the
                                // inspection grid, so the edit handler later reads it as part of
                                // the updated row.
                                GridState gridInspectionTypes = FindGridState("gridInspectionTypes");
                                if (gridInspectionTypes != null) {
                                    gridInspectionTypes.SetCellValue("_EDITOR_RECORD_",gridInspectionTypes.Columns["gcConditionKey"], selectedKey);
                                }
                            }
                            // end as mentioned in  Defect ID: 0009039
                        }
                    }
                }
            }
            // Always returns Success. Problems such as a missing grid are passed over without
            // being reported.
            return Result.Success;
        }
        /// <summary>
        /// Event fired when the dialog button beside the add on condition field is clicked from 
        /// the application types inspection grid, launches a popup window to select a component key
        /// </summary>
        /// <returns>Result</returns>
        public Result OnInspectionConditionRule ()
        {
            Result result = Result.Success;

            // Records which control opened the popup. InspectionConditionFormulaPopupClosed reads
            // and removes this entry to know where to write the result.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // InspectionConditionFormulaPopupClosed is registered as the callback and expects the
            // popup's GridState as its first argument. The remaining arguments are passed through
            // unchanged.
            result = CallChildApplet ("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", new EventDelegate(InspectionConditionFormulaPopupClosed),
                                    true, "Welririx.CDR.Planning.PlanningApplication", "AddOnCondition", -1, "Formula Popup", 2001, 2002, 2003);

            // Returns the CallChildApplet result.
            return result;
        }

        /// <summary>
        /// Event handler fired when a popup window for selecting a calc ID
        /// is closed, and sets the form field value and the grid state
        /// </summary>
        /// <param name="val">the popup applet</param>
        /// <returns>the result of the operation</returns>
        public Result MaxInspectionConditionFormulaPopupClosed(params object[] val) 
        {
            // Set from session below, with the same read-once rule as the add-on condition
            // handler.
            string sessionCtrlId = "";
            
            IInspectionTypeCollection inspectionTypeCollCom = (IInspectionTypeCollection) CompList.GetByID (m_InspTypeCollCompId);
            Result result = Result.Success;
            // The session entry is removed so the next popup starts without it.
            if (VContext.Session[SessionPopupSource] != null) {
                sessionCtrlId = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }
          
            // Only a GridState first argument is handled. Anything else leaves the form unchanged.
            if (val != null && val.Length > 0 && val[0] is GridState) {
                GridState gs = val[0] as GridState;

                if (gs != null) {
                    if (gs.SelectedKey != null) {

                        // A non-numeric selected key makes int.Parse throw, because nothing here
                        // catches it.
                        int selectedKey = int.Parse(gs.SelectedKey.ToString());

                        if (sessionCtrlId != null) {
                            // beginning as mentioned in  Defect ID: 0009039
                            if (selectedKey > 1) {
                                // Same rule as the add-on condition popup: only keys above 1 are
                                // applied, with the first selected row's "dispName" going into the
                                // calling control.
                                SetControlValue(sessionCtrlId,gs.SelectedRows[0].Cells["dispName"].Value);
                                
                                GridState gridInspectionTypes = FindGridState("gridInspectionTypes");
                                if (gridInspectionTypes != null) {
                                    // Differs from the add-on condition handler only in the target
                                    // column: the key goes into gcMaxInspFormulaKey of the editor
                                    // record.
                                    gridInspectionTypes.SetCellValue("_EDITOR_RECORD_",gridInspectionTypes.Columns["gcMaxInspFormulaKey"], selectedKey);
                                }
                            }
                            // end as mentioned in  Defect ID: 0009039
                        }
                    }
                }
            }

            // Always returns Success.
            return Result.Success;
        }
        /// <summary>
        /// Event fired when the dialog button beside the Max Inspection Condition field is clicked from 
        /// the application types inspection grid, launches a popup window to select a component key
        /// </summary>
        /// <returns>Result</returns>
        public Result OnMaxInspConditionPopup ()
        {
            Result result = Result.Success;

            // Stores the calling control ID for MaxInspectionConditionFormulaPopupClosed to read.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            
            // Opens the same popup applet as the add-on condition button, with
            // "MaxInspectionCondition" in place of "AddOnCondition" and a different callback.
            result = CallChildApplet ("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", new EventDelegate(MaxInspectionConditionFormulaPopupClosed),
                                    true, "Welririx.CDR.Planning.PlanningApplication", "MaxInspectionCondition", -1, "Formula Popup", 2863, 2864, 2865);

            // Returns the CallChildApplet result.
            return result;
        }

        /// <summary>
        /// Event fired when the dialog button beside the Max Inspection Fee field is clicked from 
        /// the application types inspection grid, launches a popup window to select a component key
        /// </summary>
        /// <returns>Result</returns>
        public Result OnMaxInspFeePopup ()
        {
            Result result = Result.Success;

            // This FeeType component is handed to the fee popup as its argument rather than being
            // saved here.
            IFeeType feeTypeComp = (IFeeType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.FeeType",null,CurrentUser);
            if (feeTypeComp != null) {
                // Set the Application Type for the fee type component so if the NEW button
                // is clicked on the popup fee applet the correct application code table for 
                // the default plan fee status is loaded and displayed in the grid.

                IInspectionTypeCollection inspectionTypeCollCom = (IInspectionTypeCollection) CompList.GetByID(m_InspTypeCollCompId);
                // Without the collection, the fee type keeps its default application type key.
                if (inspectionTypeCollCom != null) {
                    feeTypeComp.ApplicationType.ApplicationTypeKey = inspectionTypeCollCom.ApplicationType;
                }
                
                // The session entry and the popup are both skipped when the component could not be
                // created, and Success is returned.
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                // MaxInspFeePopupClosed receives the popup's grid state when it closes.
                result = CallChildApplet ("Welririx.CDR.Planning.PlanFeeDescPopupApplet",
                                            new EventDelegate(MaxInspFeePopupClosed), feeTypeComp);
            }
            // Returns the CallChildApplet result, or Success if no popup was opened.
            return result;
        }

        /// <summary>
        /// Event handler fired when a popup window for selecting a Max Inspection Fee is closed.  
        /// Once the feetype object is returned from the popup applet, set up the Fee Type Key, 
        /// Fee Code and Fee Description data to display in the inspections data grid.
        /// </summary>
        /// <param name="val">the popup applet w/ wizard applet as parameter</param>
        /// <returns>the result of the operation</returns>
        public Result MaxInspFeePopupClosed(params object[] val) 
        {
            // Not changed below. The handler always returns Success.
            Result result = Result.Success;

            // May be null. Every write below checks for it, so a missing grid turns the handler
            // into a no-op.
            GridState gridInspectionTypes = FindGridState("gridInspectionTypes");

            IInspectionTypeCollection inspectionTypeCollCom = (IInspectionTypeCollection) CompList.GetByID(m_InspTypeCollCompId);

            // val is a Fee selection popup window

            if (val != null && val.Length > 0 && val[0] is GridState) {
                // Selected rows are copied cell by cell into three columns of the inspection
                // grid's editor record.
                GridState popupFeeGridState = val[0] as GridState;

                // With more than one selected row, later rows overwrite the same editor record
                // cells, so the last selected row wins.
                if (popupFeeGridState != null && popupFeeGridState.SelectedRows.Count > 0) {

                    foreach (GridState.GridRow gridRow in popupFeeGridState.SelectedRows) {
                        foreach (GridState.GridCell gridCell in gridRow.Cells) {
                            // Columns with no ID are skipped even if their Bind path would match.
                            if (gridCell.Column.ID != null) {
                                if (gridCell.Column.Bind.CompareTo("FeeType.FeeTypeKey") == 0) {
                                    // A non-numeric key throws. Only keys above 1 are written. For
                                    // example, key 9 sets gcFeeTypeKey to 9, and key 1 leaves it
                                    // as it was.
                                    int feeTypeKey = int.Parse((gridCell.Value).ToString());
                                    if (feeTypeKey > 1 && gridInspectionTypes != null) {
                                        gridInspectionTypes.SetCellValue("_EDITOR_RECORD_",gridInspectionTypes.Columns["gcFeeTypeKey"], feeTypeKey);
                                    }
                                }
                                else if (gridCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeDescription") == 0) {
                                    string maxInspFeeStr = (gridCell.Value).ToString();
                                    // Unlike the key, the description and the code are copied with
                                    // no range check.
                                    if (maxInspFeeStr != null  && gridInspectionTypes != null) {
                                        gridInspectionTypes.SetCellValue("_EDITOR_RECORD_",gridInspectionTypes.Columns["gcMaxInspFee"], maxInspFeeStr);
                                    }
                                }
                                else if (gridCell.Column.Bind.CompareTo("FeeType.FeeLibraryType.FeeCode") == 0) {
                                    string feeCodeStr = (gridCell.Value).ToString();
                                    if (feeCodeStr != null && gridInspectionTypes != null) {
                                        gridInspectionTypes.SetCellValue("_EDITOR_RECORD_",gridInspectionTypes.Columns["gcFeeCode"], feeCodeStr);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Always returns Success.
            return Result.Success;
        }
    
        /// <summary>
        /// Update an Application Type's Inspection components based on input from UI Grid
        /// </summary>
        /// <returns>Result</returns>
        public Result OnEditInspectionType() 
        {
            // Tracks the outcome of the rows. Rows run only while it is successful, and the
            // collection reload result is added to it at the end.
            Result result = Result.Success;
            // The fee code and description are declared outside the row loop and are only set from
            // non-empty cells. A value from one row therefore remains for later rows whose fee
            // cells are empty.
            string maxInspFeeCode = "";
            string maxInspFeeDesc = "";

            try
            {
                // The cached collection supplies the application type key and is reloaded after
                // all rows are saved.
                IInspectionTypeCollection inspectionTypeCollCom = (IInspectionTypeCollection) CompList.GetByID (m_InspTypeCollCompId);
                if (inspectionTypeCollCom == null) {
                    return new Result ((int)CoreResult.InvalidProcessParameter,ResultSeverity.Error,"Could not load Inspection Type Collection from component list.");
                }

                // Read once and applied to every row, its process state and its maximum inspection
                // fee.
                int appTypeKey = inspectionTypeCollCom.ApplicationType;
                
                // Gates the pass the same way as in the create handler. Each row gets its own
                // component below.
                IInspectionType inspTypeComp = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionType",null,CurrentUser);
                
                if (inspTypeComp != null) 
                {
                    // Only UpdatedRows are processed by this handler.
                    GridState gs = (GridState)GetControlValueContaining("gridInspectionTypes");

                    if (gs == null || gs.UpdatedRows.Count == 0) {
                        return new Result ((int)CoreResult.InvalidProcessParameter, ResultSeverity.Error, "Could not find grid or updated rows in control list");
                    }
                    
                    try 
                    {
                        // The remove flags record blank formula or fee cells so the matching
                        // sub-object can be cleared after all cells are applied.
                        bool removeCondition = false;
                        bool removeMaxInspFormula = false;
                        bool removeAssignGrpFormula = false;
                        bool removeScheduleCondFormula = false;
                        bool removeMaxInspFee = false;
                        bool checkInspCode = true;

                        // One row at a time
                        foreach (GridState.GridRow gridRow in gs.UpdatedRows) 
                        {
                            // The flags are reset for every row, so one row's blank cells do not
                            // clear anything on the next row.
                            removeCondition = false;
                            removeMaxInspFormula = false;
                            removeAssignGrpFormula = false;
                            removeScheduleCondFormula = false;
                            removeMaxInspFee = false;
                            checkInspCode = true;

                            // A failure in an earlier row's load, update or commit skips the
                            // remaining rows. The reload and refresh still run.
                            if (result.IsSuccess)
                            {
                                inspTypeComp = (IInspectionType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionType",null,CurrentUser);
                                
                                if (result.IsSuccess) 
                                {
                                    // gcKey holds the row's primary key. A non-numeric value
                                    // throws and ends the loop at the inner catch.
                                    int inspectionTypeKey = int.Parse((gridRow.Cells["gcKey"].Value).ToString());

                                    // Code, description and process state key are set on an empty
                                    // component first, so LoadByID can look for another record
                                    // with these values before the stored row is loaded.
                                    inspTypeComp.Code = (gridRow.Cells["gcType"].Value).ToString();
                                    inspTypeComp.Description = (gridRow.Cells["gcDescription"].Value).ToString();

                                    inspTypeComp.AddOnProcessState.ProcessStateKey = int.Parse((gridRow.Cells["gcProcessStateKey"].Value).ToString());
                                    inspTypeComp.ApplicationType.ApplicationTypeKey = appTypeKey;
                                    inspTypeComp.ApplicationType.LoadByKey();
                                    // If LoadByID finds a record whose key differs from the row's
                                    // key, the new values clash with another inspection type. For
                                    // example, renaming key 12 to code "FIN" while key 15 has
                                    // "FIN" shows the message and skips row 12. Finding key 12
                                    // itself lets the edit go ahead.
                                    result = inspTypeComp.LoadByID();
                                    if (!result.IsNoDataFound && inspectionTypeKey != inspTypeComp.InspectionTypeKey)
                                    {
                                        OpenMessageBox("Inspection Type already exists");
                                        checkInspCode = false;
                                    }

                                    // Skipped rows leave result as LoadByID set it, so a clash
                                    // does not stop later rows.
                                    if (checkInspCode)
                                    {
                                        // Setting the grid key and calling LoadByKey replaces the
                                        // probe values above with the stored record. The cells
                                        // below are then applied on top of it.
                                        inspTypeComp.InspectionTypeKey = inspectionTypeKey;
                                        result = inspTypeComp.LoadByKey();

                                        if (result.IsSuccess) {

                                            // Blank display names for the formulas set a remove
                                            // flag instead of a value. Keys are applied only when
                                            // their cell is non-empty.
                                            foreach (GridState.GridCell gridCell in gridRow.Cells) 
                                            {
                                                string gridBind = gridCell.Column.Bind;

                                                if (gridBind.EndsWith("AddOnConditionFormula.HandlerDisplayName")) {
                                                    if (gridCell.Value.ToString().Trim() != "")
                                                        inspTypeComp.AddOnConditionFormula.HandlerDisplayName = (string)gridCell.Value;
                                                    else
                                                        removeCondition = true;
                                                }
                                                else if (gridBind.EndsWith("AddOnConditionFormula.HandlerKey")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        inspTypeComp.AddOnConditionFormula.HandlerKey = int.Parse(gridCell.Value.ToString());
                                                    }
                                                }
                                                else if (gridBind == "AddOnProcessState.Code") {
                                                    // An empty code sets the process state key to 1, the
                                                    // same value that the checks above 1 elsewhere leave
                                                    // out.
                                                    if ((string)gridCell.Value == "") {
                                                        // The ProcessStateKey column below is not applied
                                                        // once the key is 1, so an empty code keeps key 1
                                                        // whichever column comes first.
                                                        inspTypeComp.AddOnProcessState.ProcessStateKey = 1;
                                                    } else {
                                                        inspTypeComp.AddOnProcessState.Code = (string)gridCell.Value;
                                                    }
                                                }
                                                else if (gridBind.EndsWith("MaximumInspectionFormula.HandlerKey")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        inspTypeComp.MaximumInspectionFormula.HandlerKey = int.Parse(gridCell.Value.ToString());
                                                    }
                                                }
                                                else if (gridBind.EndsWith("MaximumInspectionFormula.HandlerDisplayName")) {
                                                    if (gridCell.Value.ToString().Trim() != "")
                                                        inspTypeComp.MaximumInspectionFormula.HandlerDisplayName = (string)gridCell.Value;
                                                    else
                                                        removeMaxInspFormula = true;
                                                }
                                                else if (gridBind.EndsWith("MaximumInspectionFee.FeeTypeKey")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        inspTypeComp.MaximumInspectionFee.FeeTypeKey = int.Parse(gridCell.Value.ToString());
                                                    }
                                                }
                                                else if (gridBind.EndsWith("MaximumInspectionFee.FeeCode")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        // The fee code is also saved to maxInspFeeCode for
                                                        // the fee library lookup after the loop. An empty
                                                        // value marks the fee for clearing.
                                                        inspTypeComp.MaximumInspectionFee.FeeCode = (string)gridCell.Value;
                                                        maxInspFeeCode = (string)gridCell.Value;
                                                    }
                                                    else
                                                        removeMaxInspFee = true;
                                                }
                                                else if (gridBind.EndsWith("MaximumInspectionFee.FeeDescription")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        // The description is also saved to maxInspFeeDesc.
                                                        // An empty description clears the fee just as an
                                                        // empty code does.
                                                        inspTypeComp.MaximumInspectionFee.FeeDescription = (string)gridCell.Value;
                                                        maxInspFeeDesc = (string)gridCell.Value;
                                                    }
                                                    else
                                                        removeMaxInspFee = true;
                                                }
                                                else if (gridBind.EndsWith("AssignmentGroupFormula.HandlerDisplayName")) {
                                                    if (gridCell.Value.ToString().Trim() != "")
                                                        inspTypeComp.AssignmentGroupFormula.HandlerDisplayName = (string)gridCell.Value;
                                                    else
                                                        removeAssignGrpFormula = true;
                                                }
                                                else if (gridBind.EndsWith("AssignmentGroupFormula.HandlerKey")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        inspTypeComp.AssignmentGroupFormula.HandlerKey = int.Parse(gridCell.Value.ToString());
                                                    }
                                                }
                                                else if (gridBind.EndsWith("ScheduleConditionFormula.HandlerDisplayName")) {
                                                    if (gridCell.Value.ToString().Trim() != "")
                                                        inspTypeComp.ScheduleConditionFormula.HandlerDisplayName = (string)gridCell.Value;
                                                    else
                                                        removeScheduleCondFormula = true;
                                                }
                                                else if (gridBind.EndsWith("ScheduleConditionFormula.HandlerKey")) {
                                                    if (gridCell.Value.ToString().Length > 0) {
                                                        inspTypeComp.ScheduleConditionFormula.HandlerKey = int.Parse(gridCell.Value.ToString());
                                                    }
                                                }
                                                else if (gridBind.EndsWith("AddOnProcessState.ProcessStateKey")) { 
                                                    // The cell value is applied only when the key is not
                                                    // 1 and the cell is non-empty.
                                                    if (inspTypeComp.AddOnProcessState.ProcessStateKey != 1 && gridCell.Value.ToString().Length > 0) {
                                                        inspTypeComp.AddOnProcessState.ProcessStateKey = int.Parse(gridCell.Value.ToString());
                                                    }
                                                }
                                                else {
                                                    // SetProperty's result is not checked for these
                                                    // remaining columns.
                                                    inspTypeComp.SetProperty(gridBind,gridCell.Value);
                                                }
                                            }

                                            // Clears run after all cells are applied, so the
                                            // column order cannot undo a clear.
                                            if (removeAssignGrpFormula) {
                                                inspTypeComp.AssignmentGroupFormula.Clear();
                                            }

                                            if (removeScheduleCondFormula) {
                                                inspTypeComp.ScheduleConditionFormula.Clear();
                                            }

                                            // Reload the add on process state in case the Code was changed
                                            if (inspTypeComp.AddOnProcessState.Code.Length > 0) {
                                                // When a code is present, the process state is
                                                // reloaded under the collection's application type.
                                                // The two load results are combined with +=.
                                                inspTypeComp.AddOnProcessState.ApplicationType.ApplicationTypeKey = appTypeKey;
                                                result = inspTypeComp.AddOnProcessState.ApplicationType.LoadByKey();
                                                // If the combined result equals NoDataFound, the
                                                // process state key is set to -1.
                                                result += inspTypeComp.AddOnProcessState.Load();
                                                // Tests for 0008791 
                                                if (result == Result.NoDataFound)
                                                    inspTypeComp.AddOnProcessState.ProcessStateKey = -1;
                                            }
                                            else {
                                                // 0008669 - Clear the list to ensure the load is called next time a load is invoked.
                                                inspTypeComp.AddOnProcessState.Clear();
                                            }


                                            // The fee is resolved only when both code and
                                            // description are known, possibly from an earlier row.
                                            // The library type is set to the Planning product
                                            // family with key 0 and loaded by code and
                                            // description, and then the fee itself is loaded by
                                            // ID.
                                            if (maxInspFeeCode.Length > 0 && maxInspFeeDesc.Length > 0) {
                                                inspTypeComp.MaximumInspectionFee.ApplicationType.ApplicationTypeKey = appTypeKey;
                                                inspTypeComp.MaximumInspectionFee.ApplicationType.LoadByKey();
                                                inspTypeComp.MaximumInspectionFee.FeeLibraryType.CDRProductFamily =  CDRProductFamily.Planning;
                                                inspTypeComp.MaximumInspectionFee.FeeLibraryType.FeeCode = maxInspFeeCode;
                                                inspTypeComp.MaximumInspectionFee.FeeLibraryType.FeeDescription = maxInspFeeDesc;
                                                inspTypeComp.MaximumInspectionFee.FeeLibraryType.FeeTypeKey = 0;
                                                inspTypeComp.MaximumInspectionFee.FeeLibraryType.LoadByID();
                                                inspTypeComp.MaximumInspectionFee.LoadByID();
                                            }

                                            // This clear, and the two after it, run after the fee
                                            // lookup. A blank fee cell therefore clears the fee
                                            // even if the lookup above loaded one.
                                            if (removeCondition){
                                                inspTypeComp.AddOnConditionFormula.Clear();
                                            }

                                            if (removeMaxInspFormula){
                                                inspTypeComp.MaximumInspectionFormula.Clear();
                                            }

                                            if (removeMaxInspFee){
                                                inspTypeComp.MaximumInspectionFee.Clear();
                                            }

                                            // A separate transaction for each row. The access
                                            // group update and the record update commit or roll
                                            // back together.
                                            result = inspTypeComp.BeginTransaction("OnEditInspectionType");

                                            if (result.IsSuccess)
                                            {
                                                // Passed by ref, so UpdateInspectionTypeAccessGroup
                                                // may replace the component the later Update call
                                                // uses.
                                                result = UpdateInspectionTypeAccessGroup(ref inspTypeComp);

                                                if (result.IsSuccess)
                                                {
                                                    result = inspTypeComp.Update();

                                                    if (result.IsSuccess)
                                                    {
                                                        // IsClean is set as soon as Update succeeds, before
                                                        // the commit result is known.
                                                        IsClean = true;
                                                        result = inspTypeComp.CommitTransaction("OnEditInspectionType");
                                                    }
                                                    else
                                                    {
                                                        // The rollback result is added to the Update failure
                                                        // with +=, so both are reported.
                                                        result += inspTypeComp.RollBackTransaction("OnEditInspectionType");
                                                    }
                                                }
                                                else
                                                {
                                                    // Covers a failed access group update. Update is
                                                    // never called in this case.
                                                    result += inspTypeComp.RollBackTransaction("OnEditInspectionType");
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The collection is reloaded from storage rather than patched row by row,
                        // and the grid drops its updated-row state. Both are skipped if an
                        // exception leaves the loop.
                        result += inspectionTypeCollCom.Load();
                        gs.Refresh(true);
                    }
                    catch (Exception e) 
                    {
                        // The exception is shown, and result keeps its last value.
                        OpenErrorBox (e);
                    }
                }
            }
            catch (Exception e) 
            {
                OpenErrorBox (e);
            }
            // Returns the combined outcome of the last row and the collection reload.
            return result;
        }

        /// <summary>
        /// Event handler fired when a popup window for selecting a calc ID
        /// is closed, and sets the form field value and the grid state
        /// </summary>
        /// <param name="val">the popup applet</param>
        /// <returns>the result of the operation</returns>
        public Result ReviewConditionFormulaPopupClosed(params object[] val) 
        {
            IReviewTypeCollection reviewTypeCollCom = (IReviewTypeCollection) CompList.GetByID (m_ReviewTypeCollCompId);
            // Not changed below. The handler always returns Success.
            Result result = Result.Success;

            string sessionCtrlId = "";
            // The session entry is read once and removed, as in the inspection popup handlers.
            if (VContext.Session[SessionPopupSource] != null) {
                sessionCtrlId = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            // Only a GridState first argument is handled. Any other argument leaves the review
            // grid unchanged.
            if (val != null && val.Length > 0 && val[0] is GridState) {
                GridState gs = val[0] as GridState;

                if (gs != null) {
                    if (gs.SelectedKey != null) {

                        // A non-numeric selected key makes int.Parse throw out of this handler.
                        int selectedKey = int.Parse(gs.SelectedKey.ToString());

                        if (sessionCtrlId != null) {
                            // beginning as mentioned in  Defect ID: 0009039
                            if (selectedKey > 1) {
                                // Only keys above 1 are applied. The display text comes from the
                                // cell found by GetByInternalColumnID("FormulaName"), not the
                                // "dispName" cell used by the inspection popups.
                                SetControlValue(sessionCtrlId, gs.SelectedRows[0].Cells.GetByInternalColumnID("FormulaName").Value);

                                // The key goes into gcConditionKey of the review grid's editor
                                // record rather than the inspection grid's.
                                GridState gridReviewTypes = FindGridState("gridReviewTypes");
                                if (gridReviewTypes != null) {
                                    gridReviewTypes.SetCellValue("_EDITOR_RECORD_",gridReviewTypes.Columns["gcConditionKey"], selectedKey);
                                }
                            }
                            // end as mentioned in  Defect ID: 0009039
                        }

                    }
                }
            }
            // Always returns Success.
            return Result.Success;
        }




        /// <summary>
        /// Event fired when the dialog button beside the add on condition field is clicked from 
        /// the application types review grid, launches a popup window to select a component key
        /// </summary>
        /// <returns>Result</returns>
        public Result OnReviewConditionRule ()
        {
            Result result = Result.Success;

            // Records the calling control for ReviewConditionFormulaPopupClosed to read and
            // remove.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            // The same popup applet and "AddOnCondition" argument as the inspection condition
            // button, with the review callback and different trailing arguments.
            result = CallChildApplet ("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", new EventDelegate(ReviewConditionFormulaPopupClosed),
                                    true, "Welririx.CDR.Planning.PlanningApplication", "AddOnCondition", -1, "Formula Popup", 1871, 1872, 1873);

            // Returns the CallChildApplet result.
            return result;
        }


    }
}
