/*
 * Builds the planning process-manager tree and answers node selections. The Add methods create
 * category child nodes by queuing add-node commands on the page, and DisplayNodeGrid sends a
 * selected node to the matching grid loader. A node id carries its meaning as text: the prefix
 * picks the handler, and the application-type and process-state keys follow it, split by '*' and
 * '@'. So the id each Add method builds must match what DisplayNodeGrid and the fee-grid loaders
 * parse. Loaders share components cached in CompList, which OnValidate clears. ReviewCVGrpUpdate
 * saves one edited row of the review-type/code-violation-group grid inside a transaction.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Saves the single edited row of the review type / code violation group grid. It checks
        /// that the row's record exists, that the review type is valid for the current application
        /// type, that the code violation group exists, and that the pair is not already linked
        /// under another key. It commits when the result is success with no NoDataFound flag and
        /// rolls back otherwise, then reloads the collection and refreshes the grid.
        /// </summary>
        public Result ReviewCVGrpUpdate()
        {
            Result oResult = Result.Success;

            // Reuses the group component cached in CompList under m_ReviewTypeCVGroupId and
            // creates a fresh one only when none is cached.
            IReviewTypeCodeViolationGroup oRevCvGroup = (IReviewTypeCodeViolationGroup)CompList.GetByID(m_ReviewTypeCVGroupId);
            if (oRevCvGroup == null)
            {
                oRevCvGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroup", CurrentUser);
            }
            // The collection is only fetched from CompList, never created, so a missing collection
            // ends in the "Unable to load all components" message.
            IReviewTypeCodeViolationGroupCollection oRevCvGroupColl = (IReviewTypeCodeViolationGroupCollection)CompList.GetByID(m_ReviewTypeCVGroupCollId);

            // A throwaway group component used only to check that the code typed in the row
            // exists.
            ICodeViolationGroup oCVGroup = (ICodeViolationGroup)NewComponent("Welririx.CDR.Planning.CodeViolationGroup", CurrentUser);

            if (oRevCvGroup != null && oRevCvGroupColl != null && oCVGroup != null)
            {
                // The application type key comes from page state; the cast assumes "AppTypeKey"
                // has been saved as an int.
                int iApTypeKey = (int)GetStateValue("AppTypeKey");
                int iRevTypeKeyOld = oRevCvGroup.ReviewType.ReviewTypeKey;

                try
                {
                    GridState oState = (GridState)GetControlValueContaining("grReviewTypeCVGrps");  //The grid with the data to save
                    // Exactly one updated row is required; zero rows or several edited rows both
                    // fall through to the message below without saving anything.
                    if (oState != null && oState.UpdatedRows.Count == 1)
                    {

                        // The transaction is opened on the group component, so CommitTransaction
                        // and RollBackTransaction below must be called on that same object.
                        oRevCvGroup.BeginTransaction();
                        try
                        {
                            string tBind;
                            foreach (GridState.GridRow oGridRow in oState.UpdatedRows)
                            {
                                // Clears values left from any previous use of the cached component
                                // before the row's key is applied and the record reloaded.
                                oRevCvGroup.Clear();

                                // Properties are set through each grid column's Bind name, so the
                                // column-to-property mapping lives in the grid definition.
                                tBind = oGridRow.Cells["gcKey"].Column.Bind;
                                oResult = oRevCvGroup.SetProperty(tBind, oGridRow.Cells["gcKey"].Value);
                                oResult = oRevCvGroup.Load();
                                // Edits go ahead only when the keyed record was actually found; a
                                // successful load with NoDataFound goes to "Record not found."
                                if (oResult.IsSuccess && !oResult.IsNoDataFound)
                                {
                                    tBind = oGridRow.Cells["gcEffDate"].Column.Bind;
                                    oResult = oRevCvGroup.SetProperty(tBind, oGridRow.Cells["gcEffDate"].Value);

                                    tBind = oGridRow.Cells["gcExpDate"].Column.Bind;
                                    // The += combines the two SetProperty results, so a failure on
                                    // either date keeps oResult from being a success.
                                    oResult += oRevCvGroup.SetProperty(tBind, oGridRow.Cells["gcExpDate"].Value);


                                    oRevCvGroup.ReviewType.Code = (string)oGridRow.Cells["gcReviewType"].Value;
                                    // The review type code and the current application type
                                    // together identify the review type that ValidateReviewType
                                    // looks up.
                                    oRevCvGroup.ReviewType.ApplicationType.ApplicationTypeKey = iApTypeKey;

                                    //Check that the review type is valid

                                    IReviewType oReviewTypeTemp = (IReviewType)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewType", null, CurrentUser);
                                    if (oReviewTypeTemp != null)
                                    {
                                        oReviewTypeTemp = oRevCvGroup.ReviewType;
                                    }
                                    if (oResult.IsSuccess)
                                        oResult = ValidateReviewType(ref oReviewTypeTemp, oRevCvGroup.ReviewType.ApplicationType, false, "");
                                    if (oResult.IsSuccess)
                                    {
                                        oRevCvGroup.ReviewType = oReviewTypeTemp; //Update reviewType
                                    }

                                    // NoDataFound here means the review type code is unknown for
                                    // this application type or has expired. That flag stays on
                                    // oResult, so the commit check below rolls back.
                                    if (oResult.IsNoDataFound)
                                    {
                                        OpenMessageBox("Unable to find " + (string)oGridRow.Cells["gcReviewType"].Value + " Review type in this Application type. Or Review Type is expired.");
                                    }

                                    if (oResult.IsSuccess && !oResult.IsNoDataFound)
                                    {
                                        //Check the cv group is valid
                                        oCVGroup.Code = (string)oGridRow.Cells["gcCVGrp"].Value;
                                        oResult = oCVGroup.Load();
                                        // A successful load that finds no group leaves NoDataFound
                                        // on oResult. The commit test after the loop then rolls
                                        // the transaction back.
                                        if (oResult.IsSuccess && oResult.IsNoDataFound) //Rollback
                                        {
                                            OpenMessageBox("Unable to find Code Violation Group " + (string)oGridRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                        else if (oResult.IsSuccess)
                                        {
                                            oRevCvGroup.CodeViolationGroup.Code = (string)oGridRow.Cells["gcCVGrp"].Value;

                                            // Looks up any existing link for the new review type
                                            // and group pair, to stop a second row from linking
                                            // the same pair.
                                            int iRevLinkGroupKey = GetRevLinkGroupKey(oRevCvGroup.ReviewType.ReviewTypeKey, oRevCvGroup.CodeViolationGroup.Code);
                                            // The update goes ahead when no link exists (key 0) or
                                            // when the link found is this row itself. Example:
                                            // editing row 57 to a pair already stored as row 60
                                            // returns 60, so no update is made and a message is
                                            // shown.
                                            if (iRevLinkGroupKey == (int)oGridRow.Cells["gcKey"].Value || iRevLinkGroupKey == 0)
                                                oResult = oRevCvGroup.Update();
                                            else //rollback
                                                OpenMessageBox("Unable to update Review Type. The Review Type " + (string)oGridRow.Cells["gcReviewType"].Value + " already exist in Code Violation Group " + (string)oGridRow.Cells["gcCVGrp"].Value + ".");
                                        }
                                    }
                                }
                                else
                                {
                                    OpenMessageBox("Record not found.");
                                }
                            }
                            // The final result decides commit or rollback; a NoDataFound result
                            // rolls back even though it counts as success.
                            if (oResult.IsSuccess && !oResult.IsNoDataFound)
                            {
                                oResult = oRevCvGroup.CommitTransaction();
                            }
                            else
                            {
                                oRevCvGroup.RollBackTransaction();
                            }
                            // Reloads the collection for the application type and refreshes the
                            // grid whether the save committed or rolled back, so the grid shows
                            // what is stored.
                            oRevCvGroupColl.Clear();
                            oRevCvGroupColl.LoadByAppType(iApTypeKey);
                            oState.Refresh(true);
                        }
                        catch (Exception ex)
                        {
                            // Any exception during the row work undoes the transaction before the
                            // error is shown.
                            oRevCvGroup.RollBackTransaction();
                            OpenErrorBox(ex);
                        }
                    }
                    else
                    {
                        OpenMessageBox("Unable to find grid or rows to add to grid.");
                    }
                }
                catch (Exception ex)
                {
                    OpenErrorBox(ex);
                }
                // Clears the cached group component after every attempt, so the next call starts
                // from an empty object.
                oRevCvGroup.Clear();
            }
            else OpenMessageBox("Unable to load all components.");

            return oResult;
        }

        /// <summary>
        /// Returns the key of the review type / code violation group record matching a review type
        /// key and a group code. The caller treats 0 as no match and compares any other value with
        /// the edited row's key.
        /// </summary>
        public int GetRevLinkGroupKey(int typeKey, string cvGroup)
        {
            // Uses a new component rather than the cached one, so this lookup does not disturb the
            // row being edited.
            IReviewTypeCodeViolationGroup oRevLinkGroup = (IReviewTypeCodeViolationGroup)NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroup", CurrentUser);
            oRevLinkGroup.CodeViolationGroup.Code = cvGroup;
            // The child object is assigned back through its own property setter after its code is
            // set; the review type below is handled the same way.
            oRevLinkGroup.CodeViolationGroup = oRevLinkGroup.CodeViolationGroup;
            oRevLinkGroup.ReviewType.ReviewTypeKey = typeKey;
            oRevLinkGroup.ReviewType = oRevLinkGroup.ReviewType;
            // LoadByID fills ReviewTypeCodeViolationGroupKey from the code and key set above.
            oRevLinkGroup.LoadByID();
            return oRevLinkGroup.ReviewTypeCodeViolationGroupKey;
        }

        /// <summary>
        /// Adds a "Code Violation Groups" child under nodeID if the user holds either of two access
        /// rights. Whatever happens, the method returns Result.Success, since oResult is never
        /// changed.
        /// </summary>
        private Result AddCodeViolationNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result oResult = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(38012) || CurrentUser.HasAccess(38025))
                {
                    // A process state key of 1 adds an expandable group node. Its id replaces the
                    // first four characters of the parent id with "GRP_", so a parent "ABC_15"
                    // gives "GRP_15". No end-of-children command is sent, so the node can still be
                    // expanded.
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb GRPNode = new TreeNodeWeb("GRP_" + nodeID.Substring(4), "Code Violation Groups");
                        GRPNode.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, GRPNode, true));
                    }
                    else
                    {
                        // Other states get a leaf id like "PSI_7@PS3" for application type 7 and
                        // state 3. DisplayNodeGrid sends "PSI_" ids to LoadInspectionsGrid; such
                        // an id ends in the state key, so it does not hit the "@PS" check.
                        string newNode = "PSI_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
                        TreeNodeWeb CATNode = new TreeNodeWeb(newNode, "Code Violation Groups");
                        CATNode.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, CATNode, true));
                        // Marks the new node as having no children, so expanding it requests
                        // nothing more.
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNode));
                    }
                }
                return oResult;
            }
            catch (Exception ex)
            {
                // An error, such as a parent id shorter than four characters in Substring, is
                // shown in an error box and still returns success.
                OpenErrorBox(ex);
                return oResult;
            }
        }

        /// <summary>
        /// Adds a constraints node labelled with m_ConstraintsCollCompId, with the same access
        /// check and return behaviour as AddCodeViolationNode.
        /// </summary>
        private Result AddConstraintsNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(29550))
                {
                    if (dProcStateKey == 1)
                    {
                        // For state key 1 the id is "CSCAT_" plus the parent id after its first
                        // four characters; the node gets no children.
                        TreeNodeWeb CATNode = new TreeNodeWeb("CSCAT_" + nodeID.Substring(4), m_ConstraintsCollCompId);
                        CATNode.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, CATNode, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CSCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        // For other states the id is "PSCS_" plus the application type key, "@"
                        // and the state key, for example "PSCS_7@3". DisplayNodeGrid sends it to
                        // LoadConstraintsGrid. The "PSC_" check there does not catch it, since
                        // "PSCS_" does not start with "PSC_".
                        string newNode = "PSCS_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();
                        TreeNodeWeb CATNode = new TreeNodeWeb(newNode, m_ConstraintsCollCompId);
                        CATNode.IconUrl = "none";
                        Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, CATNode, true));
                        Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNode));
                    }
                }
                return oResult;
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                return oResult;
            }
        }



        /// <summary>
        /// Adds a leaf "Status Codes" node whose id is "SCAT_" plus the parent id after its first
        /// four characters. dApTypeKey is not used in building it.
        /// </summary>
        private Result AddStatusCodeNode(int dApTypeKey, string nodeID)
        {
            Result oResult = Result.Success;
            try
            {
                // Nothing is added without this access right, and success is still returned.
                if (CurrentUser.HasAccess(17041))
                {
                    TreeNodeWeb SCNode = new TreeNodeWeb("SCAT_" + nodeID.Substring(4), "Status Codes");
                    SCNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, SCNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "SCAT_" + nodeID.Substring(4)));
                }
                return oResult;
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                return oResult;
            }
        }

        /// <summary>
        /// Adds the leaf "Inspections" category node with id "VCAT_" plus the parent id after its
        /// first four characters. It always returns Result.Success.
        /// </summary>
        private Result AddInspCodeViolationCategoryNode(string nodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(38021))
                {
                    TreeNodeWeb CodeViolationCategoryNode = new TreeNodeWeb("VCAT_" + nodeID.Substring(4), "Inspections");
                    CodeViolationCategoryNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, CodeViolationCategoryNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "VCAT_" + nodeID.Substring(4)));
                }
                return oResult;
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                return oResult;
            }
        }

        /// <summary>
        /// Adds the leaf "Reviews" category node with id "RCAT_" plus the parent id after its first
        /// four characters. It always returns Result.Success.
        /// </summary>
        private Result AddReviewCodeViolationCategoryNode(string nodeID)
        {
            Result oResult = Result.Success;
            try
            {
                // This right is also one of the two that AddCodeViolationNode accepts.
                if (CurrentUser.HasAccess(38025))
                {
                    TreeNodeWeb ReviewCodeViolationCategoryNode = new TreeNodeWeb("RCAT_" + nodeID.Substring(4), "Reviews");
                    ReviewCodeViolationCategoryNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, ReviewCodeViolationCategoryNode, true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "RCAT_" + nodeID.Substring(4)));
                }
                return oResult;
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                return oResult;
            }
        }

        /// <summary>
        /// Adds the Inspections category node, then the Reviews category node, under a code
        /// violation group node. Both helpers return success even when they fail, so in practice
        /// the second always runs.
        /// </summary>
        private Result PopulateCodeViolationGroup(string nodeID)
        {
            Result oResult = Result.Success;
            oResult = AddInspCodeViolationCategoryNode(nodeID);
            if (oResult.IsSuccess)
            {
                oResult = AddReviewCodeViolationCategoryNode(nodeID);
            }
            return oResult;
        }

        /// <summary>
        /// Sets bMatch when the selected node has sPrefix and the grid's column sColID is visible
        /// exactly when the node is not a process-state node. Example: a visible column with a node
        /// ending in m_ProcessStateNodeSuffix gives false.
        /// </summary>
        public Result NodeTypeMatch(TreeSelectionState tss, string sGridName, string sColID, string sPrefix, out bool bMatch)
        {
            Result oResult = Result.Success;
            bMatch = false;

            // A null selection state or grid name returns a BadNodeSelection result at Debug
            // severity, with bMatch false.
            if (null != tss && null != sGridName)
            {
                string nodeid = tss.ActionNodeId;
                // A node without the prefix is not an error: the result stays success and bMatch
                // stays false.
                if (nodeid.StartsWith(sPrefix))
                {
                    GridState oState = (GridState)GetControlValueContaining(sGridName);
                    if (oState != null)
                    {
                        // Only the first column with a matching ID is checked. If none matches,
                        // bMatch stays false and success is returned.
                        for (int i = 0; i < oState.Columns.Count; i++)
                        {
                            if (oState.Columns[i].ID == sColID)
                            {
                                if ((oState.Columns[i].Visible && !nodeid.EndsWith(m_ProcessStateNodeSuffix))
                                    || (!oState.Columns[i].Visible && nodeid.EndsWith(m_ProcessStateNodeSuffix)))
                                {
                                    bMatch = true;
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The grid could not be found in the posted control values.
                        oResult = new Result((int)ErrorCodes.BadNodeSelection, ResultSeverity.Debug, "Node selection failed");
                    }
                }
            }
            else
            {
                oResult = new Result((int)ErrorCodes.BadNodeSelection, ResultSeverity.Debug, "Node selection failed");
            }

            return oResult;
        }

        /// <summary>
        /// Sends the selected tree node to the loader that swaps the matching grid into the
        /// "uccTypes" area. Order matters: the first matching prefix wins, and each loader reports
        /// through bHandled whether it showed a grid.
        /// </summary>
        public void DisplayNodeGrid()
        {
            Result oResult = Result.Success;
            bool bHandled = false;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // No tree selection posted means nothing is loaded, not even the default grid.
                if (tss == null)
                    return;

                string nodeid = tss.ActionNodeId;

                if (null != nodeid)
                {
                    //Application types under Tree level
                    if (nodeid.EndsWith("@AT"))
                    {
                        // This test is a separate if, not part of the chain below, so a node
                        // ending in "@AT" still runs through the prefix checks. A later loader
                        // that matches can overwrite bHandled.
                        bHandled = LoadApplicationTypes(nodeid);
                    }

                    //Application types under Process State level
                    if (nodeid.StartsWith("PSAPTYPE_"))
                    {
                        LoadApplicationTypesForProcessState(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith("PSSTACHK_"))
                    {
                        LoadStatusChecksForProcessState(nodeid, out bHandled);
                    }
                    else if (nodeid.EndsWith("@PS")) // Parent Process State
                        bHandled = SwapView("uccTypes", PagePath + "/PlanProcessManagerCheckTypeGridEmpty.ascx").IsSuccess;
                    else if (nodeid.CompareTo(m_ProcessState_ID) == 0)
                        bHandled = SwapView("uccTypes", PagePath + "/PlanProcessManagerCheckTypeGridEmpty.ascx").IsSuccess;
                    else if (nodeid.StartsWith("PSI_"))
                    {
                        LoadInspectionsGrid(nodeid, out bHandled);
                    }
                        //Check for deposit type nodes
                    else if (nodeid.StartsWith(m_REGULARPREFIX))
                    {
                        // The fee node id is saved in state before the fee grid is loaded. The fee
                        // loaders always set bHandled to true, so fee nodes never fall back to the
                        // application types grid.
                        this.SaveStateValue("FeeTypeNode", nodeid);
                        LoadRegularFeeGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith(m_ATCOSTPREFIX))
                    {
                        this.SaveStateValue("FeeTypeNode", nodeid);
                        LoadAtCostFeeGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith(m_ADDITIONALDEPOSITPREFIX))
                    {
                        this.SaveStateValue("FeeTypeNode", nodeid);
                        LoadAdditionalDepositFeeGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith(m_INITIALDEPOSITPREFIX))
                    {
                        this.SaveStateValue("FeeTypeNode", nodeid);
                        LoadInitialDepositFeeGrid(nodeid, out bHandled);
                    }
                        //Check for review Type Nodes
                    else if (nodeid.StartsWith("PSR_"))
                    {
                        LoadReviewsGrid(nodeid, out bHandled);
                    }
                        //Check for Condition Type Nodes
                    else if (nodeid.StartsWith("PSC_"))
                    {
                        LoadConditionsGrid(nodeid, out bHandled);
                    }
                        //Check for Hearing Process nodes
                    else if (nodeid.StartsWith("PSH_"))
                    {
                        // The hearing loader returns a Result rather than bHandled, so it is
                        // handled only when that result is success.
                        oResult = LoadHearingTypeListForPS(nodeid);
                        if (oResult.IsSuccess)
                        {
                            bHandled = true;
                        }
                    }
                    else if (nodeid.StartsWith(m_ApplicationDetailsNodePrefix))
                    {
                        // Detail nodes save their id under "DtlTypeNode", the same way fee nodes
                        // use "FeeTypeNode".
                        this.SaveStateValue("DtlTypeNode", nodeid);
                        LoadApplicationDetailsGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith(m_InspectionDetailsNodePrefix))
                    {
                        this.SaveStateValue("DtlTypeNode", nodeid);
                        LoadInspectionDetailsGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith(m_ReviewDetailsNodePrefix))
                    {
                        this.SaveStateValue("DtlTypeNode", nodeid);
                        LoadReviewDetailsGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith(m_HearingDetailsNodePrefix))
                    {
                        this.SaveStateValue("DtlTypeNode", nodeid);
                        LoadHearingDetailsGrid(nodeid, out bHandled);
                    }
                    else if (nodeid.StartsWith("PSCS_"))
                    {
                        LoadConstraintsGrid(nodeid, true, out bHandled);
                    }

                    //If nodeid isnt check type we will load application type grid
                    if (!bHandled)
                    {
                        SwapView("uccTypes", PagePath + "/PlanApplicationTypesGrid.ascx");
                    }
                }

            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
        }

        /// <summary>
        /// Expands the selected tree node through PopulateChildNodes. Without a tree selection it
        /// returns success and adds nothing; an exception is shown and success is returned.
        /// </summary>
        public Result LoadChildNodes()
        {
            Result oResult = Result.Success;
            try
            {
                TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (tss != null)
                {
                    string nodeid = tss.ActionNodeId;
                    oResult = PopulateChildNodes(nodeid);
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }

            return oResult;
        }

        /// <summary>
        /// Empties CompList so components cached by the grid loaders and ReviewCVGrpUpdate are
        /// dropped before the view closes; the close result is returned.
        /// </summary>
        public Result OnValidate()
        {
            // cleanup CompList
            CompList.Clear();

            return CloseView();
        }

        /// <summary>
        /// Adds the leaf Initial Deposit fee node for a process state or application type parent,
        /// if the user has the fee access right. Its id is the form that DisplayNodeGrid and
        /// LoadInitialDepositFeeGrid parse back. It always returns success.
        /// </summary>
        private Result AddInitialDepositNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(1760))
                {
                    string newNode = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        // A process-state parent id has three leading characters, then the state
                        // key up to '*', then the application type key up to the first '@'.
                        // Example: "XYZ12*34@..." gives state 12 and type 34, and the new id is
                        // the prefix, "12*34" and m_ProcessStateNodeSuffix.
                        int parentPSKey = int.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));
                        int startIndex = parentNodeID.IndexOf("*") + 1;
                        int APTypeKey = int.Parse(parentNodeID.Substring(startIndex, parentNodeID.IndexOf("@") - startIndex));
                        newNode = m_INITIALDEPOSITPREFIX + parentPSKey.ToString() + "*" + APTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        newNode = m_INITIALDEPOSITPREFIX + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb InitialDepositNode = new TreeNodeWeb(newNode, m_InitialDeposit);
                    InitialDepositNode.IconUrl = "none";
                    // Unlike the category nodes above, these fee nodes are added with false as the
                    // last argument.
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, InitialDepositNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNode));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Same as AddInitialDepositNode, for the Additional Deposit node; the same ids are
        /// produced with m_ADDITIONALDEPOSITPREFIX.
        /// </summary>
        private Result AddAdditionalDepositNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(1760))
                {
                    string newNode = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        // The parse matches AddInitialDepositNode, so the parent id must contain
                        // '*' before its first '@'; otherwise Substring or int.Parse throws and an
                        // error box is shown.
                        int parentPSKey = int.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));
                        int startIndex = parentNodeID.IndexOf("*") + 1;
                        int APTypeKey = int.Parse(parentNodeID.Substring(startIndex, parentNodeID.IndexOf("@") - startIndex));
                        newNode = m_ADDITIONALDEPOSITPREFIX + parentPSKey.ToString() + "*" + APTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        newNode = m_ADDITIONALDEPOSITPREFIX + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb AdditionalDepositNode = new TreeNodeWeb(newNode, m_AdditionalDeposit);
                    AdditionalDepositNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, AdditionalDepositNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNode));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Same as AddInitialDepositNode, for the At Cost fee node, using m_ATCOSTPREFIX and the
        /// m_AtCost label.
        /// </summary>
        private Result AddAtCostNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(1760))
                {
                    string newNode = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        int parentPSKey = int.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));
                        int startIndex = parentNodeID.IndexOf("*") + 1;
                        int APTypeKey = int.Parse(parentNodeID.Substring(startIndex, parentNodeID.IndexOf("@") - startIndex));
                        newNode = m_ATCOSTPREFIX + parentPSKey.ToString() + "*" + APTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        newNode = m_ATCOSTPREFIX + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb AtCostNode = new TreeNodeWeb(newNode, m_AtCost);
                    AtCostNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, AtCostNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNode));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }



        /// <summary>
        /// Same as AddInitialDepositNode, for the Regular fee node, using m_REGULARPREFIX and the
        /// m_Regular label.
        /// </summary>
        private Result AddRegularNode(int parentNodeKey, DetailsParentNodeType parentNodeType, string parentNodeID)
        {
            Result oResult = Result.Success;
            try
            {
                if (CurrentUser.HasAccess(1760))
                {
                    string newNode = null;
                    if (parentNodeType == DetailsParentNodeType.ProcessStateNode)
                    {
                        int parentPSKey = int.Parse(parentNodeID.Substring(3, parentNodeID.IndexOf("*") - 3));
                        int startIndex = parentNodeID.IndexOf("*") + 1;
                        int APTypeKey = int.Parse(parentNodeID.Substring(startIndex, parentNodeID.IndexOf("@") - startIndex));
                        newNode = m_REGULARPREFIX + parentPSKey.ToString() + "*" + APTypeKey.ToString() + m_ProcessStateNodeSuffix;
                    }
                    else if (parentNodeType == DetailsParentNodeType.ApplicationTypeNode)
                        newNode = m_REGULARPREFIX + parentNodeKey.ToString() + "@APPLICATIONTYPE";

                    TreeNodeWeb RegularNode = new TreeNodeWeb(newNode, m_Regular);
                    RegularNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, parentNodeID, RegularNode, false));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNode));
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            return oResult;
        }

        /// <summary>
        /// Loads the shared application type and its fee types for an Initial Deposit node, then
        /// shows the plain or milestone grid depending on the node's suffix. bHandled is set to
        /// true on every path, including errors and unmatched suffixes.
        /// </summary>
        private void LoadInitialDepositFeeGrid(string nodeID, out bool bHandled)
        {
            try
            {
                IApplicationType oApplicationType = null;

                // Works on the application type component cached in CompList; if none is cached,
                // no grid is swapped.
                oApplicationType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                if (oApplicationType != null)
                {

                    // Clears data from the previous selection before this node's key is applied.
                    oApplicationType.Clear();
                    if (nodeID.EndsWith("@APPLICATIONTYPE"))
                    {
                        // Removes the prefix and the "@APPLICATIONTYPE" suffix to get the key, the
                        // reverse of AddInitialDepositNode. Example: prefix + "25@APPLICATIONTYPE"
                        // gives 25.
                        int aptypekey = int.Parse(nodeID.Substring(m_INITIALDEPOSITPREFIX.Length, nodeID.Length - m_INITIALDEPOSITPREFIX.Length - "@APPLICATIONTYPE".Length));
                        oApplicationType.ApplicationTypeKey = aptypekey;
                        oApplicationType.LoadByKey();
                        oApplicationType.FeeTypes.Load();

                        CmdSwapView oSwapCmd;
                        SwapView("uccTypes", PagePath + "/PlanInitialDepositTypesGrid.ascx", out oSwapCmd);
                        bHandled = true;
                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        // The state key runs from the end of the prefix to '*', and the
                        // application type key from '*' to the first '@', matching the
                        // process-state id built by AddInitialDepositNode.
                        int pskey = int.Parse(nodeID.Substring(m_INITIALDEPOSITPREFIX.Length, nodeID.IndexOf("*") - m_INITIALDEPOSITPREFIX.Length));
                        int startIndex = nodeID.IndexOf("*") + 1;
                        int aptypekey = int.Parse(nodeID.Substring(startIndex, nodeID.IndexOf("@") - startIndex));

                        oApplicationType.ApplicationTypeKey = aptypekey;
                        oApplicationType.Load();

                        // The state key is set on FeeTypes before FeeTypes.Load, so the fee types
                        // are loaded for that process state; the application-type branch leaves it
                        // unset.
                        oApplicationType.FeeTypes.AddOnProcessState = pskey;
                        oApplicationType.FeeTypes.Load();
                        CmdSwapView oSwapCmd;
                        SwapView("uccTypes", PagePath + "/PlanInitialDepositTypesGridMileStone.ascx", out oSwapCmd);
                        bHandled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            // Overrides whatever the branches set, so the caller always treats the node as
            // handled.
            bHandled = true;
        }

        /// <summary>
        /// Same flow as LoadInitialDepositFeeGrid, for Additional Deposit nodes: the keys are
        /// parsed with m_ADDITIONALDEPOSITPREFIX and the additional deposit grids are shown.
        /// </summary>
        private void LoadAdditionalDepositFeeGrid(string nodeID, out bool bHandled)
        {
            try
            {
                IApplicationType oApplicationType = null;

                oApplicationType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                if (oApplicationType != null)
                {

                    oApplicationType.Clear();
                    if (nodeID.EndsWith("@APPLICATIONTYPE"))
                    {
                        int aptypekey = int.Parse(nodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, nodeID.Length - m_ADDITIONALDEPOSITPREFIX.Length - "@APPLICATIONTYPE".Length));
                        oApplicationType.ApplicationTypeKey = aptypekey;
                        oApplicationType.LoadByKey();
                        oApplicationType.FeeTypes.Load();

                        CmdSwapView oSwapCmd;
                        SwapView("uccTypes", PagePath + "/PlanAdditionalDepositFeeTypeGrid.ascx", out oSwapCmd);
                        bHandled = true;
                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        // Parses the process-state form that AddAdditionalDepositNode builds: the
                        // state key before '*', and the application type key between '*' and the
                        // first '@'.
                        int pskey = int.Parse(nodeID.Substring(m_ADDITIONALDEPOSITPREFIX.Length, nodeID.IndexOf("*") - m_ADDITIONALDEPOSITPREFIX.Length));
                        int startIndex = nodeID.IndexOf("*") + 1;
                        int aptypekey = int.Parse(nodeID.Substring(startIndex, nodeID.IndexOf("@") - startIndex));

                        oApplicationType.ApplicationTypeKey = aptypekey;
                        oApplicationType.Load();

                        // The fee-type load is given the state key, matching the milestone grid
                        // swapped in below.
                        oApplicationType.FeeTypes.AddOnProcessState = pskey;
                        oApplicationType.FeeTypes.Load();
                        CmdSwapView oSwapCmd;
                        SwapView("uccTypes", PagePath + "/PlanAdditionalDepositFeeTypeGridMileStone.ascx", out oSwapCmd);
                        bHandled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
            // As in the initial deposit loader, bHandled ends true even after an error.
            bHandled = true;
        }
    }
}
