/*
 * Runs the create and edit dialogs for a hearing detail type and then gives it an access group.
 * InitView puts the parent collection and the item into CompList, records in state whether this is
 * an add, and opens the edit page. Each popup handler stores the ID of the calling control in the
 * session under SessionPopupSource before calling a child applet, and the matching close callback
 * reads that ID, removes it and writes the chosen value into the control. Saving an existing item
 * updates it in a transaction. When the item is new, or has no access item yet, saving goes on to
 * the access group dialog. OnSaveDetailAccessGroup creates the group and then adds or updates the
 * item.
 */
namespace Welririx.CDR.Planning
{
    using Core;
    using Core.AccessControl;
    using Core.Business;
    using System;
    using UI.Web;
    using UI.Web.Controls;
    using UI.Web.Events;
    using System.Collections;
    using System.Security.Cryptography;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    /// <summary>
    /// Every handler finds the item under m_HEARINGDETAILTYPE_ID and its parent collection under
    /// m_HEARINGDETAILTYPECOLLECTION_ID in CompList, so InitView must have stored them first; most
    /// handlers cast the lookup without a null check.
    /// </summary>
    public class PlanHearingDetailApplet : ChildVisualApplet
    {
        #region Private Constants

        private const string m_PROCESSMANAGER_TREE_ID	= "trProcessManagerTree";

		private const string m_CREATEPAGETITLE			= "Create Hearing Detail Type Page";
		private const string m_EDITPAGETITLE			= "Edit Hearing Detail Type Page";
		private const string m_PlanDetail				= "RevewDetail";
        private const string m_PlanDetails				= "HearingDetails";
		
		private const string m_DEFAULTPATH				= "CDR/PlanningApplication/";
		
		private const string DialogTitle	     		= "Hearing Details";
		private const string FeeCalcPopupTitle	     	= "Formula Popup";
		private const string m_HEARINGDETAILTYPECOLLECTION_ID = "HearingDetailTypes";
		private const string m_HEARINGDETAILTYPE_ID		= "HearingDetailType";
		private const string m_IsNew 					= "IsNew";
		private const string m_CLASSNAME				= "ClassName";
		private const string HearingDetailEditPage	 	= "/PlanHearingDetailsAddOn.aspx";

		private const string DetailPageWizardAppletMoniker		= "Welririx.Core.AgencyUtils.CreateDetailPageWizard";
		private const string FeeCalcPopupAppletMoniker			= "Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet";
		private const string PageEditorAppletMoniker			= "Welririx.Content.Editor.PageEditorApplet";
		private const string ProcessStatePopupAppletMoniker		= "Welririx.CDR.Planning.PlanProcessStatePopupApplet";
		private const string HearingDetailPopupAppletMoniker	= "Welririx.CDR.Planning.PlanHearingDetailsPopupApplet";
		private const string HearingTypePopupAppletMoniker		= "Welririx.CDR.Planning.PlanningHearingTypePopupApplet";

		private const string ConditionFormulaEditBoxID = "ebConditionFormula";
		private const string DetailPageEditBoxID = "ClassName";
		private const string PagePathEditBoxID = "PagePathEditBox";

		private const string PlanningApplicationMoniker = "Welririx.CDR.Planning.PlanningApplication";
		private const string HearingDetailMoniker = "Welririx.CDR.Planning.HearingDetail";
		private const string HearingTypeClassExtension = ".CDR.Planning.HearingType";
		private const string HearingTypeMoniker = "Welririx.CDR.Planning.PlanHearingType";

        #endregion
        public PlanHearingDetailApplet()
        {
        }

        /// <summary>
        /// Session key unique to this applet instance, for example instance "A1" gives "A1_SOURCE";
        /// it carries the calling control's ID from the popup opener to its close callback.
        /// </summary>
        protected string SessionPopupSource
        {
            get { return VContext.InstanceId + "_SOURCE"; }
        }

        protected override Result RetrieveStateSettings() {
            return base.RetrieveStateSettings();
        }
        protected override void SaveStateSettings(bool final) {
            base.SaveStateSettings(final);
        }
        /// <summary>
        /// Clears all four state values this applet writes; m_IsNew and "IsPageDeleted" are later
        /// unboxed with a Boolean cast, so InitView must set them again before any save handler
        /// runs.
        /// </summary>
        protected override void CleanUpStateSettings() {
            base.CleanUpStateSettings();
            this.ClearStateValue("IsPageDeleted");
            this.ClearStateValue(m_IsNew);
            this.ClearStateValue("ClassName");
            this.ClearStateValue("CurrentPage");
        }
        /// <summary>
        /// Replaces whatever CompList holds with one new hearing detail component under
        /// m_PlanDetail; an exception opens an error box and the base result is still returned.
        /// </summary>
        protected override Result SetDefaultValues() {
            Result SetDefaultValuesResult = Result.Success;
            try {
                SetDefaultValuesResult = base.SetDefaultValues();
                if (CompList != null) {
                    CompList.Clear();
                }
                IHearingDetail objDetail = (IHearingDetail)ServerApplication.NewComponent(HearingDetailMoniker, null, this.CurrentUser);
                if (objDetail != null) {
                    CompList.Add(objDetail, m_PlanDetail);
                }
            }
            catch(Exception ex) {
                OpenErrorBox(ex);
            }
            return SetDefaultValuesResult;
        }
        
        /// <summary>
        /// Depth-first search: returns cont itself when it is a NavigationBar, otherwise the first
        /// match among its children in order, or null when the subtree has none.
        /// </summary>
        private NavigationBar findNavBar(Control cont) {
            if (cont is NavigationBar)
            {
                return (NavigationBar)cont;
            }

            if (cont.HasControls())
            {
                for (int i = 0; i < cont.Controls.Count; i++)
                {
                    NavigationBar nb = findNavBar(cont.Controls[i]);
                    if (nb != null)
                    {
                        return nb;
                    }
                }
            }
            return null;
        }
        
		/// <summary>
		/// parameters must be an ArrayList of exactly three entries: the collection, the item, and
		/// a mode string. Any other count returns Success without opening a dialog, and a
		/// non-ArrayList argument throws an InvalidCastException that is caught and shown in an
		/// error box.
		/// </summary>
		public override Result InitView(object parameters) 
        {
			Result result = Result.Success;
			// Set before the try so that a later save removes a page extension only when the
			// wizard reports a deletion during this dialog.
			SaveStateValue("IsPageDeleted", false);
			try {
				if (((ArrayList) parameters).Count == 3) {
					IHearingDetailTypeCollection objDetailTypeCollection = (IHearingDetailTypeCollection) ((ArrayList) parameters)[0];
					IHearingDetailType objDetailType = (IHearingDetailType) ((ArrayList) parameters)[1];
					CompList.Add(objDetailTypeCollection, m_HEARINGDETAILTYPECOLLECTION_ID);
					CompList.Add(objDetailType, m_HEARINGDETAILTYPE_ID);
					// Only the exact string "Add" marks the item as new; any other mode string,
					// such as "Edit", is treated as an edit of an existing item.
					if ((string) ((ArrayList) parameters)[2] == "Add") 
                    {
						SaveStateValue(m_IsNew, true);
					}
                    else 
                    {
						SaveStateValue(m_IsNew, false);
					}

					// Opens PagePath + "/PlanHearingDetailsAddOn.aspx" as a 740 by 396 modal
					// window.
					result = OpenModalWindow(PagePath + HearingDetailEditPage, 740, 396, DialogTitle);
				}
			}
            catch(Exception ex)
            {
				OpenErrorBox(ex);
			}
			return result;
		}

		protected override Result InitialLoad() {
			return base.InitialLoad();
		}

		public Result OnTest() {
			Result result = Result.Success;
			result = CallChildApplet(HearingDetailPopupAppletMoniker);
			return result;
		}
       
		public void OnPage() {
			IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);
			// Passes the current item to the detail wizard; PlanDetailWizardClosed receives what
			// the wizard returns.
			CallChildApplet("Welririx.CDR.Planning.PlanHearingDetailWiz", new EventDelegate(this.PlanDetailWizardClosed), objDetailType);
		}

		/// <summary>
		/// Expects val[0] as the new class name and val[1] as a DialogResult; on Yes it also reads
		/// val[2] as the class name to record, so three entries are needed then. The class name is
		/// assigned for any DialogResult.
		/// </summary>
		public Result PlanDetailWizardClosed(params object[] val) {
			Result result = Result.Success;
			if ((val != null) && (val.Length > 1)) {
				IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);
                if (objDetailType != null)
                {
					if (((DialogResult) val[1]) == DialogResult.Yes) {				    
						SaveStateValue("IsPageDeleted", true);
						SaveStateValue(m_CLASSNAME, ((string) val[2]));
					}
					objDetailType.ClassName = ((string) val[0]);
				}
			}
			return result;
		}

		/// <summary>
		/// Cancel drops every component from CompList, then closes with CloseModalView for a new
		/// item and CloseView for an existing one.
		/// </summary>
		public void OnRecordResultCancel() {
			CompList.Clear();
			if ((Boolean) GetStateValue(m_IsNew)) {
			    CloseModalView();
		    }
		    else {
				CloseView();
			}
		}

        public Result ProcessStatePopup() 
        {
			Result result = Result.Success;
			IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);
            // Defaults to the planning application type when no item is in CompList; otherwise the
            // item's own application type key is used.
            int appTypeKey = (int)ApplicationTypes.PlanningApplication;
            if (objDetailType != null)
            {
                IPlanHearingType objHearingType = (IPlanHearingType)NewComponent(HearingTypeMoniker);
                objHearingType.PrimaryKey = objDetailType.HearingType.PrimaryKey;
                result += objHearingType.LoadByKey();
                appTypeKey = objDetailType.ApplicationType.ApplicationTypeKey;
			}

			// Records the calling control so DetailsAddOnPopupClosed can write the chosen process
			// state key back into it.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			
			//Calls a popup that allows the user the select a process state
			result = CallChildApplet(
				ProcessStatePopupAppletMoniker, new EventDelegate(this.DetailsAddOnPopupClosed)
				,true, appTypeKey);
			return result;
		}

		/// <summary>
		/// Reads the description, application type key and add-on process state key through
		/// objDetailType.HearingType, so the item and its nested hearing type must be present.
		/// </summary>
		public Result OnHearingTypePopup() {
			Result result = Result.Success;
			IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(
				HearingTypePopupAppletMoniker, new EventDelegate(this.OnHearingTypePopupClosed),
				objDetailType.HearingType.Description, objDetailType.HearingType.ApplicationType.ApplicationTypeKey,
				objDetailType.HearingType.AddOnProcessState.ProcessStateKey);

			return result;
		}
		
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass) {
			Result result = Result.Success;
            
            return result;
            
		}

		/// <summary>
		/// Acts only when the first argument is a GridState and a popup source is recorded. With at
		/// least one selected row, it copies the first row's "DESCRIPT" cell and the selected key
		/// into the hearing type, then reloads the hearing type by that key.
		/// </summary>
		public Result OnHearingTypePopupClosed(params object[] info) {
			Result result = Result.Success;
			if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null)) {
				string srcID = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState state = info[0] as GridState;
				if ((state != null) && (state.SelectedRows.Count > 0)) {
					IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);
					objDetailType.HearingType.Description = (string) state.SelectedRows[0].Cells["DESCRIPT"].Value;
					objDetailType.HearingType.HearingTypeKey = (int) state.SelectedKey;
					result = objDetailType.HearingType.LoadByKey();
				}
			}
			return result;
		}

		public Result DetailsAddOnPopupClosed(params object[] info) {
			if ((info != null) && (info.Length > 0) && (info[0] is GridState) && (VContext.Session[SessionPopupSource] != null)) {
				string srcID = (string) VContext.Session[SessionPopupSource];
				// The session entry is removed before the selection is checked, so a popup closed
				// with no selection still clears it.
				VContext.Session.Remove(SessionPopupSource);
				GridState state = info[0] as GridState;
				if ((state.SelectedKey != null)) {
					// The selected key goes into the recorded control as a string, for example key
					// 12 becomes "12".
					return SetControlValue(
						srcID, Converter.CastToString(state.SelectedKey)
					);
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// Removes the session source whenever it is present, even if the popup returned nothing.
		/// The selected key is parsed as an int, and a non-numeric key throws FormatException here.
		/// </summary>
		public Result DetailConditionFormulaPopupClosed(params object[] val) {
			string sourceID = "";
			IHearingDetailType objHearingDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			if (VContext.Session[SessionPopupSource] != null) {
				sourceID = (string) VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}
			if ((val != null) && (val.Length > 0) && (val[0] is GridState)) {
				GridState state = val[0] as GridState;
				if ((state != null) && (state.SelectedKey != null)) {
					int handlerKey = Int32.Parse(state.SelectedKey.ToString());
					// Only keys above 1 are stored on the formula, for example key 1 leaves
					// HandlerKey unchanged while the first row's "dispName" still goes into the
					// control.
					if (handlerKey > 1 && objHearingDetailType != null) {
						objHearingDetailType.AddOnConditionFormula.HandlerKey = handlerKey;
					}
					if (sourceID != null) {
						return SetControlValue(
									sourceID, state.SelectedRows[0].Cells["dispName"].Value.ToString());
					}
				}
			}
			return Result.Success;
		}

		public Result OnDetailConditionFormulaPopup() {
			Result result = Result.Success;

			// Records the calling control before the formula popup opens, for
			// DetailConditionFormulaPopupClosed to read.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(
				FeeCalcPopupAppletMoniker, new EventDelegate(this.DetailConditionFormulaPopupClosed),
				true, PlanningApplicationMoniker, "AddOnCondition", ((int)ApplicationTypes.Invalid), FeeCalcPopupTitle,
				0, 0, 0);
			return result;
		}
		
		#region  "Save"
		/// <summary>
		/// Does nothing unless page validation passes. A new item is not saved here; it goes
		/// straight to the access group dialog, where the Add happens. An existing item takes the
		/// condition formula from the edit box and is updated inside a transaction.
		/// </summary>
		public Result OnSaveDetailType() 
        {
			Result result = Result.Success;
            IHearingDetailType objDetailType;

            if (this.ValidatePageControls())  
            {
                if ((Boolean)GetStateValue(m_IsNew)) 
                {
                    // Names GetDetailTypeAccessGroupName, the method below that opens the access
                    // group dialog, as the step after closing.
                    CloseModalView("GetDetailTypeAccessGroupName",false);
                }
                else 
                {
                    objDetailType = (IHearingDetailType)CompList.GetByID(m_HEARINGDETAILTYPE_ID);
                    if (objDetailType != null) {
                        try {
                            string _ConditionFormula = (string)GetControlValue(ConditionFormulaEditBoxID);

                            objDetailType.AddOnConditionFormula.HandlerDisplayName = _ConditionFormula;

                            // An empty formula box clears the formula; any other text is kept as
                            // the display name and the formula is reloaded by ID.
                            if (_ConditionFormula.Length == 0) 
                            {
                                objDetailType.AddOnConditionFormula.Clear();
                            }
                            else 
                            {
                                result += objDetailType.AddOnConditionFormula.LoadByID();
                            }
                            result += objDetailType.BeginTransaction();
                            result += objDetailType.Update();
                            // On failure the transaction is rolled back and the method returns
                            // with the dialog still open.
                            if (result.IsSuccess) 
                            {
                                result += objDetailType.CommitTransaction();
                                string newClassName = (string)GetControlValue(DetailPageEditBoxID);
                                // A page extension is removed only when the class name box is
                                // empty and the wizard reported a deletion during this dialog.
                                if (newClassName.Length == 0 && ((Boolean)GetStateValue("IsPageDeleted"))) 
                                {
                                    RemoveAgencyPageExtension((string)GetStateValue("ClassName"));
                                }
                            }
                            else 
                            {
                                result += objDetailType.RollBackTransaction();
                                return result;
                            }

                            // An AccessId of 1 or less is taken to mean the item has no access
                            // group yet, so the user is sent to the access group dialog.
                            if(objDetailType.AccessItem.AccessId <= 1)
                            {
                                result += 	CloseModalView("GetDetailTypeAccessGroupName",false);
                            }
                            else
                            {
                                result += CloseModalView();
                            }
                        }
                        catch (Exception ex) {
                            OpenErrorBox(ex);
                        }
                    }
                }
            }
			return result;
		}

		/// <summary>
		/// The default access name is the description cut to the column length, for example a
		/// 55-character description with a 40-character column keeps the first 40 characters.
		/// </summary>
		public Result GetDetailTypeAccessGroupName() 
		{
			Result result = Result.Success;

			IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			if (objDetailType != null) 
			{
				if(objDetailType.Description.Length > objDetailType.AccessItem.AccessNameColumnLength)
				{
					objDetailType.AccessItem.AccessName = objDetailType.Description.Substring(0 , objDetailType.AccessItem.AccessNameColumnLength);
				}
				else
				{
					objDetailType.AccessItem.AccessName = objDetailType.Description;
				}
				// Records the page being shown in state before the 470 by 211 access group dialog
				// opens.
				SaveStateValue("CurrentPage" , "PlanHearingDetailAccessGroup.aspx");

				result = OpenModalWindow(PagePath+"/PlanHearingDetailAccessGroup.aspx" , 470 ,211 , "Access Group Name");
			}
			return result;
		}

		/// <summary>
		/// Builds the path "CDR/Planning/Application Types/{application type}/Hearing/{hearing
		/// type}/Hearing Detail/{name}/{name}"; a positive ID means the name is already taken, so a
		/// validation message is shown and nothing is saved.
		/// </summary>
		public Result OnSaveDetailAccessGroup() 
		{
			Result result = Result.Success;

			IHearingDetailType objDetailType = (IHearingDetailType) CompList.GetByID(m_HEARINGDETAILTYPE_ID);

			if (objDetailType != null) 
			{
				int iAccess = 0;
				Result FuncResult = Result.Success;
				iAccess = this.CurrentUser.GetAccessId("CDR/Planning/Application Types/"
					+objDetailType.HearingType.ApplicationType.ApplicationType
					+"/Hearing/"+objDetailType.HearingType.HearingType+"/Hearing Detail/"+objDetailType.AccessItem.AccessName+"/"+objDetailType.AccessItem.AccessName
					, ref FuncResult);

				if(iAccess > 0)
				{
					base.SetValidationMessage("ebAccessGroupName", "The access group name already exists for another Hearing detail type for this Hearing type.");
				}
				else
				{
					// Once the group exists, a new item is added and appended to the parent
					// collection, and an existing one is updated, each inside a transaction; any
					// failure rolls back and leaves the dialog open.
					result = CreateHearingDetailTypeAccessGroup(ref objDetailType);
				
					if(result.IsSuccess)
					{
						if((Boolean)GetStateValue(m_IsNew)) 
						{
							objDetailType.BeginTransaction();
							result = objDetailType.Add();
							if (result.IsSuccess) 
							{
								IHearingDetailTypeCollection detailTypes = (IHearingDetailTypeCollection)CompList.GetByID(m_HEARINGDETAILTYPECOLLECTION_ID);
								if (detailTypes != null)
								{
									result = detailTypes.Add(objDetailType);
									if (result.IsSuccess)
									{
										objDetailType.CommitTransaction();
										CloseModalView();
								
									}      
									else
									{
										objDetailType.RollBackTransaction();
									}
								}
								else 
								{
									objDetailType.RollBackTransaction();
								}
							}
							else
							{
								objDetailType.RollBackTransaction();
							}
						}
						else 
						{
							objDetailType.BeginTransaction();
							result = objDetailType.Update();
							if (result.IsSuccess) {
								objDetailType.CommitTransaction();
								CloseModalView();
							}
							else 
							{
								objDetailType.RollBackTransaction();
							}
						}
					}
				}
			}			
			return result;
		}

		/// <summary>
		/// Public overload that lets callers pass the item without a ref variable; it forwards to
		/// the private ref overload.
		/// </summary>
		public Result CreateHearingDetailTypeAccessGroup(IHearingDetailType HearingDetailType)
		{
			return CreateHearingDetailTypeAccessGroup(ref HearingDetailType);
		}
		/// <summary>
		/// Returns Success without changes when the item is null, when its access path already has
		/// an ID, or when the parent "Hearing Detail" access item is missing. An exception opens an
		/// error box and returns Failure.
		/// </summary>
		private Result CreateHearingDetailTypeAccessGroup(ref IHearingDetailType HearingDetailType)
		{
			Result result = Result.Success;
			try 
			{
			
				if(HearingDetailType != null)
				{
					Result FuncResult = Result.Success;
					int iAccess = 0;
						(HearingDetailType.HearingType.ApplicationType as IComponent).LoadByKey();

					// The application type is loaded first so that its name is available for this
					// path.
					iAccess = this.CurrentUser.GetAccessId("CDR/Planning/Application Types/"
						+HearingDetailType.HearingType.ApplicationType.ApplicationType
						+"/Hearing/"
						+HearingDetailType.HearingType.HearingType+"/Hearing Detail/"
						+HearingDetailType.AccessItem.AccessName
						+"/"
						+HearingDetailType.AccessItem.AccessName
						, ref FuncResult);

					if(iAccess == 0)
					{
						int iAccessGroupHearingItem = this.CurrentUser.GetAccessId("CDR/Planning/Application Types/"
							+HearingDetailType.HearingType.ApplicationType.ApplicationType
							+"/Hearing/"+HearingDetailType.HearingType.HearingType+"/Hearing Detail/Hearing Detail"
							, ref FuncResult);

						// The new group needs the existing "Hearing Detail" access item of this
						// hearing type, because that item's group becomes its parent group.
						if(FuncResult.IsSuccess  && iAccessGroupHearingItem > 0 )
						{
							IAccessItem objHearingAccessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");

							if(objHearingAccessItem != null)
							{
								int iHearingDetailTypeGroupKey = 0;
								objHearingAccessItem.AccessId = iAccessGroupHearingItem;

								(objHearingAccessItem as IComponent).LoadByKey();
								//need to obtain the accessgroup for the collection.
								(objHearingAccessItem.AccessGroup as IComponent).LoadByKey();
								HearingDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = objHearingAccessItem.AccessGroup.AccessGroupKey;

								result += (HearingDetailType.AccessItem.AccessGroup.AccessGroupParent as IComponent).LoadByKey();

								//only add what can be used.
								if(result.IsSuccess && !result.IsNoDataFound)
								{
									HearingDetailType.AccessItem.AccessGroup.AccessGroupName = HearingDetailType.AccessItem.AccessName;
									// The new group is named after the access name and linked to
									// the default tree; CopyGroups then copies that tree's groups
									// under the new group.
									HearingDetailType.AccessItem.AccessGroup.SourceGroupKey = (int)DDefaultAccessGroup.AccessGroupDefaultTree;
									HearingDetailType.AccessItem.AccessGroup.Display = true;

									// The key returned by addAccessGrp becomes the item's
									// AccessId, and the access item is then reloaded by that key.
									result += HearingDetailType.AccessItem.AccessGroup.addAccessGrp(ref iHearingDetailTypeGroupKey);

									if(result.IsSuccess)
									{
										//Copy the properties of the datatype tree into the newly created collection tree.

										IAccessGroupCollection collection = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
										if(collection != null)
										{
											int subGroupKey =0;
											result += collection.CopyGroups( (int) DDefaultAccessGroup.AccessGroupDefaultTree , HearingDetailType.AccessItem.AccessGroup.AccessGroupKey , out subGroupKey);

										}
										
										//set the collections access item key to calculate the id

										HearingDetailType.AccessItem.AccessId = iHearingDetailTypeGroupKey;

										(HearingDetailType.AccessItem as IComponent).LoadByKey();

									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex) {
				OpenErrorBox(ex);
				result = Result.Failure;
			}
			return result;
		}
		#endregion
	}
}
