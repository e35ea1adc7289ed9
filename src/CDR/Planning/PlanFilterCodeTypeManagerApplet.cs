/*
 * Drives a tree-and-grid screen for keeping filter groups, which are named sets that link code
 * values of one kind to a group. InitialLoad adds five category roots. Expanding a root lists its
 * groups through LoadCategoryNode, and expanding a group adds two code-kind leaves through
 * LoadGroupNode. Clicking a leaf makes LoadGrid load that group's link collection and swap in the
 * matching grid control. Node ids carry the state between steps as CAT_<code>Root,
 * GROUP_<name>¯<code> and CODE_<name>¯<kind><code>, and are parsed back with Substring around the
 * '¯' separator. LoadGrid saves the open group's key under m_CurrentGroupKey, and each add and
 * delete handler reads that key back, so a leaf must be opened before links can change.
 */
using System;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events ;
using Welririx.CDR;
using Welririx.CDR.Planning;
using System.Collections;


namespace Welririx.CDR.Planning
{
    /// <summary>
    /// Applet for function: Plan Filter Code.
    /// </summary>
    public class PlanFilterCodeTypeManagerApplet : VisualApplet
    {
        #region Constants
        #region Grid and Component names and Keys
        /// <summary>
        /// CompList ID of the shared FilterGroup component. OnCreateGroup clears it, OnModifyGroup
        /// loads it, OnCreateGroupSave adds or updates it and OnConfirmDeleteGroup deletes it.
        /// Sharing one instance lets the save handler read back the group that the open handlers
        /// prepared before the modal dialog appeared.
        /// </summary>
        private const string m_GroupId = "FilterGroup";
        /// <summary>
        /// Further CompList IDs. SetDefaultValues gives each of them its own FilterGroup instance,
        /// next to the one at m_GroupId.
        /// </summary>
        private const string m_AWGroupId = "AWFilterGroup";
        private const string m_WOGroupId = "WOFilterGroup";
        private const string m_RRGroupId = "RRFilterGroup";
        private const string m_HRGroupId = "HRFilterGroup";
        private const string m_IRGroupId = "IRFilterGroup";

        /// <summary>
        /// CompList IDs of the link collections. AddGridRows also searches a grid's Bind text for
        /// these same strings. A grid template therefore has to bind to a name that contains the
        /// matching ID, or its added rows reach no handler.
        /// </summary>
        private const string m_ApplTypeGroupLinkColl = "ApplTypeGroupLinkCollection";
        private const string m_WorkTypeGroupLinkColl = "WorkTypeGroupLinkCollection";
        private const string m_ApplWorkGroupLinkColl = "ApplWorkGroupLinkCollection";
        private const string m_OccupancyTypeGroupLinkColl = "OccupancyTypeGroupLinkCollection";

        /// <summary>
        /// Review, hearing and inspection link collection IDs. They are used the same two ways as
        /// the application and work ones above: as keys into CompList and as substrings looked for
        /// in a grid's Bind.
        /// </summary>
        private const string m_ReviewTypeGroupLinkColl = "ReviewTypeGroupLinkCollection";
        private const string m_ReviewResultGroupLinkColl = "ReviewResultGroupLinkCollection";
        private const string m_InspectionTypeGroupLinkColl = "InspectionTypeGroupLinkCollection";
        private const string m_InspectionResultGroupLinkColl = "InspectionResultGroupLinkCollection";
        /// <summary>
        /// AddGridRows has no branch for this ID. Hearing type links are added only through the
        /// popup callback OnHearingTypePopupClosed, which passes a single key rather than grid
        /// rows.
        /// </summary>
        private const string m_PlanHearingTypeGroupLinkColl = "PlanHearingTypeGroupLinkCollection";
        private const string m_PlanHearingResultGroupLinkColl = "PlanHearingResultGroupLinkCollection";

        /// <summary>
        /// State key for the FilterGroupKey of the group whose grid is open. LoadGrid saves it, and
        /// CloseGrid and CleanUpStateSettings clear it. Each add and delete handler unboxes it with
        /// an int cast, so it must only ever be saved as an int.
        /// </summary>
        private const string m_CurrentGroupKey = "CurrentGroupKey";
        /// <summary>
        /// Control ID of the filter group tree. GetControlValue on this ID yields a
        /// TreeSelectionState whose ActionNodeId names the node that was just clicked, expanded or
        /// used through its context menu.
        /// </summary>
        private const string m_treeId = "trFilterGroupTree";
        private const string m_cvGroupId = "ApplType"; 
        private const string m_cvTypeCollId = "CodeViolationTypeCollection";
        private const string m_hearCVGroupId = "PlanHearingTypeCodeViolationGroup";
        private const string m_revCVGroupId = "ReviewTypeCodeViolationGroup";

        /// <summary>
        /// Starting root id in OnConfirmDeleteGroup and OnModifyGroup. It is kept as the result
        /// when a loaded group's type matches none of the five category checks.
        /// </summary>
        private const string m_root_id = "";
        #endregion
        #endregion // Constants

        /// <summary>
        /// Handles the constructor creation for this applet
        /// </summary>
        public PlanFilterCodeTypeManagerApplet()
        {
        }

        /// <summary>
        /// This overrides the default property so this applet knows how to use
        /// the specified aspx page
        /// </summary>
        protected override string PageUrl
        {
            // InitView hands this URL to SetViewPage. The tree page therefore lives under
            // PagePath, beside the grid controls that LoadGrid swaps into the page.
            get
            {
                return PagePath + "/PlanFilterCodeTypeManagerTree.aspx";
            }
        }

        /// <summary>
        /// Session key holding the control that opened a popup.
        /// </summary>
        protected string SessionPopupSource
        {
            get
            {
                // Prefixing the applet's InstanceId keeps two open instances of this applet from
                // overwriting each other's popup source entry in session. An instance id of A7
                // gives the key A7_SOURCE.
                return ((Welririx.Core.Context)VContext).InstanceId + "_SOURCE";
            }
        }

        #region Applet Specific Methods

        protected override void CleanUpStateSettings()
        {
            // The base cleanup runs first. Then the state keys this applet writes are dropped: the
            // dialog mode, the action node, the popup-source key, the open group's key and two
            // further keys.
            base.CleanUpStateSettings();
            ClearStateValue("CurrentMode");
            ClearStateValue("ActionNodeId");
            ClearStateValue(SessionPopupSource);
            ClearStateValue(m_CurrentGroupKey);
            ClearStateValue("TypeKey");
            ClearStateValue("AddOrUpdate");
        }

        /// <summary>
        /// This method will set up all the protected component members for this
        /// applet.
        /// </summary>
        /// <returns>Result object</returns>
		protected override Welririx.Core.Result SetDefaultValues()
        {
            // Starts as success, so a throw from the base call still returns a result object to
            // the caller, through the catch block below.
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Cleared before the base call runs, so the value is dropped even when base setup
            // fails or throws.
            ClearStateValue("TypeKey");

            try
            {
                // Components are only registered when base setup succeeds. A failed base result is
                // returned unchanged and CompList is left as it was.
                result = base.SetDefaultValues();

                if(result.IsSuccess)
                {
                    // Add a FilterGroup component to the component list
                    if(CompList.GetByID(m_GroupId) == null)
                    {
                        // NewComponent builds the component from its full type name for
                        // CurrentUser. When it yields null, the ID stays unregistered. Later
                        // GetByID lookups for that ID then return null, which the handlers turn
                        // into messages, error results or no action.
                        IFilterGroup oComponent = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.FilterGroup",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_GroupId);
                        }
                    }
                
                    // The null check before each registration makes SetDefaultValues idempotent.
                    // Calling it again keeps an existing instance and whatever it has loaded,
                    // rather than replacing it with an empty one.
                    if(CompList.GetByID(m_AWGroupId) == null)
                    {
                        IFilterGroup oComponent = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.FilterGroup",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_AWGroupId);
                        }
                    }

                    if(CompList.GetByID(m_WOGroupId) == null)
                    {
                        IFilterGroup oComponent = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.FilterGroup",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_WOGroupId);
                        }
                    }

                    if(CompList.GetByID(m_RRGroupId) == null)
                    {
                        IFilterGroup oComponent = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.FilterGroup",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_RRGroupId);
                        }
                    }

                    if(CompList.GetByID(m_HRGroupId) == null)
                    {
                        IFilterGroup oComponent = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.FilterGroup",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_HRGroupId);
                        }
                    }

                    if(CompList.GetByID(m_IRGroupId) == null)
                    {
                        IFilterGroup oComponent = (IFilterGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.FilterGroup",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_IRGroupId);
                        }
                    }

                    // Add a IApplTypeGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_ApplTypeGroupLinkColl) == null)
                    {
                        // Link collections are registered the same way as the groups. LoadGrid and
                        // the add and delete handlers fetch them by these IDs and cast them to the
                        // interface used here, so the registered type and the later casts must
                        // agree.
                        IApplTypeGroupLinkCollection oComponent = (IApplTypeGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ApplTypeGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_ApplTypeGroupLinkColl);
                        }
                    }

                    // Add a IApplWorkGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_ApplWorkGroupLinkColl) == null)
                    {
                        IApplWorkGroupLinkCollection oComponent = (IApplWorkGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ApplWorkGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_ApplWorkGroupLinkColl);
                        }
                    }

                    // Add a IWorkTypeGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_WorkTypeGroupLinkColl) == null)
                    {
                        IWorkTypeGroupLinkCollection oComponent = (IWorkTypeGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.WorkTypeGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_WorkTypeGroupLinkColl);
                        }
                    }

                    // Add a IOccupancyTypeGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_OccupancyTypeGroupLinkColl) == null)
                    {
                        IOccupancyTypeGroupLinkCollection oComponent = (IOccupancyTypeGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.OccupancyTypeGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_OccupancyTypeGroupLinkColl);
                        }
                    }


                    // Add a IReviewTypeGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_ReviewTypeGroupLinkColl) == null)
                    {
                        IReviewTypeGroupLinkCollection oComponent = (IReviewTypeGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_ReviewTypeGroupLinkColl);
                        }
                    }

                    // Add a IReviewResultGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_ReviewResultGroupLinkColl) == null)
                    {
                        IReviewResultGroupLinkCollection oComponent = (IReviewResultGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewResultGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_ReviewResultGroupLinkColl);
                        }
                    }

                    // Add a IPlanHearingTypeGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_PlanHearingTypeGroupLinkColl) == null)
                    {
                        // The CompList ID carries a Plan prefix that the component type name
                        // lacks. Lookups use only the ID, so m_PlanHearingTypeGroupLinkColl is the
                        // name that must stay in step with this registration.
                        IHearingTypeGroupLinkCollection oComponent = (IHearingTypeGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.HearingTypeGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_PlanHearingTypeGroupLinkColl);
                        }
                    }

                    // Add a IPlanHearingResultGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_PlanHearingResultGroupLinkColl) == null)
                    {
                        IHearingResultGroupLinkCollection oComponent = (IHearingResultGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.HearingResultGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_PlanHearingResultGroupLinkColl);
                        }
                    }

                    // Add a IInspectionTypeGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_InspectionTypeGroupLinkColl) == null)
                    {
                        IInspectionTypeGroupLinkCollection oComponent = (IInspectionTypeGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_InspectionTypeGroupLinkColl);
                        }
                    }

                    // Add a IInspectionResultGroupLinkCollection component to the component list
                    if(CompList.GetByID(m_InspectionResultGroupLinkColl) == null)
                    {
                        IInspectionResultGroupLinkCollection oComponent = (IInspectionResultGroupLinkCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionResultGroupLinkCollection",null,CurrentUser);
                        if(oComponent != null)
                        {
                            CompList.Add(oComponent, m_InspectionResultGroupLinkColl);
                        }
                    }
  
                }
            }
            catch(System.Exception exc)
            {
                // Any exception is shown in an error box rather than rethrown. The returned result
                // is the last one assigned before the throw, which can still be success.
                OpenErrorBox(exc);
            }
            return result; 
        }
        
       
        /// <summary>
        /// This method will default the initial values of the applet.
        /// </summary>
        /// <returns>Result object</returns>
		public override  Welririx.Core.Result InitView()
        {
            // Only switches the applet to the tree page. The tree's root nodes are queued
            // separately, by InitialLoad.
            return SetViewPage(PageUrl);
        }

        /// <summary>
        /// This method will default the initial loading of the applet.
        /// </summary>
        /// <returns>Result object</returns>
		protected override Welririx.Core.Result InitialLoad()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Base loading runs first. Its result becomes the starting value into which each
                // root's result is then added with Result's + operator.
                result = base.InitialLoad();

                // initial tree
                result += InitialFilterGroup("AW","Work Group","none");
                result += InitialFilterGroup("WO","Occupancy Group","none");
                result += InitialFilterGroup("RR","Review - Result","none");
                result += InitialFilterGroup("HR","Hearing - Result","none");
                result += InitialFilterGroup("IR","Inspection - Result","none");
            }
            catch(System.Exception exc)
            {
                // A throw while adding any root stops the roots after it from being added, and the
                // exception is shown in an error box.
                OpenErrorBox(exc);
            }

            return result;
        }

        /// <summary>
        /// Adds a root category node to the tree.
        /// </summary>
        /// <param name="RootNodeTextIndex">category code of the root node</param>
        /// <param name="DisplayText">text shown for the root node</param>
        /// <param name="imageFile">icon of the root node</param>
        /// <returns>Result object</returns>
        protected Welririx.Core.Result InitialFilterGroup(string RootNodeTextIndex, string DisplayText, string imageFile)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // The root node id is CAT_ + code + Root, such as CAT_HRRoot for HR. LoadChildren
            // recognises it by the CAT_ prefix and LoadCategoryNode by the text after it, so this
            // format cannot change without both of them.
            TreeNodeWeb rootNode = new TreeNodeWeb("CAT_" + RootNodeTextIndex + "Root", DisplayText);
            rootNode.IconUrl = "none";
            // Roots start collapsed. Their group nodes are added later, when MakeTree or
            // LoadChildren runs for the root's id.
            rootNode.IsInitiallyExpanded = false;

            //create group command
            MenuCommand menuCreateGroup = new MenuCommand("Create a group", "OnCreateGroup");
            // The menu command names its handler, OnCreateGroup, which reads this root's id back
            // from ActionNodeId. Only root nodes carry this command, so every new group is created
            // under one of the five categories and takes its type from that root.
            rootNode.ContextMenu.Add(menuCreateGroup);

            result += Page.AddCommand(new CmdAddRootTreeNode(m_treeId, rootNode));

            // The groups are loaded here only to learn whether this category has any. Nodes for
            // them are built later by LoadCategoryNode, which loads them again with a name sort.
            IFilterGroupCollection filterGroups = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser);
            if(filterGroups != null)
            {
                DBOperativeCollection opsFilterCriteria = new DBOperativeCollection();
                // Each category code selects one CDRFilterCodeGroupType value as the filter. A
                // code other than these five adds no criterion to the load.
                if(RootNodeTextIndex == "AW")
                {
                    opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodeApplWork));
                }
                else if(RootNodeTextIndex == "WO")
                {
                    opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodeWorkOcc));
                }
                else if(RootNodeTextIndex == "HR")
                {
                    opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodePlanHearing));
                }
                else if(RootNodeTextIndex == "RR")
                {
                    opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodePlanReview));
                }
                else if(RootNodeTextIndex == "IR")
                {
                    opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodePlanInspection));
                }

                // The returned result is the load's, which replaces the result from queuing the
                // root node command.
                result = filterGroups.Load(opsFilterCriteria);
                // A successful load that finds no rows means the category is empty, so the root is
                // marked as having no children. For example, with no hearing groups stored,
                // CAT_HRRoot gets a CmdNoMoreTreeNodes command.
                if(result.IsSuccess && result.IsNoDataFound)
                {
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId, rootNode.NodeId));
                }
            }

            return result;
        }

        /// <summary>
        /// Call the plan review result popup from the result.code field header.
        /// A FilterGroup must be loaded.
        ///
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnReviewResPopup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Remembers which control raised the event, so that OnResultPopupClosed can write the
            // chosen code back into that same control once the popup returns.
            VContext.Session[SessionPopupSource] = VContext.SourceID; 
            // The control's current text is read as the starting code. The cast requires the
            // control value to be a string or null.
            string selectedkey = (string)GetControlValue (VContext.SourceID); 
            
            // A ReviewResult component carries that code into the popup as its only argument.
            IReviewResult reviewResult = (IReviewResult)this.NewComponent("Welririx.CDR.Planning.ReviewResult");
			((IComponentCode)reviewResult).Code = selectedkey;
            // OnResultPopupClosed is registered as the callback. The result returned here reports
            // only whether the child applet was started, not what the user picks.
            result = CallChildApplet("Welririx.CDR.Planning.PlanReviewResultCodePopupApplet", new EventDelegate(OnResultPopupClosed), new object []{reviewResult});

            return result; 
        }

        /// <summary>
        /// Popup callback for OnReviewResPopup. It acts only when the first argument is a GridState
        /// and a popup source was stored in session. Any other input returns success and changes
        /// nothing.
        /// </summary>
        public Welririx.Core.Result OnResultPopupClosed(params object [] info)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if(info != null && info.Length > 0 
                && info[0] is GridState
                && VContext.Session[SessionPopupSource] != null)
            {
                string sSource = (string) VContext.Session[SessionPopupSource];
                // The session entry is removed before the value is written. A later callback with
                // no new popup then finds no source and leaves every control alone.
                VContext.Session.Remove(SessionPopupSource);
 
                GridState gridState = info[0] as GridState; 
                // A null selected key leaves the source control untouched. Otherwise the key is
                // converted to text and written into the control, and the result of that write is
                // returned.
                if( null != gridState.SelectedKey)
                    result = SetControlValue(sSource,Converter.CastToString(gridState.SelectedKey));
            }

            return result;
        }


        /// <summary>
        /// Call the plan inspection result popup from the result.code field header.
        /// A FilterGroup must be loaded.
        ///
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnInspectionResPopup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Uses the same round trip as OnReviewResPopup, but for inspection result codes. The
            // source control id is stored in session for OnInspResultPopupClosed to read.
            VContext.Session[SessionPopupSource] = VContext.SourceID; 
            string selectedkey = (string)GetControlValue (VContext.SourceID); 
            
            // The control's current value is preset as the InspectionResult code before the popup
            // opens, so the popup receives what the user had typed.
            IInspectionResult inspectionResult = (IInspectionResult)this.NewComponent("Welririx.CDR.Planning.InspectionResult");
			((IComponentCode)inspectionResult).Code = selectedkey;
            result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionResultCodePopupApplet", new EventDelegate(OnInspResultPopupClosed), new object []{inspectionResult});

            return result; 
        }

        /// <summary>
        /// Mirrors OnResultPopupClosed. It writes the selected key into the stored source control
        /// and clears the session entry. When the argument or the stored source is missing, it does
        /// nothing.
        /// </summary>
        public Welririx.Core.Result OnInspResultPopupClosed(params object [] info)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if(info != null && info.Length > 0 
                && info[0] is GridState
                && VContext.Session[SessionPopupSource] != null)
            {
                string sSource = (string) VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
 
                GridState gridState = info[0] as GridState; 
                if( null != gridState.SelectedKey)
                    result = SetControlValue(sSource,Converter.CastToString(gridState.SelectedKey));
            }

            return result;
        }

        /// <summary>
        /// Add grids into the view if needed.
        /// </summary>
        /// <returns>Result object</returns>
        protected override Welririx.Core.Result AddGridRows(GridState grid)
        {
            // Starts as success, which is what a grid matching none of the collection IDs gets
            // back.
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Each grid with added rows is sent to the handler for the link collection its Bind
            // refers to, by looking for the collection ID inside the Bind text. For example, a
            // Bind containing ReviewResultGroupLinkCollection goes to
            // AddReviewResultGroupLinkGridRow. The tests are independent, so when several match,
            // the last matching handler's result is returned.
            if(grid.Bind.IndexOf(m_ApplTypeGroupLinkColl) > -1)
            {
                result = AddApplTypeGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_WorkTypeGroupLinkColl) > -1)
            {
                result = AddWorkTypeGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_ApplWorkGroupLinkColl) > -1)
            {
                result = AddApplWorkGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_OccupancyTypeGroupLinkColl) > -1)
            {
                result = AddOccupancyTypeGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_PlanHearingResultGroupLinkColl) > -1)
            {
                result = AddPlanHearingResultGroupLinkGridRow(grid);
            }

            // The review and inspection type handlers read SelectedRows from the grid passed in.
            // The other handlers ignore the argument and read AddedRows from the grid control they
            // look up by name.
            if(grid.Bind.IndexOf(m_ReviewTypeGroupLinkColl) > -1)
            {
                result = AddReviewTypeGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_ReviewResultGroupLinkColl) > -1)
            {
                result = AddReviewResultGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_InspectionTypeGroupLinkColl) > -1)
            {
                result = AddInspectionTypeGroupLinkGridRow(grid);
            }

            if(grid.Bind.IndexOf(m_InspectionResultGroupLinkColl) > -1)
            {
                result = AddInspectionResultGroupLinkGridRow(grid);
            }

            return result;
        }

        /// <summary>
        /// This method will be called to show the grid of the selected code node 
        /// </summary>
        public void LoadGrid()
        {
            // Exceptions raised while resolving the clicked node or loading a collection are shown
            // in an error box. LoadGrid returns nothing, so its caller gets no result to check.
            try
            {
               Result result = Welririx.Core.Result.Success;

               // The tree's selection state tells which node was clicked. When the tree control
               // has no TreeSelectionState value, nothing happens.
               TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
                if(tree != null)
                {
                    //if get clicked on group node
                    string sNodeId = tree.ActionNodeId;
                    // Only CODE_ leaf nodes open a grid. Clicking a root or a group node goes to
                    // CloseGrid, which forgets the current group and empties the grid area.
                    if(sNodeId.StartsWith("CODE_") == true)
                    {
                        //load the group with the same group type as the node and
                        //load the children
                        string sGroupName = sNodeId.Substring(5,sNodeId.IndexOf("¯")-5);

                        // A fresh FilterGroup does the lookup, which leaves the shared component
                        // at m_GroupId untouched while a dialog may be using it.
                        IFilterGroup oGroup = (IFilterGroup)NewComponent("Welririx.CDR.Planning.FilterGroup", CurrentUser);
                        if(oGroup != null)
                        {
                            oGroup.Name = sGroupName;
                            // LoadByID looks the group up by the Name just set. The loaded record
                            // supplies both the key saved below and the ShowAllCode flag that
                            // chooses between a grid and the blank message view.
                            result = oGroup.LoadByID();
                            if(result.IsSuccess && !result.IsNoDataFound)
                            {        
                                // The key is saved before any collection loads. Every add and
                                // delete handler then works on this group even if the collection
                                // lookup below turns up nothing.
                                SaveStateValue(m_CurrentGroupKey,oGroup.FilterGroupKey);

                                //load grid
                                DBOperativeCollection opsLinkCriteria = new DBOperativeCollection();

                                // The suffix after the separator picks the link kind, and it must
                                // match one that LoadGroupNode builds. A suffix matching none of
                                // these branches still saves the group key but leaves the grid
                                // area as it was.
                                if(sNodeId.EndsWith("¯ApplicationTypeAW") == true)
                                {
                                    //load ApplTypeGroupLinkCollection
                                    IApplTypeGroupLinkCollection applTypeLinks = (IApplTypeGroupLinkCollection)CompList.GetByID(m_ApplTypeGroupLinkColl);
                                    if(applTypeLinks != null)
                                    {
                                        //clear collection
                                        applTypeLinks.Clear();

                                        // Links are selected by the group's name through the
                                        // FilterGroup reference, not by the key saved above. The
                                        // add and delete handlers later reload the same collection
                                        // by key instead.
                                        opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","ApplTypeGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                        applTypeLinks.Load(opsLinkCriteria);

                                        // SwapView places the application type grid control in the
                                        // uccFilterCodeType area of the page, showing the
                                        // collection just loaded for this group.
                                        SwapView("uccFilterCodeType",PagePath + "/PlanApplTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load ApplTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯WorkTypeAW") == true)
                                {
                                    //if the group is showAll, not showing link
                                    if(oGroup.ShowAllCode == false)
                                    {
                                        //load WorkTypeGroupLinkCollection
                                        IWorkTypeGroupLinkCollection workTypeLinks = (IWorkTypeGroupLinkCollection)CompList.GetByID(m_WorkTypeGroupLinkColl);
                                        if(workTypeLinks != null)
                                        {
                                            //clear collection
                                            workTypeLinks.Clear();

                                            opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","WorkTypeGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                            workTypeLinks.Load(opsLinkCriteria);

                                            SwapView("uccFilterCodeType",PagePath + "/PlanWorkTypeGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load WorkTypeGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType",PagePath + "/PlanBlankMsg.ascx");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯WorkTypeWO") == true)
                                {
                                    //load ApplWorkGroupLinkCollection
                                    IApplWorkGroupLinkCollection workWorkLinks = (IApplWorkGroupLinkCollection)CompList.GetByID(m_ApplWorkGroupLinkColl);
                                    // The WO work-group leaf lists links whose WorkOccGroup is the
                                    // open group. Each of those links points at an
                                    // application-work group, so this grid holds groups rather
                                    // than plain codes.
                                    if(workWorkLinks != null)
                                    {
                                        //clear collection
                                        workWorkLinks.Clear();

                                        // The filter is on WorkOccGroup.Name, the side of the link
                                        // that the open group occupies. The other side,
                                        // ApplWorkGroup, is the linked group.
                                        opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","ApplWorkGroupLink.WorkOccGroup.Name",ComparisonOperator.Equal,sGroupName));
                                        workWorkLinks.Load(opsLinkCriteria);

                                        SwapView("uccFilterCodeType",PagePath + "/PlanApplWorkGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load ApplWorkGroupLinkCollection into the grid.");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯OccupancyTypeWO") == true)
                                {
                                    // As with work types, a ShowAllCode group shows the blank
                                    // message rather than its occupancy links.
                                    if(oGroup.ShowAllCode == false)
                                    {
                                        //load OccupancyTypeGroupLinkCollection
                                        IOccupancyTypeGroupLinkCollection occupancyTypeLinks = (IOccupancyTypeGroupLinkCollection)CompList.GetByID(m_OccupancyTypeGroupLinkColl);
                                        if(occupancyTypeLinks != null)
                                        {
                                            //clear collection
                                            occupancyTypeLinks.Clear();

                                            opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","OccupancyTypeGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                            occupancyTypeLinks.Load(opsLinkCriteria);

                                            SwapView("uccFilterCodeType",PagePath + "/PlanOccupancyTypeGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load OccupancyTypeGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType",PagePath + "/PlanBlankMsg.ascx");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯PlanHearingTypeHR") == true)
                                {
                                    //load PlanHearingTypeGroupLinkCollection
                                    IHearingTypeGroupLinkCollection PlanHearingTypeLinks = (IHearingTypeGroupLinkCollection)CompList.GetByID(m_PlanHearingTypeGroupLinkColl);
                                    // Hearing type links open a grid regardless of ShowAllCode.
                                    // Only the result kinds under HR, RR and IR, plus the AW work
                                    // type and WO occupancy leaves, fall back to the blank
                                    // message.
                                    if(PlanHearingTypeLinks != null)
                                    {
                                        //clear collection
                                        PlanHearingTypeLinks.Clear();

                                        opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","HearingTypeGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                        PlanHearingTypeLinks.Load(opsLinkCriteria);

                                        SwapView("uccFilterCodeType",PagePath + "/PlanHearingTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load PlanHearingTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯ResultHR") == true)
                                {
                                    // Hearing results follow the ShowAllCode rule: a group that
                                    // shows all codes gets PlanBlankMsg.ascx, and its hearing
                                    // result links are not loaded.
                                    if(oGroup.ShowAllCode == false)
                                    {
                                        //load PlanHearingResultGroupLinkCollection
                                        IHearingResultGroupLinkCollection PlanHearingResultLinks = (IHearingResultGroupLinkCollection)CompList.GetByID(m_PlanHearingResultGroupLinkColl);
                                        if(PlanHearingResultLinks != null)
                                        {
                                            //clear collection
                                            PlanHearingResultLinks.Clear();

                                            opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","HearingResultGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                            PlanHearingResultLinks.Load(opsLinkCriteria);

                                            SwapView("uccFilterCodeType",PagePath + "/PlanHearingResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load PlanHearingResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType",PagePath + "/PlanBlankMsg.ascx");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯ReviewTypeRR") == true)
                                {
                                    //load ReviewTypeGroupLinkCollection
                                    IReviewTypeGroupLinkCollection reviewTypeLinks = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
                                    // Review type links open a grid for every group. Rows are
                                    // added to it through the review type popup and its close
                                    // callback.
                                    if(reviewTypeLinks != null)
                                    {
                                        //clear collection
                                        reviewTypeLinks.Clear();

                                        opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","ReviewTypeGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                        reviewTypeLinks.Load(opsLinkCriteria);

                                        SwapView("uccFilterCodeType",PagePath + "/PlanReviewTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load ReviewTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯ResultRR") == true)
                                {
                                    // Review results, like the other result kinds, are replaced by
                                    // the blank message for ShowAllCode groups.
                                    if(oGroup.ShowAllCode == false)
                                    {
                                        //load ReviewResultGroupLinkCollection
                                        IReviewResultGroupLinkCollection reviewResultLinks = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                                        if(reviewResultLinks != null)
                                        {
                                            //clear collection
                                            reviewResultLinks.Clear();

                                            opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","ReviewResultGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                            reviewResultLinks.Load(opsLinkCriteria);

                                            SwapView("uccFilterCodeType",PagePath + "/PlanReviewResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load ReviewResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType",PagePath + "/PlanBlankMsg.ascx");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯InspectionTypeIR") == true)
                                {
                                    //load InspectionTypeGroupLinkCollection
                                    IInspectionTypeGroupLinkCollection inspectionTypeLinks = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
                                    // Inspection type links open a grid regardless of ShowAllCode.
                                    // New links come from the inspection type popup's selection.
                                    if(inspectionTypeLinks != null)
                                    {
                                        //clear collection
                                        inspectionTypeLinks.Clear();

                                        opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","InspectionTypeGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                        inspectionTypeLinks.Load(opsLinkCriteria);

                                        SwapView("uccFilterCodeType",PagePath + "/PlanInspectionTypeGroupGrid.ascx");
                                    }
                                    else
                                    {
                                        OpenMessageBox("Unable to load InspectionTypeGroupLinkCollection into the grid.");
                                    }
                                }
                                else if(sNodeId.EndsWith("¯ResultIR") == true)
                                {
                                    // Inspection results honour ShowAllCode the same way as the
                                    // hearing and review result kinds.
                                    if(oGroup.ShowAllCode == false)
                                    {
                                        //load InspectionResultGroupLinkCollection
                                        IInspectionResultGroupLinkCollection inspectionResultLinks = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
                                        if(inspectionResultLinks != null)
                                        {
                                            //clear collection
                                            inspectionResultLinks.Clear();

                                            opsLinkCriteria.Add(new IDOperativeByCommonID("CDR.Planning","InspectionResultGroupLink.FilterGroup.Name",ComparisonOperator.Equal,sGroupName));
                                            inspectionResultLinks.Load(opsLinkCriteria);

                                            SwapView("uccFilterCodeType",PagePath + "/PlanInspectionResultGroupGrid.ascx");
                                        }
                                        else
                                        {
                                            OpenMessageBox("Unable to load InspectionResultGroupLinkCollection into the grid.");
                                        }
                                    }
                                    else
                                    {
                                        SwapView("uccFilterCodeType",PagePath + "/PlanBlankMsg.ascx");
                                    }
                                }

                            }
                            else
                            {
                                // Reached when the name parsed from the node finds no group or the
                                // lookup fails. Any group key saved by an earlier click stays in
                                // state.
                                OpenMessageBox("Invalid Group Name.");
                            }
                        }
                        else
                        {
                            OpenMessageBox("Unable to create filter group component.");
                        }
                    }
                    else
                    {
                       // Any node without the CODE_ prefix closes the grid. After that, the add
                       // and delete handlers find no group key and show their Cannot find selected
                       // group key message.
                       CloseGrid();
                    }
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
        }

        #region Work Group and Occupancy Group methods

        /// <summary>
        /// Call Work Group search popup. 
        /// A FilterGroup must be loaded.
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnWorkGroupPopup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // The popup receives the single string CDR.Planning as its argument.
            object [] oServiceArray = new object[1]; 
            oServiceArray[0] = "CDR.Planning";
            // Stores the calling control's id, which WorkGroupPopupClosed reads back to know where
            // the chosen group goes.
            VContext.Session[SessionPopupSource] = VContext.SourceID; 
            // The returned result reports only whether the popup applet was started.
            result = CallChildApplet("Welririx.CDR.WorkGroupSearchPopupApplet",	new EventDelegate(WorkGroupPopupClosed), oServiceArray);
            
            return result; 
        }

        /// <summary>
        /// Callback for the work group popup. It writes the selected key into the stored source
        /// control and queues a focus command for that control. Without a GridState or a selected
        /// key, it returns success and leaves the session entry in place.
        /// </summary>
        public Welririx.Core.Result WorkGroupPopupClosed(params object [] info)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if(info != null && info.Length > 0 
                && info[0] is GridState && ((GridState)info[0]).SelectedKey != null)
            {
                string sSource = (string) VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                string sValue = ((GridState)info[0]).SelectedKey.ToString();
                // The result of writing the value is not kept. The method returns the result of
                // queuing the focus command instead.
                SetControlValue(sSource,sValue);
                result = Page.AddCommand(new CmdSetFocus(sSource));
            }

            return result;
        }
        #endregion Work Group and Occupancy Group methods

        #region Deletion of Filter Groups

        /// <summary>
        /// Do you want to remove this group?
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteGroup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;
                
            // Only asks for confirmation. The delete itself happens in OnConfirmDeleteGroup, which
            // is called with the button the user pressed.
            result = OpenMessageBox("Do you want to remove this group?",Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxType.OK_Cancel,
                new EventDelegate(OnConfirmDeleteGroup), Welririx.UI.Web.Controls.CmdShowMessageBox.MessageBoxButton.Yes);

            return result;
        }

        /// <summary>
        /// Remove the group.
        /// </summary>
        /// <param name="obj">answer of the confirmation box</param>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnConfirmDeleteGroup(params object [] obj)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Only a first argument whose text is exactly Yes goes ahead. Cancel, an empty
                // argument list or any other answer returns success without touching the group.
                if (obj.Length > 0 && Converter.CastToString(obj[0]).Equals("Yes")) 
  			    {
                    // The shared FilterGroup component at m_GroupId is reused for the delete, so
                    // the load below overwrites whatever it held from a previous dialog.
                    IFilterGroup oGroup = (IFilterGroup) CompList.GetByID(m_GroupId);
                    if(oGroup != null)
                    {
                        //set the group to be deleted
                        TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
                        if(tree != null)
                        {
                            // ActionNodeId is the group node whose context menu was used, such as
                            // GROUP_Res¯AW.
                            string sNodeId = tree.ActionNodeId;

                            // GROUP_ is six characters long, so the name starts at index 6 and
                            // ends before the separator. For GROUP_Res¯AW, the separator is at 9
                            // and Substring(6, 3) gives Res.
                            string sGroupName = sNodeId.Substring(6,sNodeId.IndexOf("¯") - 6);
                            oGroup.Name = sGroupName;
                            result = oGroup.LoadByID();

                            // The group must load by name before anything is deleted. A missing
                            // group shows a message, and the load result is returned.
                            if(result.IsSuccess && !result.IsNoDataFound)
                            {
                                // The deleted group's type picks its category root id.
                                // LoadChildren can then rebuild that root's group list after the
                                // delete. These ids must equal the ones built in
                                // InitialFilterGroup.
                                string sRoot = m_root_id;
                                if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodeApplWork))
                                {
                                    sRoot = "CAT_AWRoot";
                                }
                                else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodeWorkOcc))
                                {
                                    sRoot = "CAT_WORoot";
                                }
                                else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodePlanHearing))
                                {
                                    sRoot = "CAT_HRRoot";
                                }
                                else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodePlanReview))
                                {
                                    sRoot = "CAT_RRRoot";
                                }
                                else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodePlanInspection))
                                {
                                    sRoot = "CAT_IRRoot";
                                }

                                // Deletion goes ahead only when both relationship lists on the
                                // loaded group are empty. Otherwise the user is told which links
                                // to remove first.
                                if((oGroup.ApplWorkRelationships.Count == 0) && (oGroup.WorkOccRelationships.Count == 0))
                                {
                                    // After a successful delete, the root's children are reloaded,
                                    // which drops the deleted group's node. CloseGrid then clears
                                    // the open group key and the grid area. A failed delete leaves
                                    // the tree and grid as they were and returns the failure.
                                    result = oGroup.Delete();
                                    if(result.IsSuccess)
                                    {
                                        //no more children
                                        LoadChildren(sRoot);

                                        //remove item in the group
                                        CloseGrid();
                                    }
                                }
                                else
                                {
                                    string sConfMsg = "";
                                    // When both relationship lists are in use, the work-occupancy
                                    // message is the one shown.
                                    if(oGroup.WorkOccRelationships.Count > 0)
                                    {
                                        sConfMsg = "This group is being used by Work-Occupancy Type. Remove it before deleting this group.";
                                    }
                                    else
                                    {
                                        sConfMsg = "Remove ApplicationType-WorkType Group link before deleting this group.";
                                    }
                                    OpenMessageBox(sConfMsg);
                                }
                            }
                            else
                            {
                                OpenMessageBox("Cannot load selected group.");   
                            }
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion Deletion of Filter Groups


        #region Modification of Filter Group

        /// <summary>
        /// Call the modal dialog 
        /// for modifying the filter group name and whether it shows all codes.
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnModifyGroup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                //load the group to be modified
                IFilterGroup oGroup = (IFilterGroup) CompList.GetByID(m_GroupId);
                // The group is loaded into the shared m_GroupId component. OnCreateGroupSave later
                // reads the edited values from it and compares its key when checking for a
                // duplicate name.
                if(oGroup != null)
                {
                    TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
                    if(tree != null)
                    {
                        string sNodeId = tree.ActionNodeId;
                        // Uses the same GROUP_ parsing as OnConfirmDeleteGroup: for GROUP_Res¯WO,
                        // the name is Res.
                        string sGroupName = sNodeId.Substring(6,sNodeId.IndexOf("¯") - 6);
                        oGroup.Name = sGroupName;
                        result = oGroup.LoadByID();

                        if(result.IsSuccess && !result.IsNoDataFound)
                        {
                            // The category root id replaces the group node id in ActionNodeId.
                            // After saving, CloseModalView then asks for LoadChildren on the root,
                            // and the group list is rebuilt with the new name and label.
                            string sRoot = m_root_id;
                            if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodeApplWork))
                            {
                                sRoot = "CAT_AWRoot";
                            }
                            else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodeWorkOcc))
                            {
                                sRoot = "CAT_WORoot";
                            }
                            else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodePlanHearing))
                            {
                                sRoot = "CAT_HRRoot";
                            }
                            else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodePlanReview))
                            {
                                sRoot = "CAT_RRRoot";
                            }
                            else if(oGroup.GroupType.Equals(CDRFilterCodeGroupType.FilterCodePlanInspection))
                            {
                                sRoot = "CAT_IRRoot";
                            }

                            SaveStateValue("ActionNodeId",sRoot);
                            // UPDATE mode tells OnCreateGroupSave to accept the group's own name
                            // and to call Update instead of Add.
                            SaveStateValue("CurrentMode","UPDATE");
                            // Opens the same dialog page as the create path, sized 500 by 286. The
                            // mode saved in state tells the save handler which path to take.
                            result = OpenModalWindow(PagePath + "/PlanFilterCodeManagerFilterGroup.aspx",500,286,"Modify a Filter Group");
                        }
                        else
                        {
                            OpenMessageBox("Cannot load selected group.");   
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        public Welririx.Core.Result OnFilterSetupClosed()
        {
            // Empties CompList before closing the view. A later SetDefaultValues call would find
            // no IDs and register fresh, empty instances.
            CompList.Clear();
            return CloseView(); 
        }

        #endregion Modification of Filter Group

        #region Creating Filter Group

        /// <summary>
        /// Call the modal dialog 
        /// for entering the filter group name and whether it shows all codes.
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnCreateGroup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                IFilterGroup oGroup = (IFilterGroup) CompList.GetByID(m_GroupId);
                // Clearing the shared group means that no name, key or flag left from an earlier
                // modify or create is carried into the new group.
                if(oGroup != null)
                {
                    //clear the component
                    oGroup.Clear();

                    TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
                    if(tree != null)
                    {
                        string sNodeId = tree.ActionNodeId;
                        // Here ActionNodeId is the category root that offered the command, such as
                        // CAT_WORoot. OnCreateGroupSave derives the new group's type from it.
                        SaveStateValue("ActionNodeId",sNodeId);
                        SaveStateValue("CurrentMode","ADD");
                        result = OpenModalWindow(PagePath + "/PlanFilterCodeManagerFilterGroup.aspx",500,286,"Create a Filter Group");
                    }
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion Creation of Filter Group

        /// <summary>
        /// Save Create Filter Group form data from the modal dialog.
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnCreateGroupSave()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                IFilterGroup oGroup = (IFilterGroup) CompList.GetByID(m_GroupId);

                // Nothing happens unless the shared group exists and the dialog's controls pass
                // validation. Either failure returns success without saving.
                if(oGroup != null && ValidatePageControls())
                {
                    // Both values were saved by OnCreateGroup or OnModifyGroup just before the
                    // dialog opened. In ADD mode the node is a root; in UPDATE mode it is the root
                    // of the edited group's category.
                    string sNodeId = (string)GetStateValue("ActionNodeId");
                    string sMode = (string) GetStateValue("CurrentMode");

                    //check for duplicates
                    IFilterGroup checkGroup = (IFilterGroup) NewComponent("Welririx.CDR.Planning.FilterGroup", CurrentUser);
                    // A separate component looks up the entered name, so the duplicate check does
                    // not overwrite the edited group's values.
                    if(checkGroup != null)
                    {
                        checkGroup.Name = oGroup.Name;
                        // The result of the name lookup drives both modes. A successful result
                        // with no data means the name is free.
                        result = checkGroup.LoadByID();
                        // The mode comparison ignores case.
                        if(sMode.ToUpper() == "ADD")
                        {
                            // In ADD mode, the save goes ahead only when the lookup succeeds and
                            // finds nothing with that name.
                            if(result.IsSuccess && result.IsNoDataFound)
                            {
                                //set group type according to node
                                if(sNodeId.StartsWith("CAT_AWRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.FilterCodeApplWork;
                                }
                                else if(sNodeId.StartsWith("CAT_WORoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.FilterCodeWorkOcc;
                                }
                                else if(sNodeId.StartsWith("CAT_HRRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.FilterCodePlanHearing;
                                }
                                else if(sNodeId.StartsWith("CAT_RRRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.FilterCodePlanReview;
                                }
                                else if(sNodeId.StartsWith("CAT_IRRoot"))
                                {
                                    oGroup.GroupType = CDRFilterCodeGroupType.FilterCodePlanInspection;
                                }

                                //add the group to the database
                                result = oGroup.Add();
                                if(result.IsSuccess)
                                {
                                    
                                    // CloseModalView closes the dialog and asks for LoadChildren
                                    // on the root, so the new group appears under it. The shared
                                    // group is cleared only after that.
                                    result = CloseModalView("LoadChildren",sNodeId);
                                    oGroup.Clear();
                                }
                            }
                            else if(!result.IsNoDataFound)
                            {
                                SetValidationMessage("ebGroupName","Duplicate group name found.");
                            }
                        }
                        else if(sMode.ToUpper() == "UPDATE")
                        {
                            // UPDATE accepts two cases: no group has the entered name, or the
                            // group holding it is this one. For a group with key 7 kept as Res,
                            // the lookup finds key 7 and the update runs. Renaming it to a name
                            // held by key 9 shows the duplicate message instead.
                            if(result.IsSuccess)
                            {
                                if(result.IsNoDataFound || 
                                    (!result.IsNoDataFound && checkGroup.FilterGroupKey == oGroup.FilterGroupKey))
                                {

                                    // Update writes the shared group's edited values. On success,
                                    // the dialog closes and the category root reloads, as it does
                                    // after an add.
                                    result = oGroup.Update();
                                    if(result.IsSuccess)
                                    {
                                        result = CloseModalView("LoadChildren",sNodeId);
                                        oGroup.Clear();
                                    }
                                }
                                else
                                {
                                    if(!result.IsNoDataFound)
                                    {
                                        SetValidationMessage("ebGroupName","Duplicate group name found.");
                                    }
                                }
                            }
                            else
                            {
                                // A failed lookup in UPDATE mode also shows the duplicate message,
                                // unless it reported no data.
                                if(!result.IsNoDataFound)
                                {
                                    SetValidationMessage("ebGroupName","Duplicate group name found.");
                                }
                            }
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;       
        }

        /// <summary>
        /// This method will be called to create the tree view of Filter Groups 
        /// </summary>
        public void MakeTree()
        {
            try
            {
                // Tree callback that rebuilds the children of whichever node was acted on. When
                // the tree has no selection state, nothing happens, and any exception goes to an
                // error box.
                TreeSelectionState tree = GetControlValue(m_treeId) as TreeSelectionState;
                if(tree != null)
                {
                    //if get clicked
                    string sNodeId = tree.ActionNodeId;
                    LoadChildren(sNodeId);
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
        }

        /// <summary>
        /// load the children of the specified node.
        /// </summary>
        public void LoadChildren(string nodeId)
        {
            // Dispatches by prefix. CAT_ roots list their groups, and GROUP_ nodes get two
            // code-kind leaves. CODE_ leaves and any other ids are ignored, because leaves have no
            // children to load.
            if(nodeId.StartsWith("CAT_"))
            {
                LoadCategoryNode(nodeId);
            }
            else if(nodeId.StartsWith("GROUP_"))
            {
                LoadGroupNode(nodeId);
            }
        }
        #region manage application type group
        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for ApplicationType must be "ApplicationType".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteApplTypeGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Fetches the collection registered by SetDefaultValues. When it is missing, an
                // error result is returned at once, before any state or grid is read.
                IApplTypeGroupLinkCollection applTypeCollection = (IApplTypeGroupLinkCollection)CompList.GetByID(m_ApplTypeGroupLinkColl);
                if(applTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    // This is the key saved by LoadGrid for the open group. When no grid is open,
                    // the else branch shows a message instead.
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    // This first instance only serves as a check that the factory can build the
                    // link. Each deleted key gets its own fresh link below.
                    IApplTypeGroupLink typeGroupLink = (IApplTypeGroupLink)NewComponent("Welririx.CDR.Planning.ApplTypeGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grApplTypeGroupLink");

                        // GetControlValueContaining finds the grid by part of its control name.
                        // With no grid, or no keys marked for deletion, an error result is
                        // returned and the collection is not reloaded.
                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        // Each deleted key is an application type key. Once any load or delete
                        // fails, result stays failed and the remaining keys are skipped, although
                        // the loop still runs to its end.
                        foreach(object sApplTypeKey in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IApplTypeGroupLink)NewComponent("Welririx.CDR.Planning.ApplTypeGroupLink", CurrentUser);

                                // The link is identified by the open group's key plus the
                                // application type key. LoadByKey confirms the link exists before
                                // Delete is called.
                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                typeGroupLink.ApplicationType.ApplicationTypeKey = Converter.CastToInt(sApplTypeKey);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        // Removing the link by PrimaryKey keeps the in-memory
                                        // collection in step with the database until the reload
                                        // below.
                                        applTypeCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   // A missing link only shows a message. Result stays successful
                                   // with no data, so later keys are still processed.
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by key: clear the collection, set FilterGroup to the open
                        // group's key, then load, which gives the rows now stored. Refresh(true)
                        // redraws the grid from them, and the load's result is added to the delete
                        // result.
                        applTypeCollection.Clear();
                        applTypeCollection.FilterGroup = nKey;
                        result += applTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddApplTypeGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // GetGridName finds the full control name ending in grApplTypeGroupLink. Adding
                // !gcApplType gives the id of the application type column, where validation
                // messages are shown.
                string sGridId = GetGridName("grApplTypeGroupLink");
                string sBind = sGridId + "!gcApplType";

                IApplTypeGroupLinkCollection applTypeCollection = (IApplTypeGroupLinkCollection) CompList.GetByID(m_ApplTypeGroupLinkColl);
                if(applTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IApplTypeGroupLink typeGroupLink = (IApplTypeGroupLink)NewComponent("Welririx.CDR.Planning.ApplTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grApplTypeGroupLink");
                        // The rows are read from the grid control found by name, not from the
                        // argument. With no grid or no added rows, an error result is returned.
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        // Rows are processed in order until a result fails. Each row gets a fresh
                        // link component, so no value carries over from the previous row.
                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IApplTypeGroupLink)NewComponent("Welririx.CDR.Planning.ApplTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Only the cell bound to something ending in .ApplicationType
                                    // is used. The other cells in the row are ignored.
                                    if(sBindColumn.EndsWith(".ApplicationType"))
                                    {
                                        #region Add ApplicationType code
                                        IApplicationType type = (IApplicationType)NewComponent("Welririx.CDR.Planning.ApplicationType", CurrentUser);
                                        type.ApplicationType = (string)cell.Value;
                                        // The entered text must name an existing application type,
                                        // found by LoadByID. Otherwise the column shows Invalid
                                        // application type and no link is added.
                                        result = type.LoadByID();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            // Duplicates are checked against the links already
                                            // loaded for this group, ignoring case and surrounding
                                            // spaces. An existing ' res' and an entered 'RES '
                                            // both become RES and match.
                                            foreach(IApplTypeGroupLink dupLink in applTypeCollection)
                                            {
                                                if(dupLink.ApplicationType.ApplicationType.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.ApplicationType.ApplicationType = (string)cell.Value;
                                            
                                                // Add's result becomes the loop's result, so a
                                                // failed insert stops the rows that follow.
                                                result = typeGroupLink.Add();
                                                if(result.IsSuccess)
                                                {
                                                    // The reload below runs only when at least one link
                                                    // was inserted successfully.
                                                    HasUpdate = true;
                                                }
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid application type.");
                                        }
                                        #endregion Add ApplicationType code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            // Reloads by group key so the grid shows the stored links, including
                            // the new ones. Refresh(true) then redraws it.
                            applTypeCollection.Clear();
                            applTypeCollection.FilterGroup = nKey;
                            result += applTypeCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage application type group

        #region manage application-work type group
        /// <summary>
        /// Delete selected code relationships
        /// 
        /// (For this method to work, the "SingularName" property of the IDGridColumn for Application Group must be "ApplWorkGroup".
        /// (This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteApplWorkGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Follows the same flow as OnDeleteApplTypeGroupLink. Here, though, the open group
                // is a work-occupancy group, and each deleted key identifies a linked
                // application-work group.
                IApplWorkGroupLinkCollection applworkCollection = (IApplWorkGroupLinkCollection)CompList.GetByID(m_ApplWorkGroupLinkColl);
                if(applworkCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IApplWorkGroupLink workGroupLink = (IApplWorkGroupLink)NewComponent("Welririx.CDR.Planning.ApplWorkGroupLink", CurrentUser);
                    if(workGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grApplWorkGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sGroupKey in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                workGroupLink =(IApplWorkGroupLink)NewComponent("Welririx.CDR.Planning.ApplWorkGroupLink", CurrentUser);

                                // The open group fills the WorkOccGroup side of the link and the
                                // deleted key fills the ApplWorkGroup side. The link is then found
                                // with Load rather than LoadByKey.
                                workGroupLink.WorkOccGroup.FilterGroupKey = nKey;
                                #region Linked code
                                workGroupLink.ApplWorkGroup.FilterGroupKey = Converter.CastToInt(sGroupKey);
                                #endregion Linked code

                                result = workGroupLink.Load();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = workGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        applworkCollection.RemoveByKey(workGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // The collection is reloaded through its WorkOccGroup property, the same
                        // side that LoadGrid filtered on by name.
                        applworkCollection.Clear();
                        applworkCollection.WorkOccGroup = nKey;
                        result += applworkCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddApplWorkGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // Validation messages target a gcApplType column under this grid's control name,
                // the same column suffix the application type grid uses.
                string sGridId = GetGridName("grApplWorkGroupLink");
                string sBind = sGridId + "!gcApplType";

                IApplWorkGroupLinkCollection applworkCollection = (IApplWorkGroupLinkCollection) CompList.GetByID(m_ApplWorkGroupLinkColl);
                if(applworkCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IApplWorkGroupLink workGroupLink = (IApplWorkGroupLink)NewComponent("Welririx.CDR.Planning.ApplWorkGroupLink", CurrentUser);
                    if(workGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grApplWorkGroupLink");
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                workGroupLink =(IApplWorkGroupLink)NewComponent("Welririx.CDR.Planning.ApplWorkGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // The cell bound to ApplWorkGroup.Name holds the name of the
                                    // group to link. Other cells in the row are ignored.
                                    if(sBindColumn.EndsWith("ApplWorkGroup.Name"))
                                    {
                                        #region Add FilterGroup code
                                        IFilterGroup group = (IFilterGroup)NewComponent("Welririx.CDR.Planning.FilterGroup", CurrentUser);
                                        group.Name = (string)cell.Value;
                                        // The name must load as an existing filter group;
                                        // otherwise Invalid group link is shown on the column.
                                        result = group.LoadByID();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //only allow adding of ApplicationType-WorkType group to ApplWorkGroupLink collection
                                            if(group.GroupType == CDRFilterCodeGroupType.FilterCodeApplWork)
                                            {
                                                //check for duplicates
                                                bool isDuplicate = false;

                                                // Only groups of type FilterCodeApplWork pass the
                                                // test above; any other type gets the message asking
                                                // for an ApplicationType/WorkType group. Duplicates
                                                // are then matched by group name, ignoring case and
                                                // surrounding spaces.
                                                foreach(IApplWorkGroupLink dupLink in applworkCollection)
                                                {
                                                    if(dupLink.ApplWorkGroup.Name.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                    {
                                                        isDuplicate = true;
                                                    }
                                                }

                                                if(!isDuplicate)
                                                {
                                                    // The new link pairs the open work-occupancy group,
                                                    // by key, with the entered application-work group,
                                                    // by name.
                                                    workGroupLink.WorkOccGroup.FilterGroupKey = nKey;
                                                    workGroupLink.ApplWorkGroup.Name = (string)cell.Value;
                                            
                                                    result = workGroupLink.Add();
                                                    if(result.IsSuccess)
                                                    {
                                                        HasUpdate = true;
                                                    }
                                                }
                                                else
                                                {
                                                    SetValidationMessage(sBind,"Duplicate found.");
                                                }
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Enter an ApplicationType/WorkType group.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid group link.");
                                        }
                                        #endregion Add FilterGroup code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            // Reloads through WorkOccGroup with the open group's key, but only
                            // when at least one link was inserted.
                            applworkCollection.Clear();
                            applworkCollection.WorkOccGroup = nKey;
                            result += applworkCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }

            return result;
        }
        #endregion manage application-work type group


        #region manage work type group
        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for WorkType must be "WorkType".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteWorkTypeGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Work type links are identified by the open group plus a work type code, rather
                // than by a numeric key.
                IWorkTypeGroupLinkCollection workTypeCollection = (IWorkTypeGroupLinkCollection)CompList.GetByID(m_WorkTypeGroupLinkColl);
                if(workTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IWorkTypeGroupLink typeGroupLink = (IWorkTypeGroupLink)NewComponent("Welririx.CDR.Planning.WorkTypeGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grWorkTypeGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IWorkTypeGroupLink)NewComponent("Welririx.CDR.Planning.WorkTypeGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // The deleted key is converted to text, because work types are
                                // identified by Code.
                                typeGroupLink.WorkType.Code = Converter.CastToString(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        workTypeCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by the open group's key and refreshes the grid after all deleted
                        // codes have been handled.
                        workTypeCollection.Clear();
                        workTypeCollection.FilterGroup = nKey;
                        result += workTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddWorkTypeGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // Validation messages target the gcWorkType column of the grid found by name.
                string sGridId = GetGridName("grWorkTypeGroupLink");
                string sBind = sGridId + "!gcWorkType";

                IWorkTypeGroupLinkCollection workTypeCollection = (IWorkTypeGroupLinkCollection) CompList.GetByID(m_WorkTypeGroupLinkColl);
                if(workTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IWorkTypeGroupLink typeGroupLink = (IWorkTypeGroupLink)NewComponent("Welririx.CDR.Planning.WorkTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grWorkTypeGroupLink");
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IWorkTypeGroupLink)NewComponent("Welririx.CDR.Planning.WorkTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Any cell whose Bind ends in Code is treated as a work type
                                    // code. Each such cell is validated and linked on its own.
                                    if(sBindColumn.EndsWith("Code"))
                                    {
                                        #region Add type code
                                        IWorkType type = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType", CurrentUser);
                                        type.Code = (string)cell.Value;
                                        // The code must load as an existing work type through
                                        // LoadByKey; otherwise the column shows Invalid work type.
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IWorkTypeGroupLink dupLink in workTypeCollection)
                                            {
                                                // The duplicate check ignores case and outer spaces,
                                                // so ' ab' and 'AB' count as the same code.
                                                if(dupLink.WorkType.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.WorkType.Code = (string)cell.Value;
                                            
                                                // HasUpdate is set once Add has been called, so the
                                                // collection is reloaded after any attempted insert.
                                                // A failed Add still stops the later rows through
                                                // result.
                                                result = typeGroupLink.Add();
                                                HasUpdate = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid work type.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            workTypeCollection.Clear();
                            workTypeCollection.FilterGroup = nKey;
                            result += workTypeCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage work type group


        #region manage occupancy type group
        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for OccupancyType must be "OccupancyType".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteOccupancyTypeGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Occupancy type links use the same delete flow as work types. Each link is
                // identified by the open group and an occupancy type code.
                IOccupancyTypeGroupLinkCollection occupancyTypeCollection = (IOccupancyTypeGroupLinkCollection)CompList.GetByID(m_OccupancyTypeGroupLinkColl);
                if(occupancyTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IOccupancyTypeGroupLink typeGroupLink = (IOccupancyTypeGroupLink)NewComponent("Welririx.CDR.Planning.OccupancyTypeGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grOccupancyTypeGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IOccupancyTypeGroupLink)NewComponent("Welririx.CDR.Planning.OccupancyTypeGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Deleted keys are occupancy type codes, converted to text before
                                // the link lookup.
                                typeGroupLink.OccupancyType.Code = Converter.CastToString(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        occupancyTypeCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by the open group's key and refreshes the grid once every key
                        // has been handled.
                        occupancyTypeCollection.Clear();
                        occupancyTypeCollection.FilterGroup = nKey;
                        result += occupancyTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddOccupancyTypeGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // Validation messages target the gcOccupancyType column of the grid found by name.
                string sGridId = GetGridName("grOccupancyTypeGroupLink");
                string sBind = sGridId + "!gcOccupancyType";

                IOccupancyTypeGroupLinkCollection occupancyTypeCollection = (IOccupancyTypeGroupLinkCollection) CompList.GetByID(m_OccupancyTypeGroupLinkColl);
                if(occupancyTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IOccupancyTypeGroupLink typeGroupLink = (IOccupancyTypeGroupLink)NewComponent("Welririx.CDR.Planning.OccupancyTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grOccupancyTypeGroupLink");
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IOccupancyTypeGroupLink)NewComponent("Welririx.CDR.Planning.OccupancyTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // As in the work type handler, every cell whose Bind ends in
                                    // Code is taken as an occupancy type code.
                                    if(sBindColumn.EndsWith("Code"))
                                    {
                                        #region Add type code
                                        IOccupancyType type = (IOccupancyType)NewComponent("Welririx.CDR.Planning.OccupancyType", CurrentUser);
                                        type.Code = (string)cell.Value;
                                        // The code must load as an existing occupancy type;
                                        // otherwise Invalid occupancy type is shown on the column.
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IOccupancyTypeGroupLink dupLink in occupancyTypeCollection)
                                            {
                                                // Existing links are compared by upper-cased,
                                                // trimmed code, so a match differing only in case or
                                                // outer spaces is rejected as a duplicate.
                                                if(dupLink.OccupancyType.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.OccupancyType.Code = (string)cell.Value;
                                            
                                                // Add's result stops later rows if it fails, and
                                                // HasUpdate makes the reload run once the loop ends.
                                                result = typeGroupLink.Add();
                                                HasUpdate = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid occupancy type.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            occupancyTypeCollection.Clear();
                            occupancyTypeCollection.FilterGroup = nKey;
                            result += occupancyTypeCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage occupancy type group

        #region manage hearing type group

        /// <summary>
        /// Call hearing type popup component. 
        /// A FilterGroup must be loaded.
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnHearingTypePopup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Stores the calling control's id in the session popup-source key, as the other popup
            // openers do.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // The popup is opened with a single argument of 1. Its selection comes back to
            // OnHearingTypePopupClosed.
            result = CallChildApplet("Welririx.CDR.Planning.PlanningHearingTypePopupApplet",	new EventDelegate(OnHearingTypePopupClosed), new object []{1});
            return result;
        }

        /// <summary>
        /// Converts the popup's selected key to an int and adds a hearing type link for it. A
        /// missing argument, or one that is not a GridState, returns success with no change.
        /// </summary>
        public Welririx.Core.Result OnHearingTypePopupClosed(params object [] info)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if(info != null && info.Length > 0
                && info[0] is GridState)
            {
                int nKey = Converter.CastToInt(((GridState)info[0]).SelectedKey);
                result = AddPlanHearingTypeGroupLinkGridRow(nKey);
            }

            return result;
        }

        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for PlanHearingType must be "PlanHearingType".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeletePlanHearingTypeGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Hearing type links are identified by the open group's key and a numeric
                // HearingTypeKey, which is converted from each deleted grid key.
                IHearingTypeGroupLinkCollection PlanHearingTypeCollection = (IHearingTypeGroupLinkCollection)CompList.GetByID(m_PlanHearingTypeGroupLinkColl);
                if(PlanHearingTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingTypeGroupLink typeGroupLink = (IHearingTypeGroupLink)NewComponent("Welririx.CDR.Planning.HearingTypeGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grPlanHearingTypeGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sKey in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IHearingTypeGroupLink)NewComponent("Welririx.CDR.Planning.HearingTypeGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Deleted grid keys are converted to int hearing type keys before
                                // the link lookup.
                                typeGroupLink.HearingType.HearingTypeKey = Converter.CastToInt(sKey);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        PlanHearingTypeCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by the open group's key and refreshes the grid after the
                        // deletes.
                        PlanHearingTypeCollection.Clear();
                        PlanHearingTypeCollection.FilterGroup = nKey;
                        result += PlanHearingTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddPlanHearingTypeGroupLinkGridRow(int key)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                string sGridId = GetGridName("grPlanHearingTypeGroupLink");
                string sBind = sGridId + "!gcPlanHearingType";

                IHearingTypeGroupLinkCollection PlanHearingTypeCollection = (IHearingTypeGroupLinkCollection) CompList.GetByID(m_PlanHearingTypeGroupLinkColl);
                if(PlanHearingTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingTypeGroupLink typeGroupLink = (IHearingTypeGroupLink)NewComponent("Welririx.CDR.Planning.HearingTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid
                        GridState grid = (GridState)GetControlValueContaining("grPlanHearingTypeGroupLink");

                        // Only the grid's existence is required. Unlike the row-based handlers,
                        // there are no added rows to read, since the key comes from the popup.
                        if(grid == null)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid");
                        }

                        // Keys of 1 or less are not linked. The collection is still reloaded and
                        // the grid refreshed.
                        if(key > 1)
                        {
                            if(result.IsSuccess)
                            {
                                //check for duplicates
                                bool isDuplicate = false;

                                // A duplicate is an existing link with the same HearingTypeKey; it
                                // shows a message box and nothing is inserted. For key 12 already
                                // linked to the group, the loop sets isDuplicate and Add is
                                // skipped.
                                foreach(IHearingTypeGroupLink dupLink in PlanHearingTypeCollection)
                                {
                                    if(dupLink.HearingType.HearingTypeKey == key)
                                    {
                                        isDuplicate = true;
                                    }
                                }

                                if(!isDuplicate)
                                {
                                    typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                    typeGroupLink.HearingType.HearingTypeKey = key;
                                            
                                    result = typeGroupLink.Add();
                                }
                                else
                                {
                                    OpenMessageBox("Duplicate found.");
                                }
                            }
                        }
                        // The reload runs on every call, whether a link was added, rejected as a
                        // duplicate or skipped because of a low key.
                        PlanHearingTypeCollection.Clear();
                        PlanHearingTypeCollection.FilterGroup = nKey;
                        result += PlanHearingTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage hearing type group

        #region manage hearing-result type group
        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for PlanningResult must be "PlanningResult".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeletePlanHearingResultGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Hearing result links are identified by the open group's key and a result code.
                IHearingResultGroupLinkCollection hearingResultCollection = (IHearingResultGroupLinkCollection)CompList.GetByID(m_PlanHearingResultGroupLinkColl);
                if(hearingResultCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingResultGroupLink typeGroupLink = (IHearingResultGroupLink)NewComponent("Welririx.CDR.Planning.HearingResultGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grPlanHearingResultGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IHearingResultGroupLink)NewComponent("Welririx.CDR.Planning.HearingResultGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Deleted keys are hearing result codes, converted to text before
                                // LoadByKey.
                                typeGroupLink.HearingResult.Code = Converter.CastToString(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        // A successful delete is mirrored in the in-memory
                                        // collection by PrimaryKey.
                                        hearingResultCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddPlanHearingResultGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // Validation messages target the gcPlanHearingResult column of the grid found by
                // name.
                string sGridId = GetGridName("grPlanHearingResultGroupLink");
                string sBind = sGridId + "!gcPlanHearingResult";

                IHearingResultGroupLinkCollection hearingResultCollection = (IHearingResultGroupLinkCollection) CompList.GetByID(m_PlanHearingResultGroupLinkColl);
                if(hearingResultCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IHearingResultGroupLink typeGroupLink = (IHearingResultGroupLink)NewComponent("Welririx.CDR.Planning.HearingResultGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grPlanHearingResultGroupLink");
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IHearingResultGroupLink)NewComponent("Welririx.CDR.Planning.HearingResultGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Cells whose Bind ends in Result.Code carry the hearing
                                    // result code. That code must load as an existing
                                    // PlanHearingResult.
                                    if(sBindColumn.EndsWith("Result.Code"))
                                    {
                                        #region Add type code
                                        IPlanHearingResult type = (IPlanHearingResult)NewComponent("Welririx.CDR.Planning.PlanHearingResult", CurrentUser);
                                        type.Code  = (string)cell.Value;
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IHearingResultGroupLink dupLink in hearingResultCollection)
                                            {
                                                // Duplicate codes are matched after upper-casing and
                                                // trimming, against the links loaded for this group.
                                                if(dupLink.HearingResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.HearingResult.Code = (string)cell.Value;
                                            
                                                result = typeGroupLink.Add();
                                                // HasUpdate is set once Add has run, so the
                                                // collection reloads by key after the loop.
                                                HasUpdate = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid hearing result.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            hearingResultCollection.Clear();
                            hearingResultCollection.FilterGroup = nKey;
                            result += hearingResultCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage hearing-result type group

        #region manage review type group

        /// <summary>
        /// Call plan review type popup component. 
        /// A FilterGroup must be loaded.
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnReviewTypePopup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // The popup receives two arguments, true and 1. Its close callback receives the
            // popup's grid together with its selected rows.
            result = CallChildApplet("Welririx.CDR.Planning.PlanReviewTypePopupApplet",	new EventDelegate(OnReviewTypePopupClosed), new object []{true,1});
            
            return result;
        }

        /// <summary>
        /// Acts only when the popup returns a GridState with at least one selected row. It passes
        /// that grid on, and each selected row becomes a link.
        /// </summary>
        public Welririx.Core.Result OnReviewTypePopupClosed(params object [] info)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if(info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState grid = (GridState) info[0];
                if(grid.SelectedRows.Count > 0)
                {
                    result = AddReviewTypeGroupLinkGridRow(grid);
                }
            }

            return result;
        }

        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for ReviewType must be "ReviewType".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteReviewTypeGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Review type links are identified by the open group's key and a numeric
                // ReviewTypeKey.
                IReviewTypeGroupLinkCollection reviewTypeCollection = (IReviewTypeGroupLinkCollection)CompList.GetByID(m_ReviewTypeGroupLinkColl);
                if(reviewTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IReviewTypeGroupLink typeGroupLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.Planning.ReviewTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grReviewTypeGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IReviewTypeGroupLink)NewComponent("Welririx.CDR.Planning.ReviewTypeGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Each deleted grid key is converted to an int review type key.
                                typeGroupLink.ReviewType.ReviewTypeKey = Converter.CastToInt(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        reviewTypeCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by group key and refreshes the grid after the deletes.
                        reviewTypeCollection.Clear();
                        reviewTypeCollection.FilterGroup = nKey;
                        result += reviewTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddReviewTypeGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                string sGridId = GetGridName("grReviewTypeGroupLink");
                string sBind = sGridId + "!gcReviewType";

                IReviewTypeGroupLinkCollection reviewTypeCollection = (IReviewTypeGroupLinkCollection) CompList.GetByID(m_ReviewTypeGroupLinkColl);
                if(reviewTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IReviewTypeGroupLink typeGroupLink = (IReviewTypeGroupLink)NewComponent("Welririx.CDR.Planning.ReviewTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the link grid
                        GridState typeGrid = (GridState)GetControlValueContaining("grReviewTypeGroupLink");

                        // The group's own grid is looked up only so that it can be refreshed at
                        // the end. The rows to add come from the grid passed in, which
                        // OnReviewTypePopupClosed fills with the popup's selection.
                        if(typeGrid == null)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid");
                        }

                        foreach(GridState.GridRow row in grid.SelectedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IReviewTypeGroupLink)NewComponent("Welririx.CDR.Planning.ReviewTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Cells bound to a name ending in ReviewTypeKey hold the
                                    // numeric key. That key must load as an existing review type.
                                    if(sBindColumn.EndsWith("ReviewTypeKey"))
                                    {
                                        #region Add type code
                                        IReviewType type = (IReviewType)NewComponent("Welririx.CDR.Planning.ReviewType", CurrentUser);
                                        type.ReviewTypeKey = Converter.CastToInt(cell.Value);
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IReviewTypeGroupLink dupLink in reviewTypeCollection)
                                            {
                                                // Duplicates are found by comparing keys, so no case
                                                // or space handling is needed. Messages here go to
                                                // message boxes rather than a grid column.
                                                if(dupLink.ReviewType.ReviewTypeKey == type.ReviewTypeKey)
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.ReviewType.ReviewTypeKey = type.ReviewTypeKey;
                                            
                                                // Add's result decides whether the remaining
                                                // selected rows are processed.
                                                result = typeGroupLink.Add();

                                            }
                                            else
                                            {
                                                OpenMessageBox("Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            OpenMessageBox("Invalid review type.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }
                        // Reloaded and refreshed on every call, even when nothing was inserted.
                        reviewTypeCollection.Clear();
                        reviewTypeCollection.FilterGroup = nKey;
                        result += reviewTypeCollection.Load();
                        typeGrid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage review type group

        #region manage review-result type group
        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for PlanningResult must be "PlanningResult".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteReviewResultGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Review result links are identified by the open group's key and a result code.
                IReviewResultGroupLinkCollection reviewResultCollection = (IReviewResultGroupLinkCollection)CompList.GetByID(m_ReviewResultGroupLinkColl);
                if(reviewResultCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IReviewResultGroupLink typeGroupLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.Planning.ReviewResultGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grReviewResultGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IReviewResultGroupLink)NewComponent("Welririx.CDR.Planning.ReviewResultGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Deleted keys are review result codes, converted to text.
                                typeGroupLink.ReviewResult.Code = Converter.CastToString(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        reviewResultCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by the open group's key, then refreshes the grid.
                        reviewResultCollection.Clear();
                        reviewResultCollection.FilterGroup = nKey;
                        result += reviewResultCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddReviewResultGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // Validation messages target the gcReviewResult column of the grid found by name.
                string sGridId = GetGridName("grReviewResultGroupLink");
                string sBind = sGridId + "!gcReviewResult";

                IReviewResultGroupLinkCollection reviewResultCollection = (IReviewResultGroupLinkCollection) CompList.GetByID(m_ReviewResultGroupLinkColl);
                if(reviewResultCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IReviewResultGroupLink typeGroupLink = (IReviewResultGroupLink)NewComponent("Welririx.CDR.Planning.ReviewResultGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grReviewResultGroupLink");
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IReviewResultGroupLink)NewComponent("Welririx.CDR.Planning.ReviewResultGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Cells whose Bind ends in Result.Code hold the review result
                                    // code to link.
                                    if(sBindColumn.EndsWith("Result.Code"))
                                    {
                                        #region Add type code
                                        IReviewResult type = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser);
                                        type.Code  = (string)cell.Value;
                                        // The code must load as an existing ReviewResult;
                                        // otherwise Invalid Review Result is shown.
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IReviewResultGroupLink dupLink in reviewResultCollection)
                                            {
                                                // Duplicates are matched by upper-cased, trimmed
                                                // code against the links already loaded for this
                                                // group.
                                                if(dupLink.ReviewResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.ReviewResult.Code = (string)cell.Value;
                                            
                                                result = typeGroupLink.Add();
                                                // HasUpdate makes the reload run after the loop once
                                                // an Add has been attempted.
                                                HasUpdate = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid Review Result.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            // Reloads by group key and redraws the grid only when HasUpdate was
                            // set.
                            reviewResultCollection.Clear();
                            reviewResultCollection.FilterGroup = nKey;
                            result += reviewResultCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage review-result type group

        #region manage inspection type group

        /// <summary>
        /// Call plan inspection type popup component. 
        /// A FilterGroup must be loaded.
        ///
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnInspectionTypePopup()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // Stores the calling control's id in the session popup-source key before the popup
            // opens.
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // Opened with the arguments true and 1, like the review type popup. The selection
            // returns to OnInspectionTypePopupClosed.
            result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionTypePopupApplet",	new EventDelegate(OnInspectionTypePopupClosed), new object []{true,1});
            
            return result;
        }

        /// <summary>
        /// Passes the popup grid on to AddInspectionTypeGroupLinkGridRow only when at least one row
        /// was selected; otherwise it returns success.
        /// </summary>
        public Welririx.Core.Result OnInspectionTypePopupClosed(params object [] info)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if(info != null && info.Length > 0 && info[0] is GridState)
            {
                GridState grid = (GridState) info[0];
                if(grid.SelectedRows.Count > 0)
                {
                    result = AddInspectionTypeGroupLinkGridRow(grid);
                }
            }

            return result;
        }

        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for InspectionType must be "InspectionType".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteInspectionTypeGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Inspection type links are identified by the open group's key and a numeric
                // InspectionTypeKey.
                IInspectionTypeGroupLinkCollection inspectionTypeCollection = (IInspectionTypeGroupLinkCollection)CompList.GetByID(m_InspectionTypeGroupLinkColl);
                if(inspectionTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IInspectionTypeGroupLink typeGroupLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.Planning.InspectionTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grInspectionTypeGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IInspectionTypeGroupLink)NewComponent("Welririx.CDR.Planning.InspectionTypeGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Each deleted grid key is converted to an int inspection type
                                // key.
                                typeGroupLink.InspectionType.InspectionTypeKey = Converter.CastToInt(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        inspectionTypeCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }

                        // Reloads by group key and refreshes the grid once every key is processed.
                        inspectionTypeCollection.Clear();
                        inspectionTypeCollection.FilterGroup = nKey;
                        result += inspectionTypeCollection.Load();
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddInspectionTypeGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                string sGridId = GetGridName("grInspectionTypeGroupLink");
                string sBind = sGridId + "!gcInspectionType";

                IInspectionTypeGroupLinkCollection inspectionTypeCollection = (IInspectionTypeGroupLinkCollection) CompList.GetByID(m_InspectionTypeGroupLinkColl);
                if(inspectionTypeCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IInspectionTypeGroupLink typeGroupLink = (IInspectionTypeGroupLink)NewComponent("Welririx.CDR.Planning.InspectionTypeGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the link grid
                        GridState typeGrid = (GridState)GetControlValueContaining("grInspectionTypeGroupLink");

                        // As in the review type handler, the group's grid is needed only for the
                        // final refresh. The rows come from the popup grid passed in.
                        if(typeGrid == null)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid");
                        }

                        foreach(GridState.GridRow row in grid.SelectedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IInspectionTypeGroupLink)NewComponent("Welririx.CDR.Planning.InspectionTypeGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Cells bound to a name ending in InspectionTypeKey hold the
                                    // key. That key must load as an existing inspection type.
                                    if(sBindColumn.EndsWith("InspectionTypeKey"))
                                    {
                                        #region Add type code
                                        IInspectionType type = (IInspectionType)NewComponent("Welririx.CDR.Planning.InspectionType", CurrentUser);
                                        type.InspectionTypeKey = Converter.CastToInt(cell.Value);
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IInspectionTypeGroupLink dupLink in inspectionTypeCollection)
                                            {
                                                // Duplicates are found by comparing keys. Both
                                                // duplicate and invalid entries are reported in
                                                // message boxes.
                                                if(dupLink.InspectionType.InspectionTypeKey == type.InspectionTypeKey)
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.InspectionType.InspectionTypeKey = type.InspectionTypeKey;
                                            
                                                result = typeGroupLink.Add();

                                            }
                                            else
                                            {
                                                OpenMessageBox("Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            OpenMessageBox("Invalid Inspection type.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }
                        // The reload and refresh run on every call, whatever happened in the loop.
                        inspectionTypeCollection.Clear();
                        inspectionTypeCollection.FilterGroup = nKey;
                        result += inspectionTypeCollection.Load();
                        typeGrid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage inspection type group

        #region manage inspection-result type group
        /// <summary>
        /// Delete selected code relationships
        /// (For this method to work, the "SingularName" property of the IDGridColumn for PlanningResult must be "PlanningResult".
        ///  This property is set in the .ascx template used for the grid)
        /// </summary>
        /// <returns>Result object</returns>
        public Welririx.Core.Result OnDeleteInspectionResultGroupLink()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            try
            {
                // Inspection result links are identified by the open group's key and a result
                // code.
                IInspectionResultGroupLinkCollection inspectionResultCollection = (IInspectionResultGroupLinkCollection)CompList.GetByID(m_InspectionResultGroupLinkColl);
                if(inspectionResultCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }

                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IInspectionResultGroupLink typeGroupLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.Planning.InspectionResultGroupLink", CurrentUser);
                    if(typeGroupLink != null)
                    {
                        //find the grid that has deleted keys
                        GridState grid = (GridState) GetControlValueContaining("grInspectionResultGroupLink");

                        if(grid == null || grid.DeletedKeys.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids deleted keys in control list");
                        }

                        foreach(object sCode in grid.DeletedKeys)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IInspectionResultGroupLink)NewComponent("Welririx.CDR.Planning.InspectionResultGroupLink", CurrentUser);

                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                #region Linked code
                                // Deleted keys are inspection result codes, converted to text
                                // before LoadByKey.
                                typeGroupLink.InspectionResult.Code = Converter.CastToString(sCode);
                                #endregion Linked code

                                result = typeGroupLink.LoadByKey();
                                if(result.IsSuccess && !result.IsNoDataFound)
                                {
                                    //remove from database
                                    result = typeGroupLink.Delete();

                                    if(result.IsSuccess)
                                    {
                                        inspectionResultCollection.RemoveByKey(typeGroupLink.PrimaryKey);
                                    }
                                }
                                else if(result.IsNoDataFound)
                                {
                                   OpenMessageBox("Cannot load selected link");
                                }
                            }
                        }
                        // The grid is refreshed after the deletes. Removed rows were already taken
                        // out of the collection by PrimaryKey.
                        grid.Refresh(true);
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// add new rows to the grid
        /// </summary>
        /// <returns>Result object</returns>
        private Welririx.Core.Result AddInspectionResultGroupLinkGridRow(GridState grid)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            //flag indicating the collection has been updated
            bool HasUpdate = false;

            try
            {
                // Validation messages target the gcInspectionResult column of the grid found by
                // name.
                string sGridId = GetGridName("grInspectionResultGroupLink");
                string sBind = sGridId + "!gcInspectionResult";

                IInspectionResultGroupLinkCollection inspectionResultCollection = (IInspectionResultGroupLinkCollection) CompList.GetByID(m_InspectionResultGroupLinkColl);
                if(inspectionResultCollection == null)
                {
                    return new Result(100L,ResultSeverity.Error,"Could not load Condition Type Collection from component list.");
                }
                
                //read the associated filter group key from state value
                if(GetStateValue(m_CurrentGroupKey) != null)
                {
                    int nKey = (int)GetStateValue(m_CurrentGroupKey);

                    IInspectionResultGroupLink typeGroupLink = (IInspectionResultGroupLink)NewComponent("Welririx.CDR.Planning.InspectionResultGroupLink", CurrentUser);

                    if(typeGroupLink != null)
                    {
                        //find the grid that has added rows
                        GridState linkGrid = (GridState) GetControlValueContaining("grInspectionResultGroupLink");
                        if(linkGrid == null || linkGrid.AddedRows.Count == 0)
                        {
                            return new Result(100L,ResultSeverity.Error,"Could not find grid or grids added rows in control list");
                        }

                        foreach (GridState.GridRow row in linkGrid.AddedRows)
                        {
                            if(result.IsSuccess)
                            {
                                typeGroupLink =(IInspectionResultGroupLink)NewComponent("Welririx.CDR.Planning.InspectionResultGroupLink", CurrentUser);

                                foreach (GridState.GridCell cell in row.Cells)
                                {
                                    string sBindColumn = cell.Column.Bind;
                                    // Cells whose Bind ends in Result.Code hold the inspection
                                    // result code, which must load as an existing
                                    // InspectionResult.
                                    if(sBindColumn.EndsWith("Result.Code"))
                                    {
                                        #region Add type code
                                        IInspectionResult type = (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser);
                                        type.Code  = (string)cell.Value;
                                        result = type.LoadByKey();
                                        if(result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            //check for duplicates
                                            bool isDuplicate = false;

                                            foreach(IInspectionResultGroupLink dupLink in inspectionResultCollection)
                                            {
                                                // Duplicates are matched by upper-cased, trimmed
                                                // code, so 'p1 ' and 'P1' are the same.
                                                if(dupLink.InspectionResult.Code.ToUpper().Trim() == ((string)cell.Value).ToUpper().Trim())
                                                {
                                                    isDuplicate = true;
                                                }
                                            }

                                            if(!isDuplicate)
                                            {
                                                typeGroupLink.FilterGroup.FilterGroupKey = nKey;
                                                typeGroupLink.InspectionResult.Code = (string)cell.Value;
                                            
                                                result = typeGroupLink.Add();
                                                HasUpdate = true;
                                            }
                                            else
                                            {
                                                SetValidationMessage(sBind,"Duplicate found.");
                                            }
                                        }
                                        else
                                        {
                                            SetValidationMessage(sBind,"Invalid inspection result.");
                                        }
                                        #endregion Add type code
                                    }
                                }
                            }
                        }

                        //reload grid if necessary
                        if(HasUpdate == true)
                        {
                            // Reloads by group key and redraws the grid only when HasUpdate was
                            // set.
                            inspectionResultCollection.Clear();
                            inspectionResultCollection.FilterGroup = nKey;
                            result += inspectionResultCollection.Load();
                            linkGrid.Refresh(true);
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Cannot find selected group key");
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        #endregion manage inspection-result type group

       
        #endregion

        #region Private Methods

        private void CloseGrid()
        {
            // Forgets the open group's key and removes the grid from uccFilterCodeType. A
            // ResultException from either step is swallowed, so the tree handling that called this
            // can carry on.
            try
            {
                ClearStateValue(m_CurrentGroupKey);
                SwapView("uccFilterCodeType",null);
            }
            catch(ResultException )
            {
            }
        }

        /// <summary>
        /// Load the child nodes of the specified Category Type node.
        /// </summary>
        /// <param name="nodeId">node to be loaded</param>
        /// <returns>Result object</returns>
        private Welririx.Core.Result LoadCategoryNode(string nodeId)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // The reset command is queued before the try block, so it is sent even if loading the
            // groups throws.
            Page.AddCommand(new CmdResetNode(m_treeId,nodeId));

            try
            {
                IFilterGroupCollection filterGroups = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser);
                DBOperativeCollection opsFilterCriteria = new DBOperativeCollection();
                if(filterGroups != null)
                {
                    //get group type from root node
                    string sCategory = nodeId.Substring(4,nodeId.Length-4);
                    // Removing the four-character CAT_ prefix leaves text such as AWRoot. Its
                    // upper-cased form chooses the group type filter and the separator-plus-code
                    // suffix given to each group node id.
                    string sIdRoot = "";

                    // Upper-casing lets the switch match the root id whatever its case. For
                    // CAT_RRRoot the category is RRROOT, which gives the suffix ¯RR and the plan
                    // review group type.
                    switch(sCategory.ToUpper())
                    {
                        case "AWROOT":
                            sIdRoot = "¯AW";
                            opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodeApplWork));
                            break;
                        case "WOROOT": 
                            sIdRoot = "¯WO";
                            opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodeWorkOcc));
                            break;
                        case "RRROOT": 
                            sIdRoot = "¯RR";
                            opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodePlanReview));
                            break;
                        case "HRROOT": 
                            sIdRoot = "¯HR";
                            opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodePlanHearing));
                            break;
                        case "IRROOT": 
                            sIdRoot = "¯IR";
                            opsFilterCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.GroupType",ComparisonOperator.Equal,CDRFilterCodeGroupType.FilterCodePlanInspection));
                            break;

                    }

                    // Sorting on FilterGroup.Name adds the group nodes in name order.
                    DBOperativeCollection opsSortCriteria = new DBOperativeCollection();
                    opsSortCriteria.Add(new IDOperativeByCommonID("CDR.Planning","FilterGroup.Name"));

                    result = filterGroups.Load(null,opsFilterCriteria,opsSortCriteria);
                    if(result.IsSuccess && !result.IsNoDataFound)
                    {
                        foreach(IFilterGroup group in filterGroups)
                        {
                            string sGroupName = group.Name;
                            // ShowAllCode groups are labelled with (ALL) but keep the plain name
                            // in their id, so parsing the id later still yields the real name. Res
                            // becomes the label Res (ALL) with the id GROUP_Res¯AW.
                            if(group.ShowAllCode == true)
                            {
                                sGroupName = sGroupName + " (ALL)";
                            }

                            TreeNodeWeb groupNode = new TreeNodeWeb("GROUP_" + group.Name + sIdRoot,sGroupName);
                            groupNode.IconUrl="page";

                            //delete group command
                            MenuCommand menuDeleteGroup = new MenuCommand("Delete " + group.Name, "OnDeleteGroup");
                            // Group nodes carry delete and modify commands whose labels include
                            // the group name. Their handlers read the name back from the node id,
                            // not from the label.
                            groupNode.ContextMenu.Add(menuDeleteGroup);

                            //modify group command
                            MenuCommand menuModifyGroup = new MenuCommand("Modify " + group.Name, "OnModifyGroup");
                            groupNode.ContextMenu.Add(menuModifyGroup);

                            // Each group node is added under the root being loaded. LoadGroupNode
                            // later relies on the GROUP_ prefix and the separator used here.
                            Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, groupNode,true));
                        }
                    }
                    else
                    {
                        // An empty collection marks the root as having no children, as
                        // InitialFilterGroup does at start-up.
                        if(filterGroups.Count <= 0)
                        {
                            Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,nodeId));
                        }
                    }
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }

            return result;
        }

        /// <summary>
        /// Returns the name of the grid based on the passed in sName.
        /// </summary>
        /// <param name="sName">grid to be found</param>
        /// <returns>Grid name</returns>
        private string GetGridName(string sName)
        {
            // Scans the submitted control values for the first key ending with sName, in
            // enumeration order, and returns that full key. A prefixed control name, such as one
            // ending in grWorkTypeGroupLink, is found from its suffix alone. The result stays
            // empty when no key matches.
            string sGridName = "";
            string sControlName = "";

            IDictionaryEnumerator theenum = VContext.ControlValues.GetEnumerator();
            if(theenum!=null)
            {
                while(theenum.MoveNext())
                {
                    sControlName = theenum.Key.ToString();
                    if(sControlName.EndsWith(sName))
                    {																		
                        sGridName = sControlName;
                        break;
                    }
                }
            }

            return sGridName;
        }
        /// <summary>
        /// Load the child nodes of the specified Filter Group node.
        /// </summary>
        /// <param name="nodeId">node to be loaded</param>
        /// <returns>Result object</returns>
        private Welririx.Core.Result LoadGroupNode(string nodeId)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // As in LoadCategoryNode, the node is reset before its children are queued.
            Page.AddCommand(new CmdResetNode(m_treeId,nodeId));

            // Uses the same GROUP_ parsing as elsewhere: for GROUP_Res¯HR, the name is Res. The
            // suffix after the separator then picks which two leaves to add.
            string sGroupName = nodeId.Substring(6,nodeId.IndexOf("¯") - 6);

            try
            {
                if(nodeId.EndsWith("¯AW"))
                {
                    // Leaf ids are CODE_ + name + separator + kind + category, such as
                    // CODE_Res¯ApplicationTypeAW. LoadGrid's EndsWith tests must match these
                    // suffixes exactly, or clicking the leaf opens no grid.
                    TreeNodeWeb applTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯ApplicationTypeAW","Application Type");
                    applTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, applTypeNode,true));
                    // Each leaf is marked as having no children right after it is added.
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,applTypeNode.NodeId));

                    TreeNodeWeb workTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯WorkTypeAW","Work Type");
                    workTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, workTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,workTypeNode.NodeId));
                }
                else if(nodeId.EndsWith("¯WO"))
                {
                    // The WO category's first leaf is labelled Work Group, but its id suffix is
                    // WorkTypeWO. LoadGrid maps that suffix to the application-work group links.
                    TreeNodeWeb workTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯WorkTypeWO","Work Group");
                    workTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, workTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,workTypeNode.NodeId));

                    TreeNodeWeb occTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯OccupancyTypeWO","Occupancy Type");
                    occTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, occTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,occTypeNode.NodeId));
                }
                else if(nodeId.EndsWith("¯HR"))
                {
                    // Hearing groups get a Hearing Type leaf and a Result leaf. The Result suffix
                    // carries HR, which tells it apart from the RR and IR result leaves in
                    // LoadGrid.
                    TreeNodeWeb hearingTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯PlanHearingTypeHR","Hearing Type");
                    hearingTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, hearingTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,hearingTypeNode.NodeId));

                    TreeNodeWeb resultTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯ResultHR","Result");
                    resultTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, resultTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,resultTypeNode.NodeId));
                }
                else if(nodeId.EndsWith("¯RR"))
                {
                    // Review groups get Review Type and Result leaves, with suffixes ReviewTypeRR
                    // and ResultRR.
                    TreeNodeWeb reviewTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯ReviewTypeRR","Review Type");
                    reviewTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, reviewTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,reviewTypeNode.NodeId));

                    TreeNodeWeb resultTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯ResultRR","Result");
                    resultTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, resultTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,resultTypeNode.NodeId));
                }
                else if(nodeId.EndsWith("¯IR"))
                {
                    // Inspection groups get Inspection Type and Result leaves, with suffixes
                    // InspectionTypeIR and ResultIR.
                    TreeNodeWeb inspectionTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯InspectionTypeIR","Inspection Type");
                    inspectionTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, inspectionTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,inspectionTypeNode.NodeId));

                    TreeNodeWeb resultTypeNode = new TreeNodeWeb("CODE_" + sGroupName + "¯ResultIR","Result");
                    resultTypeNode.IconUrl = "none";
                    Page.AddCommand(new CmdAddTreeNode(m_treeId,nodeId, resultTypeNode,true));
                    Page.AddCommand(new CmdNoMoreTreeNodes(m_treeId,resultTypeNode.NodeId));
                }
            }
            catch(System.Exception exc)
            {
                OpenErrorBox(exc);
            }

            return result;
        }

        #endregion //Private Methods
    }
}
