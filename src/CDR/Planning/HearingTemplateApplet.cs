/*
 * Drives a modal editor for a planning hearing type. SetDefaultValues puts a fresh hearing type
 * and attendee component into CompList under fixed IDs. InitView loads or seeds the hearing type,
 * stores its keys in state and opens the modal page, and InitialLoad reads that state to lock
 * fields. OnSaveHearingType resolves the typed add-on process state and condition formula, rejects
 * a new record that duplicates an existing one, saves the time schedule through a child applet,
 * then adds or updates the hearing type and closes the modal. Popup callbacks fill the add-on
 * state and formula fields from the selected grid row.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	public class HearingTemplateApplet : ChildVisualApplet
	{
		/// <summary>
		/// IDs under which the hearing type and attendee components are stored in CompList; every
		/// handler looks the hearing type up again by m_HEARINGTYPE rather than keeping a field.
		/// </summary>
		private const string m_HEARINGTYPE = "PlanHearingType";
		private const string m_ATTENDEE = "PlanHearingTypeAttendee";
		private const string m_ATTENDEE_GRID_ID = "gdAttendee";

		/// <summary>
		/// Monikers passed to NewComponent and to the page collection to create each business
		/// object or collection.
		/// </summary>
		private const string m_Moniker_HearingType = "Welririx.CDR.Planning.PlanHearingType";
		private const string m_Moniker_HearingTypeCollection = "Welririx.CDR.Planning.PlanHearingTypeCollection";
		private const string m_Moniker_HearingTypeAttendee = "Welririx.CDR.Planning.PlanHearingTypeAttendee";
		private const string m_Moniker_HearingTypeAttendeeCollection = "Welririx.CDR.Planning.PlanHearingTypeAttendeeCollection";

		/// <summary>
		/// Source group whose groups AddTypeAccessGroup copies into every new hearing type access
		/// group.
		/// </summary>
		private const int m_HearingTypeSourceAccessGroupKey = 1943;

		/// <summary>
		/// InitView opens this page in the modal window.
		/// </summary>
		protected override string PageUrl
		{			
			get { return PagePath + "/HearingTemplate.aspx"; }
		}

		/// <summary>
		/// CompList is cleared first so a reused applet never keeps a previous hearing type or
		/// attendee. A component that NewComponent returns as null is not added, so later GetByID
		/// calls can return null.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result returnResult = Result.Success;

			try
			{
				returnResult = base.SetDefaultValues();

				if (returnResult.IsSuccess)
				{
					returnResult = CompList.Clear();

					if (returnResult.IsSuccess)
					{
						IPlanHearingType oHearingType = (IPlanHearingType)NewComponent(m_Moniker_HearingType, CurrentUser);
						if (null != oHearingType)
						{
							// AutoLoad is switched off here; InitView loads the record explicitly
							// with LoadByKey when a key is given.
							oHearingType.AutoLoad = false;
							CompList.Add(oHearingType, m_HEARINGTYPE);
						}

						IPlanHearingTypeAttendee oAttendee = (IPlanHearingTypeAttendee)NewComponent(m_Moniker_HearingTypeAttendee, CurrentUser);
						if(null != oAttendee)
						{
							CompList.Add(oAttendee, m_ATTENDEE);
						}
                    }
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return returnResult;
		}

		/// <summary>
		/// Removes the four state values InitView writes, so the next InitView starts without the
		/// previous planning type, process state or page.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();

			this.ClearStateValue("PlanningTypeKey");
			this.ClearStateValue("AddOnProcessStateKey");
			this.ClearStateValue("CurrentPage");
			this.ClearStateValue("FixedProcessState");
		}

		/// <summary>
		/// Maps each page to the moniker and CompList ID of the object it binds: the main page to
		/// the hearing type, the attendee page to the attendee.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
            BusObjColl = new BusObjPageCollection();
            BusObjColl.Add(new BusObjPageItem("HearingTemplate.aspx", m_Moniker_HearingType, m_HEARINGTYPE));
            BusObjColl.Add(new BusObjPageItem("HearingTemplateAttendee.aspx", m_Moniker_HearingTypeAttendee, m_ATTENDEE));
            return Result.Success;
		}

		/// <summary>
		/// With oTypeKey an existing hearing type is loaded and its application type key becomes
		/// the planning type key. Without it, a new record is seeded from oPlanningTypeKey and
		/// oProcessStateKey, and any key not given stays at 1. Example: InitView(null, 5, null,
		/// false) loads application type 5 and stores PlanningTypeKey 5 and AddOnProcessStateKey 1.
		/// </summary>
		public Result InitView(object oTypeKey, object oPlanningTypeKey, object oProcessStateKey, bool bFixedPS)
		{
			Result returnResult = Result.Success;

			try
			{
				int nPlanningTypeKey = 1;
				int nAddOnProcessStateKey = 1;

				IPlanHearingType oType = (IPlanHearingType)CompList.GetByID(m_HEARINGTYPE);

				if (null != oType)
				{
					if (oTypeKey != null)
					{
						oType.HearingTypeKey = Converter.CastToInt(oTypeKey);
		                returnResult = oType.LoadByKey();

						// A failed load returns at once, so no state is saved and the modal is not
						// opened.
						if(returnResult.HasFailed)
							return returnResult;

						nPlanningTypeKey = oType.ApplicationType.ApplicationTypeKey;
					}
					else
					{	
						if(oPlanningTypeKey != null)
						{
							nPlanningTypeKey = Converter.CastToInt(oPlanningTypeKey);
							oType.ApplicationType.ApplicationTypeKey = nPlanningTypeKey;
							returnResult = oType.ApplicationType.LoadByKey();
						}

						// The process state is loaded only if the application type load succeeded
						// or was skipped.
						if (returnResult.IsSuccess && oProcessStateKey != null)
						{
							nAddOnProcessStateKey = Converter.CastToInt(oProcessStateKey);
							oType.AddOnProcessState.ProcessStateKey = nAddOnProcessStateKey;

							returnResult = oType.AddOnProcessState.LoadByKey();
						}
					}

					if (returnResult.IsSuccess)
					{
						// InitialLoad, OnSaveHearingType, OnProcessStatePopup and the close result
						// read these values on later requests.
						SaveStateValue("PlanningTypeKey", nPlanningTypeKey);
						SaveStateValue("AddOnProcessStateKey", nAddOnProcessStateKey);
						SaveStateValue("FixedProcessState", bFixedPS);

						//always display the hearing type page first
						SaveStateValue("CurrentPage", "HearingTemplate.aspx");

						returnResult = OpenModalWindow(this.PageUrl, 836, 836, "Hearing Type");
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return returnResult;
		}

        /// <summary>
        /// Relies on InitView having stored CurrentPage and FixedProcessState in state. Field
        /// locking applies only on the hearing type page.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result returnResult = base.InitialLoad();

            if (returnResult.IsSuccess)
            {
                string sPage = (string)GetStateValue("CurrentPage");

                if (sPage.CompareTo("HearingTemplate.aspx") == 0)
                {
                    IPlanHearingType oType = (IPlanHearingType)CompList.GetByID(m_HEARINGTYPE);

                    if (null != oType)
                    {
                        //disable hearing type field if updating
                        if (oType.HearingTypeKey > 1)
                        {
                            EditBox ebType = (EditBox)FindControl("ebHearingType");
                            if (null != ebType)
                                ebType.Enabled = false;
                        }
                    }

                    //disable add on state field if the process state is fixed
                    bool bFixedPS = (bool)GetStateValue("FixedProcessState");
                    if (bFixedPS == true)
                    {
                        EditBox oPS = (EditBox)FindControl("ebAddOnState");
                        if (null != oPS)
                            oPS.Enabled = false;
                    }
                }
            }

            return returnResult;
        }

		public Result OnSaveHearingType()
		{
			Result returnResult = Result.Success;

			try
			{
                IPlanHearingType oType = (IPlanHearingType)CompList.GetByID(m_HEARINGTYPE);

				// Comes from state saved by InitView and limits the duplicate search below.
				int nPlanningTypeKey = Converter.CastToInt(GetStateValue("PlanningTypeKey"));
					
                //add on process state
				string sPS = (string)GetControlValue("ebAddOnState");

				// A typed code is resolved with Load within the hearing type's own application
				// type. An empty field clears the add-on state so none is saved.
				if(sPS.Length > 0)
				{
					oType.AddOnProcessState.Code = sPS;
					oType.AddOnProcessState.ApplicationType.ApplicationTypeKey = oType.ApplicationType.ApplicationTypeKey;

					returnResult = oType.AddOnProcessState.Load();
				}
				else
				{
					oType.AddOnProcessState.Clear();
				}

				//add on condition
                string sCondition = (string)GetControlValue("ebCondFormula");

				// The fixed product family, business object and event name match the event
				// OnConditionFormulaPopup passes to its picker. The formula is loaded only after
				// its event loads, and both results are added to returnResult so either failure
				// stops the save below.
				if(sCondition.Length > 0)
                {
					oType.AddOnConditionFormula.HandlerDisplayName =sCondition;
					oType.AddOnConditionFormula.Event.ProductFamilyName = "CDR.Planning";
					oType.AddOnConditionFormula.Event.BusinessObjectName = "PlanningApplication";
					oType.AddOnConditionFormula.Event.Name = "AddOnCondition";

					returnResult += oType.AddOnConditionFormula.Event.LoadByID();

					if(returnResult.IsSuccess)
						returnResult += oType.AddOnConditionFormula.LoadByID();
				}
				else
				{
					oType.AddOnConditionFormula.Clear();
				}



				//validate the page; a milestone or formula typed that is not found is not saved
				if(!ValidatePageControls() || !returnResult.IsSuccess || returnResult.IsNoDataFound)
					return returnResult;

				

				if (null != oType)
				{
					// Only check for Hearing Type duplicates when adding a new hearing type.
					if (oType.HearingTypeKey <= 1)
					{
						//check for duplicate
						IPlanHearingTypeCollection oTypeColl = (IPlanHearingTypeCollection)
                            NewComponent(m_Moniker_HearingTypeCollection, CurrentUser);

						if (null != oTypeColl)
						{
                            // Only hearing types of the planning type held in state are checked. A
                            // duplicate needs both HearingType and Description to match; the user
                            // then gets a message box and nothing is saved.
                            oTypeColl.ApplicationType = nPlanningTypeKey;
							returnResult = oTypeColl.Load();

							// NoDataFound means this planning type has no hearing types yet, so
							// the loop is skipped.
							if (returnResult.IsSuccess && returnResult.Code != Result.NoDataFound.Code)
							{
								foreach (IPlanHearingType oEachType in oTypeColl)
								{
									if (oEachType.HearingType == oType.HearingType &&
										oEachType.Description == oType.Description)
									{
										returnResult = OpenMessageBox("The record with the same hearing type and name already exists.");

										return returnResult;
									}
								}
							}
						}
					}
	
					// The time schedule is saved through the child applet before the hearing type,
					// so its key can be stored on the hearing type at the next step.
					returnResult = SaveTimeSchedule();

					if (returnResult.IsSuccess)
					{
						// GetTimeScheduleKey gives 0 when the child applet is absent or exposes no
						// key.
						oType.TimeSchedule.TimeScheduleKey = GetTimeScheduleKey();

						if (oType.HearingTypeKey > 1)
						{
							oType.ProcessCollectionsRecursively = true;
							returnResult = UpdatePlanHearingType(oType);
						}
						else
						{
							oType.ProcessCollectionsRecursively = false;
							returnResult = AddPlanHearingType(oType);
						}

						if (returnResult.IsSuccess)
						{
							bool bFixedPS = (bool)GetStateValue("FixedProcessState");
							int nAddOnProcessStateKey = 1;

							// The add-on process state key goes back to the caller only when the
							// caller fixed the state. Otherwise the close result carries 1, e.g.
							// {5, 1} for planning type 5.
							if(bFixedPS && (null != oType.AddOnProcessState))
								nAddOnProcessStateKey = oType.AddOnProcessState.ProcessStateKey;

							returnResult = CloseModalView(true, new object[] {oType.ApplicationType.ApplicationTypeKey, nAddOnProcessStateKey});
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			
			return returnResult;
		}

		/// <summary>
		/// Creates an access group named sGroupName under nParentGroupKey, then copies the groups
		/// of nSourceGroupKey into it. If the parent is not found, nothing is added and the
		/// NoDataFound result is returned.
		/// </summary>
		private Result AddTypeAccessGroup(int nParentGroupKey, int nSourceGroupKey, string sGroupName)
		{
			Result returnResult = Result.Success;

			try
			{
				IAccessGroup oAccessGroup = (IAccessGroup) NewComponent("Welririx.Core.AccessControl.AccessGroup");

				if (null != oAccessGroup)
				{
					int nAccessGroupKey = 0;

					oAccessGroup.AccessGroupParent.AccessGroupKey = nParentGroupKey;

					returnResult += oAccessGroup.AccessGroupParent.LoadByKey();

					// Only add the access id if the item we tried to reach the parent item
					// of was found.
					if (returnResult.IsSuccess && !returnResult.IsNoDataFound)
					{
						oAccessGroup.AccessGroupName = sGroupName;
						oAccessGroup.SourceGroupKey = nSourceGroupKey;
						oAccessGroup.Display = true;

						returnResult += oAccessGroup.addAccessGrp(ref nAccessGroupKey);

						if (returnResult.IsSuccess)
						{
                            IAccessGroupCollection accessGroupCollection = (IAccessGroupCollection) 
                                NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");

							if (null != accessGroupCollection)
							{
								int nNumberOfGroupsAdded = 0;

								// Targets the new group's AccessGroupKey, so it runs only after
								// addAccessGrp succeeded.
								returnResult += accessGroupCollection.CopyGroups(nSourceGroupKey, oAccessGroup.AccessGroupKey, out nNumberOfGroupsAdded);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			
			return returnResult;
		}

		/// <summary>
		/// Public entry point that forwards to the ref overload.
		/// </summary>
		public Result CreateHearingTypeAccessGroup(IPlanHearingType oHearingType)
		{
            return CreateHearingTypeAccessGroup(ref oHearingType);
		}

        /// <summary>
        /// Looks up the access item path built from the application type name and the hearing type,
        /// which fills the last two path segments. For example, application type Subdivision with
        /// hearing type Public gives CDR/Planning/Application
        /// Types/Subdivision/Hearing/Public/Public. An access id of 0 means no such item, so a
        /// group is created under the group of that application type's Hearing/Hearing item; an
        /// existing item leaves everything unchanged.
        /// </summary>
        private Result CreateHearingTypeAccessGroup(ref IPlanHearingType oHearingType)
		{
			Result returnResult = Result.Success;

			try
			{
                Result loadResult = Result.Success;

				int nHearingTypeAccessId = 0;

                //note: "Hearing" is a hard-coded string

				if (!oHearingType.ApplicationType.IsLoaded)
				{
					oHearingType.ApplicationType.LoadByKey();
				}

				nHearingTypeAccessId = CurrentUser.GetAccessId(
					"CDR/Planning/Application Types/" + oHearingType.ApplicationType.ApplicationType + "/Hearing/" + oHearingType.HearingType + "/" + oHearingType.HearingType,
					ref loadResult);

				// If the hearing type doesn't exist, create it, along with the hearing type access group
				if (nHearingTypeAccessId == 0)
				{
					int HearingAccessKey;

					HearingAccessKey = CurrentUser.GetAccessId(
						"CDR/Planning/Application Types/" + oHearingType.ApplicationType.ApplicationType + "/Hearing/Hearing",
						ref loadResult);

					// Without the Hearing/Hearing parent item, no group is created and the result
					// stays successful.
					if (loadResult.IsSuccess && HearingAccessKey > 0)
					{
						IAccessItem accessItem = (IAccessItem) NewComponent("Welririx.Core.AccessControl.AccessItem");

						if (null != accessItem)
						{
							accessItem.AccessId = HearingAccessKey;

							accessItem.LoadByKey();
							accessItem.AccessGroup.LoadByKey();

							returnResult = AddTypeAccessGroup(accessItem.AccessGroup.AccessGroupKey, m_HearingTypeSourceAccessGroupKey, oHearingType.HearingType);
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			
			return returnResult;
		}

		/// <summary>
		/// Insert the hearing type record to db
		/// </summary>
		public Result AddPlanHearingType(IPlanHearingType oType)
		{
			Result returnResult = Result.Success;

			try
			{
				if (null != oType)
				{
					// The insert and the access group creation share one transaction, so a failure
					// in either rolls back both.
					returnResult = oType.BeginTransaction("Add Hearing Type");

					if (returnResult.IsSuccess)
						returnResult = oType.Add();

					if (returnResult.IsSuccess)
						returnResult += CreateHearingTypeAccessGroup(ref oType);
						
					if (returnResult.IsSuccess)
						returnResult += oType.CommitTransaction("Add Hearing Type");
					else
						returnResult += oType.RollBackTransaction("Add Hearing Type");
				}
			}
			catch (Exception e)
			{
				// Rolls back on exceptions too, before showing the error.
				returnResult += oType.RollBackTransaction("Add Hearing Type");
				OpenErrorBox(e);
			}

			return returnResult;
		}



		/// <summary>
		/// Update the hearing type to the db
		/// </summary>
		public Result UpdatePlanHearingType(IPlanHearingType oType)
		{
			Result returnResult = Result.Success;

			try
			{
				// Updates the hearing type held in CompList under m_HEARINGTYPE, which
				// OnSaveHearingType also passes in as oType. No transaction is opened here.
				IPlanHearingType oOldType = (IPlanHearingType) CompList.GetByID(m_HEARINGTYPE);
				
				if (null != oOldType)
				{
					returnResult = oOldType.Update();
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return returnResult;
		}

		/// <summary>
		/// Closes without the result object array that OnSaveHearingType passes back.
		/// </summary>
		public Result OnCloseHearingType()
		{
			return CloseModalView();
		}

		#region Time Schedule

		/// <summary>
		/// save time schedule
		/// </summary>
		/// <returns></returns>
		private Result SaveTimeSchedule()
		{
			// Delegates validation and saving to the child time scheduling applet's OnValidate. If
			// that child is not found, Success is returned and the save continues with a time
			// schedule key of 0.
			Result returnResult = Result.Success;

			try
			{
				VisualDelegate oVD = FindChild("Welririx.Resources.TimeSchedulingApplet");

				if (null != oVD)
				{
					return CallChildApplet(oVD, "OnValidate", false);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return returnResult;
		}

		/// <summary>
		/// get time schedule key
		/// </summary>
		/// <returns></returns>
		private int GetTimeScheduleKey()
		{
			int nTimeScheduleKey = 0;

			try
			{
				VisualDelegate oVD = FindChild("Welririx.Resources.TimeSchedulingApplet");

				if (null != oVD)
				{
					// Reads the child applet's PrimaryKey; a null value leaves the key at 0.
					object oResult = GetDelegateProperty(oVD, "PrimaryKey");

					if (null != oResult)
					{
						 nTimeScheduleKey = (int)oResult;
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return nTimeScheduleKey;	
		}

		#endregion

		#region AddOn PS popup events
        /// <summary>
        /// Opens a single-select process state picker for the planning type in state; with no
        /// planning type stored, nothing opens. OnHearingTypeAddOnPopupClosed receives the
        /// selection.
        /// </summary>
        public Result OnProcessStatePopup()
        {
            Result returnResult = Result.Success;

            object oPlanningTypeKey = GetStateValue("PlanningTypeKey");

            if (null != oPlanningTypeKey)
            {
                returnResult = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet",
                    new EventDelegate(OnHearingTypeAddOnPopupClosed),
                    true, //single
                    oPlanningTypeKey);
            }

            return returnResult;
        }

        /// <summary>
        /// Takes the first selected row and copies the cell bound to ApplicationProcessState.Code
        /// into ebAddOnState, where OnSaveHearingType later resolves it. An empty selection leaves
        /// the field unchanged.
        /// </summary>
        public Result OnHearingTypeAddOnPopupClosed(params object[] info)
        {
			Result returnResult = Result.Success;

			try
			{
                string sPS = "";

				if (null != info && info.Length > 0 && info[0] is GridState)
				{
					GridState oGS = info[0] as GridState;

					if (null != oGS)
					{
                        if (oGS.SelectedRows.Count > 0)
						{
							foreach (GridState.GridCell oCell in oGS.SelectedRows[0].Cells)
							{
                                if (oCell.Column.ID != null &&
                                    oCell.Column.Bind.CompareTo("ApplicationProcessState.Code") == 0)
                                {
                                    sPS = oCell.Value.ToString();
                                    break;
                                }
                            }
						}                        
					}

					if (sPS != "")
					{
						returnResult = SetControlValue("ebAddOnState", sPS);
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return returnResult;
		}

		#endregion
		
		#region Add On Condition Formula Popup events

		/// <summary>
		/// Opens a single-select formula picker for the PlanningApplication AddOnCondition event,
		/// the same event OnSaveHearingType loads. ConditionFormulaPopupClosed receives the
		/// selection.
		/// </summary>
		public Result OnConditionFormulaPopup()
		{
			Result returnResult = Result.Success;
			returnResult = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
				new EventDelegate(ConditionFormulaPopupClosed),
				true, //single
				"Welririx.CDR.Planning.PlanningApplication",
				"AddOnCondition",
				-1,
				"Formula Popup",
				3814,
				3816,
				3815);

			return returnResult;
		}

		public Result ConditionFormulaPopupClosed(params object[] val)
		{
			Result returnResult = Result.Success;

			try
			{
				if (null != val && val.Length > 0 && val[0] is GridState)
				{
					GridState oGS = val[0] as GridState;
					
					if (null != oGS && null != oGS.SelectedKey)
					{
						// A non-numeric key makes int.Parse throw, which the catch reports through
						// OpenErrorBox.
						int nFormulaKey = int.Parse(oGS.SelectedKey.ToString());

						// Keys of 1 or less are ignored. A valid key is set as the formula's
						// HandlerKey, and the row's dispName cell is shown in ebCondFormula.
						if(nFormulaKey > 1)
                        {
							IPlanHearingType oType = (IPlanHearingType)CompList.GetByID(m_HEARINGTYPE);

							if(null != oType)
								oType.AddOnConditionFormula.HandlerKey = nFormulaKey;

							returnResult = SetControlValue("ebCondFormula", oGS.SelectedRows[0].Cells.GetByInternalColumnID("dispName").Value);
						}
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return returnResult;
		}

		#endregion
    }
}
