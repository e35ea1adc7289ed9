using System;
using System.Collections;
using System.Data;
using System.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.Core.Business;
using Welririx.CDR;
using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanProcessManagerApplet.
	/// </summary>
	public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
	{
		#region Type grids and fee formula popups

		/// <summary>
		/// Acts on the tree's current action node, not on nodeID, which is passed on only for
		/// "CSCAT_" nodes. Returns true once a known prefix is handled, even if a component could
		/// not be created or loaded. Returns false when there is no tree state, when the prefix is
		/// unknown, or when an exception is caught.
		/// </summary>
		public bool LoadApplicationTypes(string nodeID)
		{
			//	For use with tree. Validate node ID before actually doing anything.
			bool bRetVal = false;

			try
			{
				TreeSelectionState tsCurrent = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tsCurrent == null)
				{
					return bRetVal;
				}
				
				string sId = tsCurrent.ActionNodeId;

				// A null action node means no type category is chosen, so the application types
				// grid is shown instead.
				if (sId != null)
				{
					IApplicationType applType = (IApplicationType) CompList.GetByID(m_AppTypeCompId);

					if (sId.StartsWith("PCAT_"))
					{
						IReviewTypeCollection reviewTypes = (IReviewTypeCollection) CompList.GetByID(m_ReviewTypeCollCompId);
						// Reuses the registered collection after clearing it, or else creates one
						// and registers it under m_ReviewTypeCollCompId, so later steps find it
						// under that id.
						if (reviewTypes != null)
							reviewTypes.Clear();
						else
						{
							reviewTypes = (IReviewTypeCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeCollection", null, this.CurrentUser);
							CompList.Add(reviewTypes, m_ReviewTypeCollCompId);
						}

						if (reviewTypes != null)
						{
							SaveStateValue("PROCESSSTATE", "Reviews");
							// The key sits between the five-character prefix and the last "@AT":
							// "PCAT_12@AT" gives 12. Without "@AT" the length is negative,
							// Substring throws, and the catch below reports it with false
							// returned.
							int appType = int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
							reviewTypes.ApplicationType = appType;
							applType.ApplicationTypeKey = appType;
							reviewTypes.Load();
							CompList.Add(reviewTypes, m_ReviewTypeCollCompId);
							SwapView("uccTypes", PagePath + "/PlanReviewTypesGridAddOn.ascx");
						}
						else
						{
							OpenMessageBox("Failed to create ReviewTypeCollection component.");
						}

						bRetVal = true;
					}
					else if (sId.StartsWith("CCAT_"))
					{
						IConditionTypeCollection conditionTypes = (IConditionTypeCollection) CompList.GetByID(m_ConditionTypeCollCompId);
						if (conditionTypes != null)
							conditionTypes.Clear();
						else
						{
							conditionTypes = (IConditionTypeCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionTypeCollection", null, this.CurrentUser);
							CompList.Add(conditionTypes, m_ConditionTypeCollCompId);
						}

						if (conditionTypes != null)
						{
							SaveStateValue("PROCESSSTATE", "Conditions");
							int appType = int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
							conditionTypes.ApplicationType = appType;
							applType.ApplicationTypeKey = appType;

							conditionTypes.Load();
							CompList.Add(conditionTypes, m_ConditionTypeCollCompId);
							SwapView("uccTypes", PagePath + "/PlanConditionTypesGridAddOn.ascx");
						}
						else
						{
							OpenMessageBox("Failed to create ConditionTypeCollection component.");
						}

						bRetVal = true;
					}
					else if (sId.StartsWith("PF_"))
					{
						// The format is "PF_<process state>*<application type>@...": "PF_4*12@X"
						// gives process state 4 and application type 12. The first "*" and the
						// first "@" are used.
						int nProcessState = int.Parse(sId.Substring(3, sId.IndexOf("*") - 3));
						int nApplTypeStart = sId.IndexOf("*") + 1;
						int nApplType = int.Parse(sId.Substring(nApplTypeStart, sId.IndexOf("@") - nApplTypeStart));
						
						applType.ApplicationTypeKey = nApplType;
						applType.Load();
						// The process state is set before FeeTypes.Load so the load sees it.
						applType.FeeTypes.AddOnProcessState = nProcessState;
						applType.FeeTypes.Load();
					
						SwapView("uccTypes", PagePath + "/PlanFeeTypesGrid.ascx");
						bRetVal = true;
					}
					else if (sId.StartsWith("AF_"))
					{
						applType.Clear();
						// Reads up to the first "@", unlike the category branches, which use the
						// last "@AT": "AF_12@X" gives 12.
						applType.ApplicationTypeKey = int.Parse(tsCurrent.ActionNodeId.Substring(3, tsCurrent.ActionNodeId.IndexOf("@") - 3));
						applType.Load();

						SwapView("uccTypes", PagePath + "/PlanFeeTypesGridAddOn.ascx");
						bRetVal = true;
					}
					else if (sId.StartsWith("SCAT_"))
					{
						applType.Clear();
						applType.ApplicationTypeKey =int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
						applType.Load();
						CompList.Add(applType, m_ApplTypeCompId);
						
						SwapView("uccTypes", PagePath + "/PlanStatusCodesGrid.ascx");
						bRetVal = true;
					}
					else if (sId.StartsWith("VCAT_"))
					{
						IInspectionTypeCodeViolationGroupCollection inspCVGroups = (IInspectionTypeCodeViolationGroupCollection) CompList.GetByID(m_InspTypeCVGroupCollId);
						IInspectionTypeCodeViolationGroup inspCVGroup = (IInspectionTypeCodeViolationGroup) CompList.GetByID(m_InspTypeCVGroupId);
						if (inspCVGroup != null)
							inspCVGroup.Clear();
						else
						{
							inspCVGroup = (IInspectionTypeCodeViolationGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroup", null, this.CurrentUser);
							CompList.Add(inspCVGroup, m_InspTypeCVGroupId);
						}

						if (inspCVGroups != null)
							inspCVGroups.Clear();
						else
						{
							inspCVGroups = (IInspectionTypeCodeViolationGroupCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroupCollection", null, this.CurrentUser);
							CompList.Add(inspCVGroups, m_InspTypeCVGroupCollId);
						}

						if (inspCVGroups != null)
						{
							SaveStateValue("PROCESSSTATE", "InspectionTypeCodeViolationGroups");
							int nAppTypeKey = int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
							// Kept in state under "AppTypeKey" as well as being passed to the
							// collection.
							SaveStateValue("AppTypeKey", nAppTypeKey);
							inspCVGroups.LoadByAppType(nAppTypeKey);
							applType.ApplicationTypeKey = nAppTypeKey;
							CompList.Add(inspCVGroups, m_InspTypeCVGroupCollId);
							SwapView("uccTypes", PagePath + "/PlanInspectionTypeCodeViolationGrid.ascx");
						}
						else
						{
							OpenMessageBox("Failed to create InspectionTypeCodeViolationGroupCollection component.");
						}

						bRetVal = true;
					}
					else if (sId.StartsWith("ICAT_"))
					{
						IInspectionTypeCollection inspTypes = (IInspectionTypeCollection) CompList.GetByID(m_InspTypeCollCompId);
						if (inspTypes != null)
							inspTypes.Clear();
						else
						{
							inspTypes = (IInspectionTypeCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeCollection", null, this.CurrentUser);
							CompList.Add(inspTypes, m_InspTypeCollCompId);
						}

						if (inspTypes != null)
						{
							SaveStateValue("PROCESSSTATE", "Inspections");
							int appType = int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
							inspTypes.ApplicationType = appType;
							applType.ApplicationTypeKey = appType;
							inspTypes.Load();
							SwapView("uccTypes", PagePath + "/PlanInspectionTypesGridAddOn.ascx");
						}
						else
						{
							OpenMessageBox("Failed to create InspectionTypeCollection component.");
						}

						bRetVal = true;
					}
					else if (sId.StartsWith("RCAT_"))
					{
						IReviewTypeCodeViolationGroupCollection reviewCVGroups = (IReviewTypeCodeViolationGroupCollection) CompList.GetByID(m_ReviewTypeCVGroupCollId);
						IReviewTypeCodeViolationGroup reviewCVGroup = (IReviewTypeCodeViolationGroup) CompList.GetByID(m_ReviewTypeCVGroupId);
						if (reviewCVGroup != null)
							reviewCVGroup.Clear();
						else
						{
							reviewCVGroup = (IReviewTypeCodeViolationGroup) ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroup", null, this.CurrentUser);
							CompList.Add(reviewCVGroup, m_ReviewTypeCVGroupId);
						}

						if (reviewCVGroups != null)
							reviewCVGroups.Clear();
						else
						{
							reviewCVGroups = (IReviewTypeCodeViolationGroupCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroupCollection", null, this.CurrentUser);
							CompList.Add(reviewCVGroups, m_ReviewTypeCVGroupCollId);
						}

						if (reviewCVGroups != null)
						{
							SaveStateValue("PROCESSSTATE", "ReviewTypeCodeViolationGroups");
							int nAppTypeKey = int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
							SaveStateValue("AppTypeKey", nAppTypeKey);
							reviewCVGroups.LoadByAppType(nAppTypeKey);
							applType.ApplicationTypeKey = nAppTypeKey;
							CompList.Add(reviewCVGroups, m_ReviewTypeCVGroupCollId);
							SwapView("uccTypes", PagePath + "/PlanReviewTypeCodeViolationGrid.ascx");
						}
						else
						{
							OpenMessageBox("Failed to create ReviewTypeCodeViolationGroupCollection component.");
						}

						bRetVal = true;
					
					}
					else if (sId.StartsWith("HCAT_"))
					{
						IPlanHearingTypeCollection hearingTypes = (IPlanHearingTypeCollection) CompList.GetByID(m_HEARINGTYPECOL);
						if (hearingTypes != null)
							hearingTypes.Clear();
						else
						{
							hearingTypes = (IPlanHearingTypeCollection) ServerApplication.NewComponent("Welririx.CDR.Planning.PlanHearingTypeCollection", null, this.CurrentUser);
							if (hearingTypes != null)
							{
								CompList.Add(hearingTypes, m_HEARINGTYPECOL);
							}
						}

						if (hearingTypes != null)
						{
							int appType = int.Parse(sId.Substring(5, sId.LastIndexOf("@AT") - 5));
							SaveStateValue("HearingApplicationTypeKey", appType);
							hearingTypes.ApplicationType = appType;
							applType.ApplicationTypeKey = appType;
							Result loadResult = hearingTypes.Load();
							// The grid is swapped in only when the load succeeds. A failed load
							// shows a message, but the method still returns true.
							if (loadResult.IsSuccess)
							{
								SaveStateValue("CurrentGrid",  m_HEARINGTYPE_ADDON_GRID_ID);
								SwapView("uccTypes", PagePath + "/HearingTemplateListAddOn.ascx");
							}
							else
								OpenMessageBox("Failed to load the hearing types.");
						}	
						else
						{
							OpenMessageBox("Failed to load PlanHearingTypeCollection component.");
						}

						bRetVal = true;
					}
					else if (sId.StartsWith("CSCAT_"))
					{
						// bRetVal comes from LoadConstraintsGrid's out parameter rather than being
						// set to true here.
						LoadConstraintsGrid(nodeID, true, out bRetVal);
					}
				}
				else
				{
					SwapView("uccTypes", PagePath + "/PlanApplicationTypesGrid.ascx");
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return bRetVal;
		}

		/// <summary>
		/// Event fired as a result of one sibling applet calling a method in another.
		/// </summary>
		/// <param name="val">The passed argument(s), should contain the grids state</param>
		/// <returns></returns>
		public Result FeeConditionFormulaPopupClosed(params object[] val)
		{
			//This method receives the GridState of the grid from the formula popup. The GridState object
			//is the only object in the 'val' array.
			string dispBox = "";
			IFeeType feeType = (IFeeType) CompList.GetByID(m_FeeType);
			// The source control id is read once and removed, so a later popup cannot pick up a
			// stale target.
			if(VContext.Session[SessionPopupSource] != null)
			{
				dispBox = (string) VContext.Session[SessionPopupSource];				
				VContext.Session.Remove(SessionPopupSource);
			}
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState grid = val[0] as GridState;
				if (grid != null && grid.SelectedKey != null)
				{
					// A non-numeric key throws here; this handler has no catch.
					int selectedKey = int.Parse(grid.SelectedKey.ToString());
					// Keys of 1 or below mean the default handler and leave the formula unchanged,
					// though the display box is still updated below.
					if (selectedKey > 1 && feeType != null)//not the defaultHandlerKey
					{
						feeType.AddOnConditionFormula.HandlerKey = selectedKey;
					}
					// Expects at least one selected row with a "dispName" cell.
					if (dispBox != null)
						return SetControlValue(dispBox, grid.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}

			return Result.Success;
		}

		public Result OnFeeConditionFormulaPopup()
		{
			Result res = Result.Success;
			// Remembers which control opened the popup; the closed handler writes the chosen name
			// back to it.
			VContext.Session[SessionPopupSource ] = VContext.SourceID;;
			// The popup applet reads these arguments by position. This array leads with true and
			// carries -1 after the event id, which the quantity and value popups omit, so entries
			// cannot be copied between the arrays unchanged.
			res = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(this.FeeConditionFormulaPopupClosed), 
				//specialize what grid will be retrieved from the event handler. e.g. GetByValidity or Active valid event handlers only
				new object[]{
								true, 
								"Welririx.CDR.Planning.PlanningApplication", //Object Constraints	
								"AddOnCondition",//The event ID to fetch - corresponds to tableproperty.id column.
								-1,
								"Formula Popup",
								1882,
								1883,
								1884});
			return res;
		}

		public Result OnFeeQtyCalcIDPopup()
		{
			Result res = Result.Success;
			VContext.Session[SessionPopupSource ] = VContext.SourceID;;
			// Uses the same popup applet and closed handler as the value popup. Only the event id
			// and the trailing arguments differ, and the handler tells the two apart by the source
			// control id.
			res = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(this.FeeSetupCalcIDPopupClosed), 
				//specialize what grid will be retrieved from the event handler. e.g. GetByValidity or Active valid event handlers only
				new object[]{
								"Welririx.CDR.Planning.PlanningApplication", //Object Constraints	
								"CalcQuantity",//The event ID to fetch - corresponds to tableproperty.id column.
								"Formula Popup",
								1886,
								1887,
								1888});			
			return res;
		}
		/// <summary>
		/// Event fired as a result of one sibling applet calling a method in another.
		/// </summary>
		/// <param name="val">The passed argument(s), should contain the grids state</param>
		/// <returns></returns>
		public Result FeeSetupCalcIDPopupClosed(params object[] val)
		{
			//This method receives the GridState of the grid from the formula popup. The GridState object
			//is the only object in the 'val' array.
			string dispBox = "";
			IFeeType feeType = (IFeeType) CompList.GetByID(m_FeeType);
			if(VContext.Session[SessionPopupSource] != null)
			{
				dispBox = (string) VContext.Session[SessionPopupSource];				
				VContext.Session.Remove(SessionPopupSource);
			}
			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState grid = val[0] as GridState;
				if (grid != null && grid.SelectedKey != null)
				{
					int selectedKey = int.Parse(grid.SelectedKey.ToString());
					// Keys of 1 or below leave every formula unchanged; the display box is still
					// updated.
					if (selectedKey > 1)//not the defaultHandlerKey
					{
						if (feeType != null)
						{
							// The source control id's suffix picks the formula. An id ending in
							// "QtyCalcID" sets the quantity formula, one ending in "BalanceCalcID"
							// sets the minimum balance formula, and any other id sets the value
							// formula.
							if (dispBox.EndsWith("QtyCalcID"))
							{
								feeType.QuantityFormula.HandlerKey = selectedKey;
							}
							else if (dispBox.EndsWith("BalanceCalcID"))
							{
								feeType.MinimumBalanceFormula.HandlerKey = selectedKey;
							}
							else
							{
								feeType.ValueFormula.HandlerKey = selectedKey;
							}

						}
					}
					if (dispBox != null)
						return SetControlValue(dispBox, grid.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}

			return Result.Success;
		}
		public Result OnFeeValueCalcIDPopup()
		{
			Result res = Result.Success;
			VContext.Session[SessionPopupSource ] = VContext.SourceID;;			
			res = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
				new Welririx.UI.Web.Events.EventDelegate(this.FeeSetupCalcIDPopupClosed), 
				//specialize what grid will be retrieved from the event handler. e.g. GetByValidity or Active valid event handlers only
				new object[]{
								"Welririx.CDR.Planning.PlanningApplication", //Object Constraints	
								"CalcValue",//The event ID to fetch - corresponds to tableproperty.id column.
								"Formula Popup",
								1890,
								1891,
								1892});

			return res;
		}
		
		#endregion Type grids and fee formula popups

		/// <summary>
		/// Called from JavaScript when the user selects an option from the quantity drop
		///		down.
		/// </summary>
		public void OnFeeQtySelect()
		{
			string key = null;
			string val = null;

			IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();
			if (ide != null)
			{
				while(ide.MoveNext ())
				{
					key = ide.Key.ToString();

					// Only the first control whose id ends in "ddbFeeQty" counts. The loop stops
					// there whatever its value, and values other than the two below leave the
					// current view in place.
					if (key.EndsWith("ddbFeeQty"))
					{
						val = ide.Value.ToString();

						if(val.CompareTo ("QtyDecimalValue") == 0)
						{
							this.SwapView ("uccQtySwap", PagePath + "/PlanFeeSetupQty.ascx"); 
							break;
						}
						else if (val.CompareTo ("QtyCalculationID") == 0)
						{
							this.SwapView ("uccQtySwap", PagePath + "/PlanFeeSetupQtyCalcID.ascx"); 
							break;
						}
						else
							break;
					}
				}
			}
		}

		/// <summary>
		/// Called from JavaScript when the user selects an option from the value drop down.
		/// </summary>
		public void OnFeeValueSelect()
		{
			string key = null;
			string val = null;

			IDictionaryEnumerator ide = this.VContext.ControlValues.GetEnumerator();
			if (ide != null)
			{
				while(ide.MoveNext ())
				{
					key = ide.Key.ToString();

					// Follows the same rule as OnFeeQtySelect, for ids ending in "ddbFeeValue".
					if (key.EndsWith("ddbFeeValue"))
					{
						val = ide.Value.ToString();

						if(val.CompareTo ("ValDecimalValue") == 0)
						{
							this.SwapView ("uccValueSwap", PagePath + "/PlanFeeSetupValue.ascx"); 
							break;
						}
						else if (val.CompareTo ("ValCalculationID") == 0)
						{
							this.SwapView ("uccValueSwap", PagePath + "/PlanFeeSetupValueCalcID.ascx"); 
							break;
						}
						else
							break;
					}
				}
			}
		}


		/// <summary>
		/// Loads the Fee Schedule nodes
		/// </summary>
		/// <param name="NodeId"></param>
		/// <returns></returns>
		private Result LoadFeeSchedules(string  NodeId)
		{
			Result retValue = Result.Success;

			return retValue;

		}
		/// <summary>
		/// True only when fee types exist for the group. NoDataFound is tested separately from
		/// IsSuccess, so an empty load gives false, as do a failed load and any exception.
		/// </summary>
		private bool CheckFeeNodes(string sGroupCode)
		{
			bool bRetVal = false;
			Result eResult = Result.Success;
			try
			{
				IFeeTypeCollection feeTypes = (IFeeTypeCollection) NewComponent("Welririx.CDR.Planning.FeeTypeCollection", CurrentUser);
				if (feeTypes == null)
				{
					OpenMessageBox("Failed to create FeeTypeCollection component.");
					return bRetVal;
				}
				// Accepts either a bare group code or a tree node id: "ABC@FS" and "ABC" both give
				// "ABC".
				feeTypes.FeeGroup = sGroupCode.Replace("@FS", "");
				eResult = feeTypes.Load ();

				if(eResult.IsSuccess  && eResult != Result.NoDataFound)
				{
					bRetVal = true;
				}	
			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}
			return bRetVal;
		}

		private void AddFeeGroupTreeCommands(string strGroup, string sNodeId)
		{
			// Group node ids are the code plus "@FS"; CheckFeeNodes strips that suffix again.
			bool bHasSubNodes = CheckFeeNodes(sNodeId);
			MenuCommandCollection mccNode = new MenuCommandCollection();
			AddPopupMenuCommand(ref mccNode, "Create a Fee Group", "OnAddFeeGroup", ResourceID.AESS_ADD_FEE_GROUP_MENU_TEXT);
			AddPopupMenuCommand(ref mccNode, "Open Fee Group", "OnUpdateFeeGroup", ResourceID.AESS_OPEN_FEE_GROUP_MENU_TEXT);
			AddPopupMenuCommand(ref mccNode, "Delete Fee Group", "OnDeleteFeeGroup", ResourceID.AESS_DELETE_FEE_GROUP_MENU_TEXT);
			
			// Rename is offered only to groups that have no fee types.
			if (!bHasSubNodes)
			{
				AddPopupMenuCommand(ref mccNode, "Rename Fee Group", "OnUpdateFeeGroup", ResourceID.AESS_OPEN_FEE_GROUP_MENU_TEXT);
				AddPopupMenuCommand(ref mccNode, "Create a Fee Type", "OnAddFeeType",  ResourceID.AESS_ADD_FEE_GROUP_MENU_TEXT);
			}
			else
				AddPopupMenuCommand(ref mccNode, "Create a Fee Type", "OnAddFeeType",  ResourceID.AESS_ADD_FEE_TYPE_MENU_TEXT);

			CmdAddTreeContextMenuCommands context = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, sNodeId + "@FS", true, mccNode);
			
			TreeNodeWeb tn = new TreeNodeWeb(sNodeId + "@FS", strGroup);
			tn.IconUrl = "none";
			
			// Groups always go under the fee schedules node, whichever node was expanded. The menu
			// and the end marker are queued after the node they refer to.
			this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, m_FEESCHEDULES_ID, tn, true));
			this.Page.AddCommand(context);
			// A group without fee types is marked with CmdNoMoreTreeNodes so no children are
			// expected for it.
			if (!bHasSubNodes)
				this.Page.AddCommand( new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sNodeId + "@FS"));
		}

		/// <summary>
		/// Fee type nodes use the key as their id, hang under the given group node id, and are
		/// always marked as having no more children.
		/// </summary>
		private void AddFeeTypeTreeCommands(string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
		{
			string sFeeTypeKey = nFeeTypeKey.ToString();
			MenuCommandCollection mccFeeType = new MenuCommandCollection();
			AddPopupMenuCommand(ref mccFeeType, "Open Fee Type", "OnUpdateFeeType", ResourceID.AESS_OPEN_FEE_TYPE_MENU_TEXT);
			AddPopupMenuCommand(ref mccFeeType, "Delete Fee Type", "OnDeleteFeeType", ResourceID.AESS_DELETE_FEE_TYPE_MENU_TEXT);
			CmdAddTreeContextMenuCommands FeeTypecontext = new CmdAddTreeContextMenuCommands(m_PROCESSMANAGER_TREE_ID, sFeeTypeKey, true, mccFeeType);
			TreeNodeWeb FeeTypetn = new TreeNodeWeb(sFeeTypeKey, strFeeTypeDesc);
			FeeTypetn.IconUrl = "none";
			this.Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, strGroup, FeeTypetn, true));
			this.Page.AddCommand(FeeTypecontext);
			this.Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, sFeeTypeKey));
		}

		/// <summary>
		/// Retrieve Child Nodes of the Fee Schedules Tree
		/// </summary>
		/// <param name="strNodeId"></param>
		/// <returns></returns>
		private Result GetFeeScheduleChildNodes(string strNodeId )
		{
			Result retValue = Result.Success;

			try
			{
				this.Page.AddCommand(new CmdResetNode(m_PROCESSMANAGER_TREE_ID, strNodeId ));

				IFeeTypeCollection typeCollection = (IFeeTypeCollection) NewComponent("Welririx.CDR.Planning.FeeTypeCollection", CurrentUser);
				if (typeCollection == null)
				{
					OpenMessageBox("Failed to create FeeTypeCollection component.");
					return retValue;
				}

				DataSet feeGroups = null;

				// Takes the text between a three-character prefix and the last "@": "XX_12@AT"
				// gives "12". A missing "@" throws, and the catch reports it.
				string appTypeKey = strNodeId.Substring(3, strNodeId.LastIndexOf("@")- 3);

				//call the FeeGroup.GetFeeGroupsByApplicationType method
				IFeeGroup feeGroup = (IFeeGroup) NewComponent("Welririx.CDR.Planning.FeeGroup");
				if (feeGroup != null)
				{
					retValue = feeGroup.GetFeeGroupsByApplicationType(ref feeGroups, appTypeKey);

					// NoDataFound adds no groups, but the reset above has already been sent, so
					// the node ends up empty.
					if(retValue.IsSuccess && retValue != Result.NoDataFound && feeGroups != null)
					{
						System.Data.DataTable dtFeeGroups = feeGroups.Tables[0];

						foreach(DataRow dr in dtFeeGroups.Rows)
						{
							string strGroupCode = null;
							string strGroup = null;

							// DBNull cells stay null; column 0 is the group code and column 1 its
							// label.
							if (dr[0] != System.DBNull.Value)
								strGroupCode = ((string)dr[0]);
							
							if (dr[1] != System.DBNull.Value)
								strGroup = ((string)dr[1]);
							AddFeeGroupTreeCommands(strGroup, strGroupCode);
						}
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return retValue;
		}

		
		/// <summary>
		/// Checks fees, then fee status checks, then inspection types, stopping at the first use
		/// found or the first failed load. An empty message with a success result means the type is
		/// unused. On failure the message also stays empty, so callers check the result first.
		/// </summary>
		private Result IsFeeTypeInUse(int TypeKey, int ProductFamily, out string message)
		{
			Result rRes =  Result.Success;
			bool bIsInUse = false;
			string Objname = "";

			message = "";

			//Check to see if Fees have been debited against this Fee Type
			Welririx.CDR.IFeeCollection Fees = (Welririx.CDR.IFeeCollection)this.NewComponent("Welririx.CDR.FeeCollection");
			rRes = Fees.LoadByFeeType(TypeKey, ProductFamily);

			// Count is tested even when the load failed.
			if(Fees.Count > 0)
			{
				Objname = LoadLocalString("Fees");
				bIsInUse = true;
			}

			if(rRes.IsSuccess && !bIsInUse)
			{
				//Check to see if Fees Types are attached to any Process State - Fee Status Check objects
				IProcessStateFeeStatusCheckCollection procStatusChecks = NewComponent<IProcessStateFeeStatusCheckCollection>();
				procStatusChecks.FeeType = TypeKey;
				rRes = procStatusChecks.Load();

				if(procStatusChecks.Count > 0)
				{
					Objname = LoadLocalString("FeeStatusChecks");
					bIsInUse = true;
				}
			}

			if(rRes.IsSuccess && !bIsInUse)
			{
				//Check to see if FeeTypes are attached to any Inspection Types
				IInspectionTypeCollection inspectionTypes = NewComponent<IInspectionTypeCollection>();
				// Inspection types are matched by their maximum inspection fee being this fee
				// type.
				inspectionTypes.MaximumInspectionFee = TypeKey;
				rRes = inspectionTypes.Load();

				if(inspectionTypes.Count > 0)
				{
					Objname = LoadLocalString("InspectionTypes");
					bIsInUse = true;
				}

			}
			if(rRes.IsSuccess)
			{
				if(bIsInUse)
				{
					message = this.LoadLocalString("CannotDeleteFeeTypeMessage", Objname);
				}
			}
			return rRes;
		}
		#region Handle Fee Related Commands

		// Delete the currently selected fee type record
		public Result OnDeleteFeeType()
		{
			Result rRes = Result.Success;

			try
			{
				GridState gsChild = (GridState) this.GetControlValueContaining("gridFeeTypes");

				if(gsChild != null && gsChild.DeletedKeys.Count > 0)
				{
					IFeeType feeType = (IFeeType) this.NewComponent("Welririx.CDR.Planning.FeeType");
					if (feeType != null)
					{
						// Only the first deleted key is handled.
						feeType.FeeTypeKey = (int) gsChild.DeletedKeys[0];
						rRes = feeType.LoadByKey();
						if(rRes.IsSuccess && rRes != Result.NoDataFound)
						{
							string strMessage="";

							// The use checks run before the transaction begins, so a type found in
							// use is never deleted.
							rRes = IsFeeTypeInUse(feeType.FeeTypeKey, (int)CDRProductFamily.Planning, out strMessage);

							if(rRes.IsSuccess)
							{
								if(strMessage.Length == 0)
								{
									feeType.BeginTransaction();
									//get appltype, code and fee type key before deleting.
									string appType = feeType.ApplicationType.ApplicationType;
									string strFeeCode = feeType.FeeLibraryType.FeeCode+ " - " +feeType.FeeLibraryType.FeeDescription ;
									int feeTypeKey = feeType.FeeTypeKey;

									rRes = feeType.Delete();
									if(rRes.IsSuccess)
									{
										// The cached application type's list is changed only after
										// the commit, so a rolled-back delete leaves it intact.
										feeType.CommitTransaction();
										//remove fee type from component list.
										IApplicationType appl = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
										if (appl != null)
										{
											foreach (IFeeType f in appl.FeeTypes)
											{
												if (f.FeeTypeKey == feeTypeKey)
												{
													appl.FeeTypes.Remove(f);
													break;
												}
											}
										}


										//check if other fee types of same type and appl type exists.
										bool deleteAccessGrp = true;
										// Access groups are keyed by application type and "code -
										// description", so another fee type with the same pair
										// keeps the group alive.
										foreach (IFeeType f in feeType.ApplicationType.FeeTypes)
										{
											string tempCode = f.FeeLibraryType.FeeCode + " - " + f.FeeLibraryType.FeeDescription ;
											if (tempCode.CompareTo(strFeeCode)==0 
												&& f.FeeTypeKey  != feeTypeKey)
											{
												deleteAccessGrp = false;
											}
										}

										if (deleteAccessGrp )
										{
											//delete the access group object for Fee or Fee with schedule
											String cPath = "CDR/Planning/Application Types/" + appType + "/Fee/" + strFeeCode;
											// GetGroupId can overwrite rRes through its ref
											// parameter.
											int groupId = this.CurrentUser.GetGroupId(cPath, ref rRes);
											// Ids of 1 or below are taken as no group found. The
											// fee type is already deleted, and only a message is
											// shown.
											if (groupId > 1)
											{
												IAccessGroup group = (IAccessGroup)NewComponent("Welririx.Core.AccessControl.AccessGroup");
												// rRes now holds the access group result, and that
												// is what the method returns after a successful
												// delete.
												rRes = group.DeleteAccessGrp(groupId);
											}
											else
											{
												//show message that no access group found to delete
												string msg = LoadLocalString("FeeTypeDeletedNoAccessGroupFound", feeType.FeeCode, feeType.FeeDescription);
												this.OpenMessageBox(msg);
											}
										}


									}
									else
									{
										feeType.RollBackTransaction();

										// A problem happened. Inform every one. Note we are refreshing for both the success and failure. This is necessary
										// to ensure the grid and the data are in sync. The grid has a delete record before it even tries to do it.
										// We could (should) code out the notification here and explicitly remove the row from the grid state.
										// This shortcut of refreshing does hit the DB a little harder, but for anything other than an exceptional 
										// case, this is just noise.
										gsChild.Refresh(true);
									}
								}
								else
								{
									// Inform the user that a problem happened - BOO wrong record type
									OpenMessageBox(strMessage);
									// A problem happened. Inform every one. Note we are refreshing for both the success and failure. This is necessary
									// to ensure the grid and the data are in sync. The grid has a delete record before it even tries to do it.
									// We could (should) code out the notification here and explicitly remove the row from the grid state.
									// This shortcut of refreshing does hit the DB a little harder, but for anything other than an exceptional 
									// case, this is just noise.
									gsChild.Refresh(true);
								}
							}
						}
						else
						{
							// Inform the user that a problem happened - BOO wrong record type
							string stError = LoadLocalString("UnableToLoadFeeType");
							OpenMessageBox(stError);
						}
					}
				}

			}
			catch(Exception ex)
			{
				OpenErrorBox(ex);
			}

			return rRes;
		}
		#endregion Handle Fee Related Commands
	}
}
