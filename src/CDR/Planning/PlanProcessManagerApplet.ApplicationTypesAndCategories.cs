/*
 * Runs the process-manager tree actions for planning application types and their categories: add,
 * open, clone, change category, update and delete, plus creating access groups for fee types. Most
 * actions read the selected node's ActionNodeId and parse a numeric key from it. Category nodes
 * look like "17@AT"; application type nodes carry five extra leading characters before the key.
 * Working components are shared between calls through CompList under m_AppTypeCompId and
 * m_CatTypeCompId. The "On..." handlers load a record, store page state and open a modal page, and
 * the save and update methods write inside a transaction and then repopulate the affected tree
 * node.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.Core.Business;
using System.Data.SqlClient;
using Welririx.CDR.Planning;
using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Adds the application type held in CompList under the tree node the user acted on. All
        /// writes share one transaction, which is committed only when every step succeeds. A
        /// failure rolls the transaction back and shows a message, and an exception is reported
        /// through OpenErrorBox. The returned result is the last step's outcome.
        /// </summary>
        public Result SaveApplicationType()
        {
            Result result = Result.Success;
            try
            {
                // With no tree selection nothing is saved and Success is returned.
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode != null)
                {
                    string parentNodeId = selectedNode.ActionNodeId;
                    int selCategoryKey;

                    // Acting on the root application-types node files the type under m_RootKey.
                    // Otherwise the category key is taken from the text before the last "@AT", so
                    // "17@AT" gives 17. A node id without "@AT" makes Substring throw, and the
                    // catch reports it.
                    if (parentNodeId == m_APPLICATIONTYPES_ID)
                    {
                        // add to root node
                        selCategoryKey = m_RootKey;
                    }
                    else
                    {
                        // get key from dropped node
                        selCategoryKey = int.Parse(parentNodeId.Substring(0, parentNodeId.LastIndexOf("@AT")));
                    }

                    // The component must already be registered in CompList; if it is missing, only
                    // a message is shown and the result stays Success.
                    IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                    DateTime emptyDate;

                    if (appType != null)
                    {
                        appType.ApplicationTypeCategory.ApplicationTypeCategoryKey = selCategoryKey;

                        #region Clean up the effective date
                        // An unset EffectiveDate compares equal to 1 Jan 0001 and is replaced with
                        // today's date before the record is written.
                        emptyDate = new DateTime(1, 1, 1);
                        if (appType.EffectiveDate.CompareTo(emptyDate) == 0)
                        {
                            appType.EffectiveDate = ServerApplication.GetDateToday();
                        }
                        #endregion
                        
                        
                        // Status codes, constraints, the type row and the access group are all
                        // written inside this transaction, so any failure below can roll every one
                        // of them back.
                        appType.BeginTransaction("SaveApplicationType");


                        appType.ProcessCollectionsRecursively = true;

                        //remove the fee Types and statusCodes
                        if (appType.FeeTypes.Count > 0)
                            appType.FeeTypes.Clear();
                        
                        // Each step runs only if the one before it succeeded. The first failure
                        // skips the rest and falls through to the rollback branch below.
                        result = appType.AddStatusCodes();
                        if (result.IsSuccess)
                        {
                            result = appType.AddConstraints();
                        }

                        if (result.IsSuccess)
                        {
                            result = appType.Add();
                        }

                        if (result.IsSuccess)
                        {
                            // Creates the access group for the new type under the configured
                            // parent and source groups, named by the type's name. Its outcome is
                            // combined into the result that decides between commit and rollback.
                            result += AddTypeAccessGroup(m_ApplTypeParentAccessGroupKey, m_ApplTypeSourceAccessGroupKey, appType.ApplicationType);
                            if (result.IsSuccess)
                            {
                                // The commit comes before the tree refresh. A refresh failure is
                                // still returned, but the saved type stays saved.
                                appType.CommitTransaction("SaveApplicationType");
                                
                                // Repopulates the node the type was added under, so the new entry
                                // appears beneath it.
                                result = PopulateChildNodes(parentNodeId);
                            }
                            else
                            {
                                appType.RollBackTransaction("SaveApplicationType");
                                OpenMessageBox("Failed to create the specified application type.");
                            }
                        }
                        else
                        {
                            appType.RollBackTransaction("SaveApplicationType");
                            OpenMessageBox("Failed to create the specified application type.");
                        }
                    }
                    else
                    {
                        OpenMessageBox("Failed to find Application Type Component in List");
                    }

                    // CurrentPage is stored whether the save succeeded or not, as long as a node
                    // was selected.
                    SaveStateValue("CurrentPage", ApplicationCurrentPage.ApplicationType);
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        #region Application Update

        /// <summary>
        /// Updates the application type held in CompList and its access group in one transaction,
        /// then refreshes the tree. An optional first argument of type bool requests a refresh of
        /// the whole application-types node. OnSaveChangeApplicationTypeCategory passes true to
        /// CloseModalView("UpdateApplicationType"), and that flag is the one used when a type is
        /// moved to another category.
        /// </summary>
        public Result UpdateApplicationType(params object[] obj)
        {
            Result result = Result.Success;
            bool refreshCategoryTree = false;
            try
            {
                // Only a real bool is honoured here. A missing argument or any other type, such as
                // the string "true", leaves refreshCategoryTree false.
                if(obj.Length > 0 && obj[0] is bool)
                {
                    refreshCategoryTree = (bool)obj[0];
                }

                IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                if (appType != null)
                {
                    // The transaction outcome is checked here. If it fails, nothing else runs and
                    // no message is shown.
                    result += appType.BeginTransaction("UpdateApplicationType");
                    if (result.IsSuccess)
                    {
                        // The access group is updated before the type row, inside the same
                        // transaction. Either failure rolls both back.
                        result = UpdateApplicationTypeAccessGroup(ref appType);
                        if (result.IsSuccess)
                        {
                            result = appType.Update();
                            if (result.IsSuccess)
                            {
                                appType.CommitTransaction("UpdateApplicationType");
                                // The category key is read from the component after the update, so
                                // it reflects any category change the user just made.
                                int selCategoryKey = appType.ApplicationTypeCategory.ApplicationTypeCategoryKey;
                                // Root-level types, or a forced refresh, reload the whole
                                // application-types node. Otherwise only the type's category node
                                // "key@AT" is reloaded; for category 17 that is "17@AT". A moved
                                // type needs the full reload, because refreshing only its new
                                // category would leave it showing under its old one.
                                if (selCategoryKey == m_RootKey || refreshCategoryTree)
                                {
                                    result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                                }
                                else
                                {
                                    result = PopulateApplicationTypesChildNodes(selCategoryKey.ToString() + "@AT");
                                }
                            }
                            else
                            {
                                appType.RollBackTransaction("UpdateApplicationType");
                                OpenMessageBox("Failed to update the specified application type.");
                            }
                        }
                        else
                        {
                            appType.RollBackTransaction("UpdateApplicationType");
                            OpenMessageBox("Failed to update the specified application type.");
                        }
                    }
                }
                // CurrentPage is stored even when no component was found in CompList.
                SaveStateValue("CurrentPage", "PlanApplicationTypeData.aspx");
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }


        #endregion


        #region Application Type Actions


        /// <summary>
        /// Loads the selected application type into the shared CompList component and opens its
        /// edit page in Update mode.
        /// </summary>
        public Result OnOpenApplicationType()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                // With no selection the method returns Success without doing anything.
                if (selectedNode == null)
                {
                    return result;
                }

                string nodeId = selectedNode.ActionNodeId;
                // The key sits between a five-character prefix and the last "@AT". For a node id
                // of length 10 ending in "@AT", LastIndexOf gives 7 and Substring(5, 2) takes the
                // two digits before "@AT". Ids shorter than that prefix, or without "@AT", make
                // Substring throw, and the catch reports it.
                int selectedKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));


                IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                // An existing component is cleared so no earlier values leak into this record.
                // Otherwise a new one is created and registered under m_AppTypeCompId, where the
                // update and delete methods look for it.
                if (appType != null)
                {
                    appType.Clear(); ;
                }
                else
                {
                    appType = (IApplicationType)ServerApplication.NewComponent(ApplicationTypeMoniker, null, CurrentUser);
                    CompList.Add(appType, m_AppTypeCompId);
                }

                if (appType != null)
                {
                    appType.ApplicationTypeKey = selectedKey;

                    // Load can succeed but return NoDataFound. That case is treated as failure, so
                    // the edit page opens only for a record that exists.
                    result = appType.Load();
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        SaveStateValue("CurrentPage", "PlanApplicationTypeData.aspx");
                        SaveStateValue("CurrentMode", ApplicationPageMode.Update);
                        // Setting Action to null keeps this an ordinary edit, as opposed to the
                        // "Clone" action stored by OnCloneApplicationType.
                        SaveStateValue("Action", null);

                        // The edit page opens as a modal window at the given size in pixels. Its
                        // outcome becomes the method's result.
                        result = OpenModalWindow(PagePath + "/PlanApplicationTypeData.aspx?Mode=Update", 635, 726, "Application Type");

                    }
                    else
                        OpenMessageBox("Failed to open the selected application type.");
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }


        /// <summary>
        /// Prepares a copy of the selected application type. It loads the record, blanks its name
        /// and description, and opens the edit page with Action "Clone". A missing tree state or a
        /// missing CompList component is returned as an error result, not shown as a message.
        /// </summary>
        public Result OnCloneApplicationType()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode != null)
                {
                    string nodeId = selectedNode.ActionNodeId;
                    int selectedKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));

                    IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                    if (appType != null)
                    {
                        // This path requires the component to be in CompList already. Unlike
                        // OnOpenApplicationType, it does not create one.
                        result += appType.Clear();
                        if (result.IsSuccess)
                        {
                            appType.ApplicationTypeKey = selectedKey;

                            result += appType.LoadByKey();
                            if (result.IsSuccess && result != Result.NoDataFound)
                            {
                                // The name and description are blanked so the user must enter new
                                // ones for the copy. The loaded category and other data are kept.
                                appType.ApplicationType = NullDefault.StringDefault;
                                appType.Description = NullDefault.StringDefault;

                                // The key is set again to the source type's key after loading.
                                appType.ApplicationTypeKey = selectedKey;


                                // The source category key is kept in state for the edit page,
                                // alongside the "Clone" action flag.
                                SaveStateValue("CategoryKey", appType.ApplicationTypeCategory.ApplicationTypeCategoryKey);
                                SaveStateValue("CurrentPage", "PlanApplicationTypeData.aspx");
                                SaveStateValue("CurrentMode", ApplicationPageMode.Update);
                                SaveStateValue("Action", "Clone");

                                result = OpenModalWindow(PagePath + "/PlanApplicationTypeData.aspx?Mode=Update", 635, 726, "Application Type");
                            }
                            else
                                OpenMessageBox("Failed to open the selected application type.");
                        }
                    }
                    else
                        result += new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Failed to retrive ApplicationType object from Complist in OnCloneApplicationType()");
                }
                else
                    result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in OnCloneApplicationType()");

            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }


        /// <summary>
        /// Loads the selected application type so the change-category page can show its current
        /// category, then opens that page. The move is saved later through
        /// OnSaveChangeApplicationTypeCategory.
        /// </summary>
        public Result OnChangeApplicationTypeCategory()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode != null)
                {
                    string nodeId = selectedNode.ActionNodeId;
                    int selectedKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));


                    IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
                    if (appType != null)
                    {
                        //Create APPLICATIONTYPE key so we can display a category name
                        appType.ApplicationTypeKey = selectedKey;

                        // A NoDataFound load is treated as failure, so the page opens only for an
                        // existing record.
                        result += appType.LoadByKey();

                        //Open Change Category Page
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            SaveStateValue("CurrentPage", "PlanChangeApplicationTypeCategory.aspx");

                            result += OpenModalWindow(PagePath + "/PlanChangeApplicationTypeCategory.aspx?Mode=Update", 400, 236, "Application Type Category");
                        }
                        else
                            OpenMessageBox("Failed to open the selected Category type.");
                    }
                    else
                        result += new Result(AppletResultCodes.NULLComplist, ResultSeverity.Error, "Failed to retrive ApplicationType object from Complist in OnChangeApplicationTypeCategory()");
                }
                else
                    result += new Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error, "Failed to get Tree State in OnChangeApplicationTypeCategory()");

            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Closes the change-category modal and names UpdateApplicationType as the follow-up. The
        /// true value is the bool that UpdateApplicationType reads to reload the whole
        /// application-types node.
        /// </summary>
        public Result OnSaveChangeApplicationTypeCategory()
        {
            return CloseModalView("UpdateApplicationType", true);
        }


        /// <summary>
        /// Returns true when at least one planning application uses the given application type key.
        /// A fresh collection is filtered by that key and loaded. A successful load other than
        /// NoDataFound counts as "in use".
        /// </summary>
        bool AppTypeHasApplications(int appKey)
        {
            IPlanningApplicationCollection appCol = (IPlanningApplicationCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanningApplicationCollection", null, CurrentUser);
            if (appCol == null)
            {
                // The exception reaches the caller's catch. There it is shown through OpenErrorBox
                // and the delete is abandoned.
                throw new Exception("Failed to create Planning Application collection component for validation.");
            }

            appCol.ApplicationType = appKey;

            Result result = appCol.Load();

            if (result.IsSuccess && result != Result.NoDataFound) //if we find records in db then alert - do not allow delete
            {
                return true;
            }

            return false;

        }

        /// <summary>
        /// Returns true when the application type still has review types or condition types. Review
        /// types are checked first, and condition types are loaded only if no review types were
        /// found. A collection that fails to load is treated as having no records.
        /// </summary>
        bool AppTypeHasChildNodes(int nodeKey)
        {
            Result result = Result.Success;
            bool childNodes = false;


            IReviewTypeCollection reviewTypeCol = (IReviewTypeCollection)NewComponent("Welririx.CDR.Planning.ReviewTypeCollection", CurrentUser);
            if (reviewTypeCol == null)
            {
                throw new Exception("Failed to create ReviewTypeCollection component.");
            }

            reviewTypeCol.ApplicationType = nodeKey;

            result = reviewTypeCol.Load();
            if (result.IsSuccess && result != Result.NoDataFound)
            {
                childNodes = true;
            }
            else 
            {
                IConditionTypeCollection conditionTypeCol = (IConditionTypeCollection)NewComponent("Welririx.CDR.Planning.ConditionTypeCollection", CurrentUser);
                if (conditionTypeCol == null)
                {
                    throw new Exception("Failed to create ConditionTypeCollection component.");
                }

                conditionTypeCol.ApplicationType = nodeKey;

                result = conditionTypeCol.Load();
                if (result.IsSuccess && result != Result.NoDataFound)
                {
                    childNodes = true;
                }
            }

            return childNodes;

        }



        /// <summary>
        /// Starts deleting the selected application type: validation first, then a Yes/No
        /// confirmation. The delete itself runs later in DeleteApplicationType, through the
        /// OnConfirmDeleteApplicationType callback.
        /// </summary>
        public Result OnDeleteApplicationType()
        {
            Result result = Result.Success;

            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode == null)
                {
                    return result;
                }

                string nodeId = selectedNode.ActionNodeId;
                int selectedKey = int.Parse(nodeId.Substring(5, nodeId.LastIndexOf("@AT") - 5));

                // The key is stored in state before validation because the confirmation callback
                // runs in a later call. DeleteApplicationType reads the key from state, not from
                // the tree.
                SaveStateValue("Key", selectedKey);

                // Child review and condition types block the delete first. Planning applications
                // that use the type are checked second. Each check stops with a message and
                // returns Success.
                if (AppTypeHasChildNodes(selectedKey))
                {
                    OpenMessageBox("Remove child nodes before deleting this application type.");
                    return result;
                }

                if (AppTypeHasApplications(selectedKey))
                {
                    OpenMessageBox("Unable to delete the record.  Planning Applications are currently using this type.");
                    return result;
                }

                string ask = NullDefault.StringDefault;
                // The confirmation text is the localized "DeleteApplicationType" string. If it
                // cannot be loaded, no dialog appears and the failure is returned.
                result += LoadLocalString(ref ask, "DeleteApplicationType");
                if (result.IsSuccess)
                {
                    // No is the default button, and OnConfirmDeleteApplicationType receives the
                    // user's answer.
                    result += OpenMessageBox(ask, CmdShowMessageBox.MessageBoxType.YesNo, OnConfirmDeleteApplicationType, CmdShowMessageBox.MessageBoxButton.NO);
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Deletes the application type whose key was stored by OnDeleteApplicationType, and also
        /// deletes its access group. Both happen in one transaction, and the category node it sat
        /// under is refreshed afterwards.
        /// </summary>
        Result DeleteApplicationType()
        {
            Result result = Result.Success;

            try
            {
                IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                if (appType != null)
                {
                    appType.Clear();

                    if (!GetStateValue("Key").Equals(null))
                    {
                        // Reads back the key stored by OnDeleteApplicationType.
                        appType.ApplicationTypeKey = Converter.CastToInt(GetStateValue("Key"));

                        result = appType.LoadByKey();
                        if (result.IsSuccess && result != Result.NoDataFound)
                        {
                            // The category key and the type name are captured before Delete and
                            // Clear wipe them. The name builds the access-group path, and the key
                            // picks the node to refresh.
                            int categoryKey = appType.ApplicationTypeCategory.ApplicationTypeCategoryKey;
                            string applicationType = appType.ApplicationType;

                            appType.BeginTransaction("OnDeleteApplicationType");
                            result = appType.Delete();
                            if (result.IsSuccess)
                            {
                                // The access group path is "CDR/Planning/Application Types/"
                                // followed by the type name. This matches the name the group was
                                // created under in SaveApplicationType.
                                string groupName = "CDR/Planning/Application Types/" + applicationType;
                                // GetGroupId reports its outcome through result. A lookup failure
                                // therefore rolls back the type delete as well.
                                int groupId = CurrentUser.GetGroupId(groupName, ref result);
                                if (result.IsSuccess)
                                {
                                    IAccessGroup grp = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
                                    result = grp.DeleteAccessGrp(groupId);
                                }

                                // The commit happens only when both the type row and its access
                                // group were deleted. Otherwise everything is rolled back.
                                if (result.IsSuccess)
                                {
                                    appType.CommitTransaction("OnDeleteApplicationType");
                                    // Clear runs after the commit so the shared component holds no
                                    // deleted data.
                                    appType.Clear();
                                    if (categoryKey == m_RootKey)
                                    {
                                        result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                                    }
                                    else
                                    {
                                        result = PopulateApplicationTypesChildNodes(categoryKey.ToString() + "@AT");
                                    }
                                }
                                else
                                {
                                    appType.RollBackTransaction("OnDeleteApplicationType");
                                    OpenMessageBox("Failed to delete the selected application type.");
                                }
                            }
                            else
                            {
                                appType.RollBackTransaction("OnDeleteApplicationType");
                                OpenMessageBox("Failed to delete the selected application type.");
                            }
                        }
                    }
                }
                else
                {
                    OpenMessageBox("Couldn't find the selected application type in the system.");
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Callback for the delete-type confirmation. The delete runs only when the first argument,
        /// converted to string, is exactly "Yes". Any other answer, or no argument, returns Success
        /// without deleting.
        /// </summary>
        public Result OnConfirmDeleteApplicationType(params object[] obj)
        {
            Result result = Result.Success;

            if (obj.Length > 0 && Converter.CastToString(obj[0]).Equals("Yes"))
                result += DeleteApplicationType();

            return result;
        }
        #endregion  //End Application Type Actions


        #region Category Actions

        public Result OnDeleteCategory()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode == null)
                {
                    return result;
                }

                string nodeId = selectedNode.ActionNodeId;
                int selectedKey = int.Parse(nodeId.Substring(0, nodeId.LastIndexOf("@AT")));

                SaveStateValue("Key", selectedKey);

                // A category that still has child nodes is refused with a message before any
                // confirmation is shown.
                if (CategoryHasChildNodes(selectedKey))
                {
                    OpenMessageBox("Remove child nodes before deleting this category.");
                    return result;
                }

                string ask = NullDefault.StringDefault;
                result += LoadLocalString(ref ask, "DeleteCategory");
                if (result.IsSuccess)
                {
                    // No is the default button, and OnConfirmDeleteCategory receives the answer.
                    result += OpenMessageBox(ask, CmdShowMessageBox.MessageBoxType.YesNo, OnConfirmDeleteCategory, CmdShowMessageBox.MessageBoxButton.NO);
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Deletes the category whose key was stored by OnDeleteCategory, in a transaction, then
        /// refreshes its parent node. It works only if a category component is already registered
        /// under m_CatTypeCompId; otherwise nothing happens and Success is returned.
        /// </summary>
        Result DeleteCategory()
        {
            Result result = Result.Success;
            try
            {
                IApplicationTypeCategory appTypeCategory = (IApplicationTypeCategory)CompList.GetByID(m_CatTypeCompId);

                if (appTypeCategory != null && !GetStateValue("Key").Equals(null))
                {

                    appTypeCategory.ApplicationTypeCategoryKey = Converter.CastToInt(GetStateValue("Key"));

                    result = appTypeCategory.Load();
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        // The parent key is captured before Delete and Clear, because it decides
                        // which node to repopulate. A parent equal to m_RootKey reloads the whole
                        // application-types node; a parent of 17 reloads "17@AT".
                        int parentCategoryKey = appTypeCategory.ParentCategory.ApplicationTypeCategoryKey;

                        appTypeCategory.BeginTransaction();
                        result = appTypeCategory.Delete();

                        if (result.IsSuccess)
                        {
                            appTypeCategory.CommitTransaction();
                            appTypeCategory.Clear();

                            if (parentCategoryKey == m_RootKey)
                            {
                                result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                            }
                            else
                            {
                                result = PopulateApplicationTypesChildNodes(parentCategoryKey.ToString() + "@AT");
                            }
                        }
                        else
                        {
                            appTypeCategory.RollBackTransaction();
                            OpenMessageBox("Failed to delete the selected application type.");
                        }
                    }
                    else
                    {
                        OpenMessageBox("Couldn't find the selected application type category in the system.");
                    }
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Callback for the delete-category confirmation. The delete runs only on an exact "Yes" in
        /// the first argument.
        /// </summary>
        public Result OnConfirmDeleteCategory(params object[] obj)
        {
            Result result = Result.Success;

            if (obj.Length > 0 && Converter.CastToString(obj[0]).Equals("Yes"))
                result += DeleteCategory();

            return result;
        }


       #region update category

        /// <summary>
        /// Writes the edited category held in CompList, then refreshes its parent node. The inner
        /// try rolls the transaction back on an exception before reporting it. The outer try covers
        /// failures outside the transaction, such as the lookup or saving state.
        /// </summary>
        public Result UpdateCategory()
        {
            Result result = Result.Success;
            try
            {
                IApplicationTypeCategory appTypeCategory = (IApplicationTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (appTypeCategory != null)
                {
                    appTypeCategory.BeginTransaction();
                    try
                    {

                        result = appTypeCategory.Update();
                        if (result.IsSuccess)
                        {
                            // The commit happens before the parent key is read. A later refresh
                            // failure is returned but does not undo the update.
                            appTypeCategory.CommitTransaction();

                            int parentCategoryKey = appTypeCategory.ParentCategory.ApplicationTypeCategoryKey;
                            string parentCategoryId = parentCategoryKey.ToString() + "@AT";

                            if (parentCategoryKey == m_RootKey)
                            {
                                result = PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
                            }
                            else
                            {
                                result = PopulateApplicationTypesChildNodes(parentCategoryId);
                            }
                        }
                        else
                        {
                            appTypeCategory.RollBackTransaction();
                            OpenMessageBox("Failed to update the application type category.");
                        }
                    }
                    catch (Exception exc)
                    {
                        appTypeCategory.RollBackTransaction();
                        OpenErrorBox(exc);
                    }
                }
                // CurrentPage is stored even when no category component was found.
                SaveStateValue("CurrentPage", "ApplicationTypeCat.aspx");
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        #endregion update category


        /// <summary>
        /// Loads the selected category into the shared CompList component, creating and registering
        /// one if needed. It then opens the category page in Update mode.
        /// </summary>
        public Result OnUpdateCategory()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode == null)
                {
                    return result;
                }

                IApplicationTypeCategory appTypeCategory = (IApplicationTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (appTypeCategory != null)
                {
                    //Clearing object data for new inputs
                    appTypeCategory.Clear();
                }
                else
                {
                    appTypeCategory = (IApplicationTypeCategory)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationTypeCategory", null, CurrentUser);
                    CompList.Add(appTypeCategory, m_CatTypeCompId);
                }

                string parentNodeId = selectedNode.ActionNodeId;
                // The category key is the text before the last "@AT", so "5@AT" gives 5. A node
                // without "@AT" makes Substring throw, and the catch reports it.
                int nodeKey = int.Parse(parentNodeId.Substring(0, parentNodeId.LastIndexOf("@AT")));
                if (appTypeCategory != null)
                {
                    appTypeCategory.ApplicationTypeCategoryKey = nodeKey;

                    // A NoDataFound load is treated as failure, so the page opens only for an
                    // existing category.
                    result = appTypeCategory.LoadByKey();
                    if (result.IsSuccess && result != Result.NoDataFound)
                    {
                        SaveStateValue("CurrentPage", ApplicationCurrentPage.Category);
                        SaveStateValue("CurrentMode", ApplicationPageMode.Update);

                        result = OpenModalWindow(PagePath + "/PlanApplicationTypeCat.aspx", 450, 236, "Application Type Category");
                    }
                    else
                        OpenMessageBox("Failed to open the selected application type category.");

                }

            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }


        /// <summary>
        /// Adds the category held in CompList under the node the user acted on, inside a
        /// transaction, then repopulates that node. With no selection it returns Success without
        /// saving.
        /// </summary>
        public Result SaveCategory()
        {
            Result result = Result.Success;
            try
            {
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (selectedNode == null)
                {
                    return result;
                }

                string parentNodeId = selectedNode.ActionNodeId;
                int selectedRootKey;

                // The root application-types node maps to m_RootKey. Any other node supplies its
                // own key, so the new category becomes a child of "17@AT" when that node is
                // chosen.
                if (parentNodeId == m_APPLICATIONTYPES_ID)
                {
                    // add to root node
                    selectedRootKey = m_RootKey;
                }
                else
                {
                    // get key from dropped node
                    selectedRootKey = int.Parse(parentNodeId.Substring(0, parentNodeId.LastIndexOf("@AT")));
                }
                IApplicationTypeCategory appTypeCategory = (IApplicationTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (appTypeCategory != null)
                {
                    //Add category beneath selected root key
                    appTypeCategory.ParentCategory.ApplicationTypeCategoryKey = selectedRootKey;

                    appTypeCategory.BeginTransaction();
                    result = appTypeCategory.Add();
                    if (result.IsSuccess)
                    {
                        appTypeCategory.CommitTransaction();
                        // Repopulates the node the category was added under, so the new category
                        // is listed there.
                        result = PopulateChildNodes(parentNodeId);
                    }
                    else
                    {
                        appTypeCategory.RollBackTransaction();
                        OpenMessageBox("Failed to add a new application type category.");
                    }
                }

                SaveStateValue("CurrentPage", "ApplicationTypeCat.aspx");
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Validates the category name from the page before closing the modal. It then names
        /// UpdateCategory or SaveCategory as the follow-up, according to the stored mode.
        /// </summary>
        public Result OnSaveCategory()
        {
            Result result = Result.Success;
            try
            {
                //check if category exists
                IApplicationTypeCategory appCategory = (IApplicationTypeCategory)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationTypeCategory", null, CurrentUser);
                // The name is trimmed before the duplicate check. A null control value makes Trim
                // throw, and the catch reports it.
                string name = (string)GetControlValue("ebCatName") ;
                name = name.Trim();

                if (appCategory != null)
                {
                     appCategory.CategoryName = name;
                     // A separate component is loaded by name, so the component being edited in
                     // CompList is not overwritten by the lookup.
                     result = appCategory.Load();

                    IApplicationTypeCategory editedCategory = (IApplicationTypeCategory)CompList.GetByID(m_CatTypeCompId);
                    // A name is a duplicate when it matches a stored category that is not the one
                    // being edited. Editing category 12 and keeping its own name finds key 12 and
                    // passes. Any other matching key is rejected, as is any match when no category
                    // is in CompList.
                    if (result.IsSuccess && result != Result.NoDataFound
                        && (editedCategory == null || appCategory.ApplicationTypeCategoryKey != editedCategory.ApplicationTypeCategoryKey))
                    {
                        OpenMessageBox("Category " + name + " already exists.");
                        return result;
                    }
                }

                // OnUpdateCategory stores Update and OnAddCategory stores Add. Update closes the
                // modal toward UpdateCategory; any other mode closes it toward SaveCategory.
                ApplicationPageMode mode = (ApplicationPageMode)GetStateValue("CurrentMode");
                if (mode == ApplicationPageMode.Update)
                {
                    return CloseModalView("UpdateCategory");
                }
                else
                {
                    result = CloseModalView("SaveCategory");
                }
            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        /// <summary>
        /// Prepares an empty category component in CompList and opens the category page in Add
        /// mode. The add itself happens in SaveCategory after OnSaveCategory closes the page.
        /// </summary>
        public Result OnAddCategory()
        {
            Result result = Result.Success;
            try
            {
                IApplicationTypeCategory appTypeCategory = (IApplicationTypeCategory)CompList.GetByID(m_CatTypeCompId);
                if (appTypeCategory != null)
                {
                    //Clearing object data for new inputs
                    appTypeCategory.Clear();
                }
                else 
                {
                    // If the component cannot be created, nothing is registered, but the page
                    // still opens.
                    appTypeCategory = (IApplicationTypeCategory)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationTypeCategory", null, CurrentUser);
                    if (appTypeCategory != null)
                    {
                        CompList.Add(appTypeCategory, m_CatTypeCompId);
                    }
                }
                SaveStateValue("CurrentPage", ApplicationCurrentPage.Category);
                SaveStateValue("CurrentMode", ApplicationPageMode.Add);

                result = OpenModalWindow(PagePath + "/PlanApplicationTypeCat.aspx", 450, 236, "Application Type Category");

            }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }

        #endregion  //End Category Actions

        #region fee access groups
        /// <summary>
        /// Creates an access group for a fee type under its application type's fee template group,
        /// unless one already exists. Lookup failures only prevent creation. They are not merged
        /// into the returned result, so the method can return Success without creating anything.
        /// </summary>
        Result CreateFeeTypeAccessGroup(ref IFeeType feeType)
        {
              Result result = Result.Success;
            try
            {

                if (feeType != null)
                {

                    Result localResult = Result.Success;

                    int groupId = 0;
                    // Loads the fee type's application type so its name can build the access paths
                    // below.
                    feeType.ApplicationType.LoadByKey();

                    // The node label is "code - description"; for example, code A1 and description
                    // Review give "A1 - Review".
                    string feeNodeString = string.Format("{0} - {1}", feeType.FeeLibraryType.FeeCode, feeType.FeeLibraryType.FeeDescription);

                    // The path repeats the label, as in ".../Fee/A1 - Review/A1 - Review". An id
                    // of 0 means no access item exists yet, and only then is one created.
                    groupId = CurrentUser.GetAccessId("CDR/Planning/Application Types/"+feeType.ApplicationType.ApplicationType
                        +"/Fee/" + feeNodeString+ "/" + feeNodeString, ref localResult);
                    if (groupId == 0)
                    {
                        // Doesn't exist, need to create
                        int FeeTemplateId = CurrentUser.GetAccessId("CDR/Planning/Application Types/"+feeType.ApplicationType.ApplicationType
                            +"/Fee/Fee", ref localResult);

                        // The template is the item at ".../Fee/Fee" under the same application
                        // type. Creation needs both a successful lookup and a positive id.
                        if (localResult.IsSuccess && FeeTemplateId > 0)
                        {
                            IAccessItem accessItemDt = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");

                            if (accessItemDt != null)
                            {
                                // The template item and then its access group are loaded. This
                                // yields the group key that becomes the parent of the new fee
                                // group.
                                accessItemDt.AccessId = FeeTemplateId;
                                accessItemDt.LoadByKey();
                                accessItemDt.AccessGroup.LoadByKey();
                                // Creates the fee type's access group, named by the label, under
                                // the template's group and the configured fee source group. Only
                                // this outcome reaches the returned result.
                                result = AddTypeAccessGroup(accessItemDt.AccessGroup.AccessGroupKey, m_FeeTypeSourceAccessGroupKey, feeNodeString);
                            }
                        }
                    }
                }

           }
            catch (Exception exc)
            {
                OpenErrorBox(exc);
            }
            return result;
        }
        

        #endregion
    }
}
