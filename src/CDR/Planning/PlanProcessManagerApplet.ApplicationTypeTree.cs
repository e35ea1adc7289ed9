/*
 * Builds the cloning-rule tree used to copy an application type, creates access groups for the
 * children of a cloned type, and fills the process-manager tree with category, application-type
 * and per-process-state nodes. CreateChildrenCloningRules adds child rules to a caller-supplied
 * root rule, but only for collections that hold items. The Manage*AccessGroup methods walk the
 * clone's collections, send access-group events to other applets, and stop at the first failed
 * Result. Tree building works by queuing page commands: PopulateApplicationCategory adds
 * sub-category nodes and then application-type nodes, and CategoryHasChildNodes decides which
 * category nodes are closed as leaves.
 */
#region Using Statements

using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommonApplet;

#endregion

namespace Welririx.CDR.Planning 
{
	public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase 
	{
		/// <summary>
		/// Each rule names a collection, either by a literal or by a component-id field, and gets a
		/// list of reference names in m_oReferenceRepairItems. cRule is only changed through
		/// AddChildCloningRule. Any exception adds a FAILEDApplicationTypeCloning error to the
		/// returned Result instead of being thrown.
		/// </summary>
		private Result CreateChildrenCloningRules(IApplicationType objAppType,ref CloningRule cRule)
		{
			Result result = Result.Success;

			try
			{
                // Builds three levels under the root: ApplicationProcessStates, then a constraints
                // rule and ProcessStateStatusChecks, then six status-check rules under
                // ProcessStateStatusChecks.
                if (objAppType.ApplicationProcessStates.Count>0)
				{
					CloningRule rule = new CloningRule("ApplicationProcessStates");
                    // Only process states whose IsEffective is true pass this filter. The
                    // status-check rule below uses the same filter, and the six per-kind rules
                    // have none.
                    rule.Filter = delegate(IComponent c) { return c.IsEffective; };

					CloningRule ProcessStateCheckRule = new CloningRule("ProcessStateStatusChecks");
                    ProcessStateCheckRule.Filter = delegate(IComponent c) { return c.IsEffective; };

					CloningRule psHearingStatusCheckRule = new CloningRule("ProcessStateHearingStatusChecks");
					// Each per-kind status-check rule lists its own type reference together with
					// m_PlanProcessStateStatusCheck. The case rule lists only
					// m_PlanProcessStateStatusCheck.
					psHearingStatusCheckRule.m_oReferenceRepairItems.Add("HearingType");
					psHearingStatusCheckRule.m_oReferenceRepairItems.Add(m_PlanProcessStateStatusCheck);

					CloningRule psInspStatusCheckRule = new CloningRule("ProcessStateInspStatusChecks");
					psInspStatusCheckRule.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
					psInspStatusCheckRule.m_oReferenceRepairItems.Add(m_PlanProcessStateStatusCheck);

					CloningRule psReviewStatusCheckRule = new CloningRule("ProcessStateReviewStatusChecks");
					psReviewStatusCheckRule.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);
					psReviewStatusCheckRule.m_oReferenceRepairItems.Add(m_PlanProcessStateStatusCheck);

					CloningRule psConditionStatusCheckRule = new CloningRule("ProcessStateConditionStatusChecks");
					psConditionStatusCheckRule.m_oReferenceRepairItems.Add(m_ConditionTypeCollCompId);
					psConditionStatusCheckRule.m_oReferenceRepairItems.Add(m_PlanProcessStateStatusCheck);

                    CloningRule psFeeStatusCheckRule = new CloningRule("ProcessStateFeeStatusChecks");
                    psFeeStatusCheckRule.m_oReferenceRepairItems.Add(m_FeeType);
                    psFeeStatusCheckRule.m_oReferenceRepairItems.Add(m_PlanProcessStateStatusCheck);
				
					CloningRule psCaseStatusCheckRule = new CloningRule("ProcessStateCaseStatusChecks");
					psCaseStatusCheckRule.m_oReferenceRepairItems.Add(m_PlanProcessStateStatusCheck);
					
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					ProcessStateCheckRule.m_oReferenceRepairItems.Add("ProcessState");

                    // This is a second rule object for the same m_ConstraintsCollCompId
                    // collection. Nested under process states, it lists only "Milestone". The
                    // top-level constraints rule further down also lists "ApplicationTypeKey".
                    CloningRule rule1 = new CloningRule(m_ConstraintsCollCompId);
                    rule1.m_oReferenceRepairItems.Add("Milestone");

					// Children are attached after each rule's reference list is filled, so every
					// rule in this branch reaches the root through the process-states rule.
					cRule.AddChildCloningRule(rule);
                    rule.AddChildCloningRule(rule1);
			        rule.AddChildCloningRule(ProcessStateCheckRule);
			        ProcessStateCheckRule.AddChildCloningRule(psHearingStatusCheckRule);
			        ProcessStateCheckRule.AddChildCloningRule(psInspStatusCheckRule);
			        ProcessStateCheckRule.AddChildCloningRule(psReviewStatusCheckRule);
					ProcessStateCheckRule.AddChildCloningRule(psConditionStatusCheckRule);
					ProcessStateCheckRule.AddChildCloningRule(psCaseStatusCheckRule);
                    ProcessStateCheckRule.AddChildCloningRule(psFeeStatusCheckRule);
				}

                // Top-level constraints are added independently of the process-states branch, so a
                // type with constraints but no process states still gets a constraints rule.
                if (objAppType.Constraints.Count > 0)
                {
                    CloningRule rule = new CloningRule(m_ConstraintsCollCompId);
                    rule.m_oReferenceRepairItems.Add("ApplicationTypeKey");
                    rule.m_oReferenceRepairItems.Add("Milestone");
                    cRule.AddChildCloningRule(rule);
                }
                
                if (objAppType.FilterGroupLinks.Count > 0)
				{
					CloningRule rule = new CloningRule("FilterGroupLinks");
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					cRule.AddChildCloningRule(rule);
				}

				// Hearing types get three child rules: detail types, filter group links and
				// attendees. Each child lists the literal "HearingType" as its reference.
				if (objAppType.HearingTypes.Count>0)
				{
					CloningRule rule = new CloningRule("HearingTypes");
					CloningRule rule2 = new CloningRule(m_HEARINGDETAILTYPECOLLECTION_ID);
					CloningRule rule3 = new CloningRule("FilterGroupLinks");
					CloningRule rule4 = new CloningRule("HearingTypeAttendees");
					
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					rule.m_oReferenceRepairItems.Add("AddOnProcessState");
					
					rule2.m_oReferenceRepairItems.Add("HearingType");
					rule3.m_oReferenceRepairItems.Add("HearingType");
					rule4.m_oReferenceRepairItems.Add("HearingType");
					
					cRule.AddChildCloningRule(rule);
					rule.AddChildCloningRule(rule2);
					rule.AddChildCloningRule(rule3);
					rule.AddChildCloningRule(rule4);
				}

				if (objAppType.InspectionTypes.Count>0)
				{
					CloningRule rule = new CloningRule("InspectionTypes");
					CloningRule rule2 = new CloningRule(m_INSPECTIONDETAILTYPECOLLECTION_ID);		
					CloningRule rule3 = new CloningRule("FilterGroupLinks");
				
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					rule.m_oReferenceRepairItems.Add("AddOnProcessState");
					rule.m_oReferenceRepairItems.Add("MaximumInspectionFee"); //This is added to confirm no null rule that would cause ObjectReferenceRepair to fail

					// Inspection detail types and filter-group links list m_InspTypeCollCompId,
					// while the matching hearing rules use the literal "HearingType".
					rule2.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
					rule3.m_oReferenceRepairItems.Add(m_InspTypeCollCompId);
		
					cRule.AddChildCloningRule(rule);
					rule.AddChildCloningRule(rule2);
					rule.AddChildCloningRule(rule3);
				}
				
				if (objAppType.ReviewTypes.Count>0)
				{
					CloningRule rule = new CloningRule("ReviewTypes");
					CloningRule rule2 = new CloningRule(m_REVIEWDETAILTYPECOLLECTION_ID);		
					CloningRule rule3 = new CloningRule("FilterGroupLinks");
				
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					rule.m_oReferenceRepairItems.Add("AddOnProcessState");
					
					// The review children follow the inspection pattern and reference
					// m_ReviewTypeCollCompId.
					rule2.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);
					rule3.m_oReferenceRepairItems.Add(m_ReviewTypeCollCompId);
		
					cRule.AddChildCloningRule(rule);
					rule.AddChildCloningRule(rule2);
					rule.AddChildCloningRule(rule3);
				}
				
				// Condition types get no child rules, only owner and add-on process-state
				// references.
				if (objAppType.ConditionTypes.Count>0)
				{
					CloningRule rule = new CloningRule("ConditionTypes");
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					rule.m_oReferenceRepairItems.Add("AddOnProcessState");
					cRule.AddChildCloningRule(rule);
				}

				if (objAppType.FeeTypes.Count>0)
				{
					CloningRule rule = new CloningRule("FeeTypes");
					
					rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
					rule.m_oReferenceRepairItems.Add("AddOnProcessState");
					// Besides the owner and add-on state, fee types list two milestone references.
					rule.m_oReferenceRepairItems.Add("AdditionalDepositMilestone");
					rule.m_oReferenceRepairItems.Add("PayFeeMilestone");
					cRule.AddChildCloningRule(rule);
				}

                if (objAppType.ApplicationDetailTypes.Count > 0)
                {
                    // Application detail types hang directly off the root rule rather than under
                    // another type rule.
                    CloningRule rule = new CloningRule(m_APPLICATIONDETAILTYPECOLLECTION_ID);
                    rule.m_oReferenceRepairItems.Add(m_ApplTypeCompId);
                    rule.m_oReferenceRepairItems.Add("AddOnProcessState");
                    cRule.AddChildCloningRule(rule);
                }
            }
			catch (System.Exception exc)
			{ 
				// The += combines the error with the running Result instead of replacing it.
				result +=new Result(AppletResultCodes.FAILEDApplicationTypeCloning,ResultSeverity.Error,
					"Failed to Clone Application Type in CreateChildrenCloningRules()",exc);
			}

			return result;
		}

		/// <summary>
		/// A single context aimed at ApplicationDetailAppletMoniker is built before the loop and
		/// reused for every detail type. For each item it fires
		/// "CreateApplicationDetailTypeAccessGroup" through VisualApplet.CallEventProc and calls
		/// Update only if the Result so far is still a success.
		/// </summary>
		private Result ManageApplicationDetailTypeAccessGroup(IApplicationType objCloneAppType)
		{
			Result result = Result.Success;
            IApplicationDetailType objTypeDetail = null;
			VisualContext AccessVisCtx = null;
			Hashtable ht = new Hashtable();

            AccessVisCtx = new VisualContext(VContext.SourceID, VContext.Page, ht,
                null, ApplicationDetailAppletMoniker, VContext.Data, null);

			foreach (IApplicationDetailType objType in objCloneAppType.ApplicationDetailTypes)
			{
				// The failure check sits at the top of the loop, so a failed event or a failed
				// Update stops every later item.
				if (result.IsSuccess == false) break;
				objTypeDetail = objType;
                result += VisualApplet.CallEventProc(AccessVisCtx, "CreateApplicationDetailTypeAccessGroup", null, new object[] { objTypeDetail });
				if (result.IsSuccess == true) result += objTypeDetail.Update();
			}

			return result;
		}

		/// <summary>
		/// For each review type, CreateReviewTypeAccessGroup handles the type itself, and an event
		/// sent to the review-detail applet handles each detail type. An empty ReviewTypes
		/// collection returns Success without building any context.
		/// </summary>
		private Result ManageReviewAccessGroup(IApplicationType objCloneAppType)
		{
			Result result = Result.Success;
			IReviewType objType = null;
			IReviewDetailType objTypeDetail = null;
			VisualContext theCtx = null;
			Hashtable ht = new Hashtable();

			foreach (IReviewType theitem in objCloneAppType.ReviewTypes)
			{
				if (result.IsSuccess == false) break;
				objType = theitem;
				result += CreateReviewTypeAccessGroup(ref objType);
				if (result.IsSuccess && objType.ReviewDetailTypes.Count>0)
				{
					// The context is built lazily, on the first type that has details, and is then
					// shared by all later types.
					if (theCtx==null)
						theCtx = new VisualContext(VContext.SourceID, VContext.Page, ht,
							null, ReviewDetailAppletMoniker, VContext.Data, null);
					foreach (IReviewDetailType iDetailType  in objType.ReviewDetailTypes)
					{
						// This break leaves only the inner loop. The check at the top of the outer
						// loop then ends the outer loop.
						if (result.IsSuccess == false) break;
						objTypeDetail = iDetailType;
						result += VisualApplet.CallEventProc(theCtx, "CreateReviewDetailTypeAccessGroup", null, new object[]{objTypeDetail});
						if (result.IsSuccess == true) result += objTypeDetail.Update();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Follows the same flow as the review method, using CreateInspectionTypeAccessGroup and
		/// the inspection-detail applet moniker.
		/// </summary>
		private Result ManageInspectionAccessGroup(IApplicationType objCloneAppType)
		{
			Result result = Result.Success;
			IInspectionType objType = null;
			IInspectionDetailType objTypeDetail = null;
			VisualContext theCtx = null;
			Hashtable ht = new Hashtable();

			foreach (IInspectionType theitem in objCloneAppType.InspectionTypes)
			{
				if (result.IsSuccess == false) break;
				objType = theitem;
				result += CreateInspectionTypeAccessGroup(ref objType);
				if (result.IsSuccess && objType.InspectionDetailTypes.Count>0)
				{
					// The context is built only once some inspection type has detail types. Types
					// without details never need it.
					if (theCtx==null)
						theCtx = new VisualContext(VContext.SourceID, VContext.Page, ht,
							null, InspectionDetailAppletMoniker, VContext.Data, null);
					foreach (IInspectionDetailType iDetailType  in objType.InspectionDetailTypes)
					{
						if (result.IsSuccess == false) break;
						objTypeDetail = iDetailType;
						result += VisualApplet.CallEventProc(theCtx, "CreateInspectionDetailTypeAccessGroup", null, new object[]{objTypeDetail});
						if (result.IsSuccess == true) result += objTypeDetail.Update();
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Unlike the review and inspection methods, the type-level access group here is created by
		/// an event sent to the hearing template applet, named by a literal, and that context is
		/// built up front. The detail-level context is built lazily, with its own Hashtable.
		/// </summary>
		private Result ManageHearingAccessGroup(IApplicationType objCloneAppType)
		{
			Result result = Result.Success;
            IPlanHearingType objType = null;
            IHearingDetailType objTypeDetail = null;
			Hashtable ht = new Hashtable();
			VisualContext hearingTypeCtx= new VisualContext(VContext.SourceID, VContext.Page, ht,
				null,  "Welririx.CDR.Planning.HearingTemplateApplet", VContext.Data, null);

			VisualContext theCtx = null;

            foreach (IPlanHearingType theitem in objCloneAppType.HearingTypes)
			{
				if (result.IsSuccess == false) break;
				objType = theitem;

				result += VisualApplet.CallEventProc(hearingTypeCtx, "CreateHearingTypeAccessGroup", null, new object[]{objType});

				if (result.IsSuccess && objType.HearingDetailTypes.Count>0)
				{
					foreach(IHearingDetailType iDetailType  in objType.HearingDetailTypes)
					{
						if (result.IsSuccess == false) break;

						// The context is built inside the inner loop on the first detail item. It
						// then lives for the rest of the method and serves every hearing type.
						if (theCtx==null)
						{
							Hashtable ht2 = new Hashtable();
							theCtx = new VisualContext(VContext.SourceID, VContext.Page, ht2,
								null,  HearingDetailAppletMoniker, VContext.Data, null);
						}

						objTypeDetail = iDetailType;
						result += VisualApplet.CallEventProc(theCtx, "CreateHearingDetailTypeAccessGroup", null, new object[]{objTypeDetail});
						if (result.IsSuccess == true) result += objTypeDetail.Update();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Fee types get only a type-level access group through CreateFeeTypeAccessGroup, with no
		/// detail-type pass. The loop stops at the first failure.
		/// </summary>
		private Result ManageFeeTypeAccessGroup(IApplicationType objCloneAppType)
		{
			Result result = Result.Success;
			IFeeType objType = null;
			foreach (IFeeType theitem in objCloneAppType.FeeTypes)
			{
				if (result.IsSuccess == false) break;
				objType = theitem;
				result += CreateFeeTypeAccessGroup(ref objType);
			}
			return result;
		}

		/// <summary>
		/// Prepares a blank application type for the Add page and opens it in a modal window. If a
		/// component is already cached under m_AppTypeCompId, it is cleared and reused. Otherwise a
		/// new one is created for the current user. Exceptions are shown in an error box, and the
		/// Result at that point is returned.
		/// </summary>
		public Result OnCreateApplicationType()
		{
			Result result  = Result.Success;

			try
			{
				IApplicationType appType = (IApplicationType) CompList.GetByID(m_AppTypeCompId);
				if (appType!=null)
				{
					appType.Clear();
				}
				else
				{
					appType = (IApplicationType)Welririx.Core.ServerApplication.NewComponent
						(ApplicationTypeMoniker, null, CurrentUser);
				}

				if (appType!=null)
				{
					// Both the reused component and a new one are registered under
					// m_AppTypeCompId.
					CompList.Add(appType, m_AppTypeCompId);
				}

				//Billing component.
				if (CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					Welririx.Billing.IBillType       objBillType	= (Welririx.Billing.IBillType) CompList.GetByID(m_BillTypeCompId);
					
					if(objBillType!=null)
					{
						objBillType.Clear();
					}
				}

				appType.DynamicPORTALDisplayLevel = DPLevel.GeneralPublic;
		
				// The page name and the Add mode are saved in state before the modal page is
				// opened with Mode=Add in its query string.
				SaveStateValue("CurrentPage", "PlanApplicationTypeData.aspx");
				SaveStateValue("CurrentMode",ApplicationPageMode.Add);
                // The window size is given as 635 and 726, and its return value becomes the
                // method's Result.
                result = base.OpenModalWindow(PagePath + "/PlanApplicationTypeData.aspx?Mode=Add", 635, 726, "Application Type");
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}

			return result;

		}

		/// <summary>
		/// Returns true when nodeKey has at least one sub-category or, failing that, at least one
		/// application type. Application types are queried only when the sub-category load finds
		/// nothing. A load counts as finding data only if it IsSuccess and is not NoDataFound.
		/// Failure to create a collection throws rather than showing a message, so callers' catch
		/// blocks handle it.
		/// </summary>
		private bool CategoryHasChildNodes(int nodeKey)
		{
			bool hasChildNodes = false;

			IApplicationTypeCategoryCollection categories = (IApplicationTypeCategoryCollection)
				NewComponent("Welririx.CDR.Planning.ApplicationTypeCategoryCollection", CurrentUser);

			if (categories == null)
				throw new Exception("Failed to create ApplicationTypeCategoryCollection component.");

			categories.ParentCategory = nodeKey;

			Result loadResult = categories.Load();

			if (loadResult.IsSuccess && loadResult != Result.NoDataFound)
			{
				hasChildNodes = true;
			}
			else
			{
				IApplicationTypeCollection appTypes = (IApplicationTypeCollection)
					NewComponent("Welririx.CDR.Planning.ApplicationTypeCollection", CurrentUser);

				if (appTypes == null)
					throw new Exception("Failed to create ApplicationTypeCollection component.");

				appTypes.ApplicationTypeCategory = nodeKey;

				loadResult = appTypes.Load();

				if (loadResult.IsSuccess && loadResult != Result.NoDataFound)
				{
					hasChildNodes = true;
				}
			}

			return hasChildNodes;
		}

		/// <summary>
		/// Loads the application types of category key and, for each one that loads, queues a tree
		/// node and its context menu under nodeID. For example, key 42 gives the node id
		/// "TYPE_42@AT" with the text "name - description". A type that fails to load is skipped,
		/// but the returned Result is that of the last Load. If the collection cannot be created, a
		/// message box is shown and Success is returned.
		/// </summary>
		private Result AddAppTypeNodes(int key, string nodeID)
		{
			//Get all application types of the category
			Result result = Result.Success;

			try
			{
				IApplicationTypeCollection appTypes = (IApplicationTypeCollection)
					NewComponent("Welririx.CDR.Planning.ApplicationTypeCollection", CurrentUser);

				if (appTypes == null)
				{
					OpenMessageBox("Failed to create ApplicationTypeCollection component.");
					return result;
				}

				appTypes.ApplicationTypeCategory = key;

				result = appTypes.Load();

				if (result.IsSuccess && result != Result.NoDataFound)
				{
					foreach (IApplicationType appType in appTypes)
					{
						result = appType.Load();

						if (result.IsSuccess)
						{
							string appTypeName = appType.ApplicationType;
							int appTypeKey = appType.ApplicationTypeKey;

							MenuCommandCollection colCmds = new MenuCommandCollection();

							AddPopupMenuCommand(ref colCmds, "Open Application Type", "OnOpenApplicationType", 
								EditApplicationTypeAccessID);

							// The clone entry's text ends with the type's name, so each node's
							// menu is unique to its type.
							AddPopupMenuCommand(ref colCmds, CloneApplicationTypeDisplayText + appType.ApplicationType, CloneApplicationTypeHandler, 
								CreateApplicationTypeAccessID);

							AddPopupMenuCommand(ref colCmds, ChangeCategoryDisplayText, ChangeApplicationTypeCategoryHandler, 
								EditApplicationTypeAccessID);

							// Delete is gated by the literal access id 1727, while the other
							// entries use named access-id properties.
							AddPopupMenuCommand(ref colCmds, "Delete Application Type", "OnDeleteApplicationType", 1727);

							// The menu command and the tree node must use the same "TYPE_<key>@AT"
							// id for the menu to belong to that node.
							CmdAddTreeContextMenuCommands popupCommand = new
								CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, "TYPE_" + appTypeKey + "@AT", 
								true, colCmds); 

							TreeNodeWeb theNode = new TreeNodeWeb("TYPE_" + appTypeKey + "@AT",
								appTypeName + " - " + appType.Description);

							theNode.IconUrl = "page";
	
							// The node is queued before its menu. Both commands name
							// m_PROCESSMANAGER_TREE_ID and the same node id.
							Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, theNode, true));
							Page.AddCommand(popupCommand);
						}
					}
				}

				return result;
			}

			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
		}

		private Result AddAppCategoryNodes(int key, string nodeID)
		{
			//Get all child categories for the opened project category (2nd and deeper levels)
			Result result = Result.Success;

			try
			{
				IApplicationTypeCategoryCollection categories = (IApplicationTypeCategoryCollection)
					NewComponent("Welririx.CDR.Planning.ApplicationTypeCategoryCollection", CurrentUser);

				if (categories == null)
				{
					OpenMessageBox("Failed to create ApplicationTypeCategoryCollection component.");
					return result;
				}

				categories.ParentCategory = key;

				result = categories.Load();

				if (result.IsSuccess && result != Result.NoDataFound)
				{
					foreach (IApplicationTypeCategory appTypeCategory in categories)
					{
						result = appTypeCategory.Load();

						if (result.IsSuccess)
						{
							int appTypeCategoryKey = appTypeCategory.ApplicationTypeCategoryKey;
							string categoryName = appTypeCategory.CategoryName;

							MenuCommandCollection colCmds = new MenuCommandCollection();

							AddPopupMenuCommand(ref colCmds, "Create Application Type", "OnCreateApplicationType",
								CreateApplicationTypeAccessID);
							AddPopupMenuCommand(ref colCmds, "Create Category", "OnAddCategory", 1729);
							AddPopupMenuCommand(ref colCmds, "Rename Category", "OnUpdateCategory", 1730);
							AddPopupMenuCommand(ref colCmds, "Delete Category", "OnDeleteCategory", 1731);


							//create the popup-submenu
							CmdAddTreeContextMenuCommands popupCommand = new
								CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, appTypeCategoryKey.ToString() + "@AT", 
								true, colCmds); 

							TreeNodeWeb theNode = new TreeNodeWeb(appTypeCategoryKey.ToString() + "@AT", categoryName);

							theNode.IconUrl = "folder";
							theNode.IsSortedByText = true; // this makes the dynamic populating tree node sort its elements

							Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, theNode, true));
							Page.AddCommand(popupCommand);

							// Categories with no sub-categories and no application types are
							// closed with CmdNoMoreTreeNodes, so the tree offers no further
							// expansion for them.
							if (!CategoryHasChildNodes(appTypeCategoryKey))
							{
								Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, appTypeCategoryKey.ToString() + "@AT"));
							}
						}
						else
						{
							return result;
						}
					}
				}

				return result;
			}

			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
		}

		/// <summary>
		/// Sub-category nodes are queued first. Application-type nodes follow under the same nodeID
		/// only if that step's Result IsSuccess, and their Result is then returned.
		/// </summary>
		private Result PopulateApplicationCategory(int key, string nodeID)
		{
			Result result = Result.Success;

			try
			{
				result = AddAppCategoryNodes(key, nodeID);

				if (result.IsSuccess)
				{
					return AddAppTypeNodes(key, nodeID);				
				}

				return result;
			}

			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
		}

		/// <summary>
		/// Queues a leaf "Conditions" node under nodeID, but only for users with access 1735. When
		/// dProcStateKey is 1, the id is "CCAT_" plus nodeID without its first four characters, so
		/// nodeID "XXXX12@AT" gives "CCAT_12@AT". That branch needs nodeID to be at least four
		/// characters long, otherwise Substring throws and the catch shows an error box. For other
		/// states, application type 42 and state 3 give "PSC_42@PS3".
		/// </summary>
		private Result AddConditionCategoryNode(int dApTypeKey, int dProcStateKey, string nodeID)
		{
			Result result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess(1735))
				{
					if (dProcStateKey == 1)
					{
						TreeNodeWeb treeNode = new TreeNodeWeb("CCAT_" + nodeID.Substring(4), "Conditions");
						treeNode.IconUrl = "none";

						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNode, true));

						// Each node is closed with CmdNoMoreTreeNodes right after it is added, so
						// it never expands.
						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "CCAT_" + nodeID.Substring(4)));
					}
					else
					{
						string theNodeId = "PSC_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();

						TreeNodeWeb treeNode = new TreeNodeWeb(theNodeId, "Conditions");
						treeNode.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNode, true));

						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, theNodeId));
					}
				}
								
				return result;
			}

			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
		}

		/// <summary>
		/// Follows the condition-node pattern with access 1743 and "PCAT_". The per-state id has no
		/// "PS" after the "@": application type 42 and state 3 give "PSR_42@3", so any code that
		/// parses these ids must handle this form.
		/// </summary>
		private Result AddPlanReviewCategoryNode(int dApTypeKey, int dProcStateKey, string nodeID)
		{
			Result result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess(1743))
				{
					if (dProcStateKey == 1)
					{
						TreeNodeWeb treeNode = new TreeNodeWeb("PCAT_" + nodeID.Substring(4), "Reviews");
						treeNode.IconUrl = "none";

						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNode, true));

						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "PCAT_" + nodeID.Substring(4)));
					}
					else
					{
						string theNodeId = "PSR_" + dApTypeKey.ToString() + "@" + dProcStateKey.ToString();

						TreeNodeWeb treeNode = new TreeNodeWeb(theNodeId, "Reviews");
						treeNode.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNode, true));

						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, theNodeId));
					}
				}

				return result;
			}

			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
		}

		/// <summary>
		/// Follows the condition-node pattern with access 1739 and "ICAT_". Application type 42 and
		/// state 3 give "PSI_42@PS3".
		/// </summary>
		private Result AddInspectionCategoryNode(int dApTypeKey, int dProcStateKey, string nodeID)
		{
			Result result = Result.Success;

			try
			{
				if (CurrentUser.HasAccess(1739))
				{
					if (dProcStateKey == 1)
					{
						TreeNodeWeb treeNode = new TreeNodeWeb("ICAT_" + nodeID.Substring(4), "Inspections");
						treeNode.IconUrl = "none";

						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNode, true));

						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, "ICAT_" + nodeID.Substring(4)));
					}
					else
					{
						// The per-state inspection id uses the same "@PS" form as the condition
						// id, unlike the review id.
						string theNodeId = "PSI_" + dApTypeKey.ToString() + "@PS" + dProcStateKey.ToString();

						TreeNodeWeb treeNode = new TreeNodeWeb(theNodeId, "Inspections");
						treeNode.IconUrl = "none";
						Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, treeNode, true));

						Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, theNodeId));
					}
				}

				return result;
			}

			catch (Exception e)
			{
				OpenErrorBox(e);
				return result;
			}
		}
	}
}
