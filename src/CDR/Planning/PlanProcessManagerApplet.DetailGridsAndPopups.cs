/*
 * Fills the review, inspection and hearing detail grids for a selected tree node, and handles the
 * open and close callbacks of several lookup popups. A detail node ID is a prefix, a numeric key
 * and then either "@APPLICATIONTYPE" or the process-state suffix. Each Load...Grid method cuts the
 * key back out of that ID, loads the owning application type or process state, and gathers the
 * detail types of each of its review, inspection or hearing types into a collection held in
 * CompList. It then swaps the "uccTypes" view to the matching page. AddHearingDetailsNode builds
 * IDs in that same format, so building and parsing must stay in step. The popup pairs either write
 * the chosen value into a control or update the ApplicationType and BillType components kept in
 * CompList under m_AppTypeCompId and m_BillTypeCompId.
 */
using System;
using Welririx.Billing;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.Planning
{
	public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        #region Page and node kinds
        private enum ApplicationCurrentPage
        {
            ApplicationTree,
            ApplicationType,
            Category,
        }

        private enum ApplicationPageMode
        {
            Add,
            Update,
            Delete
        }

        /// <summary>
        /// Decides which suffix AddHearingDetailsNode puts on a node ID. That suffix in turn
        /// decides which branch LoadHearingDetailsGrid takes when the node is later selected.
        /// </summary>
        private enum DetailsParentNodeType
        {
            ApplicationTypeNode,
            ProcessStateNode
        }
        #endregion Page and node kinds

        /// <summary>
        /// Builds the review detail grid for a node whose ID starts with m_ReviewDetailsNodePrefix.
        /// bHandled is set to true before anything else, so the caller sees the node as handled
        /// even when neither suffix matches or an error is shown.
        /// </summary>
        private void LoadReviewDetailsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;
            try
            {
                // This is a local that starts as null, so the null check below always creates a
                // fresh collection on each call. That collection is registered in CompList under
                // m_REVIEWDETAILTYPECOLLECTION_ID, where the grid page can find it.
                IReviewDetailTypeCollection reviewDetailsCollection = null; 

                // The application-type suffix is tested first. A node ID ending in
                // "@APPLICATIONTYPE" therefore never reaches the process-state branch.
                if (nodeID.EndsWith("@APPLICATIONTYPE"))
                {
                    #region fill review details for application type
                    if (reviewDetailsCollection == null)
                    {
                        reviewDetailsCollection = (IReviewDetailTypeCollection)NewComponent(ReviewDetailTypeCollectionMoniker);
                        if (reviewDetailsCollection != null)
                            this.CompList.Add(reviewDetailsCollection, m_REVIEWDETAILTYPECOLLECTION_ID);
                    }
                    // Clear runs before the nested loops. Without it, rows from an earlier fill
                    // would stay in the grid.
                    reviewDetailsCollection.Clear();
                    // The key lies between the prefix and the 16-character suffix. For example,
                    // with a 3-character prefix, the ID prefix + "42@APPLICATIONTYPE" has length
                    // 21, so Substring(3, 21 - 3 - 16) gives "42". A non-numeric key makes
                    // int.Parse throw, and the catch below reports it.
                    int applicationTypeKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                    IApplicationType applicationType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                    applicationType.PrimaryKey = applicationTypeKey;
                    applicationType.LoadByKey();

                    // Flattens two levels into one list: every detail type of every review type
                    // linked to the application type, in the order they are enumerated.
                    foreach (IReviewType reviewType in applicationType.ReviewTypes)
                    {
                        foreach (IReviewDetailType reviewDetailType in reviewType.ReviewDetailTypes)
                        {
                            reviewDetailsCollection.Add(reviewDetailType);
                        }
                    }
                    CmdSwapView swapViewCommand;
                    // The view swap comes after the collection is filled, so the page loaded into
                    // "uccTypes" reads the full list.
                    SwapView("uccTypes", PagePath + ReviewDetailsATPage, out swapViewCommand);
                    #endregion fill review details for application type
                }
		        else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                {
                    #region fill review details for process state
                    // Only the process-state branch saves the current group display text under
                    // "PROCESSSTATE" before loading.
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);
                    if (reviewDetailsCollection == null)
                    {
                        reviewDetailsCollection = (IReviewDetailTypeCollection)NewComponent(ReviewDetailTypeCollectionMoniker);
                        if (reviewDetailsCollection != null)
                            this.CompList.Add(reviewDetailsCollection, m_REVIEWDETAILTYPECOLLECTION_ID);
                    }
                    reviewDetailsCollection.Clear();
                    // Uses the same prefix arithmetic as the application-type branch, but
                    // subtracts the length of m_ProcessStateNodeSuffix instead of the literal
                    // suffix.
                    int processStateKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length, nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
                    IApplicationProcessState processState = (IApplicationProcessState)NewComponent(ProcessStateMoniker);
                    processState.PrimaryKey = processStateKey;
                    processState.LoadByKey();

                    foreach (IReviewType reviewType in processState.ReviewTypes)
                    {
                        foreach (IReviewDetailType reviewDetailType in reviewType.ReviewDetailTypes)
                        {
                            reviewDetailsCollection.Add(reviewDetailType);
                        }
                    }
                    CmdSwapView swapViewCommand;
                    // The process-state and application-type branches show different pages,
                    // ReviewDetailsPSPage and ReviewDetailsATPage, even though both bind the same
                    // collection ID.
                    SwapView("uccTypes", PagePath + ReviewDetailsPSPage, out swapViewCommand);
                    #endregion fill review details for process state
                }
            }
            catch (Exception exObj)
            {
                // Any failure is shown in an error box instead of being passed up, and bHandled
                // stays true.
                OpenErrorBox(exObj);
            }
        }

        /// <summary>
        /// Works like LoadReviewDetailsGrid, but reads inspection types and their detail types,
        /// uses m_InspectionDetailsNodePrefix, and registers the result under
        /// m_INSPECTIONDETAILTYPECOLLECTION_ID.
        /// </summary>
        private void LoadInspectionDetailsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;
            try
            {
                IInspectionDetailTypeCollection inspectionDetailsCollection = null; 

                if (nodeID.EndsWith("@APPLICATIONTYPE"))
                {
                    #region fill inspection details for application type
                    if (inspectionDetailsCollection == null)
                    {
                        inspectionDetailsCollection = (IInspectionDetailTypeCollection)NewComponent(InspectionDetailTypeCollectionMoniker);
                        if (inspectionDetailsCollection != null)
                            this.CompList.Add(inspectionDetailsCollection, m_INSPECTIONDETAILTYPECOLLECTION_ID);
                    }
                    inspectionDetailsCollection.Clear();
                    // The key is cut out using the inspection prefix length. A node ID built with
                    // a different prefix would give the wrong substring or a parse error.
                    int applicationTypeKey = int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                    IApplicationType applicationType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                    applicationType.PrimaryKey = applicationTypeKey;
                    applicationType.LoadByKey();

                    foreach (IInspectionType inspectionType in applicationType.InspectionTypes)
                    {
                        foreach (IInspectionDetailType inspectionDetailType in inspectionType.InspectionDetailTypes)
                        {
                            inspectionDetailsCollection.Add(inspectionDetailType);
                        }
                    }
                    CmdSwapView swapViewCommand;
                    SwapView("uccTypes", PagePath + InspectionDetailsATPage, out swapViewCommand);
                    #endregion fill inspection details for application type
                }
		        else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                {
                    #region fill inspection details for process state
                    // As in the review case, the group display text is saved only when the node
                    // belongs to a process state.
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);
                    if (inspectionDetailsCollection == null)
                    {
                        inspectionDetailsCollection = (IInspectionDetailTypeCollection)NewComponent(InspectionDetailTypeCollectionMoniker);
                        if (inspectionDetailsCollection != null)
                            this.CompList.Add(inspectionDetailsCollection, m_INSPECTIONDETAILTYPECOLLECTION_ID);
                    }
                    inspectionDetailsCollection.Clear();
                    // The process-state key is taken from between the inspection prefix and
                    // m_ProcessStateNodeSuffix.
                    int processStateKey = int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length, nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
                    IApplicationProcessState processState = (IApplicationProcessState)NewComponent(ProcessStateMoniker);
                    processState.PrimaryKey = processStateKey;
                    processState.LoadByKey();

                    foreach (IInspectionType inspectionType in processState.InspectionTypes)
                    {
                        foreach (IInspectionDetailType inspectionDetailType in inspectionType.InspectionDetailTypes)
                        {
                            inspectionDetailsCollection.Add(inspectionDetailType);
                        }
                    }
                    CmdSwapView swapViewCommand;
                    SwapView("uccTypes", PagePath + InspectionDetailsPSPage, out swapViewCommand);
                    #endregion fill inspection details for process state
                }
            }
            catch (Exception exObj)
            {
                OpenErrorBox(exObj);
            }
        }

        /// <summary>
        /// Queues commands that add a "hearing details" child under parentNodeID. The child's ID is
        /// m_HearingDetailsNodePrefix + key + the suffix chosen by parentNodeType, which is exactly
        /// the format LoadHearingDetailsGrid parses.
        /// </summary>
        private Result AddHearingDetailsNode(int parentNodeKey, DetailsParentNodeType parentNodeType,
                                             string parentNodeID)
        {
            // The result is never changed after this point, so it is always Success. Exceptions
            // are shown in an error box instead.
            Result result = Result.Success;
            try
            {
                string nodeText = null;
                // With key 42 and a process-state parent, the ID is the hearing prefix, then "42",
                // then m_ProcessStateNodeSuffix.
                if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    nodeText = m_HearingDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;

                else if ((parentNodeType == DetailsParentNodeType.ApplicationTypeNode))
                    nodeText = m_HearingDetailsNodePrefix + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                TreeNodeWeb newNode = new TreeNodeWeb(nodeText, m_HearingDetailsNodeDisplayText);
                newNode.IconUrl = "none";
                // The add command must be queued before the second command, because the second one
                // refers to the new node's ID.
                Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, newNode, false));
                Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, nodeText));
            }
            catch (Exception exObj)
            {
                OpenErrorBox(exObj);
            }
            return result;
        }

        /// <summary>
        /// Works like the review and inspection loaders, but for hearing types. It uses
        /// m_HearingDetailsNodePrefix and registers the collection under
        /// m_HEARINGDETAILTYPECOLLECTION_ID.
        /// </summary>
        private void LoadHearingDetailsGrid(string nodeID, out bool bHandled)
        {
            bHandled = true;
            try
            {
                IHearingDetailTypeCollection hearingDetailsCollection = null; 

                if (nodeID.EndsWith("@APPLICATIONTYPE"))
                {
                    #region fill hearing details for application type
                    if (hearingDetailsCollection == null)
                    {
                        hearingDetailsCollection = (IHearingDetailTypeCollection)NewComponent(HearingDetailTypeCollectionMoniker);
                        if (hearingDetailsCollection != null)
                            this.CompList.Add(hearingDetailsCollection, m_HEARINGDETAILTYPECOLLECTION_ID);
                    }
                    hearingDetailsCollection.Clear();
                    // For an ID created by AddHearingDetailsNode with key 42, the substring
                    // between the prefix and "@APPLICATIONTYPE" is "42".
                    int applicationTypeKey = int.Parse(nodeID.Substring(m_HearingDetailsNodePrefix.Length, nodeID.Length - m_HearingDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                    IApplicationType applicationType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                    applicationType.PrimaryKey = applicationTypeKey;
                    applicationType.LoadByKey();

                    foreach (IPlanHearingType hearingType in applicationType.HearingTypes)
                    {
                        foreach (IHearingDetailType hearingDetailType in hearingType.HearingDetailTypes)
                        {
                            hearingDetailsCollection.Add(hearingDetailType);
                        }
                    }
                    CmdSwapView swapViewCommand;
                    SwapView("uccTypes", PagePath + HearingDetailsATPage, out swapViewCommand);
                    #endregion fill hearing details for application type
                }
		        else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                {
                    #region fill hearing details for process state
                    // Saves the group display text before the process state is loaded, as the
                    // other detail loaders do.
                    SaveStateValue("PROCESSSTATE", m_DetailsGroupNodeDisplayText);
                    if (hearingDetailsCollection == null)
                    {
                        hearingDetailsCollection = (IHearingDetailTypeCollection)NewComponent(HearingDetailTypeCollectionMoniker);
                        if (hearingDetailsCollection != null)
                            this.CompList.Add(hearingDetailsCollection, m_HEARINGDETAILTYPECOLLECTION_ID);
                    }
                    hearingDetailsCollection.Clear();
                    // The process-state key is taken from between the hearing prefix and
                    // m_ProcessStateNodeSuffix.
                    int processStateKey = int.Parse(nodeID.Substring(m_HearingDetailsNodePrefix.Length, nodeID.Length - m_HearingDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
                    IApplicationProcessState processState = (IApplicationProcessState)NewComponent(ProcessStateMoniker);
                    processState.PrimaryKey = processStateKey;
                    processState.LoadByKey();

                    foreach (IPlanHearingType hearingType in processState.HearingTypes)
                    {
                        foreach (IHearingDetailType hearingDetailType in hearingType.HearingDetailTypes)
                        {
                            hearingDetailsCollection.Add(hearingDetailType);
                        }
                    }
                    CmdSwapView swapViewCommand;
                    SwapView("uccTypes", PagePath + HearingDetailsPSPage, out swapViewCommand);
                    #endregion fill hearing details for process state
                }
            }
            catch (Exception exObj)
            {
                OpenErrorBox(exObj);
            }
        }

        /// <summary>
        /// Opens the penalty code child applet and passes it the current text of the control whose
        /// ID contains m_CODEControl. OnPenaltyCodePopupClose receives the selection.
        /// </summary>
        public Result OnPenaltyCodePopupOpen()
        {
            Result result = Result.Success;

            result += CallChildApplet(m_PenaltyAssessmentCode_POPUPApplet,
                new Welririx.UI.Web.Events.EventDelegate(OnPenaltyCodePopupClose),
                Converter.CastToString(GetControlValueContaining(m_CODEControl)));

            return result;
        }

        /// <summary>
        /// Expects the popup's GridState as its first argument. When at least one row is selected,
        /// only the first row's "PenaltyCode.Code" cell is written back into the code control.
        /// </summary>
        public Result OnPenaltyCodePopupClose(params object[] p_objGridState)
        {
            Result result = Result.Success;

            // With no arguments, or an empty selection, the control keeps its value and Success is
            // returned.
            if (p_objGridState != null && p_objGridState.Length > 0)
            {
                GridState gridState = (GridState)(p_objGridState[0]);

                if (gridState.SelectedRows.Count > 0)
                {
                    SetControlValueContaining(m_CODEControl, Converter.CastToString(gridState.SelectedRows[0].Cells["PenaltyCode.Code"].Value));
                }
            }
            return result;
        }

		public Result OnBillTypePopup()
		{
			Result result = Result.Success;

			// Opens the bill type child applet with the extra argument true. OnBillTypePopupClose
			// receives the selection.
			result = CallChildApplet("Welririx.CDR.BillTypePopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(OnBillTypePopupClose), true);

			return result;
		}

		public Result OnBillTypePopupClose(params object[] val)
		{
            Result result = Result.Success;

            // The type test on val[0] makes any argument other than a GridState a no-op that still
            // returns Success.
            if ( val != null && val.Length > 0 && val[0] is GridState )
			{
                GridState gridState = (GridState)val[0];
                if (gridState != null)
                {
                    if (gridState.SelectedRows.Count > 0)
                    {
                        // Every cell of every selected row is checked, and only the cell bound to
                        // "BillType.BillTypeKey" is used. If several rows are selected, each one
                        // overwrites the previous, so the last one wins.
                        foreach (GridState.GridRow grs in gridState.SelectedRows)
                        {
                            foreach (GridState.GridCell gc in grs.Cells)
                            {
                                if (gc.Column.ID != null && gc.Column.Bind.CompareTo("BillType.BillTypeKey") == 0)
                                {
                                    int billTypeKey = int.Parse(gc.Value.ToString());
                                    // Keys of 1 or less are ignored. For example, a selected key
                                    // of "7" loads bill type 7 and sets applType.BillTypeKey to 7,
                                    // while "1" changes nothing.
                                    if (billTypeKey > 1)
                                    {
                                        IApplicationType applType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                                        IBillType billType = (IBillType)CompList.GetByID(m_BillTypeCompId);
                                        if (applType != null)
                                        {
                                            // The BillType component in CompList is reloaded so
                                            // that its fields match the new key. The key is then
                                            // copied onto the ApplicationType component.
                                            billType.BillTypeKey = billTypeKey;
                                            billType.LoadByKey();
                                            applType.BillTypeKey = billTypeKey;
                                        }
                                    }
                                }
                            }
                        } 
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Callback paired with OnCaseStatusCodePopup. It reads from session the ID of the control
        /// that opened the popup and writes the selected key into that control.
        /// </summary>
        public Result CaseStatusCodePopupClosed(params object[] val)
        {
            Result result = Result.Success;

            if (val.Length > 0)
            {
                GridState gs = (GridState)val[0]; //get the information from the popup's grid;
                if (gs != null)
                {
                    // A SelectedKey whose string form is empty counts as no selection, and the
                    // control is left unchanged.
                    if ((gs.SelectedKey).ToString().Length > 0) ////if the user selected a code from the popup grid
                    {
                        SetControlValue((string)(VContext.Session[SessionPopupSource]), gs.SelectedKey);
                    }
                }
            }

            return result;
        }
        //called when user clicks the popup button
        public Result OnCaseStatusCodePopup()
        {
            Result result = Result.Success;
            // The source control ID must be stored in session before the search opens.
            // CaseStatusCodePopupClosed needs it to know which control to fill.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            //pop up the status codes
            result = SystemPopupSearch("Welririx.CDR.CodeEnforcement.StatusCode",
                                                "StatusCode.Code",
                                                new Welririx.UI.Web.Events.EventDelegate(CaseStatusCodePopupClosed));

            return result;
        }

        /// <summary>
        /// Opens the category lookup child applet. OnCategoryPopupClose receives the chosen
        /// category key as a string.
        /// </summary>
        public Result OnCategoryPopup()
        {
            Result result = Result.Success;
            
            result += CallChildApplet("Welririx.CDR.Planning.CategoryLookupApplet",
                new Welririx.UI.Web.Events.EventDelegate(OnCategoryPopupClose));

            return result;
        }

        /// <summary>
        /// Sets the ApplicationType component's category from the key the lookup returned. A
        /// missing, non-string or empty key does nothing and returns Success.
        /// </summary>
        public Result OnCategoryPopupClose(params object[] val)
        {
            Result result = Result.Success;

            if (val != null && val.Length > 0 && val[0] is string)
            {
                string categoryKey = val[0] as string;
                if (categoryKey != null && categoryKey.Length > 0)
                {
                    // Choosing the root resets the category name to the default string and sets
                    // the category key to 1. Nothing is loaded from storage in this case.
                    if (categoryKey.Equals(m_ROOT_ID))
                    {
                        IApplicationType applType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                        if (applType != null)
                        {
                            applType.ApplicationTypeCategory.CategoryName = NullDefault.StringDefault;
                            applType.ApplicationTypeCategory.ApplicationTypeCategoryKey = 1;
                        }
                        else
                        {
                            // An error Result is returned when the ApplicationType component is
                            // not found in CompList. The component is left unchanged.
                            return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error,
                                "Not able to retrive an ApplicationType object from a complist in function OnCategoryPopupClose()");
                        }
                    }
                    else
                    {
                        // For any key other than the root, a separate category component is
                        // created and loaded by the parsed key. Its name and key are then copied
                        // onto the application type's category.
                        IApplicationTypeCategory applTypeCategory = (IApplicationTypeCategory)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationTypeCategory", null, CurrentUser);
                        if (applTypeCategory != null)
                        {
                            applTypeCategory.ApplicationTypeCategoryKey = int.Parse(categoryKey);
                            result += applTypeCategory.LoadByKey();
                            // The copy happens only if the load succeeded and found a row. For an
                            // unknown key, the application type keeps its old category, and the
                            // returned result carries the load outcome.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                IApplicationType applType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                                if (applType != null)
                                {
                                    applType.ApplicationTypeCategory.CategoryName = applTypeCategory.CategoryName;
                                    applType.ApplicationTypeCategory.ApplicationTypeCategoryKey = applTypeCategory.ApplicationTypeCategoryKey;
                                }
                                else
                                {
                                    return new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error,
                                        "Not able to retrive an ApplicationType object from a complist in function OnCategoryPopupClose()");
                                }
                            }
                        }
                        else
                        {
                            // An error Result is returned if the category component could not be
                            // created, and no copy is made.
                            return new Result(AppletResultCodes.NULLMemoryReference, ResultSeverity.Error,
                                "Not able to create a new object of ApplicationTypeCategory in function OnCategoryPopupClose()");
                        }
                    }
                }
            }
            return result;
        }
    }
}
