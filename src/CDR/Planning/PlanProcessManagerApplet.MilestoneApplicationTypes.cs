/*
 * Handlers on the plan process manager applet for application type milestones and for the details
 * nodes of its process tree. The milestone handlers copy grid rows, or the modal view, into a
 * process state component held in CompList. Each write runs in its own transaction, after which
 * the plan's in-memory list of process states and the grid are brought back in step. The tree
 * helpers add a details group node plus one child node per detail kind the current user may
 * access, with node IDs built as prefix, key, then suffix. The create handlers take that key back
 * out of the selected node ID and open a child applet whose callback refreshes the matching grid.
 */
using System;
using System.Collections;

using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommonApplet;
using Welririx.CDR;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Writes every added row (bAdd true) or every updated row (bAdd false) of the application
        /// types grid as an application process state. Rows are handled one at a time and the loop
        /// stops at the first failed Result; a row that fails CheckBeforeAddOrUpdate is skipped
        /// without changing res, so the next row is still tried.
        /// </summary>
        private Result OnPlanApTypeProcessStateAddUpdate(bool bAdd)
        {
            Result res = Result.Success;
            bool recordsOK = true;

            // The grid state supplies the row edits, and the component under m_PlanProcessState
            // supplies the milestone Code and the application type that owns the saved rows.
            GridState gridState = FindGridState("gApplicationTypes");
            IApplicationProcessState apTypeProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);

            // Nothing is written unless the plan process state exists and has a Code that is
            // neither empty nor a single space; otherwise Success is returned with no rows
            // touched.
            if (apTypeProcessState != null && apTypeProcessState.Code.Length > 0 && apTypeProcessState.Code.CompareTo(" ") != 0 && res.IsSuccess)
            {
                try
                {
                    IEnumerator gridDataEnum;

                    // Only one of the two row lists is walked per call, so adds and updates need
                    // separate calls.
                    if(bAdd)
                        gridDataEnum = gridState.AddedRows.GetEnumerator();
                    else
                        gridDataEnum = gridState.UpdatedRows.GetEnumerator();

                    while (res.IsSuccess && gridDataEnum.MoveNext())
                    {
                        GridState.GridRow gridRow = (GridState.GridRow)gridDataEnum.Current;

                        // The same CompList component is looked up for every row and reused, so
                        // each row overwrites what the previous row left in it.
                        IApplicationProcessState processState = (IApplicationProcessState) CompList.GetByID(m_ApProcessState);

                        if (processState != null)
                        {
                            // Clear drops the previous row's values before the plan's Code is
                            // copied in, so every saved row carries the Code of the plan
                            // milestone.
                            processState.Clear();
                            processState.Code = apTypeProcessState.Code;

                            // Only updates load the stored record first, so that the grid cells
                            // are applied on top of the current database values.
                            if (!bAdd)
                            {
                                int columnValue = 0;
                                GridState.GridCell gridCell = (GridState.GridCell)gridRow.Cells["gcKey"];
                                columnValue = int.Parse(gridCell.Value.ToString());
                                // Keys at or below ApplicationProcessStateReservedKey.Continuous
                                // are not loaded. The row then stays as cleared, holding only
                                // Code, before its cells are applied. A gcKey that does not parse
                                // as an int throws and ends up in the catch below.
                                if (columnValue > (int)ApplicationProcessStateReservedKey.Continuous)
                                {
                                    processState.ProcessStateKey = columnValue;
                                    res = processState.LoadByKey();    
                                }
                            }

                            // Each cell is pushed into the component through the property named by
                            // its column's Bind, so a column's Bind must name a property that
                            // SetProperty accepts.
                            IEnumerator gridCellEnum = gridRow.Cells.GetEnumerator();

                            while (res.IsSuccess && gridCellEnum.MoveNext())
                            {
                                GridState.GridCell gridCell = (GridState.GridCell)gridCellEnum.Current;

                                res = processState.SetProperty(gridCell.Column.Bind, gridCell.Value);
                            }

                            if (res.IsSuccess)
                            {
                                // The second argument is true for updates, telling the check which
                                // case it is validating.
                                recordsOK = CheckBeforeAddOrUpdate(processState, !bAdd);
                                if (res.IsSuccess)
                                {
                                    if (recordsOK)
                                    {
                                        // The add and update branches differ only in the call made
                                        // inside the transaction and in how the in-memory list is
                                        // refreshed afterwards.
                                        if (bAdd)
                                        {
                                            res = processState.BeginTransaction();
                                            if (res.IsSuccess)
                                            {
                                                res = processState.Add();
                                                if (res.IsSuccess)
                                                {
                                                    res = processState.CommitTransaction();
                                                    if (res.IsSuccess)
                                                    {
                                                        // The new state is appended to the plan's collection
                                                        // only after the commit succeeds, so the in-memory
                                                        // list matches what was written.
                                                        apTypeProcessState.ApplicationType.ApplicationProcessStates.Add(processState);
                                                    
                                                        // AcceptEdits and Refresh run after each successful
                                                        // row, not once after the loop.
                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                    processState.RollBackTransaction();
                                            }
                                        }
                                        else
                                        {
                                            res = processState.BeginTransaction();
                                            if (res.IsSuccess)
                                            {
                                                res = processState.Update();
                                                if (res.IsSuccess)
                                                {
                                                    res = processState.CommitTransaction();
                                                    if (res.IsSuccess)
                                                    {
                                                        // For updates the whole plan process state is
                                                        // reloaded by key rather than patched in memory, so
                                                        // its application type list picks up the changed
                                                        // row.
                                                        res = apTypeProcessState.LoadByKey();   // load the data from Ap Type 

                                                        gridState.AcceptEdits();
                                                        gridState.Refresh(true);
                                                    }
                                                }
                                                else
                                                    processState.RollBackTransaction();
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a parse failure on gcKey, becomes a fatal Result
                    // with code 30138 and stops the remaining rows.
                    res = new Result(30138, ResultSeverity.Fatal, "Exception adding grid data", ex);
                }
            }
            
            return res;
        }
        
        /// <summary>
        /// Adds a details group node under parentNodeID, then asks each detail helper to add its
        /// own child beneath it. The Results of the four helpers are summed into the returned
        /// Result.
        /// </summary>
        private Result AddDetailsGroupNode(int parentNodeKey,
                                            DetailsParentNodeType parentNodeType,
                                            string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                string detailsGroupNodeID = null;
                // The group node is added only if the user has at least one of the workflow
                // details, inspection or review features. Each child helper checks its own feature
                // again.
                if (CurrentUser.HasAccess((int)Feature.WORKFLOWDETAILS)
                    || CurrentUser.HasAccess((int)Feature.INSPECTION)
                    || CurrentUser.HasAccess((int)Feature.REVIEW))
                {
                    // Example: key 42 under an application type node gives
                    // m_DetailsGroupNodePrefix + "42" + "@APPLICATIONTYPE". A parent type matching
                    // neither branch leaves the ID null.
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                        detailsGroupNodeID = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        detailsGroupNodeID = m_DetailsGroupNodePrefix + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    // Add the details node under the parent node
                    TreeNodeWeb detailsGroupNode = new TreeNodeWeb(detailsGroupNodeID,
                                                                   m_DetailsGroupNodeDisplayText);
                    detailsGroupNode.IconUrl = "none";

                    // This call uses the three-argument CmdAddTreeNode. The child helpers pass an
                    // extra false.
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,
                                                        parentNodeID,
                                                        detailsGroupNode));                                     
                    
                    // The children are queued after the group node, so the add command for their
                    // parent ID is already on the page when theirs run.
                    res += AddApplicationDetailsNode(parentNodeKey, parentNodeType, detailsGroupNodeID);
                    res += AddInspectionDetailsNode(parentNodeKey, parentNodeType, detailsGroupNodeID);
                    res += AddReviewDetailsNode(parentNodeKey, parentNodeType, detailsGroupNodeID);
                    res += AddHearingDetailsNode(parentNodeKey, parentNodeType, detailsGroupNodeID);
                }
            }
            catch (Exception ex)
            {
                // An exception opens an error box instead of changing res, so the caller still
                // receives whatever res held before the throw.
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Adds the review details child node when the user has the REVIEW feature. The ID is built
        /// the same way as the group node's but with m_ReviewDetailsNodePrefix, and
        /// OnCreateReviewDetailType parses the key back out of this layout.
        /// </summary>
        private Result AddReviewDetailsNode(int parentNodeKey,
                                            DetailsParentNodeType parentNodeType,
                                            string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess((int)Feature.REVIEW))
                {
                    string reviewDetailsNodeID = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                        reviewDetailsNodeID = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        reviewDetailsNodeID = m_ReviewDetailsNodePrefix + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb reviewDetailsNode = new TreeNodeWeb(reviewDetailsNodeID,
                                                                    m_ReviewDetailsNodeDisplayText);
                    reviewDetailsNode.IconUrl = "none";

                    // The fourth argument, false, is passed the same way by all three child
                    // helpers shown here.
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,
                                                       parentNodeID,
                                                       reviewDetailsNode,
                                                       false));

                    // The CmdNoMoreTreeNodes command is queued for the new node's own ID right
                    // after the node is added.
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
                                                           reviewDetailsNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            // res is never reassigned in this method, so it always returns Success; exceptions
            // only show an error box.
            return res;
        }

        /// <summary>
        /// Same layout as the review helper, gated on the INSPECTION feature and using
        /// m_InspectionDetailsNodePrefix, which OnCreateInspectionDetailType uses when parsing the
        /// key back out.
        /// </summary>
        private Result AddInspectionDetailsNode(int parentNodeKey,
                                            DetailsParentNodeType parentNodeType,
                                            string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess((int)Feature.INSPECTION))
                {
                    string inspectionDetailsNodeID = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                        inspectionDetailsNodeID = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        inspectionDetailsNodeID = m_InspectionDetailsNodePrefix + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb inspectionDetailsNode = new TreeNodeWeb(inspectionDetailsNodeID,
                                                                       m_InspectionDetailsNodeDisplayText);
                    inspectionDetailsNode.IconUrl = "none";

                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,
                                                       parentNodeID,
                                                       inspectionDetailsNode,
                                                       false));

                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
                                                           inspectionDetailsNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Same layout again, gated on the WORKFLOWDETAILS feature and using
        /// m_ApplicationDetailsNodePrefix.
        /// </summary>
        private Result AddApplicationDetailsNode(int parentNodeKey,
                                                DetailsParentNodeType parentNodeType,
                                                string parentNodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess((int)Feature.WORKFLOWDETAILS))
                {
                    string applicationDetailsNodeID = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                        applicationDetailsNodeID = m_ApplicationDetailsNodePrefix + parentNodeKey.ToString() + m_ProcessStateNodeSuffix;
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        applicationDetailsNodeID = m_ApplicationDetailsNodePrefix + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb applicationDetailsNode = new TreeNodeWeb(applicationDetailsNodeID,
                                                                         m_ApplicationDetailsNodeDisplayText);
                    applicationDetailsNode.IconUrl = "none";

                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID,
                                                       parentNodeID,
                                                       applicationDetailsNode,
                                                       false));

                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID,
                                                           applicationDetailsNodeID));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Closes the current view and returns its Result. Nothing is saved.
        /// </summary>
        public Result OnPlanApTypeProcessStateCancel()
        {
            return CloseView();
        }

        /// <summary>
        /// Deletes the application type milestone whose key the grid reports as deleted, then
        /// removes it from the plan's in-memory collection.
        /// </summary>
        public Result OnPlanApTypeProcessStateDelete()
        {
            Result res = Result.Success;

            try
            {
                // Delete the grid row
                GridState g = (GridState)GetControlValueContaining("gApplicationTypes");
                // A missing grid and an empty deleted key list give the same error Result with
                // code 100.
                if (g == null || g.DeletedKeys.Count == 0)
                    return new Result(100, ResultSeverity.Error, "Could not find grid deleted keys in control list");

                // Only the first deleted key is used. Any further deleted rows in the same
                // postback are not deleted here.
                int key = (int)g.DeletedKeys[0];

                // A fresh component is created for the delete instead of the shared CompList
                // entry, so the process state held for editing is not disturbed.
                IApplicationProcessState processState = (IApplicationProcessState)NewComponent(ProcessStateMoniker, CurrentUser);
                if (processState != null)
                {
                    processState.ProcessStateKey = key;
                    res = processState.LoadByKey();

                    // The extra comparison with NoDataFound sends a missing record to the message
                    // box even though that result counts as success.
                    if (res.IsSuccess && res != Result.NoDataFound)
                    {
                        res = processState.BeginTransaction();
                        if (res.IsSuccess)
                        {
                            try
                            {
                                res = processState.Delete();
                                if (res.IsSuccess)
                                {
                                    res = processState.CommitTransaction();
                                    // The key is removed from the plan's ApplicationProcessStates
                                    // after the commit call, whatever that call returned.
                                    IApplicationProcessState apTypeProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
                                    if (apTypeProcessState != null)
                                        apTypeProcessState.ApplicationType.ApplicationProcessStates.RemoveByKey(key);
                                }
                                else
                                    processState.RollBackTransaction();
                            }
                            catch (Exception ex)
                            {
                                // An exception thrown during the delete or commit rolls back and
                                // shows an error box. res keeps its last value.
                                processState.RollBackTransaction();
                                OpenErrorBox(ex);
                            }
                        }
                    }
                    else
                        OpenMessageBox("Couldn't find the selected application type milestone in the system.");
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return res;
        }

        /// <summary>
        /// Saves the process state edited in the modal view. The save runs in "Add" or "Update"
        /// mode, read from the CurrentMode state value that the open handlers set.
        /// </summary>
        public Result OnPlanApTypeProcessStateSave()
        {
            Result res = Result.Success;

            try
            {
                if (ValidatePageControls())
                {
                    // Any mode other than exactly "Update" is saved with Add below.
                    string processStateMode = ((string)GetStateValue("CurrentMode"));
                    IApplicationProcessState processState = (IApplicationProcessState) CompList.GetByID(m_ApProcessState);

                    if (processState != null)
                    {
                        // check that the application type doesn't already exist in the db
                        if (processState.ApplicationType.ApplicationType.Length > 0 && processState.ApplicationType.ApplicationTypeKey <= 1)
                        {
                            // An application type key of 1 or less counts as unset. If a name was
                            // typed, the type is looked up by name, and only a found key above 1
                            // is copied onto the process state.
                            IApplicationType applicationType = (IApplicationType)ServerApplication.NewComponent(ApplicationTypeMoniker, null, CurrentUser);
                            if (applicationType != null)
                            {
                                applicationType.ApplicationType = processState.ApplicationType.ApplicationType;
                                res = applicationType.LoadByID();
                                if (res.IsSuccess && applicationType.ApplicationTypeKey > 1)
                                    processState.ApplicationType.ApplicationTypeKey = applicationType.ApplicationTypeKey;
                            }
                        }

                        // Checks the plan's in-memory list for another milestone with the same
                        // application type key before anything is written.
                        if (res.IsSuccess)  // check the X Ap Type milestone doesn't already exist
                        {
                            IApplicationProcessState apTypeProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
                            if (apTypeProcessState != null)
                            {
                                foreach (IApplicationProcessState state in apTypeProcessState.ApplicationType.ApplicationProcessStates)
                                {
                                    if (state.ApplicationType.ApplicationTypeKey == processState.ApplicationType.ApplicationTypeKey)
                                    {
                                        // In Add mode any match is a duplicate. In Update mode a
                                        // match with the same ProcessStateKey is the row being
                                        // edited. Only the first matching entry is looked at,
                                        // because every branch breaks.
                                        if (processStateMode == "Add")
                                        {
                                            // NoDataFound serves here as a marker to block the
                                            // write. The check below tests it explicitly, since
                                            // IsSuccess alone would let the write through.
                                            res = Result.NoDataFound;
                                            OpenMessageBox("Found existing Application Type");
                                            break;
                                        }
                                        else if (state.ProcessStateKey == processState.ProcessStateKey)
                                            break;
                                        else
                                        {
                                            res = Result.NoDataFound;
                                            OpenMessageBox("Found existing Application Type");
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // No transaction is opened when validation failed or a duplicate was
                        // found, so a blocked save writes nothing.
                        if (res.IsSuccess && res != Result.NoDataFound)
                        {
                            res = processState.BeginTransaction();
                            if (res.IsSuccess)
                            {
                                if (processStateMode.CompareTo("Update") == 0)
                                    res = processState.Update();
                                else
                                    res = processState.Add();

                                if (res.IsSuccess)
                                {
                                    res = processState.CommitTransaction();                                                     
                                    // The view is closed with the name of OnPlanApTypeRefreshGrid,
                                    // which refreshes the grid and reloads the plan process state.
                                    // This runs after the commit call regardless of its Result.
                                    CloseModalView("OnPlanApTypeRefreshGrid"); 
                                }
                                else
                                    processState.RollBackTransaction();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return res;
        }

        /// <summary>
        /// Refreshes the application types grid and reloads the plan process state. It uses the
        /// same Code check as the add/update handler and returns Success without doing anything
        /// when that check fails.
        /// </summary>
        public Result OnPlanApTypeRefreshGrid()
        {
            Result myResult = Result.Success;

            IApplicationProcessState processState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
            if (processState != null && processState.Code.Length > 0 && processState.Code.CompareTo(" ") != 0)
            {
                string gridName = GetGridName("gApplicationTypes");
                GridState g = (GridState)GetControlValueContaining(gridName);
                if (g != null)
                    g.Refresh(true);
                // The grid is refreshed before the reload. The method returns the reload's Result.
                myResult = processState.LoadByKey();    // continually refresh the data based on Primary Key
            }
            return myResult;
        }

        /// <summary>
        /// Opens the hearing detail applet in update mode for the entry whose key matches. If no
        /// entry matches, nothing opens and Success is still returned.
        /// </summary>
        public Result OnEditHearingDetailType(int hearingDetailTypeKey)
        {
            Result res = Result.Success;
            bool selectedAHearingDetail = false;

            // CurrentMode is set to "Update" before the search, so it stays "Update" even when no
            // match is found.
            SaveStateValue("CurrentMode", "Update");

            IHearingDetailTypeCollection allHearingDetailType = (IHearingDetailTypeCollection)CompList.GetByID(m_HEARINGDETAILTYPECOLLECTION_ID);
            IHearingDetailType hearingDetailType = null;

            // A linear search that stops at the first entry with the requested key. The collection
            // must already be in CompList under m_HEARINGDETAILTYPECOLLECTION_ID.
            IEnumerator hearingDetailTypeEnumerator = allHearingDetailType.GetEnumerator();

            while (hearingDetailTypeEnumerator.MoveNext())
            {
                IHearingDetailType t = (IHearingDetailType)hearingDetailTypeEnumerator.Current;

                if (t.HearingDetailTypeKey == hearingDetailTypeKey)
                {
                    hearingDetailType = t;
                    selectedAHearingDetail = true;
                    break;
                }
            } // while (hearingDetailTypeEnumerator.MoveNext())

            if (selectedAHearingDetail)
            {
                // The child applet receives one ArrayList of collection, item and mode string,
                // passed as the single element of the object array.
                ArrayList editArray = new ArrayList();
                editArray.Add(allHearingDetailType);
                editArray.Add(hearingDetailType);
                editArray.Add("Update");

                // UpdateHearingDetailsGrid is the callback, so the hearing details grid refreshes
                // when the child applet reports back.
                CallChildApplet(HearingDetailAppletMoniker,
                                new EventDelegate(UpdateHearingDetailsGrid),
                                new object[] { editArray });
            }

            return res;
        }

        // Hearing Details Node

        /// <summary>
        /// Creates a hearing detail object and opens the hearing details applet
        /// </summary>
        public Result OnCreateHearingDetailType()
        {
            // Sets "Add" before the selected tree node is checked, so the mode changes even if no
            // applet ends up opening.
            Result res = Result.Success;
            SaveStateValue("CurrentMode", "Add");

            TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (selectedNode != null)
            {
                string nodeID = "";
                bool isActionNodeChosen = false;
                // NodeTypeMatch checks the selection against the hearing details prefix and
                // reports through isActionNodeChosen whether the action node ID itself is the one
                // to use.
                res = NodeTypeMatch(selectedNode, "gridHearingDetails", "gridColumn5", m_HearingDetailsNodePrefix, out isActionNodeChosen);
                if (res.IsSuccess)
                {
                    // Otherwise the node ID falls back to the DtlTypeNode state value. If neither
                    // is available, nodeID stays empty.
                    if (isActionNodeChosen)
                        nodeID = selectedNode.ActionNodeId;
                    else if (GetStateValue("DtlTypeNode") != null)
                        nodeID = GetStateValue("DtlTypeNode").ToString();

                    // An empty node ID adds a warning with code 21 to res and opens no applet.
                    if (nodeID.Length == 0)
                    {
                        res += new Result(21, ResultSeverity.Warning, "Invalid Node Selection");

                    }
                    else
                    {
                        IHearingDetailTypeCollection hearingDetailTypeCollection = (IHearingDetailTypeCollection)CompList.GetByID(m_HEARINGDETAILTYPECOLLECTION_ID);

                        // Any previous hearing detail type under m_HEARINGDETAILTYPE_ID is
                        // replaced with a fresh component, so a new add starts with no leftover
                        // values.
                        if (CompList.GetByID(m_HEARINGDETAILTYPE_ID) != null)
                            CompList.RemoveByID(m_HEARINGDETAILTYPE_ID);
                        IHearingDetailType hearingDetailType = (IHearingDetailType)NewComponent(HearingDetailTypeMoniker);

                        if (hearingDetailType != null)
                            CompList.Add(hearingDetailType, m_HEARINGDETAILTYPE_ID);

                        // The same three-item ArrayList layout as the edit path, with "Add" as the
                        // mode.
                        ArrayList addArray = new ArrayList();
                        addArray.Add(hearingDetailTypeCollection);
                        addArray.Add(hearingDetailType);
                        addArray.Add("Add");

                        // The suffix tells which kind of parent the details node hangs under. Any
                        // ID without the process state suffix is parsed as if it ended in
                        // "@APPLICATIONTYPE".
                        if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            // The key lies between the prefix and the suffix. Example: an ID of
                            // m_HearingDetailsNodePrefix + "42" + m_ProcessStateNodeSuffix gives a
                            // substring of length total minus both, which is "42". Text there that
                            // is not an integer throws a FormatException, which this method does
                            // not catch.
                            int nodeKey = int.Parse(nodeID.Substring(m_HearingDetailsNodePrefix.Length,
                                                                     nodeID.Length - m_HearingDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));

                            hearingDetailType.HearingType.AddOnProcessState.ProcessStateKey = nodeKey;
                            res += hearingDetailType.HearingType.AddOnProcessState.LoadByKey();

                            // The hearing type's application type key is taken from the loaded
                            // process state, so both branches open the applet with an application
                            // type key set.
                            hearingDetailType.HearingType.ApplicationType.ApplicationTypeKey = hearingDetailType.HearingType.AddOnProcessState.ApplicationType.ApplicationTypeKey;

                            CallChildApplet(HearingDetailAppletMoniker,
                                           new EventDelegate(UpdateHearingDetailsGrid),
                                           new object[] { addArray });
                        }
                        else
                        {
                            // Example: m_HearingDetailsNodePrefix + "42" + "@APPLICATIONTYPE"
                            // yields 42, which is used as the application type key and then
                            // loaded.
                            int nodeKey = int.Parse(nodeID.Substring(m_HearingDetailsNodePrefix.Length,
                                    nodeID.Length - m_HearingDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                            hearingDetailType.HearingType.ApplicationType.ApplicationTypeKey = nodeKey;
                            res += hearingDetailType.HearingType.ApplicationType.LoadByKey();

                            CallChildApplet(HearingDetailAppletMoniker,
                               new EventDelegate(UpdateHearingDetailsGrid),
                               new object[] { addArray });
                        }
                    }
                }
            }

            return res;
        }
        /// <summary>
        /// event handler for object delete
        ///  - handles deleting from the grid activated by the grid delete button.
        /// </summary>
        public Result OnDeleteHearingDetailType(params Object[] obj)
        {
            // Deletes the hearing detail types removed in the hearing details grid, then deletes
            // the access group of the first deleted key.
            Result res = Result.Success;
            GridState g = (GridState)GetControlValueContaining("gridHearingDetails");

            if (g != null)
            {
                // Both components are created fresh. If either one is null, nothing is deleted and
                // Success is returned.
                IHearingDetailType hearingDetailType = (IHearingDetailType)NewComponent(HearingDetailTypeMoniker);
                IAccessGroup accessGroup = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");

                if (hearingDetailType != null && accessGroup != null)
                {

                    // Only the first deleted key is loaded. The Result of LoadByKey is not
                    // checked.
                    hearingDetailType.PrimaryKey = g.DeletedKeys[0];
                    hearingDetailType.LoadByKey();

                    // The access group key is read before the rows are deleted, while the loaded
                    // record still holds it.
                    int accessGroupKey = hearingDetailType.AccessItem.AccessGroup.AccessGroupKey;

                    // The access group is deleted only if the grid row deletion succeeds, and the
                    // access group deletion's Result becomes the returned Result.
                    res = DeleteGridRows(g);
                    if (res.IsSuccess)
                        res = accessGroup.DeleteAccessGrp(accessGroupKey);
                }

            }

            return res;
        }

        /// <summary>
        /// Refreshes the grid via the events after a business object was added or edited.
        /// </summary>
        public Result UpdateHearingDetailsGrid(params Object[] val)
        {
            // Callback for the hearing detail applet. It refreshes the hearing details grid if
            // that grid is found and always returns Success.
            Result res = Result.Success;
            GridState gridState = FindGridState("gridHearingDetails");

            if (gridState != null)
                gridState.Refresh(true);
            return res;
        }

        // Review Details Node
        /// <summary>
        /// Creates a review detail object and opens the review details applet
        /// </summary>
        public Result OnCreateReviewDetailType()
        {
            // Mirrors OnCreateHearingDetailType for review details, using
            // m_ReviewDetailsNodePrefix, the review grid and column names, and
            // m_REVIEWDETAILTYPE_ID for the fresh component.
            Result res = Result.Success;
            SaveStateValue("CurrentMode", "Add");

            TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (selectedNode != null)
            {
                string nodeID = "";
                bool isActionNodeChosen = false;
                res = NodeTypeMatch(selectedNode, "gridReviewDetails", "gridColumn5", m_ReviewDetailsNodePrefix, out isActionNodeChosen);
                if (res.IsSuccess)
                {
                    if (isActionNodeChosen)
                        nodeID = selectedNode.ActionNodeId;
                    else if (GetStateValue("DtlTypeNode") != null)
                        nodeID = GetStateValue("DtlTypeNode").ToString();

                    if (nodeID.Length == 0)
                    {
                        res += new Result(21, ResultSeverity.Warning, "Invalid Node Selection");

                    }
                    else
                    {
                        IReviewDetailTypeCollection reviewDetailTypeCollection = (IReviewDetailTypeCollection)CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);

                        if (CompList.GetByID(m_REVIEWDETAILTYPE_ID) != null)
                            CompList.RemoveByID(m_REVIEWDETAILTYPE_ID);
                        IReviewDetailType reviewDetailType = (IReviewDetailType)NewComponent(ReviewDetailTypeMoniker);

                        if (reviewDetailType != null)
                            CompList.Add(reviewDetailType, m_REVIEWDETAILTYPE_ID);

                        ArrayList addArray = new ArrayList();
                        addArray.Add(reviewDetailTypeCollection);
                        addArray.Add(reviewDetailType);
                        addArray.Add("Add");

                        // Same key parsing as the hearing version. The same FormatException
                        // applies when the text between prefix and suffix is not an integer.
                        if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                        {
                            int nodeKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length,
                                nodeID.Length - m_ReviewDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));

                            // Unlike the hearing branch, this branch sets and loads only the
                            // add-on process state; the review type's application type key is left
                            // as the fresh component holds it.
                            reviewDetailType.ReviewType.AddOnProcessState.ProcessStateKey = nodeKey;
                            res += reviewDetailType.ReviewType.AddOnProcessState.LoadByKey();
                            CallChildApplet(ReviewDetailAppletMoniker,
                                           new EventDelegate(UpdateReviewDetailsGrid),
                                           new object[] { addArray });
                        }
                        else
                        {
                            int nodeKey = int.Parse(nodeID.Substring(m_ReviewDetailsNodePrefix.Length,
                                    nodeID.Length - m_ReviewDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                            reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey = nodeKey;
                            res += reviewDetailType.ReviewType.ApplicationType.LoadByKey();

                        CallChildApplet(ReviewDetailAppletMoniker,
                           new EventDelegate(UpdateReviewDetailsGrid),
                           new object[] { addArray });
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Mirrors OnEditHearingDetailType for review details. It opens the review applet for the
        /// first entry with a matching key and returns Success even when no entry matches.
        /// </summary>
        public Result OnEditReviewDetailType(int reviewDetailTypeKey)
        {
            Result res = Result.Success;
            bool selectedAReviewDetail = false;

            // As in the hearing edit handler, "Update" is stored before the key is searched for.
            SaveStateValue("CurrentMode", "Update");

            IReviewDetailTypeCollection allReviewDetailType = (IReviewDetailTypeCollection)CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);
            IReviewDetailType reviewDetailType = null;

            // The foreach expects the review detail collection to be in CompList under
            // m_REVIEWDETAILTYPECOLLECTION_ID.
            foreach (IReviewDetailType t in allReviewDetailType)
            {
                if (t.ReviewDetailTypeKey == reviewDetailTypeKey)
                {
                    reviewDetailType = t;
                    selectedAReviewDetail = true;
                    break;
                }
            }

            if (selectedAReviewDetail)
            {
                ArrayList editArray = new ArrayList();
                editArray.Add(allReviewDetailType);
                editArray.Add(reviewDetailType);
                editArray.Add("Update");

                CallChildApplet(ReviewDetailAppletMoniker,
                                new EventDelegate(UpdateReviewDetailsGrid),
                                new object[] { editArray });
            }
            return res;
        }
        /// <summary>
        /// Refreshes the grid via the events after a business object was added or edited.
        /// </summary>
        public Result UpdateReviewDetailsGrid(params Object[] val)
        {
            // Callback for the review detail applet. It refreshes the review details grid if found
            // and always returns Success.
            Result res = Result.Success;
            GridState gridState = FindGridState("gridReviewDetails");

            if (gridState != null)
                gridState.Refresh(true);
            return res;
        }

        // Inspection Details Node
        /// <summary>
        /// Creates an inspection detail object and opens the inspection details applet
        /// </summary>
        public Result OnCreateInspectionDetailType()
        {
            // Same steps as the hearing and review create handlers for inspection details, written
            // with early returns instead of nested ifs.
            Result res = Result.Success;
            SaveStateValue("CurrentMode", "Add");

            TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            // With no tree selection the method returns Success, but CurrentMode has already been
            // set to "Add".
            if (selectedNode == null)
                return res;

            bool isActionNodeChosen = false;
            res = NodeTypeMatch(selectedNode, "gridInspectionDetails", "gridColumn5", m_InspectionDetailsNodePrefix, out isActionNodeChosen);
            if (!res.IsSuccess)
                return res;
            // Convert.ToString turns a missing DtlTypeNode value into an empty string, so that
            // case falls into the warning below instead of throwing.
            string nodeID = isActionNodeChosen ? selectedNode.ActionNodeId : Convert.ToString(GetStateValue("DtlTypeNode"));
            // The warning with code 21 is added to the NodeTypeMatch Result that is returned.
            if (nodeID.Length == 0)
                return res + new Result(21, ResultSeverity.Warning, "Invalid Node Selection");

            IInspectionDetailTypeCollection inspectionDetailTypeCollection = (IInspectionDetailTypeCollection)CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);

            // A fresh inspection detail type replaces any earlier one under
            // m_INSPECTIONDETAILTYPE_ID, so a new add starts with no leftover values.
            if (CompList.GetByID(m_INSPECTIONDETAILTYPE_ID) != null)
                CompList.RemoveByID(m_INSPECTIONDETAILTYPE_ID);
            IInspectionDetailType inspectionDetailType = (IInspectionDetailType)NewComponent(InspectionDetailTypeMoniker);

            if (inspectionDetailType != null)
                CompList.Add(inspectionDetailType, m_INSPECTIONDETAILTYPE_ID);

            ArrayList addArray = new ArrayList();
            addArray.Add(inspectionDetailTypeCollection);
            addArray.Add(inspectionDetailType);
            addArray.Add("Add");

            // As in the review handler, the process state branch loads only the add-on process
            // state and does not copy an application type key onto the inspection type.
            if(nodeID.EndsWith(m_ProcessStateNodeSuffix))
            {
                int nodeKey = int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length,
                                nodeID.Length - m_InspectionDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));

                inspectionDetailType.InspectionType.AddOnProcessState.ProcessStateKey = nodeKey;
                res += inspectionDetailType.InspectionType.AddOnProcessState.LoadByKey();
                
                CallChildApplet(InspectionDetailAppletMoniker,
                               new EventDelegate(UpdateInspectionDetailsGrid),
                               new object[] { addArray });
            }
            else
            {
                // Example: m_InspectionDetailsNodePrefix + "7" + "@APPLICATIONTYPE" yields 7,
                // which is set as the inspection type's application type key and then loaded.
                int nodeKey = int.Parse(nodeID.Substring(m_InspectionDetailsNodePrefix.Length,
                        nodeID.Length - m_InspectionDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                inspectionDetailType.InspectionType.ApplicationType.ApplicationTypeKey = nodeKey;
                res += inspectionDetailType.InspectionType.ApplicationType.LoadByKey();

                CallChildApplet(InspectionDetailAppletMoniker,
                   new EventDelegate(UpdateInspectionDetailsGrid),
                   new object[] { addArray });
            }
            return res;
        }
    }
}
