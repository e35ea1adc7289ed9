/*
 * Drives a modal editor for one inspection detail type within a planning application setup.
 * InitView takes the parent collection and the edited type, stores them in CompList under fixed
 * IDs, records in state whether this is an add or an edit, and opens the edit page; every later
 * handler reads the type back from CompList. The popup handlers store the calling control's ID in
 * session before opening a child applet, and each close callback reads that ID, removes it and
 * writes the selection into that control. Saving an existing type updates it in a transaction. New
 * types, and types with no access item yet, continue to an access group page. There
 * OnSaveDetailAccessGroup creates the access group and then adds or updates the type.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// A child applet whose state survives across postbacks through the SaveStateValue and
	/// GetStateValue keys declared below, and whose business objects live in CompList between
	/// requests.
	/// </summary>
	public class PlanInspectionDetailApplet : ChildVisualApplet
	{
		#region ConstantsAndFields

		private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";

		private const string m_CREATEPAGETITLE = "Create Inspection Detail Type Page";
        private const string m_EDITPAGETITLE = "Edit Inspection Detail Type Page";
        /// <summary>
        /// CompList ID for the blank InspectionDetail that SetDefaultValues creates.
        /// </summary>
        private const string m_PlanDetail = "RevewDetail";
        private const string m_PlanDetails = "InspectionDetails";
        private const string m_DEFAULTPATH = "CDR/PlanningApplication/";
        private const string DialogTitle = "Inspection Details";
        private const string FeeCalcPopupTitle = "Formula Popup";

		/// <summary>
		/// CompList IDs that InitView fills and that every handler uses to read the collection and
		/// the edited type back.
		/// </summary>
		private const string m_INSPECTIONDETAILTYPECOLLECTION_ID = "InspectionDetailTypes";
		private const string m_INSPECTIONDETAILTYPE_ID = "InspectionDetailType";
		/// <summary>
		/// State keys. IsNew steers cancel and save toward the add or the edit path. ClassName
		/// holds the value the wizard returns when it reports code 4.
		/// </summary>
		private const string m_IsNew = "IsNew";
		private const string m_CLASSNAME = "ClassName";
        /// <summary>
        /// Appended to PagePath, so it must keep its leading slash.
        /// </summary>
        private const string InspectionDetailEditPage = "/PlanInspectionDetailsAddOn.aspx";
		private const string DetailPageWizardAppletMoniker = "Welririx.Core.AgencyUtils.CreateDetailPageWizard";
		private const string FeeCalcPopupAppletMoniker = "Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet"; 
		private const string PageEditorAppletMoniker = "Welririx.UI.Web.ContentManager.PageEditorApplet";
        private const string ProcessStatePopupAppletMoniker = "Welririx.CDR.Planning.PlanProcessStatePopupApplet"; 
        private const string InspectionDetailPopupAppletMoniker = "Welririx.CDR.Planning.PlanInspectionDetailsPopupApplet"; 
        private const string InspectionTypePopupAppletMoniker = "Welririx.CDR.Planning.PlanInspectionTypePopupApplet"; 
		/// <summary>
		/// Edit box IDs read by OnSaveDetailType to get the formula text and the page name.
		/// </summary>
		private const string ConditionFormulaEditBoxID = "ebConditionFormula";
		private const string DetailPageEditBoxID = "DetailPageEditBox";
		private const string PagePathEditBoxID = "PagePathEditBox";
		/// <summary>
		/// Moniker handed to the formula popup as its first context argument.
		/// </summary>
		private const string PlanningApplicationMoniker   = "Welririx.CDR.Planning.PlanningApplication";
		private const string InspectionDetailMoniker    = "Welririx.CDR.Planning.InspectionDetail";
		private const string InspectionTypeClassExtension = ".CDR.Planning.InspectionType";
		private const string InspectionTypeMoniker = "Welririx.CDR.Planning.InspectionType";

		#endregion

		public PlanInspectionDetailApplet()
		{
		}

		/// <summary>
		/// The key includes the instance ID, so two instances of this applet in one session keep
		/// separate pending popup sources.
		/// </summary>
		protected string SessionPopupSource
		{
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		protected override Result RetrieveStateSettings()
		{
			return base.RetrieveStateSettings();
		}

		
		protected override void SaveStateSettings(bool final)
		{
			base.SaveStateSettings(final);
		}

		/// <summary>
		/// Besides the base cleanup, removes every state key this class writes, so a reopened
		/// editor starts without a stale mode, page or class name.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("IsPageDeleted");
			ClearStateValue(m_IsNew);
			ClearStateValue(m_CLASSNAME);
			ClearStateValue("CurrentPage");
			ClearStateValue(SessionPopupSource);
		}

		/// <summary>
		/// Empties CompList and then seeds it with a new InspectionDetail under m_PlanDetail. An
		/// exception is shown in an error box and the base result is still returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				if (CompList != null)
				{
					CompList.Clear();
				}

				var inspectDetail = (IInspectionDetail)ServerApplication.NewComponent(InspectionDetailMoniker, (IComponent)null, CurrentUser);
				if (inspectDetail != null)
				{
					CompList.Add(inspectDetail, m_PlanDetail);
				}

			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}



		/// <summary>
		/// Depth-first, pre-order search that returns the first NavigationBar found at or below the
		/// given control, or null when the subtree has none.
		/// </summary>
		private NavigationBar findNavBar(Control cont)
		{
			if (cont is NavigationBar)
				return cont as NavigationBar;
			if (cont.HasControls())
			{
				for (int i = 0; i < cont.Controls.Count; i++)
				{
					NavigationBar nb = findNavBar(cont.Controls[i]);
					if (nb != null) return nb;
				}
			}
			return null;
		}


		/// <summary>
		/// Expects an ArrayList of exactly three items: [0] the type collection, [1] the type being
		/// edited, [2] a mode string. With any other count it does nothing except set IsPageDeleted
		/// and return Success. A cast failure ends in the error box.
		/// </summary>
		public Result InitView(object parameters)
		{
			Result result = Result.Success;
			// Set before the try block, so it is stored even when the parameters are rejected.
			SaveStateValue("IsPageDeleted", true);
			try
            {

                if ((((ArrayList)parameters)).Count == 3)
				{
                    
					var inspectDetailTypeCol = (IInspectionDetailTypeCollection)((ArrayList)parameters)[0];
                    var inspectDetailType = (IInspectionDetailType)((ArrayList)parameters)[1];

					CompList.Add(inspectDetailTypeCol, m_INSPECTIONDETAILTYPECOLLECTION_ID);
					CompList.Add(inspectDetailType, m_INSPECTIONDETAILTYPE_ID);
                    
					// Only the exact string "Add" selects add mode. Any other value, null
					// included, is treated as an edit.
					if (((string)((ArrayList)parameters)[2]) == "Add")
						SaveStateValue(m_IsNew, true);
					else
						SaveStateValue(m_IsNew, false);

                    // Opens the edit page as a 740 by 374 modal window.
                    result = OpenModalWindow(PagePath + InspectionDetailEditPage, 740, 374, DialogTitle);
				}
			}
            catch (Exception ex)
            {
                OpenErrorBox(ex);
            }
			return result;
		}

		/// <summary>
		/// After a successful base load, the CurrentPage state tells which page is loading. Only
		/// the access group page, recorded by GetDetailTypeAccessGroupName, gets extra setup. The
		/// `is string` test skips the case where no page was recorded.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result result = Result.Success;
			result = base.InitialLoad();

			if (result.IsSuccess)
			{
				object objName = GetStateValue("CurrentPage");
				if (objName is string)
				{
					string nextPageName = (string)GetStateValue("CurrentPage");
                    if (nextPageName.CompareTo("PlanInspectionDetailAccessGroup.aspx") == 0)
                    {
                        result = InitialLoadAccessGroup();
                    }
				}
			}
			return result;
		}

        /// <summary>
        /// Only sets PerformToWindow and always reports success.
        /// </summary>
        private Result InitialLoadAccessGroup()
        {
            Result result = Result.Success;
            PerformToWindow = true;
			return result;
        }
		
		//Testing Modal Dialog
		public Result OnTest()
		{
			Result result = Result.Success;

			result = CallChildApplet(InspectionDetailPopupAppletMoniker);

			return result;
		}

        /// <summary>
        /// Opens the detail wizard for the edited type, with InspectionDetailWizardClosed as the
        /// callback.
        /// </summary>
        public void OnPage()
        {
            var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
            CallChildApplet("Welririx.CDR.Planning.PlanInspectionDetailWiz", new EventDelegate(InspectionDetailWizardClosed), inspectDetailType);
        }

        /// <summary>
        /// Reads val[0] as the new class name, val[1] as an int code and val[2] as a string. When
        /// the code is 4, it records IsPageDeleted and keeps val[2] in state. For example, {"A", 4,
        /// "B"} sets ClassName to "A" and stores "B". The type's ClassName is set from val[0]
        /// whatever the code is.
        /// </summary>
        public Result InspectionDetailWizardClosed(params object[] val)
        {
            Result result = Result.Success;
            if (val != null && val.Length > 1)
            {
                var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
                if (inspectDetailType != null)
				{
					if (((int)val[1]) == 4)
					{
						SaveStateValue("IsPageDeleted", true);
						SaveStateValue(m_CLASSNAME, (string)val[2]);
					}
                    inspectDetailType.ClassName = (string)val[0];
				}
            }
            return result;
        }

		/// <summary>
		/// Throws away the components. The mode chosen in InitView decides whether the modal window
		/// or the plain view is closed.
		/// </summary>
		public void OnRecordResultCancel()
		{
			CompList.Clear();

			if (((bool)GetStateValue(m_IsNew)))
			{
				CloseModalView();
			}
			else
			{
				CloseView();
			}
		}

        /// <summary>
        /// Loads the inspection type by key into a separate component and opens the process state
        /// popup filtered by application type key. The key stays 0 when CompList has no edited
        /// type.
        /// </summary>
        public Result ProcessStatePopup()
        {
            Result result = Result.Success;
            int applicationTypeKey = 0;
			
		
            var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
            if (inspectDetailType!=null)
            {
				var inspectType = (IInspectionType)NewComponent(InspectionTypeMoniker);

				inspectType.InspectionTypeKey = inspectDetailType.InspectionType.InspectionTypeKey;
				result += inspectType.LoadByKey();
                applicationTypeKey = inspectDetailType.InspectionType.ApplicationType.ApplicationTypeKey;
            }

			// Records which control opened the popup, so DetailsAddOnPopupClosed knows where to
			// write the selection.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			result = CallChildApplet(ProcessStatePopupAppletMoniker, new EventDelegate(DetailsAddOnPopupClosed), true, applicationTypeKey);

            return result;
        }

        /// <summary>
        /// Passes the application type key and the add-on process state key of the edited type's
        /// inspection type. Both are read without a null check, so the edited type must be in
        /// CompList.
        /// </summary>
        public Result OnInspectionTypePopup()
        {
            Result result = Result.Success;
            var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);

            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet(InspectionTypePopupAppletMoniker, new EventDelegate(OnInspectionTypePopupClosed), true,
                              inspectDetailType.InspectionType.ApplicationType.ApplicationTypeKey, inspectDetailType.InspectionType.AddOnProcessState.ProcessStateKey);
            return result;
        }

        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
        private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result result = Result.Success;

			return result;
		}

		/// <summary>
		/// Acts only when a GridState came back and a popup source is pending. The session key is
		/// removed before any row is read. Each cell of each selected row is matched on its column
		/// Bind. Code and ApplicationNumber values go into the source control, and an
		/// InspectionTypeKey value reloads the edited type's inspection type. With several rows
		/// selected, the last row wins.
		/// </summary>
		public Result OnInspectionTypePopupClosed(params object[] info)
		{
			Result result = Result.Success;
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				var source = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
                GridState gState = info[0] as GridState;
				if (gState != null && gState.SelectedRows.Count > 0)
                {
                    foreach (object objGridRow in gState.SelectedRows)
                    {
                        var gridRow = (GridState.GridRow)objGridRow;
                        foreach (GridState.GridCell fCell in gridRow.Cells)
                        {
                            // Cells whose column has no ID are skipped entirely.
                            if (fCell.Column.ID != null)
                            {
                                if (fCell.Column.Bind.CompareTo("InspectionType.Code") == 0)
                                {
                                    result += SetControlValue(source, fCell.Value.ToString());
                                }
								else if (fCell.Column.Bind.CompareTo("InspectionType.InspectionTypeKey") == 0)
                                {
									var inspTypeKey = int.Parse(fCell.Value.ToString());
                                    // Keys of 1 or below are ignored. A key of 7 sets
                                    // InspectionTypeKey to 7 and reloads the type from it.
                                    if (inspTypeKey > 1)
                                    {
                                        var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
                                        if (inspectDetailType != null)
                                        {
											inspectDetailType.InspectionType.InspectionTypeKey = inspTypeKey;
											result += inspectDetailType.InspectionType.LoadByKey();
                                        }
                                    }
                                }
                                else if (fCell.Column.Bind.CompareTo("PlanningApplication.ApplicationNumber") == 0)
                                {
                                    result += SetControlValue(source, fCell.Value.ToString());
                                }
                            }
                        }
                    }
                }
			}
			return result;
		}

        /// <summary>
        /// Writes the grid's SelectedKey, converted to a string, into the control that opened the
        /// process state popup. If the key is null or no source is pending, nothing is written and
        /// the result is Success.
        /// </summary>
        public Result DetailsAddOnPopupClosed(params object[] info)
        {
            if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
            {
                var source = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
                GridState gState = info[0] as GridState;
                if (gState.SelectedKey != null)
                {
                    return SetControlValue(source, Converter.CastToString(gState.SelectedKey));
                }
            }
            return Result.Success;
        }

        /// <summary>
        /// The pending source is read and removed even when no row is selected, so a cancelled
        /// popup also clears it.
        /// </summary>
        public Result DetailConditionFormulaPopupClosed(params object[] val)
        {
            string updateControlID = "";
            var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);

            if (VContext.Session[SessionPopupSource] != null)
            {
                updateControlID = (string)VContext.Session[SessionPopupSource];
                VContext.Session.Remove(SessionPopupSource);
            }

            if (val != null && val.Length > 0 && val[0] is GridState)
            {
                GridState grid = val[0] as GridState;
				if (grid != null && grid.SelectedKey != null)
                {
                    int formulaId = int.Parse(grid.SelectedKey.ToString());
                    // A formula ID of 1 or below does not change HandlerKey. The display text is
                    // still copied into the control below.
                    if (formulaId > 1 && inspectDetailType != null)
                    {
                        inspectDetailType.AddOnConditionFormula.HandlerKey = formulaId;
                    }
                    if (updateControlID != null)
                    {
                        // Takes the display text from the dispName cell of the first selected row.
                        return SetControlValue(updateControlID, grid.SelectedRows[0].Cells["dispName"].Value.ToString());
                    }
                }

            }
            return Result.Success;
        }

        /// <summary>
        /// Opens the formula popup in the AddOnCondition context for planning applications. Its
        /// result comes back through DetailConditionFormulaPopupClosed.
        /// </summary>
        public Result OnDetailConditionFormulaPopup()
        {
            Result result = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            result = CallChildApplet(FeeCalcPopupAppletMoniker, new EventDelegate(DetailConditionFormulaPopupClosed), true,
                                     PlanningApplicationMoniker, "AddOnCondition", -1, FeeCalcPopupTitle, 0, 0, 0);
            return result;
        }

		/// <summary>
		/// Runs only when the page controls validate. In add mode nothing is saved here. The modal
		/// window is closed, passing the name of GetDetailTypeAccessGroupName, and the insert
		/// happens later in OnSaveDetailAccessGroup.
		/// </summary>
		public Result OnSaveDetailType()
		{
			Result result = Result.Success;
			if (ValidatePageControls())
			{
				if (((bool)GetStateValue(m_IsNew)))
					CloseModalView("GetDetailTypeAccessGroupName", false);
				else
				{
					var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
					if (inspectDetailType != null)
					{
						try
						{

						    // The formula is taken from the edit box text. Empty text clears the
						    // formula. Any other text is resolved through LoadByID before the
						    // update.
						    var conditionFormula = (string)GetControlValue(ConditionFormulaEditBoxID);
						    inspectDetailType.AddOnConditionFormula.HandlerDisplayName = conditionFormula;

						    if (conditionFormula.Length == 0)
						    {
						        inspectDetailType.AddOnConditionFormula.Clear();
						    }
						    else
						    {
						        result = inspectDetailType.AddOnConditionFormula.LoadByID();
						    }

						    // Update runs inside the type's own transaction. On failure the
						    // transaction is rolled back and the method returns at once, leaving
						    // the dialog open.
						    result += inspectDetailType.BeginTransaction();
						    result += inspectDetailType.Update();
						    if (result.IsSuccess)
						    {
						        result += inspectDetailType.CommitTransaction();
								// Checked only after a successful commit. An empty page name
								// combined with the IsPageDeleted flag triggers the page removal
								// step.
								var pageName = (string)GetControlValue(DetailPageEditBoxID);
								if (pageName.Length == 0 && ((bool)GetStateValue("IsPageDeleted")))
                                {
                                    RemoveAgencyPageExtension((string)GetStateValue(m_CLASSNAME)); //CSR#90437
								}
						    }
						    else
						    {
						        result += inspectDetailType.RollBackTransaction();
						        return result;
						    }

						    // An AccessId of 1 or less sends the user on to name an access group.
						    // Otherwise the dialog just closes.
						    if (inspectDetailType.AccessItem.AccessId <= 1)
						        result += CloseModalView("GetDetailTypeAccessGroupName", false);
						    else
						        result += CloseModalView();
						}
                        catch (Exception ex)
                        {
                            OpenErrorBox(ex);
                        }
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Suggests an access name taken from Description, cut to the column length. With a length
        /// of 10, "Foundation check" becomes "Foundation". It then records CurrentPage, so
        /// InitialLoad prepares that page, and opens it at 470 by 211.
        /// </summary>
        public Result GetDetailTypeAccessGroupName()
        {
            Result result = Result.Success;
            var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
            if (inspectDetailType != null)
            {
				if (inspectDetailType.Description.Length > inspectDetailType.AccessItem.AccessNameColumnLength)
				{
					inspectDetailType.AccessItem.AccessName = inspectDetailType.Description.Substring(0, inspectDetailType.AccessItem.AccessNameColumnLength);
				}
				else
				{
					inspectDetailType.AccessItem.AccessName = inspectDetailType.Description;
				}

                SaveStateValue("CurrentPage", "PlanInspectionDetailAccessGroup.aspx");
                result = OpenModalWindow(PagePath + "/PlanInspectionDetailAccessGroup.aspx", 470, 211, "Access Group Name");
            }
            return result;
        }

		/// <summary>
		/// Builds the access path from the application type name, the inspection code and the
		/// chosen access name. The name appears twice; for example, "Residential", "FND" and "Slab"
		/// give ".../Residential/Inspection/FND/Inspection Detail/Slab/Slab". If the path already
		/// has an ID, only a validation message is shown.
		/// </summary>
		public Result OnSaveDetailAccessGroup()
		{
			Result result = Result.Success;
			var inspectDetailType = (IInspectionDetailType)CompList.GetByID(m_INSPECTIONDETAILTYPE_ID);
			if (inspectDetailType != null)
			{
				//check to see if an access group already exists... will ask the user for an group name...
				int AccessId = 0;
				Result AccessGrpResult = Result.Success;
				AccessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + inspectDetailType.InspectionType.ApplicationType.ApplicationType +
												   "/Inspection/" + inspectDetailType.InspectionType.Code + "/Inspection Detail/" + inspectDetailType.AccessItem.AccessName + "/" + inspectDetailType.AccessItem.AccessName,
												   ref AccessGrpResult);
				if (AccessId > 0)
				{
					SetValidationMessage("ebAccessGroupName", "The access group name already exists for another inspection detail type for this inspection type.");
				}
				else
				{
					//create access details
					result = CreateInspectionDetailTypeAccessGroup(ref inspectDetailType);
					// After the access group is created, add mode inserts the type and appends it
					// to the collection in one transaction. The commit and close happen only if
					// both steps succeed, and any failure rolls back. Edit mode updates the type
					// in the same way.
					if (result.IsSuccess)
					{
						if (((bool)GetStateValue(m_IsNew)))  //add the application type in the collection...
						{
							inspectDetailType.BeginTransaction();

							result = inspectDetailType.Add();
							if (result.IsSuccess)
							{
								var inspectDetailTypeCol = (IInspectionDetailTypeCollection)CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);
								if (inspectDetailTypeCol != null)
								{
								    result = inspectDetailTypeCol.Add(inspectDetailType);
									if (result.IsSuccess)
									{
										inspectDetailType.CommitTransaction();
										CloseModalView();
									}
									else
										inspectDetailType.RollBackTransaction();
								}
								else
									inspectDetailType.RollBackTransaction();
							}
							else
								inspectDetailType.RollBackTransaction();
						}
						else
						{
							// Edit Inspection Details 
							inspectDetailType.BeginTransaction();
							result = inspectDetailType.Update();
							if (result.IsSuccess)
							{
								inspectDetailType.CommitTransaction();
								CloseModalView();
							}
							else
								inspectDetailType.RollBackTransaction();
						}
					}
				}
			}
			return result;
		}

        /// <summary>
        /// Public entry point that forwards to the ref overload below.
        /// </summary>
        public Result CreateInspectionDetailTypeAccessGroup(IInspectionDetailType InspectionDetailType)
        {
            return CreateInspectionDetailTypeAccessGroup(ref InspectionDetailType);
        }

        /// <summary>
        /// Loads the application type so its name can be used in the access paths. If the detail's
        /// own path has no access ID, it looks up the shared "Inspection Detail/Inspection Detail"
        /// item for the inspection and uses its group as parent. The new group is named after
        /// AccessName and gets its access points copied into it. If the detail path already exists,
        /// or no parent item is found, nothing is created and Success is returned. An exception
        /// shows the error box and returns Failure.
        /// </summary>
        private Result CreateInspectionDetailTypeAccessGroup(ref IInspectionDetailType InspectionDetailType)
        {
            Result result = Result.Success;
            try
            {
                if (InspectionDetailType != null)
                {
                    Result tempResult = Result.Success;

                    InspectionDetailType.InspectionType.ApplicationType.LoadByKey();

                    //check to see if the access group already exists for the detail...
                    int DetailAccessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionDetailType.InspectionType.ApplicationType.ApplicationType +
                                                                 "/Inspection/" + InspectionDetailType.InspectionType.Code + "/Inspection Detail/" + InspectionDetailType.AccessItem.AccessName + 
                                                                 "/" + InspectionDetailType.AccessItem.AccessName,
                                                                 ref tempResult);
                    if (DetailAccessId == 0)
                    {
                        //get the insp detail app type access group...
                        int InspectionDetailAppAccessTypeId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + InspectionDetailType.InspectionType.ApplicationType.ApplicationType +
                                                                                      "/Inspection/" + InspectionDetailType.InspectionType.Code + "/Inspection Detail/Inspection Detail", ref tempResult);
                        if (tempResult.IsSuccess)
                        {
                            if (InspectionDetailAppAccessTypeId > 0)
                            {
                                IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
                                if (accessItem != null)
                                {
                                    int accessId = 0;
                                    accessItem.AccessId = InspectionDetailAppAccessTypeId;
                                    accessItem.LoadByKey();

                                    accessItem.AccessGroup.LoadByKey();
                                    InspectionDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = accessItem.AccessGroup.AccessGroupKey;
                                    result += InspectionDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();
                                    // Continues only when the parent group loaded and actually
                                    // returned a row.
                                    if (result.IsSuccess && !result.IsNoDataFound)
                                    {
                                        InspectionDetailType.AccessItem.AccessGroup.AccessGroupName = InspectionDetailType.AccessItem.AccessName;
                                        // The same source group key is used below as the copy
                                        // source for CopyGroups.
                                        InspectionDetailType.AccessItem.AccessGroup.SourceGroupKey = 13436; //source group 
                                        InspectionDetailType.AccessItem.AccessGroup.Display = true;
                                        result += InspectionDetailType.AccessItem.AccessGroup.addAccessGrp(ref accessId);
                                        if (result.IsSuccess)
                                        {
                                            //create all access points to the group...
                                            IAccessGroupCollection accessGrpCol = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
                                            if (accessGrpCol != null)
                                            {
                                                int count = 0;
                                                result += accessGrpCol.CopyGroups(13436, InspectionDetailType.AccessItem.AccessGroup.AccessGroupKey, out count);
                                            }
                                            // The ID returned by addAccessGrp is assigned whether
                                            // or not CopyGroups succeeded. The access item is then
                                            // reloaded so the type carries the new group.
                                            InspectionDetailType.AccessItem.AccessId = accessId;
                                            InspectionDetailType.AccessItem.LoadByKey();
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
                OpenErrorBox(ex);
                result = Result.Failure;
            }

            return result;
        }
	}
}
