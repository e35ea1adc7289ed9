/*
 * Maintains plan fee groups and the links between inspection or review types and code violation
 * groups. Business components live in CompList under the m_ ID fields; handlers fetch them from
 * there or create them with NewComponent. Each popup is opened with CallChildApplet and a callback
 * delegate. The opener stores the calling control ID in Session under SessionPopupSource, and the
 * matching Closed method reads and removes it. The grid Add and Update handlers take one grid row
 * and run inside a component transaction, then reload the collection for the "AppTypeKey" state
 * value and refresh the grid.
 */
using System;
using Welririx.CDR.CDRCommonApplet;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanProcessManagerApplet.
	/// </summary>
	public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
	{
		#region Fee Schedule Maintenance

        /// <summary>
        /// Saves the fee group held in CompList under m_FeeGroup and, once committed, swaps its
        /// tree node for a new one built by AddFeeGroupTreeCommands. It returns Success without
        /// doing anything when the tree has no selection state, and Success with no save when the
        /// group is not found. Otherwise it returns the result of Update. An exception shows an
        /// error box and returns whatever result held at that point.
        /// </summary>
        public Result UpdateFeeGroup()
        {
            Result result = Result.Success;

            try
            {
                // The tree's ActionNodeId names the node to delete after a successful save, so the
                // tree state must be read before anything else is done.
                TreeSelectionState TreeState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (TreeState == null) 
                {
                    return result;
                }

                string actionNodeID = TreeState.ActionNodeId; 

                IFeeGroup group = (IFeeGroup)CompList.GetByID(m_FeeGroup);
                if (group != null) 
                {
                    // The transaction is opened before Update so that a failed update can be
                    // rolled back in the else branch instead of being left applied.
                    group.BeginTransaction();
                    result = group.Update();
                    if (result.IsSuccess) 
                    {
                        group.CommitTransaction();
                        // The old node is deleted only after the commit, so a failed update leaves
                        // the tree unchanged.
                        Page.AddCommand(new Welririx.UI.Web.Controls.CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, actionNodeID));

                        string parDisp = "";

                        // The node label joins code and description when a description exists. For
                        // example, code "FG1" with description "Permit fees" gives "FG1 - Permit
                        // fees", and an empty description gives just "FG1".
                        if(group.Description.Length > 0)
                        {
                            parDisp = group.Code + " - " + group.Description;
                        }
                        else
                        {
                            parDisp = group.Code;
                        }

                        this.AddFeeGroupTreeCommands(parDisp, group.Code);

                        // IsClean is set only on the committed path; the rollback path leaves it
                        // as it was.
                        this.IsClean = true;
                    } 
                    else 
                    {
                        group.RollBackTransaction();
                        OpenMessageBox("Failed to update the fee group");
                    }
                }

                // CurrentPage is written on both the success and failure paths, and
                // GetFeeTypeClass later compares this state value against page names.
                SaveStateValue("CurrentPage", "PlanFeeScheduleTree.aspx");
            }
            catch (Exception ex) 
            {
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// Maps the "CurrentPage" state value to a fee class by exact CompareTo equality with four
        /// page names. Any other page, including the "PlanFeeScheduleTree.aspx" stored by
        /// UpdateFeeGroup, leaves the class at 0, the enum's default value.
        /// </summary>
        private ApplicationFeeType GetFeeTypeClass()
        {
            ApplicationFeeType feeClass = 0;
            String currentpage = (String)GetStateValue("CurrentPage");

            if (currentpage.CompareTo("PlanFeeStandard.aspx") == 0)
            {
                feeClass = ApplicationFeeType.FlatFee;
            }
            else if (currentpage.CompareTo("PlanFeeAtCost.aspx") == 0)
            {
                feeClass = ApplicationFeeType.AtCost;
            }
            else if (currentpage.CompareTo("PlanFeeInitialDeposit.aspx") == 0)
            {
                feeClass = ApplicationFeeType.InitialDeposit;
            }
            else if (currentpage.CompareTo("PlanFeeAdditionalDeposit.aspx") == 0)
            {
                feeClass = ApplicationFeeType.AdditionalDeposit;
            }
            return feeClass;           

        }

        /// <summary>
        /// Opens the fee library popup for the Planning family. It passes the fee class derived
        /// from the current page plus the text now in the fee code and description boxes. When the
        /// popup closes, OnFeeLibraryPopupClosed is invoked; this method returns whatever
        /// CallChildApplet returns.
        /// </summary>
        public Result OnFeeLibraryPopup()
        {
            Result result = Result.Success;
            string feeCode = "";
            string feeDescription = "";
            ApplicationFeeType feeClass = 0;

            feeClass = GetFeeTypeClass();

            // Both values are cast to string, so each matching control is expected to hold a
            // string value.
            feeCode = (string)GetControlValContaining("ebFeeCode");
            feeDescription = (string)GetControlValContaining("ebFeeDescription");            

            result = CallChildApplet("Welririx.CDR.FeeLibraryPopupApplet",
                                                       new EventDelegate(OnFeeLibraryPopupClosed),
                                                       CDRProductFamily.Planning,
                                                       feeClass, feeCode, feeDescription);

            return result;
        }

        /// <summary>
        /// Receives the popup's GridState as the first argument. It loads the selected fee library
        /// record, copies its code and description into the edit boxes, and attaches it to the fee
        /// type component. For an AtCost fee it also calls SwapAtCostSetup. With no grid state or
        /// no selected key, only the session popup source is cleared and Success is returned.
        /// </summary>
        public Result OnFeeLibraryPopupClosed(params object[] val)
        {
            Result result = Result.Success;

            Welririx.CDR.IFeeType feeTypeLib = (Welririx.CDR.IFeeType)CompList.GetByID(m_FeeTypeLib);
            IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);


            // The popup-source session entry is removed here so a later popup callback does not
            // find a stale value.
            if (VContext.Session[SessionPopupSource] != null) 
            {
                String popupSrc = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            if (val != null && val.Length > 0 && val[0] is GridState) 
            {
                GridState g = val[0] as GridState;
                if (g != null && g.SelectedKey != null) 
                {
                    // The selected key is parsed through its string form. A key of 42, for
                    // example, sets FeeTypeKey to 42 before LoadByKey reads that library record.
                    feeTypeLib.FeeTypeKey = Int32.Parse(g.SelectedKey.ToString());
                    feeTypeLib.LoadByKey();

                    // Results are combined with +=, and the description is written only when
                    // writing the code succeeded.
                    result += SetControlValue("ebFeeCode", feeTypeLib.FeeCode);

                    if(result.IsSuccess)
                    {
                        result += SetControlValue("ebFeeDescription", feeTypeLib.FeeDescription); 
                    }

                    // The library record is attached to the fee type even when a control write
                    // failed, because this line sits outside the IsSuccess check.
                    feeType.FeeLibraryType = feeTypeLib;

                    // The AtCost check reads FeeClass from the fee type component itself, not from
                    // the current page name.
                    if(feeType.FeeClass == ApplicationFeeType.AtCost)
                    {
                        result += SwapAtCostSetup();
                    }                    
                }
            }

            return result;
        }

        #endregion
        #region Code Violation Group

        /// <summary>
        /// Opens up Inspection type popup
        /// </summary>
        /// <returns>Success flag</returns>   
        public Result CVInspTypePopup()
        {
            // The result stays Success when the application type component is missing; the user
            // only sees a message box.
            Result result = Result.Success;

            // The application type in CompList supplies the key that the popup receives, along
            // with the true flag.
            IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            if (appType != null)
            {
                int appTypeKey = appType.ApplicationTypeKey;
                //CDRCommon sessions
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                // CVInspTypePopupClosed is registered as the callback and depends on the session
                // entry set just above to know which control to fill.
                result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionTypePopupApplet",
                                                    new EventDelegate(CVInspTypePopupClosed), true, appTypeKey);
            }
            else
            {
                OpenMessageBox("Unable to load ApplicationType component.");
            }
            return result;
        }

        /// <summary>
        /// This method will be called when InspTypePopup applet closed
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result CVInspTypePopupClosed(params object[] info)
        {
            // The callback acts only when the popup returned a GridState and the session still
            // holds the source control ID stored by CVInspTypePopup. In every other case it
            // returns Success with no effect.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string callBackCtrlID = (string)VContext.Session[SessionPopupSource];
                // Removing the entry right after reading it means a repeated callback in the same
                // session falls through and does nothing.
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;

                if (gs != null)
                {
                    // There are two modes. With selected rows, the link component is filled from
                    // the row cells; with no selected rows but a SelectedKey, that key is written
                    // straight into the calling control.
                    if (gs.SelectedRows.Count > 0)
                    {
                        // The link component already in CompList is reused when present; otherwise
                        // a new one is created for the current user.
                        IInspectionTypeCodeViolationGroup insCvGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
                        if (insCvGroup == null) insCvGroup = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroup",
                            base.CurrentUser);
                        if (insCvGroup != null)
                        {
                            // clear out any prior values                            
                            insCvGroup.Clear();
                            // For each selected row, the "InspectionType.Code" cell fills the
                            // calling control only when that control's ID ends with "gcInspType".
                            // Any cell whose bind ends with "TypeKey" sets the inspection type key
                            // instead. With several rows, each key overwrites the last, so the
                            // final row's key is the one kept.
                            foreach (GridState.GridRow gr in gs.SelectedRows)
                            {
                                foreach (GridState.GridCell gc in gr.Cells)
                                {
                                    if (gc.Column.ID != null)
                                    {
                                        if (gc.Column.Bind.CompareTo("InspectionType.Code") == 0 &&
                                            callBackCtrlID.EndsWith("gcInspType"))
                                        {
                                            SetControlValue(callBackCtrlID, gc.Value.ToString());
                                        }
                                        else if (gc.Column.Bind.EndsWith("TypeKey"))
                                        {
                                            // The cell value is parsed through its string form; a
                                            // cell holding 17 sets InspectionTypeKey to 17. The
                                            // component is then registered in CompList so
                                            // InspCVGrpAdd and InspCVGrpUpdate can pick it up.
                                            insCvGroup.InspectionType.InspectionTypeKey = int.Parse(gc.Value.ToString());
                                            //add to session
                                            CompList.Add(insCvGroup, m_InspTypeCVGroupId);
                                        }
                                    }
                                }

                            }
                        }
                        else OpenMessageBox("Could not load InspectionTypeCodeViolationGroup component.");
                    }
                    else if (gs.SelectedKey != null)
                    {
                        // Only this path can return a non-Success result, namely the result of
                        // SetControlValue; every other path returns Success.
                        return SetControlValue(callBackCtrlID, Converter.CastToString(gs.SelectedKey));
                    }
                }

            }
            return Result.Success;

        }

        /// <summary>
        /// Bound to the addition of a row in the grid.        
        /// </summary>
        /// <returns>Usually success result flag, unless multiple value properties fail in the addition</returns>
        public Result InspCVGrpAdd()
        {
            // Handles one added row of grInspTypeCVGrps. It copies the dates and inspection type
            // code into the link component and validates the type against the application type in
            // state. It then loads the code violation group by code to confirm it exists, and adds
            // the link only when no link for that type and group already exists. The transaction
            // is then committed or rolled back, and the collection and grid are reloaded.
            Result result = Result.Success;
            // As in the popup callback, the link component in CompList is used when present, so a
            // key set there by CVInspTypePopupClosed is still on it here.
            IInspectionTypeCodeViolationGroup insCvGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
            if (insCvGroup == null) insCvGroup = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroup",
                    base.CurrentUser);
            IInspectionTypeCodeViolationGroupCollection insCvGroupColl = (IInspectionTypeCodeViolationGroupCollection)
                CompList.GetByID(m_InspTypeCVGroupCollId);
            ICodeViolationGroup cvGroup = (ICodeViolationGroup)NewComponent("Welririx.CDR.Planning.CodeViolationGroup",
                    CurrentUser);

            // All three components are required; if any is missing, a message is shown and Success
            // is returned.
            if (insCvGroup != null && insCvGroupColl != null && cvGroup != null)
            {
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                int typeKey = insCvGroup.InspectionType.InspectionTypeKey;

                try
                {
                    GridState grState = (GridState)(GetControlValueContaining("grInspTypeCVGrps"));
                    // Exactly one added row is accepted; zero or several rows show a message, and
                    // nothing is saved.
                    if (grState != null && grState.AddedRows.Count == 1)
                    {
                        // The transaction is opened on the link component before any property is
                        // set, so the Add below can be rolled back.
                        insCvGroup.BeginTransaction();
                        try
                        {
                            string bind;
                            foreach (GridState.GridRow gr in grState.AddedRows)
                            {
                                bind = gr.Cells["gcEffDate"].Column.Bind;
                                // Each column's Bind names the property that SetProperty writes.
                                // The two date results are added together, so a failure on either
                                // date keeps validation from running.
                                result = insCvGroup.SetProperty(bind, gr.Cells["gcEffDate"].Value);
                                bind = gr.Cells["gcExpDate"].Column.Bind;
                                result += insCvGroup.SetProperty(bind, gr.Cells["gcExpDate"].Value);
                                insCvGroup.InspectionType.Code = (string)gr.Cells["gcInspType"].Value;
                                // The application type key from state is set on the inspection
                                // type before validation so the type lookup is scoped to that
                                // application type.
                                insCvGroup.InspectionType.ApplicationType.ApplicationTypeKey = appTypeKey;
                                // When the new InspectionType component is created, the variable
                                // is then pointed at the link's own InspectionType, so validation
                                // works on that object and may replace it through the ref
                                // parameter.
                                IInspectionType inspType = (IInspectionType)ServerApplication.NewComponent
                                    ("Welririx.CDR.Planning.InspectionType", null, CurrentUser);
                                if (inspType != null)
                                {
                                    inspType = insCvGroup.InspectionType;
                                }
                                if (result.IsSuccess)
                                    result = ValidateInspectionType(ref inspType, insCvGroup.InspectionType.ApplicationType, false, "");
                                // On no data found the user is told why; otherwise the validated
                                // instance is placed back on the link component.
                                if (result.IsNoDataFound)
                                {
                                    OpenMessageBox("Unable to find " + (string)gr.Cells["gcInspType"].Value + " Inspection type in this Application type. Or Inspection Type is expired.");
                                }
                                else
                                {
                                    insCvGroup.InspectionType = inspType;
                                }
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    cvGroup.Code = (string)gr.Cells["gcCVGrp"].Value;
                                    // Loading by code checks that the group exists; a result that
                                    // is successful but IsNoDataFound means no group has that
                                    // code.
                                    result = cvGroup.Load();
                                    if (result.IsSuccess && result.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find Code Violation Group " + (string)gr.Cells["gcCVGrp"].Value + ".");
                                    }
                                    else if (result.IsSuccess)
                                    {
                                        insCvGroup.CodeViolationGroup.Code = (string)gr.Cells["gcCVGrp"].Value;
                                        // The duplicate check uses the validated inspection type
                                        // key and the group code. A key of 0 means no such link
                                        // exists yet, so Add may run; any other key means the
                                        // pairing is already stored.
                                        int linkKey = GetInspLinkGroupKey(insCvGroup.InspectionType.InspectionTypeKey, insCvGroup.CodeViolationGroup.Code);
                                        if (linkKey == 0)
                                        {
                                            result = insCvGroup.Add();
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to add Inspsection Type. The Inspection Type " + (string)gr.Cells["gcInspType"].Value +
                                                " already exist in Code Violation Group " + (string)gr.Cells["gcCVGrp"].Value + ".");
                                        }
                                    }
                                }
                            }

                            // The commit happens only when the final result is successful with
                            // data; a failed or not-found result rolls back everything done since
                            // BeginTransaction.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                insCvGroup.CommitTransaction();
                            }
                            else
                            {
                                insCvGroup.RollBackTransaction();
                            }
                            // The collection is reloaded for the application type and the grid is
                            // refreshed whether the transaction was committed or rolled back.
                            insCvGroupColl.Clear();
                            insCvGroupColl.LoadByAppType(appTypeKey);
                            grState.Refresh(true);
                        }
                        catch (Exception exp2)
                        {
                            // Exceptions thrown inside the transaction roll it back here; the
                            // outer catch handles failures that happen before the transaction
                            // opens, such as reading the grid state.
                            insCvGroup.RollBackTransaction();
                            OpenErrorBox(exp2);
                        }
                    }
                    else OpenMessageBox("Unable to find grid or rows to add to grid.");
                }
                catch (Exception exp)
                {
                    OpenErrorBox(exp);
                }
                // The link component is cleared after every attempt, so neither this row's values
                // nor a key left by the popup callback carry into the next call.
                insCvGroup.Clear();
            }
            else OpenMessageBox("Unable to load all components.");
            return result;
        }

        /// <summary>
        /// Bound to the update of a row in the grid.        
        /// </summary>
        /// <returns>Usually success result flag, unless multiple value properties fail in the addition</returns>
        public Result InspCVGrpUpdate()
        {
            // Works like InspCVGrpAdd but for one updated row. The stored link is first reloaded
            // by the row's gcKey, and the duplicate check also accepts the row's own key. The
            // result of CommitTransaction becomes the returned result.
            Result result = Result.Success;
            IInspectionTypeCodeViolationGroup insCvGroup = (IInspectionTypeCodeViolationGroup)CompList.GetByID(m_InspTypeCVGroupId);
            if (insCvGroup == null) insCvGroup = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroup",
                    base.CurrentUser);
            IInspectionTypeCodeViolationGroupCollection insCvGroupColl = (IInspectionTypeCodeViolationGroupCollection)
                CompList.GetByID(m_InspTypeCVGroupCollId);
            ICodeViolationGroup cvGroup = (ICodeViolationGroup)NewComponent("Welririx.CDR.Planning.CodeViolationGroup",
                    CurrentUser);

            if (insCvGroup != null && insCvGroupColl != null && cvGroup != null)
            {
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                int typeKey = insCvGroup.InspectionType.InspectionTypeKey;

                try
                {
                    GridState grState = (GridState)(GetControlValueContaining("grInspTypeCVGrps"));

                    // Exactly one updated row is required; any other count shows a message, and
                    // nothing is saved.
                    if (grState != null && grState.UpdatedRows.Count == 1)
                    {                        
                        insCvGroup.BeginTransaction();
                        try
                        {
                            string bind;
                            foreach (GridState.GridRow gr in grState.UpdatedRows)
                            {
                                // The component is cleared, given the row's key, and loaded, so
                                // the edited values are applied on top of the stored record. The
                                // SetProperty result is overwritten by the result of Load.
                                insCvGroup.Clear();
                                bind = gr.Cells["gcKey"].Column.Bind;
                                result = insCvGroup.SetProperty(bind, gr.Cells["gcKey"].Value);
                                result = insCvGroup.Load();
                                // A key with no stored record shows "Record not found." and leaves
                                // result as not-found, which leads to the rollback below.
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    bind = gr.Cells["gcEffDate"].Column.Bind;
                                    result = insCvGroup.SetProperty(bind, gr.Cells["gcEffDate"].Value);
                                    bind = gr.Cells["gcExpDate"].Column.Bind;
                                    result += insCvGroup.SetProperty(bind, gr.Cells["gcExpDate"].Value);
                                    insCvGroup.InspectionType.Code = (string)gr.Cells["gcInspType"].Value;
                                    insCvGroup.InspectionType.ApplicationType.ApplicationTypeKey = appTypeKey;
                                    IInspectionType inspType = (IInspectionType)ServerApplication.NewComponent
                                        ("Welririx.CDR.Planning.InspectionType", null, CurrentUser);
                                    if (inspType != null)
                                    {
                                        inspType = insCvGroup.InspectionType;
                                    }
                                    if (result.IsSuccess)
                                        result = ValidateInspectionType(ref inspType, insCvGroup.InspectionType.ApplicationType, false, "");
                                    if (result.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find " + (string)gr.Cells["gcInspType"].Value + " Inspection type in this Application type. Or Inspection Type is expired.");
                                    }
                                    else
                                    {
                                        // The validated instance replaces the link's inspection
                                        // type unless validation reported no data found.
                                        insCvGroup.InspectionType = inspType;
                                    }
                                    if (result.IsSuccess && !result.IsNoDataFound)
                                    {
                                        cvGroup.Code = (string)gr.Cells["gcCVGrp"].Value;
                                        // The code violation group must load with data before the
                                        // link may point to it.
                                        result = cvGroup.Load();
                                        if (result.IsSuccess && result.IsNoDataFound)
                                        {
                                            OpenMessageBox("Unable to find Code Violation Group " + (string)gr.Cells["gcCVGrp"].Value + ".");
                                        }
                                        else if (result.IsSuccess)
                                        {
                                            insCvGroup.CodeViolationGroup.Code = (string)gr.Cells["gcCVGrp"].Value;
                                            int linkKey = GetInspLinkGroupKey(insCvGroup.InspectionType.InspectionTypeKey, insCvGroup.CodeViolationGroup.Code);
                                            // For example, when editing the row with gcKey 12, a
                                            // found link key of 12 (the row itself) or 0 (no
                                            // existing link) lets Update run. A key of 15 means
                                            // another row already holds that type and group
                                            // pairing, and the update is refused. The cell value
                                            // is unboxed with an int cast.
                                            if (linkKey == (int)gr.Cells["gcKey"].Value || linkKey == 0)
                                            {
                                                result = insCvGroup.Update();
                                            }
                                            else
                                            {
                                                OpenMessageBox("Unable to update Inspsection Type. The Inspection Type " + (string)gr.Cells["gcInspType"].Value +
                                                    " already exist in Code Violation Group " + (string)gr.Cells["gcCVGrp"].Value + ".");
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    OpenMessageBox("Record not found.");
                                }
                            }
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                // Unlike the add handler, the commit's own result is returned, so
                                // a failed commit reaches the caller.
                                result = insCvGroup.CommitTransaction();
                            }
                            else
                            {
                                insCvGroup.RollBackTransaction();
                            }
                            // The reload and refresh run after both commit and rollback, so the
                            // grid shows what is stored.
                            insCvGroupColl.Clear();
                            insCvGroupColl.LoadByAppType(appTypeKey);
                            grState.Refresh(true);
                        }
                        catch (Exception exp2)
                        {
                            // An exception inside the transaction rolls it back and is shown to
                            // the user; the result keeps its last value.
                            insCvGroup.RollBackTransaction();
                            OpenErrorBox(exp2);
                        }
                    }
                    else OpenMessageBox("Unable to find grid, or row to add to grid.");
                }
                catch (Exception exp)
                {
                    OpenErrorBox(exp);
                }
                // The link component is cleared after the attempt, as in the add handler.
                insCvGroup.Clear();
            }
            else OpenMessageBox("Unable to load all components.");
            return result;
        }

        public int GetInspLinkGroupKey(int typeKey, string cvGroup)
        {
            // A fresh link component is filled with the group code and inspection type key, then
            // LoadByID looks up a stored link for that pair. Its key is returned, and the add and
            // update handlers treat 0 as no existing link.
            IInspectionTypeCodeViolationGroup insCvGroup = (IInspectionTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroup",
                   CurrentUser);
            insCvGroup.CodeViolationGroup.Code = cvGroup;
            // Each sub-object is assigned back to its own property after being edited, so the
            // property setter runs with the edited object before LoadByID.
            insCvGroup.CodeViolationGroup = insCvGroup.CodeViolationGroup;
            insCvGroup.InspectionType.InspectionTypeKey = typeKey;
            insCvGroup.InspectionType = insCvGroup.InspectionType;
            insCvGroup.LoadByID();
            return insCvGroup.InspectionTypeCodeViolationGroupKey;
        }

        /// <summary>
        /// Opens up Review type popup
        /// </summary>
        /// <returns>Success flag</returns>   
        public Result CVReviewTypePopup()
        {
            // Mirrors CVInspTypePopup for review types: the calling control ID is stored in the
            // session, and the review type popup opens with CVReviewTypePopupClosed as its
            // callback.
            Result result = Result.Success;

            // A missing application type component leaves the result as Success; the user only
            // sees a message box.
            IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            if (appType != null)
            {
                int appTypeKey = appType.ApplicationTypeKey;
                //CDRCommon sessions
                VContext.Session[SessionPopupSource] = VContext.SourceID;

                result = CallChildApplet("Welririx.CDR.Planning.PlanReviewTypePopupApplet",
                                                    new EventDelegate(CVReviewTypePopupClosed), true, appTypeKey);
            }
            else
            {
                OpenMessageBox("Unable to load ApplicationType component.");
            }
            return result;
        }

        /// <summary>
        /// This method will be called when ReviewTypePopup applet closed
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public Result CVReviewTypePopupClosed(params object[] info)
        {
            // The guard matches the inspection callback: a GridState must be returned and the
            // session must still hold the source control ID stored by CVReviewTypePopup.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                string callBackCtrlID = (string)VContext.Session[SessionPopupSource];
                // The session entry is removed once it is read, so only the first callback after
                // the popup acts.
                VContext.Session.Remove(SessionPopupSource);

                GridState gs = info[0] as GridState;

                if (gs != null)
                {
                    if (gs.SelectedRows.Count > 0)
                    {
                        // The review link component is taken from CompList when present; otherwise
                        // a new one is created.
                        IReviewTypeCodeViolationGroup revCvGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
                        if (revCvGroup == null) revCvGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroup",
                            base.CurrentUser);
                        if (revCvGroup != null)
                        {
                            // clear out any prior values                            
                            revCvGroup.Clear();
                            // For each selected row, the "ReviewType.Code" cell fills the calling
                            // control only when its ID ends with "gcReviewType". Each "TypeKey"
                            // cell overwrites the review type key, so the last row processed wins.
                            foreach (GridState.GridRow gr in gs.SelectedRows)
                            {
                                foreach (GridState.GridCell gc in gr.Cells)
                                {
                                    if (gc.Column.ID != null)
                                    {
                                        if (gc.Column.Bind.CompareTo("ReviewType.Code") == 0 &&
                                            callBackCtrlID.EndsWith("gcReviewType"))
                                        {
                                            SetControlValue(callBackCtrlID, gc.Value.ToString());
                                        }
                                        else if (gc.Column.Bind.EndsWith("TypeKey"))
                                        {
                                            // The component is registered in CompList after the
                                            // key is set, so ReviewCVGrpAdd finds it with that
                                            // key.
                                            revCvGroup.ReviewType.ReviewTypeKey = int.Parse(gc.Value.ToString());
                                            //add to session
                                            CompList.Add(revCvGroup, m_ReviewTypeCVGroupId);
                                        }
                                    }
                                }

                            }
                        }
                        else OpenMessageBox("Could not load ReviewTypeCodeViolationGroup component.");
                    }
                    else if (gs.SelectedKey != null)
                    {
                        // With no selected rows, the single SelectedKey is written to the calling
                        // control, and that write's result is returned.
                        return SetControlValue(callBackCtrlID, Converter.CastToString(gs.SelectedKey));
                    }
                }

            }
            return Result.Success;

        }

        /// <summary>
        /// Bound to the addition of a row in the grid.        
        /// </summary>
        /// <returns>Usually success result flag, unless multiple value properties fail in the addition</returns>
        public Result ReviewCVGrpAdd()
        {
            // Works like InspCVGrpAdd for review types: it takes one added row of
            // grReviewTypeCVGrps, validates the review type and the code violation group, runs a
            // duplicate check, adds the link, commits or rolls back, and reloads the collection.
            Result result = Result.Success;
            IReviewTypeCodeViolationGroup revCvGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
            if (revCvGroup == null) revCvGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroup",
                    base.CurrentUser);
            IReviewTypeCodeViolationGroupCollection revCvGroupColl = (IReviewTypeCodeViolationGroupCollection)
                CompList.GetByID(m_ReviewTypeCVGroupCollId);
            ICodeViolationGroup cvGroup = (ICodeViolationGroup)NewComponent("Welririx.CDR.Planning.CodeViolationGroup",
                    CurrentUser);

            if (revCvGroup != null && revCvGroupColl != null && cvGroup != null)
            {
                int appTypeKey = (int)GetStateValue("AppTypeKey");
                int typeKey = revCvGroup.ReviewType.ReviewTypeKey;

                try
                {
                    GridState grState = (GridState)(GetControlValueContaining("grReviewTypeCVGrps"));
                    // Only a single added row is processed; otherwise a message is shown and
                    // nothing is saved.
                    if (grState != null && grState.AddedRows.Count == 1)
                    {
                        revCvGroup.BeginTransaction();
                        try
                        {
                            string bind;
                            foreach (GridState.GridRow gr in grState.AddedRows)
                            {
                                bind = gr.Cells["gcEffDate"].Column.Bind;
                                result = revCvGroup.SetProperty(bind, gr.Cells["gcEffDate"].Value);
                                bind = gr.Cells["gcExpDate"].Column.Bind;
                                // The two date results are added together, so a failure on either
                                // date skips review type validation.
                                result += revCvGroup.SetProperty(bind, gr.Cells["gcExpDate"].Value);
                                revCvGroup.ReviewType.Code = (string)gr.Cells["gcReviewType"].Value;
                                revCvGroup.ReviewType.ApplicationType.ApplicationTypeKey = appTypeKey;
                                IReviewType revType = (IReviewType)ServerApplication.NewComponent
                                    ("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                                if (revType != null)
                                {
                                    // When the new ReviewType component is created, the variable
                                    // then refers to the link's own ReviewType, which validation
                                    // may replace through the ref parameter.
                                    revType = revCvGroup.ReviewType;
                                }
                                if (result.IsSuccess)
                                    result = ValidateReviewType(ref revType, revCvGroup.ReviewType.ApplicationType, false, "");
                                // Unlike the inspection handler, the validated review type is put
                                // back only when validation succeeded, and the not-found message
                                // comes from a separate check.
                                if (result.IsSuccess)
                                {
                                    revCvGroup.ReviewType = revType;
                                }
                                if (result.IsNoDataFound)
                                {
                                    OpenMessageBox("Unable to find " + (string)gr.Cells["gcReviewType"].Value + " Review type in this Application type. Or Review Type is expired.");
                                }
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    cvGroup.Code = (string)gr.Cells["gcCVGrp"].Value;
                                    // The group code from the row must load with data before the
                                    // link is added.
                                    result = cvGroup.Load();
                                    if (result.IsSuccess && result.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find Code Violation Group " + (string)gr.Cells["gcCVGrp"].Value + ".");
                                    }
                                    else if (result.IsSuccess)
                                    {
                                        revCvGroup.CodeViolationGroup.Code = (string)gr.Cells["gcCVGrp"].Value;
                                        // The returned key is used the same way as in the
                                        // inspection handler: 0 lets the add go ahead, and any
                                        // other key shows the duplicate message instead.
                                        int linkKey = GetRevLinkGroupKey(revCvGroup.ReviewType.ReviewTypeKey, revCvGroup.CodeViolationGroup.Code);
                                        if (linkKey == 0)
                                        {
                                            result = revCvGroup.Add();
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to add Review Type. The Review Type " + (string)gr.Cells["gcReviewType"].Value +
                                                " already exist in Code Violation Group " + (string)gr.Cells["gcCVGrp"].Value + ".");
                                        }
                                    }
                                }
                            }
                            // The commit happens only for a successful result with data; anything
                            // else rolls back the transaction opened at the start.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                revCvGroup.CommitTransaction();
                            }
                            else
                            {
                                revCvGroup.RollBackTransaction();
                            }
                            // The review collection is reloaded for the application type and the
                            // grid is refreshed after either outcome.
                            revCvGroupColl.Clear();
                            revCvGroupColl.LoadByAppType(appTypeKey);
                            grState.Refresh(true);
                        }
                        catch (Exception exp2)
                        {
                            // An exception inside the transaction rolls it back; exceptions raised
                            // before it opened are handled by the outer catch.
                            revCvGroup.RollBackTransaction();
                            OpenErrorBox(exp2);
                        }
                    }
                    else OpenMessageBox("Unable to find grid or rows to add to grid.");
                }
                catch (Exception exp)
                {
                    OpenErrorBox(exp);
                }
                // The review link component is cleared after every attempt, so the next popup
                // selection or add starts from empty values.
                revCvGroup.Clear();
            }
            else OpenMessageBox("Unable to load all components.");
            return result;
        }
        #endregion
    }
}
