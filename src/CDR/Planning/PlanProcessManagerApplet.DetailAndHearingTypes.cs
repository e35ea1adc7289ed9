/*
 * Drives the detail-type and hearing-type screens of the process manager tree: it opens child
 * applets to add, edit or delete inspection, review and application detail types and hearing
 * types, and refreshes the matching grid when those applets close. Cached business objects are
 * shared through CompList under fixed IDs. Page-level values are shared through saved state
 * ("CurrentMode", "DtlTypeNode", "CurrentGrid", "HearingApplicationTypeKey",
 * "HearingProcessStateKey"). Call order matters: LoadHearingTypeListForPS must run before the
 * hearing add handlers, because it stores the keys they read and the grid name that
 * LoadHearingTypeList later refreshes. Deletions read each record's access group before removing
 * the record, then remove that group as well.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanProcessManagerApplet.
	/// </summary>
	public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
	{
		#region Methods

		/// <summary>
		/// Finds the detail type by a linear search of the cached collection and opens the
		/// inspection detail applet in Update mode. It passes the collection, the matching item and
		/// "Update" in that order, with UpdateInspectionDetailsGrid as the close callback. If no
		/// item has the key, no applet opens and the result is still Success.
		/// </summary>
		public Result OnEditInspectionDetailType(int inspectionDetailTypeKey)
		{
			Result fnResult = Result.Success;
			bool inspDetailTypFound = false;

			this.SaveStateValue("CurrentMode","Update");
			IInspectionDetailTypeCollection InspectionDetailTypes = (IInspectionDetailTypeCollection)CompList.GetByID(m_INSPECTIONDETAILTYPECOLLECTION_ID);
			IInspectionDetailType InspectionDetailType = null;
			foreach(IInspectionDetailType currentInspDetailType in InspectionDetailTypes)
			{
				if(currentInspDetailType.InspectionDetailTypeKey == inspectionDetailTypeKey)
				{
					InspectionDetailType = currentInspDetailType;
					inspDetailTypFound = true;
					break;
				}
			}

			if(inspDetailTypFound)
			{
				ArrayList triggerParms = new ArrayList();
				triggerParms.Add(InspectionDetailTypes);
				triggerParms.Add(InspectionDetailType);
				triggerParms.Add("Update");
				CallChildApplet(InspectionDetailAppletMoniker,new EventDelegate(UpdateInspectionDetailsGrid),triggerParms);
			}

			return fnResult;
		}

		/// <summary>
		/// Close callback for the inspection detail applet. It ignores its arguments and returns
		/// Success even when the grid is not on the page.
		/// </summary>
		public Result UpdateInspectionDetailsGrid(params object[] val)
		{
			Result result = Result.Success;
			GridState grdList = FindGridState("gridInspectionDetails");

            if (grdList != null)
				grdList.Refresh(true);
			
			return result;
		}

		/// <summary>
		/// Opens the application detail applet in Add mode for a new, empty component. The node key
		/// comes from the selected tree node when it is an application-details node, or else from
		/// the saved "DtlTypeNode" state. With no selected tree node nothing happens and Success is
		/// returned.
		/// </summary>
		public Result OnCreateApplicationDetailType()
		{
			Result fnResult = Result.Success;

			this.SaveStateValue("CurrentMode","Add");
			TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;

            if (selectedNode != null)
            {
                String nodekey = "";
                bool isNodeMatched = false;
                // A failed match result skips everything below and is returned to the caller as it
                // is.
                fnResult = NodeTypeMatch(selectedNode, "gridApplicationDetails", "gridColumn5", m_ApplicationDetailsNodePrefix, out isNodeMatched);
                if (fnResult.IsSuccess)
                {
                    if (isNodeMatched)
                        nodekey = selectedNode.ActionNodeId;
                    else if (GetStateValue("DtlTypeNode") != null)
                        nodekey = GetStateValue("DtlTypeNode").ToString();

                    // An empty key means neither the tree selection nor the saved state named a
                    // node, so error 21 is added to the result and no applet opens.
                    if (nodekey.Length == 0)
                    {
                        fnResult += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
                    }
                    else
                    {
                        IApplicationDetailTypeCollection ApplicationDetailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);

                        // Drops any component left from an earlier add so that only the new one is
                        // stored under this ID.
                        if (CompList.GetByID(m_APPLICATIONDETAILTYPE_ID) != null)
                        {
                            CompList.RemoveByID(m_APPLICATIONDETAILTYPE_ID);
                        }

                        IApplicationDetailType currentApplDetailType = (IApplicationDetailType)this.NewComponent(ApplDetailTypeMoniker);
                        if (currentApplDetailType != null)
                        {
                            CompList.Add(currentApplDetailType, m_APPLICATIONDETAILTYPE_ID);
                        }

                        // The list holds a reference to currentApplDetailType, so the keys
                        // assigned below are already set when the child applet receives it.
                        ArrayList triggerParms = new ArrayList();
                        triggerParms.Add(ApplicationDetailTypes);
                        triggerParms.Add(currentApplDetailType);
                        triggerParms.Add("Add");
                        // The number between the first '_' and the first '@' is parsed from the
                        // node id; for "AB_12@CD" that is Substring(3, 5 - 2 - 1) = "12". On a
                        // process-state node this number is a process state key: the state is
                        // loaded and its application type is copied, and true tells the child
                        // applet the detail belongs to a process state.
                        if (nodekey.EndsWith(m_ProcessStateNodeSuffix) == true)
                        {
                            currentApplDetailType.AddOnProcessState.ProcessStateKey = int.Parse(nodekey.Substring(nodekey.IndexOf("_") + 1, nodekey.IndexOf("@") - nodekey.IndexOf("_") - 1));
                            currentApplDetailType.AddOnProcessState.LoadByKey();
                            currentApplDetailType.ApplicationType.ApplicationTypeKey = currentApplDetailType.AddOnProcessState.ApplicationType.ApplicationTypeKey;

                            CallChildApplet(ApplicationDetailAppletMoniker, new EventDelegate(UpdateApplicationDetailsGrid), triggerParms, true);
                        }
                        else
                        {
                            // On any other node the same parsed number is the application type key
                            // itself, and false is passed to the child applet.
                            currentApplDetailType.ApplicationType.ApplicationTypeKey = int.Parse(nodekey.Substring(nodekey.IndexOf("_") + 1, nodekey.IndexOf("@") - nodekey.IndexOf("_") - 1));

                            CallChildApplet(ApplicationDetailAppletMoniker, new EventDelegate(UpdateApplicationDetailsGrid), triggerParms, false);
                        }
                    }
                }
			}
			return fnResult;
		}

		/// <summary>
		/// Edits an existing application detail type found by a linear search of the cached
		/// collection. The selected tree node decides whether the child applet opens in
		/// process-state mode. If the key is not found, or no tree node is selected, Success is
		/// returned without opening anything.
		/// </summary>
		public Result OnEditApplicationDetailType(int applicationDetailTypeKey)
		{
			Result fnResult = Result.Success;
			bool applDetailTypFound = false;

			this.SaveStateValue("CurrentMode","Update");
			IApplicationDetailTypeCollection ApplicationDetailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);
			IApplicationDetailType ApplicationDetailType = null;
			foreach(IApplicationDetailType currentApplDetailType in ApplicationDetailTypes)
			{
				if(currentApplDetailType.ApplicationDetailTypeKey == applicationDetailTypeKey)
				{
					ApplicationDetailType = currentApplDetailType;
					applDetailTypFound = true;
					break;
				}
			}

			if(applDetailTypFound)
			{
				ArrayList triggerParms = new ArrayList();
                bool isProcessStateNode = false;
				triggerParms.Add(ApplicationDetailTypes);
				triggerParms.Add(ApplicationDetailType);
				triggerParms.Add("Update");
                //check whether it is adding to process state or app type
                TreeSelectionState selectedNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                
                if (selectedNode == null)
                {
                    return fnResult;
                }
                String nodekey = selectedNode.ActionNodeId;

			    // Uses the same suffix test as OnCreateApplicationDetailType, so add and edit open
			    // the child applet in the same mode for a given node.
			    isProcessStateNode = (nodekey.EndsWith(m_ProcessStateNodeSuffix) ? true : false);

				CallChildApplet(ApplicationDetailAppletMoniker,new EventDelegate(UpdateApplicationDetailsGrid),triggerParms, isProcessStateNode);
			}

			return fnResult;
		}

		/// <summary>
		/// Close callback for the application detail applet. Like UpdateInspectionDetailsGrid, it
		/// only refreshes the grid and always returns Success.
		/// </summary>
		public Result UpdateApplicationDetailsGrid(params object[] val)
		{
			Result result = Result.Success;
            GridState grdList = FindGridState("gridApplicationDetails");
			if (grdList != null)
				grdList.Refresh(true);
			
			return result;
		}

		/// <summary>
		/// Deletes the grid's deleted rows and the access group tied to the first deleted key. The
		/// record is loaded first, because its access group key has to be read while the record
		/// still exists. The group is deleted only when DeleteGridRows succeeds, so a failed row
		/// delete leaves the group in place.
		/// </summary>
		public Result OnDeleteInspectionDetailType(params object[] obj)
		{
			Result result = Result.Success;
            GridState grdInspDetails = (GridState)GetControlValueContaining("gridInspectionDetails");

			if(grdInspDetails != null)
			{
				IInspectionDetailType currentInspectionDetailType = (IInspectionDetailType)this.NewComponent(InspectionDetailTypeMoniker);
				IAccessGroup accessGroupComponent = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
				if(currentInspectionDetailType != null && accessGroupComponent != null)
				{
					currentInspectionDetailType.PrimaryKey = grdInspDetails.DeletedKeys[0];
					currentInspectionDetailType.LoadByKey();
					int accessGroupKey = currentInspectionDetailType.AccessItem.AccessGroup.AccessGroupKey;

					result = base.DeleteGridRows(grdInspDetails);
						if(result.IsSuccess)
						result = accessGroupComponent.DeleteAccessGrp(accessGroupKey);
				}
			}

			return result;
		}

		/// <summary>
		/// Same sequence as OnDeleteInspectionDetailType, applied to review detail types and the
		/// review details grid.
		/// </summary>
		public Result OnDeleteReviewDetailType(params object[] obj)
		{
			Result result = Result.Success;
			GridState grdReviewDetails = (GridState)GetControlValueContaining("gridReviewDetails");

			if(grdReviewDetails != null)
			{
				IReviewDetailType currentReviewDetailType = (IReviewDetailType)this.NewComponent(ReviewDetailTypeMoniker);
				IAccessGroup accessGroupComponent = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
				if(currentReviewDetailType != null && accessGroupComponent != null)
				{
					currentReviewDetailType.PrimaryKey = grdReviewDetails.DeletedKeys[0];
					currentReviewDetailType.LoadByKey();
					int accessGroupKey = currentReviewDetailType.AccessItem.AccessGroup.AccessGroupKey;

					result = base.DeleteGridRows(grdReviewDetails);
					if(result.IsSuccess)
						result = accessGroupComponent.DeleteAccessGrp(accessGroupKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Same sequence again for application detail types. If the grid or either component is
		/// missing, nothing is deleted and Success is returned.
		/// </summary>
		public Result OnDeleteApplicationDetailType(params object[] obj)
		{
			Result result = Result.Success;
            GridState grdApplDetails = (GridState)GetControlValueContaining("gridApplicationDetails");

			if(grdApplDetails != null)
			{
				IApplicationDetailType currentApplDetailType = (IApplicationDetailType)this.NewComponent(ApplDetailTypeMoniker);
				IAccessGroup accessGroupComponent = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
				if(currentApplDetailType != null && accessGroupComponent != null)
				{
					currentApplDetailType.PrimaryKey = grdApplDetails.DeletedKeys[0];
					currentApplDetailType.LoadByKey();
					int accessGroupKey = currentApplDetailType.AccessItem.AccessGroup.AccessGroupKey;

					result = base.DeleteGridRows(grdApplDetails);
					if(result.IsSuccess)
						result = accessGroupComponent.DeleteAccessGrp(accessGroupKey);
				}
			}

			return result;
		}

        private Result AddHearingTypeNode(int dApTypeKey, int dProcStateKey, string nodeID)
        {
            Result res = Result.Success;

            try
            {
                if (CurrentUser.HasAccess(3812) == true)  //can be either add or edit
                {
                    if (dProcStateKey == 1)
                    {
                        TreeNodeWeb hearingTypeNode = new TreeNodeWeb("HCAT_" + nodeID.Substring(4), "Hearings");

                        hearingTypeNode.IconUrl = "none";
                        this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, hearingTypeNode, true));
                        // This command must name the same id as the node just added, so the id
                        // string is rebuilt here exactly as above.
                        this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "HCAT_" + nodeID.Substring(4)));
                    }
                    else
                    {
                        string hearingTypeNodeId = "PSH_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();
                        TreeNodeWeb hearingTypeNode = new TreeNodeWeb(hearingTypeNodeId, "Hearings");

                        hearingTypeNode.IconUrl = "none";
                        this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, hearingTypeNode, true));
                        this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, hearingTypeNodeId));
                    }
                }

                return res;

            }
            catch (Exception e)
            {
                this.OpenErrorBox(e);
                return res;
            }
        }
		
		/// <summary>
		/// Close callback of the hearing template applet; it reloads the cached hearing type
		/// collection and refreshes the grid named in "CurrentGrid". oParams[0] is the application
		/// type key and oParams[1] the process state key. The state key is applied only when it is
		/// above 1, since 1 stands for the application type itself. An empty or null parameter list
		/// changes nothing.
		/// </summary>
		public Result LoadHearingTypeList(params object[] oParams)
		{
			Result result = Result.Success;
			try
			{
				if (oParams == null || oParams.Length == 0)
					return result;				

				IPlanHearingTypeCollection planHearingTypeCollection = (IPlanHearingTypeCollection)CompList.GetByID(m_HEARINGTYPECOL);
                if (planHearingTypeCollection != null)
				{
					// The collection is cleared before it is filled again, so rows from an earlier
					// application type or state do not remain.
					planHearingTypeCollection.Clear();
				}
				else
				{
					planHearingTypeCollection = (IPlanHearingTypeCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.PlanHearingTypeCollection", null, CurrentUser);
					if (planHearingTypeCollection != null)
						CompList.Add(planHearingTypeCollection, m_HEARINGTYPECOL);
				}

				if (planHearingTypeCollection != null)
				{
					// With a null application type key the collection stays cleared and is not
					// loaded again, and no grid is refreshed.
					if (oParams[0] != null)
					{
						int applicationTypeKey = (int)oParams[0];
						planHearingTypeCollection.ApplicationType = applicationTypeKey;					
					
						if (oParams[1] != null)
						{
							int dProcStateKey = (int)oParams[1];
							if (dProcStateKey > 1)
								planHearingTypeCollection.AddOnProcessState = dProcStateKey;
						}
										
						result = planHearingTypeCollection.Load();
                    
						if (result.IsSuccess)
						{
							// Needs "CurrentGrid" to be in state already, as
							// LoadHearingTypeListForPS sets it; without it ToString throws and the
							// error box shows the exception.
							string sGridName = GetStateValue("CurrentGrid").ToString();						
							sGridName = GetGridName(sGridName);
							GridState grdList = GetControlValue(sGridName) as GridState;

							if (grdList != null)
								grdList.Refresh(true);
						}
					}
				}
				else
				{
					this.OpenMessageBox("Failed to create HearingTypeCollection component.");	
				}
				
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

            return result;
		}

		public Result LoadHearingTypeListForPS(string sNodeId)
		{
			Result result = Result.Success;
			try
			{
				int iApType, iPSt;
				iApType = Int32.Parse(sNodeId.Substring(4,sNodeId.LastIndexOf("@")-4));
				iPSt = 1;
				if (sNodeId.LastIndexOf("@") < sNodeId.Length-3)
					iPSt = Int32.Parse(sNodeId.Substring(sNodeId.LastIndexOf("@")+3));				

				SaveStateValue("HearingApplicationTypeKey", iApType);
				SaveStateValue("HearingProcessStateKey", iPSt);

				IPlanHearingTypeCollection planHearingTypeCollection = (IPlanHearingTypeCollection)CompList.GetByID(m_HEARINGTYPECOL);
                if (planHearingTypeCollection != null)
				{
					planHearingTypeCollection.Clear();
				}
				else
				{
					planHearingTypeCollection = (IPlanHearingTypeCollection)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.PlanHearingTypeCollection", null, CurrentUser);
					if (planHearingTypeCollection != null)
						CompList.Add(planHearingTypeCollection, m_HEARINGTYPECOL);
				}

				if (planHearingTypeCollection != null)
				{
					planHearingTypeCollection.ApplicationType = iApType;					
					// Here the process state key is assigned even when it is 1, unlike
					// LoadHearingTypeList, which only assigns keys above 1.
					planHearingTypeCollection.AddOnProcessState = iPSt;
					
					result = planHearingTypeCollection.Load();
                    
					if (result.IsSuccess)
					{
                    
						// Must be stored before the view swap, because LoadHearingTypeList later
						// reads this value to find which grid to refresh.
						SaveStateValue("CurrentGrid", m_HEARINGTYPE_GRID_ID);
						CmdSwapView swapCommand;
						result = SwapView("uccTypes", PagePath +"/HearingTemplateList.ascx", out swapCommand);
					}
				}
				else
				{
					this.OpenMessageBox("Failed to create HearingTypeCollection component.");	
				}
				
			}
			catch(Exception e)
			{
				this.OpenErrorBox(e);
			}

			return result;
		}

		/// <summary>
		/// Opens the hearing template applet for a new hearing type at application-type level: the
		/// key is null, the saved application type is given and the process state is null. Until
		/// LoadHearingTypeListForPS has stored an application type key, nothing opens and Success
		/// is returned.
		/// </summary>
		public Result OnAddHearingType()
		{
            object HearingApplicationTypeKey = GetStateValue("HearingApplicationTypeKey");

			Result result = Result.Success;
            if (HearingApplicationTypeKey != null)
            {
                result = CallChildApplet("Welririx.CDR.Planning.HearingTemplateApplet", new EventDelegate(LoadHearingTypeList), null, HearingApplicationTypeKey, null, false);
            }

			return result;
		}

		/// <summary>
		/// keys[0] is taken as the hearing type to edit, so an empty array throws here.
		/// </summary>
		public Result OnEditHearingType(params object[] keys)
		{
			return CallChildApplet("Welririx.CDR.Planning.HearingTemplateApplet", new EventDelegate(LoadHearingTypeList), keys[0], null, null, false);
		}
        
		/// <summary>
		/// Deletes the hearing type chosen in the add-on grid inside a transaction. Missing grid or
		/// missing deleted keys give Fatal result 100. A non-blank constraint message blocks the
		/// delete and refreshes the grid. If the record is not found, a message box is shown
		/// instead.
		/// </summary>
		public Result OnDeleteHearingType()
		{
			Result res = Result.Success;

			try
			{

                GridState grdControl = (GridState)GetControlValueContaining(m_HEARINGTYPE_ADDON_GRID_ID);
                if (grdControl == null || grdControl.DeletedKeys.Count == 0)
					return new Result(100,ResultSeverity.Fatal,"Could not find grid or grids deleted keys in control list");

                int key = (int)grdControl.DeletedKeys[0];

				IPlanHearingType hearingTypeComp = (IPlanHearingType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.PlanHearingType", null, CurrentUser);
				if (hearingTypeComp != null)
				{
					hearingTypeComp.HearingTypeKey = key;
					res = hearingTypeComp.LoadByKey();

					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string strConstraint = hearingTypeComp.CheckCollectionConstraints();
						if (strConstraint != null && strConstraint.Length > 0 && strConstraint != " ")
						{
							this.OpenMessageBox(strConstraint);
							grdControl.Refresh(true);
							return res;
						}
						// Names are read before the delete because the access group path is built
						// from them once the record is gone.
						string appType = hearingTypeComp.ApplicationType.ApplicationType;
						string hearingType = hearingTypeComp.HearingType;

						res = hearingTypeComp.BeginTransaction("DeleteHearingType");
						if (res.IsSuccess)
						{
							res = hearingTypeComp.DeleteHearingType();
							if (res.IsSuccess)
							{
								bool isLast = true;

								// The key comparison leaves out the deleted record whether or not
								// the list still holds it. The shared access group is removed only
								// when no other hearing type of this application type has the same
								// name.
								foreach (IPlanHearingType hearingCompForName in hearingTypeComp.ApplicationType.HearingTypes)
								{
									if (hearingCompForName.HearingType.CompareTo(hearingType) == 0 && hearingCompForName.HearingTypeKey != key)
										isLast = false;
								}

								if (isLast == true)
								{
									// For application type "Residential" and hearing "Variance"
									// the group path is "CDR/Planning/Application
									// Types/Residential/Hearing/Variance".
									string sGroupName = "CDR/Planning/Application Types/" + appType + "/Hearing/" + hearingType;
									int iGrpId = CurrentUser.GetGroupId(sGroupName, ref res);

									if (res.IsSuccess)
									{
										IAccessGroup agComp = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
										res = agComp.DeleteAccessGrp(iGrpId);
									}
								}
							}

							if (res.IsSuccess)
							{
								// The commit result is added to the current result rather than
								// replacing it. The cached collection is updated only after a
								// successful commit, so the grid never drops a row the database
								// kept.
								res += hearingTypeComp.CommitTransaction("DeleteHearingType");

								if (res.IsSuccess)
								{
									IPlanHearingTypeCollection planHearingTypeCollection = (IPlanHearingTypeCollection)CompList.GetByID(m_HEARINGTYPECOL);
									if (planHearingTypeCollection != null)
									{
										res = planHearingTypeCollection.RemoveByKey(key);
									}
								}

							}
							else
								hearingTypeComp.RollBackTransaction("DeleteHearingType");
						}
					}
					else
						this.OpenMessageBox("Couldn't find the selected hearing type in the system.");

				}
			}
			catch (Exception e)
			{
				this.OpenErrorBox(e);
			}
			
			return res;
		}

		/// <summary>
		/// Same flow as OnDeleteHearingType, but it works on the process-state hearing grid. Unlike
		/// OnDeleteHearingType, it removes the access group without checking whether another
		/// hearing type of the same name remains.
		/// </summary>
		public Result OnDeleteHearingTypeFromPS()
		{
			Result res = Result.Success;

			try
			{
                
                GridState grdControl = (GridState)GetControlValueContaining(m_HEARINGTYPE_GRID_ID);
                if (grdControl == null || grdControl.DeletedKeys.Count == 0)
					return new Result(100,ResultSeverity.Fatal,"Could not find grid or grids deleted keys in control list");

                int key = (int)grdControl.DeletedKeys[0];

				IPlanHearingType hearingTypeComp = (IPlanHearingType)Welririx.Core.ServerApplication.NewComponent("Welririx.CDR.Planning.PlanHearingType", null, CurrentUser);				
				if (hearingTypeComp != null)
				{
					hearingTypeComp.HearingTypeKey = key;
					res = hearingTypeComp.LoadByKey();

					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string strConstraint = hearingTypeComp.CheckCollectionConstraints();
						if (strConstraint != null && strConstraint.Length > 0 && strConstraint != " ")
						{
							this.OpenMessageBox(strConstraint);
							grdControl.Refresh(true);
							return res;
						}
						string appType = hearingTypeComp.ApplicationType.ApplicationType;
						string hearingType = hearingTypeComp.HearingType;

						res = hearingTypeComp.BeginTransaction("DeleteHearingType");
						if (res.IsSuccess)
						{
							res = hearingTypeComp.DeleteHearingType();
							if (res.IsSuccess)
							{								
									string sGroupName = "CDR/Planning/Application Types/" + appType + "/Hearing/" + hearingType;
									int iGrpId = CurrentUser.GetGroupId(sGroupName, ref res);

									if (res.IsSuccess)
									{
										IAccessGroup agComp = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
										res = agComp.DeleteAccessGrp(iGrpId);
									}
							}

							if (res.IsSuccess)
							{
								res += hearingTypeComp.CommitTransaction("DeleteHearingType");

								if (res.IsSuccess)
								{
									IPlanHearingTypeCollection planHearingTypeCollection = (IPlanHearingTypeCollection)CompList.GetByID(m_HEARINGTYPECOL);
									if (planHearingTypeCollection != null)
									{
										res = planHearingTypeCollection.RemoveByKey(key);
									}
								}

							}
							else
								hearingTypeComp.RollBackTransaction("DeleteHearingType");
						}
					}
					else
						this.OpenMessageBox("Couldn't find the selected hearing type in the system.");

				}
			}
			catch (Exception e)
			{
				this.OpenErrorBox(e);
			}

			return res;
		}

		/// <summary>
		/// Like OnAddHearingType, but it also passes the saved process state key, and true tells
		/// the child applet it was opened from a process state.
		/// </summary>
		public Result OnAddHearingTypeFromPS()
		{
			object HearingApplicationTypeKey = GetStateValue("HearingApplicationTypeKey");
			object HearingProcessStateKey = GetStateValue("HearingProcessStateKey");

			Result result = Result.Success;
            if (HearingApplicationTypeKey != null)
            {
                result = CallChildApplet("Welririx.CDR.Planning.HearingTemplateApplet", new EventDelegate(LoadHearingTypeList), null, HearingApplicationTypeKey, HearingProcessStateKey, true);
            }

			return result;
		}

		/// <summary>
		/// Opens keys[0] for editing in process-state mode; an empty array throws here.
		/// </summary>
		public Result OnEditHearingTypeFromPS(params object[] keys)
		{
			return CallChildApplet("Welririx.CDR.Planning.HearingTemplateApplet", new EventDelegate(LoadHearingTypeList), keys[0], null, null, true);
		}

		/// <summary>
		/// Stores the calling control's id in session under SessionPopupSource before opening the
		/// formula popup, so OnExpireDateFormulaPopupClosed knows which control to fill. The
		/// applet, source id, title and three numeric arguments are passed through as they stand.
		/// </summary>
		public Welririx.Core.Result OnExpireDateFormulaPopup()
		{
			Result result = Result.Success;

			string sSrcId = "ExpirationDateFormula";
			VContext.Session[this.SessionPopupSource] = VContext.SourceID;

			result = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet", new EventDelegate(OnExpireDateFormulaPopupClosed), 
				"Welririx.CDR.Planning.PlanningApplication", sSrcId, "Formula Popup", 1859, 
				1860, 1861);

			return result;
		}

		/// <summary>
		/// Reads the popup source id and then removes it from session so it cannot be reused by a
		/// later popup. When the popup returns a grid with a selection, the selected key becomes
		/// the formula handler only if it is above 1. The source control then gets the first
		/// selected row's "dispName" text. Without a grid or a selection, Success is returned and
		/// nothing changes.
		/// </summary>
		public Welririx.Core.Result OnExpireDateFormulaPopupClosed(params object[] val)
		{
			string sPopupSrcId = "";
			IApplicationType currentApplicationType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
			if (VContext.Session[this.SessionPopupSource] != null)
			{
				sPopupSrcId = (string)VContext.Session[this.SessionPopupSource];
				VContext.Session.Remove(this.SessionPopupSource);
			}

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState grdList = val[0] as GridState;

				if (grdList != null && grdList.SelectedKey != null)
				{
					// A selected key that is not numeric makes int.Parse throw, and this method
					// does not catch it.
					int handlerKey = int.Parse(grdList.SelectedKey.ToString());
					if (handlerKey > 1)
					{
						currentApplicationType.ExpirationDateFormula.HandlerKey = handlerKey;
					}

					if (sPopupSrcId != null)
					{
						return SetControlValue(sPopupSrcId, grdList.SelectedRows[0].Cells["dispName"].Value.ToString());
					}			
				}
			}
			return Result.Success;
		}

		#endregion
	}
}
