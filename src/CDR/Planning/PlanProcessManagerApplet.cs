/*
 * Drives the planning process manager applet, which sets up the business components its pages
 * edit, keeps per-instance state between requests and prepares each page when it first loads.
 * SetDefaultValues runs once per setup: it seeds counters, creates a fresh check table and adds
 * each component to CompList under a fixed id, skipping any id already present.
 * RetrieveStateSettings and SaveStateSettings move the check table in and out of applet state
 * around each request, and CleanUpStateSettings clears every key the applet writes. InitialLoad
 * reads the "CurrentPage" state value that page switches such as InitView record, then hands off
 * to the matching page-specific loader.
 */
using System;
using Welririx.Billing;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Configuration;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR;
using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
   public partial class PlanProcessManagerApplet : CDRProcessManagerAppletBase
   {
      private const string RespAcctHolderDDBCtrlId = "ddbRespAccountHolder";
      /// <summary>
      /// Builds the Session key for the popup source by appending a suffix to this applet's
      /// instance id, so two open instances never share one entry. CleanUpStateSettings removes
      /// this entry directly from Session, because it is not held in applet state.
      /// </summary>
      protected String SessionPopupSource
      {
         get
         {
            return this.VContext.InstanceId + "_SOURCE";
         }
      }

      /// <summary>
      /// Stored in applet state as a boxed bool. The getter checks for null before unboxing, so an
      /// unset value reads as false instead of throwing. When true, the fee pages hide or disable
      /// the ebProcessState box.
      /// </summary>
      protected bool IsMileStone
      {
         get
         {
            return this.GetStateValue("IsMileStone") != null && (bool)this.GetStateValue("IsMileStone");
         }
         set
         {
            this.SaveStateValue("IsMileStone", value);
         }
      }
      //----------------------
      // Member Variables
      //----------------------
      private Hashtable m_AllChecksHashTable;
      /// <summary>
      /// Labels and handler names for the clone and change-category actions, kept beside the fixed
      /// access ids and validation messages that follow.
      /// </summary>
      private const string CloneApplicationTypeDisplayText = "Create Application Type based on ";
      private const string ChangeCategoryDisplayText = "Change Application Type Category";
      private const string CloneApplicationTypeHandler = "OnCloneApplicationType";
      private const string ChangeApplicationTypeCategoryHandler = "OnChangeApplicationTypeCategory";
      private const int CreateApplicationTypeAccessID = 1725;
      private const int EditApplicationTypeAccessID = 1728;
      private const string INVALIDSTATUSCODE = "Invalid Status Code";
      private const string STATUSCODEEXISTS = "The Status Code has already been defined for this Application Type";
      private const string m_HEARINGTYPE_GRID_ID = "gdHearingTypeList";
      private const string m_HEARINGTYPE_ADDON_GRID_ID = "gdHearingTypeListAddOn";
      private const string m_HearingDetailsNodeDisplayText = "Hearing";
      private const string m_ApplTypeCompId = "ApplicationType";
      private const string m_HEARINGTYPECOL = "PlanHearingType";
      private const string HearingDetailsPSPage = "/PlanHearingDetails.ascx";
      private const string HearingDetailsATPage = "/PlanHearingDetailsAddOn.ascx";
      private const string m_HearingDetailsNodePrefix = "HEARINGDETAILS_";
      private const string m_PlanTypeNodeSuffix = "@APPLICATIONTYPE";
      private const string HearingDetailAppletMoniker = "Welririx.CDR.Planning.PlanHearingDetailApplet";
      private const string ReviewDetailTypeMoniker = "Welririx.CDR.Planning.ReviewDetailType";
      private const string ReviewDetailAppletMoniker = "Welririx.CDR.Planning.PlanReviewDetailApplet";
      private const string m_REVIEWDETAILTYPE_ID = "ReviewDetailType";
      private const string m_INSPECTIONDETAILTYPE_ID = "InspectionDetailType";
      private const string m_APPLICATIONDETAILTYPE_ID = "ApplicationDetailType";
      private const string InspectionDetailTypeMoniker = "Welririx.CDR.Planning.InspectionDetailType";
      private const string InspectionDetailAppletMoniker = "Welririx.CDR.Planning.PlanInspectionDetailApplet";
      private const string ApplicationDetailAppletMoniker = "Welririx.CDR.Planning.PlanApplicationDetailApplet";
      private const string ApplDetailTypeMoniker = "Welririx.CDR.Planning.ApplicationDetailType";
      private const string ReviewDetailTypeCollectionMoniker = "Welririx.CDR.Planning.ReviewDetailTypeCollection";
      private const string ReviewDetailsPSPage = "/PlanReviewDetails.ascx";
      private const string ReviewDetailsATPage = "/PlanReviewDetailsAddOn.ascx";
      private const string ProcessStateMoniker = "Welririx.CDR.Planning.ApplicationProcessState";
      private const string m_REVIEWDETAILTYPECOLLECTION_ID = "ReviewDetailTypes";
      private const string InspectionDetailsPSPage = "/PlanInspectionDetails.ascx";
      private const string ApplicationTypeMoniker = "Welririx.CDR.Planning.ApplicationType";
      private const string ApplicationDetailsPSPage = "/PlanApplicationDetails.ascx";
      private const string ApplicationDetailsATPage = "/PlanApplicationDetailsAddOn.ascx";
      private const string m_APPLICATIONDETAILTYPECOLLECTION_ID = "ApplicationDetailTypes";
      private const string ApplDetailTypeCollectionMoniker = "Welririx.CDR.Planning.ApplicationDetailTypeCollection";
      private const string InspectionDetailsATPage = "/PlanInspectionDetailsAddOn.ascx";
      private const string m_INSPECTIONDETAILTYPECOLLECTION_ID = "InspectionDetailTypes";
      private const string InspectionDetailTypeCollectionMoniker = "Welririx.CDR.Planning.InspectionDetailTypeCollection";
      private const string m_DetailsGroupNodePrefix = "DETAILSGROUP_";
      private const string m_DetailsGroupNodeDisplayText = "Details";
      private const string m_ApplicationTypeNodeSuffix = "@APPLICATIONTYPE";
      private const string m_ApplicationDetailsNodeDisplayText = "Application";
      private const string m_ApplicationDetailsNodePrefix = "APPLICATIONDETAILS_";
      private const string m_ReviewDetailsNodePrefix = "REVIEWDETAILS_";
      private const string m_InspectionDetailsNodePrefix = "INSPECTIONDETAILS_";
      private const string m_ProcessStateNodeSuffix = "@PROCESSSTATE";
      private const string m_InspectionDetailsNodeDisplayText = "Inspection";
      private const string m_ReviewDetailsNodeDisplayText = "Review";
      private const string m_PERMITSSYSTEM_ID = "treeNodePermitsSystem";
      private const string m_ROOT_DB_STR = "";
      private const string m_HEARINGDETAILTYPECOLLECTION_ID = "HearingDetailTypes";
      private const string m_HEARINGDETAILTYPE_ID = "HearingDetailType";
      private const string HearingDetailTypeMoniker = "Welririx.CDR.Planning.HearingDetailType";
      private const string HearingDetailTypeCollectionMoniker = "Welririx.CDR.Planning.HearingDetailTypeCollection";
      private const string m_InitialDeposit = "Initial Deposit";
      private const string m_AdditionalDeposit = "Additional Deposit";
      private const string m_AtCost = "At Cost";
      private const string m_Regular = "Standard";
      private const string m_INITIALDEPOSITPREFIX = "INITIALDEPOSIT_";
      private const string m_ADDITIONALDEPOSITPREFIX = "ADDITIONALDEPOSIT_";
      private const string m_ATCOSTPREFIX = "ATCOST_";
      private const string m_REGULARPREFIX = "REGULAR_";
      private const string m_FEESCHEDULES_ID = "treeNodeFeeSchedules";
      /// <summary>
      /// These four strings serve both as CompList ids and as state keys. SetDefaultValues adds
      /// components under m_FeeGroup, m_FeeType and m_FeeTypeLib and seeds m_FeeTypeKey with 1.
      /// CleanUpStateSettings clears m_FeeGroup, m_FeeType and m_FeeTypeKey.
      /// </summary>
      private const string m_FeeGroup = "FeeGroup";
      private const string m_FeeType = "FeeType";
      private const string m_FeeTypeLib = "FeeTypeLib";
      private const string m_FeeTypeKey = "FeeTypeKey";
      /// <summary>
      /// CompList ids for the components SetDefaultValues creates. Each one must stay unique,
      /// because the existence check on an id decides whether a new component is built.
      /// </summary>
      private const string m_ConstraintsCollCompId = "Constraints";
      private const string m_AppTypeCompId = "ApplType";
      private const string m_BillTypeCompId = "BillType";
      private const string m_CatTypeCompId = "ApplicationTypeCategory";
      private const string m_InspTypeCollCompId = "InspectionType";
      private const string m_ConditionTypeCollCompId = "ConditionType";
      private const string m_ReviewTypeCollCompId = "ReviewType";
      private const string m_InspTypeCVGroupCollId = "InspectionTypeCodeViolationGroup";
      private const string m_InspTypeCVGroupId = "InspectionTypeCodeViolationGroupId";
      private const string m_ReviewTypeCVGroupCollId = "ReviewTypeCodeViolationGroup";
      private const string m_ReviewTypeCVGroupId = "ReviewTypeCodeViolationGroupId";
      private const int m_RootKey = 1;
      private const string m_PenaltyAssessmentCode_POPUPApplet = "Welririx.Billing.ManagePenaltyCodePopupApplet";
      private const string m_CODEControl = "ebPenaltyAssessmentCode";
      private const int m_ApplTypeSourceAccessGroupKey = 2077;
      private const int m_ApplTypeParentAccessGroupKey = 2178;
      private const int m_InspTypeSourceAccessGroupKey = 13689;
      private const int m_ReviewTypeSourceAccessGroupKey = 2147;
      private const int m_FeeTypeSourceAccessGroupKey = 6151;
      private const int m_InspectionDetailTypeSourceAccessGroupKey = 13436;
      private const int m_HearingTypeSourceAccessGroupKey = 1943;
      private const int m_HearingDetailTypeSourceAccessGroupKey = 6179;
      private const int m_ReviewDetailTypeSourceAccessGroupKey = 2146;
      private const int m_ApplicationDetailTypeSourceAccessGroupKey = 2076;
      private const string m_APPLICATIONTYPES_ID = "treeNodeApplicationTypes";
      /// <summary>
      /// CompList ids for the two process state components and the status check component, plus the
      /// state keys used for the all-checks table (m_AllChecks) and the check counter (m_CheckKey).
      /// </summary>
      private const string m_PlanProcessState = "ApplicationProcessState";
      private const string m_PROCESSMANAGER_TREE_ID = "trProcessManagerTree";
      private const string m_ROOT_ID = "Root";
      private const string m_ProcessState_ID = "treeNodeProcessStates";
      private const string m_PlanProcessStateStatusCheck = "ProcessStateStatusCheck";
      private const string m_ApProcessStateColl = "ApplicationTypeProcessStates";
      private const string m_ApProcessState = "ApplicationTypeProcessState";
      private const string m_AllChecks = "AllChecks";
      private const string m_CheckKey = "StatusCheckKey";
      private const string m_HEARING_STATUSCHECK = "ProcessStateHearingStatusCheck";


      /// <summary>
      /// The tree page under the base PagePath. InitView switches to this URL and records the
      /// matching page name as CurrentPage.
      /// </summary>
      protected override string PageUrl
      {
         get
         {
            return base.PagePath + "/PlanProcessManagerTree.aspx";
         }
      }

      /// <summary>
      /// A counter kept in applet state, where every read of the getter uses up a key. If nothing
      /// is stored, the getter saves 1 and returns 1. Otherwise it saves the stored value plus one
      /// and returns it. For example, after the setter writes 0, the next read stores and returns
      /// 1, and the read after that returns 2.
      /// </summary>
      private int NextProcessStateStatusCheckKey
      {
         get
         {
            int iNextKey;
            // Reading as int? tells an unset entry apart from a stored 0, which the plain int read
            // cannot do.
            if (this.GetStateValue<int?>("NextProcessStateStatusCheckKey") != null)
            {
               iNextKey = this.GetStateValue<int>("NextProcessStateStatusCheckKey") + 1;
               this.SaveStateValue("NextProcessStateStatusCheckKey", iNextKey);
               return iNextKey;
            }
            this.SaveStateValue("NextProcessStateStatusCheckKey", 1);
            return 1;
         }
         set
         {
            this.SaveStateValue("NextProcessStateStatusCheckKey", value);
         }
      }

      #region "Constructor method"

      public PlanProcessManagerApplet()
         : base()
      {
      }

      #endregion "Constructor method"

      #region General Methods

      //-----------------------------------
      // Method:	  SetDefaultValues
      // Desc:	  Inserts any default values the Applet should follow
      // Parms:    None
      //-----------------------------------
      protected override Result SetDefaultValues()
      {
         // Stays Success unless base.SetDefaultValues fails. An exception does not change the
         // value already assigned; it is only shown in an error box.
         Result result = Result.Success;

         // Page validation is set to client-only before any components are built.
         this.PageValidationMode = PageValidationMode.ClientOnly;

         try
         {
            // A fresh table on every default setup. SaveStateSettings stores it under m_AllChecks,
            // and RetrieveStateSettings reads it back into this field on later requests.
            this.m_AllChecksHashTable = new Hashtable();
            // Seeds the check and fee type counters at 1 before the base setup runs.
            this.SaveStateValue(m_CheckKey, 1);
            this.SaveStateValue(m_FeeTypeKey, 1);

            // Components are created only if the base setup succeeds. On failure, that failing
            // result is returned with nothing added.
            result = base.SetDefaultValues();

            if (result.IsSuccess)
            {
               // Each block checks CompList first, so a component already present is kept and not
               // replaced. If NewComponent yields null, nothing is added under that id.
               if (this.CompList.GetByID(m_PlanProcessState) == null)
               {
                  IApplicationProcessState planProcessState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, this.CurrentUser);
                  if (planProcessState != null)
                  {
                     this.CompList.Add(planProcessState, m_PlanProcessState);
                  }
               }

               if (this.CompList.GetByID(m_PlanProcessStateStatusCheck) == null)
               {
                  IProcessStateStatusCheck planProcessStateStatusCheck = (IProcessStateStatusCheck)ServerApplication.NewComponent("Welririx.CDR.Planning.ProcessStateStatusCheck", null, this.CurrentUser);
                  if (planProcessStateStatusCheck != null)
                  {
                     this.CompList.Add(planProcessStateStatusCheck, m_PlanProcessStateStatusCheck);
                  }
               }

               // Create the component for the Application Type Process State
               if (this.CompList.GetByID(m_ApProcessState) == null)
               {
                  // A second process state component built from the same moniker as the one above,
                  // stored under its own id so the two can hold different data.
                  IApplicationProcessState appProcessState = (IApplicationProcessState)ServerApplication.NewComponent(ProcessStateMoniker, null, this.CurrentUser);
                  if (appProcessState != null)
                  {
                     this.CompList.Add(appProcessState, m_ApProcessState);
                  }
               }

               // Create the component for the Application Type
               if (this.CompList.GetByID(m_AppTypeCompId) == null)
               {
                  IApplicationType appType = ServerApplication.NewComponent(ApplicationTypeMoniker, null, this.CurrentUser) as IApplicationType;
                  if (appType != null)
                  {
                     this.CompList.Add(appType, m_AppTypeCompId);
                  }
               }

               // Create the component for the Bill Type
               if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing") && this.CompList.GetByID(m_BillTypeCompId) == null)
               {
                  IBillType billType = ServerApplication.NewComponent("Welririx.Billing.BillType", null, this.CurrentUser) as IBillType;
                  if (billType != null)
                  {
                     this.CompList.Add(billType, m_BillTypeCompId);
                  }
               }

               // Create the component for the Application Type Category
               if (this.CompList.GetByID(m_CatTypeCompId) == null)
               {
                  IApplicationTypeCategory appTypeCategory = (IApplicationTypeCategory)ServerApplication.NewComponent("Welririx.CDR.Planning.ApplicationTypeCategory", null, this.CurrentUser);
                  if (appTypeCategory != null)
                  {
                     this.CompList.Add(appTypeCategory, m_CatTypeCompId);
                  }
               }

               // Create the component for the Inspection Type
               if (this.CompList.GetByID(m_InspTypeCollCompId) == null)
               {
                  IInspectionTypeCollection inspTypeColl = (IInspectionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeCollection", null, this.CurrentUser);
                  if (inspTypeColl != null)
                  {
                     this.CompList.Add(inspTypeColl, m_InspTypeCollCompId);
                  }
               }

               // Create the component for the Condition Type
               if (this.CompList.GetByID(m_ConditionTypeCollCompId) == null)
               {
                  IConditionTypeCollection conditionTypeColl = (IConditionTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ConditionTypeCollection", null, this.CurrentUser);
                  if (conditionTypeColl != null)
                  {
                     this.CompList.Add(conditionTypeColl, m_ConditionTypeCollCompId);
                  }
               }

               // Create the component for the Review Type
               if (this.CompList.GetByID(m_ReviewTypeCollCompId) == null)
               {
                  IReviewTypeCollection reviewTypeColl = (IReviewTypeCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeCollection", null, this.CurrentUser);
                  if (reviewTypeColl != null)
                  {
                     this.CompList.Add(reviewTypeColl, m_ReviewTypeCollCompId);
                  }
               }

               // Create the component for the Inspection Type Code Violation Group (one group by Inspection Type)
               if (this.CompList.GetByID(m_InspTypeCVGroupCollId) == null)
               {
                  IInspectionTypeCodeViolationGroupCollection inspTypeCodeViolationGroupColl = (IInspectionTypeCodeViolationGroupCollection)ServerApplication.NewComponent("Welririx.CDR.Planning.InspectionTypeCodeViolationGroupCollection", null, this.CurrentUser);
                  if (inspTypeCodeViolationGroupColl != null)
                  {
                     this.CompList.Add(inspTypeCodeViolationGroupColl, m_InspTypeCVGroupCollId);
                  }
               }

               // Create the component for the Review Type Code Violation Group (one group by Review Type)
               if (this.CompList.GetByID(m_ReviewTypeCVGroupId) == null)
               {
                  IReviewTypeCodeViolationGroup reviewTypeCodeViolationGroup = (IReviewTypeCodeViolationGroup)ServerApplication.NewComponent("Welririx.CDR.Planning.ReviewTypeCodeViolationGroup", null, this.CurrentUser);
                  if (reviewTypeCodeViolationGroup != null)
                  {
                     this.CompList.Add(reviewTypeCodeViolationGroup, m_ReviewTypeCVGroupId);
                  }
               }

               // Create the component for the Fee Type
               if (this.CompList.GetByID(m_FeeType) == null)
               {
                  IFeeType feeType = (IFeeType)ServerApplication.NewComponent("Welririx.CDR.Planning.FeeType", null, this.CurrentUser);
                  if (feeType != null)
                  {
                     // The planning fee type is tagged with the PlanningAndZoning product family
                     // through its FeeLibraryType before it is added.
                     feeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.PlanningAndZoning;
                     this.CompList.Add(feeType, m_FeeType);
                  }

               }

               // Create the component for the Fee Type Lib
               if (this.CompList.GetByID(m_FeeTypeLib) == null)
               {
                  // A separate, general CDR fee type, stored under m_FeeTypeLib apart from the
                  // planning one. AutoLoad is turned off and the product family is set before it
                  // goes into CompList.
                  Welririx.CDR.IFeeType feeType = (Welririx.CDR.IFeeType)ServerApplication.NewComponent("Welririx.CDR.FeeType", null, this.CurrentUser);
                  if (feeType != null)
                  {
                     feeType.AutoLoad = false;
                     feeType.CDRProductFamily = CDRProductFamily.PlanningAndZoning;
                     this.CompList.Add(feeType, m_FeeTypeLib);
                  }
               }

               // Create the component for the Fee Group
               if (this.CompList.GetByID(m_FeeGroup) == null)
               {
                  IFeeGroup feeGroup = (IFeeGroup)ServerApplication.NewComponent("Welririx.CDR.Planning.FeeGroup", null, this.CurrentUser);
                  if (feeGroup != null)
                  {
                     this.CompList.Add(feeGroup, m_FeeGroup);
                  }
               }

            }
         }
         catch (Exception eException)
         {
            // Failures are reported in an error box and not rethrown, so the caller still gets the
            // result assigned so far.
            this.OpenErrorBox(eException);
         }

         return result;
      }

      //-----------------------------------
      // Method:	  CleanUpStateSettings
      // Desc:	  Clean up all the programmably added State settings
      // Parms:    None
      //-----------------------------------
      protected override void CleanUpStateSettings()
      {
         // The base clears its own settings first. Every state key this applet writes should
         // appear in the list below; any key left out carries over into the next use of the
         // applet.
         base.CleanUpStateSettings();
         this.ClearStateValue("CurrentPage");
         this.ClearStateValue("CurrentMode");
         this.ClearStateValue("CurrentStatusCheckMode");
         this.ClearStateValue("CheckTypeID");
         this.ClearStateValue(m_AllChecks);
         this.ClearStateValue(m_CheckKey);
         this.ClearStateValue("HearingApplicationTypeKey");
         this.ClearStateValue(m_FeeGroup);
         this.ClearStateValue("HearingProcessStateKey");
         this.ClearStateValue("CurrentGrid");
         this.ClearStateValue("PROCESSSTATE");
         this.ClearStateValue("AppTypeKey");
         this.ClearStateValue(m_FeeType);
         this.ClearStateValue("IsMileStone");
         this.ClearStateValue("Key");
         this.ClearStateValue("Action");
         this.ClearStateValue("CategoryKey");
         this.ClearStateValue("DtlTypeNode");
         this.ClearStateValue("FeeTypeNode");
         this.ClearStateValue(m_FeeTypeKey);
         this.ClearStateValue("NextProcessStateStatusCheckKey");
         // Removed straight from Session, because the popup source is stored under the
         // instance-specific key and not through SaveStateValue.
         this.VContext.Session.Remove(this.SessionPopupSource);
      }

      //-----------------------------------
      // Method:	  RetrieveStateSettings
      // Desc:	  Retrieve from the SessionState what needs to be saved manually
      // Parms:    None
      //-----------------------------------
      protected override Result RetrieveStateSettings()
      {
         Result result = base.RetrieveStateSettings();
         // The table is restored by a cast. If GetStateValue yields null for m_AllChecks, the
         // field becomes null, since casting null to Hashtable gives null.
         this.m_AllChecksHashTable = (Hashtable)this.GetStateValue(m_AllChecks);
         return result;
      }

      //-----------------------------------
      // Method:	  SaveStateSettings
      // Desc:	  Save the state of the Applet
      // Parms:    final:	indicator if this is a "final" save or not
      //-----------------------------------
      protected override void SaveStateSettings(bool final)
      {
         base.SaveStateSettings(final);
         // Written after the base save, under the same key that RetrieveStateSettings reads.
         this.SaveStateValue(m_AllChecks, this.m_AllChecksHashTable);
      }

      //-----------------------------------
      // Method:	  InitView
      // Desc:	  Switch to the Process Manager Tree Page
      // Parms:    None
      //-----------------------------------
      public override Result InitView()
      {
         // Recording the tree page as CurrentPage means a later InitialLoad matches none of the
         // page branches and does no page-specific setup.
         this.SaveStateValue("CurrentPage", "PlanProcessManagerTree.aspx");
         return this.SetViewPage(this.PageUrl);
      }

      #endregion

      #region Load Methods

      //-----------------------------------
      // Method:	  InitialLoad
      // Desc:	  Loads information ahead of time for the user
      // Parms:    None
      //-----------------------------------
      protected override Result InitialLoad()
      {
         Result result = Result.Success;
         try
         {
            // The page-specific loaders run only after the base load succeeds. Their result then
            // replaces the base result.
            result = base.InitialLoad();
            if (result.IsSuccess)
            {
               object oCurPage = this.GetStateValue("CurrentPage");
               // The "is String" test skips dispatch when CurrentPage is unset or holds a value of
               // another type, leaving result as the base result.
               if (oCurPage is String)
               {
                  string sCurrentPage = (string)this.GetStateValue("CurrentPage");
                  // Page names are matched exactly through CompareTo returning 0. A page not
                  // listed falls through every branch and gets no page-specific setup.
                  if (sCurrentPage.CompareTo("PlanProcessManagerProcessState.aspx") == 0)
                  {
                     result = this.InitialLoadProcessState();
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeAtCostSetup.aspx") == 0)
                  {
                     // On a milestone, the process state box is hidden and its Bind and Moniker
                     // are emptied, so it is neither shown nor tied to a data value.
                     if (this.IsMileStone)
                     {
                        EditBox ebProcessState = (EditBox)base.FindControl("ebProcessState");
                        if (ebProcessState != null)
                        {
                           ebProcessState.Visible = false;
                           ebProcessState.Bind = "";
                           ebProcessState.Moniker = "";
                        }
                     }
                     // The setup pages pass false, while the PlanFeeAtCost,
                     // PlanFeeAdditionalDeposit and PlanFeeInitialDeposit pages further down pass
                     // true to the same loaders.
                     result = this.InitialLoadAtCostFeeSetup(false);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeAdditionalSetup.aspx") == 0 || sCurrentPage.CompareTo("PlanFeeAdditionalSetupBilling.aspx") == 0)
                  {
                     if (this.IsMileStone)
                     {
                        EditBox ebProcessState = (EditBox)base.FindControl("ebProcessState");
                        if (ebProcessState != null)
                        {
                           ebProcessState.Visible = false;
                           ebProcessState.Bind = "";
                           ebProcessState.Moniker = "";
                        }
                     }
                     result = this.InitialLoadAdditionalFeeSetup(false);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeInitialDepositSetup.aspx") == 0 || sCurrentPage.CompareTo("PlanFeeInitialDepositSetupBilling.aspx") == 0)
                  {
                     if (this.IsMileStone)
                     {
                        EditBox ebProcessState = (EditBox)base.FindControl("ebProcessState");
                        if (ebProcessState != null)
                        {
                           ebProcessState.Visible = false;
                           ebProcessState.Bind = "";
                           ebProcessState.Moniker = "";
                        }
                     }
                     result = this.InitialLoadInitialDepositFeeSetup(false);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeSetup.aspx") == 0)
                  {
                     // Queues a client command that puts focus on the fee description, then loads
                     // with false. The AddOn and Standard variants below do the same but pass
                     // true.
                     PlanFeeSetup feeSetupPage = base.VContext.Page as PlanFeeSetup;
                     feeSetupPage.AddCommand(new CmdSetFocus(feeSetupPage.FeeDescription.ClientID));
                     result = this.InitialLoadFeeSetup(false);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeSetupAddOn.aspx") == 0)
                  {
                     PlanFeeSetupAddOn feeSetupPage = base.VContext.Page as PlanFeeSetupAddOn;
                     feeSetupPage.AddCommand(new CmdSetFocus(feeSetupPage.FeeDescription.ClientID));
                     result = this.InitialLoadFeeSetup(true);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeStandard.aspx") == 0)
                  {
                     PlanFeeStandard feeSetupPage = base.VContext.Page as PlanFeeStandard;
                     feeSetupPage.AddCommand(new CmdSetFocus(feeSetupPage.FeeDescription.ClientID));
                     result = this.InitialLoadFeeSetup(true);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeInitialDeposit.aspx") == 0)
                  {
                     // These three pages call the deposit and at-cost loaders directly, without
                     // the milestone handling of ebProcessState used by the setup pages above.
                     result = this.InitialLoadInitialDepositFeeSetup(true);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeAdditionalDeposit.aspx") == 0)
                  {
                     result = this.InitialLoadAdditionalFeeSetup(true);
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeAtCost.aspx") == 0)
                  {
                     result = this.InitialLoadAtCostFeeSetup(true);
                  }
                  else if (sCurrentPage.CompareTo("PlanProcessManagerStatusCheck.aspx") == 0)
                  {
                     result = this.InitialLoadProcessStateStatusCheck();
                  }
                  else if (sCurrentPage.CompareTo("PlanFeeGroup.aspx") == 0)
                  {
                     result = this.InitialLoadFeeGroup();
                  }
                  else if (sCurrentPage.CompareTo("PlanApplicationTypeData.aspx") == 0)
                  {
                     result = this.InitialLoadApplicationTypeData();
                  }
               }
            }
         }
         catch (Exception eException)
         {
            this.OpenErrorBox(eException);
         }
         return result;
      }

      /// <summary>
      /// Only disables ebProcessState, leaving it visible, and only when IsMileStone is true. It
      /// returns Success in every case, so adding its result never turns a success into a failure.
      /// </summary>
      private Result DisableAddOn()
      {
         Result result = Result.Success;
         if (this.IsMileStone)
         {
            EditBox _processState = (EditBox)FindControl("ebProcessState");
            if (_processState != null)
            {
               _processState.Enabled = false;
            }
         }
         return result;
      }

      //-----------------------------------
      // Method:	  InitialLoadProcessState
      // Desc:	  Initial Load of the Process State Page
      // Parms:    None
      //-----------------------------------
      private Result InitialLoadProcessState()
      {
         Result result = Result.Success;

         try
         {

            // Only an "Update" mode changes anything here. Any other value, or null, leaves the
            // navigation bar as it is.
            string sMode = (string)this.GetStateValue("CurrentMode");

            // The status code collection is built and loaded here. The method's result becomes the
            // Load result, or stays Success if the component could not be created.
            IStatusCodeCollection oStatusCodeCol = (IStatusCodeCollection)this.NewComponent("Welririx.CDR.Planning.StatusCodeCollection", this.CurrentUser);
            if (oStatusCodeCol != null)
            {
               result = oStatusCodeCol.Load();
            }

            if (sMode == "Update")
            {
               NavigationBar nbProcessState = (NavigationBar)this.FindControl("nbPlanProcessManagerProcessState");
               if (nbProcessState != null)
               {
                  // In Update mode, the Save item of the navigation bar gets a fixed ViewAccessId.
                  // Which item is Save comes from the CdrNavigationItem enumeration value.
                  nbProcessState.Items[(int)CdrNavigationItem.Save].ViewAccessId = 1722;
               }
            }
         }
         catch (Exception eException)
         {
            this.OpenErrorBox(eException);
         }
         return result;
      }

      //-----------------------------------
      // Method:	  InitialLoadFeeSetup
      // Desc:	  Initial Load of the Standard Fee Setup page
      // Parms:    None
      //-----------------------------------
      private Result InitialLoadFeeSetup(bool bAddOn)
      {
         Result result = Result.Success;

         try
         {
            // "+=" folds the DisableAddOn result into this method's result, so a failure there
            // would carry through to the return value.
            result += this.DisableAddOn();
            string sMode = (string)this.GetStateValue("CurrentMode");

            // The fee controls are looked up through this page reference, and the same lookups
            // serve both the add-on and plain fee pages.
            PlanFeeStandard pageFeeSetup = this.Page as PlanFeeStandard;

            if (sMode == "Update")
            {
               if (bAddOn == true)
               {
                  NavigationBar nbFeeSetup = (NavigationBar)pageFeeSetup.FindControl("nbFeeSetup");
                  if (nbFeeSetup != null) { nbFeeSetup.Items[(int)CdrNavigationItem.Save].ViewAccessId = 1758; }
               }
               else
               {
                  NavigationBar nbFeeSetup = (NavigationBar)pageFeeSetup.FindControl("nbFeeSetup");
                  if (nbFeeSetup != null) { nbFeeSetup.Items[(int)CdrNavigationItem.Save].ViewAccessId = 1758; }
               }
            }

            // With the "CDR Billing" license, the penalty assessment code box and the delinquency
            // exempt check box are made visible. Without it, their visibility is left as the page
            // sets it.
            if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
               EditBox ebCode = (EditBox)pageFeeSetup.FindControl(m_CODEControl);
               if (ebCode != null)
               {
                  ebCode.Visible = true;
               }

               Welririx.UI.Web.Controls.CheckBox cbDelinquencyExempt = (Welririx.UI.Web.Controls.CheckBox)pageFeeSetup.FindControl("cbDelinquencyExempt");
               if (cbDelinquencyExempt != null)
               {
                  cbDelinquencyExempt.Visible = true;
               }
            }
         }
         catch (Exception eException)
         {
            this.OpenErrorBox(eException);
         }

         return result;
      }

      //-----------------------------------
      // Method:	  InitialLoadProcessStateStatusCheck
      // Desc:	  Initial Load of the Process State Status Check Page
      // Parms:    None
      //-----------------------------------
      private Result InitialLoadProcessStateStatusCheck()
      {
         Result result = Result.Success;

         try
         {
            // Resetting to 0 means the first key taken afterwards on this page is 1, following the
            // getter's plus-one step.
            this.NextProcessStateStatusCheckKey = 0;

            // Reads its own mode key, "CurrentStatusCheckMode", not the "CurrentMode" used by the
            // other loaders.
            string sMode = (string)this.GetStateValue("CurrentStatusCheckMode");
            if (sMode == "Update")
            {
               NavigationBar nbProcessStateStatusCheck = (NavigationBar)FindControl("nbPlanProcessStateStatusCheck");
               if (nbProcessStateStatusCheck != null)
               {
                  nbProcessStateStatusCheck.Items[(int)CdrNavigationItem.Save].ViewAccessId = 2034;
               }
            }

            // If the user lacks the "CDR Code Enforcement" license, a client command removes the
            // inter-division check option. The option is matched by its display text from the
            // enumeration config.
            DropDownBox ddbStatusChecks = (DropDownBox)FindControl(GetDecoratedName("ddbStatusChecks"));
            if (ddbStatusChecks != null && !CurrentUser.HasLicense("CDR Code Enforcement"))
            {
               // Was is determined that Code Enforcement customerrs want to see this check type, so don't remove this .
               EnumerationUtil util = ServerApplication.EnumerationsConfig.GetEnumerationUtil(typeof(PlanningProcessStateCheckType));
               Page.AddCommand(new CmdRemoveDropDownSelection("ddbStatusChecks", util.GetDisplayText(PlanningProcessStateCheckType.APINTERDIVISIONVALUE)));
            }

            // Calls CheckTypeSwap with the status check component's current check type, so the
            // page opens in the layout for that type. If the component is missing from CompList,
            // result stays Success.
            IProcessStateStatusCheck checkTypeComp = (IProcessStateStatusCheck)this.CompList.GetByID(m_PlanProcessStateStatusCheck);
            if (checkTypeComp != null)
            {
               result = this.CheckTypeSwap(checkTypeComp.CheckType);
            }

         }
         catch (Exception eException)
         {
            this.OpenErrorBox(eException);
         }
         return result;
      }

      //-----------------------------------
      // Method:	  InitialLoadFeeGroup
      // Desc:	  Initial Load of the Fee Group Page
      // Parms:    None
      //-----------------------------------
      private Result InitialLoadFeeGroup()
      {
         Result result = Result.Success;

         try
         {

            // In Update mode, the fee group box is disabled so the existing group name cannot be
            // edited, and the Save item gets a fixed ViewAccessId. In any other mode the page is
            // left unchanged.
            string sMode = (string)this.GetStateValue("CurrentMode");

            if (sMode == "Update")
            {
               PlanFeeGroup pageFeeGroup = this.Page as PlanFeeGroup;

               EditBox ebFeeGroup = (EditBox)pageFeeGroup.FindControl("ebFeeGroup");
               if (ebFeeGroup != null)
               {
                  ebFeeGroup.Enabled = false;
               }

               NavigationBar nbFeeGroup = (NavigationBar)pageFeeGroup.FindControl("nbFeeGroup");
               if (nbFeeGroup != null)
               {
                  nbFeeGroup.Items[(int)CdrNavigationItem.Save].ViewAccessId = 1755;
               }
            }
         }
         catch (Exception eException)
         {
            this.OpenErrorBox(eException);
         }
         return result;
      }

      #endregion
   }
}
