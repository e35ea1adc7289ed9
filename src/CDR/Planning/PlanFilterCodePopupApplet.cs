/*
 * Drives a modal lookup popup that lists filter codes of one kind: work types, occupancy types, or
 * hearing, review or inspection results. In the popup's grid the user can search, pick, add, edit
 * and delete those codes. InitView runs before the popup opens. It stores the code kind and
 * initial values in applet state, registers the matching code collection, fills the shared filter
 * group collection from the caller's context, and opens the page that PageUrl chooses. When the
 * page loads, InitialLoad and the search handlers call LoadFilterCode, which keeps only codes
 * linked to the stored filter groups, or searches all codes when that group list is empty. The row
 * handlers build a record from the first added or updated grid row, save it and redraw the grid,
 * and CleanUpStateSettings removes the state InitView wrote.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanFilterCodePopupApplet.
	/// </summary>
	public class PlanFilterCodePopupApplet : ChildVisualApplet
	{
		/// <summary>
		/// IDs under which the code collection and the filter group collection are kept in
		/// CompList; InitView fills both, LoadFilterCode reads both, and OnClear empties the code
		/// collection.
		/// </summary>
		private const string m_FilterCodeCollection = "FilterCodeCollection";
		private const string m_FilterGroupCollection = "FilterGroupCollection";
		#region Fields

		/// <summary>
		/// Keys for the values InitView saves in applet state so they are still there when the
		/// popup page loads; each is read back through the property of the same name and removed in
		/// CleanUpStateSettings.
		/// </summary>
		private const string FilterCodeGroupType_KEY = "FilterCodeGroupType";
		private const string InitialCode_KEY = "InitialCode";
		private const string InitialType_KEY = "InitialType";
		private const string InitialTypeKey_KEY = "InitialTypeKey";
		private const string ApplicationType_KEY = "ApplicationType";

		// title
		private string popupTitle = "Filter Code";

		#endregion

		#region Constructors

		public PlanFilterCodePopupApplet()
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Picks the popup page from the stored code kind and appends it to base.PagePath. Both
		/// occupancy kinds share one page, and any other kind returns PagePath with nothing
		/// appended. For WorkType the result is PagePath followed by
		/// "/PlanFilterWorkTypePopup.aspx".
		/// </summary>
		protected override string PageUrl
		{ 
			get
			{ 
				string sUrl = base.PagePath; 
				if (FilterCodeGroupType == CDRFilterCodeGroupType.WorkType)
				{
					sUrl += "/PlanFilterWorkTypePopup.aspx";
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
					FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyTypeA)
				{
					sUrl += "/PlanFilterOccupancyTypePopup.aspx";
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
				{
					sUrl += "/PlanFilterHearingResultPopup.aspx";
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
				{
					sUrl += "/PlanFilterReviewResultPopup.aspx";
				}
				else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
				{
					sUrl += "/PlanFilterInspectionResultPopup.aspx";
				}
				return sUrl; 
			} 
		}

		/// <summary>
		/// Reads the code kind from state. Before InitView has stored one, the enum's default value
		/// comes back instead of the code unboxing a null.
		/// </summary>
		protected CDR.CDRFilterCodeGroupType FilterCodeGroupType
		{
			get
			{
				if (GetStateValue(FilterCodeGroupType_KEY) == null)
				{
					return default(CDR.CDRFilterCodeGroupType);
				}
				return (CDR.CDRFilterCodeGroupType)GetStateValue(FilterCodeGroupType_KEY);
			}
			set
			{
				SaveStateValue(FilterCodeGroupType_KEY, value);
			}
		}
		
		/// <summary>
		/// Code used to prefill the search box and to run the first search; it is an empty string
		/// when unset, so callers can call Trim on it without a null check.
		/// </summary>
		protected string InitialCode
		{
			get
			{
				if (GetStateValue(InitialCode_KEY) == null)
				{
					return "";
				}
				return (string)GetStateValue(InitialCode_KEY);
			}
			set
			{
				SaveStateValue(InitialCode_KEY, value);
			}
		}
		
		/// <summary>
		/// Text context from the caller, such as an application type or work type code, read by the
		/// string-keyed branches of InitView; empty when unset.
		/// </summary>
		protected string InitialType
		{
			get
			{
				if (GetStateValue(InitialType_KEY) == null)
				{
					return "";
				}
				return (string)GetStateValue(InitialType_KEY);
			}
			set
			{
				SaveStateValue(InitialType_KEY, value);
			}
		}
		
		/// <summary>
		/// Integer context key read by the hearing, review and inspection branches. It falls back
		/// to 1 when unset, and those branches act only on values above 1, so an unset key, or any
		/// key of 1 or less, skips the type-based group lookup. With a stored key of 5, the hearing
		/// branch loads hearing type 5 and the groups linked to it.
		/// </summary>
		protected int InitialTypeKey
		{
			get
			{
				if (GetStateValue(InitialTypeKey_KEY) == null)
				{
					return 1;
				}
				return (int)GetStateValue(InitialTypeKey_KEY);
			}
			set
			{
				SaveStateValue(InitialTypeKey_KEY, value);
			}
		}
		
		/// <summary>
		/// Application type passed in through the three-string InitView overload; only the
		/// OccupancyType branch reads it, and an empty value keeps the application type out of both
		/// group queries there.
		/// </summary>
		protected string ApplicationType
		{
			get
			{
				if (GetStateValue(ApplicationType_KEY) == null)
				{
					return "";
				}
				return (string)GetStateValue(ApplicationType_KEY);
			}
			set
			{
				SaveStateValue(ApplicationType_KEY, value);
			}
		}
		#endregion

		/// <summary>
		/// This function is used to set the default inserted values for the component.
		/// This should also be used to initialize any new components created for this applet.
		/// Return success if successful.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			// Registers the filter group collection so that InitView can clear and fill it and
			// LoadFilterCode can read it; the null check keeps a repeated call from adding a
			// second entry under the same ID.
			Result res = base.SetDefaultValues();

			if (CompList.GetByID(m_FilterGroupCollection) == null)
			{
				CompList.Add("Welririx.CDR.Planning.FilterGroupCollection", m_FilterGroupCollection);
			}

			return res;
		}

		/// <summary>
		/// Initial view for opening the popup window.
		/// </summary>
		public Result InitView(string sApplicationType, string sWorkType, string sOccupancyType)
		{
			// Stores the application type, then hands off to the general overload as an occupancy
			// lookup. sWorkType arrives as a string and so lands in InitialType, and
			// sOccupancyType becomes the initial code.
			ApplicationType = sApplicationType;
			return InitView(CDRFilterCodeGroupType.OccupancyType, sWorkType, sOccupancyType);
		}

		/// <summary>
		/// Initial view for opening the popup window.
		/// </summary>
		public Result InitView(CDRFilterCodeGroupType type, object initialType, string initialCode)
		{
			// Each branch overwrites or adds to res as it loads. The popup opens at the end only
			// if res is still a success. An exception instead shows an error box and returns res
			// as it stood before the throw.
			Result res = Result.Success;

			DBOperativeCollection oDboColl = new DBOperativeCollection();
			DBOperativeCollection oDboColl2 = new DBOperativeCollection();
			DBOperativeCollection oDboColl_ApplType = new DBOperativeCollection();

			try
			{
				// initialType is stored by its runtime type: a string goes to InitialType, a boxed
				// int goes to InitialTypeKey, and anything else, including null, stores neither
				// and leaves any value already in state.
				FilterCodeGroupType = type;
				if (initialType is string)
				{
					InitialType = Converter.CastToString(initialType);
				}
				else if (initialType is int)
				{
					InitialTypeKey = Converter.CastToInt(initialType);
				}
				InitialCode = initialCode;

				// WorkType branch: when InitialType names an application type that loads, the
				// popup's groups become the work-type groups linked to that application type. When
				// InitialType is blank, or the application type is not found, the group collection
				// is left as it was.
				if (type == CDRFilterCodeGroupType.WorkType)
				{
					popupTitle = "Work Types";
					CompList.Add("Welririx.CDR.Planning.WorkTypeCollection", m_FilterCodeCollection);

					if (InitialType != null && !InitialType.Trim().Equals(""))
					{
						// By Application Type
						IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Planning.ApplicationType");
						oAppType.ApplicationType = InitialType;
						res = oAppType.LoadByID();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

							IFilterGroupCollection oPopupGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

							if (oPopupGroupColl != null && oFilterGroupColl != null)
							{
								// Cleared before loading so that groups stored by an earlier call
								// are not mixed with this context's groups.
								oPopupGroupColl.Clear();

								// Show filter groups for work type only
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.WorkType));

								// Show filter groups directly linked to ApplicationType for the workType
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.EQUAL, oAppType.ApplicationTypeKey));

								res = oFilterGroupColl.Load(oDboColl);
								// Groups are copied until one has ShowAllCode set; that group ends
								// the loop and the whole list is then cleared, which makes
								// LoadFilterCode search every code rather than only linked ones.
								// For groups A, B and C where only B shows all codes, A and B are
								// added, C is never reached, and the list ends empty.
								bool bShowAll = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
								{
									res += oPopupGroupColl.Add(oFilterGroup);
									if (oFilterGroup.ShowAllCode)
									{
										bShowAll = true;
										break;
									}
								}

								if (bShowAll)
								{
									res += oPopupGroupColl.Clear();
								}
							}
						}
					}
				}
				else if (type == CDRFilterCodeGroupType.OccupancyType)
				{
					#region FilterCodeGroupType.OccupancyType

					// OccupancyType branch: InitialType is a work type code, loaded by key.
					// Occupancy groups are reached through two sets of work-type groups: those
					// linked to this work type, and to the application type when one was given,
					// plus the application type's work-type groups flagged to show all codes.
					popupTitle = "Occupancy Types";
					CompList.Add("Welririx.CDR.Planning.OccupancyTypeCollection", m_FilterCodeCollection);

					if (InitialType != null && !InitialType.Trim().Equals(""))
					{
						// By WorkType
						IWorkType oWorkType = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType");
						oWorkType.Code = InitialType;
						res = oWorkType.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

							IFilterGroupCollection oFilterGroupColl2 = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

							IFilterGroupCollection oPopupGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

							if (oPopupGroupColl != null && oFilterGroupColl != null && oFilterGroupColl2 != null)
							{
								oPopupGroupColl.Clear();

								Result res1 = Result.Success;
								Result res2 = Result.Success;

								// Keys of work-type groups already turned into a condition, so a
								// group returned by both queries adds only one nested condition.
								ArrayList oAddedFilterGroupsArray = new ArrayList();

								// Get OccupancyType by ApplicationType
								if (ApplicationType != "")
								{
									// When the application type loads, its link condition goes
									// into both queries. When ApplicationType is empty or not
									// found, neither query is limited by application type, and the
									// second query then matches any show-all work-type group.
									IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Planning.ApplicationType");
									oAppType.ApplicationType = ApplicationType;
									res = oAppType.LoadByID();
									if (res.IsSuccess && !res.IsNoDataFound)
									{
										// Show Filter Groups linked to the ApplicationType
										oDboColl_ApplType.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.EQUAL, oAppType.ApplicationTypeKey));
										oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.EQUAL, oAppType.ApplicationTypeKey));
									}
								}

								// Show filter groups directly linked to WorkType
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.WorkType));
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.WorkTypeLinks.WorkType", ComparisonOperator.EQUAL, oWorkType.Code));
								// Second query: work-type groups linked to the application type
								// whose ShowAllCode column equals "Y". The first query, built just
								// above, matches work-type groups linked to this work type.
								oDboColl_ApplType.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.WorkType));
								oDboColl_ApplType.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ShowAllCode", ComparisonOperator.EQUAL, "Y"));
								res1 = oFilterGroupColl.Load(oDboColl);
								res2 = oFilterGroupColl2.Load(oDboColl_ApplType);

								// Both loads must succeed before anything else happens. When both
								// find nothing, the popup group list is cleared, so LoadFilterCode
								// falls back to listing all occupancy codes.
								if (res1.IsSuccess && res2.IsSuccess)
								{
									if (res1.IsNoDataFound && res2.IsNoDataFound)
									{
										res += oPopupGroupColl.Clear();
									}
									else
									{
										// One nested condition is built for each distinct
										// work-type group, asking for occupancy groups related to
										// it through ApplWorkRelationships, and each nest is added
										// with Concatinator.OR. With work-type group keys 10 and
										// 12 from the first query and 12 and 15 from the second,
										// three nests are built, for 10, 12 and 15.
										oDboColl2 = new DBOperativeCollection();

										foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
										{
											if (!oAddedFilterGroupsArray.Contains(oFilterGroup.FilterGroupKey))
											{
												oDboColl = new DBOperativeCollection();
												oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.OccupancyType));
												oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplWorkRelationships.ApplWorkGroup", ComparisonOperator.EQUAL, oFilterGroup.FilterGroupKey));

												oDboColl2.Add(new IDOpNestCollection(oDboColl, Concatinator.OR, Concatinator.AND));

												oAddedFilterGroupsArray.Add(oFilterGroup.FilterGroupKey);
											}
										}

										foreach (IFilterGroup oFilterGroup in oFilterGroupColl2)
										{
											if (!oAddedFilterGroupsArray.Contains(oFilterGroup.FilterGroupKey))
											{
												oDboColl = new DBOperativeCollection();
												oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.OccupancyType));
												oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplWorkRelationships.ApplWorkGroup", ComparisonOperator.EQUAL, oFilterGroup.FilterGroupKey));

												oDboColl2.Add(new IDOpNestCollection(oDboColl, Concatinator.OR, Concatinator.AND));

												oAddedFilterGroupsArray.Add(oFilterGroup.FilterGroupKey);
											}
										}

										// The work-type groups are no longer needed once their
										// keys are in oDboColl2, so the same collection is emptied
										// and reused for the occupancy-group load.
										oFilterGroupColl.Clear();

										res = oFilterGroupColl.Load(oDboColl2);
										// When no occupancy group matches, the popup list stays
										// empty from the earlier Clear, and all codes are
										// searched. Otherwise groups are copied with the same
										// ShowAllCode cut-off as the other branches.
										if (res.IsSuccess && !res.IsNoDataFound)
										{
											bool bShowAll = false;
											foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
											{
												res += oPopupGroupColl.Add(oFilterGroup);
												if (oFilterGroup.ShowAllCode)
												{
													bShowAll = true;
													break;
												}
											}

											if (bShowAll)
											{
												res = oPopupGroupColl.Clear();
											}
										}
									}
								}
							}
						}
					}

					#endregion
				}
				else if (type == CDRFilterCodeGroupType.OccupancyTypeA)
				{
					#region FilterCodeGroupType.OccupancyTypeA

					// OccupancyTypeA branch: InitialType is an application type. Its linked
					// work-type groups are loaded, and then the occupancy groups related to each
					// of them are added to the popup list without repeats.
					popupTitle = "Occupancy Types";
					CompList.Add("Welririx.CDR.Planning.OccupancyTypeCollection", m_FilterCodeCollection);

					if (InitialType != null && !InitialType.Trim().Equals(""))
					{
						// By ApplicationType
						IApplicationType oAppType = (IApplicationType)NewComponent("Welririx.CDR.Planning.ApplicationType");
						oAppType.ApplicationType = InitialType;
						res = oAppType.LoadByID();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							IFilterGroupCollection oPopupGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
							IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection");						
							if (oPopupGroupColl != null && oFilterGroupColl != null)
							{
								oPopupGroupColl.Clear();

								// Show Filter Groups linked to the ApplicationType
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.WorkType));
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplicationTypeLinks.ApplicationType", ComparisonOperator.EQUAL, oAppType.ApplicationTypeKey));

								res = oFilterGroupColl.Load(oDboColl);

								bool bShowAll = false;

								// One collection and one condition list are reused for every
								// work-type group and cleared at the top of each pass; clearing
								// oDboColl here is possible because the outer load has already run
								// with it.
								IFilterGroupCollection oFilterGroupAppTypeColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection");
								Welririx.Core.Business.IComponent oFilterAppTypeCode = null;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
								{
									if (oFilterGroupAppTypeColl != null)
									{
										oFilterGroupAppTypeColl.Clear();
										oDboColl.Clear();

										// Show occupancy filter groups related to the work type filter group
										oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.OccupancyType));
										oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ApplWorkRelationships.ApplWorkGroup", ComparisonOperator.EQUAL, oFilterGroup.FilterGroupKey));

										res = oFilterGroupAppTypeColl.Load(oDboColl);
										foreach (IFilterGroup oFilterGroupAppType in oFilterGroupAppTypeColl)
										{
											// A ShowAllCode group breaks only the inner loop, and
											// the outer loop keeps going. The list is cleared
											// after the outer loop ends, so the outcome is no
											// group filter and all occupancy codes listed.
											if (oFilterGroupAppType.ShowAllCode)
											{
												bShowAll = true;
												break;
											}

											// The group is added only when FindByKey hands back no
											// component for its key. An occupancy group related to
											// two work-type groups is therefore added once.
											res += oPopupGroupColl.FindByKey(oFilterGroupAppType.FilterGroupKey, ref oFilterAppTypeCode);
											if (oFilterAppTypeCode == null)
											{
												oPopupGroupColl.Add(oFilterGroupAppType);
											}
										}

									}
								}

								if (bShowAll)
								{
									res += oPopupGroupColl.Clear();
								}
							}
						}
					}

					#endregion
				}
				else if (type == CDRFilterCodeGroupType.PlanHearingResult)
				{
					#region FilterCodeGroupType.PlanHearingResult
					// Hearing result branch: InitialTypeKey holds a hearing type key.
					// Hearing-result groups linked to that hearing type replace the popup's
					// groups, with the usual ShowAllCode cut-off. The review and inspection
					// branches below repeat this pattern with their own type and link names.
					popupTitle = "Hearing Results";
					CompList.Add("Welririx.CDR.Planning.PlanHearingResultCollection", m_FilterCodeCollection);

					if (InitialTypeKey > 1)
					{
						// By HearingType
						IPlanHearingType oType = (IPlanHearingType)NewComponent("Welririx.CDR.Planning.PlanHearingType");
						oType.HearingTypeKey = InitialTypeKey;
						res = oType.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

							IFilterGroupCollection oPopupGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

							if (oPopupGroupColl != null && oFilterGroupColl != null)
							{
								oPopupGroupColl.Clear();

								// Show filter groups for the hearing result only
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.PlanHearingResult));

								// Show filter groups directly linked to HearingType
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.HearingTypeLinks.HearingType", ComparisonOperator.EQUAL, oType.HearingTypeKey));

								res = oFilterGroupColl.Load(oDboColl);
								bool bShowAll = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
								{
									res += oPopupGroupColl.Add(oFilterGroup);
									if (oFilterGroup.ShowAllCode)
									{
										bShowAll = true;
										break;
									}
								}

								if (bShowAll)
								{
									res += oPopupGroupColl.Clear();
								}
							}
						}
					}

					#endregion
				}
				else if (type == CDRFilterCodeGroupType.ReviewResult)
				{
					#region FilterCodeGroupType.ReviewResult

					// Review result branch; same steps as the hearing branch, using review types
					// and ReviewTypeLinks.
					popupTitle = "Review Results";
					CompList.Add("Welririx.CDR.Planning.ReviewResultCollection", m_FilterCodeCollection);

					if (InitialTypeKey > 1)
					{
						// By ReviewType
						IReviewType oType = (IReviewType)NewComponent("Welririx.CDR.Planning.ReviewType");
						oType.ReviewTypeKey = InitialTypeKey;
						res = oType.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

							IFilterGroupCollection oPopupGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

							if (oPopupGroupColl != null && oFilterGroupColl != null)
							{
								oPopupGroupColl.Clear();

								// Show filter groups for the review result only
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.ReviewResult));

								// Show filter groups directly linked to ReviewType
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.ReviewTypeLinks.ReviewType", ComparisonOperator.EQUAL, oType.ReviewTypeKey));

								res = oFilterGroupColl.Load(oDboColl);
								bool bShowAll = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
								{
									res += oPopupGroupColl.Add(oFilterGroup);
									if (oFilterGroup.ShowAllCode)
									{
										bShowAll = true;
										break;
									}
								}

								if (bShowAll)
								{
									res += oPopupGroupColl.Clear();
								}
							}
						}
					}

					#endregion
				}
				else if (type == CDRFilterCodeGroupType.InspectionResult)
				{
					#region FilterCodeGroupType.InspectionResult

					// Inspection result branch; same steps as the hearing branch, using inspection
					// types and InspectionTypeLinks.
					popupTitle = "Inspection Results";
					CompList.Add("Welririx.CDR.Planning.InspectionResultCollection", m_FilterCodeCollection);

					if (InitialTypeKey > 1)
					{
						// By InspectionType
						IInspectionType oType = (IInspectionType)NewComponent("Welririx.CDR.Planning.InspectionType");
						oType.InspectionTypeKey = InitialTypeKey;
						res = oType.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)NewComponent("Welririx.CDR.Planning.FilterGroupCollection", CurrentUser.UserInfo);

							IFilterGroupCollection oPopupGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);

							if (oPopupGroupColl != null && oFilterGroupColl != null)
							{
								oPopupGroupColl.Clear();

								// Show filter groups for the inspection result only
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.GroupType", ComparisonOperator.EQUAL, CDRFilterCodeGroupType.InspectionResult));

								// Show filter groups directly linked to InspectionType
								oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", "FilterGroup.InspectionTypeLinks.InspectionType", ComparisonOperator.EQUAL, oType.InspectionTypeKey));

								res = oFilterGroupColl.Load(oDboColl);
								bool bShowAll = false;
								foreach (IFilterGroup oFilterGroup in oFilterGroupColl)
								{
									res += oPopupGroupColl.Add(oFilterGroup);
									if (oFilterGroup.ShowAllCode)
									{
										bShowAll = true;
										break;
									}
								}

								if (bShowAll)
								{
									res += oPopupGroupColl.Clear();
								}
							}
						}
					}

					#endregion
				}

				// The popup opens only when the steps above left res a success. PageUrl reads the
				// code kind stored at the top of this method, so that store must come before this
				// call.
				if (res.IsSuccess)
				{
					// move to the filter code popup page!
					res = OpenModalWindow(PageUrl, 675, 586, popupTitle);
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return res;
		}

		/// <summary>
		/// Initial Load function for the applet, this applet's first method to be called
		/// Do everything needed by a first time load of this applet.
		/// if success is not return, applet will always raise a System Error Process step
		/// </summary>
		protected override Result InitialLoad()
		{
			// Runs when the popup page first loads, after InitView has stored its state. It copies
			// InitialCode into the ebCode box when the box exists and the code is not blank. It
			// then runs the first search from state rather than from the form.
			Result res = Result.Success;

			res += base.InitialLoad();

			if (InitialCode != null && !InitialCode.Trim().Equals(""))
			{
				EditBox oCodeEb = (EditBox)FindControl("ebCode");
				if (oCodeEb != null)
				{
					oCodeEb.Text = InitialCode;
				}
			}

			// Passing true makes LoadFilterCode use InitialCode and no description filter, since
			// the form has not been submitted yet.
			res += LoadFilterCode(true);

			// The CALENDAR script include is registered during the first load only.
			Page.ScriptMgr.Includes.Add("CALENDAR");

			return res;
		}

		/// <summary>
		/// Clean up some state related stuff
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Removes every state key InitView writes. The next InitView then starts from the
			// property defaults: empty strings, a key of 1 and the enum's default kind.
			base.CleanUpStateSettings();

			ClearStateValue(InitialCode_KEY);
			ClearStateValue(InitialType_KEY);
			ClearStateValue(InitialTypeKey_KEY);
			ClearStateValue(FilterCodeGroupType_KEY);
			ClearStateValue(ApplicationType_KEY);
		}

		/// <summary>
		/// User pressed search button.
		/// </summary>
		public Result OnSearch()
		{
			Result res = Result.Success;

			// LoadFilterCode reads the ebCode and ebDesc boxes; on success RefreshCodeGrid loads
			// again with the same inputs and redraws the grid.
			res = LoadFilterCode(false);
			if(res.IsSuccess)
			{
				res = RefreshCodeGrid();
			}

			return res;
		}
	
		/// <summary>
		/// User selected a row in the grid.
		/// </summary>
		public Result OnSelect()
		{
			Result res = Result.Success;

			// Values handed back to the caller: the first slot gets the selected grid key, and the
			// other two keep the values set here. With no selected row, the modal stays open and
			// Success is returned.
			object[] retArray = { "", "", 1 };

			GridState gsGridState = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGridState != null && gsGridState.SelectedKey != null)
			{
				retArray[0] = gsGridState.SelectedKey;
				res = CloseModalView(retArray);
			}

			return res;
		}
	
		/// <summary>
		/// User clicked Clear button.
		/// </summary>
		public Result OnClear()
		{
			Result res = Result.Success;
			
			// Only control values whose runtime type is string are gathered, and of those only
			// keys starting with "eb" are blanked. The keys are copied out first so that
			// SetControlValue does not change ControlValues while it is being enumerated.
			IDictionaryEnumerator oVcEnumerator = VContext.ControlValues.GetEnumerator();
			ArrayList oControlKeyArray = new ArrayList();

			while (oVcEnumerator.MoveNext())
			{
				if(oVcEnumerator.Value.GetType() == typeof(string))
				{
					oControlKeyArray.Add(oVcEnumerator.Key.ToString());
				}
			}

			foreach (string sControlKey in oControlKeyArray)
			{	
				if (sControlKey.StartsWith("eb"))
				{
					res = SetControlValue(sControlKey, "");
				}
			}

			// To clear out the Filter Code before refreshing the grid.
			IComponentCollection oFilterCodeColl = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
			// Emptying the code collection before the refresh makes the grid show no rows rather
			// than the last search result.
			if (oFilterCodeColl != null)
			{
				oFilterCodeColl.Clear();
			}


			GridState gsGridState = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGridState != null)
			{
				res += gsGridState.Refresh(true);
			}

			return res;
		}

		/// <summary>
		/// Populates the filter code collection.
		/// </summary>
		private Result LoadFilterCode(bool bIsInitialSearch)
		{
			// sJoinName is the link entity between a code and its filter group, and sColName is
			// the code entity; every condition is a path built from these names. For WorkType, a
			// code filter reads "WorkTypeGroupLink.WorkType.Code" when groups exist and
			// "WorkType.Code" when they do not. A kind outside the five leaves both names empty.
			Result res = Result.Success;

			string sJoinName = "";
			string sColName = "";
			if (FilterCodeGroupType == CDRFilterCodeGroupType.WorkType)
			{
				sJoinName = "WorkTypeGroupLink";
				sColName = "WorkType";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
				FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyTypeA)
			{
				sJoinName = "OccupancyTypeGroupLink";
				sColName = "OccupancyType";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
			{
				sJoinName = "HearingResultGroupLink";
				sColName = "PlanHearingResult";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				sJoinName = "ReviewResultGroupLink";
				sColName = "ReviewResult";
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				sJoinName = "InspectionResultGroupLink";
				sColName = "InspectionResult";
			}

			// Both collections come from CompList, so InitView must already have registered the
			// code collection for the stored kind when this runs.
			IComponentCollection oFilterCodeColl = (IComponentCollection)CompList.GetByID(m_FilterCodeCollection);
			IFilterGroupCollection oFilterGroupColl = (IFilterGroupCollection)CompList.GetByID(m_FilterGroupCollection);
			DBOperativeCollection oDboColl = new DBOperativeCollection();

			res = oFilterCodeColl.Clear();

			if (res.IsSuccess && oFilterCodeColl != null && oFilterGroupColl != null)
			{
				string sCode;
				string sDesc;

				// The first search takes the code from state and uses no description. Later
				// searches read both boxes through GetControlValContaining.
				if (bIsInitialSearch)
				{
					sCode = InitialCode;
					sDesc = "";
				}
				else
				{
					sCode = (string)GetControlValContaining("ebCode");
					sDesc = (string)GetControlValContaining("ebDesc");
				}

				if (res.IsSuccess)
				{
					// With filter groups present, codes are found through their group links and
					// copied into the code collection one at a time; with none, the code
					// collection is queried directly.
					if (oFilterGroupColl.Count > 0)
					{
						if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
						{
							// Only in the link path does the hearing column become
							// "HearingResult", matching the link's HearingResult property; the
							// direct query keeps "PlanHearingResult".
							sColName = "HearingResult";
						}

						// filter by filter group
						DBOperativeCollection oSubColl = new DBOperativeCollection();
						// Only the link collection that matches the stored kind is loaded below;
						// the others go unused in this call.
						IWorkTypeGroupLinkCollection oWorkTypeGroupLinkColl = (IWorkTypeGroupLinkCollection)NewComponent("Welririx.CDR.Planning.WorkTypeGroupLinkCollection", CurrentUser);
						IOccupancyTypeGroupLinkCollection oOccTypeGroupLinkColl = (IOccupancyTypeGroupLinkCollection)NewComponent("Welririx.CDR.Planning.OccupancyTypeGroupLinkCollection", CurrentUser);
						IHearingResultGroupLinkCollection oHearingGroupLinkColl = (IHearingResultGroupLinkCollection)NewComponent("Welririx.CDR.Planning.HearingResultGroupLinkCollection", CurrentUser);
						IReviewResultGroupLinkCollection oReviewGroupLinkColl = (IReviewResultGroupLinkCollection)NewComponent("Welririx.CDR.Planning.ReviewResultGroupLinkCollection", CurrentUser);
						IInspectionResultGroupLinkCollection oInspectionGroupLinkColl = (IInspectionResultGroupLinkCollection)NewComponent("Welririx.CDR.Planning.InspectionResultGroupLinkCollection", CurrentUser);

						oSubColl = new DBOperativeCollection();
						// One equality test per group name, nested with Concatinator.OR as the
						// inner join. For groups named A and B, a link to either group qualifies.
						foreach (IFilterGroup oFilterCodeGroup in oFilterGroupColl)
						{
							oSubColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + ".FilterGroup.Name", ComparisonOperator.EQUAL, oFilterCodeGroup.Name));
						}
						oDboColl.Add(new IDOpNestCollection(oSubColl, Concatinator.AND, Concatinator.OR));

						// Code and description are matched with CONTAINS, and blank or
						// whitespace-only input adds no condition.
						if (sCode.Trim() != "")
						{
							oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + "." + sColName + ".Code", ComparisonOperator.CONTAINS, sCode ));
						}
						if (sDesc.Trim() != "")
						{
							oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + "." + sColName + ".Description", ComparisonOperator.CONTAINS, sDesc ));
						}

						// When cbEffectiveOnly has no decorated name, the date tests always apply;
						// otherwise they follow the checkbox. Each test is a nested pair: a null
						// effective date or one on or before today, and a null expire date or one
						// after today.
						string sChk = GetDecoratedName("cbEffectiveOnly");
						if (sChk == null || (bool)GetControlValue(sChk) == true)
						{
							DBOperativeCollection oEffDateColl = new DBOperativeCollection();
							oEffDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + "." + sColName + ".EffectiveDate", ComparisonOperator.ISNULL, "null" ));
							oEffDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + "." + sColName + ".EffectiveDate", ComparisonOperator.LESSTHANEQUAL, ServerApplication.GetDateToday()));
							oDboColl.Add(new IDOpNestCollection(oEffDateColl, Concatinator.AND, Concatinator.OR));

							DBOperativeCollection oExpDateColl = new DBOperativeCollection();
							oExpDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + "." + sColName + ".ExpireDate", ComparisonOperator.ISNULL, "null" ));
							oExpDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sJoinName + "." + sColName + ".ExpireDate", ComparisonOperator.GREATERTHAN, ServerApplication.GetDateToday()));
							oDboColl.Add(new IDOpNestCollection(oExpDateColl, Concatinator.AND, Concatinator.OR));
						}

						if (FilterCodeGroupType == CDRFilterCodeGroupType.WorkType)
						{
							// Each link becomes a full WorkType record loaded by its code. The
							// record is added only when it loads and FindByKey returns nothing for
							// that code, so two groups linking the same work type list it once.
							res = oWorkTypeGroupLinkColl.Load(oDboColl);
							Welririx.Core.Business.IComponent comp = null;
							foreach (IWorkTypeGroupLink oLink in oWorkTypeGroupLinkColl)
							{
								IWorkType oWorkType = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType", CurrentUser);
								oWorkType.Code = oLink.WorkType.Code;
								res += oWorkType.LoadByKey();
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									oFilterCodeColl.FindByKey(oWorkType.Code, ref comp);
									if (comp == null)
									{
										oFilterCodeColl.Add(oWorkType);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
							FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyTypeA)
						{
							// Same per-link load and de-duplication for occupancy types; both
							// occupancy kinds use this path.
							res = oOccTypeGroupLinkColl.Load(oDboColl);
							Welririx.Core.Business.IComponent comp = null;
							foreach (IOccupancyTypeGroupLink oLink in oOccTypeGroupLinkColl)
							{
								IOccupancyType oOccType = (IOccupancyType)NewComponent("Welririx.CDR.Planning.OccupancyType", CurrentUser);
								oOccType.Code = oLink.OccupancyType.Code;
								res += oOccType.LoadByKey();
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									oFilterCodeColl.FindByKey(oOccType.Code, ref comp);
									if (comp == null)
									{
										oFilterCodeColl.Add(oOccType);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
						{
							// Same for hearing results, reading the code through the link's
							// HearingResult property.
							res = oHearingGroupLinkColl.Load(oDboColl);
							Welririx.Core.Business.IComponent comp = null;
							foreach (IHearingResultGroupLink oLink in oHearingGroupLinkColl)
							{
								IPlanHearingResult oResult = (IPlanHearingResult)NewComponent("Welririx.CDR.Planning.PlanHearingResult", CurrentUser);
								oResult.Code = oLink.HearingResult.Code;
								res += oResult.LoadByKey();
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									oFilterCodeColl.FindByKey(oResult.Code, ref comp);
									if (comp == null)
									{
										oFilterCodeColl.Add(oResult);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
						{
							// Same for review results, through the link's ReviewResult property.
							res = oReviewGroupLinkColl.Load(oDboColl);
							Welririx.Core.Business.IComponent comp = null;
							foreach (IReviewResultGroupLink oLink in oReviewGroupLinkColl)
							{
								IReviewResult oResult = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser);
								oResult.Code = oLink.ReviewResult.Code;
								res += oResult.LoadByKey();
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									oFilterCodeColl.FindByKey(oResult.Code, ref comp);
									if (comp == null)
									{
										oFilterCodeColl.Add(oResult);
									}
								}
							}
						}
						else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
						{
							// Same for inspection results, through the link's InspectionResult
							// property.
							res = oInspectionGroupLinkColl.Load(oDboColl);
							Welririx.Core.Business.IComponent comp = null;
							foreach (IInspectionResultGroupLink oLink in oInspectionGroupLinkColl)
							{
								IInspectionResult oResult = (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser);
								oResult.Code = oLink.InspectionResult.Code;
								res += oResult.LoadByKey();
								if (res.IsSuccess && !res.IsNoDataFound)
								{
									oFilterCodeColl.FindByKey(oResult.Code, ref comp);
									if (comp == null)
									{
										oFilterCodeColl.Add(oResult);
									}
								}
							}
						}
					}
					else
					{
						// Direct query on the code entity itself, with the same code, description
						// and date conditions, but with paths that start at sColName instead of at
						// the link.
						if (sCode.Trim() != "")
						{
							oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", sColName + ".Code", ComparisonOperator.CONTAINS, sCode ));
						}
						if (sDesc.Trim() != "")
						{
							oDboColl.Add(new IDOperativeByCommonID("CDR.Planning", sColName + ".Description", ComparisonOperator.CONTAINS, sDesc ));
						}

						string sChk = GetDecoratedName("cbEffectiveOnly");
						if (sChk == null || (bool)GetControlValue(sChk) == true)
						{
							DBOperativeCollection oEffDateColl = new DBOperativeCollection();
							oEffDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sColName + ".EffectiveDate", ComparisonOperator.ISNULL, "null" ));
							oEffDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sColName + ".EffectiveDate", ComparisonOperator.LESSTHANEQUAL, ServerApplication.GetDateToday()));
							oDboColl.Add(new IDOpNestCollection(oEffDateColl, Concatinator.AND, Concatinator.OR));

							DBOperativeCollection oExpDateColl = new DBOperativeCollection();
							oExpDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sColName + ".ExpireDate", ComparisonOperator.ISNULL, "null" ));
							oExpDateColl.Add(new IDOperativeByCommonID("CDR.Planning", sColName + ".ExpireDate", ComparisonOperator.GREATERTHAN, ServerApplication.GetDateToday()));
							oDboColl.Add(new IDOpNestCollection(oExpDateColl, Concatinator.AND, Concatinator.OR));
						}

						res = oFilterCodeColl.Load(oDboColl);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Re-executes the search and refreshes the grid display
		/// </summary>
		private Result RefreshCodeGrid ()
		{
			// Reloads the code collection with the form's current inputs and redraws the grid;
			// OnSearch, OnRowChange and OnRowDelete call it after their work succeeds.
			Result res = Result.Success;

			res = LoadFilterCode(false);

			GridState gsFilterCodePopup = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsFilterCodePopup != null)
			{
				res += gsFilterCodePopup.Refresh(true);
			}
			return res;
		}

		/// <summary>
		/// On new row added event: event handler for grid addition. Check the code and desc box
		/// to decide whether a new code should be created.
		/// </summary>
		public Result OnRowAdd()
		{
			// Builds a record of the stored kind from the grid's added row and adds it. The grid
			// accepts its edits and redraws only after res is a success, without running the
			// search again.
			Result res = Result.Success;

			if (FilterCodeGroupType == CDRFilterCodeGroupType.WorkType)
			{
				IWorkType oCode = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType", CurrentUser.UserInfo);
				if (ValidateWorkType(oCode))
				{
					res = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
				FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyTypeA)
			{
				IOccupancyType oCode = (IOccupancyType)NewComponent("Welririx.CDR.Planning.OccupancyType", CurrentUser.UserInfo);
				if (ValidateOccupancyType(oCode))
				{
					res = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser.UserInfo);
				if (ValidateReviewResult(oCode))
				{
					res = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
			{
				IPlanHearingResult oCode = (IPlanHearingResult)NewComponent("Welririx.CDR.Planning.PlanHearingResult", CurrentUser.UserInfo);
				if (ValidatePlanHearingResult(oCode))
				{
					res = oCode.Add();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser.UserInfo);
				if (ValidateInspectionResult(oCode))
				{
					res = oCode.Add();
				}
			}

			if (res.IsSuccess)
			{
				GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
				if (gsGrid != null)
				{
					res = gsGrid.AcceptEdits();
					if (res.IsSuccess) 
					{
						gsGrid.Refresh(true);
					}
				}
			}
			return res;
		}

		/// <summary>
		/// On new row changed event: event handler for grid update. Check the code and desc box
		/// to decide whether the code should be updated.
		/// </summary>
		public Result OnRowChange()
		{
			// Same flow as OnRowAdd but with Update. After AcceptEdits it calls RefreshCodeGrid,
			// so the changed row is shown as the search now returns it.
			Result res = Result.Success;

			if (FilterCodeGroupType == CDRFilterCodeGroupType.WorkType)
			{
				IWorkType oCode = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType", CurrentUser.UserInfo);
				if (ValidateWorkType(oCode))
				{
					res = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
				FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyTypeA)
			{
				IOccupancyType oCode = (IOccupancyType)NewComponent("Welririx.CDR.Planning.OccupancyType", CurrentUser.UserInfo);
				if (ValidateOccupancyType(oCode))
				{
					res = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
			{
				IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser.UserInfo);
				if (ValidateReviewResult(oCode))
				{
					res = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
			{
				IPlanHearingResult oCode = (IPlanHearingResult)NewComponent("Welririx.CDR.Planning.PlanHearingResult", CurrentUser.UserInfo);
				if (ValidatePlanHearingResult(oCode))
				{
					res = oCode.Update();
				}
			}
			else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
			{
				IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser.UserInfo);
				if (ValidateInspectionResult(oCode))
				{
					res = oCode.Update();
				}
			}

			if (res.IsSuccess)
			{
				GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
				if (gsGrid != null)
				{
					res = gsGrid.AcceptEdits();
					if (res.IsSuccess) 
					{
						res = RefreshCodeGrid();
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Deletes only the first key in DeletedKeys, loading the record by that code first so that
		/// only a code that exists is deleted. The grid is reloaded whenever res is a success,
		/// including when no key was deleted.
		/// </summary>
		public Result OnRowDelete()
		{
			Result res = Result.Success;

			GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));

			if (gsGrid != null)
			{
				// With no deleted keys, no record is touched and res stays Success.
				if (gsGrid.DeletedKeys.Count > 0)
				{
					if (FilterCodeGroupType == CDRFilterCodeGroupType.WorkType)
					{
						IWorkType oCode = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType", CurrentUser.UserInfo);
						oCode.Code = gsGrid.DeletedKeys[0].ToString();
						res = oCode.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res = oCode.Delete();
						}
					}
					else if (FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyType ||
						FilterCodeGroupType == CDRFilterCodeGroupType.OccupancyTypeA)
					{
						IOccupancyType oCode = (IOccupancyType)NewComponent("Welririx.CDR.Planning.OccupancyType", CurrentUser.UserInfo);
						oCode.Code = gsGrid.DeletedKeys[0].ToString();
						res = oCode.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res = oCode.Delete();
						}
					}
					else if (FilterCodeGroupType == CDRFilterCodeGroupType.ReviewResult)
					{
						IReviewResult oCode = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser.UserInfo);
						oCode.Code = gsGrid.DeletedKeys[0].ToString();
						res = oCode.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res = oCode.Delete();
						}
					}

					else if (FilterCodeGroupType == CDRFilterCodeGroupType.PlanHearingResult)
					{
						IPlanHearingResult oCode = (IPlanHearingResult)NewComponent("Welririx.CDR.Planning.PlanHearingResult", CurrentUser.UserInfo);
						oCode.Code = gsGrid.DeletedKeys[0].ToString();
						res = oCode.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res = oCode.Delete();
						}
					}
					else if (FilterCodeGroupType == CDRFilterCodeGroupType.InspectionResult)
					{
						IInspectionResult oCode = (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser.UserInfo);
						oCode.Code = gsGrid.DeletedKeys[0].ToString();
						res = oCode.LoadByKey();
						if (res.IsSuccess && !res.IsNoDataFound)
						{
							res = oCode.Delete();
						}
					}

				}
			}

			if (res.IsSuccess)
			{
				res = RefreshCodeGrid();
			}
			return res;
		}
		
		/// <summary>The date typed in a cell; a cell left blank is no date.</summary>
		private static DateTime ToDate(string sDate)
		{
			// A blank or whitespace-only cell gives DateTime.MinValue, and any other text goes to
			// DateTime.Parse. So " " yields MinValue, and a typed date yields its parsed value.
			return sDate.Trim() == "" ? DateTime.MinValue : DateTime.Parse(sDate);
		}

		/// <summary>
		/// Fills oCode from the first added row or, if there is none, from the first updated row,
		/// and returns whether it may be saved. An added row needs a non-blank code; an updated
		/// row's code must load an existing record, whose description and dates are then
		/// overwritten from the row. Returns false when the grid state is missing, and true, with
		/// oCode untouched, when there is neither kind of row. The four Validate methods below
		/// repeat this for their own code types.
		/// </summary>
		private bool ValidateWorkType(IWorkType oCode)
		{
			Result res = Result.Success;
			bool isValidated = true;

			GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IWorkType)NewComponent("Welririx.CDR.Planning.WorkType", CurrentUser.UserInfo);
				}

				// Added rows are checked first, so a grid state holding both added and updated
				// rows validates only its first added row.
				if (gsGrid.AddedRows.Count > 0)
				{
					// add row
					string sCode = gsGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDesc = gsGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gsGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gsGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();

					if(sCode.Trim() == "")
					{
						isValidated = false;
						// The key "gFilterCodePopup!gcCode" attaches the message to the code
						// column of the popup grid.
						SetValidationMessage("gFilterCodePopup!gcCode", "Enter a code.");
					}else{
						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
				}
				else if (gsGrid.UpdatedRows.Count > 0)
				{
					// The code cell is the lookup key: the record is loaded by the code shown in
					// the row, so an edited code loads a different record or none.
					string sCode = gsGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					res = oCode.LoadByKey();
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string sDesc = gsGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gsGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gsGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
					else{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				isValidated = false;
			}

			return isValidated;
		}
		
		/// <summary>
		/// Same checks as ValidateWorkType, applied to an occupancy type record.
		/// </summary>
		private bool ValidateOccupancyType(IOccupancyType oCode)
		{
			Result res = Result.Success;
			bool isValidated = true;

			GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IOccupancyType)NewComponent("Welririx.CDR.Planning.OccupancyType", CurrentUser.UserInfo);
				}

				if (gsGrid.AddedRows.Count > 0)
				{
					// add row
					string sCode = gsGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDesc = gsGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gsGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gsGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();

					if(sCode.Trim() == "")
					{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Enter a code.");
					}else{
						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
				}
				else if (gsGrid.UpdatedRows.Count > 0)
				{
					string sCode = gsGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					res = oCode.LoadByKey();
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string sDesc = gsGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gsGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gsGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
					else{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				isValidated = false;
			}

			return isValidated;
		}
		
		/// <summary>
		/// Same checks as ValidateWorkType, applied to a review result record.
		/// </summary>
		private bool ValidateReviewResult(IReviewResult oCode)
		{
			Result res = Result.Success;
			bool isValidated = true;

			GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IReviewResult)NewComponent("Welririx.CDR.Planning.ReviewResult", CurrentUser.UserInfo);
				}

				if (gsGrid.AddedRows.Count > 0)
				{
					// add row
					string sCode = gsGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDesc = gsGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gsGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gsGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();

					if(sCode.Trim() == "")
					{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Enter a code.");
					}else{
						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
				}
				else if (gsGrid.UpdatedRows.Count > 0)
				{
					string sCode = gsGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					res = oCode.LoadByKey();
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string sDesc = gsGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gsGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gsGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
					else{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				isValidated = false;
			}

			return isValidated;
		}
		
		/// <summary>
		/// Same checks as ValidateWorkType, applied to a hearing result record.
		/// </summary>
		private bool ValidatePlanHearingResult(IPlanHearingResult oCode)
		{
			Result res = Result.Success;
			bool isValidated = true;

			GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IPlanHearingResult)NewComponent("Welririx.CDR.Planning.PlanHearingResult", CurrentUser.UserInfo);
				}

				if (gsGrid.AddedRows.Count > 0)
				{
					// add row
					string sCode = gsGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDesc = gsGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gsGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gsGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();

					if(sCode.Trim() == "")
					{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Enter a code.");
					}else{
						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
				}
				else if (gsGrid.UpdatedRows.Count > 0)
				{
					string sCode = gsGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					res = oCode.LoadByKey();
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string sDesc = gsGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gsGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gsGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
					else{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				isValidated = false;
			}

			return isValidated;
		}
		
		/// <summary>
		/// Same checks as ValidateWorkType, applied to an inspection result record.
		/// </summary>
		private bool ValidateInspectionResult(IInspectionResult oCode)
		{
			Result res = Result.Success;
			bool isValidated = true;

			GridState gsGrid = (GridState)(GetControlValue("gFilterCodePopup"));
			if (gsGrid != null)
			{
				if (oCode == null)
				{
					oCode = (IInspectionResult)NewComponent("Welririx.CDR.Planning.InspectionResult", CurrentUser.UserInfo);
				}

				if (gsGrid.AddedRows.Count > 0)
				{
					// add row
					string sCode = gsGrid.AddedRows[0].Cells["gcCode"].Value.ToString();
					string sDesc = gsGrid.AddedRows[0].Cells["gcDescription"].Value.ToString();
					string sEffectiveDate = gsGrid.AddedRows[0].Cells["gcEffectiveDate"].Value.ToString();
					string sExpireDate = gsGrid.AddedRows[0].Cells["gcExpireDate"].Value.ToString();

					if(sCode.Trim() == "")
					{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Enter a code.");
					}else{
						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
				}
				else if (gsGrid.UpdatedRows.Count > 0)
				{
					string sCode = gsGrid.UpdatedRows[0].Cells["gcCode"].Value.ToString();
					oCode.Code = sCode;
					res = oCode.LoadByKey();
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						string sDesc = gsGrid.UpdatedRows[0].Cells["gcDescription"].Value.ToString();
						string sEffectiveDate = gsGrid.UpdatedRows[0].Cells["gcEffectiveDate"].Value.ToString();
						string sExpireDate = gsGrid.UpdatedRows[0].Cells["gcExpireDate"].Value.ToString();

						oCode.Code = sCode;
						oCode.Description = sDesc;
						oCode.EffectiveDate = ToDate(sEffectiveDate);
						oCode.ExpireDate = ToDate(sExpireDate);
					}
					else{
						isValidated = false;
						SetValidationMessage("gFilterCodePopup!gcCode", "Cannot find updating code.");
					}
				}
			}
			else
			{
				isValidated = false;
			}

			return isValidated;
		}
	}
}
