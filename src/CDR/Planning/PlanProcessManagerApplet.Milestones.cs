/*
 * Drives the milestone (process state) part of a plan process manager tree applet: it fills tree
 * nodes, opens the add, edit and status-check modal pages, and saves or deletes milestones. Tree
 * node ids carry the database keys, in forms such as "PS@<milestone key>", "PSAPTYPE_<key>",
 * "PSSTACHK_<key>" and "IPS_<application type key>@PS", and the handlers parse those keys back out
 * of the ids. The add and edit flows share one milestone component kept in CompList under
 * m_PlanProcessState: OnCreateProcessState or OnEditProcessState prepares it and stores
 * CurrentMode. OnProcessStateSave validates it and closes the modal with the name
 * "AddProcessState" or "UpdateProcessState", matching the methods below that write it inside a
 * transaction and repopulate the tree. Tree changes are not made directly; they are queued as
 * commands on Page.
 */
namespace Welririx.CDR.Planning
{
    using System;
    using System.Data;

    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using Welririx.Core.Data;
    using Welririx.Core.Data.Paging;
    using Welririx.Core.Business;
    using Welririx.Billing;

    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// In Update mode with an Action state value, shows the category edit box only for a Clone
        /// action, but sets the navigation bar's access id for any action. When the CDR Billing
        /// license is present, it shows the bill type box and the account type drop-down, and loads
        /// the bill type named by the application type. Exceptions are shown in an error box, and
        /// the result gathered so far is returned.
        /// </summary>
        Result InitialLoadApplicationTypeData()
        {
            Result res        = Result.Success;
            string modeAction = string.Empty;

            try
            {
                //if page is in Update mode the TypeCode Editbox which is visible only for clone
                //will have its visibility set to TRUE and Applicationtype clonetype grid if found
                //The condition (componentID == m_Processes_ID) is handled in ProcessStateMenuPressed                   
                ApplicationPageMode mode = (ApplicationPageMode)GetStateValue("CurrentMode");
                if (mode == ApplicationPageMode.Update)
                {
                    // Display Clone Controls if clonning.  
                    // The clone controls are disable if mode = Update      
                    if (GetStateValue("Action") != null)
                    {
                        // The Action value is compared as a string, so only the exact text "Clone"
                        // reveals the category box.
                        modeAction = Converter.CastToString(GetStateValue("Action"));

                        if (modeAction.Equals("Clone"))
                        {
                            EditBox ebCategory = (EditBox)FindControl("ebCategory");
                            if (ebCategory != null)
                            {
                                ebCategory.Visible = true;
                            }                                                                    
                        }

                        // This step sits outside the Clone check, so it runs for any non-null
                        // Action in Update mode.
                        NavigationBar nbCreatePlanApplType = (NavigationBar)FindControl("nbCreatePlanApplType");
                        if (nbCreatePlanApplType != null)
                        {
                            // Only the first item's view access id is changed, so the bar must
                            // hold at least one item or the indexer throws.
                            nbCreatePlanApplType.Items[0].ViewAccessId = (int)ApplicationFeature.PlanAdminAddApplicationType;
                        }
                    }
                }

                // Load Application Type info if CDR Billing license exists.
                if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
                {
                    // Both components are looked up by id in CompList; the bill type component is
                    // used below whenever the application type has a billed key, so it must
                    // already be registered then.
                    IApplicationType oAppType     = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                    IBillType        oBillType    = (IBillType)CompList.GetByID(m_BillTypeCompId);
                    EditBox          ebBillType   = (EditBox)FindControl("ebBillType");
                    if (ebBillType != null)
                    {
                        ebBillType.Visible  = true;
                        ebBillType.Required = true;

                        if (mode == ApplicationPageMode.Update)
                        {
                            // In Update mode the bill type stays editable only while an
                            // application is being cloned; in other modes Enabled is left as the
                            // control had it.
                            ebBillType.Enabled  = IsCloningApplication;
                        }

                        if (oAppType != null)
                        {
                            // If the Application Bill Type has been defined use it.
                            if (oAppType.BillTypeKey > (int)BillTypeReservedKey.UnBillable)
                            {
                                // Load the Application Type billing type
                                oBillType.BillTypeKey = oAppType.BillTypeKey;
                                // LoadByKey runs after BillTypeKey is copied, so the loaded record
                                // is the application type's own bill type.
                                oBillType.LoadByKey();
                            }
                        }
                    }
                    // Make the drop down box visible
                    DropDownBox ddbAccountType  = (DropDownBox)FindControl("ddbAccountType");
                    if (ddbAccountType != null)
                    {
                        ddbAccountType.Visible  = true;
                    }                    
                    // The drop-down setup result is combined into res with the Result + operator
                    // rather than assigned to it.
                    res += SetRespAccountHolderDropDownProperties(RespAcctHolderDDBCtrlId);
                    
                }
            }
            catch (System.Exception exp)
            {
                // The exception is shown and swallowed, so callers still get res as it stood
                // before the throw.
                OpenErrorBox(exp);
            }
            return res;
        }

        /// <summary>
        /// Fills the ddlBillType drop-down with every bill type whose BillingFamily is CDR. Each
        /// row becomes one item whose ID and Value are the bill type key and whose Text is the bill
        /// type name. Items are appended to the list as it is. If the drop-down is not found,
        /// nothing is queried and Success is returned.
        /// </summary>
        Result LoadCDRBillTypes()
        {
            Result      res             = Result.Success;

            DropDownBox ddlBillType     = (DropDownBox)FindControl("ddlBillType");
            if (ddlBillType != null)
            {
                SqlBuilder select           = new SqlBuilder(this.CurrentUser.UserInfo.UsersDefaultProvider);
                DataSetPager accountPager;

                DBOperativeCollection oCol = new DBOperativeCollection();
                // The single filter keeps only bill types of the CDR billing family, so the count
                // check below always passes.
                oCol.Add(new IDOperativeByCommonID("Billing", "BillType.BillingFamily", ComparisonOperator.Equal, (int)BillingFamily.CDR));

                // The query is initialised first, then the where clause is set, then the table and
                // columns are added.
                select.InitializeQuery();
                if (oCol.Count > 0)
                {
                    select.SetAllWhereOperatives(oCol);
                }

                select.AddTableToQuery("Billing", m_BillTypeCompId);
                // Column order here fixes the row layout read below: index 0 is the key and index
                // 1 is the name.
                select.AddSelectColumn("Billing", "BillType.BillTypeKey");
                select.AddSelectColumn("Billing", "BillType.BillType");

                // Execute query
                res = select.ExecuteSql(out accountPager);

                if (accountPager != null)
                {
                    // Only the first table of the pager is read; a null pager leaves the drop-down
                    // untouched and res holds the query result.
                    DataTablePager       dataTable = accountPager.Tables[0];

                    foreach (System.Data.DataRow row in dataTable.Rows)
                    {
                        DropDownItem ddlItem = new DropDownItem();

                        if (ddlItem != null)
                        {
                            ddlItem.ID    =   row[0].ToString();
                            ddlItem.Text  =   row[1].ToString();
                            ddlItem.Value =   row[0].ToString();
                        }
                        // Add drop-down item to drop-down
                        ddlBillType.AddItem(ddlItem);
                    }
                }
            }
            return res;
        }

        #region Tree Populate Methods

        /// <summary>
        /// Adds one milestone leaf under sNodeId. The node id is "PS@" plus the milestone key, so
        /// key 42 gives "PS@42", and the node is labelled with the milestone Code. A context menu
        /// offers Open and Delete, each gated by its own feature id. The add-node command is queued
        /// before the menu command, so the menu refers to a node already added. The new node id is
        /// returned.
        /// </summary>
        string AddProcessStateCommands ( IApplicationProcessState oPS, string sNodeId)
        {
            string             commandId  = "PS@" + oPS.ProcessStateKey.ToString();
            MenuCommandCollection ccmCol  = new MenuCommandCollection();
            AddPopupMenuCommand(ref ccmCol, "Open Milestone"  , "OnEditProcessState"  , (int) ApplicationFeature.PlanAdminAccessStage);
            AddPopupMenuCommand(ref ccmCol, "Delete Milestone", "OnDeleteProcessState", (int) ApplicationFeature.PlanAdminDeleteStage);

            CmdAddTreeContextMenuCommands addCtxMenuCmd = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, commandId, true, ccmCol);
            TreeNodeWeb                   commandNode   = new TreeNodeWeb(commandId, oPS.Code);
            commandNode.IconUrl                         = "page";
            Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, commandNode, true));
            Page.AddCommand(addCtxMenuCmd);

            return commandId;
        }
        
        /// <summary>
        /// Expects a milestone node id such as "PS@42". An empty id returns Success with no work
        /// done. The milestone is loaded by the parsed key, and on success one child group node per
        /// category is queued in the order listed. A failed load returns that result with no
        /// children added. There is no try block, so a non-numeric key makes int.Parse throw to the
        /// caller.
        /// </summary>
        Result PopulateProcessStateNode(string strNodeId)
        {
            Result result = Result.Success;

            if (strNodeId.Length > 0)
            {
                // Skips the three-character "PS@" prefix: "PS@42" gives "42", which is parsed to
                // 42.
                int key = int.Parse( strNodeId.Substring(3, strNodeId.Length - 3) );

                IApplicationProcessState oPS = (IApplicationProcessState)NewComponent(ProcessStateMoniker);
                if (oPS != null)
                {
                    oPS.ProcessStateKey = key;
                    result = oPS.LoadByKey();

                    if (result.IsSuccess)
                    {
                        this.AddInspectionCategoryNode(oPS.ApplicationType.ApplicationTypeKey,oPS.ProcessStateKey,strNodeId);
                        this.AddPlanReviewCategoryNode(oPS.ApplicationType.ApplicationTypeKey,oPS.ProcessStateKey,strNodeId);
                        this.AddConditionCategoryNode (oPS.ApplicationType.ApplicationTypeKey,oPS.ProcessStateKey,strNodeId);
                        // Fees are keyed only by application type, not by milestone, and are
                        // tagged as hanging under a milestone node.
                        this.AddFeesNode              (oPS.ApplicationType.ApplicationTypeKey,                     strNodeId, DetailsParentNodeType.ProcessStateNode);
                        this.AddConstraintsNode       (oPS.ApplicationType.ApplicationTypeKey,oPS.ProcessStateKey,strNodeId);
                        this.AddDetailsGroupNode      (oPS.ProcessStateKey, DetailsParentNodeType.ProcessStateNode,strNodeId);
                        this.AddStatusChecksNode      (oPS.ProcessStateKey,strNodeId);
                        this.AddHearingTypeNode       (oPS.ApplicationType.ApplicationTypeKey,oPS.ProcessStateKey,strNodeId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds the milestone children of an application type group node. The node is reset
        /// first so that repopulating does not leave duplicates. The milestones are then loaded in
        /// ascending DisplayOrder, and each one that loads is added as a leaf. A failed item is
        /// skipped, and result ends up holding the last item's load result.
        /// </summary>
        Result PopulateProcessStates(string strNodeId)
        {
            Result result = Result.Success;
            try
            {
                // clear the state node
                Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId));

                // Load the milestones of the application type
                IApplicationProcessStateCollection col = (IApplicationProcessStateCollection)NewComponent("Welririx.CDR.Planning.ApplicationProcessStateCollection", CurrentUser);
                if ( col == null )
                {
                    OpenMessageBox("Failed to create ApplicationProcessStateCollection component.");
                    // A missing collection component is reported, yet Success is returned.
                    return result;
                }
                // Reads the application type key between the four-character prefix and the "@":
                // "IPS_17@PS" gives Substring(4, 6 - 4) = "17". This is the same form
                // UpdateProcessState builds.
                col.ApplicationType = int.Parse( strNodeId.Substring(4, strNodeId.IndexOf("@") - 4) );

                col.SetOrderBy("DisplayOrder", OrderByDirection.Ascending);
                result = ((IReadOnlyComponent)col).Load();

                // NoDataFound is checked separately because it also counts as IsSuccess; an empty
                // type adds no leaves and returns NoDataFound.
                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    foreach (IApplicationProcessState oPS in col)
                    {
                        // Each milestone is loaded again on its own before being shown; only those
                        // that load become tree nodes.
                        result = oPS.Load();
                        if (result.IsSuccess)
                        {
                            AddProcessStateCommands(oPS, strNodeId);
                        }
                    }
                }
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return result;
        }

        /// <summary>
        /// Queues an "Application Types" child under sNodeId with id "PSAPTYPE_" plus the parent
        /// id, and marks it as having no further children. LoadApplicationTypesForProcessState
        /// later parses everything after that nine-character prefix as an integer key.
        /// </summary>
        Result AddApplicationTypesNode(string sNodeId)
        {
            Result res   = Result.Success;
            try 
            {
                TreeNodeWeb nodeAppTypes            = new TreeNodeWeb("PSAPTYPE_" + sNodeId, "Application Types");
                nodeAppTypes.IconUrl                = "page";

                Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, nodeAppTypes));
                Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSAPTYPE_" + sNodeId));

                return res;
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
                return res;
            }
        }

        /// <summary>
        /// Handles a click on a "PSAPTYPE_" node. It reuses the shared milestone component,
        /// cleared, or creates and registers one. The key comes from the id, so "PSAPTYPE_42" gives
        /// 42, and the application type grid is swapped into the "uccTypes" container once that
        /// milestone loads. Other ids keep the Continuous reserved key, so only the reset happens.
        /// bHandled is always set to true.
        /// </summary>
        Result LoadApplicationTypesForProcessState(string sProcessState, out bool bHandled)
        {
            Result res = Result.Success;
            bHandled = true;

            IApplicationProcessState oPlanProcessState;
            oPlanProcessState  = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
            if (oPlanProcessState != null)
            {
                oPlanProcessState.Clear(); 
            }
            else
            {
                oPlanProcessState  = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                // Registering the new component under m_PlanProcessState lets the other handlers
                // and the swapped-in view find the same instance.
                CompList.Add(oPlanProcessState, m_PlanProcessState);
            }

            if (oPlanProcessState != null)
            {
                int key = (int)ApplicationProcessStateReservedKey.Continuous;

                if (sProcessState.StartsWith("PSAPTYPE_"))
                {
                    // Substring(9) drops exactly the nine characters of "PSAPTYPE_".
                    key = int.Parse(sProcessState.Substring(9));
                }

                if (key != (int)ApplicationProcessStateReservedKey.Continuous)
                {
                    oPlanProcessState.ProcessStateKey   = key;
                    res = oPlanProcessState.LoadByKey();
                    if (res.IsSuccess) 
                    {
                        CmdSwapView cmdSwView;
                        SwapView("uccTypes", PagePath + "/PlanProcessManagerAppTypeGrid.ascx", out cmdSwView);
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// Adds a "Status Checks" leaf under the milestone node, only for users with the
        /// status-check access feature. Its id is "PSSTACHK_" plus the milestone key, so milestone
        /// 42 gives "PSSTACHK_42", which is the form LoadStatusChecksForProcessState and
        /// OnPlanStatusCheckAdd parse back.
        /// </summary>
        Result AddStatusChecksNode(int ProcStateKey, string sNodeId)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess((int)ApplicationFeature.PlanAdminAccessStatusCheck))
                {
                    TreeNodeWeb nodeChecks = new TreeNodeWeb("PSSTACHK_" + ProcStateKey.ToString(), "Status Checks");
                    nodeChecks.IconUrl = "none";
                    
                    Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, sNodeId, nodeChecks));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PSSTACHK_" + ProcStateKey.ToString()));
                }
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        }

        /// <summary>
        /// Same flow as LoadApplicationTypesForProcessState, but for "PSSTACHK_" ids: it resets or
        /// creates the shared milestone, loads it by the parsed key and swaps the status check tab
        /// into "uccTypes". bHandled is always true.
        /// </summary>
        Result LoadStatusChecksForProcessState(string sProcessState, out bool bHandled)
        {
            Result res = Result.Success;
            bHandled = true;

            IApplicationProcessState oPlanProcessState;
            oPlanProcessState  = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
            if (oPlanProcessState != null)
            {
                oPlanProcessState.Clear(); 
            }
            else
            {
                oPlanProcessState  = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                CompList.Add(oPlanProcessState, m_PlanProcessState);
            }

            if (oPlanProcessState != null)
            {
                int key = (int)ApplicationProcessStateReservedKey.Continuous;

                if (sProcessState.StartsWith("PSSTACHK_"))
                {
                    // "PSSTACHK_" is also nine characters long, so Substring(9) leaves only the
                    // key.
                    key = int.Parse(sProcessState.Substring(9));
                }

                if (key != (int)ApplicationProcessStateReservedKey.Continuous)
                {
                    oPlanProcessState.ProcessStateKey   = key;
                    res = oPlanProcessState.LoadByKey();
                    if (res.IsSuccess) 
                    {
                        CmdSwapView cmdSwView;
                        SwapView("uccTypes", PagePath + "/PlanProcessManagerTabStatusCheck.ascx", out cmdSwView);
                    }
                }
            }
            return res;
        }
        #endregion Tree Populate Methods
        #region Process State Methods
        /// <summary>
        /// Starts adding a milestone from an application type group node. The shared component is
        /// cleared or created, its application type key is taken from ActionNodeId, CurrentMode is
        /// stored as "Add", and the milestone page opens as a modal. With no tree selection it
        /// returns Success and does nothing.
        /// </summary>
        public Result OnCreateProcessState()
        {
            Result res   = Result.Success;

            TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (state == null)
            {
                return res;
            }

            string strNodeId = state.ActionNodeId;

            IApplicationProcessState  oPlanProcessState;
            
            try
            {
                oPlanProcessState  = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
                if (oPlanProcessState != null)
                {
                    oPlanProcessState.Clear(); 
                }
                else
                {
                    oPlanProcessState  = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                    CompList.Add(oPlanProcessState, m_PlanProcessState);
                }

                // With ActionNodeId "IPS_17@PS", the text between index 4 and the "@" is "17", so
                // the new milestone belongs to application type 17.
                oPlanProcessState.ApplicationType.ApplicationTypeKey = int.Parse(strNodeId.Substring(4, strNodeId.IndexOf("@") - 4));
                SaveStateValue("CurrentPage", "PlanProcessManagerProcessState.aspx");
                SaveStateValue("CurrentMode", "Add");
                res   = OpenModalWindow(PagePath + "/PlanProcessManagerProcessState.aspx", 800, 616, "Milestone");
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        }

        /// <summary>
        /// Opens an existing milestone for editing from its "PS@&lt;key&gt;" node. It loads the
        /// shared component by that key and opens the modal in "Update" mode. Nothing happens if
        /// the shared component is not yet in CompList. If the load fails or finds nothing, a
        /// message is shown instead.
        /// </summary>
        public Result OnEditProcessState()
        {
            Result res   = Result.Success;
            try
            {
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state == null)
                {
                    return res;
                }

                string strNodeId = state.ActionNodeId;

                IApplicationProcessState  oPlanProcessState;
                oPlanProcessState  = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
                if (oPlanProcessState != null)
                {
                    // Splitting "PS@42" on '@' gives { "PS", "42" }, so nodes[1] is the milestone
                    // key.
                    string[] nodes = strNodeId.Split('@');
            
                    oPlanProcessState.Clear(); 

                    oPlanProcessState.ProcessStateKey = int.Parse(nodes[1]);
                    res = oPlanProcessState.LoadByKey();

                    // NoDataFound is a success result too, so it is excluded explicitly to tell
                    // "not found" apart from a loaded record.
                    if (res.IsSuccess && res != Result.NoDataFound)
                    {
                        if (res.IsSuccess)
                        {
                            SaveStateValue("CurrentPage", "PlanProcessManagerProcessState.aspx");
                            SaveStateValue("CurrentMode", "Update");
                            res = OpenModalWindow(PagePath + "/PlanProcessManagerProcessState.aspx", 800, 621, "Milestone");
                        }
                    }
                    else
                    {
                        OpenMessageBox("Failed to load the selected milestone");
                    }
                }
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        }

        /// <summary>
        /// Deletes the milestone behind a "PS@&lt;key&gt;" node, using a fresh component so the
        /// shared edit component is left alone. The delete runs in a transaction: on success it is
        /// committed and the node is removed from the tree; on failure it is rolled back and a
        /// message is shown. A not-found milestone only shows "Milestone not found."
        /// </summary>
        public Result OnDeleteProcessState()
        {
            Result res   = Result.Success;
            try
            {
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state == null)
                {
                    return res;
                }

                string strNodeId = state.ActionNodeId;

                IApplicationProcessState  oPlanProcessState;
                oPlanProcessState  = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, CurrentUser);
                if (oPlanProcessState != null)
                {
                    string[] nodes = strNodeId.Split('@');

                    oPlanProcessState.ProcessStateKey   = int.Parse(nodes[1]);
                    res = oPlanProcessState.LoadByKey();
                    if ( res.IsSuccess && res != Result.NoDataFound )
                    {
                        oPlanProcessState.BeginTransaction();
                        res = oPlanProcessState.Delete();
                        if ( res.IsSuccess )
                        {
                            oPlanProcessState.CommitTransaction();
                            Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, strNodeId));
                        }
                        else
                        {
                            oPlanProcessState.RollBackTransaction();
                            // Failure code 6012 is the case this handler reports as the milestone
                            // being a default milestone; res is reset to Success so the caller
                            // sees it as handled after the message.
                            if (res.Code == 6012L)
                            {
                                OpenMessageBox("Milestone is being used as a default milestone.");
                                res = Result.Success;
                            }
                            else
                            {
                                OpenMessageBox("Failed to delete the selected milestone.");
                            }
                        }
                    }
                    else
                    {
                        OpenMessageBox ("Milestone not found.");
                    }
                }
            }
            catch (System.Exception exp)
            {
                OpenErrorBox (exp);
            }
            return res;
        }

        public Result OnProcessStateCancel()
        {
            return CloseModalView();
        }

        /// <summary>
        /// Checks that saving would not give the application type a second Initial or Completed
        /// milestone. The type is loaded with its milestones, and any other milestone already
        /// holding a flag the user ticked is a conflict; the first conflict shows one message and
        /// stops the loop. The edited milestone's own key is skipped, so re-saving the milestone
        /// that holds the flag passes. It returns true when the shared component or application
        /// type is unavailable, or when the type is not found.
        /// </summary>
        private bool CheckProcessStateFlags()
        {
            bool flagsAreGood = true;

            IApplicationProcessState oPlanProcessState;
            oPlanProcessState  = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
            if (oPlanProcessState != null)
            {
                // Get Flags
                bool aIsInitial   = (bool)GetControlValue("cbInitialProcessState");
                bool aIsCompleted = (bool)GetControlValue("cbCompletedProcessState");
                int app_key       = oPlanProcessState.ApplicationType.ApplicationTypeKey;

                IApplicationType oApplicationType = ServerApplication.NewComponent(ApplicationTypeMoniker, null, CurrentUser) as IApplicationType;
                if (oApplicationType != null)
                {
                    Result res = Result.Success;
                    oApplicationType.ApplicationTypeKey = app_key;
                    // Recursive processing is set before LoadByKey, and the loop below reads
                    // ApplicationProcessStates from the loaded type.
                    oApplicationType.ProcessCollectionsRecursively = true;
                    res = oApplicationType.LoadByKey();

                    // Only NoDataFound skips the check; any other result still runs the loop over
                    // whatever milestones are present.
                    if (!res.IsNoDataFound)
                    {       
                        // Key of current Processstate component - ignore.
                        int curr_ps_key = oPlanProcessState.ProcessStateKey;
                    
                        // Check against current.
                        foreach (IApplicationProcessState oAS in oApplicationType.ApplicationProcessStates)
                        {
                            if (oAS.IsCompletedProcessState)
                            {
                                if (aIsCompleted && oAS.ProcessStateKey != curr_ps_key)
                                {
                                    OpenMessageBox("Application Type already has a Completed Milestone");
                                    flagsAreGood = false;
                                    break;
                                }
                            }

                            if (oAS.IsInitialProcessState)
                            {
                                if (aIsInitial && oAS.ProcessStateKey != curr_ps_key)
                                {
                                    OpenMessageBox("Application Type already has an Initial Milestone");
                                    flagsAreGood = false;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return flagsAreGood;
        }

        /// <summary>
        /// Save handler of the milestone modal. In order, it resolves the default next state,
        /// validates the page controls, resolves and validates the status code, and checks the
        /// Initial and Completed flags. It then maps blank formula and default next state fields to
        /// their reserved keys. Update mode closes the modal with "UpdateProcessState". Add mode
        /// first rejects a code already used in the same application type, then closes with
        /// "AddProcessState". A validation failure leaves the modal open and returns Success.
        /// </summary>
        public Result OnProcessStateSave()
        {
            Result res  = Result.Success;
            Result resLocal  = Result.Success;
            try
            {
                IApplicationProcessState oPlanProcessState;
                oPlanProcessState  = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
                
                if (oPlanProcessState != null)
                {
                    // The default next state is looked up by ID within the milestone's own
                    // application type.
                    oPlanProcessState.DefaultNextState.ApplicationType = oPlanProcessState.ApplicationType;
                    oPlanProcessState.DefaultNextState.LoadByID();
                }

                if (ValidatePageControls())
                {
                    // Don't need to load before setting the code, used to get around bug 161774
                    oPlanProcessState.PlanApplicationStatus.Code = GetControlValue("ebApplicationStatus").ToString();

                    if (!oPlanProcessState.PlanApplicationStatus.IsLoaded)
                    {
                        // The status is loaded only if setting the code did not already leave it
                        // loaded.
                        oPlanProcessState.PlanApplicationStatus.Load();
                    }

                    // An empty status code skips validation, so resLocal stays Success.
                    if (oPlanProcessState.PlanApplicationStatus.Code.Length > 0 )
                    {
                        resLocal = oPlanProcessState.ApplicationType.ValidateStatusCode(oPlanProcessState.PlanApplicationStatus);
                    }

                    if ( ! resLocal.IsSuccess )
                    {
                        SetValidationMessage("ebApplicationStatus", (resLocal.Description));
                    }
                    else
                    {
                        if (CheckProcessStateFlags())
                        {
                            // If the event handler on the ProcessState is empty, i.e. Next State Formula, need to set it to None.
                            if (oPlanProcessState != null)
                            {
                                // A blank formula means "no handler", stored as the None reserved
                                // handler key after clearing the formula.
                                if (GetFormulaString("ebNextStateFormula") == "")
                                {
                                    // Clear does not clear base properties so must call clear individually.
                                    oPlanProcessState.NextStateFormula.Clear();
                                    oPlanProcessState.NextStateFormula.HandlerKey = (int)EventHandlerReservedKey.None;
                                }
                                // A blank default next state is stored as the Continuous reserved
                                // key.
                                if ((string)GetControlValue("ebDefaultNextState") == "")
                                {
                                    // Clear does not clear base properties so must call clear individually.
                                    oPlanProcessState.DefaultNextState.Clear();
                                    oPlanProcessState.DefaultNextState.ProcessStateKey = (int)ApplicationProcessStateReservedKey.Continuous;
                                }
                            }
                            // CurrentMode holds the "Add" or "Update" text saved by
                            // OnCreateProcessState or OnEditProcessState.
                            string mode = (string)GetStateValue("CurrentMode");
                            // Updates skip the duplicate-code check, since the code already
                            // belongs to the milestone being edited.
                            if (mode == "Update")
                            {
                                // close modal, tell controls to refresh
                                return CloseModalView("UpdateProcessState");
                            }

                            string ps = (string)GetControlValue("ebProcessState");
                            ps = ps.Trim();
                            IApplicationProcessState oPS;
                            // A separate component is used for the lookup so the shared milestone
                            // being added keeps its values.
                            oPS = (IApplicationProcessState) ServerApplication.NewComponent(ProcessStateMoniker, null, this.CurrentUser);

                            if (oPS != null)
                            {
                                oPS.Code = ps;
                                oPS.ApplicationType.ApplicationTypeKey = oPlanProcessState.ApplicationType.ApplicationTypeKey;

                                res = oPS.LoadByID();
                                // Finding a record with the trimmed code in the same application
                                // type means a duplicate; the modal stays open and the success
                                // result is returned.
                                if (res.IsSuccess && res != Result.NoDataFound)
                                {
                                    OpenMessageBox("Milestone " + ps + " already exists.");
                                    return res;
                                }
                            }

                            res = CloseModalView("AddProcessState");
                        }
                    }
                    
                }
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        }

        /// <summary>
        /// Refreshes the status check grid for the shared milestone. This runs only when its Code
        /// is non-empty and not a single space, and only when the grid name resolves. The milestone
        /// and its status checks are reloaded, and the grid is refreshed even if a load failed, so
        /// the returned result may be a failure.
        /// </summary>
        public Result OnPlanProcessStateRefreshGrid()
        {
            Result              res     = Result.Success;
            IApplicationProcessState oPS    = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);

            if (oPS != null && oPS.Code.Length > 0 && (oPS.Code.CompareTo(" ") != 0) )
            {
                string          gridName    = GetGridName("gPlanStatusChecks");
                if (gridName != null && gridName.Length > 0)
                {
                    res  = oPS.LoadByKey();
                    if (res.IsSuccess)
                    {
                        res = oPS.ProcessStateStatusChecks.Load();
                    }
    
                    GridState grid      = (GridState)GetControlValueContaining(gridName);
                    if (grid != null)
                    {
                        grid.Refresh(true);
                    }
                }
            }
            return res;
        }


        /// <summary>
        /// Writes the shared milestone prepared by OnCreateProcessState and the save modal. The
        /// application type key is parsed again from ActionNodeId, which is still the group node.
        /// Constraints and then the milestone are added in one transaction, each step only if the
        /// previous one succeeded. On success it commits, repopulates the group node's children and
        /// marks the applet clean; otherwise it rolls back.
        /// </summary>
        public Result AddProcessState()
        {
            // Do a PopulateChildNodes of the Status node to refresh with nodes
            Result       res   = Result.Success;

            try
            {
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state == null)
                {
                    return res;
                }

                IApplicationProcessState oPS;
                oPS = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);

                if (oPS != null)
                {
                    oPS.ApplicationType.ApplicationTypeKey = int.Parse(state.ActionNodeId.Substring(4, state.ActionNodeId.IndexOf("@") - 4));
                    oPS.BeginTransaction();

                    try
                    {
                        // Recursive processing is set before AddConstraints and Add run.
                        oPS.ProcessCollectionsRecursively = true;

                        if (res.IsSuccess)
                        {
                            res = oPS.AddConstraints();
                        }

                        if (res.IsSuccess)
                        {
                            res = oPS.Add();
                        }

                        if (res.IsSuccess)
                        {
                            oPS.CommitTransaction();
                            // Repopulating after the commit lets the rebuilt children include the
                            // new milestone.
                            res = PopulateChildNodes(state.ActionNodeId);
                            this.IsClean = true;
                        }
                        else
                        {
                            // A failed AddConstraints or Add is rolled back and its result
                            // returned without touching the tree.
                            oPS.RollBackTransaction();
                        }
                    }
                    catch (System.Exception exp)
                    {
                        oPS.RollBackTransaction();
                        OpenErrorBox(exp);
                    }
                }
                // CurrentPage is set back to the tree page whether or not the add succeeded.
                SaveStateValue("CurrentPage", "PlanProcessManagerTree.aspx");
                    
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        }

        /// <summary>
        /// Writes the edited shared milestone with Update inside a transaction. On success it
        /// commits and repopulates the milestones of the application type; on failure or exception
        /// it rolls back. CurrentPage is reset to the tree page in every case except when there is
        /// no tree selection.
        /// </summary>
        public Result UpdateProcessState()
        {
            // Do a PopulateChildNodes of the Status node to refresh with nodes
            Result       res   = Result.Success;

            try
            {
                TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (state == null)
                {
                    return res;
                }

                string strNodeId = state.ActionNodeId;

                IApplicationProcessState oPS;
                oPS = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);

                if (oPS != null)
                {
                    oPS.BeginTransaction();
                    try
                    {
                        res = oPS.Update();

                        if (res.IsSuccess)
                        {
                            oPS.CommitTransaction();
                            // For application type 17 this builds "IPS_17@PS", which
                            // PopulateProcessStates reads back as key 17 from the text between
                            // index 4 and the "@".
                            string groupNodeId = "IPS_" + oPS.ApplicationType.ApplicationTypeKey.ToString() + "@PS";
                            res = PopulateChildNodes(groupNodeId);
                        }
                        else
                        {
                            oPS.RollBackTransaction();
                        }
                    }
                    catch (System.Exception exp)
                    {
                        oPS.RollBackTransaction();
                        OpenErrorBox(exp);
                    }
                }
                SaveStateValue("CurrentPage", "PlanProcessManagerTree.aspx");
                    
            }
            catch (System.Exception exp)
            {
                OpenErrorBox(exp);
            }
            return res;
        }
        #endregion Process State Methods
        #region Plan Status Check
        /// <summary>
        /// Opens the status check modal in "Add" mode for a milestone. It reads the last selected
        /// node id, not ActionNodeId, expecting "PSSTACHK_&lt;key&gt;". It proceeds only for keys
        /// above the Continuous reserved key and only when the shared status check component
        /// exists. That component is cleared and tied to the milestone key before the modal opens.
        /// A non-numeric id makes int.Parse throw to the caller, since there is no try block.
        /// </summary>
        public Result OnPlanStatusCheckAdd()
        {
            Result res = Result.Success;
            TreeSelectionState state = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
            if (state == null)
            {
                return res;
            }
            string strNodeId = state.SelectedNodeIds[state.SelectedNodeIds.Count - 1];

            IApplicationProcessState oPlanProcessState;
            oPlanProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
            // "PSSTACHK_42" gives Substring(9, 11 - 9) = "42", so key is 42.
            int key = int.Parse(strNodeId.Substring(9, strNodeId.Length - 9));

            if (key > (int)ApplicationProcessStateReservedKey.Continuous)
            {
                IProcessStateStatusCheck oPSSts = (IProcessStateStatusCheck)CompList.GetByID(m_PlanProcessStateStatusCheck);
                if (oPSSts != null)
                {
                    oPSSts.Clear(); 
                    oPSSts.ProcessState.ProcessStateKey = key;
                    SaveStateValue("CurrentStatusCheckMode", "Add");
                    SaveStateValue("CurrentPage", "PlanProcessManagerStatusCheck.aspx");
                    res = OpenModalWindow(PagePath + "/PlanProcessManagerStatusCheck.aspx", 600, 836, "Status Check");
                }
            }
            return res;
        }

        /// <summary>
        /// Closes the status check modal with the name "OnPlanProcessStateRefreshGrid", which
        /// matches the grid refresh handler above. It returns Success whatever CloseModalView
        /// returns.
        /// </summary>
        public Result OnStatusCheckClose()
        {
            Result       res   = Result.Success;
            
            CloseModalView("OnPlanProcessStateRefreshGrid");
            
            return res;
        }

        #endregion Plan Status Check
	}
}
