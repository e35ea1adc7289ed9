/*
 * Keeps the planning status code list shown in the PlanStatusCode page grid, turning grid adds,
 * edits and deletes into database changes. Each status code is paired with an access-control item
 * whose name follows the code, and adds and renames copy that item into the virtual access groups
 * whose source group key is DUPLICATESTATUSNODEID. SetDefaultValues creates the collections once
 * and registers them in CompList under string keys, and the grid handlers later fetch them by
 * those keys. The grid handlers run their database steps inside a named transaction on the status
 * object, committing when every step succeeds and rolling back otherwise. A delete is refused
 * while a link, application, milestone or log still uses the code.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.AccessControl;

using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class PlanStatusCodeApplet : VisualApplet
	{
		/// <summary>
		/// Key of the access group that status code access items are filed under; it is also the
		/// SourceGroupKey that marks the virtual groups which receive copies of those items.
		/// </summary>
		private const int	DUPLICATESTATUSNODEID				= 5367;

		/// <summary>
		/// Keys under which SetDefaultValues registers each collection in CompList; the grid
		/// handlers use the same keys with GetByID, so renaming one here without the other breaks
		/// the lookup.
		/// </summary>
		private const string	m_STATUSCODECOL				= "StatusCode";
		private const string	m_STATUSCODELINKCOL			= "StatusCodeLink";
		private const string	m_PLANNINGAPPLICATION		= "PlanningApplication";
		private const string	m_APPLICATIONPROCESSSTATE	= "ApplicationProcessState";
		private const string	m_STATUSLOG					= "StatusLog";

		/// <summary>
		/// Moniker strings passed to NewComponent to create each business object or collection.
		/// </summary>
		private const string	m_Moniker_StatusCode			= "Welririx.CDR.Planning.StatusCode";
		private const string	m_Moniker_StatusCodeCollection	= "Welririx.CDR.Planning.StatusCodeCollection";
		private const string	m_Moniker_AccessItem			= "Welririx.Core.AccessControl.AccessItem";
		private const string	m_Moniker_AccessItemCollection	= "Welririx.Core.AccessControl.AccessItemCollection";
		private const string	m_Moniker_AccessGroup			= "Welririx.Core.AccessControl.AccessGroup";
		private const string	m_Moniker_AccessGroupCollection	= "Welririx.Core.AccessControl.AccessGroupCollection";
        private const string    m_Moniker_StatusCodeLinkCollection = "Welririx.CDR.Planning.StatusCodeLinkCollection";
		private const string    m_Moniker_PlanningApplicationCollection = "Welririx.CDR.Planning.PlanningApplicationCollection";
        private const string    m_Moniker_ApplicationProcessStateCollection = "Welririx.CDR.Planning.ApplicationProcessStateCollection";
        private const string    m_Moniker_StatusLogCollection = "Welririx.CDR.Planning.StatusLogCollection";

		#region Application URLs
		/// <summary>
		/// PageUrl is used both by InitView and as the page name the main business object
		/// collection is tied to.
		/// </summary>
		protected override string PageUrl 
		{ 
			get { return PagePath + "/PlanStatusCode.aspx"; } 
		}
		#endregion

		#region SetDefaultValues() and InitView()

		/// <summary>
		/// Runs the base defaults first and only adds the collections if that succeeded. The status
		/// code collection is the grid's data. The link, application, milestone-state and log
		/// collections are held only so DeleteGridRows can check whether a code is still in use.
		/// Exceptions are shown in an error box, and the result of the base call is returned.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result	theResult = Result.Success;
			
			try
			{
				theResult = base.SetDefaultValues();
			
				if(theResult.IsSuccess)
				{
					// Components are created for CurrentUser, and a null from NewComponent just
					// leaves that key out of CompList, which later lookups treat as a missing
					// collection.
					IStatusCodeCollection theStatusCodeCollection = (IStatusCodeCollection)NewComponent(m_Moniker_StatusCodeCollection, CurrentUser);

					if(theStatusCodeCollection != null)
						CompList.Add(theStatusCodeCollection, m_STATUSCODECOL);

					IStatusCodeLinkCollection theStatusCodeLinkCollection = (IStatusCodeLinkCollection)NewComponent(m_Moniker_StatusCodeLinkCollection, CurrentUser);
					if(theStatusCodeLinkCollection != null)
						CompList.Add(theStatusCodeLinkCollection, m_STATUSCODELINKCOL);

					IPlanningApplicationCollection thePlanningApplicationCollection = (IPlanningApplicationCollection)NewComponent(m_Moniker_PlanningApplicationCollection, CurrentUser);
					if(thePlanningApplicationCollection != null)
						CompList.Add(thePlanningApplicationCollection, m_PLANNINGAPPLICATION);

					IApplicationProcessStateCollection theApplicationProcessStateCollection = (IApplicationProcessStateCollection)NewComponent(m_Moniker_ApplicationProcessStateCollection, CurrentUser);
					if(thePlanningApplicationCollection != null)
						CompList.Add(theApplicationProcessStateCollection, m_APPLICATIONPROCESSSTATE);

					IStatusLogCollection theStatusLogCollection = (IStatusLogCollection)NewComponent(m_Moniker_StatusLogCollection, CurrentUser);
					if(thePlanningApplicationCollection != null)
						CompList.Add(theStatusLogCollection, m_STATUSLOG);
				}	
			}
			catch(Exception errExc)
			{
				OpenErrorBox(errExc);
			}

			return theResult;
		}

		/// <summary>
		/// Tells the framework that PlanStatusCode.aspx is backed by the status code collection
		/// stored under m_STATUSCODECOL.
		/// </summary>
		public override Result GetMainBusObjPageCollection(out BusObjPageCollection BusObjColl)
		{
			BusObjColl = new BusObjPageCollection();
			BusObjColl.Add(new BusObjPageItem("PlanStatusCode.aspx", m_Moniker_StatusCodeCollection, m_STATUSCODECOL));

			return Result.Success;
		}

		/// <summary>
		/// Shows the page given by PageUrl.
		/// </summary>
		public override Result InitView()
		{
			return SetViewPage(PageUrl);
		}
		
		#endregion SetDefaultValues() and InitView()

		#region Applet Methods
		/// <summary>
		/// After the base load succeeds, fills the status code collection so the grid has rows to
		/// show. A failed base result skips the load and is returned as is.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result theResult = base.InitialLoad();

			theResult = base.InitialLoad();

			if (theResult.IsSuccess)
			{
				theResult = LoadStatusCodes();
			}

			return theResult;
		}

		/// <summary>
		/// Closing the status code view needs no saving or cleanup here, so the close is passed
		/// straight to CloseView.
		/// </summary>
		public Result OnCloseStatusCode()
		{
			return CloseView();
		}
		#endregion

		#region Grid Methods
		/// <summary>
		/// Saves an edited grid row. The row is matched to a status by its old key (gcKey) against
		/// the access item name, not the code. When the name is unchanged, only dates and
		/// description are saved and virtual items are checked without renaming. When the code
		/// changes, the code, its access item name and the matching virtual items are all renamed
		/// inside the UpdateStatus transaction.
		/// </summary>
		protected override Result UpdateGridRows(GridState grid)
		{
			Result				theResult = Result.Success;
			IStatusCode	oStatus;

			try
			{
				// Only the first updated row is read, so one save handles one edited row.
				if(grid.UpdatedRows.Count > 0)
				{
					oStatus = null;
					// Each cell is read with ToString, so the cells are expected to hold values;
					// an empty status cell means the row is ignored.
					string sOldKey = grid.UpdatedRows[0].Cells["gcKey"].Value.ToString();
					string sNewKey = grid.UpdatedRows[0].Cells["gcStatus"].Value.ToString();
					string sDesc = grid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
					string sEDate = grid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sXDate = grid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

					// An empty new code skips the whole update, so a status cannot be saved with a
					// blank code.
					if(sNewKey.Length > 0)
					{
						IStatusCodeCollection theStatuses = (IStatusCodeCollection)CompList.GetByID(m_STATUSCODECOL);
						if(theStatuses != null)
						{
							foreach(IStatusCode theStatus in theStatuses)
							{
								// Matching by the access item name works because adds and renames
								// keep that name equal to the code.
								if(theStatus.AccessItem.AccessName == sOldKey)
								{
									oStatus = theStatus;
									break;
								}
							}
						}
						
						// A key that matches no loaded status leaves oStatus null and the edit is
						// silently dropped with a success result.
						if(oStatus != null)
						{
							// Empty date cells leave the stored dates untouched; a non-empty value
							// that DateTime.Parse rejects throws and ends up in the error box.
							if(sEDate.Length > 0)
							{
								oStatus.EffectiveDate = DateTime.Parse(sEDate);
							}
							if(sXDate.Length > 0)
							{
								oStatus.ExpireDate = DateTime.Parse(sXDate);
							}
							oStatus.Description = sDesc;

							// If the code is unchanged, nothing in access control needs renaming,
							// so only the status row is updated and virtual items are added where
							// missing (bUpdate false).
							if(oStatus.AccessItem.AccessName == sNewKey)
							{
								if(theResult.IsSuccess)	//if not changed save the rest of the detail.
								{
									theResult = oStatus.BeginTransaction("UpdateStatus");
									if(theResult.IsSuccess)
									{
										theResult = oStatus.Update();
										if(theResult.IsSuccess)
										{
											theResult = UpdateVirtualNodes(oStatus, false);
											if(theResult.IsSuccess)
											{
												theResult += oStatus.CommitTransaction("UpdateStatus");
												grid.Refresh(true);
											}
											else
											{
												theResult += oStatus.RollBackTransaction("UpdateStatus");
											}
										}
										else
										{
											theResult += oStatus.RollBackTransaction("UpdateStatus");
										}
									}
								}
							}
							else
							{
								// A rename touches three places: the status code, its own access
								// item and the copies in virtual groups. All of them run under the
								// UpdateStatus transaction, so a failure at any step rolls all of
								// them back.
								theResult = oStatus.BeginTransaction("UpdateStatus");
								if(theResult.IsSuccess)
								{
									// The new code is set only after the transaction has begun, so
									// a failed begin leaves the object's code as it was.
									oStatus.Code = sNewKey;

									theResult = oStatus.Update();
									if(theResult.IsSuccess)
									{
										// UpdateAccessItem copies the new code into the access
										// item name, which is what later edits use to find this
										// status.
										theResult = UpdateAccessItem(oStatus);
										if(theResult.IsSuccess)
										{
											// bUpdate true makes UpdateVirtualItem rename group
											// items whose SourceId points at this status's access
											// item.
											theResult = UpdateVirtualNodes(oStatus, true);
											if(theResult.IsSuccess)
											{
												theResult += oStatus.CommitTransaction("UpdateStatus");
												grid.Refresh(true);
											}
											else
											{
												theResult += oStatus.RollBackTransaction("UpdateStatus");
											}
										}
										else
										{
											theResult += oStatus.RollBackTransaction("UpdateStatus");
										}
									}
									else
									{
										theResult += oStatus.RollBackTransaction("UpdateStatus");
									}
								}
								else
								{
									theResult += oStatus.RollBackTransaction("UpdateStatus");
								}
							}
						}
					}
				}	
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}

			return theResult;
		}

		/// <summary>
		/// Deletes the status for the first deleted grid key, matched on Code. The key is first
		/// checked against four dependent collections, in order: links, applications, process
		/// states and logs. The first reference found cancels the delete and returns a CANNOTDELETE
		/// error naming that kind of record. Otherwise the virtual items, the status and its access
		/// item are removed, the RemoveStatus transaction is committed, and the status is taken out
		/// of the in-memory collection.
		/// </summary>
		protected override Result DeleteGridRows(GridState grid)
		{
			Result				theResult = Result.Success;
			IStatusCode	oStatus;
			IAccessItem			theAccessItem;

			try
			{
				IStatusCodeCollection theStatuses = (IStatusCodeCollection)CompList.GetByID(m_STATUSCODECOL);
				
				// Only the first deleted key is handled, and nothing happens unless the status
				// collection is present in CompList.
				if(grid.DeletedKeys.Count > 0 && theStatuses != null)
				{
					string sDeletedKey = grid.DeletedKeys[0].ToString();
					if(sDeletedKey.Length > 0)
					{
						oStatus = null;
						// Codes are compared exactly here, with no case folding.
						foreach(IStatusCode theStatus in theStatuses)
						{
							if(theStatus.Code == grid.DeletedKeys[0].ToString())
							{
								oStatus = theStatus;
								break;
							}
						}
				
						if(oStatus != null)
						{
							// The transaction is begun before the dependency checks so every
							// refusal path can roll it back the same way.
							theResult = oStatus.BeginTransaction("RemoveStatus");
							if(theResult.IsSuccess)
							{
								IStatusCodeLinkCollection theStatusCodeLinks = (IStatusCodeLinkCollection)CompList.GetByID(m_STATUSCODELINKCOL);
								IPlanningApplicationCollection thePlanningApplications = (IPlanningApplicationCollection)CompList.GetByID(m_PLANNINGAPPLICATION);
								IApplicationProcessStateCollection theApplicationProcessStates = (IApplicationProcessStateCollection)CompList.GetByID(m_APPLICATIONPROCESSSTATE);
								IStatusLogCollection theStatusLogs = (IStatusLogCollection)CompList.GetByID(m_STATUSLOG);

								bool bCancel = false;
								// If any of the four dependent collections is missing from
								// CompList, the delete is rolled back and a message box is shown
								// instead of risking removing a code still in use.
								if(theStatusCodeLinks != null && thePlanningApplications != null && theApplicationProcessStates != null && theStatusLogs != null)
								{
									// Each dependent collection is loaded only on first need, so
									// later deletes reuse the rows already in memory.
									if(!theStatusCodeLinks.IsLoaded) theStatusCodeLinks.Load();
									if(!thePlanningApplications.IsLoaded) thePlanningApplications.Load();
									if(!theApplicationProcessStates.IsLoaded) theApplicationProcessStates.Load();
									if(!theStatusLogs.IsLoaded) theStatusLogs.Load();

									// For example, a code used by one link and one log is refused
									// with the "Application Type" message, because links are
									// checked first and the check stops at the first match.
									foreach(IStatusCodeLink theStatusCodeLink in theStatusCodeLinks)
									{
										if(theStatusCodeLink.StatusCode.Code == grid.DeletedKeys[0].ToString())
										{
											grid.Refresh(true);
											// The localized CannotDelete text is formatted with
											// the kind of record that still refers to the code;
											// the grid is refreshed so the row the user deleted
											// shows again.
											theResult = new Result(StatusCodeAppletError.CANNOTDELETE, ResultSeverity.Error, string.Format(LoadLocalString("CannotDelete", new string[0]), "Application Type"));
											bCancel = true;
											break;
										}
									}
									if(!bCancel)
									{
										foreach(IPlanningApplication thePlanningApplication in thePlanningApplications)
										{
											if(thePlanningApplication.PlanApplicationStatus.Code == grid.DeletedKeys[0].ToString())
											{
												grid.Refresh(true);
												theResult = new Result(StatusCodeAppletError.CANNOTDELETE, ResultSeverity.Error, string.Format(LoadLocalString("CannotDelete", new string[0]), "Application"));
												bCancel = true;
												break;
											}
										}
									}
									if(!bCancel)
									{
										foreach(IApplicationProcessState theApplicationProcessState in theApplicationProcessStates)
										{
											if(theApplicationProcessState.PlanApplicationStatus.Code == grid.DeletedKeys[0].ToString())
											{
												grid.Refresh(true);
												theResult = new Result(StatusCodeAppletError.CANNOTDELETE, ResultSeverity.Error, string.Format(LoadLocalString("CannotDelete", new string[0]), "Milestone"));
												bCancel = true;
												break;
											}
										}
									}
									if(!bCancel)
									{
										foreach(IStatusLog theStatusLog in theStatusLogs)
										{
											if(theStatusLog.PlanApplicationStatus.Code == grid.DeletedKeys[0].ToString())
											{
												grid.Refresh(true);
												theResult = new Result(StatusCodeAppletError.CANNOTDELETE, ResultSeverity.Error, string.Format(LoadLocalString("CannotDelete", new string[0]), "Log"));
												bCancel = true;
												break;
											}
										}
									}

									// Removal order is virtual items, then the status row, then
									// the access item, so the copies are gone before the item they
									// point to.
									if(!bCancel)
									{
										theAccessItem = (IAccessItem)NewComponent(m_Moniker_AccessItem);
										if(theAccessItem != null)
										{
											// Only the access ID is copied into a new item;
											// DeleteAccessItem reloads the full item by that key
											// before deleting it.
											theAccessItem.AccessId = oStatus.AccessItem.AccessId;

											// Clears the copies of this status's access item held
											// in virtual groups.
											theResult = oStatus.RemoveVirtualItems();
											
											if(theResult.IsSuccess)
											{
												theResult = oStatus.Delete();
												if(theResult.IsSuccess)
												{
													// DeleteAccessItem runs its own DeleteStatusAccess
													// transaction nested inside RemoveStatus.
													theResult = DeleteAccessItem(theAccessItem);
                                                    if (theResult.IsSuccess)
                                                    {
                                                        theResult += oStatus.CommitTransaction("RemoveStatus");
                                                        // The status is dropped from the in-memory
                                                        // collection only after the commit, so a rolled-back
                                                        // delete keeps the grid row.
                                                        theResult += theStatuses.Remove(oStatus);
                                                        grid.Refresh(true);
                                                    }
                                                    else
                                                    {
                                                        theResult += oStatus.RollBackTransaction("RemoveStatus");
                                                    }
												}
												else
												{
													theResult += oStatus.RollBackTransaction("RemoveStatus");												
												}
											}
											else
											{
												theResult += oStatus.RollBackTransaction("RemoveStatus");
											}
										}
										else
										{
											theResult += oStatus.RollBackTransaction("RemoveStatus");										
										}
									}
									else
									{
										theResult += oStatus.RollBackTransaction("RemoveStatus");										
									}
								}
								else
								{
									theResult += oStatus.RollBackTransaction("RemoveStatus");
									OpenMessageBox("Could not retrieve component collection");
								}
							}
						}
					}
				}	
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}

			return theResult;
		}

		/// <summary>
		/// Inserts the first added grid row as a new status code. The code is checked for length
		/// and duplicates before anything is written. Then the access item is added, followed by
		/// the status, followed by its virtual group copies, all inside the AddStatus transaction.
		/// A duplicate found by validation or reported by the database is shown on the status cell.
		/// Other failures are returned through theErrorResult, so a validation message alone
		/// returns success.
		/// </summary>
		protected override Result AddGridRows(GridState grid)
		{
			Result				theResult = Result.Success;
			Result				theErrorResult = Result.Success;
			
			// Validation - Enforce unique code
			string sCtlName = GetGridName("gStatusCode");
			// The validation target is the grid control's key in the page values followed by the
			// status column name; an empty grid name still yields "!gcStatus".
			string sCtlIdentifier = sCtlName + "!gcStatus";
			string sValidationMessage = "";

			try
			{
				if(grid.AddedRows.Count > 0)
				{
					string sNewStatus = grid.AddedRows[0].Cells["gcStatus"].Value.ToString();
					string sDesc = grid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEDate = grid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sXDate = grid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();

					// A failed check sets the message on the cell and adds nothing; an empty code
					// passes the check but is then skipped by the length test below.
					if(!ValidateStatusCode(sNewStatus, ref sValidationMessage))
					{
						SetValidationMessage(sCtlIdentifier, sValidationMessage);
					}
					else if(sNewStatus.Length > 0)
					{
						// The new status gets its code, dates and description before the
						// transaction starts; none of it is stored until Add runs.
						IStatusCode oStatus = (IStatusCode)NewComponent(m_Moniker_StatusCode);

						if(oStatus != null)
						{
							oStatus.Code = sNewStatus;
							if(sEDate.Length > 0)
							{
								oStatus.EffectiveDate = DateTime.Parse(sEDate);
							}
							if(sXDate.Length > 0)
							{
								oStatus.ExpireDate = DateTime.Parse(sXDate);
							}
							oStatus.Description = sDesc;

							//Transaction start
							theResult = oStatus.BeginTransaction("AddStatus");

							// The access item is added before the status, so the status is saved
							// with an access item that already has its ID.
							if(theResult.IsSuccess)
								theResult = AddAccessItem(oStatus);
							if(theResult.IsSuccess)
							{
								theResult = oStatus.Add();
								if(theResult.IsSuccess)
								{
									theResult = AddVirtualNodes(oStatus);
									if(theResult.IsSuccess)
									{
										// The new status is added to the in-memory collection only
										// after the commit, so the grid and later duplicate checks
										// include it.
										theResult += oStatus.CommitTransaction("AddStatus");
										IStatusCodeCollection theStatuses = (IStatusCodeCollection)CompList.GetByID(m_STATUSCODECOL);
										if(theStatuses != null)
										{
											theResult += theStatuses.Add(oStatus);
											grid.Refresh(true);
										}
										// Copying the final result here makes any warnings from
										// commit or the collection add reach the caller.
										theErrorResult = theResult;
									}
									else
									{
										theResult += oStatus.RollBackTransaction("AddStatus");
										// When the combined description contains the
										// duplicate-record text past its first character, the
										// failure is shown as a duplicate code on the cell and not
										// returned as an error.
										if(theResult.Description.IndexOf("Record already exists.") > 0)
										{
											sValidationMessage = StatusCodeAppletErrorMsg.STATUSCODEDUP;
											SetValidationMessage(sCtlName + "!gcStatus", sValidationMessage);
										}
										else
										{
											theErrorResult = theResult;
										}
									}
								}
								else
								{
									theResult += oStatus.RollBackTransaction("AddStatus");
									if(theResult.Description.IndexOf("Record already exists.") > 0)
									{
										sValidationMessage = StatusCodeAppletErrorMsg.STATUSCODEDUP;
										SetValidationMessage(sCtlName + "!gcStatus", sValidationMessage);
									}
									else
									{
										theErrorResult = theResult;
									}
								}
							}
							else
							{
								theResult += oStatus.RollBackTransaction("AddStatus");
								if(theResult.Description.IndexOf("Record already exists.") > 0)
								{
									sValidationMessage = StatusCodeAppletErrorMsg.STATUSCODEDUP;
									SetValidationMessage(sCtlName + "!gcStatus", sValidationMessage);
								}
								else
								{
									theErrorResult = theResult;
								}
							}
						}
					}
				}
			}
			catch(Exception exc)
			{
				OpenErrorBox(exc);
			}

			// theErrorResult stays Success unless a step failed for a reason other than a
			// duplicate, or the add went through.
			return theErrorResult;
		}
	
		#endregion

		#region ValidateStatusCode
		/// <summary>
		/// Returns false with a message when the code is longer than 10 characters or already
		/// exists. The existing codes are loaded if needed. On Oracle both codes are upper-cased
		/// before CompareTo, so "ap" clashes with an existing "AP"; on other vendors the same pair
		/// is allowed.
		/// </summary>
		bool ValidateStatusCode(string StatusCode, ref string Message)
		{
			bool bRetVal = true;
            string sDBType = CurrentUser.GetProvider().PlatformVendor.ToString();

			// The length check comes first, so an over-long code is reported as too long even if
			// it is also a duplicate.
			if(StatusCode.Length > 10)
			{
				bRetVal = false;
				Message = StatusCodeAppletErrorMsg.STATUSCODELEN;
			}
			else
			{
				IStatusCodeCollection theStatuses = (IStatusCodeCollection)CompList.GetByID(m_STATUSCODECOL);
				if(theStatuses != null)
				{
					string sCompareStatus = StatusCode;
                    // The vendor name is compared as a plain string.
                    if (sDBType == "Oracle")
					    sCompareStatus = StatusCode.ToUpper();
					
					if(!theStatuses.IsLoaded) theStatuses.Load();
					foreach(IStatusCode theStatus in theStatuses)
					{
						string sExistingStatus = theStatus.Code;
						if (sDBType == "Oracle")
							sExistingStatus = theStatus.Code.ToUpper();

						// CompareTo returning 0 means the two codes are equal; the first match
						// ends the scan.
						if(sExistingStatus.CompareTo(sCompareStatus)==0)
						{
							bRetVal = false;
							Message = StatusCodeAppletErrorMsg.STATUSCODEDUP;
							break;							
						}
					}
				}
			}
			return bRetVal;
		}
		#endregion

		#region Helper Methods

		/// <summary>
		/// Returns the first page control key that ends with sName, or an empty string when none
		/// does. The keys are read from VContext.ControlValues, so the full key carries whatever
		/// prefix the page gave the grid.
		/// </summary>
		private string GetGridName(string sName)
		{
			string sRetVal = "";
			string sKey = "";

			IDictionaryEnumerator theEnum = VContext.ControlValues.GetEnumerator();
			if(theEnum != null)
			{
				while (theEnum.MoveNext())
				{
					sKey = theEnum.Key.ToString();
					// EndsWith lets the caller pass only the grid's own name without knowing the
					// prefix.
					if(sKey.EndsWith(sName))
					{
						sRetVal = sKey;
						break;
					}
				}
			}	
			return sRetVal;
		}
		/// <summary>
		/// Loads the status code collection registered under m_STATUSCODECOL. If that collection is
		/// missing the load is skipped and success is returned; exceptions are shown in an error
		/// box.
		/// </summary>
		private Result LoadStatusCodes()
		{
			Result theResult = Result.Success;

			try
			{
				IStatusCodeCollection theStatusCodes = (IStatusCodeCollection)CompList.GetByID(m_STATUSCODECOL);
				if(theStatusCodes != null)
					theResult = theStatusCodes.Load();
			}
			catch(Exception errExc)
			{
				OpenErrorBox(errExc);
			}

			return theResult;
		}

		/// <summary>
		/// Loads the access group whose key is DUPLICATESTATUSNODEID and returns its key. It
		/// returns 1 when the group cannot be created or loaded, and AddAccessItem reads that 1 as
		/// "group not found".
		/// </summary>
		private int GetDuplicateGroupNodeId()
		{
			Result		theResult		= Result.Success;
			int			nKey			= 1;

			IAccessGroup theAccessGroup = (IAccessGroup)NewComponent(m_Moniker_AccessGroup);
			if(theAccessGroup != null)
			{
				theAccessGroup.AccessGroupKey = DUPLICATESTATUSNODEID;

				// A successful load that finds no row is treated the same as a failure and keeps
				// the default of 1.
				theResult = theAccessGroup.LoadByKey();
				if(theResult.IsSuccess && !theResult.IsNoDataFound)
				{
					nKey = theAccessGroup.AccessGroupKey;
				}
			}

			return nKey;
		}

		/// <summary>
		/// Reloads the item by its key and deletes it in its own DeleteStatusAccess transaction. If
		/// no row is found, nothing is deleted and the load result is returned, so a missing access
		/// item does not stop a status delete.
		/// </summary>
		private Result DeleteAccessItem(IAccessItem oItem)
		{
			Result theResult = Result.Success;

			// The caller passes an item with only AccessId set, and this load fills in the rest
			// before the delete.
			theResult = oItem.LoadByKey();

			if(theResult.IsSuccess && !theResult.IsNoDataFound)
			{
				theResult = oItem.BeginTransaction("DeleteStatusAccess");
				if(theResult.IsSuccess)
				{
					theResult = oItem.Delete();

					if(theResult.IsSuccess)
					{
						theResult = oItem.CommitTransaction("DeleteStatusAccess");
					}
					else
					{
						theResult += oItem.RollBackTransaction("DeleteStatusAccess");
					}
				}
			}

			return theResult;
		}

		/// <summary>
		/// Renames the status's access item to the status's current code and saves it in the
		/// UpdateStatusAccess transaction; a failed update is rolled back and its result returned.
		/// </summary>
		private Result UpdateAccessItem(IStatusCode oStatus)
		{
			Result theResult = Result.Success;
			// Keeping the access name equal to the code is what UpdateGridRows relies on to find
			// the status from the grid's old key.
			oStatus.AccessItem.AccessName = oStatus.Code;

			theResult = oStatus.AccessItem.BeginTransaction("UpdateStatusAccess");
			if(theResult.IsSuccess)
			{
				theResult = oStatus.AccessItem.Update();

				if(theResult.IsSuccess)
				{
					theResult = oStatus.AccessItem.CommitTransaction("UpdateStatusAccess");
				}
				else
				{
					theResult += oStatus.AccessItem.RollBackTransaction("UpdateStatusAccess");
				}
			}

			return theResult;
		}

		/// <summary>
		/// Files the new status's access item under the group from GetDuplicateGroupNodeId, names
		/// it after the code, and adds it in the AddStatusAccess transaction. If the group key
		/// comes back as 1 or less, nothing is added and a NOGROUPKEY warning result is returned.
		/// </summary>
		private Result AddAccessItem(IStatusCode oStatus)
		{
			Result theResult = Result.Success;
			// The group key is written onto the item before the check, so even the warning path
			// leaves the item pointing at key 1.
			oStatus.AccessItem.AccessGroup.AccessGroupKey = GetDuplicateGroupNodeId();

			// 1 is the fallback from GetDuplicateGroupNodeId, so only a real loaded group key
			// passes this test.
			if(oStatus.AccessItem.AccessGroup.AccessGroupKey > 1)
			{
				oStatus.AccessItem.AccessName = oStatus.Code;
				oStatus.AccessItem.GroupPermission = false;

				theResult = oStatus.AccessItem.BeginTransaction("AddStatusAccess");
				if(theResult.IsSuccess)
					theResult = oStatus.AccessItem.Add();
				if(theResult.IsSuccess)
				{
					theResult = oStatus.AccessItem.CommitTransaction("AddStatusAccess");
				}
				else
				{
					theResult += oStatus.AccessItem.RollBackTransaction("AddStatusAccess");
				}
			}
			else
			{
				// The warning result refers to the access item and carries the NOGROUPKEY code and
				// message.
				theResult = new Result(oStatus.AccessItem, StatusCodeAppletError.NOGROUPKEY, ResultSeverity.Warning, StatusCodeAppletErrorMsg.NOGROUPKEY);
			}
			return theResult;
		}

		/// <summary>
		/// Adds one copy of the status's access item to the given group, linked back to the
		/// original through SourceId and using the same name. The copy is saved in its own
		/// AddGroupItem transaction; if the item cannot be created, success is returned and nothing
		/// is added.
		/// </summary>
		private Result AddVirtualItem(IAccessGroup oGroup, IStatusCode oStatus)
		{
			Result theResult = Result.Success;
			
			IAccessItem oItem = (IAccessItem)NewComponent(m_Moniker_AccessItem);

			if(oItem != null)
			{
				oItem.AccessGroup = oGroup;
				// SourceId is what UpdateVirtualItem later uses to find and rename this copy.
				oItem.SourceId = oStatus.AccessItem.AccessId;
				oItem.AccessName = oStatus.AccessItem.AccessName;
				oItem.GroupPermission = false;

				theResult = oItem.BeginTransaction("AddGroupItem");
				if(theResult.IsSuccess)
				{
					theResult = oItem.Add();
					if(theResult.IsSuccess)
					{
						theResult = oItem.CommitTransaction("AddGroupItem");
					}
					else
					{
						theResult += oItem.RollBackTransaction("AddGroupItem");
					}
				}
			}
			return theResult;
		}

		/// <summary>
		/// Loads every access group marked virtual with SourceGroupKey equal to
		/// DUPLICATESTATUSNODEID and adds a copy of the status's access item to each. It stops at
		/// the first group whose add fails. If no groups match, the load result is returned and
		/// nothing is added.
		/// </summary>
		private Result AddVirtualNodes(IStatusCode oStatus)
		{
			Result theResult = Result.Success;
			IAccessGroupCollection theGroups = (IAccessGroupCollection)NewComponent(m_Moniker_AccessGroupCollection);

			if(theGroups != null)
			{
				DBOperativeCollection oCriteria = new DBOperativeCollection();

				// Both filters go into one criteria collection passed to a single Load, so a group
				// must meet both to be loaded.
				IDOperativeByCommonID theCriteria1 = new IDOperativeByCommonID("Core.AccessControl", "AccessGroup.SourceGroupKey", ComparisonOperator.EqualTo, DUPLICATESTATUSNODEID);
				IDOperativeByCommonID theCriteria2 = new IDOperativeByCommonID("Core.AccessControl", "AccessGroup.IsVirtual", ComparisonOperator.EqualTo, "Y");
		
				oCriteria.Add(theCriteria1);
				oCriteria.Add(theCriteria2);

				theResult = theGroups.Load(oCriteria);

				if(theResult.IsSuccess && !theResult.IsNoDataFound)
				{
					// Groups handled before a failure keep their copies, since each copy was
					// committed in its own transaction.
					foreach(IAccessGroup oGroup in theGroups)
					{
						theResult = AddVirtualItem(oGroup, oStatus);
						if(!theResult.IsSuccess)
						{
							break;
						}
					}
				}
			}
			return theResult;
		}

		/// <summary>
		/// Loads every item in the group. With bUpdate, items whose SourceId matches the status's
		/// access ID are renamed to the current code and saved. If any item then has the code's
		/// name, the scan stops; otherwise a new copy is added. For example, renaming "A" to "B"
		/// renames its copy to "B", finds it, and adds nothing.
		/// </summary>
		private Result UpdateVirtualItem(IAccessGroup oGroup, IStatusCode oStatus, bool bUpdate)
		{
			Result theResult = Result.Success;
			
			IAccessItemCollection oItems = (IAccessItemCollection)NewComponent(m_Moniker_AccessItemCollection);

			if(oItems != null)
			{
				bool bFlag = true;
				DBOperativeCollection oCriteria = new DBOperativeCollection();
				IDOperativeByCommonID theCriteria1 = new IDOperativeByCommonID("Core.AccessControl", "AccessItem.AccessGroup.AccessGroupKey", ComparisonOperator.EqualTo, oGroup.AccessGroupKey);

				oCriteria.Add(theCriteria1);
				theResult = oItems.Load(oCriteria);

				if(theResult.IsSuccess)
				{
					// The rename comes before the name test, so a renamed copy is found by that
					// test at once and no second copy is made.
					foreach(IAccessItem theItem in oItems)
					{
						//a renamed code's item takes the new name
						if(bUpdate && theItem.SourceId == oStatus.AccessItem.AccessId)
						{
							theItem.AccessName = oStatus.Code;
							theResult = theItem.Update();
						}
						// Items are matched by name, not by SourceId, so any item in the group
						// already named after the code prevents a new copy.
						if(theItem.AccessName == oStatus.Code)
						{
							bFlag = false;
							break;
						}
					}
				
					// A group with no item of this name gets a new copy, which also fills groups
					// created after the status was added.
					if(bFlag)
						theResult = AddVirtualItem(oGroup, oStatus);
				}
			}
			return theResult;
		}

		/// <summary>
		/// Loads the same virtual groups as AddVirtualNodes and runs UpdateVirtualItem on each,
		/// passing bUpdate through. It stops at the first group that fails. If no groups match,
		/// nothing changes and the load result is returned.
		/// </summary>
		private Result UpdateVirtualNodes(IStatusCode oStatus, bool bUpdate)
		{
			Result theResult = Result.Success;
			IAccessGroupCollection theGroups = (IAccessGroupCollection)NewComponent(m_Moniker_AccessGroupCollection);

			if(theGroups != null)
			{
				DBOperativeCollection oCriteria = new DBOperativeCollection();

				IDOperativeByCommonID theCriteria1 = new IDOperativeByCommonID("Core.AccessControl", "AccessGroup.SourceGroupKey", ComparisonOperator.EqualTo, DUPLICATESTATUSNODEID);
				IDOperativeByCommonID theCriteria2 = new IDOperativeByCommonID("Core.AccessControl", "AccessGroup.IsVirtual", ComparisonOperator.EqualTo, "Y");
		
				oCriteria.Add(theCriteria1);
				oCriteria.Add(theCriteria2);

				theResult = theGroups.Load(oCriteria);

				if(theResult.IsSuccess && !theResult.IsNoDataFound)
				{
					foreach(IAccessGroup oGroup in theGroups)
					{
						theResult = UpdateVirtualItem(oGroup, oStatus, bUpdate);
						if(!theResult.IsSuccess)
						{
							break;
						}
					}
				}
			}
			return theResult;
		}

		/// <summary>
		/// Passes the status's own RemoveVirtualItems result straight back to the caller.
		/// </summary>
		Result RemoveVirtualItems(IStatusCode oStatus)
		{
			Result oRslt = Result.Success;

			oRslt = oStatus.RemoveVirtualItems();
			return oRslt;
		}
		#endregion
	}
}
