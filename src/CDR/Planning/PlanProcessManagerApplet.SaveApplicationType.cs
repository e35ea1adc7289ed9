/*
 * Keeps access-control groups in step with planning application types and their fee types,
 * validates and saves application types from the form, and clones an application type with its
 * child types. UpdateFeeTypeAccessGroup and UpdateApplicationTypeAccessGroup compare the stored
 * record with the edited one, then call the shared helpers AddTypeAccessGroup,
 * UpdateTypeAccessGroup and DeleteTypeAccessGroup to create, rename or remove the matching group.
 * OnSaveApplicationType validates the bill type and the name's uniqueness, then closes the modal
 * view with a verb that names the next action. CloneApplicationType removes expired children from
 * the source, clones it inside a transaction, and creates access groups for the copy. It then
 * refreshes the process manager tree.
 */
namespace Welririx.CDR.Planning
{
	#region Using directives
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Text;
	using Welririx.Core;
	using Welririx.Core.Configuration;
	using Welririx.Core.Data;
    using Welririx.Core.AccessControl;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

    using Welririx.Billing;

    using Welririx.CDR.CDRCommonApplet;
    #endregion

    public partial class PlanProcessManagerApplet: CDRProcessManagerAppletBase
    {
		#region Business Rule - FeeType
		/// <summary>
		/// Reloads the stored fee type by key to get its old bill name, then compares it with the
		/// edited one. If the name changed, it deletes the old group when a group for the new name
		/// already exists, or otherwise renames the old group. If the name is unchanged and no
		/// group exists, it creates one under the application type's "Fee" group. Exceptions are
		/// shown in an error box, and the result gathered so far is returned.
		/// </summary>
		private Result UpdateFeeTypeAccessGroup( ref IFeeType feeType )
		{
			Result result = Result.Success;
			Result returnResult = Result.Success;
			

			try
			{
				
				if(feeType!=null)
				{
					int nOldAccessGroupId=0;
					int nNewAccessGroupId =0;

					// A separate component is loaded so the edited feeType is not overwritten by
					// the stored values.
					IFeeType originalFeeType = (IFeeType) NewComponent("Welririx.CDR.Planning.FeeType");
					if(originalFeeType != null)
					{
						//Get the original Fee for changed Bill Name
						originalFeeType.FeeTypeKey = feeType.FeeTypeKey;
						originalFeeType.LoadByKey();
						
						// A bill name is "code - description". For example, code "B01" and
						// description "Permit" give "B01 - Permit". That string is both the group
						// name and the last two path segments of the lookup.
						string strBillNameOriginal = string.Format( "{0} - {1}", originalFeeType.FeeLibraryType.FeeCode, originalFeeType.FeeLibraryType.FeeDescription);
						string strBillNameNew = string.Format( "{0} - {1}", feeType.FeeLibraryType.FeeCode, feeType.FeeLibraryType.FeeDescription);

						//check whether the access group exists for the new bill name. If it exists then delete the old one, otherwise rename the old one.
						nOldAccessGroupId = CurrentUser.GetAccessId( new string[] { "CDR", 
																		  "Planning", 
																		  "Application Types", 
																		  originalFeeType.ApplicationType.ApplicationType, 
																		  "Fee", 
																		  strBillNameOriginal, 
																		  strBillNameOriginal }, out returnResult );
						// This second lookup overwrites returnResult, so the check in the
						// unchanged-name branch uses the outcome of the new-name lookup.
						nNewAccessGroupId = CurrentUser.GetAccessId( new string[] { "CDR", 
																		  "Planning", 
																		  "Application Types", 
																		  feeType.ApplicationType.ApplicationType, 
																		  "Fee", 
																		  strBillNameNew, 
																		  strBillNameNew }, out returnResult );
						// An ordinal comparison, so a change in case alone counts as a rename.
						if(strBillNameOriginal.CompareTo(strBillNameNew) != 0)
						{
							// A group for the new name already exists, so the old one is removed
							// instead of renamed, which would leave two groups with the same name.
							if(nNewAccessGroupId > 0)
							{
								result += DeleteTypeAccessGroup(nOldAccessGroupId);

							}
							else if(nOldAccessGroupId > 0)
							{
								result += UpdateTypeAccessGroup(nOldAccessGroupId, strBillNameNew);
							}
						}
						else
						{
							// This branch runs only when that lookup returned this specific code
							// and no group was found for the original name.
							if(returnResult.Code == 2934002L && nOldAccessGroupId == 0)//creating fee and access group not exist
							{
								//check access item exists
								int accessId  = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + feeType.ApplicationType.ApplicationType + "/Fee/" + "Fee", out returnResult);
							
								// The access item for the application type's "Fee" node is loaded
								// to find the parent group that the new fee group is attached to.
								IAccessItem ai = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
								if(ai != null)
								{
									ai.AccessId = accessId;
									ai.LoadByKey();
									ai.AccessGroup.LoadByKey();
								
									// The new fee group is seeded from the template group in
									// m_FeeTypeSourceAccessGroupKey.
									result += AddTypeAccessGroup(ai.AccessGroup.AccessGroupKey,m_FeeTypeSourceAccessGroupKey,strBillNameNew);
								
								}

							}
						}

					}


				}
			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}

			return result;
		}
		#endregion

		#region Business Rule - Application Type
		/// <summary>
		/// Creates a group named sGroupName under nParentGroupKey, then copies the child groups of
		/// nSourceGroupKey into it. Nothing is created when the parent cannot be loaded or does not
		/// exist. Each step's Result is added to the returned value, and later steps run only after
		/// earlier ones succeed.
		/// </summary>
		private Result AddTypeAccessGroup(int nParentGroupKey, int nSourceGroupKey, string sGroupName)
		{
			Result result = Result.Success;
			try
			{
				IAccessGroup newAccessGroup = (IAccessGroup)this.NewComponent("Welririx.Core.AccessControl.AccessGroup");
				if(newAccessGroup != null)
				{
					int nAccessTypeKeyValue = 0;
					newAccessGroup.AccessGroupParent.AccessGroupKey = nParentGroupKey;
					result += newAccessGroup.AccessGroupParent.LoadByKey();
					// Both checks are needed. A load can succeed yet find no parent row, and the
					// group must not be created without a parent.
					if(result.IsSuccess && !result.IsNoDataFound)
					{

						newAccessGroup.AccessGroupName = sGroupName;
						newAccessGroup.SourceGroupKey = nSourceGroupKey;
						newAccessGroup.Display = true;
                        // The new key comes back through the ref argument. The template copy below
                        // reads newAccessGroup.AccessGroupKey instead.
                        result += (newAccessGroup.addAccessGrp(ref nAccessTypeKeyValue));
						if(result.IsSuccess)
						{
							IAccessGroupCollection accessGroupCollection = (IAccessGroupCollection)this.NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
							if(accessGroupCollection != null)
							{
								int nDetailAccessTypeKeyValue = 0;
								result += accessGroupCollection.CopyGroups(nSourceGroupKey, newAccessGroup.AccessGroupKey, out nDetailAccessTypeKeyValue);
							}
						}

					}

				}
			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Renames the access item for nAccessId and the group it belongs to, giving both the same
		/// new name so that path lookups built from that name find them. The two updates share one
		/// transaction on the item. The transaction is committed only if both succeed, and
		/// otherwise rolled back.
		/// </summary>
		private Result UpdateTypeAccessGroup(int nAccessId, string sNewName)
		{
			Result result = Result.Success;
			try
			{
				IAccessItem appTypeAccessItem = (IAccessItem)this.NewComponent("Welririx.Core.AccessControl.AccessItem");
				if(appTypeAccessItem!= null)
				{
					appTypeAccessItem.AccessId = nAccessId;
					appTypeAccessItem.LoadByKey();
					// The item's group must be loaded before its name can be changed and saved
					// below.
					appTypeAccessItem.AccessGroup.LoadByKey();

					appTypeAccessItem.BeginTransaction("UpdateTypeAccessItem");
					appTypeAccessItem.AccessName = sNewName;
					result += appTypeAccessItem.Update();
					// The group is renamed only after the item update succeeds. Otherwise the
					// rollback below undoes the item change.
					if(result.IsSuccess)
					{
						appTypeAccessItem.AccessGroup.AccessGroupName = sNewName;
						result += appTypeAccessItem.AccessGroup.UpdateAccessGroup();
					}
					if(result.IsSuccess)
					{
						appTypeAccessItem.CommitTransaction("UpdateTypeAccessItem");
					}
					else
					{
						appTypeAccessItem.RollBackTransaction("UpdateTypeAccessItem");
					}

				}
			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Finds the access group of the stored application type by its old name, because appType
		/// already carries the edited name. If the group exists, it is renamed to the new name. If
		/// the lookup reports the not-found code, a group is created from the application type
		/// template. Any other lookup outcome leaves the groups unchanged.
		/// </summary>
		private Result UpdateApplicationTypeAccessGroup(ref IApplicationType appType)
		{
			Result result = Result.Success;

			try
			{
				if(appType!=null)
				{
					Result returnResult = Result.Success;
					int nAccessGroupId=0;

					IApplicationType storedAppType = (IApplicationType) NewComponent(ApplicationTypeMoniker);
					if(storedAppType != null)
					{
						storedAppType.ApplicationTypeKey = appType.ApplicationTypeKey;
						storedAppType.LoadByKey();
						// The lookup path repeats the type name as its last two segments. For a
						// stored type "Rezoning", the path is ".../Application
						// Types/Rezoning/Rezoning".
						nAccessGroupId = CurrentUser.GetAccessId( "CDR/Planning/Application Types/" + storedAppType.ApplicationType + "/" + storedAppType.ApplicationType, out returnResult);
					}

					if(returnResult.IsSuccess && nAccessGroupId > 0)
					{
						result += UpdateTypeAccessGroup(nAccessGroupId, appType.ApplicationType);
					}
					else if(returnResult.Code == 2934001L)
					{
						// New application type groups go under m_ApplTypeParentAccessGroupKey and
						// copy their children from m_ApplTypeSourceAccessGroupKey.
						// CloneApplicationType uses the same pair.
						result += AddTypeAccessGroup(m_ApplTypeParentAccessGroupKey,
							m_ApplTypeSourceAccessGroupKey,
							appType.ApplicationType);
					}

				}

			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}

			return result;
		}
		
		/// <summary>
		/// Deletes the whole group that owns the access item, not just the item. Ids of 0 or 1 do
		/// nothing and return success. A lookup that found nothing returns 0, so a missing group is
		/// skipped.
		/// </summary>
		private Result DeleteTypeAccessGroup(int accessId)
		{
			Result result = Result.Success;
			try
			{
				if(accessId > 1)
				{
					IAccessItem ai = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
					if(ai != null)
					{
						ai.AccessId = accessId;
						ai.LoadByKey();
						ai.AccessGroup.LoadByKey();

						result += ai.AccessGroup.Delete();
					}
				}
			
			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}

			return result;
		}
		#endregion

		#region Event - Save Application Type
		/// <summary>
		/// Looks up the typed bill type among CDR-family bill types that have not expired or have
		/// no expiry date, and assigns its key to the application type being edited. It returns
		/// false, after setting a field message or showing a message box, when no bill type matches
		/// or when changing the bill type is not allowed.
		/// </summary>
		private bool ValidateBillType(string sBillType)
		{
			Result oResult = Result.Success;
			bool bResult = true;

			IBillType oBillType = (IBillType) ServerApplication.NewComponent(
				"Welririx.Billing.BillType",
				null,
				this.CurrentUser);

			if(oBillType != null)
			{
				DBOperativeCollection billTypeCriteria = new DBOperativeCollection();
				DBOperativeCollection expireDateCriteria = new DBOperativeCollection();
				// The typed text is passed as the value of a Like comparison.
				billTypeCriteria.Add( new IDOperativeByCommonID( "Billing",
					"BillType.BillType",
					ComparisonOperator.Like,
					sBillType )
					);
				billTypeCriteria.Add( new IDOperativeByCommonID( "Billing",
					"BillType.BillingFamily",
					ComparisonOperator.Equal,
					(int)BillingFamily.CDR ) ); //Planning Bill type
				expireDateCriteria.Add( new IDOperativeByCommonID( "Billing",
					"BillType.ExpireDate",
					ComparisonOperator.GreaterThan,
					ServerApplication.GetDateNow() ) );
				expireDateCriteria.Add( new IDOperativeByCommonID( "Billing",
					"BillType.ExpireDate",
					ComparisonOperator.Is,
					DBNull.Value ) );
				// The two expiry conditions are nested and joined with Or. The whole filter
				// therefore reads: type matches AND family is CDR AND (ExpireDate > now OR
				// ExpireDate IS NULL).
				billTypeCriteria.Add(new IDOpNestCollection(expireDateCriteria, Concatinator.Or, Concatinator.None ));

				oResult = oBillType.Load(billTypeCriteria);

				if(oResult.IsSuccess)
				{
					if(!oResult.IsNoDataFound)
					{
						IApplicationType appType = (IApplicationType) this.CompList.GetByID(m_AppTypeCompId);
						if(appType != null)
						{
							// A key of 1 or less is treated as "no bill type yet", so it is simply
							// assigned below.
							if(appType.BillTypeKey > 1)
							{
								if(appType.BillTypeKey != oBillType.BillTypeKey)
								{
									// Changing an existing bill type is blocked while fee types
									// are attached, unless the form is cloning an application.
									if(appType.FeeTypes.Count > 0 && !IsCloningApplication)
									{
										base.OpenMessageBox("Cannot change bill type because Fee types are associated with this application type.");
										bResult = false;
									}
									else
									{
										appType.BillTypeKey = oBillType.BillTypeKey;
									}
								}
							}
							else
							{
								appType.BillTypeKey = oBillType.BillTypeKey;
							}
						}
					}
					else
					{
						bResult = false;
						oResult += this.SetValidationMessage("ebBillType", "Invalid bill type");
					}
				}
				else
				{
					bResult = false;
					oResult += this.SetValidationMessage("ebBillType", "Invalid bill type");
				}
			}


			// When the bill type component cannot be created, no check runs and the method returns
			// true.
			return bResult;

		}

		/// <summary>
		/// OnSaveApplicationTypeBtn Event
		/// </summary>
		/// <returns>
		/// Result class
		/// </returns>
		public Result OnSaveApplicationType()
		{
			// Flow: an empty expiry formula clears the stored one; the bill type is validated only
			// when the "CDR Billing" license is present; and the name is checked for uniqueness by
			// loading by name. The modal view then closes with "CloneApplicationType",
			// "UpdateApplicationType" or "SaveApplicationType", depending on the page mode and the
			// "Action" state.
			Result oResult = Result.Success;

			try
			{
                if (GetFormulaString("ebExpireDateFormula") == "")
                {
                    IApplicationType appType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
                    if (appType != null)
                    {
                        appType.ExpirationDateFormula.Clear();
                    }
                }

				if(CurrentUser.HasPurchasedServerLicense("CDR Billing"))
				{
					string sBillType = (string) this.GetControlValue("ebBillType");
					sBillType = sBillType.Trim();
					// A failed validation returns success, because the message has already been
					// shown on the form.
					if(!ValidateBillType(sBillType))
					{
						return oResult;
					}
				}

				string sApplicationType = (string) this.GetControlValue("ebApplicationType");
				sApplicationType = sApplicationType.Trim();

				IApplicationType appTypeToSave = (IApplicationType)ServerApplication.NewComponent(ApplicationTypeMoniker,
					null,
					this.CurrentUser);

				if(appTypeToSave != null)
				{
                    ApplicationPageMode pageMode = (ApplicationPageMode)GetStateValue("CurrentMode");

					if(pageMode == ApplicationPageMode.Update)
					{
						IApplicationType appType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
						if(appType != null)
						{
							appTypeToSave.ApplicationType = sApplicationType;
							// Loading by name tells whether any application type already uses this
							// name. A NoDataFound result means the name is free.
							oResult = appTypeToSave.Load();
							if(oResult.IsSuccess)
							{
								string s;
								// An "Action" state value marks a clone in progress. The clone
								// needs a brand-new name, so any existing match is rejected.
								if(GetStateValue("Action") != null)
								{
									if(oResult != Result.NoDataFound)
									{
										base.OpenMessageBox("Application type " + sApplicationType + " already exists.");
										return oResult;
									}
									s = Converter.CastToString(GetStateValue("Action"));
									// The action is cleared before it is acted on, so a later save
									// does not repeat the clone.
									SaveStateValue("Action",null);
									if(s.Equals("Clone"))
									{
										//clone Child records
										return this.CloseModalView("CloneApplicationType");
									}
								}
								else
								{
									// In a plain update, a name match is allowed only when it is
									// this same record, found by comparing keys, so an unchanged
									// name can be saved.
									if(oResult != Result.NoDataFound)
									{
										// Name used elsewhere (not on this Application Type)
										if(appTypeToSave.ApplicationTypeKey != appType.ApplicationTypeKey)
										{
											base.OpenMessageBox("Application type " + sApplicationType + " already exists.");
											return oResult;
										}
									}

									// Get the selection value and convert to System Enum
									appTypeToSave.RespAccountHolder = Welririx.Core.Configuration.EnumerationUtil.GetValue<CDRRespAccountHolder>((string)this.GetControlValue(RespAcctHolderDDBCtrlId));
									return this.CloseModalView("UpdateApplicationType");
								}
							}
						}
					}
					else
					{
						appTypeToSave.ApplicationType = sApplicationType;
						oResult = appTypeToSave.Load();
						// In insert mode, any existing record with this name blocks the save.
						if(oResult.IsSuccess && oResult != Result.NoDataFound)
						{
							base.OpenMessageBox("Application type " + sApplicationType + " already exists.");
							return oResult;
						}

                        // Get the selection value and convert to System Enum
                        appTypeToSave.RespAccountHolder = Welririx.Core.Configuration.EnumerationUtil.GetValue<CDRRespAccountHolder>((string)this.GetControlValue(RespAcctHolderDDBCtrlId));

						oResult = CloseModalView("SaveApplicationType");
					}
				}
			}
			catch (Exception ex)
			{
				base.OpenErrorBox(ex);
			}

			return oResult;
		}
		#endregion

		#region Event - Clone Application Type
		/// <summary>
		/// Clones the selected application type. First it removes expired child records of every
		/// kind from the source's in-memory collections. Then it builds cloning rules, clones
		/// inside a transaction on the source, and creates access groups for the copy and its
		/// children. The transaction is committed only if every step succeeds. Failures are
		/// returned as Result errors rather than shown in an error box.
		/// </summary>
		public Result CloneApplicationType()
		{
			Result returnResult = Result.Success;
			
			try
			{
				TreeSelectionState selectedState = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
				if (selectedState != null)
				{

					IApplicationType destinationAppType = null;

					Welririx.Core.Business.IComponent dbAppType = ServerApplication.NewComponent(ApplicationTypeMoniker, null, this.CurrentUser);
					if(dbAppType != null)
					{

						Welririx.Core.Business.CloningRule cloneRule = new Welririx.Core.Business.CloningRule("this");
						string sTransactionName = "Clone";

						IApplicationType sourceAppType = (IApplicationType)this.CompList.GetByID(m_AppTypeCompId);
						if(sourceAppType != null)
						{
							
							IFeeTypeCollection feeTypes = (IFeeTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.FeeTypeCollection", null, this.CurrentUser);
							if(feeTypes != null)
							{
								// The loop runs over a copy so that RemoveByKey on the source
								// collection does not change the collection being enumerated. The
								// other child kinds below follow the same pattern.
								returnResult += feeTypes.CopyFrom(sourceAppType.FeeTypes);
								if(returnResult.IsSuccess)
								{
									foreach(IFeeType feeType in feeTypes)
									{
										// Remove fee types that have expired
										if(feeType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(feeType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												sourceAppType.FeeTypes.RemoveByKey(feeType.FeeTypeKey);
											}
										}
									}
								}
							}

							IReviewTypeCollection reviewTypes = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeCollection", null, this.CurrentUser);
							if(reviewTypes != null)
							{
								returnResult += reviewTypes.CopyFrom(sourceAppType.ReviewTypes);
								if(returnResult.IsSuccess)
								{
									foreach(IReviewType reviewType in reviewTypes)
									{
										// Remove review types that have expired
										if(reviewType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(reviewType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												sourceAppType.ReviewTypes.RemoveByKey(reviewType.ReviewTypeKey);
											}
										}
									}
								}
							}

							IInspectionTypeCollection inspTypes = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeCollection", null, this.CurrentUser);
							if(inspTypes != null)
							{
								returnResult += inspTypes.CopyFrom(sourceAppType.InspectionTypes);
								if(returnResult.IsSuccess)
								{
									foreach(IInspectionType insType in inspTypes)
									{
										// Remove inspection types that have expired
										if(insType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(insType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												sourceAppType.InspectionTypes.RemoveByKey(insType.InspectionTypeKey);
											}
										}
									}
								}
							}

							IConditionTypeCollection condTypes = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionTypeCollection", null, this.CurrentUser);
							if(condTypes != null)
							{
								returnResult += condTypes.CopyFrom(sourceAppType.ConditionTypes);
								if(returnResult.IsSuccess)
								{
									foreach(IConditionType condType in condTypes)
									{
										// Remove condition types that have expired
										if(condType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(condType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												sourceAppType.ConditionTypes.RemoveByKey(condType.ConditionTypeKey);
											}
										}
									}
								}
							}

							IApplicationDetailTypeCollection applDetailTypes = (IApplicationDetailTypeCollection)ServerApplication.NewComponent(ApplDetailTypeCollectionMoniker, null, this.CurrentUser);
							if(applDetailTypes != null)
							{
								returnResult += applDetailTypes.CopyFrom(sourceAppType.ApplicationDetailTypes);
								if(returnResult.IsSuccess)
								{
									foreach(IApplicationDetailType applDetailType in applDetailTypes)
									{
										// Remove application detail types that have expired
										if(applDetailType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(applDetailType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												sourceAppType.ApplicationDetailTypes.RemoveByKey(applDetailType.ApplicationDetailTypeKey);
											}
										}
									}
								}
							}

							IPlanHearingTypeCollection hearingTypes = (IPlanHearingTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.PlanHearingTypeCollection", null, this.CurrentUser);
							if(hearingTypes != null)
							{
								returnResult += hearingTypes.CopyFrom(sourceAppType.HearingTypes);
								if(returnResult.IsSuccess)
								{
									foreach(IPlanHearingType hearingType in hearingTypes)
									{
										// Remove hearing types that have expired
										if(hearingType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(hearingType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												sourceAppType.HearingTypes.RemoveByKey(hearingType.HearingTypeKey);
											}
										}
									}
								}
							}

							//applicationPreProcessStates
							IApplicationProcessStateCollection stateTypes = (IApplicationProcessStateCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationProcessStateCollection", null, this.CurrentUser);
							// Removed states are collected here so that states pointing at them
							// can be relinked afterwards.
							IApplicationProcessStateCollection removeStateTypes = (IApplicationProcessStateCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationProcessStateCollection", null, this.CurrentUser);
							if(stateTypes != null && removeStateTypes != null)
							{

								returnResult += stateTypes.CopyFrom(sourceAppType.ApplicationProcessStates);
								if(returnResult.IsSuccess)
								{
									foreach(IApplicationProcessState stateType in stateTypes)
									{
										// Remove process states that have expired
										if(stateType.ExpireDate < ServerApplication.GetDateToday())
										{
											// and have not been deleted
											if(stateType.ExpireDate.Year > 1) // year  1 is deleted items
											{
												removeStateTypes.Add(stateType);
												sourceAppType.ApplicationProcessStates.RemoveByKey(stateType.ProcessStateKey);
											}
										}
									}

                                    // This skips over each removed state. For example, with A -> B
                                    // -> C and B expired, A's DefaultNextState becomes C.
                                    foreach (IApplicationProcessState removeStateType in removeStateTypes)
                                    {
                                        foreach (IApplicationProcessState stateType in sourceAppType.ApplicationProcessStates)
                                        {
                                            if (stateType.DefaultNextState.ProcessStateKey == removeStateType.ProcessStateKey)
                                            {
                                                stateType.DefaultNextState = removeStateType.DefaultNextState;
                                            }
                                        }
                                    }
								}
							}
						
							// The rules are built from the source after pruning, so expired
							// children are not cloned.
							returnResult += this.CreateChildrenCloningRules(sourceAppType, ref cloneRule);

							if(returnResult.IsSuccess)
							{
								returnResult += sourceAppType.BeginTransaction(sTransactionName);
								if(returnResult.IsSuccess)
								{
									// The clone is returned through dbAppType and used only when
									// the call succeeds and returns an object.
									returnResult += sourceAppType.CloneApplicationType(cloneRule, out dbAppType);
									if( returnResult.IsSuccess && dbAppType != null )
									{
										destinationAppType = (IApplicationType)dbAppType;
										// The copy gets its own application type group, using the
										// same parent and template as
										// UpdateApplicationTypeAccessGroup. Each child kind with
										// entries then gets its groups, one after another, until a
										// step fails.
										returnResult += AddTypeAccessGroup(m_ApplTypeParentAccessGroupKey,
											m_ApplTypeSourceAccessGroupKey,
											destinationAppType.ApplicationType);

                                        if(returnResult.IsSuccess && destinationAppType.ApplicationDetailTypes.Count > 0)
										{
											returnResult += ManageApplicationDetailTypeAccessGroup(destinationAppType);
										}
										
										if(returnResult.IsSuccess && destinationAppType.InspectionTypes.Count > 0)
										{
											returnResult += ManageInspectionAccessGroup(destinationAppType);
										}
										
										if(returnResult.IsSuccess && destinationAppType.HearingTypes.Count > 0)
										{
											returnResult += ManageHearingAccessGroup(destinationAppType);
										}
										
										if(returnResult.IsSuccess && destinationAppType.ReviewTypes.Count > 0)
										{
											returnResult += ManageReviewAccessGroup(destinationAppType);
										}
										
										if(returnResult.IsSuccess && destinationAppType.FeeTypes.Count > 0)
										{
											returnResult += ManageFeeTypeAccessGroup(destinationAppType);
										}


										if(returnResult.IsSuccess)
										{
											returnResult += sourceAppType.CommitTransaction(sTransactionName);

											// Despite its name, this variable holds the category
											// of the cloned (destination) type.
											int nSourceAppTypeCategory = destinationAppType.ApplicationTypeCategory.ApplicationTypeCategoryKey;

											// The tree refreshes only when a category key has been
											// saved in state.
											if(GetStateValue("CategoryKey") != null)
											{
												int nDestAppTypeCategory = (int)GetStateValue("CategoryKey");
												StringBuilder nodeId=new StringBuilder();
												
												// If the clone is in the category held in state and
												// is not the root, only that category's node is
												// refreshed. For category 12, the node id is
												// "12@AT". Otherwise the whole application types
												// node is refreshed.
												if(nSourceAppTypeCategory != m_RootKey &&
													nSourceAppTypeCategory == nDestAppTypeCategory)
												{

													nodeId.Append(nSourceAppTypeCategory.ToString());
													nodeId.Append("@AT");

													returnResult += PopulateApplicationTypesChildNodes(nodeId.ToString());
												}
												else
												{
													returnResult += PopulateApplicationTypesChildNodes(m_APPLICATIONTYPES_ID);
												}


											}
										}
										else
										{
											returnResult += sourceAppType.RollBackTransaction(sTransactionName);
										}


									}
									else
									{
										returnResult += sourceAppType.RollBackTransaction(sTransactionName);
									}
								}
							}
						}
					}
				}
				else
				{
					// Without a tree selection nothing is cloned, and an error result is returned.
					returnResult += new Welririx.Core.Result(AppletResultCodes.NOTFOUNDTreeState, ResultSeverity.Error,  "Failed to get Tree State in CloneApplicationType()");
				}
			}
            catch (Exception ex)
			{
                returnResult += new Welririx.Core.Result(AppletResultCodes.FAILEDApplicationTypeCloning, ResultSeverity.Error, "Failed to Clone Application Type in CloneApplicationType()", ex);
			}

			return returnResult;
		}
		#endregion
    }
}
