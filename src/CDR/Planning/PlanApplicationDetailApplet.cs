/*
 * Drives a modal editor for one application detail type belonging to a planning application type.
 * InitView takes the detail-type collection, the detail type and an "Add" or edit mode, stores the
 * two components in CompList under fixed IDs, and opens the add-on page. Session state keys
 * (IsNew, ClassName, IsMileStone, IsPageDeleted, CurrentPage) carry the mode across postbacks and
 * are cleared in CleanUpStateSettings. Popups for process state, condition formula and the detail
 * wizard report back through EventDelegate callbacks that write into the detail type or into a
 * form control. Saving either updates an existing detail type inside a transaction or, for new
 * items and items without an access item, goes through GetDetailTypeAccessGroupName and
 * OnSaveDetailAccessGroup, which create an access group before the record is added or updated.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Collections;
using Welririx.Core.Business;
using System.Text.RegularExpressions;
using Welririx.Core.AccessControl;


namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Child applet whose handlers depend on InitView having put the collection and the detail type
	/// into CompList. Most handlers look the detail type up by m_DETAILTYPE_ID and do nothing when
	/// it is missing.
	/// </summary>
	public class PlanApplicationDetailApplet : ChildVisualApplet
	{
		private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
		private const string m_CREATEPAGETITLE = "Create Application Type Detail Page";
		private const string m_EDITPAGETITLE = "Edit Application Type Detail Page";
		private const string m_PlanDetail = "Detail";
		private const string m_PlanDetails = "Details";
		private const string m_DEFAULTPATH = "CDR/PlanningApplication/";
        /// <summary>
        /// CompList IDs under which InitView stores the collection and the edited detail type.
        /// Every later lookup must use these same IDs.
        /// </summary>
        private const string m_DETAILTYPECOLLECTION_ID = "DetailTypes";
		private const string m_DETAILTYPE_ID = "DetailType";
		/// <summary>
		/// State keys. m_IsNew is unboxed with a direct cast in the cancel and save paths, so
		/// InitView must store it before those handlers run.
		/// </summary>
		private const string m_IsNew = "IsNew";
        private const string m_CLASSNAME = "ClassName";

		public PlanApplicationDetailApplet()
		{
		}

		/// <summary>
		/// Session key scoped to this applet instance. A popup opener stores the ID of the control
		/// that raised the popup here, and the close callback reads and removes it to know which
		/// control to fill.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE"; }
		}

        protected bool IsMileStone
        {
            get
            {
                // Returns false when nothing is stored yet. The null check keeps the unboxing from
                // throwing before InitView sets the value.
                return GetStateValue("IsMileStone") != null && (bool)GetStateValue("IsMileStone");
            }
            set
            {
                SaveStateValue("IsMileStone", value);
            }
        }

        #region State Management
        protected override Welririx.Core.Result RetrieveStateSettings()
        {
            return base.RetrieveStateSettings();
        }

        protected override void SaveStateSettings(bool final)
        {
            base.SaveStateSettings(final);
        }

        /// <summary>
        /// Clears the per-edit keys so the next InitView starts unset. IsMileStone is not among the
        /// keys cleared.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("IsPageDeleted");
            ClearStateValue(m_CLASSNAME);
            ClearStateValue(m_IsNew);
            ClearStateValue("CurrentPage");
        }
        #endregion

        #region Setting of Default Values
		/// <summary>
		/// Empties CompList and seeds it with a fresh ApplicationDetail component under
		/// m_PlanDetail; InitView later adds the detail-type entries beside it. An exception shows
		/// an error box, and the returned result keeps whatever was last assigned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
                if (CompList != null)
				    CompList.Clear();
                IApplicationDetail componentDetail = (IApplicationDetail)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationDetail", (IComponent)null, CurrentUser);
                if (componentDetail != null)
                    CompList.Add(componentDetail, m_PlanDetail);
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}
        #endregion

		/// <summary>
		/// Expects vals to be an ArrayList of exactly three items: the detail-type collection, the
		/// detail type, and a mode string. Any other count skips everything and returns Success
		/// without opening the window. For example, [types, type, "Add"] stores an empty class name
		/// and IsNew true, while [types, type, "Edit"] stores type.ClassName and IsNew false.
		/// </summary>
		public Result InitView(object vals, bool isMileStone)
		{
			Result result = Result.Success;
            // Reset before the modal opens so a deletion flag left by an earlier wizard run cannot
            // carry into OnSaveDetailType.
            SaveStateValue("IsPageDeleted", false);
			try
			{
				// If vals is not an ArrayList, the cast throws InvalidCastException, which is
				// caught below and shown in an error box.
				if (((ArrayList)vals).Count == 3)
				{
                    IApplicationDetailTypeCollection componentDetailTypes = (IApplicationDetailTypeCollection)((ArrayList)vals)[0];
                    IApplicationDetailType componentDetailType = (IApplicationDetailType)((ArrayList)vals)[1];
                    CompList.Add(componentDetailTypes, m_DETAILTYPECOLLECTION_ID);
                    CompList.Add(componentDetailType, m_DETAILTYPE_ID);
                    if ((string)((ArrayList)vals)[2] == "Add")
					{
                        SaveStateValue(m_CLASSNAME, "");
                        SaveStateValue(m_IsNew, true);
					}
					else
					{
                        SaveStateValue(m_CLASSNAME, componentDetailType.ClassName);
						SaveStateValue(m_IsNew, false);
					}
                    IsMileStone = isMileStone;
                    // Opens the add-on page in a 740 by 334 modal window; the save and cancel
                    // handlers below close it.
                    result = OpenModalWindow(PagePath + "/PlanApplicationEditDetailsAddOn.aspx", 740, 334, "Application Details");
				}
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Runs only after the base load succeeds. The CurrentPage state, set by
		/// GetDetailTypeAccessGroupName, selects the extra setup for the access group page. The
		/// process state box is disabled for milestones on any page that contains it.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result = base.InitialLoad();
			if(result.IsSuccess)
			{
				object buttonState = GetStateValue("CurrentPage");
				if(buttonState is string)
				{
					string strButton = (string)GetStateValue("CurrentPage");
					if(strButton.CompareTo("PlanApplicationDetailAccessGroup.aspx") == 0)
					{
						result = InitialLoadAccessGroup();
					}
				}
                DisableAddOn();
			}
			return result;
		}

        /// <summary>
        /// Always returns Success. A missing ebProcessState control is ignored, so pages without it
        /// load normally.
        /// </summary>
        private Result DisableAddOn()
        {
            Result result = Result.Success;

            if (IsMileStone == true)
            {
                EditBox ebProcessState = (EditBox)FindControl("ebProcessState");
                if (ebProcessState != null)
                    ebProcessState.Enabled = false;
            }
            return result;
        }

		private Result InitialLoadAccessGroup()
		{
			Result result = Result.Success;
			PerformToWindow = true;
			return result;
		}

		
		/// <summary>
		/// Opens the details popup applet without a callback, so nothing is written back when it
		/// closes.
		/// </summary>
		public Result OnTest()
		{
			Result result = Result.Success;
            result = CallChildApplet("Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet");
			return result;
		}

        /// <summary>
        /// Passes the current detail type to the wizard; the wizard's results come back through
        /// ApplicationDetailWizardClosed.
        /// </summary>
        public void OnPage()
        {
            IApplicationDetailType appPageType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
            CallChildApplet("Welririx.CDR.Planning.PlanApplicationDetailWiz", new EventDelegate(ApplicationDetailWizardClosed), new object[] { appPageType});
        }

        /// <summary>
        /// Expects val[0] to be the class name string and val[1] an Int32 code, with val[2] a
        /// string when the code is 4. With code 4, the deletion flag and val[2] go into state for
        /// OnSaveDetailType. In every handled case the detail type's ClassName becomes val[0]. A
        /// null or one-element array is ignored.
        /// </summary>
        public Result ApplicationDetailWizardClosed(params Object[] val)
        {
            Result result = Result.Success;
            if (val != null && val.Length > 1)
            {
                IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
                if (detailType != null)
                {
                    if ((Int32)val[1] == 4)
                    {
                        SaveStateValue("IsPageDeleted", true);
                        SaveStateValue(m_CLASSNAME, (String)val[2]);
                    }
                    detailType.ClassName = (String)val[0];
                }
            }
            return result;
        }

		/// <summary>
		/// Discards all CompList components, then closes the modal window for new items or the view
		/// for existing ones. IsNew must be set, or the unboxing throws.
		/// </summary>
		public void OnRecordResultCancel()
		{
            CompList.Clear();
            if ((bool)GetStateValue(m_IsNew))
            {
                CloseModalView();
            }
            else
            {
			    CloseView();
            }
		}

		#region Process State Add-ons functions

		/// <summary>
		/// parameters[1] stays null when the collection is missing. The caller's control ID is
		/// saved in session before the popup opens so that DetailsAddOnPopupClosed can target that
		/// control.
		/// </summary>
		public Result ProcessStatePopup()
		{
            Welririx.Core.Result result = Welririx.Core.Result.Success;
            object[] parameters = new object[2];
            parameters[0] = true;
            IApplicationDetailTypeCollection detailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);
            if (detailTypes != null)
            {
                parameters[1] = detailTypes.ApplicationType;
            }
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet", new EventDelegate(DetailsAddOnPopupClosed), parameters);
			return result;
		}

        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(String PageClass)
        {
            Result result = Result.Success;
            return result;
        }

		public Result DetailsAddOnPopupClosed(params Object[] info)
		{
            // Acts only when the popup returns a GridState and the session still holds the opener
            // ID. The key is removed before the selection is checked, so closing the popup with no
            // row selected still clears it.
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                String sender = (String)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                GridState state = info[0] as Welririx.UI.Web.Controls.GridState;
                if (state.SelectedKey != null)
                {
                    // The selected key, converted to a string, becomes the value of the control
                    // that opened the popup.
                    return SetControlValue(sender, Converter.CastToString(state.SelectedKey));
                }
            }
            return Result.Success;
		}

		public Result DetailConditionFormulaPopupClosed(params Object[] val)
		{
			string ctrlID = "";
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
			// The opener ID is read and removed first, whatever the popup returned.
			if (VContext.Session[SessionPopupSource] != null)
			{
				ctrlID = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState state = val[0] as Welririx.UI.Web.Controls.GridState;
				if ((state != null) && (state.SelectedKey != null))
				{
					// The key is parsed as an int, and a non-numeric key makes int.Parse throw.
					// Only values above 1 become the formula's HandlerKey: key "7" sets 7, while
					// "1" leaves it unchanged. The control still shows the row's display name in
					// both cases.
					int formulaKey = int.Parse(state.SelectedKey.ToString());
                    if (formulaKey > 1 && detailType != null)
					{
                        detailType.AddOnConditionFormula.HandlerKey = formulaKey;
					}
					if (ctrlID != null)
					{
						// Uses the first selected row; its dispName cell supplies the text shown
						// in the control.
						return SetControlValue(ctrlID, state.SelectedRows[0].Cells["dispName"].Value.ToString());
					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Stores the caller's control ID in session first, so DetailConditionFormulaPopupClosed
		/// can write the chosen formula name back to that control.
		/// </summary>
		public Result OnDetailConditionFormulaPopup()
		{
			Result result = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", new EventDelegate(DetailConditionFormulaPopupClosed), true, "Welririx.CDR.Planning.PlanningApplication", "AddOnCondition", -1, "Formula Popup", 0, 0, 0);
			return result;
		}

		#endregion

        /// <summary>
        /// Works in two phases. First it syncs the process state from ebProcessState. Then, only if
        /// the page validates, it either hands new items to the access group step or updates
        /// existing items inside a transaction. For an existing item with AccessId at or below 1,
        /// the modal closes with GetDetailTypeAccessGroupName as the follow-up; otherwise it closes
        /// plainly.
        /// </summary>
        public Result OnSaveDetailType()
        {
            Result result = Result.Success;
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
            if (detailType != null)
            {
                // Non-empty text copies the detail type's application type key onto the add-on
                // process state before reloading it. Empty text resets a process state key above 1
                // to 1, for both the process state and its application type.
                if (GetControlValue("ebProcessState").ToString().Length > 0)
                {
                    detailType.AddOnProcessState.ApplicationType.ApplicationTypeKey = detailType.ApplicationType.ApplicationTypeKey;
                    detailType.AddOnProcessState.LoadByID();
                }
                else
                {
                    if (detailType.AddOnProcessState.ProcessStateKey > 1)
                    {
                        detailType.AddOnProcessState.ProcessStateKey = 1;
                        detailType.AddOnProcessState.ApplicationType.ApplicationTypeKey = 1;
                    }
                }
            }


            if (ValidatePageControls())
            {
				// New items are not saved here. Closing with GetDetailTypeAccessGroupName leads on
				// to OnSaveDetailAccessGroup, which adds the record.
				if ((bool)GetStateValue(m_IsNew))
				{
                    CloseModalView("GetDetailTypeAccessGroupName", false);
				}
				else
				{
					if (detailType != null)
					{
						try
						{
							string strConditionFormulaName = (string)GetControlValue("ebConditionFormula");
							detailType.AddOnConditionFormula.HandlerDisplayName = strConditionFormulaName;
							// An empty formula name clears the add-on formula. Otherwise the
							// formula is reloaded by ID, and that load's result becomes the
							// running result.
							if (strConditionFormulaName.Length == 0)
								detailType.AddOnConditionFormula.Clear();
							else
								result = detailType.AddOnConditionFormula.LoadByID();

							string strProcessState = (string)GetControlValue("ebProcessState");
                            detailType.AddOnProcessState.Code = strProcessState;
							// Empty text clears the process state and sets its primary key to 1,
							// matching the reset in the first phase.
							if (strProcessState.Length == 0)
							{
								detailType.AddOnProcessState.Clear();
								detailType.AddOnProcessState.PrimaryKey = 1;
							}
							else
                                detailType.AddOnProcessState.LoadByID();

                            // Commits only after Update succeeds. On failure the transaction is
                            // rolled back and the method returns at once, leaving the modal open.
                            detailType.BeginTransaction();
							result = detailType.Update();
							if (result.IsSuccess)
							{
                                detailType.CommitTransaction();
                                String className = (String)GetControlValue(m_CLASSNAME);
                                if (className.Length == 0 && (bool)GetStateValue("IsPageDeleted"))
                                {
                                    RemoveAgencyPageExtension((string)GetStateValue(m_CLASSNAME));
                                }
							}
							else
							{
                                detailType.RollBackTransaction();
                                return result;
							}
                            // The += operator adds the close result onto the update result, so
                            // both count toward the returned result.
                            if (detailType.AccessItem.AccessId <= 1)
							{
                                result += CloseModalView("GetDetailTypeAccessGroupName", false);
							}
							else
							{
                                result += CloseModalView();
							}
						}
						catch(Exception ex)
						{
							// Any exception shows an error box; the modal stays open, and the
							// result is whatever was last assigned.
							OpenErrorBox(ex);
						}
					}
				}
            }
            return result;
        }

        /// <summary>
        /// Prefills the access name from Description, truncated to the column length. With a
        /// 40-character limit, a 55-character description keeps its first 40 characters.
        /// CurrentPage is saved before the window opens so that InitialLoad on that page runs
        /// InitialLoadAccessGroup.
        /// </summary>
        public Result GetDetailTypeAccessGroupName()
        {
            Result result = Result.Success;
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
            if (detailType != null)
            {
                if (detailType.Description.Length > detailType.AccessItem.AccessNameColumnLength)
                {
                    detailType.AccessItem.AccessName = detailType.Description.Substring(0, detailType.AccessItem.AccessNameColumnLength);
                }
                else
                    detailType.AccessItem.AccessName = detailType.Description;
                SaveStateValue("CurrentPage", "PlanApplicationDetailAccessGroup.aspx");
                result = OpenModalWindow(PagePath + "/PlanApplicationDetailAccessGroup.aspx", 470, 211, "Access Group Name");
            }
            return result;
        }

        /// <summary>
        /// Builds the access path from the application type name plus the access name, used as both
        /// of the last two segments. A positive ID means the name is taken: a validation message is
        /// set and Success is returned. Otherwise the access group is created, then the detail type
        /// is added (if new) or updated (if existing) inside a transaction. Any failure rolls back
        /// and leaves the modal open.
        /// </summary>
        public Result OnSaveDetailAccessGroup()
        {
            Result result = Result.Success;
            IApplicationDetailType detailType = (IApplicationDetailType)CompList.GetByID(m_DETAILTYPE_ID);
            if (detailType != null)
            {
                Int32 accessId = 0;
                Result innerResult = Result.Success;
                // Loads the application type so its name is available for the access path.
                detailType.ApplicationType.LoadByKey();

                accessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + detailType.ApplicationType.ApplicationType + "/Application Detail/" + detailType.AccessItem.AccessName + "/" + detailType.AccessItem.AccessName, ref innerResult);

                if (accessId > 0)
                {
                    SetValidationMessage("ebAccessGroupName", "The access group name already exists for another application detail type for this application type.");
                }
                else
                {
                    result = CreateApplicationDetailTypeAccessGroup(ref detailType);

                    if (result.IsSuccess)
                    {
                        if ((bool)GetStateValue(m_IsNew))
                        {
                            detailType.BeginTransaction();
                            result = detailType.Add();
                            if (result.IsSuccess)
                            {
                                IApplicationDetailTypeCollection detailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_DETAILTYPECOLLECTION_ID);
                                if (detailTypes != null)
                                {
                                    // The collection add happens inside the same transaction, so a
                                    // failure here rolls back the database add as well.
                                    result = detailTypes.Add(detailType);
                                    if (result.IsSuccess)
                                    {
                                        detailType.CommitTransaction();
                                        CloseModalView();
                                    }
                                    else
                                        detailType.RollBackTransaction();
                                }
                                else
                                    detailType.RollBackTransaction();
                            }
                            else
                                detailType.RollBackTransaction();
                        }
                        else
                        {
                            detailType.BeginTransaction();
                            result = detailType.Update();
                            if (result.IsSuccess)
                            {
                                detailType.CommitTransaction();
                                CloseModalView();
                            }
                            else
                                detailType.RollBackTransaction();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Public wrapper. The argument is a local copy, so a reassignment made through ref inside
        /// the private overload would not reach the caller, though changes to the object's members
        /// do.
        /// </summary>
        public Result CreateApplicationDetailTypeAccessGroup(IApplicationDetailType ApplicationDetailType)
        {
            return CreateApplicationDetailTypeAccessGroup(ref ApplicationDetailType);
        }

        /// <summary>
        /// Creates an access group only when the detail type's own access path does not exist yet
        /// (ID 0) and the parent path ending in Application Detail/Application Detail exists. The
        /// new group takes the parent's access group as its parent, the access name as its name,
        /// and source key 2076. Groups from source 2076 are then copied to it. Exceptions show an
        /// error box and return Failure; when a precondition fails, nothing is created and Success
        /// is returned.
        /// </summary>
        private Result CreateApplicationDetailTypeAccessGroup(ref IApplicationDetailType ApplicationDetailType)
        {
            Result result = Result.Success;
            try
            {
                if (ApplicationDetailType != null)
                {

                    Result innerResult = Result.Success;
                    Int32 accessId = 0;
                    //Load the Application Type to gain access to its name...
                    ApplicationDetailType.ApplicationType.LoadByKey();


                    accessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ApplicationDetailType.ApplicationType.ApplicationType + "/Application Detail/" + ApplicationDetailType.AccessItem.AccessName + "/" + ApplicationDetailType.AccessItem.AccessName, ref innerResult);

                    if (accessId == 0)
                    {
                        int parentAccessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + ApplicationDetailType.ApplicationType.ApplicationType + "/Application Detail/Application Detail", ref innerResult);
                        if (innerResult.IsSuccess && parentAccessId > 0)
                        {
                            IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                            if (accessItem != null)
                            {
                                int newAccessGrpKey = 0;
                                // Loading the parent access item by its ID gives its access group,
                                // whose key becomes the new group's parent.
                                accessItem.AccessId = parentAccessId;
                                accessItem.LoadByKey();
                                accessItem.AccessGroup.LoadByKey();
                                ApplicationDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = accessItem.AccessGroup.AccessGroupKey;
                                result += ApplicationDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();
                                // IsNoDataFound stops group creation when the parent group key
                                // loads nothing.
                                if (result.IsSuccess && !result.IsNoDataFound)
                                {
                                    ApplicationDetailType.AccessItem.AccessGroup.AccessGroupName = ApplicationDetailType.AccessItem.AccessName;
                                    ApplicationDetailType.AccessItem.AccessGroup.SourceGroupKey = 2076;
                                    ApplicationDetailType.AccessItem.AccessGroup.Display = true;
                                    result += ApplicationDetailType.AccessItem.AccessGroup.addAccessGrp(ref newAccessGrpKey);
                                    if (result.IsSuccess)
                                    {
                                        IAccessGroupCollection secAccessGroupCollection = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
                                        if (secAccessGroupCollection != null)
                                        {
                                            Int32 newGroups = 0;
                                            result += secAccessGroupCollection.CopyGroups(2076, ApplicationDetailType.AccessItem.AccessGroup.AccessGroupKey, out newGroups);
                                        }
                                        // addAccessGrp returns the new key by ref. It becomes the
                                        // access item's ID, so the Add or Update in
                                        // OnSaveDetailAccessGroup saves with the new group.
                                        ApplicationDetailType.AccessItem.AccessId = newAccessGrpKey;
                                        ApplicationDetailType.AccessItem.LoadByKey();
                                    }

                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                OpenErrorBox(ex);
                result = Result.Failure;
            }
            
            return result;
        }
    }
}
