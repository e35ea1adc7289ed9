/*
 * Drives the fee type and fee group actions of the planning process manager tree: it opens modal
 * editors for adding or updating an item, checks the entries when the modal is saved, and then
 * writes the change inside a component transaction. The Add and Update handlers leave the working
 * fee type or fee group in CompList (under m_FeeType or m_FeeGroup) and the application type under
 * m_AppTypeCompId, and the save methods later read them back from there. Session state values
 * "CurrentMode" ("Add" or "Update"), "CurrentPage" and "PROCESSSTATE", together with the
 * IsMileStone flag, carry the context between these calls. OnSaveFeeType and OnSaveFeeGroup close
 * the modal with the command names "SaveFeeType", "UpdateFeeType", "SaveFeeGroup" or
 * "UpdateFeeGroup". After a save succeeds, the fee type grid or the fee schedule tree is refreshed
 * from the database.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;

using Welririx.Core;
using Welririx.CDR;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;


using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
	public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
	{
		/// <summary>
		/// Opens the fee type editor for FeeTypeKey, or returns a Stop result when no usable fee
		/// type node can be found. The key is saved first so that UpdateFeeType can recover it
		/// later if the component's own key is still 1 or less.
		/// </summary>
		public Result OnUpdateFeeType(int FeeTypeKey)
		{	
			Result result = Result.Success;
			int countStart = 0;

			this.SaveStateValue(m_FeeTypeKey, FeeTypeKey);
			TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
			if (tss != null)
			{
				string	feeTypeNodeId = "";
				GridState gs = (GridState)GetControlValueContaining("gridFeeTypes");
				if (gs != null)
				{
					string	sMode = "";
					// The first match wins, and a match at index 0 is not counted because the test
					// is > 0 rather than >= 0. The resulting prefix is what NodeTypeMatch compares
					// the selected node against.
					if (gs.Bind.IndexOf("DepositFee") > 0)
						sMode = m_INITIALDEPOSITPREFIX;
					else if(gs.Bind.IndexOf("AtCost") > 0)
						sMode = m_ATCOSTPREFIX;
					else if (gs.Bind.IndexOf("AdditionalDeposit") > 0)
						sMode = m_ADDITIONALDEPOSITPREFIX;
					else
						sMode = m_REGULARPREFIX;

					bool bCorrectNodeType = false;
					result = NodeTypeMatch(tss, "gridFeeTypes", "gcProcess1", sMode, out bCorrectNodeType);
					if (result.IsSuccess)
					{
						// A node of the wrong type falls back to the node id stored under
						// "FeeTypeNode". If neither source gives an id, the Stop result below is
						// returned and no editor opens.
						if (bCorrectNodeType)
						{
							feeTypeNodeId = tss.ActionNodeId;
						}
						else if (GetStateValue("FeeTypeNode") != null)
						{
							feeTypeNodeId = GetStateValue("FeeTypeNode").ToString();
						}
						
						if (feeTypeNodeId.Length == 0)
						{
							result += new Result(21, ResultSeverity.Stop, "Invalid Node Selection");
						}
						else
						{
							try 
							{
								// The new component replaces any cached fee type under m_FeeType
								// before its null check, so later save and update calls work on
								// this instance.
								IFeeType cmpFeeType = (IFeeType)
									ServerApplication.NewComponent(Welririx.CDR.Planning.FeeType.Moniker, null, CurrentUser);
								CompList.RemoveByID(m_FeeType);
								CompList.Add(cmpFeeType, m_FeeType);
											
								if (cmpFeeType != null)
								{
									cmpFeeType.FeeTypeKey = FeeTypeKey;
									result = cmpFeeType.LoadByKey();
									IApplicationType cmpApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
									if (cmpApplType == null)
									{
										cmpApplType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
										CompList.Add(cmpApplType, m_AppTypeCompId);
									}

									SaveStateValue("PROCESSSTATE", "Fees");
						
									// Milestone nodes put the application type key after "*",
									// while other nodes put it after "_". For example, an id
									// "X_12@..." gives countStart 2, and the substring up to "@"
									// parses as 12. This parse runs before the load result is
									// checked, so a malformed id throws and is reported through
									// OpenErrorBox.
									if (feeTypeNodeId.EndsWith("PROCESSSTATE"))
										countStart = feeTypeNodeId.IndexOf("*") + 1;
									else
										countStart = feeTypeNodeId.IndexOf("_") + 1;

									cmpApplType.ApplicationTypeKey = Int32.Parse(feeTypeNodeId.Substring(countStart, feeTypeNodeId.IndexOf("@") - countStart));

									if (result.IsSuccess && result != Result.NoDataFound)
									{
										if (feeTypeNodeId.EndsWith("PROCESSSTATE"))
											IsMileStone = true;
										else
											IsMileStone = false;
										
										// These prefix tests are separate ifs rather than an else
										// chain, so each matching prefix opens its modal and the
										// last one sets result. Each branch stores "Update" mode
										// so that OnSaveFeeType skips its duplicate check.
										if (feeTypeNodeId.StartsWith(m_ATCOSTPREFIX))
										{			
											SaveStateValue("CurrentPage", "PlanFeeAtCost.aspx");
											SaveStateValue("CurrentMode", "Update");						
											result = OpenModalWindow(PagePath + "/PlanFeeAtCost.aspx", 560, 496, "At Cost Fee Type");
										}

										if (feeTypeNodeId.StartsWith(m_ADDITIONALDEPOSITPREFIX))
										{			
											SaveStateValue("CurrentPage", "PlanFeeAdditionalDeposit.aspx");
											SaveStateValue("CurrentMode", "Update");						
											result = OpenModalWindow(PagePath + "/PlanFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
										}

										if (feeTypeNodeId.StartsWith(m_INITIALDEPOSITPREFIX))
										{			
											SaveStateValue("CurrentPage", "PlanFeeInitialDeposit.aspx");
											SaveStateValue("CurrentMode", "Update");					
											result = OpenModalWindow(PagePath + "/PlanFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
										}

										if (feeTypeNodeId.StartsWith(m_REGULARPREFIX))
										{
											if (feeTypeNodeId.EndsWith("PROCESSSTATE"))
											{			
												SaveStateValue("CurrentPage", "PlanFeeStandard.aspx");
												SaveStateValue("CurrentMode", "Update");						
												result = OpenModalWindow(PagePath + "/PlanFeeStandard.aspx", 590, 386, "Fee Type");
											}
											else
											{
												SaveStateValue("CurrentPage", "PlanFeeStandard.aspx");
												SaveStateValue("CurrentMode", "Update");						
												result = OpenModalWindow(PagePath + "/PlanFeeStandard.aspx", 590, 386, "Fee Type");

											}
										}
									} 
									else
									{
										OpenMessageBox("Failed to load the selected fee type");
									}
								}
							}
							catch (Exception ex) 
							{
                            	OpenErrorBox(ex);
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Validates the fee type entered in the modal and closes it with "UpdateFeeType" or
		/// "SaveFeeType". The close happens only when the fee library type matches the expected
		/// class, the page controls validate and, in Add mode, no equal fee type already exists.
		/// </summary>
		public Result OnSaveFeeType()
		{
			Result result 			= Result.Success;
			bool bCorrectLibraryType= false;
			// The default of 1 is used only when no fee type is cached. In that case
			// bCorrectLibraryType stays false, and the block further down that reads cmpFeeType
			// never runs.
			int nAppTypeKey			= 1;
			
			try 
			{
				IFeeType cmpFeeType= (IFeeType)CompList.GetByID(m_FeeType);
				if (cmpFeeType != null)
				{
					//User's entry '' for Add-On Condition Formula must delete any old formula.
					//But '' entry will not trigger onValidate event in the server. And if the user
					//enter then clears the field back to '', outdated old formula may not be cleared.
					//Clear and reload what is already loaded when user entered '' to ensure it's cleared.
					string sAddOnConditionFormula = (string) GetControlValueContaining("ebConditionFormula");
					if (sAddOnConditionFormula != null && sAddOnConditionFormula.Trim().Length == 0)
					{
						cmpFeeType.AddOnConditionFormula.Clear();
						cmpFeeType.AddOnConditionFormula.Load(); 
					}

					nAppTypeKey	= cmpFeeType.ApplicationType.ApplicationTypeKey;

					// check if fee library type is correct For Planning
					Result rslt = Result.Success;
					// The library type is looked up within the Planning product family, and its
					// FeeClass must equal GetFeeTypeClass(). Any other outcome, including no data
					// found, attaches the localized message to the fee code control.
					cmpFeeType.FeeLibraryType.CDRProductFamily = Welririx.CDR.CDRProductFamily.Planning;
					rslt = cmpFeeType.FeeLibraryType.LoadByID();
					if (rslt.IsSuccess && !rslt.IsNoDataFound)
					{
						ApplicationFeeType enumFeeTypeClass = GetFeeTypeClass();
						// if retrieved Fee Library Type Class matches the expected Fee Library Type Class, proceed...
						if (enumFeeTypeClass == cmpFeeType.FeeLibraryType.FeeClass)
						{
							bCorrectLibraryType = true;
						}
					} 

					if (bCorrectLibraryType != true)
					{
						// retrieved Fee Library Type Class does not match the expected Fee Library Type Class
						string sCustomMessage = LoadLocalString("InvalidFeeLibraryTypeMsg", typeof(PlanProcessManagerApplet));
						SetValidationMessage("ebFeeCode", sCustomMessage);
					}

					//Cascade fill in the blank components.
					if (cmpFeeType.AddOnProcessState.Code.Trim() != "") 
					{
						cmpFeeType.AddOnProcessState.ApplicationType.ApplicationTypeKey = nAppTypeKey;
						cmpFeeType.AddOnProcessState.LoadByID();
					}

					if (cmpFeeType.AdditionalDepositMilestone.Code.Trim() != "")
					{
						cmpFeeType.AdditionalDepositMilestone.ApplicationType.ApplicationTypeKey  = nAppTypeKey;
						cmpFeeType.AdditionalDepositMilestone.LoadByID();
					}
			
					if (cmpFeeType.PayFeeMilestone.Code.Trim() != "")
					{
						cmpFeeType.PayFeeMilestone.ApplicationType.ApplicationTypeKey = nAppTypeKey;
						cmpFeeType.PayFeeMilestone.LoadByID(); 
					}
					
					if (cmpFeeType.InitialDepositFeeLibraryType.FeeDescription.Trim() != "")
					{
						cmpFeeType.InitialDepositFeeLibraryType.CDRProductFamily = Welririx.CDR.CDRProductFamily.Planning;
						cmpFeeType.InitialDepositFeeLibraryType.LoadByID(); 
					}
				}

				if (bCorrectLibraryType && ValidatePageControls())
				{
					// Update mode closes right away. The lookup below would find the record being
					// edited and report it as a duplicate.
					string sCurrentMode = (string)GetStateValue("CurrentMode");
					if (sCurrentMode == "Update")
					{
						// Skip the following extra uniqueness validation
						return CloseModalView("UpdateFeeType");
					}

					// A null control value throws on Trim and is reported through OpenErrorBox.
					string	sDesc		= (string) GetControlValue("ebFeeDescription");
					sDesc	= sDesc.Trim();
					string sProcessState = (string)GetControlValue("ebProcessState");
					sProcessState = sProcessState.Trim();		
					
					// See if there exists the same FeeType for the specified ApplicationType
					IFeeType cmpExistingFeeType = (IFeeType)
						ServerApplication.NewComponent(Welririx.CDR.Planning.FeeType.Moniker, null, CurrentUser);
						
					if (cmpExistingFeeType != null)
					{
						// The probe fee type is keyed by application type, add-on process state
						// code and library type key. Any record found with that combination counts
						// as a duplicate, and the modal stays open.
						cmpExistingFeeType.ApplicationType.ApplicationTypeKey			= nAppTypeKey;
						cmpExistingFeeType.AddOnProcessState.Code						= sProcessState;
						cmpExistingFeeType.AddOnProcessState.ApplicationType.ApplicationTypeKey	= nAppTypeKey;
						cmpExistingFeeType.FeeLibraryType.FeeTypeKey						= cmpFeeType.FeeLibraryType.FeeTypeKey;
						result = cmpExistingFeeType.LoadByID();
						
						if (result.IsSuccess && result != Result.NoDataFound)
						{
							OpenMessageBox("Fee Type " + sDesc + " already exists.");
							return result;
						}
					}
					result = CloseModalView("SaveFeeType");
				}
			}
			catch (Exception ex) 
			{
                OpenErrorBox(ex);
			}
			return result;
		}
		
		/// <summary>
		/// Closes the fee group modal, checking first in Add mode that the trimmed code is not
		/// already used by another fee group.
		/// </summary>
		public Result OnSaveFeeGroup()
		{
			Result result = Result.Success;
			
			try 
			{
				string sCurrentMode = (string)GetStateValue("CurrentMode");
				if (sCurrentMode == "Update")
				{
					// Skip the following extra uniqueness validation
					return CloseModalView("UpdateFeeGroup");
				}
 
				string	sCode = (string) GetControlValue("ebFeeGroup");
				sCode = sCode.Trim();

				// See if there exists the same Fee Group Name in the specified Application Type
				IFeeGroup cmpFeeGroup = (IFeeGroup)
					ServerApplication.NewComponent(Welririx.CDR.Planning.FeeGroup.Moniker, null, CurrentUser);
				if (cmpFeeGroup != null)
				{
					// Now, see if there exists the same Fee Group
					cmpFeeGroup.Code = sCode;
					// The lookup is by code alone, with no application type, so fee group codes
					// must be unique across all of them.
					result = cmpFeeGroup.LoadByID();
					if (result.IsSuccess && result != Result.NoDataFound)
					{
						OpenMessageBox("Fee Group " + sCode + " already exists.");
						return result;
					}
				}
				result = CloseModalView("SaveFeeGroup");
			}
			catch (Exception ex) 
			{
                OpenErrorBox(ex);
			}
			return result;
		}
	
		/// <summary>
		/// Writes the cached fee type loaded by OnUpdateFeeType, along with its access group, in
		/// one transaction, then reloads the fee type grid. "CurrentPage" returns to the tree page
		/// whether or not the update succeeded, unless an exception occurs.
		/// </summary>
		public Result UpdateFeeType()
		{
			Result result				= Result.Success;
			IFeeType cmpFeeType			= (IFeeType)CompList.GetByID(m_FeeType);
			try
			{
				if (cmpFeeType != null)
				{
					// if user doesn't change Fee Type, we need to get the Fee Type Key
					// from the Trip Wire state
					if (cmpFeeType.FeeTypeKey <= 1)
					{
						// A key of 1 or less is the value OnAddFeeType assigns to a new component,
						// so the key saved by OnUpdateFeeType under m_FeeTypeKey is used in its
						// place.
						cmpFeeType.FeeTypeKey = Int32.Parse(GetStateValue(m_FeeTypeKey).ToString());
					}

					// An empty or single-space formula name or process state code is treated as no
					// value and cleared, so that a blank reference is not stored. A process state
					// that has a code is reloaded under the fee type's application type.
					if (cmpFeeType.AddOnConditionFormula.HandlerDisplayName.Length == 0 ||
						cmpFeeType.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0)
					{
						cmpFeeType.AddOnConditionFormula.Clear();
					}
					if (cmpFeeType.AddOnProcessState.Code.Length == 0 ||
						cmpFeeType.AddOnProcessState.Code.CompareTo(" ") == 0)
					{
						cmpFeeType.AddOnProcessState.Clear();
					}
					else if(cmpFeeType.AddOnProcessState.Code.Length > 0)
					{
						cmpFeeType.AddOnProcessState.ApplicationType.ApplicationTypeKey = cmpFeeType.ApplicationType.ApplicationTypeKey;
						cmpFeeType.AddOnProcessState.ApplicationType.LoadByKey();
						cmpFeeType.AddOnProcessState.Load();
					}

					cmpFeeType.ProcessCollectionsRecursively = true;
					cmpFeeType.BeginTransaction("UpdateFeeType");
	
					// The access group is updated before the fee type itself. A failure at either
					// step rolls back the whole transaction, so neither change is kept.
					result += UpdateFeeTypeAccessGroup(ref cmpFeeType);
					if (result.IsSuccess)
					{
						result += cmpFeeType.Update();
						if (result.IsSuccess)
						{
							result += cmpFeeType.CommitTransaction("UpdateFeeType");
							if (result.IsSuccess)
							{
								IApplicationType cmpApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
								cmpApplType.FeeTypes.Clear();
								// The grid's data is reloaded for the application type and, for
								// milestone nodes, also filtered to the add-on process state. This
								// keeps the grid showing the same scope the user opened it from.
								cmpApplType.FeeTypes.GetApplicationTypeFeeType.ApplicationType = cmpFeeType.ApplicationType.ApplicationTypeKey;
								if (IsMileStone)
								{
									cmpApplType.FeeTypes.GetApplicationTypeFeeType.AddOnProcessState = cmpFeeType.AddOnProcessState.ProcessStateKey;
								}
								result+= cmpApplType.FeeTypes.Load();
								GridState gsFeeTypes = (GridState)GetControlValueContaining("gridFeeTypes");
								if (gsFeeTypes != null)
								{
									gsFeeTypes.Refresh(true);
								}
							}
						}
						else
						{
							cmpFeeType.RollBackTransaction("UpdateFeeType");
						}
					}
					else 
					{
						cmpFeeType.RollBackTransaction("UpdateFeeType");
						OpenMessageBox("Failed to update the fee type");
					}
				}
				SaveStateValue("CurrentPage", "PlanFeeScheduleTree.aspx");
			}
			catch (Exception exe)
			{
				cmpFeeType.RollBackTransaction("UpdateFeeType");
                OpenErrorBox(exe);
			}

			return result;
		}

		/// <summary>
		/// Replaces tree node sNodeId with a node titled strFeeTypeDesc. The new node's context
		/// menu routes to OnUpdateFeeType and OnDeleteFeeType, and each menu entry is gated by its
		/// ViewAccessId. A second queued command tells the tree that there are no more child nodes
		/// under the fee type key.
		/// </summary>
		private void ReplaceNodeFeeTypeTreeCommands(string sNodeId, string strGroup, string strFeeTypeDesc, int nFeeTypeKey)
		{
			string strFeeTypeKey = nFeeTypeKey.ToString();

			TreeNodeWeb newNode = new TreeNodeWeb(sNodeId, strFeeTypeDesc);
			newNode.IconUrl = "none";

			MenuCommand cmdOpenFeeType = new MenuCommand("Open Fee Type", "OnUpdateFeeType");
			cmdOpenFeeType.ViewAccessId = 1760;
			newNode.ContextMenu.Add(cmdOpenFeeType);
	
			//Delete Fee Type
			MenuCommand cmdDeleteFeeType = new MenuCommand("Delete Fee Type", "OnDeleteFeeType");
			cmdDeleteFeeType.ViewAccessId = 1759;
			newNode.ContextMenu.Add(cmdDeleteFeeType);

			Page.AddCommand(new CmdTreeReplaceNode(m_PROCESSMANAGER_TREE_ID, sNodeId, newNode));
			Page.AddCommand(new CmdNoMoreTreeNodes(m_PROCESSMANAGER_TREE_ID, strFeeTypeKey));
		}

		/// <summary>
		/// Prepares a new fee type and opens the standard fee editor in Add mode. Two node kinds
		/// are handled: "AF_" nodes that carry only an application type key, and milestone nodes
		/// that carry both a process state key and an application type key.
		/// </summary>
		public Result OnAddFeeType()
		{
			Result result = Result.Success;
			
			try 
			{
				TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tss != null)
				{
					IApplicationType cmpApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
					if (cmpApplType == null)
					{
						cmpApplType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
						CompList.Add(cmpApplType, m_AppTypeCompId);
					}

					if (tss.ActionNodeId.StartsWith("AF_"))
					{
						// The key lies between the 3-character prefix and "@". For example,
						// "AF_37@..." gives 37.
						cmpApplType.ApplicationTypeKey = Int32.Parse(tss.ActionNodeId.Substring(3, tss.ActionNodeId.IndexOf("@")-3));
						IFeeType cmpFeeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
						CompList.RemoveByID(m_FeeType);
						CompList.Add(cmpFeeType, m_FeeType);

						cmpFeeType.ApplicationType.ApplicationTypeKey = Int32.Parse(tss.ActionNodeId.Substring(3, tss.ActionNodeId.IndexOf("@")-3));
						

						SaveStateValue("PROCESSSTATE", "Fees");
						IsMileStone = false;
						
						SaveStateValue("CurrentPage", "PlanFeeStandard.aspx");
						SaveStateValue("CurrentMode", "Add");						
						result = OpenModalWindow(PagePath + "/PlanFeeStandard.aspx", 590, 406, "Fee Type");
					}
					else 
					{
						// The process state key lies between index 3 and "*", and the application
						// type key lies between "*" and "@". For example, "PS_5*37@..." gives
						// process state 5 and application type 37.
						int nProcessStateKey = Int32.Parse(tss.ActionNodeId.Substring(3, tss.ActionNodeId.IndexOf("*")-3));
						int nAppTypeStart	 = tss.ActionNodeId.IndexOf("*") + 1;
						int nAppTypeKey		 = Int32.Parse(tss.ActionNodeId.Substring(nAppTypeStart, tss.ActionNodeId.IndexOf("@")-nAppTypeStart));
						cmpApplType.ApplicationTypeKey = nAppTypeKey;

						cmpApplType.FeeTypes.GetApplicationTypeFeeType.ApplicationType = nAppTypeKey;
						cmpApplType.FeeTypes.GetApplicationTypeFeeType.AddOnProcessState = nProcessStateKey;
						result = cmpApplType.FeeTypes.Load();

						// initialize a new instance of Fee Type component
						IFeeType cmpFeeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
						CompList.RemoveByID(m_FeeType);
						CompList.Add(cmpFeeType, m_FeeType);
						cmpFeeType.Clear();
						cmpFeeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
						cmpFeeType.ApplicationType.ApplicationTypeKey = nAppTypeKey;
						// Key 1 marks the component as not yet stored. UpdateFeeType treats any
						// key of 1 or less the same way.
						cmpFeeType.FeeTypeKey = 1;

						cmpFeeType.FeeLibraryType.CDRProductFamily = Welririx.CDR.CDRProductFamily.Planning;
						// The editor opens only when the process state loads. Before this, result
						// held the FeeTypes load outcome, which is overwritten here.
						result = cmpFeeType.AddOnProcessState.LoadByKey();
						if (result.IsSuccess)
						{
							IsMileStone = true;

							SaveStateValue("PROCESSSTATE", "Fees");
							SaveStateValue("CurrentPage", "PlanFeeStandard.aspx");
							SaveStateValue("CurrentMode", "Add");
							result = OpenModalWindow(PagePath + "/PlanFeeStandard.aspx", 590, 406, "Fee Type");
						}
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
		/// Inserts the cached new fee type and its access group in one transaction, then reloads
		/// the fee type grid and marks the applet clean. The application type key comes from the
		/// component that OnAddFeeType cached, not from the modal.
		/// </summary>
		public Result SaveFeeType()
		{
			Result result 				= Result.Success;
			
			try 
			{
				IApplicationType cmpApplType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

				if (cmpApplType != null)
				{
					IFeeType cmpFeeType = (IFeeType)CompList.GetByID(m_FeeType);
					if (cmpFeeType != null)
					{
						cmpFeeType.ApplicationType.ApplicationTypeKey = cmpApplType.ApplicationTypeKey;

						// This is the same blank-value rule as in UpdateFeeType: an empty or
						// single-space code clears the process state, and any other code reloads
						// it under the current application type.
						if (cmpFeeType.AddOnProcessState.Code.Length == 0 ||
							cmpFeeType.AddOnProcessState.Code.CompareTo(" ") == 0)
						{
							cmpFeeType.AddOnProcessState.Clear();
						}
						else
						{
							cmpFeeType.AddOnProcessState.ApplicationType.ApplicationTypeKey = cmpApplType.ApplicationTypeKey;
							cmpFeeType.AddOnProcessState.ApplicationType.LoadByKey();
							cmpFeeType.AddOnProcessState.Load();
						}

						cmpFeeType.ProcessCollectionsRecursively = true;
	
              
						if (cmpFeeType.AddOnConditionFormula.HandlerDisplayName.Length == 0 ||
							cmpFeeType.AddOnConditionFormula.HandlerDisplayName.CompareTo(" ") == 0)
						{
							cmpFeeType.AddOnConditionFormula.Clear();
						}

						cmpFeeType.BeginTransaction("SaveFeeType");
						result = cmpFeeType.Add();
						if (result.IsSuccess)
						{
							// The access group is created only after Add succeeds, and either
							// failure rolls back the transaction.
							result += CreateFeeTypeAccessGroup(ref cmpFeeType);

							if (result.IsSuccess)
							{
								result += cmpFeeType.CommitTransaction("SaveFeeType");
								if (result.IsSuccess)
								{ 
									cmpApplType.FeeTypes.Clear();
									cmpApplType.FeeTypes.GetApplicationTypeFeeType.ApplicationType = cmpFeeType.ApplicationType.ApplicationTypeKey;
									if (IsMileStone)
									{
										cmpApplType.FeeTypes.GetApplicationTypeFeeType.AddOnProcessState = cmpFeeType.AddOnProcessState.ProcessStateKey;
									}
									result+= cmpApplType.FeeTypes.Load();
									GridState gsFeeTypes = (GridState)GetControlValueContaining("gridFeeTypes");
									if (gsFeeTypes != null)
									{
										gsFeeTypes.Refresh(true);
									}
									this.IsClean = true;
								}
							}
							else
							{
								cmpFeeType.RollBackTransaction("SaveFeeType");
							}
						}
						else
						{
							cmpFeeType.RollBackTransaction("SaveFeeType");
						}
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
		/// Replaces any cached fee group with a fresh component and opens the fee group editor in
		/// Add mode. The modal opens even when the new component could not be created.
		/// </summary>
		public Result OnAddFeeGroup()
		{
			Result result = Result.Success;
			
			try 
			{
				IFeeGroup cmpFeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
				if (cmpFeeGroup != null)
				{
					CompList.Remove(cmpFeeGroup, m_FeeGroup);
				}
                cmpFeeGroup = (IFeeGroup)ServerApplication.NewComponent(Welririx.CDR.Planning.FeeGroup.Moniker, null, CurrentUser);
				if (cmpFeeGroup != null)
				{
					CompList.Add(cmpFeeGroup, m_FeeGroup);
				}

				SaveStateValue("CurrentPage", "PlanFeeGroup.aspx");
				SaveStateValue("CurrentMode", "Add");
				result = OpenModalWindow(PagePath + "/PlanFeeGroup.aspx", 800, 636, "Fee Group");

			}
			catch (Exception ex) 
			{
                OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Adds the cached fee group in a transaction and then rebuilds the children of the fee
		/// schedules node so that the new group appears. Without a tree selection it returns
		/// success and does nothing.
		/// </summary>
		public Result SaveFeeGroup()
		{
			Result result = Result.Success;
			
			try 
			{
				TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tss == null)
				{
					return result;
				}
				string strParentId = m_FEESCHEDULES_ID;

				IFeeGroup cmpFeeGroup = (IFeeGroup)CompList.GetByID(m_FeeGroup);
				if (cmpFeeGroup != null)
				{
					cmpFeeGroup.BeginTransaction();
					result = cmpFeeGroup.Add();
					if (result.IsSuccess)
					{
						cmpFeeGroup.CommitTransaction();

						result = PopulateChildNodes(strParentId);		
						this.IsClean = true;
					} 
					else
					{
						cmpFeeGroup.RollBackTransaction();
						OpenMessageBox("Failed to add a new fee group.");
					}

				}

				SaveStateValue("CurrentPage", "PlanFeeScheduleTree.aspx");
			}
			catch (Exception ex) 
			{
                OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Deletes the fee group behind the selected tree node and removes that node from the tree.
		/// A group that still has fee nodes under it is refused.
		/// </summary>
		public Result OnDeleteFeeGroup()
		{
			Result result = Result.Success;
			
			try 
			{
				TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tss == null)
				{
					return result;
				}
				string	sTreeNode = tss.ActionNodeId;

				// Close out if there are some fee(s)
				if (CheckFeeNodes(sTreeNode))
				{
					OpenMessageBox("Remove the child nodes before deleting this fee group.");
					return result;
				}
				IFeeGroup cmpFeeGroup = (IFeeGroup)NewComponent(Welririx.CDR.Planning.FeeGroup.Moniker);
				if (cmpFeeGroup != null)
				{
					// The group code is everything before the last "@FS"; for example, "GRP1@FS"
					// gives "GRP1". An id without "@FS" makes Substring throw, and the error goes
					// to OpenErrorBox.
					cmpFeeGroup.Code = sTreeNode.Substring(0, sTreeNode.LastIndexOf("@FS"));
					result = cmpFeeGroup.LoadByID();
					if (result.IsSuccess && result != Result.NoDataFound)
					{
						cmpFeeGroup.BeginTransaction();
						result = cmpFeeGroup.Delete();
						if (result.IsSuccess)
						{
							cmpFeeGroup.CommitTransaction();
							// The tree node is removed only after the commit, so a failed delete
							// leaves the tree unchanged.
							Page.AddCommand(new CmdTreeDeleteNode(m_PROCESSMANAGER_TREE_ID, sTreeNode));
						}
						else 
						{
							cmpFeeGroup.RollBackTransaction();
							OpenMessageBox("Failed to delete the selected fee group.");
						}
					}
					else
					{
						OpenMessageBox("Couldn't find the selected fee group in the system.");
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
		/// Loads the selected fee group into the cached component and opens its editor in Update
		/// mode. A group that has fees is refused, and nothing happens when no fee group is cached
		/// under m_FeeGroup.
		/// </summary>
		public Result OnUpdateFeeGroup()
		{
			Result result = Result.Success;
			try 
			{
				TreeSelectionState tss = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tss == null)
				{
					return result;
				}
				string	sTreeNode = tss.ActionNodeId;

				// Close out if there are some fee(s)
				if (CheckFeeNodes(sTreeNode))
				{
					OpenMessageBox("The selected fee group has fee(s)");
					return result;
				}

				IFeeGroup cmpFeeGroup= (IFeeGroup) CompList.GetByID(m_FeeGroup);
				if (cmpFeeGroup != null)
				{
					// The code is taken with the same "@FS" split as in OnDeleteFeeGroup.
					cmpFeeGroup.Code = sTreeNode.Substring(0, sTreeNode.LastIndexOf("@FS"));
					result = cmpFeeGroup.LoadByID();
					if (result.IsSuccess && result != Result.NoDataFound)
					{
						SaveStateValue("CurrentPage", "PlanFeeGroup.aspx");
						SaveStateValue("CurrentMode", "Update");
						result = OpenModalWindow(PagePath + "/PlanFeeGroup.aspx", 800, 636, "Fee Group");
					}
					else
					{
						OpenMessageBox("Failed to load the selected fee group");
					}
				}
			}
			catch (Exception ex)
			{
                OpenErrorBox(ex);
			}
			return result;
		}
		
	}

}
