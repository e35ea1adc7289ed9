using System;
using System.Collections;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The editor of a review detail type: its description, review type, condition formula and page
	/// (made, edited or chosen in the review detail wizard). A new detail type gets an access group of
	/// its own, named on the access group page, before it is added.
	/// </summary>
	public class PlanReviewDetailApplet : ChildVisualApplet
	{
		#region ConstantsAndFields

		private const string m_PlanDetail = "ReviewDetail";
		private const string DialogTitle = "Review Details";
		private const string FeeCalcPopupTitle = "Formula Popup";

		private const string m_REVIEWDETAILTYPECOLLECTION_ID = "ReviewDetailTypes";
		private const string m_REVIEWDETAILTYPE_ID = "ReviewDetailType";
		private const string m_IsNew = "IsNew";
		private const string m_CLASSNAME = "ClassName";
		private const string ReviewDetailEditPage = "/PlanReviewDetailsAddOnEditor.aspx";
		private const string ReviewDetailAccessGroupPage = "PlanReviewDetailAccessGroup.aspx";
		private const string FeeCalcPopupAppletMoniker = "Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet";
		private const string ProcessStatePopupAppletMoniker = "Welririx.CDR.Planning.PlanProcessStatePopupApplet";
		private const string ReviewDetailPopupAppletMoniker = "Welririx.CDR.Planning.PlanReviewDetailsPopupApplet";
		private const string ReviewTypePopupAppletMoniker = "Welririx.CDR.Planning.PlanReviewTypePopupApplet";
		private const string ReviewDetailWizardMoniker = "Welririx.CDR.Planning.PlanReviewDetailWiz";
		private const string ConditionFormulaEditBoxID = "ebConditionFormula";
		private const string DetailPageEditBoxID = "DetailPageEditBox";
		private const string PlanningApplicationMoniker = "Welririx.CDR.Planning.PlanningApplication";
		private const string ReviewDetailMoniker = "Welririx.CDR.Planning.ReviewDetail";

		/// <summary>The access group that the access group of every review detail type repeats.</summary>
		private const int m_ReviewDetailTypeSourceAccessGroupKey = 2146;

		#endregion

		/// <summary>The key under which the control that opened a popup is kept.</summary>
		protected string SessionPopupSource
		{
			// The key is made per applet instance, so two open editors never read each other's
			// popup source.
			get { return VContext.InstanceId + "_SOURCE"; }
		}

		/// <summary>
		/// Clears each state value this applet saves, after the base settings.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("IsPageDeleted");
			ClearStateValue(m_IsNew);
			ClearStateValue(m_CLASSNAME);
			ClearStateValue("CurrentPage");
		}

		protected override Result SetDefaultValues()
		{
			Result result = Result.Success;
			try
			{
				result = base.SetDefaultValues();
				// The list is emptied before the blank review detail is added, so it holds only
				// that one. If no component is made, the list stays empty.
				CompList.Clear();

				IReviewDetail reviewDetail = (IReviewDetail)ServerApplication.NewComponent(ReviewDetailMoniker, null, CurrentUser);
				if (reviewDetail != null)
					CompList.Add(reviewDetail, m_PlanDetail);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>
		/// Opens the editor on a review detail type: <paramref name="parameters"/> is an ArrayList of the
		/// collection of detail types shown, the detail type, and "Add" or "Update".
		/// </summary>
		public override Result InitView(object parameters)
		{
			Result result = Result.Success;
			// Reset on every open, before the parameters are read, so a detach from an earlier
			// edit does not carry over.
			SaveStateValue("IsPageDeleted", false);
			try
			{
				ArrayList values = (ArrayList)parameters;
				// Any other count opens nothing and returns Success. A null or non-ArrayList
				// parameter throws and ends in the error box.
				if (values.Count == 3)
				{
					IReviewDetailTypeCollection reviewDetailTypes = (IReviewDetailTypeCollection)values[0];
					IReviewDetailType reviewDetailType = (IReviewDetailType)values[1];

					CompList.Add(reviewDetailTypes, m_REVIEWDETAILTYPECOLLECTION_ID);
					CompList.Add(reviewDetailType, m_REVIEWDETAILTYPE_ID);

					// Only the exact string "Add" marks a new detail type; anything else is
					// handled as an update.
					SaveStateValue(m_IsNew, (string)values[2] == "Add");
					SaveStateValue(m_CLASSNAME, reviewDetailType.ClassName);

					result = OpenModalWindow(PagePath + ReviewDetailEditPage, 740, 374, DialogTitle);
				}
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return result;
		}

		/// <summary>Opens the popup of the review detail types, as the agency's pages will show it.</summary>
		public Result OnTest()
		{
			return CallChildApplet(ReviewDetailPopupAppletMoniker);
		}

		/// <summary>Opens the review detail wizard on the detail type, to make, edit, choose or detach its page.</summary>
		public Result OnPage()
		{
			IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
			return CallChildApplet(ReviewDetailWizardMoniker, new EventDelegate(ReviewDetailWizardClosed), reviewDetailType);
		}

		/// <summary>
		/// Takes the page class the wizard hands back ([class, choice, detached class]); a detached
		/// page (choice 4) is remembered.
		/// </summary>
		public Result ReviewDetailWizardClosed(params object[] val)
		{
			if (val != null && val.Length > 1)
			{
				IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
				if (reviewDetailType != null)
				{
					// Choice 4 is the detach. The state then holds val[2], while the detail type
					// itself takes val[0].
					if ((int)val[1] == 4)
					{
						SaveStateValue("IsPageDeleted", true);
						SaveStateValue(m_CLASSNAME, (string)val[2]);
					}
					reviewDetailType.ClassName = (string)val[0];
				}
			}
			return Result.Success;
		}

		/// <summary>Closes the editor without saving.</summary>
		public void OnRecordResultCancel()
		{
			CompList.Clear();
			// IsNew must have been saved by InitView, since unboxing a missing value throws.
			if ((bool)GetStateValue(m_IsNew))
				CloseModalView();
			else
				CloseView();
		}

		/// <summary>Opens the milestone popup on the milestones of the review type's application type.</summary>
		public Result ProcessStatePopup()
		{
			// Key 0 goes to the popup when no detail type is held.
			int applicationTypeKey = 0;
			IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
			if (reviewDetailType != null)
				applicationTypeKey = reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey;

			// The control that opened the popup is kept in session so the close handler knows
			// which control to fill.
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			return CallChildApplet(ProcessStatePopupAppletMoniker, new EventDelegate(DetailsAddOnPopupClosed), true, applicationTypeKey);
		}

		/// <summary>Opens the popup of the review types of the application type.</summary>
		public Result OnReviewTypePopup()
		{
			IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			return CallChildApplet(ReviewTypePopupAppletMoniker, new EventDelegate(OnReviewTypePopupClosed), true,
				reviewDetailType.ReviewType.ApplicationType.ApplicationTypeKey);
		}

		/// <summary>Makes the review type picked in the popup the detail type's review type.</summary>
		public Result OnReviewTypePopupClosed(params object[] info)
		{
			Result result = Result.Success;
			// The source is removed once read, so a reply fills its control only once. With no
			// source kept, the reply is ignored.
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string source = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState state = (GridState)info[0];
				if (state.SelectedRows.Count > 0)
				{
					// Cells are matched by their bound column, so their order in the row does not
					// matter. The code goes to the source control, and the key reloads the review
					// type.
					foreach (GridState.GridCell cell in state.SelectedRows[0].Cells)
					{
						if (cell.Column.Bind == "ReviewType.Code")
						{
							result += SetControlValue(source, cell.Value.ToString());
						}
						else if (cell.Column.Bind == "ReviewType.ReviewTypeKey")
						{
							// The cell must hold an integer, or int.Parse throws. Keys of 1 or
							// less leave the review type as it was.
							int reviewTypeKey = int.Parse(cell.Value.ToString());
							IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
							if (reviewTypeKey > 1 && reviewDetailType != null)
							{
								reviewDetailType.ReviewType.ReviewTypeKey = reviewTypeKey;
								result += reviewDetailType.ReviewType.LoadByKey();
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>Puts the key of the milestone picked into the control that opened the popup.</summary>
		public Result DetailsAddOnPopupClosed(params object[] info)
		{
			if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
			{
				string source = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				GridState state = (GridState)info[0];
				// With no key picked, the control keeps its value, though the session source is
				// already cleared.
				if (state.SelectedKey != null)
					return SetControlValue(source, Converter.CastToString(state.SelectedKey));
			}
			return Result.Success;
		}

		/// <summary>Makes the calculation picked in the fee calculation popup the detail type's condition formula.</summary>
		public Result DetailConditionFormulaPopupClosed(params object[] val)
		{
			string source = null;
			IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
			// The source is taken and cleared even when the reply carries no selection.
			if (VContext.Session[SessionPopupSource] != null)
			{
				source = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
			}

			if (val != null && val.Length > 0 && val[0] is GridState)
			{
				GridState state = (GridState)val[0];
				if (state.SelectedKey != null)
				{
					int formulaKey = int.Parse(state.SelectedKey.ToString());
					// Formula keys of 1 or less are not stored, yet the display name below still
					// goes to the control.
					if (formulaKey > 1 && reviewDetailType != null)
						reviewDetailType.AddOnConditionFormula.HandlerKey = formulaKey;
					if (source != null)
						return SetControlValue(source, state.SelectedRows[0].Cells["dispName"].Value.ToString());
				}
			}
			return Result.Success;
		}

		/// <summary>Opens the fee calculation popup on the add-on conditions of planning applications.</summary>
		public Result OnDetailConditionFormulaPopup()
		{
			VContext.Session[SessionPopupSource] = VContext.SourceID;
			return CallChildApplet(FeeCalcPopupAppletMoniker, new EventDelegate(DetailConditionFormulaPopupClosed), true,
				PlanningApplicationMoniker, "AddOnCondition", -1, FeeCalcPopupTitle, 0, 0, 0);
		}

		/// <summary>
		/// Saves the detail type: a new one first goes to the access group page; one that exists is
		/// updated (and goes to the access group page if it has no access item yet).
		/// </summary>
		public Result OnSaveDetailType()
		{
			Result result = Result.Success;
			if (ValidatePageControls())
			{
				if ((bool)GetStateValue(m_IsNew))
				{
					// A new detail type is not saved here. Closing names
					// GetDetailTypeAccessGroupName as the next step, and OnSaveDetailAccessGroup
					// adds it.
					CloseModalView("GetDetailTypeAccessGroupName", false);
				}
				else
				{
					IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
					if (reviewDetailType != null)
					{
						try
						{
							string conditionFormula = (string)GetControlValue(ConditionFormulaEditBoxID);
							reviewDetailType.AddOnConditionFormula.HandlerDisplayName = conditionFormula;
							// An empty box clears the formula. Otherwise LoadByID runs after the
							// display name is set to the text typed.
							if (conditionFormula.Length == 0)
								reviewDetailType.AddOnConditionFormula.Clear();
							else
								result = reviewDetailType.AddOnConditionFormula.LoadByID();

							// The formula load's result is carried into this sum, and the sum
							// decides between commit and rollback.
							result += reviewDetailType.BeginTransaction();
							result += reviewDetailType.Update();
							if (result.IsSuccess)
								result += reviewDetailType.CommitTransaction();
							else
							{
								result += reviewDetailType.RollBackTransaction();
								return result;
							}

							// An access id of 1 or less means the detail type has no access item
							// yet, so the access group page follows the update.
							if (reviewDetailType.AccessItem.AccessId <= 1)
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

		/// <summary>Opens the access group page, the group named after the detail type's description.</summary>
		public Result GetDetailTypeAccessGroupName()
		{
			Result result = Result.Success;
			IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
			if (reviewDetailType != null)
			{
				// Long descriptions are cut to the access name column. For example, 60 characters
				// with a column of 50 keep the first 50.
				if (reviewDetailType.Description.Length > reviewDetailType.AccessItem.AccessNameColumnLength)
					reviewDetailType.AccessItem.AccessName = reviewDetailType.Description.Substring(0, reviewDetailType.AccessItem.AccessNameColumnLength);
				else
					reviewDetailType.AccessItem.AccessName = reviewDetailType.Description;

				// Remembered as the current page; CleanUpStateSettings clears it.
				SaveStateValue("CurrentPage", ReviewDetailAccessGroupPage);
				result = OpenModalWindow(PagePath + "/" + ReviewDetailAccessGroupPage, 470, 211, "Access Group Name");
			}
			return result;
		}

		/// <summary>
		/// Creates the detail type's access group under its review type and adds (or updates) the detail
		/// type; a name the review type's detail types already hold is refused.
		/// </summary>
		public Result OnSaveDetailAccessGroup()
		{
			Result result = Result.Success;
			IReviewDetailType reviewDetailType = (IReviewDetailType)CompList.GetByID(m_REVIEWDETAILTYPE_ID);
			if (reviewDetailType != null)
			{
				Result accessResult = Result.Success;
				// The path ends in the name twice. For type "Res", code "R1" and name "Fire", it
				// is "CDR/Planning/Application Types/Res/Review/R1/Review Detail/Fire/Fire".
				int accessId = CurrentUser.GetAccessId("CDR/Planning/Application Types/" + reviewDetailType.ReviewType.ApplicationType.ApplicationType +
					"/Review/" + reviewDetailType.ReviewType.Code + "/Review Detail/" + reviewDetailType.AccessItem.AccessName + "/" + reviewDetailType.AccessItem.AccessName,
					ref accessResult);
				// Any positive id means the name is taken. The page then stays open with the
				// message, and nothing is saved.
				if (accessId > 0)
				{
					SetValidationMessage("ebAccessGroupName", "The access group name already exists for another review detail type for this review type.");
				}
				else
				{
					result = CreateReviewDetailTypeAccessGroup(ref reviewDetailType);
					if (result.IsSuccess)
					{
						// The transaction covers only the add or update. The access group made
						// above is not part of it.
						reviewDetailType.BeginTransaction();
						if ((bool)GetStateValue(m_IsNew))
						{
							result = reviewDetailType.Add();
							if (result.IsSuccess)
							{
								IReviewDetailTypeCollection reviewDetailTypes = (IReviewDetailTypeCollection)CompList.GetByID(m_REVIEWDETAILTYPECOLLECTION_ID);
								// A missing collection counts as a failure, and the add is rolled
								// back.
								result = reviewDetailTypes == null ? Result.Failure : reviewDetailTypes.Add(reviewDetailType);
							}
						}
						else
						{
							result = reviewDetailType.Update();
						}

						if (result.IsSuccess)
						{
							reviewDetailType.CommitTransaction();
							CloseModalView();
						}
						else
						{
							reviewDetailType.RollBackTransaction();
						}
					}
				}
			}
			return result;
		}

		/// <summary>Creates the access group of a review detail type (the process manager calls it for the detail types of a cloned application type).</summary>
		public Result CreateReviewDetailTypeAccessGroup(IReviewDetailType ReviewDetailType)
		{
			// Lets callers pass a detail type without a variable to pass by ref. Its properties
			// are changed all the same.
			return CreateReviewDetailTypeAccessGroup(ref ReviewDetailType);
		}

		/// <summary>
		/// Creates the access group of a review detail type, named after its access item, under the
		/// "Review Detail" group of its review type, repeating the source group of review detail types
		/// with the groups under it; the detail type's access item becomes the group's own.
		/// </summary>
		private Result CreateReviewDetailTypeAccessGroup(ref IReviewDetailType ReviewDetailType)
		{
			Result result = Result.Success;
			try
			{
				if (ReviewDetailType != null)
				{
					Result tempResult = Result.Success;
					// The application type is loaded first so its name in the path below is
					// current.
					ReviewDetailType.ReviewType.ApplicationType.LoadByKey();

					string reviewTypePath = "CDR/Planning/Application Types/" + ReviewDetailType.ReviewType.ApplicationType.ApplicationType +
						"/Review/" + ReviewDetailType.ReviewType.Code + "/Review Detail/";
					int detailAccessId = CurrentUser.GetAccessId(reviewTypePath + ReviewDetailType.AccessItem.AccessName + "/" + ReviewDetailType.AccessItem.AccessName, ref tempResult);
					// An id of 0 means no group exists at the path; otherwise nothing is created.
					if (detailAccessId == 0)
					{
						// The parent is the review type's own "Review Detail" item, at ".../Review
						// Detail/Review Detail".
						int reviewDetailAccessId = CurrentUser.GetAccessId(reviewTypePath + "Review Detail", ref tempResult);
						if (tempResult.IsSuccess && reviewDetailAccessId > 0)
						{
							IAccessItem accessItem = (IAccessItem)NewComponent("Welririx.Core.AccessControl.AccessItem");
							if (accessItem != null)
							{
								int accessId = 0;
								accessItem.AccessId = reviewDetailAccessId;
								accessItem.LoadByKey();
								accessItem.AccessGroup.LoadByKey();

								// The new group goes under the access group of that item.
								ReviewDetailType.AccessItem.AccessGroup.AccessGroupParent.AccessGroupKey = accessItem.AccessGroup.AccessGroupKey;
								result += ReviewDetailType.AccessItem.AccessGroup.AccessGroupParent.LoadByKey();
								// If the parent loads no row, no group is made and the result
								// stays as it was.
								if (result.IsSuccess && !result.IsNoDataFound)
								{
									ReviewDetailType.AccessItem.AccessGroup.AccessGroupName = ReviewDetailType.AccessItem.AccessName;
									// The group records the source group it repeats, and
									// CopyGroups then copies the groups under that source into it.
									ReviewDetailType.AccessItem.AccessGroup.SourceGroupKey = m_ReviewDetailTypeSourceAccessGroupKey;
									ReviewDetailType.AccessItem.AccessGroup.Display = true;
									result += ReviewDetailType.AccessItem.AccessGroup.addAccessGrp(ref accessId);
									if (result.IsSuccess)
									{
										IAccessGroupCollection accessGroups = (IAccessGroupCollection)NewComponent("Welririx.Core.AccessControl.AccessGroupCollection");
										if (accessGroups != null)
										{
											int count;
											result += accessGroups.CopyGroups(m_ReviewDetailTypeSourceAccessGroupKey, ReviewDetailType.AccessItem.AccessGroup.AccessGroupKey, out count);
										}
										// The access item is pointed at the id addAccessGrp
										// returned and reloaded, so it describes the new group.
										ReviewDetailType.AccessItem.AccessId = accessId;
										ReviewDetailType.AccessItem.LoadByKey();
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is shown and turned into a failure, which keeps
				// OnSaveDetailAccessGroup from adding or updating.
				OpenErrorBox(ex);
				result = Result.Failure;
			}
			return result;
		}
	}
}
