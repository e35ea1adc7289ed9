/*
 * Builds the application-type branch of the process manager tree and drives the grids for
 * inspection, review, condition and constraint types. When a node expands,
 * GetApplicationTypesChildNodes reads the action node ID and routes it through
 * PopulateApplicationTypesChildNodes and PopulateApplicationType, which add the Activities and
 * Fees branch and the Milestones branch by sending tree commands to the page. Node IDs carry their
 * own keys: each method strips a fixed-length prefix and parses the text up to an '@' marker, so
 * the method that builds an ID and the one that parses it must agree on its layout. The grid
 * loaders keep their collections in CompList under fixed IDs, clearing and reusing an existing
 * instance before reloading it. OnUpdateConstraint writes edited constraint rows back inside a
 * transaction, cascades the setting to later milestones and then refreshes the constraints grid in
 * place.
 */
namespace Welririx.CDR.Planning {
	using System;
	using System.Data;
	using System.Configuration;
	using System.Collections.Specialized;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Core.Business;
	using Welririx.UI.Web.Controls;
	using Welririx.CDR.CDRCommonApplet;

	public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase {

		/// <summary>
		/// Adds the "Activities and Fees" node under nodeID and then its category children in a
		/// fixed order. Each child step runs only while the previous one succeeded, so the first
		/// failure stops the chain and its result is returned. On an exception the error box is
		/// shown and whatever result was last assigned is returned.
		/// </summary>
		private Result AddActivitiesFeesNode (int key, string nodeID) {
			Result result = Welririx.Core.Result.Success;
			try
			{

				// The first five characters of the parent ID are replaced with "CAF_", e.g.
				// "TYPE_42@AT" becomes "CAF_42@AT"; AddFeesNode recognises this prefix when it
				// builds the fees child ID.
				string newNodeID = "CAF_" + nodeID.Substring(5);
				TreeNodeWeb activities = new TreeNodeWeb(newNodeID, "Activities and Fees");
				activities.IconUrl = "none";
				Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, activities, true));

				if (result.IsSuccess)
				{
					result = AddInspectionCategoryNode(key, 1, newNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddPlanReviewCategoryNode(key, 1, newNodeID);
				}

				//Condition Type
				if (result.IsSuccess)
				{
					result = AddConditionCategoryNode(key, 1, newNodeID);
				}
				if (result.IsSuccess)
				{
					// Unlike the other children, the fees node receives the node type, which it
					// passes on to its four fee-category children.
					result = AddFeesNode(key, newNodeID, DetailsParentNodeType.ApplicationTypeNode);
				}
				if (result.IsSuccess)
				{
					result = AddConstraintsNode(key, 1, newNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddCodeViolationNode(key, 1, newNodeID);
				}

				if (result.IsSuccess)
				{
					result = AddStatusCodeNode(key, newNodeID);
				}

				if (result.IsSuccess)
				{
					result = AddDetailsGroupNode(key, DetailsParentNodeType.ApplicationTypeNode, newNodeID);
				}
				if (result.IsSuccess)
				{
					result = AddHearingTypeNode(key, 1, newNodeID);
				}
				return result;

			} catch (Exception ex) {
				OpenErrorBox (ex);
				return result;
			}
		}

	/// <summary>
	/// Adds the "Milestones" node only when the user has access right 2022; without it nothing is
	/// added and Success is returned. The node ID takes the text between the five-character prefix
	/// and the first '@', e.g. "TYPE_42@AT" gives "IPS_42@PS". The same ID is rebuilt three times
	/// below and must match in each place.
	/// </summary>
	private Result AddProcessStatesNode (int key, string nodeID) {
		Result result = Welririx.Core.Result.Success;
		try {
		IApplicationProcessStateCollection psCollection = null;

		if (this.CurrentUser.HasAccess(2022))
		{	

			TreeNodeWeb processStates = new TreeNodeWeb("IPS_" + nodeID.Substring(5, nodeID.IndexOf("@") - 5) + "@PS", "Milestones");
			processStates.IconUrl = "none";
			Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, processStates, true));

				
			psCollection = (IApplicationProcessStateCollection)NewComponent("Welririx.CDR.Planning.ApplicationProcessStateCollection");
			psCollection.ApplicationType = key;
			// The returned result is whatever Load yields, so a no-data result reaches the caller,
			// which adds it to the activities result.
			result = psCollection.Load();
			// With no milestones stored, the node is marked as having no more children; the
			// context menu is still attached below so a first milestone can be created.
			if (result.IsNoDataFound)
			{
				Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, 
					"IPS_" + nodeID.Substring(5, nodeID.IndexOf("@") - 5) + "@PS"));
			}
			MenuCommandCollection tempMenuCommands = new MenuCommandCollection();

			tempMenuCommands.Add(new MenuCommand("Create a Milestone", "OnCreateProcessState"));
				
			CmdAddTreeContextMenuCommands cmdShowContext = new CmdAddTreeContextMenuCommands(
				m_PROCESSMANAGER_TREE_ID,
				"IPS_" + nodeID.Substring(5, nodeID.IndexOf("@") - 5) + "@PS",
				true, tempMenuCommands
				);
			Page.AddCommand(cmdShowContext);
			
		}

		return result;
	
		} catch (Exception ex) {
			OpenErrorBox (ex);
			return result;
		}
	}

		/// <summary>
		/// Adds a "Fees" node only when the user has access right 1760, then its four fee-category
		/// children. The four child results are combined with the + operator rather than checked
		/// between calls, so every child is attempted even after one fails.
		/// </summary>
		private Result AddFeesNode(int key, string nodeID, DetailsParentNodeType FeeNodeType)
		{
			Result result = Welririx.Core.Result.Success;
			string newNodeID = "";
			try
			{
				if (this.CurrentUser.HasAccess(1760))
				{
					// Under the Activities and Fees node "CAF_42@AT" becomes "AF_42@AT"; any other
					// parent keeps its text after the first three characters and gains the key,
					// e.g. parent "XX_9" with key 42 gives "PF_9*42@AT".
					if (nodeID.StartsWith("CAF"))
					{
						newNodeID = "AF_" + nodeID.Substring(4);
					}
					else
					{
						newNodeID = "PF_" + nodeID.Substring(3) + "*" + key.ToString() + "@AT";
					}
					TreeNodeWeb fees = new TreeNodeWeb(newNodeID, "Fees");
					fees.IconUrl = "none";
					Page.AddCommand(new CmdAddTreeNode(m_PROCESSMANAGER_TREE_ID, nodeID, fees, true));
					Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, newNodeID));
					result = result + AddInitialDepositNode(key, FeeNodeType, newNodeID);
					result = result + AddAdditionalDepositNode(key, FeeNodeType, newNodeID);
					result = result + AddAtCostNode(key, FeeNodeType, newNodeID);
					result = result + AddRegularNode(key, FeeNodeType, newNodeID);
				}

				return result;

			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
				return result;
			}
		}

		/// <summary>
		/// Adds all the ApplicationType fields and category nodes to the tree.
		/// </summary>
		/// 
		/// <param name="nodeID">
		/// The nodeID for the ApplType node.
		/// </param>
		/// 
		/// <returns>
		/// A result indicating whether the function succeeded or failed.
		/// </returns>
		/// 
		private Result PopulateApplicationType(string nodeID)
		{
			Result result = Welririx.Core.Result.Success;
			try
			{
				int appTypeKey = -1;
				// The key lies between the five-character prefix and the last "@AT", e.g.
				// "TYPE_42@AT" gives 42; a non-numeric middle makes int.Parse throw, which the
				// catch turns into an error box.
				string strAppTypeKey = nodeID.Substring(5, nodeID.LastIndexOf("@AT") - 5);
				appTypeKey = int.Parse(strAppTypeKey);

				IApplicationType refAppType = (IApplicationType)
					NewComponent(ApplicationTypeMoniker, this.CurrentUser);
				if (refAppType == null)
				{
					throw new Exception("Failed to create ApplicationType component.");
				}

				refAppType.ApplicationTypeKey = appTypeKey;
				result = refAppType.Load();
				// A no-data load is rejected along with a failure. Because result already holds
				// the load outcome when the exception is thrown, the catch returns that outcome
				// rather than Success.
				if (!result.IsSuccess || result == Welririx.Core.Result.NoDataFound)
				{
					throw new ResultException(
						"Unable to load application type for node", result
					);
				}

				// The activities result replaces the load result and the milestones result is
				// added to it, so both branches are attempted once loading succeeds.
				result = AddActivitiesFeesNode(appTypeKey, nodeID);

				result += AddProcessStatesNode(appTypeKey, nodeID);

				return result;
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
				return result;
			}
		}


		private Result PopulateApplicationTypesChildNodes(string nodeID)
		{
			Result result = Welririx.Core.Result.Success;
			try
			{
				// Clear out any current node information
				Page.AddCommand(new CmdResetNode(
					m_PROCESSMANAGER_TREE_ID,
					nodeID
				));

				// Check if the user selected an entry from the fixed Application_Types list. 
				if (nodeID.StartsWith("TYPE_"))
				{
					return PopulateApplicationType(nodeID);
				}

				int key;
				// Check if the user selected the Application Types help text trap.
				if (nodeID == m_APPLICATIONTYPES_ID)
				{
					key = m_RootKey;
				}
				else
				{
					// Get the category key
					key = Int32.Parse(nodeID.Substring(0, nodeID.LastIndexOf("@AT")));
				}

				return PopulateApplicationCategory(key, nodeID);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}


		/// <summary>
		/// Entry point for tree expansion: works on the ActionNodeId held in the tree's
		/// TreeSelectionState. If the tree control holds no selection state, nothing is done and
		/// Success is returned.
		/// </summary>
		public Result GetApplicationTypesChildNodes(string NodeId)
		{
			Result result = Welririx.Core.Result.Success;

			try
			{
				TreeSelectionState treeSelection = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (treeSelection != null)
				{
					string nodeID = treeSelection.ActionNodeId;
					result = PopulateApplicationTypesChildNodes(nodeID);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

		/// <summary>
		/// Loads the InspectionType grid.
		/// </summary>
		/// <param name="nodeID">
		/// The ID of the selected tree node.
		/// </param>
		/// <param name="bHandled">
		/// Always set to <B>true</B>.
		/// </param>
		/// 
		public void LoadInspectionsGrid(string nodeID, out bool bHandled)
		{

			bHandled = true;

			try
			{
				// Only nodes prefixed "PSI_" show inspection types; any other node falls back to
				// the application types grid.
				if (nodeID.StartsWith("PSI_"))
				{
					IApplicationType refAppType =
						(IApplicationType)CompList.GetByID(m_AppTypeCompId);

					IInspectionTypeCollection insTypeColl = (IInspectionTypeCollection)
						CompList.GetByID(m_InspTypeCollCompId);
					// The collection is cached in CompList under m_InspTypeCollCompId, so later
					// requests clear and reuse the same instance instead of creating another.
					if (insTypeColl != null)
					{
						insTypeColl.Clear();
					}
					else
					{
						insTypeColl = ServerApplication.NewComponent(
							"Welririx.CDR.Planning.InspectionTypeCollection", null, CurrentUser
							) as IInspectionTypeCollection;
						CompList.Add(insTypeColl, m_InspTypeCollCompId);
					}

					if (insTypeColl != null)
					{
						// Records in page state which type list is showing; the review and
						// condition loaders write "Reviews" and "Conditions" under the same key.
						SaveStateValue("PROCESSSTATE", "Inspections");
						// The application type is the text between the four-character prefix and
						// the last '@'; anything after the '@' plus two more characters is the
						// process state. E.g. "PSI_42@PS7" gives type 42 and state 7, while
						// "PSI_42@PS" has nothing after those characters and gets state 1.
						insTypeColl.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
							insTypeColl.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
						else
							insTypeColl.AddOnProcessState = 1;
						refAppType.ApplicationTypeKey = insTypeColl.AddOnProcessState;
						insTypeColl.Load();
						CmdSwapView swapView;
						SwapView("uccTypes",
							PagePath + "/PlanInspectionTypesGrid.ascx", out swapView);
					}
					else
					{
						OpenMessageBox("Failed to create InspectionTypeCollection component.");
					}
				}
				else
				{
					CmdSwapView swapView;
					SwapView("uccTypes",
						PagePath + "/PlanApplicationTypesGrid.ascx", out swapView);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Loads the ReviewType grid.
		/// </summary>
		/// <param name="nodeID">
		/// The ID of the selected tree node.
		/// </param>
		/// <param name="bHandled">
		/// Always set to <B>true</B>.
		/// </param>
		/// 
		public void LoadReviewsGrid(string nodeID, out bool bHandled)
		{

			bHandled = true;

			try
			{
				if (nodeID.StartsWith("PSR_"))
				{
					IApplicationType refAppType =
						(IApplicationType)CompList.GetByID(m_AppTypeCompId);

					IReviewTypeCollection reviewTypeColl = (IReviewTypeCollection)
						CompList.GetByID(m_ReviewTypeCollCompId);
					// Cached under m_ReviewTypeCollCompId and reused in the same way as the
					// inspection collection.
					if (reviewTypeColl != null)
					{
						reviewTypeColl.Clear();
					}
					else
					{
						reviewTypeColl = ServerApplication.NewComponent(
							"Welririx.CDR.Planning.ReviewTypeCollection", null, CurrentUser
							) as IReviewTypeCollection;
						CompList.Add(reviewTypeColl, m_ReviewTypeCollCompId);
					}

					if (reviewTypeColl != null)
					{
						SaveStateValue("PROCESSSTATE", "Reviews");
						// Unlike the inspection and condition loaders, the process state starts
						// right after the '@': "PSR_42@7" gives type 42 and state 7, and "PSR_42@"
						// gives state 1.
						reviewTypeColl.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						if (nodeID.LastIndexOf("@") < nodeID.Length - 1)
							reviewTypeColl.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
						else
							reviewTypeColl.AddOnProcessState = 1;
						refAppType.ApplicationTypeKey = reviewTypeColl.AddOnProcessState;
						reviewTypeColl.Load();
						CmdSwapView swapView;
						SwapView("uccTypes",
							PagePath + "/PlanReviewTypesGrid.ascx", out swapView);
					}
					else
					{
						OpenMessageBox("Failed to create ReviewTypeCollection component.");
					}
				}
				else
				{
					CmdSwapView swapView;
					SwapView("uccTypes",
						PagePath + "/PlanApplicationTypesGrid.ascx", out swapView);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Loads the ConditionType grid.
		/// </summary>
		/// <param name="nodeID">
		/// The ID of the selected tree node.
		/// </param>
		/// <param name="bHandled">
		/// Always set to <B>true</B>.
		/// </param>
		/// 
		public void LoadConditionsGrid(string nodeID, out bool bHandled)
		{

			bHandled = true;

			try
			{
				if (nodeID.StartsWith("PSC_"))
				{
					IApplicationType refAppType =
						(IApplicationType)CompList.GetByID(m_AppTypeCompId);

					IConditionTypeCollection conTypeColl = (IConditionTypeCollection)
						CompList.GetByID(m_ConditionTypeCollCompId);
					if (conTypeColl != null)
					{
						conTypeColl.Clear();
					}
					else
					{
						conTypeColl = ServerApplication.NewComponent(
							"Welririx.CDR.Planning.ConditionTypeCollection", null, CurrentUser
							) as IConditionTypeCollection;
						CompList.Add(conTypeColl, m_ConditionTypeCollCompId);
					}

					if (conTypeColl != null)
					{
						SaveStateValue("PROCESSSTATE", "Conditions");
						// Same layout as the inspections ID: "PSC_42@PS7" gives type 42 and state
						// 7, and a bare "PSC_42@PS" gives state 1.
						conTypeColl.ApplicationType = int.Parse(nodeID.Substring(4, nodeID.LastIndexOf("@") - 4));
						if (nodeID.LastIndexOf("@") < nodeID.Length - 3)
							conTypeColl.AddOnProcessState = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 3));
						else
							conTypeColl.AddOnProcessState = 1;
						refAppType.ApplicationTypeKey = conTypeColl.AddOnProcessState;
						conTypeColl.Load();
						CmdSwapView swapView;
						SwapView("uccTypes",
							PagePath + "/PlanConditionTypesGrid.ascx", out swapView);
					}
					else
					{
						OpenMessageBox("Failed to create ConditionTypeCollection component.");
					}
				}
				else
				{
					CmdSwapView swapView;
					SwapView("uccTypes",
						PagePath + "/PlanApplicationTypesGrid.ascx", out swapView);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
		}

		/// <summary>
		/// Fills a live Grid control with one row per constraint: its name, the three keys needed
		/// to reload it on save, and a dropdown of allowed settings preselected with the current
		/// setting's name. OnUpdateConstraint reads the hidden key columns back by these same
		/// column names. A null grid or collection leaves the grid untouched.
		/// </summary>
		private void LoadConstraintsGridData(Grid gConstraints, IConstraintCollection constraintsToLoad)
		{
			if (constraintsToLoad != null && gConstraints != null)
			{
				foreach (IConstraint con in constraintsToLoad)
				{
					// A fresh dictionary per row is needed because ListDictionary.Add throws on a
					// duplicate key, and each constraint may allow a different option set.
					ListDictionary tempEditOptions = new ListDictionary();
					string gridRow = gConstraints.AddRow();
					gConstraints.SetCellData(gridRow, "gcConstraint", con.ConstraintName);
					gConstraints.SetCellData(gridRow, "gcConstraintKey", con.ConstraintKey);
					gConstraints.SetCellData(gridRow, "gcApplTypeKey", con.ApplicationTypeKey.ApplicationTypeKey);
					gConstraints.SetCellData(gridRow, "gcMilestoneKey", con.Milestone.ProcessStateKey);
					// Passing false selects the full option set for the control type rather than
					// the reduced start-mode set.
					SetEditOptions(ref tempEditOptions, con, false);
					gConstraints.SetCellValueList(gridRow, "gcSetting", tempEditOptions, con.Setting.ToString());
				}
			}
		}

		/// <summary>
		/// Same row layout as the Grid overload, but writes into the posted GridState, used when
		/// the grid is already on the page and only its data is refreshed.
		/// </summary>
		private void LoadConstraintsGridData(GridState gsConstraints, IConstraintCollection constraintsToLoad)
		{
			if (constraintsToLoad != null && gsConstraints != null)
			{
				foreach (IConstraint con in constraintsToLoad)
				{
					ListDictionary tempEditOptions = new ListDictionary();
					string gridRow = gsConstraints.AddRow();
					gsConstraints.SetCellData(gridRow, "gcConstraint", con.ConstraintName);
					gsConstraints.SetCellData(gridRow, "gcConstraintKey", con.ConstraintKey);
					gsConstraints.SetCellData(gridRow, "gcApplTypeKey", con.ApplicationTypeKey.ApplicationTypeKey);
					gsConstraints.SetCellData(gridRow, "gcMilestoneKey", con.Milestone.ProcessStateKey);
					SetEditOptions(ref tempEditOptions, con, false);
					gsConstraints.SetCellValueList(gridRow, "gcSetting", tempEditOptions, con.Setting.ToString());
				}
			}
		}

		/// <summary>
		/// Loads constraints into the constraints grid for the selected node; the collection is
		/// fetched from or created into CompList and cleared before each load. When swapView is
		/// true the grid control is swapped in and filled directly; when false the existing grid
		/// state is cleared and refilled, which is how OnUpdateConstraint refreshes after saving.
		/// </summary>
		public void LoadConstraintsGrid(string nodeID, bool swapView, out bool bHandled)
		{
			bHandled = true;

			try
			{
				IConstraintCollection conColl = (IConstraintCollection)
					CompList.GetByID(m_ConstraintsCollCompId);
				if (conColl != null)
				{
					conColl.Clear();
				}
				else
				{
					conColl = ServerApplication.NewComponent(
						"Welririx.CDR.Planning.ConstraintCollection", null, CurrentUser
						) as IConstraintCollection;
					CompList.Add(conColl, m_ConstraintsCollCompId);
				}

				//Getting the Milestone constraints
				if (nodeID.StartsWith("PSCS_"))
				{
					if (conColl != null)
					{
						conColl.ApplicationTypeKey = 1;
						conColl.Milestone = int.Parse(nodeID.Substring(nodeID.LastIndexOf("@") + 1));
						conColl.Load();
						if (swapView)
						{
							//First populate the bypassed controls on the grid.
							CmdSwapView swapViewCommand;
							// The view is swapped in before FindControl looks for the grid, so the
							// grid control exists when it is searched for.
							SwapView("uccTypes",
								PagePath + "/PlanConstraintsGrid.ascx", out swapViewCommand);

							Grid gConstraints = (Grid)FindControl("gConstraintsGrid");
							if (gConstraints != null)
							{
								LoadConstraintsGridData(gConstraints, conColl);
								gConstraints.SortColumn = "gcConstraint";
								gConstraints.SortAscending = true;
							}
							else
							{
								OpenMessageBox("Failed to find Constraints grid.");
							}
						}
						else
						{
							GridState gsConstraints = (GridState)GetControlValueContaining("gConstraintsGrid");
							if (gsConstraints != null)
							{
								gsConstraints.ClearData();
								LoadConstraintsGridData(gsConstraints, conColl);
							}
							else
							{
								OpenMessageBox("Failed to find Constraints grid.");
							}
						}

					}
					else
					{
						OpenMessageBox("Failed to create ConstraintsCollection component.");
					}
				}
				else
				{
					if (conColl != null)
					{
						// Any other ID is read as a six-character prefix, application type key and
						// '@', e.g. "CSCAT_42@AT" gives 42, with the milestone set to the reserved
						// Continuous key.
						string tempAppType = nodeID.Substring(6, nodeID.LastIndexOf("@") - 6);
						conColl.ApplicationTypeKey = int.Parse(tempAppType);
						conColl.Milestone = (int)ApplicationProcessStateReservedKey.Continuous;
						conColl.Load();
						if (swapView)
						{
							//First populate the bypassed controls on the grid.
							CmdSwapView swapViewCommand;
							SwapView("uccTypes",
								PagePath + "/PlanConstraintsGrid.ascx", out swapViewCommand);

							Grid gConstraints = (Grid)FindControl("gConstraintsGrid");
							if (gConstraints != null)
							{
								LoadConstraintsGridData(gConstraints, conColl);

								gConstraints.SortColumn = "gcConstraint";
								gConstraints.SortAscending = true;
							}
							else
							{
								OpenMessageBox("Failed to find Constraints grid.");
							}
						}
						else
						{
							GridState gsConstraints = (GridState)GetControlValueContaining("gConstraintsGrid");
							if (gsConstraints != null)
							{
								gsConstraints.ClearData();
								LoadConstraintsGridData(gsConstraints, conColl);
							}
						}
					}
					else
					{
						OpenMessageBox("Failed to create ConstraintsCollection component.");
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
		}		

		/// <summary>
		/// Fills _EditOptions with display text mapped to setting names. The values match the
		/// strings OnUpdateConstraint maps back to CDRConstraintsEnum, so a new value must be
		/// handled in both places. bInStart drops options that do not apply when adding new; every
		/// call in this class passes false.
		/// </summary>
		private void SetEditOptions(ref ListDictionary _EditOptions, IConstraint oCon, bool bInStart)
		{
			switch (oCon.ConstraintControlType)
			{
				case CDRConstraintControlEnum.Status:
					// For the PERMITTO account configuration a Status constraint can only be
					// Required; otherwise it also gets Default, Not Present and, outside start
					// mode, Display Only.
					if (oCon.ApplicationTypeKey.AccountTypeConfiguration != CDRAccountTypeConfiguration.PERMITTO)
					{
						_EditOptions.Add("Default Available", "Default");
						//You can't have in "displayonly" mode during addNew functionality. at the SCM level this makes no sense.
						if (!bInStart)
							_EditOptions.Add("Display Only", "DisplayOnly");
						_EditOptions.Add("Not Present", "NotPresent");
					}
					_EditOptions.Add("Required", "Required");
					break;

				//Notation / Comments
				case CDRConstraintControlEnum.Action:
					_EditOptions.Add("Default Available", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					if (!bInStart)
					{
						_EditOptions.Add("Not Present", "NotPresent");
					}
					break;

				case CDRConstraintControlEnum.ProcessingPeriod:
					_EditOptions.Add("Default Available", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					if (!bInStart)
					{
						_EditOptions.Add("Not Present", "NotPresent");
					}
					break;

				//Attachment constraint
				case CDRConstraintControlEnum.Attachments:
					// Attachments and Conditions are the only control types offered Available, and
					// their default entry is labelled "Default" rather than "Default Available".
					_EditOptions.Add("Default", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					_EditOptions.Add("Available", "Available");
					break;
				case CDRConstraintControlEnum.Conditions:
					_EditOptions.Add("Default", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					_EditOptions.Add("Available", "Available");
					break;
				//Contact
				case CDRConstraintControlEnum.Contact:
					// A Contact constraint can only keep its default display-only behaviour or be
					// marked not present.
					_EditOptions.Add("Default Display Only", "Default");
					_EditOptions.Add("Not Present", "NotPresent");
					break;

				default:
					_EditOptions.Add("Default Available", "Default");
					_EditOptions.Add("Required", "Required");
					_EditOptions.Add("Display Only", "DisplayOnly");
					_EditOptions.Add("Not Present", "NotPresent");
					break;
			}
		}

		/// <summary>
		/// Saves every edited row of the constraints grid. Returns a critical result if the
		/// collection is not in CompList or no grid state with updated rows exists. One Constraint
		/// component is reused for all rows: its keys are set from the hidden cells, it is
		/// reloaded, given the chosen setting and updated inside its own transaction. Once a row
		/// fails, the remaining rows are skipped because each iteration first checks result.
		/// </summary>
		public Result OnUpdateConstraint()
		{
			Result result = Welririx.Core.Result.Success;
			try
			{
				IConstraintCollection oConsColl = (IConstraintCollection)
					CompList.GetByID(m_ConstraintsCollCompId);
				if (oConsColl == null)
				{
					return new Result(100, ResultSeverity.Critical,
						"Could not load Constraint Collection from component list.");
				}
				IConstraint oConstraintComp = (IConstraint)
					ServerApplication.NewComponent("Welririx.CDR.Planning.Constraint", null, CurrentUser);
				if (oConstraintComp != null)
				{
					GridState gsRows = (GridState)GetControlValueContaining("gConstraintsGrid");
					if (gsRows == null || gsRows.UpdatedRows.Count == 0)
					{
						return new Result(100, ResultSeverity.Critical,
							"Could not find grid or updated rows in control list");
					}

					try
					{
						//take each updated row and update this record.
						foreach (GridState.GridRow row in gsRows.UpdatedRows)
						{
							if (result.IsSuccess)
							{
								oConstraintComp.ConstraintName = row.Cells["gcConstraint"].Value.ToString();
								oConstraintComp.ConstraintKey = int.Parse(row.Cells["gcConstraintKey"].Value.ToString());
								oConstraintComp.ApplicationTypeKey.ApplicationTypeKey = 
									int.Parse(row.Cells["gcApplTypeKey"].Value.ToString());
								// The milestone loaded here supplies the ProcessStateKey and
								// DisplayOrder that decide below whether the setting cascades.
								oConstraintComp.ApplicationTypeKey.LoadByKey();
								oConstraintComp.Milestone.ProcessStateKey = 
									int.Parse(row.Cells["gcMilestoneKey"].Value.ToString());
								oConstraintComp.Milestone.LoadByKey();
								result = oConstraintComp.LoadByKey();
								// No-data is checked separately from IsSuccess, so a row whose
								// constraint no longer loads is skipped without an update.
								if (result.IsSuccess && (!result.IsNoDataFound))
								{
									// A setting string not listed here leaves the loaded setting
									// unchanged before the update.
									switch (row.Cells["gcSetting"].Value.ToString())
									{
										case "Default":
											oConstraintComp.Setting = CDRConstraintsEnum.Default;
											break;
										case "Available":
											oConstraintComp.Setting = CDRConstraintsEnum.Available;
											break;
										case "Required":
											oConstraintComp.Setting = CDRConstraintsEnum.Required;
											break;
										case "DisplayOnly":
											oConstraintComp.Setting = CDRConstraintsEnum.DisplayOnly;
											break;
										case "NotPresent":
											oConstraintComp.Setting = CDRConstraintsEnum.NotPresent;
											break;
									}

									result = oConstraintComp.BeginTransaction("OnEditConstraint");
									if (result.IsSuccess)
									{
										result = oConstraintComp.Update();
										if (result.IsSuccess)
										{
											// Now update any constraints in higher process states that are impacted if
											// the required/not present options was selected for a process state
											if (oConstraintComp.Milestone.ProcessStateKey > 1 &&
												oConstraintComp.Milestone.DisplayOrder > 0)
											{
												result = setCascadingMilestone(oConstraintComp);
											}

											if (result.IsSuccess)
											{
												result = oConstraintComp.CommitTransaction("OnEditConstraint");
											}
											else
											{
												// A failed cascade rolls back the constraint's own
												// update as well, and result keeps the failure so
												// later rows are skipped.
												oConstraintComp.RollBackTransaction("OnEditConstraint");
												OpenMessageBox("Update failed on cascading milestones. Constraint cannot be updated.");
											}
										}
										else
										{
											oConstraintComp.RollBackTransaction("OnEditConstraint");
											OpenMessageBox("Update failed. Constraint cannot be updated.");
										}
									}
								}
							}
						}
						// The cached collection is reloaded and the grid refreshed without a view
						// swap, using the keys of the last row processed: an application type key
						// above 1 rebuilds a "CSCAT_<key>@AT" ID, otherwise a
						// "PSCS_XXXX@<milestone>" ID, matching the two layouts LoadConstraintsGrid
						// parses.
						result += oConsColl.Load();
						bool bHandled;
						
						if (oConstraintComp.ApplicationTypeKey.ApplicationTypeKey > 1)
						{
							LoadConstraintsGrid(
								"CSCAT_" + oConstraintComp.ApplicationTypeKey.ApplicationTypeKey + "@AT",
								false, out bHandled);
						}
						else
						{
							LoadConstraintsGrid(
								"PSCS_XXXX@" + oConstraintComp.Milestone.ProcessStateKey,
								false, out bHandled);	
						}
					}
					catch(Exception ex)
					{
						OpenErrorBox(ex);
					}
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}

			return result;
		}

		/// <summary>
		/// Copies a constraint's setting to every constraint of the same control type on milestones
		/// of the same application type with a greater DisplayOrder. E.g. setting Required at
		/// display order 2 also sets it on the matching constraints at orders 3 and 4. Each update
		/// result is combined into the return value with +, and every match is still updated after
		/// one fails. Returns Success without changes if the collection cannot be created.
		/// </summary>
		public Result setCascadingMilestone(IConstraint oConstraintComp)
		{
			Result creturn = Result.Success;
			IConstraintCollection theConColl = (IConstraintCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ConstraintCollection", CurrentUser);
			if (theConColl != null)
			{
				DBOperativeCollection operCol = new DBOperativeCollection();
				operCol.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.ApplicationType.ApplicationTypeKey",
					ComparisonOperator.Equal, oConstraintComp.Milestone.ApplicationType.ApplicationTypeKey));
				operCol.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.Milestone.DisplayOrder",
					ComparisonOperator.Greater, oConstraintComp.Milestone.DisplayOrder));
				operCol.Add(new IDOperativeByCommonID("CDR.Planning", "Constraint.ConstraintControlType",
					ComparisonOperator.Equal, oConstraintComp.ConstraintControlType));
				creturn = theConColl.Load(operCol);
				// No-data is checked separately, so when no later milestone has a matching
				// constraint nothing is updated.
				if ((creturn.IsSuccess) && (!creturn.IsNoDataFound))
				{
					foreach (IConstraint theCon in theConColl)
					{
						theCon.Setting = oConstraintComp.Setting;
						creturn += theCon.Update();
					}
				}
			}

			return creturn;
		}

	}
}
