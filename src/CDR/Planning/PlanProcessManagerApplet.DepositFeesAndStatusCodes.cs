/*
 * Implements the Process Manager tree actions that add initial and additional deposit fee types,
 * pick process states and status codes through popups, add and delete status code links, and check
 * inspection types, review types and open case status checks. The add-fee handlers read the
 * selected tree node id and parse numeric keys out of fixed character offsets and the "*" and "@"
 * delimiters. They register components in CompList under shared ids and save page state values,
 * then open a modal page. Popup handlers store the calling control's id in the session before
 * opening a child applet. The matching close callback reads that id back and writes the selected
 * key into that control.
 */
#region Using directives

using Welririx.CDR.CodeEnforcement;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Core.Business;
using System;



#endregion Using directives

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// PlanProcessManagerApplet : User interface logic for Process Manager
	/// </summary>
	public partial class PlanProcessManagerApplet : Welririx.CDR.CDRCommonApplet.CDRProcessManagerAppletBase
	{
		/// <summary>
		/// OnAddAdditionalFeeType
		/// </summary>
		/// <returns></returns>
		public Result OnAddAdditionalFeeType()
		{
			// r stays Success unless NodeTypeMatch or a later step reports otherwise, so a node id
			// that matches neither branch below returns Success without opening anything.
			Result r = Result.Success;
			try
			{
				TreeSelectionState tree = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tree != null)
				{
					//Get selected node
					//if error, assume that action event was activated because of the Add button
					//and NOT from the detail event

					string nodeid = "";
					bool bActionNode = false;

					// bActionNode tells whether the event came from a tree node action. When it
					// did not, the node id is taken from the "FeeTypeNode" state value saved
					// earlier.
					r = NodeTypeMatch(tree, "gridFeeTypes", "gcProcess1", m_ADDITIONALDEPOSITPREFIX, out bActionNode);
					if (r.IsSuccess)
					{
						if (bActionNode)
						{
							nodeid = tree.ActionNodeId;
						}
						else
						{
							if (GetStateValue("FeeTypeNode") != null)
							{
								nodeid = (GetStateValue("FeeTypeNode")).ToString();
							}
						}

						// Both sources can leave nodeid empty: the state value may be absent. That
						// case is reported as an error instead of parsing an empty id.
						if (nodeid.Length == 0)
						{
							r += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
						}
						else
						{
							// Load the ApplicationType component.
							IApplicationType appType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;
							// The ApplicationType component is created and registered only once
							// under m_AppTypeCompId. Later calls reuse the same instance, so its
							// FeeTypes collection carries over between calls.
							if (appType == null)
							{
								appType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
								CompList.Add(appType, m_AppTypeCompId);
							}

							// m_FeeType serves both as this state key and as the CompList id of
							// the fee type built below. "Additional" tells the detail page which
							// deposit kind it is editing.
							SaveStateValue(m_FeeType, "Additional");

							// If node selected was an application type, just get the current Process List
							if (nodeid.EndsWith("@APPLICATIONTYPE"))
							{

								IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
								// The previous fee type under m_FeeType is removed before the new
								// one is added, so the dialog always works on a fresh component.
								CompList.RemoveByID(m_FeeType);
								CompList.Add(feeType, m_FeeType);

								//retrieve the application type (AT ID) from node selected
								feeType.ApplicationType.ApplicationTypeKey = int.Parse(nodeid.Substring(18, nodeid.IndexOf("@") - 18));
								SaveStateValue("PROCESSSTATE", "Fees");


								// IsMileStone is false on this path because the fee type is
								// attached to an application type, not to a process state.
								IsMileStone = false;
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "PlanFeeAdditionalDeposit.aspx");

								// The modal window is opened only after the mode and page state
								// values are saved, which the opened page can then read.
								r = OpenModalWindow(PagePath + "/PlanFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
								

							}
							else  // If node selected was a Process State.
							{


							  if (nodeid.EndsWith(m_ProcessStateNodeSuffix))
							  {
								//PS
								//retrieve the process state (PS ID) from node selected
								int nProcessStateKey = int.Parse(nodeid.Substring(18, nodeid.IndexOf("*") - 18));

								//retrieve the application type (AT ID) from node selected
								int nFirstDelimiter = nodeid.IndexOf("*") + 1;
								int nApplicationTypeKey = int.Parse(nodeid.Substring(nFirstDelimiter,
								nodeid.IndexOf("@") - nFirstDelimiter));

								// The shared ApplicationType component is pointed at the parsed
								// key. Its fee type collection is then filtered by both keys and
								// reloaded.
								appType.ApplicationTypeKey = nApplicationTypeKey;

								// Load the process state related fee types.
								appType.FeeTypes.ApplicationType = nApplicationTypeKey;
								appType.FeeTypes.AddOnProcessState = nProcessStateKey;
								r = appType.FeeTypes.Load();

								// Create new fee type and load it up correctly.
								IFeeType createFeeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");

								// Set components & IDs.
								CompList.RemoveByID(m_FeeType);
								CompList.Add(createFeeType, m_FeeType);

								// The new fee type is cleared and then given the process state,
								// application type, key and product family before its process
								// state is loaded.
								createFeeType.Clear();
								createFeeType.AddOnProcessState.ProcessStateKey = nProcessStateKey;
								createFeeType.ApplicationType.ApplicationTypeKey = nApplicationTypeKey;
								createFeeType.FeeTypeKey = 1;
								createFeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.Planning;

								// The dialog opens only when the add-on process state loads. On
								// failure, the failing Result is returned and no state values are
								// changed.
								r = createFeeType.AddOnProcessState.LoadByKey();
								if (r.IsSuccess)
								{
									IsMileStone = true;

									// Show Fee Detail page.
									SaveStateValue("PROCESSSTATE", "Fees");
									SaveStateValue("CurrentMode", "Add");
									SaveStateValue("CurrentPage", "PlanFeeAdditionalDeposit.aspx");

									r = OpenModalWindow(PagePath + "/PlanFeeAdditionalDeposit.aspx", 590, 406, "Additional Deposit Fee Type");
								}
							 }

							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// Any exception, including parse failures on a malformed node id, is shown in an
				// error box. r is returned with whatever value it held at that point.
				OpenErrorBox(ex);
			}
			return r;
		}

		/// <summary>
		/// OnAddInitialFeeType
		/// </summary>
		/// <returns></returns>
		public Result OnAddInitialFeeType()
		{
			Result r = Result.Success;
			try
			{
				TreeSelectionState tree = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (tree != null)
				{
					//Get selected node
					//if error, assume that action event was activated because of the Add button
					//and NOT from the detail event

					string nodeid = "";
					bool bActionNode = false;

					// Same flow as OnAddAdditionalFeeType, but matched against
					// m_INITIALDEPOSITPREFIX. It uses offset 15 instead of 18 when parsing keys,
					// and it opens PlanFeeInitialDeposit.aspx at height 436.
					r = NodeTypeMatch(tree, "gridFeeTypes", "gcProcess1", m_INITIALDEPOSITPREFIX, out bActionNode);
					if (r.IsSuccess)
					{
						if (bActionNode)
						{
							nodeid = tree.ActionNodeId;
						}
						else
						{
							if (GetStateValue("FeeTypeNode") != null)
							{
								nodeid = (GetStateValue("FeeTypeNode")).ToString();
							}
						}

						if (nodeid.Length == 0)
						{
							r += new Result(21, ResultSeverity.Error, "Invalid Node Selection");
						}
						else
						{
							// Load the ApplicationType component.
							IApplicationType appType = CompList.GetByID(m_AppTypeCompId) as IApplicationType;
							if (appType == null)
							{
								appType = (IApplicationType)NewComponent(ApplicationTypeMoniker);
								CompList.Add(appType, m_AppTypeCompId);
							}

							// "Initial" under m_FeeType marks the fee type being added as an
							// initial deposit for the detail page.
							SaveStateValue(m_FeeType, "Initial");
							if (nodeid.EndsWith("@APPLICATIONTYPE"))
							{

								IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
								CompList.RemoveByID(m_FeeType);
								CompList.Add(feeType, m_FeeType);

								//retrieve the application type (AT ID) from node selected
								feeType.ApplicationType.ApplicationTypeKey = int.Parse(nodeid.Substring(15, nodeid.IndexOf("@") - 15));
								SaveStateValue("PROCESSSTATE", "Fees");

								IsMileStone = false;
								SaveStateValue("CurrentMode", "Add");
								SaveStateValue("CurrentPage", "PlanFeeInitialDeposit.aspx");
								r = OpenModalWindow(PagePath + "/PlanFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");

							}
							else
							{
                                if (nodeid.EndsWith(m_ProcessStateNodeSuffix))
                                {

                                    //PS

                                    //retrieve the process state (PS ID) from node selected
                                    int nProcessStateKey = int.Parse(nodeid.Substring(15, nodeid.IndexOf("*") - 15));

                                    //retrieve the application type (AT ID) from node selected
                                    int nFirstDelimiter = nodeid.IndexOf("*") + 1;
                                    int nApplicationTypeKey = int.Parse(nodeid.Substring(nFirstDelimiter,
                                        nodeid.IndexOf("@") - nFirstDelimiter));

                                    appType.ApplicationTypeKey = nApplicationTypeKey;
                                    appType.FeeTypes.ApplicationType = nApplicationTypeKey;
                                    appType.FeeTypes.AddOnProcessState = nProcessStateKey;
                                    r = appType.FeeTypes.Load();

                                    IFeeType feetype = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
                                    CompList.RemoveByID(m_FeeType);
                                    CompList.Add(feetype, m_FeeType);

                                    // Clear existing fee type and load it up correctly.
                                    feetype.Clear();
                                    feetype.AddOnProcessState.ProcessStateKey = nProcessStateKey;
                                    feetype.ApplicationType.ApplicationTypeKey = nApplicationTypeKey;
                                    feetype.FeeTypeKey = 1;
                                    feetype.FeeLibraryType.CDRProductFamily = CDRProductFamily.Planning;

                                    // The later Result replaces the one from FeeTypes.Load, so
                                    // only this load decides whether the dialog opens.
                                    r = feetype.AddOnProcessState.LoadByKey();

                                   if (r.IsSuccess)
                                    {
                                       IsMileStone = true;
                                       SaveStateValue("PROCESSSTATE", "Fees");
                                       SaveStateValue("CurrentMode", "Add");
                                       SaveStateValue("CurrentPage", "PlanFeeInitialDeposit.aspx");

                                       r = OpenModalWindow(PagePath + "/PlanFeeInitialDeposit.aspx", 590, 436, "Initial Deposit Fee Type");
                                   }

								}

							}

						}

					}
				}
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}
			return r;
		}

		/// <summary>
		/// OnProcessStateInitialFeePopup
		/// </summary>
		/// <returns></returns>
		public Result OnProcessStateInitialFeePopup()
		{
			Result r = Result.Success;
			// param[0] is always true. param[1] holds the application type key only when the
			// ApplicationType component is registered; otherwise it stays null.
			object[] param = new object[2];
			param[0] = true;

			//Load the ApplicationType component.
			IApplicationType oApplicationType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
			if (oApplicationType != null)
			{
				if (!oApplicationType.IsLoaded)
				{
					// The component is loaded by its key first when needed, so ApplicationTypeKey
					// reflects a loaded record.
					oApplicationType.LoadByKey();
				}

				param[1] = oApplicationType.ApplicationTypeKey;
			}

			// The calling control's id is stored in the session. FeeInitialMileStonePopupClose
			// reads it to know which control receives the selected key.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			r = CallChildApplet("Welririx.CDR.Planning.PlanProcessStatePopupApplet",
				new EventDelegate(FeeInitialMileStonePopupClose), param);

			return r;
		}

		/// <summary>
		/// FeeInitialMileStonePopupClose
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result FeeInitialMileStonePopupClose(params object[] info)
		{
			if (info != null)
			{
				// The callback acts only when the child applet passes a GridState first and the
				// session still holds the source id. Otherwise it returns Success without changes.
				if (info.Length > 0 && info[0] is GridState)
				{
					if (VContext.Session[SessionPopupSource] != null)
					{
						string sSourceId = (string)VContext.Session[SessionPopupSource];
						// The session entry is removed once read, so a later popup close cannot
						// write into this source control again.
						VContext.Session.Remove(SessionPopupSource);

						GridState grid = info[0] as GridState;
						if (grid != null)
						{
							if (grid.SelectedRows.Count > 0)
							{
								foreach (GridState.GridRow grow in grid.SelectedRows)
								{
									foreach (GridState.GridCell gcell in grow.Cells)
									{
										if (gcell.Column.ID != null)
										{
											if (gcell.Column.Bind.CompareTo("ApplicationProcessState.ProcessStateKey") == 0)
											{
												int nMilestone = int.Parse(gcell.Value.ToString());
												if (nMilestone > 1)
												{ 
													break;
												}
											}
										}
									}
								}
							}
							// The selected key is converted to a string and written into the
							// control that opened the popup. With no selected key, nothing is
							// written.
							if ((grid.SelectedKey) != null)
							{
								return SetControlValue(sSourceId, Welririx.Core.Converter.CastToString(grid.SelectedKey));
							}
						}
					}
				}
			}
			return Result.Success;
		}


		/// <summary>
		/// ValidateStatusCode
		/// </summary>
		/// <param name="grid"></param>
		/// <param name="oStatus"></param>
		/// <param name="statusCodes"></param>
		/// <returns></returns>
		private bool ValidateStatusCode(GridState grid, out IStatusCode oStatus, IStatusCodeLinkCollection statusCodes)
		{
			Result r = Result.Success;
			bool bValid = false;
			// Validation messages are attached to the grid's "gcCode" column, addressed as "<grid
			// id>!gcCode".
			String strGridID = grid.ID + "!" + "gcCode";
			oStatus = (IStatusCode)NewComponent("Welririx.CDR.Planning.StatusCode");
			if (oStatus != null)
			{
				// Reads the first added row, so the grid must hold at least one added row. The out
				// parameter replaces any status component the caller passed in.
				oStatus.Code = (string)grid.AddedRows[0].Cells["gcCode"].Value;

				r = oStatus.Load();
				// A code is valid only if the load succeeds and finds data. The check then fails
				// again if any existing link in statusCodes already uses the same code, compared
				// with case-sensitive string equality.
				if (r.IsSuccess && !r.IsNoDataFound)
				{
					bValid = true;

					foreach (IStatusCodeLink link in statusCodes)
					{
						if (link.StatusCode.Code == oStatus.Code)
						{
						   bValid = false;
						   SetValidationMessage(strGridID, STATUSCODEEXISTS);
						   break;
						}
					}
				}
				else
				{
				  // A failed load or a load with no data both show the invalid-code message, and
				  // the method returns false.
				  SetValidationMessage(strGridID, INVALIDSTATUSCODE);
				}
			}	
			return bValid;
		}

		/// <summary>
		/// OnAddStatusCode
		/// </summary>
		/// <returns></returns>
		public Result OnAddStatusCode()
		{
			Result r = Result.Success;
			// Reads the application type registered under m_ApplTypeCompId. Nothing is added
			// unless this component, the grid and a new status component are all present.
			IApplicationType oAppType = (IApplicationType)CompList.GetByID(m_ApplTypeCompId);
			IStatusCode oStatus =  (IStatusCode)NewComponent("Welririx.CDR.Planning.StatusCode");
			GridState grid = (GridState)GetControlValue(GetDecoratedName("gStatusCodes"));

			if (grid != null && oAppType != null && oStatus != null)
			{
				if (ValidateStatusCode(grid, out oStatus, oAppType.StatusCodes))
				{
					IStatusCodeLink oLink = (IStatusCodeLink)NewComponent("Welririx.CDR.Planning.StatusCodeLink");
					if (oStatus != null && oLink != null)
					{
						oStatus.Code = (string)grid.AddedRows[0].Cells["gcCode"].Value;
						oLink.PlanTypeKey = oAppType;
						oLink.StatusCode = oStatus;

						//Insert StatusCodeLink Record
						r += oLink.AddStatusLink();
						if (r.IsSuccess)
						{
							//Refresh collection
							r += oAppType.StatusCodes.Add(oLink);
							if (r.IsSuccess)							
								grid.Refresh(true);						
						}
					}
				}
			}
			return r;
		}

		/// <summary>
		/// OnDeleteStatusCode
		/// </summary>
		/// <returns></returns>
		public Result OnDeleteStatusCode()
		{
			Result r = Result.Success;
			IApplicationType oAppType = (IApplicationType)CompList.GetByID(m_ApplTypeCompId);
			GridState grid = (GridState)GetControlValue(GetDecoratedName("gStatusCodes"));
			IStatusCodeLink oLink = null;

			if (grid != null && oAppType != null)
			{
				foreach (IStatusCodeLink iLink in oAppType.StatusCodes)
				{
					// Only the first deleted key is used. It is matched against the link codes
					// with case-sensitive equality, and the first match wins. DeletedKeys must
					// hold at least one entry.
					if (iLink.StatusCode.Code == (string)grid.DeletedKeys[0])
					{
						oLink = iLink;
						break;
					}
				}

				if (oLink != null)
				{
					// The record is deleted before the link is removed from the collection, so a
					// failed delete leaves the collection unchanged.
					r = oLink.DeleteStatusLink();
					if (r.IsSuccess)
						r = oAppType.StatusCodes.Remove(oLink);
				}
			}

			// The grid is refreshed even when no link matched or the delete failed, so it shows
			// the collection's current contents.
			if (grid != null)
				grid.Refresh(true);
			return r;
		}

		/// <summary>
		/// StatusCodePopupClosed
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result StatusCodePopupClosed(params object[] val)
		{
			Result r = Result.Success;
			// Expects the selected grid as the first argument. The target control id comes from
			// the session value saved by OnStatusCodePopup, and that value stays in the session
			// here.
			if (val.Length > 0)
			{
				GridState grid = (GridState)val[0];				
				// An empty or null selected key leaves the source control unchanged.
				if (grid != null && grid.SelectedKey != null && grid.SelectedKey.ToString().Length > 0)
				{
					SetControlValue((string)VContext.Session[SessionPopupSource], grid.SelectedKey);
				}
			}
			return r;
		}

		/// <summary>
		/// OnStatusCodePopup
		/// </summary>
		/// <returns></returns>
		public Result OnStatusCodePopup()
		{
			Result r = Result.Success;
			VContext.Session[SessionPopupSource] = VContext.SourceID;

			// The status code collection is shared under the "StatusCodes" id. It is created on
			// first use, and on later calls it is cleared before it is reloaded.
			IStatusCodeCollection oStatusColl = (IStatusCodeCollection)CompList.GetByID("StatusCodes");
			if (oStatusColl == null)
			{
				oStatusColl = (IStatusCodeCollection)NewComponent("Welririx.CDR.Planning.StatusCodeCollection");
				CompList.Add(oStatusColl, "StatusCodes");
			}
			else
			{
				r = oStatusColl.Clear();
			}

			if (!oStatusColl.IsLoaded)
				oStatusColl.Load();


			// The search popup opens only when Clear succeeded. Its close event is routed to
			// StatusCodePopupClosed.
			if (oStatusColl != null && r.IsSuccess)
				r = SystemPopupSearch("Welririx.CDR.Planning.StatusCode", "StatusCode.Code", new EventDelegate(StatusCodePopupClosed));

			return r;
		}

		/// <summary>
		/// OnRuleStatusSearch
		/// </summary>
		/// <returns></returns>
		public Result OnRuleStatusSearch()
		{
			Result r = Result.Success;
			object[] param = new object[2];
			param[0] = true;

			//Load the ApplicationProcessState component.
			IApplicationProcessState oProcessState = (IApplicationProcessState)CompList.GetByID(m_PlanProcessState);
			// Without a registered process state component, no popup opens and Success is
			// returned.
			if (oProcessState != null)
			{
				if (!oProcessState.IsLoaded)
				{
					oProcessState.LoadByKey();
				}
			
				// param[0] is true and param[1] is the application type key of the process state,
				// loaded first if needed.
				param[1] = oProcessState.ApplicationType.ApplicationTypeKey;

				VContext.Session[SessionPopupSource] = VContext.SourceID;
				r = CallChildApplet("Welririx.CDR.Planning.PlanStatusCodePopupApplet",
					new EventDelegate(OnRuleStatusSearchClose), param);
			}
			return r;
		}

		/// <summary>
		/// OnRuleStatusSearchClose
		/// </summary>
		/// <param name="info"></param>
		/// <returns></returns>
		public Result OnRuleStatusSearchClose(params object[] info)
		{
			if (info != null)
			{
				if (info.Length > 0 && info[0] is GridState)
				{
					if (VContext.Session[SessionPopupSource] != null)
					{
						string sSourceId = (string)VContext.Session[SessionPopupSource];
						// The source id is read and then removed from the session before the
						// selected key is written back to that control.
						VContext.Session.Remove(SessionPopupSource);

						GridState grid = info[0] as GridState;
						if ((grid.SelectedKey) != null)
						{
							return SetControlValue(sSourceId, Welririx.Core.Converter.CastToString(grid.SelectedKey));
						}
					}
				}
			}
			return Result.Success;
		}

		/// <summary>
		/// PopulateChildNodes
		/// </summary>
		/// <param name="strNodeId"></param>
		/// <returns></returns>
		private Result PopulateChildNodes(string strNodeId)
		{
			Result r = Result.Success;

			try
			{
                // The branch order matters: process state ids and ids ending in "@PS" are matched
                // first. "AF_" and "GRP_" prefixes, the fee schedule root and application type ids
                // follow, and "PS@" prefixes come last. An id matching none of them returns
                // Success without populating anything.
                if ((strNodeId == m_ProcessState_ID) || (strNodeId.EndsWith("@PS")))
				{
					// Populate Process State Nodes
					r = PopulateProcessStates(strNodeId);
				}
                else if (strNodeId.StartsWith("AF_"))
				{
					//Application Fee Schedule
					r = GetFeeScheduleChildNodes(strNodeId);
				}
                else if (strNodeId == m_FEESCHEDULES_ID)
                {
                    r = GetFeeGroupChildNodes(strNodeId);
                }
                else if (strNodeId.StartsWith("GRP_"))
                {
                    r = PopulateCodeViolationGroup(strNodeId);
                }
                else if ((strNodeId == m_APPLICATIONTYPES_ID) || (strNodeId.EndsWith("@AT")))
				{
					r = GetApplicationTypesChildNodes(strNodeId);
				}
                else if (strNodeId.StartsWith("PS@"))
                {
                    // After a "PS@" node is populated, the types area switches to the application
                    // types grid, but only on success.
                    r = PopulateProcessStateNode(strNodeId);
                    if (r.IsSuccess)
                    {
                        SwapView("uccTypes", PagePath + "/PlanApplicationTypesGrid.ascx");
                    }
                }

			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}

			return r;
		}


		/// <summary>
		/// AddPopupMenuCommand
		/// </summary>
		/// <param name="commands"></param>
		/// <param name="sDisplayText"></param>
		/// <param name="sHandler"></param>
		/// <param name="nViewAccessId"></param>
        private void AddPopupMenuCommand(ref MenuCommandCollection commands, string sDisplayText, string sHandler, int nViewAccessId)
		{
			try
			{
                // Each menu command carries a view access id along with its text and handler name.
                // A failure while adding is shown in an error box and the command is skipped.
                MenuCommand cmd = new MenuCommand(sDisplayText, sHandler);
				cmd.ViewAccessId = nViewAccessId;

				commands.Add(cmd);
			}
			catch (System.Exception ex)
			{
				OpenErrorBox(ex);
			}
		}
		#region Detail Type Validation
		/// <summary>
		/// ValidateInspectionType
		/// </summary>
		/// <param name="oInspectionType"></param>
		/// <param name="oApType"></param>
		/// <param name="bDisplayMessage"></param>
		/// <param name="sMsgID"></param>
		/// <returns></returns>
		private  Result ValidateInspectionType(ref IInspectionType oInspectionType, 
			IApplicationType oApType, bool bDisplayMessage, string sMsgID)
		{
			Result r = Result.Success;

			// A null type or an empty code skips validation entirely and returns Success with the
			// reference unchanged.
			if (oInspectionType != null && oInspectionType.Code.Length > 0)
			{
				// A separate component is built to check the code against the given application
				// type, so the caller's object is not altered while checking.
				IInspectionType InspectType = (IInspectionType)ServerApplication.NewComponent(
					"Welririx.CDR.Planning.InspectionType", null, CurrentUser);
				if (InspectType != null)
				{
					InspectType.Code = oInspectionType.Code;
					InspectType.ApplicationType = oApType;
					r = InspectType.ValidateInspectionType();

					// On a failure or no data, the failing Result is returned. A message is shown
					// only when bDisplayMessage is set, and oInspectionType keeps its old value.
					if (r.HasFailed || r.IsNoDataFound)
					{
						if (bDisplayMessage)
							SetValidationMessage(sMsgID, "Invalid value for Inspection Type");

					}
					else
					{
						// When the caller's object already has a key above 1, that record is
						// reloaded. If its code and description match the caller's, ignoring case,
						// the reloaded record is kept. Otherwise the validated component is loaded
						// and returned through the ref parameter instead.
						if (oInspectionType.InspectionTypeKey > 1)
						{
							IInspectionType InspectType1 = (IInspectionType)ServerApplication.NewComponent(
								"Welririx.CDR.Planning.InspectionType", null, CurrentUser);
							if (InspectType1 != null)
							{
								InspectType1.InspectionTypeKey = oInspectionType.InspectionTypeKey;
								InspectType1.LoadByKey();

								if (oInspectionType.Code.ToUpper().Equals(InspectType1.Code.ToUpper()) &&
									oInspectionType.Description.ToUpper().Equals(InspectType1.Description.ToUpper()))
								{
									oInspectionType = InspectType1;
								}
								else
								{
									InspectType.LoadByKey();
									oInspectionType = InspectType;
								}
							}

						}
						else
						{
							InspectType.LoadByKey();
							oInspectionType = InspectType;
						}
					}
				}

			}
			return r;
		}

		/// <summary>
		/// ValidateReviewType
		/// </summary>
		/// <param name="oReviewType"></param>
		/// <param name="oApType"></param>
		/// <param name="bDisplayMessage"></param>
		/// <param name="sMsgID"></param>
		/// <returns></returns>
		private  Result ValidateReviewType(ref IReviewType oReviewType, IApplicationType 
			oApType, bool bDisplayMessage, string sMsgID)
		{
			Result r = Result.Success;

			// Mirrors ValidateInspectionType for review types: it checks the code against the
			// application type, then replaces oReviewType with either the record reloaded by its
			// own key or the validated component.
			if (oReviewType != null && oReviewType.Code.Length > 0)
			{
				IReviewType ReviewType = (IReviewType)ServerApplication.NewComponent(
					"Welririx.CDR.Planning.ReviewType", null, CurrentUser);
				if (ReviewType != null)
				{
					ReviewType.Code = oReviewType.Code;
					ReviewType.ApplicationType = oApType;
					r = ReviewType.ValidateReviewType();

					if (r.HasFailed || r.IsNoDataFound)
					{
						if (bDisplayMessage)
							SetValidationMessage(sMsgID, "Invalid value for Review Type");
					}
					else
					{
						if (oReviewType.ReviewTypeKey > 1)
						{
							IReviewType ReviewType1 = (IReviewType)ServerApplication.NewComponent(
								"Welririx.CDR.Planning.ReviewType", null, CurrentUser);
							if (ReviewType1 != null)
							{
								ReviewType1.ReviewTypeKey = oReviewType.ReviewTypeKey;
								ReviewType1.LoadByKey();

								// Code and description are compared case-insensitively. Both must
								// match for the existing keyed record to be kept.
								if (oReviewType.Code.ToUpper().Equals(ReviewType1.Code.ToUpper()) &&
									oReviewType.Description.ToUpper().Equals(ReviewType1.Description.ToUpper()))
								{
									oReviewType = ReviewType1;
								}
								else
								{
									ReviewType.LoadByKey();
									oReviewType = ReviewType;
								}
							}
						}
						else
						{
							ReviewType.LoadByKey();
							oReviewType = ReviewType;
						}
					}
				}

			}
			return r;
		}
		

		/// <summary>
		/// ValidateOpenCases
		/// </summary>
		/// <param name="oOpen"></param>
		/// <param name="obj"></param>
		/// <param name="bAdd"></param>
		/// <returns></returns>
		private Result ValidateOpenCases(IProcessStateCaseStatusCheck oOpen, 
			IProcessStateStatusCheck obj, bool bAdd)
		{
			Result r = Result.Success;

			// An empty status skips all checks and returns Success.
			if (oOpen.CaseInfoStatus.Length > 0)
			{
				Welririx.CDR.CodeEnforcement.IStatusCode oStatus = (Welririx.CDR.CodeEnforcement.IStatusCode)NewComponent("Welririx.CDR.CodeEnforcement.StatusCode", CurrentUser);
				if (oStatus != null)
				{
					oStatus.Code = oOpen.CaseInfoStatus;

					// The status is checked against the code enforcement status codes. On success,
					// the stored code replaces what was typed.
					r = oStatus.CheckInDatabase();
					if (r.HasFailed || r.IsNoDataFound)
					{
						string sGridName = GetGridName("gOpenCheckTypeStatus");
						string sGridID = sGridName + "!gcStatus";
						SetValidationMessage(sGridID, "Invalid value for Status Code");
					}
					else
					{
						oOpen.CaseInfoStatus = oStatus.Code;
					}
				}
				
			   
				if (r.IsSuccess && !r.IsNoDataFound)
				{	
					// A duplicate check runs only after a successful lookup. When editing (bAdd
					// false), the entry with the same key is skipped so a record is not compared
					// with itself. When adding, every existing entry is compared.
					foreach (IProcessStateCaseStatusCheck obj1 in obj.ProcessStateCaseStatusChecks)
					{
						if ((!bAdd &&
							obj1.ProcessStateCaseStatusCheckKey != oOpen.ProcessStateCaseStatusCheckKey)
							|| bAdd)
						{
							// A match is found when both statuses are empty, or when the statuses
							// are equal ignoring case. The first match sets an error Result and a
							// grid message and ends the loop.
							if (((oOpen.CaseInfoStatus.Length == 0) && (obj1.CaseInfoStatus.Length == 0)) ||
								(oOpen.CaseInfoStatus.Length > 0 &&
								obj1.CaseInfoStatus.ToUpper() == oOpen.CaseInfoStatus.ToUpper()))
							{							
								r = new Result(21, ResultSeverity.Error, "Found existing Open Case Status Check");
								string sGridName = GetGridName("gOpenCheckTypeStatus");
								string sGridID = sGridName + "!gcStatus";
								SetValidationMessage(sGridID, "Found existing Open Case Status Code");
								break;
							}
						}
					}
				}
			}
			return r;
		}
		#endregion

        private void LoadApplicationDetailsGrid(string nodeID, out bool bHandled)
        {
            // bHandled is set to true before any work, so it is true even when the node id matches
            // neither branch or an exception is caught.
            bHandled = true;
            try
            {
                IApplicationDetailTypeCollection applDetailTypes = null;
                if (nodeID.EndsWith("@APPLICATIONTYPE"))
                {
                        applDetailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);
                        if (applDetailTypes == null)
                        {
                            applDetailTypes = (IApplicationDetailTypeCollection)NewComponent(ApplDetailTypeCollectionMoniker);
                            if (applDetailTypes != null)
                            {
                                CompList.Add(applDetailTypes, m_APPLICATIONDETAILTYPECOLLECTION_ID);
                            }
                        }

                        // retrieve the application type (AT ID) from node selected
                        applDetailTypes.Clear();
                        // The key lies between the node prefix and the "@APPLICATIONTYPE" suffix
                        // (16 characters). For example, with a 5-character prefix and a
                        // 23-character id, Substring(5, 23-5-16) takes the 2 digits.
                        applDetailTypes.ApplicationType = int.Parse(nodeID.Substring(m_ApplicationDetailsNodePrefix.Length, nodeID.Length - m_ApplicationDetailsNodePrefix.Length - "@APPLICATIONTYPE".Length));
                        applDetailTypes.Load();
                        CmdSwapView decorator;
                        SwapView("uccTypes", PagePath + ApplicationDetailsATPage, out decorator);
                }
                else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                {
                    // For a process state node, the collection is filtered by add-on process state
                    // instead of application type. The key is the text between the prefix and
                    // m_ProcessStateNodeSuffix.
                    SaveStateValue("PROCESSSTATE", "Details");
                    applDetailTypes = (IApplicationDetailTypeCollection)CompList.GetByID(m_APPLICATIONDETAILTYPECOLLECTION_ID);
                    if (applDetailTypes == null)
                    {
                        applDetailTypes = (IApplicationDetailTypeCollection)NewComponent(ApplDetailTypeCollectionMoniker);
                        if (applDetailTypes != null)
                        {
                            CompList.Add(applDetailTypes, m_APPLICATIONDETAILTYPECOLLECTION_ID);
                        }
                    }

                    // retrieve the process state from node selected
                    applDetailTypes.Clear();
                    // Clear runs before the new filter is set, so Load brings back only detail
                    // types for this process state.
                    applDetailTypes.AddOnProcessState = int.Parse(nodeID.Substring(m_ApplicationDetailsNodePrefix.Length, nodeID.Length - m_ApplicationDetailsNodePrefix.Length - m_ProcessStateNodeSuffix.Length));
                    applDetailTypes.Load();
                    CmdSwapView decorator;
                    SwapView("uccTypes", PagePath + ApplicationDetailsPSPage, out decorator);
                }

            }
            catch(Exception ex)
            {
                OpenErrorBox(ex);
            }
        }
	}
}
