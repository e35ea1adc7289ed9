/*
 * Drives the fee setup part of the plan process manager. It loads at-cost and regular fee type
 * grids for a selected tree node, swaps user controls to match dropdown choices, opens child
 * popups and applies what they return, and starts adding a fee type in a modal window. Tree node
 * IDs carry their keys as text, so several methods parse them with Substring and IndexOf around
 * the '*' and '@' markers. Components are shared through CompList under m_AppTypeCompId and
 * m_FeeType. The popup return handlers rely on the opener having stored VContext.SourceID in the
 * session under SessionPopupSource before CallChildApplet.
 */
using System;
using System.Collections;
using Welririx.Core;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.CDRCommonApplet;

namespace Welririx.CDR.Planning
{
    public partial class PlanProcessManagerApplet : CDRCommonApplet.CDRProcessManagerAppletBase
    {
        /// <summary>
        /// Loads the At Cost Fee setup grid
        /// </summary>
        private void LoadAtCostFeeGrid(string nodeID, out bool bHandled)
        {
            // Any exception below is caught and shown in an error box instead of propagating.
            // Examples are a FormatException from Int32.Parse, or an ArgumentOutOfRangeException
            // when a node ID lacks '*' or '@' and Substring gets a negative length.
            try
            {
                IApplicationType apptype = null;
                // The application type component must already be registered in CompList under
                // m_AppTypeCompId; if it is absent, nothing is loaded but the node is still
                // reported as handled.
                apptype = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                if (apptype != null)
                {
                    // Clear runs before either branch, so the component is reset even when the
                    // node ID matches neither suffix and nothing is reloaded.
                    apptype.Clear();

                    // Application type nodes end with the 16-character suffix "@APPLICATIONTYPE";
                    // this test runs before the process state test, so a node ending with it
                    // always takes this branch.
                    if (nodeID.EndsWith("@APPLICATIONTYPE"))
                    {
                        // The key is the text between m_ATCOSTPREFIX and the suffix. For the
                        // prefix followed by "42@APPLICATIONTYPE", the length is prefix length +
                        // 18, so Substring(prefix length, 2) yields "42".
                        int Key = Int32.Parse(nodeID.Substring(m_ATCOSTPREFIX.Length, nodeID.Length - m_ATCOSTPREFIX.Length - 16));

                        // Load the Application Type component with its Key from the node value
                        apptype.ApplicationTypeKey = Key;
                        // This branch loads by key, while the process state branch below calls
                        // Load after setting the same property.
                        apptype.LoadByKey();

                        // Load the FeeTypes
                        (apptype.FeeTypes).Load();
                        SwapView("uccTypes", PagePath + "/PlanAtCostFeeTypeGrid.ascx", out _);
                        bHandled = true;

                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        // Process state node IDs skip a fixed 7-character lead, then hold the
                        // process state key up to '*' and the application type key up to '@'. With
                        // "5*42@" after the lead, ProcessState is 5 and AppType is 42.
                        int ProcessState = Int32.Parse(nodeID.Substring(7, nodeID.IndexOf("*") - 7));
                        int appTypeStart = nodeID.IndexOf("*") + 1;
                        int AppType = Int32.Parse(nodeID.Substring(appTypeStart, nodeID.IndexOf("@") - appTypeStart));

                        // Load the Application Type component with its Key from the node value
                        apptype.ApplicationTypeKey = AppType;
                        // AddOnProcessState is set on the FeeTypes collection before its Load
                        // call, so that call runs with the milestone's process state key in place;
                        // the milestone variant of the grid is swapped in.
                        apptype.Load();

                        // Load the FeeTypes
                        (apptype.FeeTypes).AddOnProcessState = ProcessState;
                        (apptype.FeeTypes).Load();
                        SwapView("uccTypes", PagePath + "/PlanAtCostFeeTypeGridMileStone.ascx", out _);
                        bHandled = true;
                    }
                }
            }
            catch (Exception appException)
            {
                OpenErrorBox(appException);
            }
            // bHandled is forced to true on every path, including after an error or an unmatched
            // node, which also assigns the out parameter as C# requires before returning.
            bHandled = true;
        }

        /// <summary>
        /// Loads the Regular Fee setup grid
        /// </summary>
        private void LoadRegularFeeGrid(string nodeID, out bool bHandled)
        {
            // Same flow as LoadAtCostFeeGrid, but parsed with m_REGULARPREFIX and an 8-character
            // lead, and swapping in the regular fee grid controls.
            try
            {
                IApplicationType apptype = null;

                apptype = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                if (apptype != null)
                {
                    apptype.Clear();

                    if (nodeID.EndsWith("@APPLICATIONTYPE"))
                    {
                        // The key lies between m_REGULARPREFIX and the 16-character suffix, so its
                        // length is the node ID length minus both.
                        int Key = Int32.Parse(nodeID.Substring(m_REGULARPREFIX.Length, nodeID.Length - m_REGULARPREFIX.Length - 16));

                        // Load the Application Type component with its Key from the node value
                        apptype.ApplicationTypeKey = Key;
                        apptype.LoadByKey();

                        // Load the FeeTypes
                        (apptype.FeeTypes).Load();
                        SwapView("uccTypes", PagePath + "/PlanRegularFeeTypeGrid.ascx", out _);
                        bHandled = true;
                    }
                    else if (nodeID.EndsWith(m_ProcessStateNodeSuffix))
                    {
                        // Here the fixed lead is 8 characters. After it, "3*17@" gives
                        // ProcessState 3 and AppType 17.
                        int ProcessState = Int32.Parse(nodeID.Substring(8, nodeID.IndexOf("*") - 8));
                        int appTypeStart = nodeID.IndexOf("*") + 1;
                        int AppType = Int32.Parse(nodeID.Substring(appTypeStart, nodeID.IndexOf("@") - appTypeStart));

                        // Load the Application Type component with its Key from the node value                        
                        apptype.ApplicationTypeKey = AppType;
                        apptype.Load();

                        // Load the FeeTypes
                        (apptype.FeeTypes).AddOnProcessState = ProcessState;
                        (apptype.FeeTypes).Load();
                        SwapView("uccTypes", PagePath + "/PlanRegularFeeTypeGridMileStone.ascx", out _);
                        bHandled = true;
                    }
                }
            }
            catch (Exception appException)
            {
                OpenErrorBox(appException);
            }
            // As in the at-cost loader, the flag ends true whatever happened above.
            bHandled = true;
        }

        /// <summary>
        /// Select Event for the Minimum Balance Dropdown box.
        /// If the user selects Formula then swap the control to the Formula
        /// structure. Else swap it to the Quantity Fee Value.
        /// </summary>
        public void OnFeeMinBalanceSelect()
        {
            string key = null;
            string value = null;
            // Scans all posted control values for a key ending in "ddMinBalance"; because the
            // match is by suffix, the key may carry any prefix.
            IDictionaryEnumerator obj = VContext.ControlValues.GetEnumerator();
            if (obj != null)
            {
                while (obj.MoveNext())
                {
                    key = obj.Key.ToString();
                    if (key.EndsWith("ddMinBalance"))
                    {
                        value = obj.Value.ToString();
                        // "QtyDecimalValue" swaps in the quantity control and "QtyCalculationID"
                        // the formula control. Any other value stops the scan without swapping, so
                        // only the first matching dropdown is ever considered.
                        if (value.CompareTo("QtyDecimalValue") == 0)
                        {
                            SwapView("uccMinBal", PagePath + "/PlanFeeInitialValueMinBalanceQty.ascx");
                            break;
                        }
                        else if (value.CompareTo("QtyCalculationID") == 0)
                        {
                            SwapView("uccMinBal", PagePath + "/PlanFeeInitialValueMinBalanceFormula.ascx");
                            break;
                        }
                        else
                        {
                            break;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Initial loading of Initial Deposit Fee grid and controls
        /// </summary>
        private Result InitialLoadInitialDepositFeeSetup(bool bAddOn)
        {
            // The returned result holds only what DisableAddOn contributes; the license check
            // below adds nothing to it.
            Result result = Result.Success;
            result += DisableAddOn();

            // Show Deliquency Exemt checkbox if CDR Billing is Licensed 
            if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                // The page is cast with as, so this path expects the hosting page to be
                // PlanFeeInitialDeposit.
                PlanFeeInitialDeposit page = this.Page as PlanFeeInitialDeposit;
                CheckBox cbExempt = (CheckBox)page.FindControl("cbDelinquencyExempt");
                if (cbExempt != null)
                {
                    cbExempt.Visible = true;
                }
            }
            return result;
        }

        private Result InitialLoadAdditionalFeeSetup(bool bAddOn)
        {
            // Same flow as the initial deposit loader, but against the PlanFeeAdditionalDeposit
            // page.
            Result result = Result.Success;
            result += DisableAddOn();

            // Show Deliquency Exemt checkbox if CDR Billing is Licensed 
            if (this.CurrentUser.HasPurchasedServerLicense("CDR Billing"))
            {
                PlanFeeAdditionalDeposit page = this.Page as PlanFeeAdditionalDeposit;
                CheckBox cbExempt = (CheckBox)page.FindControl("cbDelinquencyExempt");
                if (cbExempt != null)
                {
                    cbExempt.Visible = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Initial loading of At Cost Fee setup fields
        /// </summary>
        private Result InitialLoadAtCostFeeSetup(bool bAddOn)
        {
            // Also selects the inspection or review grid for the current fee type; both results
            // are combined into the return value.
            Result result = Result.Success;
            result += DisableAddOn();
            result += SwapAtCostSetup();
            return result;
        }

        /// <summary>
        /// Swap the layout of At Cost fee setup on select
        /// Inspection Grid / Review Grid
        /// </summary>
        public Result SwapAtCostSetup()
        {
            Result result = Result.Success;

            // The fee type registered under m_FeeType drives the layout. If it is absent, neither
            // ebUsedFor nor the grid changes.
            IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);

            if (feeType != null)
            {
                // Writing UsedFor into ebUsedFor lets OnAtCostFeeQtyValueSwap later read from the
                // form which kind of fee this is.
                result += SetControlValue("ebUsedFor", feeType.UsedFor);

                // Only Inspection and Review choose a grid; any other UsedFor value leaves the
                // current control in uccSwapInspectionReview in place.
                if (feeType.UsedFor == FeeTypeUsedFor.Inspection)
                {
                    SwapView("uccSwapInspectionReview", PagePath + "/PlanFeeAtCostInspectionGrid.ascx");
                }
                else if (feeType.UsedFor == FeeTypeUsedFor.Review)
                {
                    SwapView("uccSwapInspectionReview", PagePath + "/PlanFeeAtCostReviewGrid.ascx");
                }
            }

            return result;
        }

        /// <summary>
        /// Open the Inspection Type popup window. and return the selected 
        /// Inspection Type Key
        /// </summary>
        public Result OnFeeInspectionTypePopup()
        {
            Result result = Result.Success;
            object[] param = new object[2];
            param[0] = true;  //boolean for making grid non editable
            IApplicationType apptype = null;
            // The popup opens only when the application type component exists; otherwise Success
            // is returned and nothing happens.
            apptype = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

            if (apptype != null)
            {
                // The application type key passed as the second popup argument is read after this
                // Load call.
                apptype.Load();
                param[1] = apptype.ApplicationTypeKey;
                // The stored source control ID tells OnFeeInspectionReviewPopupClose which grid
                // opened the popup, so it must be set before CallChildApplet.
                VContext.Session[SessionPopupSource] = VContext.SourceID;
                result = CallChildApplet("Welririx.CDR.Planning.PlanInspectionTypePopupApplet",
                                         new EventDelegate(OnFeeInspectionReviewPopupClose),
                                         param);

            }
            return result;
        }


	
        /// <summary>
        /// Open the Review Type popup window. and return the selected 
        /// Review Type Key
        /// </summary>
        public Result OnFeeReviewTypePopup()
        {
	        Result result = Result.Success;  
	        object[] param = new object[2];
	        param[0] = true;  //boolean for making grid non editable
	        IApplicationType apptype = null;
	        // Same arguments and close handler as the inspection popup; only the child applet
	        // differs, and the close handler tells the two apart by the stored source ID.
	        apptype = (IApplicationType) CompList.GetByID(m_AppTypeCompId);

	        if (apptype != null)
	        {
		        apptype.Load();
		        param[1] = apptype.ApplicationTypeKey;
		        VContext.Session[SessionPopupSource] = VContext.SourceID;
		        result = CallChildApplet("Welririx.CDR.Planning.PlanReviewTypePopupApplet", new EventDelegate(OnFeeInspectionReviewPopupClose), param);
	        }
	        return result;
        }

        /// <summary>
        /// This method calls when user return the values from FeeReviewTypePopupApplet
        /// or FeeInspectionTypePopupApplet. PlanFeeAtCostReviewGrid.ascx or PlanFeeAtCostInspectionGrid.ascx
        /// uses the returned values to add new records in grid.
        /// </summary>
        public Result OnFeeInspectionReviewPopupClose(params object[] val)
        {
            Result result = Result.Success;
            bool alreadyLinked = false;
            // Every guard must pass before anything changes: a non-null, non-empty argument array
            // whose first item is a GridState with at least one selected row.
            if (val != null)
            {
                if (val.Length > 0)
                {
                    if (val[0] is GridState)
                    {
                        GridState state = val[0] as GridState;

                        if (state != null)
                        {
                            if (state.SelectedRows.Count > 0)
                            {
                                string sessionPopupSourceVal = (string)VContext.Session[SessionPopupSource];
                                // For this test SelectedKey is parsed from its string form, so
                                // keys of 1 or less are ignored. A selected key of 1, for example,
                                // adds nothing and shows no message.
                                if (int.Parse(state.SelectedKey.ToString()) > 1)
                                {
                                    // The stored source ID chooses the collection: a suffix of
                                    // gridFeeTypeInspection links an inspection type and
                                    // gridFeeTypeReview a review type; any other source does
                                    // nothing.
                                    if (sessionPopupSourceVal.EndsWith("gridFeeTypeInspection"))
                                    {
                                        IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);
                                        if (feeType != null)
                                        {
                                            // Here SelectedKey is unboxed directly, so it must
                                            // hold a boxed int, not just a value whose text parses
                                            // as one.
                                            int inspectionTypeKey = (int)state.SelectedKey;
                                            // Linear duplicate check over the fee type's existing
                                            // links; a match stops the scan and blocks the add.
                                            foreach (IFeeInspectionTypeLink existing in feeType.InspectionTypes)
                                            {
                                                if (existing.InspectionType.InspectionTypeKey == inspectionTypeKey)
                                                {
                                                    alreadyLinked = true;
                                                    break;
                                                }
                                            }
                                            if (!alreadyLinked)
                                            {
                                                IFeeInspectionTypeLink feeInspectionType = (IFeeInspectionTypeLink)NewComponent("Welririx.CDR.Planning.FeeInspectionTypeLink");
                                                if (feeInspectionType != null)
                                                {
                                                    // The new link is added to the collection before its
                                                    // inspection type key is set, and the grid state is
                                                    // refreshed only afterwards.
                                                    feeType.InspectionTypes.Add(feeInspectionType);
                                                    feeInspectionType.InspectionType.InspectionTypeKey = (int)state.SelectedKey;
                                                    GridState fiState = (GridState)GetControlValueContaining("gridFeeTypeInspection");
                                                    if (fiState != null)
                                                    {
                                                        fiState.Refresh(true);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Duplicates are reported to the user and nothing is
                                                // added.
                                                OpenMessageBox("Inspection Type already exists within this Fee Type.");
                                            }
                                        }
                                    }
                                    else if (sessionPopupSourceVal.EndsWith("gridFeeTypeReview"))
                                    {
                                        IFeeType feeType = (IFeeType)CompList.GetByID(m_FeeType);
                                        if (feeType != null)
                                        {
                                            // Same unboxing rule and duplicate check as the
                                            // inspection branch, run against ReviewTypes.
                                            int reviewTypeKey = (int)state.SelectedKey;
                                            foreach (IFeeReviewTypeLink existing in feeType.ReviewTypes)
                                            {
                                                if (existing.ReviewType.ReviewTypeKey == reviewTypeKey)
                                                {
                                                    alreadyLinked = true;
                                                    break;
                                                }

                                            }
                                            if (!alreadyLinked)
                                            {
                                                IFeeReviewTypeLink feeReviewType = (IFeeReviewTypeLink)NewComponent("Welririx.CDR.Planning.FeeReviewTypeLink");
                                                if (feeReviewType != null)
                                                {
                                                    // As above, the link joins the collection first,
                                                    // then gets its review type key, and then the review
                                                    // grid is refreshed.
                                                    feeType.ReviewTypes.Add(feeReviewType);
                                                    feeReviewType.ReviewType.ReviewTypeKey = (int)state.SelectedKey;
                                                    GridState frState = (GridState)GetControlValueContaining("gridFeeTypeReview");
                                                    if (frState != null)
                                                    {
                                                        frState.Refresh(true);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                OpenMessageBox("Review Type already exists within this Fee Type.");
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Always Success; duplicates and ignored selections surface only through the message
            // box or not at all.
            return result;
        }


        /// <summary>
        /// Swaps the initial deposit fee and additional deposit fee controls/reference to PlanFeeSetupQty.ascx page to match the 
        /// Quantity radio button selection or type.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public Result OnAdditionalDepositQtyValueSwap()
        {
            Result result = Result.Success;

            // Both dropdown values are required; if either is missing, neither container is
            // swapped.
            string valIDValDecChoice = (string)GetControlValueContaining("ddbFeeValue");
            string qtyIDQtyDecChoice = (string)GetControlValueContaining("ddbFeeQty");
            if (valIDValDecChoice != null && qtyIDQtyDecChoice != null)
            {
                // The value and quantity containers are swapped independently. A value other than
                // the two known strings leaves that container's current control in place.
                if (valIDValDecChoice == "ValCalculationID")
                {
                    SwapView("uccValueSwap", PagePath + "/PlanFeeSetupValueCalcID.ascx");
                }
                if (valIDValDecChoice == "ValDecimalValue")
                {
                    SwapView("uccValueSwap", PagePath + "/PlanFeeSetupValue.ascx");
                }
                if (qtyIDQtyDecChoice == "QtyCalculationID")
                {
                    SwapView("uccQtySwap", PagePath + "/PlanFeeSetupQtyCalcID.ascx");
                }
                if (qtyIDQtyDecChoice == "QtyDecimalValue")
                {
                    SwapView("uccQtySwap", PagePath + "/PlanFeeSetupQty.ascx");
                }
            }

            return result;
        }

        /// <summary> 
        /// This function is used for switching between Input Box and FCL Popup for 
        /// Fee Value and Fee Quantity fields .
        /// </summary>
        public Result OnAtCostFeeQtyValueSwap()
        {
            Result result = Result.Success;

            // ebUsedFor is the field SwapAtCostSetup fills. All three values must be present, or
            // nothing swaps.
            string feeType = (string)GetControlValueContaining("ebUsedFor");
            string valIDValDecChoice = (string)GetControlValueContaining("ddbFeeValue");
            string qtyIDQtyDecChoice = (string)GetControlValueContaining("ddbFeeQty");

            if (feeType != null && valIDValDecChoice != null && qtyIDQtyDecChoice != null)
            {
                // Formula controls depend on whether the fee is for inspections or reviews,
                // matched against the node display texts. When ebUsedFor matches neither, only the
                // decimal swaps below can apply.
                if (feeType == m_InspectionDetailsNodeDisplayText)
                {
                    if (valIDValDecChoice == "ValCalculationID")
                    {
                        SwapView("uccValueSwap", PagePath + "/PlanFeeAtCostInspectionValueFormula.ascx");
                    }

                    if (qtyIDQtyDecChoice == "QtyCalculationID")
                    {
                        SwapView("uccQtySwap", PagePath + "/PlanFeeAtCostInspectionQtyFormula.ascx");
                    }
                }
                else if (feeType == m_ReviewDetailsNodeDisplayText)
                {
                    if (valIDValDecChoice == "ValCalculationID")
                    {
                        SwapView("uccValueSwap", PagePath + "/PlanFeeAtCostReviewValueFormula.ascx");
                    }

                    if (qtyIDQtyDecChoice == "QtyCalculationID")
                    {
                        SwapView("uccQtySwap", PagePath + "/PlanFeeAtCostReviewQtyFormula.ascx");
                    }
                }

                // Decimal controls are shared by both kinds. Each dropdown value can match at most
                // one of its two strings, so each container is swapped at most once per call.
                if (qtyIDQtyDecChoice == "QtyDecimalValue")
                {
                    SwapView("uccQtySwap", PagePath + "/PlanFeeAtCostQtyDecimal.ascx");
                }

                if (valIDValDecChoice == "ValDecimalValue")
                {
                    SwapView("uccValueSwap", PagePath + "/PlanFeeAtCostValueDecimal.ascx");
                }
            }

            return result;
        }

        /// <summary>
        /// POP FCL for the Minimum Balance initial value
        /// </summary>
        public Result OnFeeMinBalanceValueCalcIDPopup()
        {
            Result result = Result.Success;
            // As in the other popups, the source control ID goes into the session before
            // CallChildApplet. The three formula popups in this file share the applet, owner,
            // title and close handler, and differ only in the event name and the three access IDs.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
                                        new EventDelegate(FeeSetupCalcIDPopupClosed),
                    /* Owner */               new object[] { "Welririx.CDR.Planning.PlanningApplication",
                    /* Event */                     "MinimumBalance",
                    /* Window Title */              "Formula Popup",
                    /* Add Access Id */              9857,
                    /* Update Access Id */           9858,
                    /* Delete Access Id */          9859});
            return result;
        }

        /// <summary>
        /// POP FCL for Review At Cost Fee Value
        /// </summary>
        public Result OnFeeReviewValueCalcIDPopup()
        {
            Result result = Result.Success;

            // Same pattern as the minimum balance formula popup, with the review value event and
            // its own access IDs.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
                                        new EventDelegate(FeeSetupCalcIDPopupClosed),
                    /* Owner */               new object[] { "Welririx.CDR.Planning.PlanningApplication",
                    /* Event */                     "ReviewAtCostFeeValue",
                    /* Window Title */              "Formula Popup",
                    /* Add Access Id */              9861,
                    /* Update Access Id */           9863,
                    /* Delete Access Id */          9862});
            return result;
        }

        /// <summary>
        /// POP FCL for Review At Cost Fee Qty
        /// </summary>
        public Result OnFeeReviewQtyCalcIDPopup()
        {
            Result result = Result.Success;

            // Same pattern again, with the review quantity event and its own access IDs.
            VContext.Session[SessionPopupSource] = VContext.SourceID;

            result = CallChildApplet("Welririx.CDR.Planning.PlanFeeSetupCalcIDPopupApplet",
                                        new EventDelegate(FeeSetupCalcIDPopupClosed),
                    /* Owner */               new object[] { "Welririx.CDR.Planning.PlanningApplication",
                    /* Event */                     "ReviewAtCostFeeQty",
                    /* Window Title */              "Formula Popup",
                    /* Add Access Id */              9865,
                    /* Update Access Id */           9866,
                    /* Delete Access Id */          9867});
            return result;
        }

        /// <summary>
        /// POP FeeDescPopupApplet to select 1 FeeTypeCommon component and uses its values
        /// to set the Fee Type setup for Initial Deposit Fee Setup
        /// </summary>
        public Result OnInitialDepositFeeTypePopup()
        {
            Result result = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            // A fresh FeeType is built to seed the popup rather than passing the stored one. It
            // takes the application type key and the description of the stored fee type's
            // InitialDepositFeeLibraryType.
            IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
            IApplicationType appType = (IApplicationType)CompList.GetByID(m_AppTypeCompId);
            IFeeType PlanFeeType = (IFeeType)CompList.GetByID(m_FeeType);
            // All three components must exist; otherwise the popup is not opened and Success is
            // returned.
            if (feeType != null && appType != null && PlanFeeType != null)
            {
                feeType.ApplicationType.ApplicationTypeKey = appType.ApplicationTypeKey;
                feeType.FeeDescription = PlanFeeType.InitialDepositFeeLibraryType.FeeDescription;
                // LoadByKey runs after the key is assigned, so the seeded application type is
                // loaded for the current application type key.
                feeType.ApplicationType.LoadByKey();
                result = CallChildApplet("Welririx.CDR.Planning.PlanFeeDescPopupApplet", new EventDelegate(ReturnInitialDepsoit), new object[] { feeType });
            }
            return result;
        }

        /// <summary>
        /// POP FeeDescPopupApplet to select 1 FeeTypeCommon component and uses its values
        /// to set the Fee Type setup for At Cost Fee Setup
        /// </summary>
        public Result OnAtCostFeeTypePopup()
        {
            Result result = Result.Success;
            VContext.Session[SessionPopupSource] = VContext.SourceID;
            IFeeType PlanFeeType = (IFeeType)CompList.GetByID(m_FeeType);
            if ((PlanFeeType != null))
            {
                // Unlike the initial deposit popup, the stored fee type itself is passed; the same
                // return handler is used.
                result = CallChildApplet("Welririx.CDR.Planning.PlanFeeDescPopupApplet", new EventDelegate(ReturnInitialDepsoit), new object[] { PlanFeeType });
            }
            return result;
        }

        /// <summary>
        /// Sets the fee description selected in FeeDescPopupApplet
        /// on the control the popup was opened from
        /// </summary>
        public Result ReturnInitialDepsoit(params object[] info)
        {
            if (info != null)
            {
                if (info.Length > 0)
                {
                    // The session source ID names the control to update, so it must have been
                    // stored when the popup opened; without it nothing is written.
                    if (info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                    {
                        GridState state = info[0] as GridState;
                        string sourceID = (string)VContext.Session[SessionPopupSource];
                        if (state.SelectedKey != null)
                        {
                            // Writes the text of the third cell (index 2) of the first selected
                            // row into the source control. This needs SelectedRows to hold such a
                            // row whenever SelectedKey is set.
                            return SetControlValue(sourceID, state.SelectedRows[0].Cells[2].Value.ToString());
                        }
                    }
                }
            }
            // Any missing piece falls through to Success without touching a control.
            return Result.Success;
        }

        /// <summary>
        /// add an At Cost fee type
        /// </summary>
        /// <returns>result</returns>
        public Result OnAddAtCostFeeType()
        {
            Result result = Result.Success;
            try
            {
                // The process manager tree's selection state supplies the node. When the control
                // value is not a TreeSelectionState, the method returns Success without doing
                // anything.
                TreeSelectionState appTypeNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (appTypeNode != null)
                {
                    string nodeId = "";
                    bool bWasClicked = false;

                    // NodeTypeMatch reports through bWasClicked whether the action came from a
                    // node click. A failing result skips everything below and is returned.
                    result = NodeTypeMatch(appTypeNode, "gridFeeTypes", "gcProcess1", m_ATCOSTPREFIX, out bWasClicked);

                    if (result.IsSuccess)
                    {
                        // A clicked node's ID is used directly. Otherwise the node saved under the
                        // FeeTypeNode state value is used, and if neither exists nodeId stays
                        // empty.
                        if (bWasClicked)
                        {
                            nodeId = appTypeNode.ActionNodeId;
                        }
                        else
                        {
                            if (GetStateValue("FeeTypeNode") != null)
                            {
                                nodeId = GetStateValue("FeeTypeNode").ToString();
                            }
                        }

                        if (nodeId.Length == 0)
                        {
                            // An empty node ID adds an error result with code 21 instead of
                            // opening anything.
                            result += new Result(21, ResultSeverity.ERROR, "Invalid Node Selection");
                        }
                        else
                        {
                            IApplicationType apptype = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                            // Creates and registers the application type component if no earlier
                            // load did, so the branches below have one to work with.
                            if (apptype == null)
                            {
                                apptype = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                                CompList.Add(apptype, m_AppTypeCompId);
                            }

                            // The same m_FeeType ID serves here as a state key recording the fee
                            // kind, and below as the CompList ID of the fee type being added.
                            SaveStateValue(m_FeeType, "AtCost");

                            if (nodeId.EndsWith("@APPLICATIONTYPE"))
                            {
                                IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
                                // The old fee type is removed before the new one is added under
                                // the same ID, so the ID refers to the new component.
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);
                                // The application type key is read from a fixed 7-character lead
                                // up to '@'. After the lead, "42@APPLICATIONTYPE" yields 42.
                                feeType.ApplicationType.ApplicationTypeKey = Int32.Parse(nodeId.Substring(7, nodeId.IndexOf("@") - 7));

                                // State values and the milestone flag are set before
                                // OpenModalWindow; IsMileStone false marks a plain
                                // application-type add.
                                SaveStateValue("PROCESSSTATE", "Fees");
                                IsMileStone = false;
                                SaveStateValue("CurrentPage", "PlanFeeAtCost.aspx");
                                SaveStateValue("CurrentMode", "Add");
                                result = OpenModalWindow(PagePath + "/PlanFeeAtCost.aspx", 560, 496, "At Cost Fee Type");
                            }
                            else if (nodeId.EndsWith(m_ProcessStateNodeSuffix))
                            {
                                // Same layout as in LoadAtCostFeeGrid: the process state key sits
                                // between the 7-character lead and '*', and the application type
                                // key between '*' and '@'.
                                int processStateKey = Int32.Parse(nodeId.Substring(7, nodeId.IndexOf("*") - 7));

                                int appTypeStart = nodeId.IndexOf("*") + 1;
                                int AppTypeKey = Int32.Parse(nodeId.Substring(appTypeStart, nodeId.IndexOf("@") - appTypeStart));

                                // The shared application type component and its FeeTypes
                                // collection are pointed at this node and loaded for its process
                                // state.
                                apptype.ApplicationTypeKey = AppTypeKey;
                                apptype.FeeTypes.ApplicationType = AppTypeKey;
                                apptype.FeeTypes.AddOnProcessState = processStateKey;
                                result = apptype.FeeTypes.Load();

                                IFeeType Milestone_FeeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(Milestone_FeeType, m_FeeType);
                                // Clear runs before the keys are set, so it cannot wipe them.
                                // FeeTypeKey is then fixed at 1 and the product family set to
                                // PlanDev.
                                Milestone_FeeType.Clear();

                                Milestone_FeeType.AddOnProcessState.ProcessStateKey = processStateKey;
                                Milestone_FeeType.ApplicationType.ApplicationTypeKey = AppTypeKey;
                                Milestone_FeeType.FeeTypeKey = 1;
                                Milestone_FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.PlanDev;

                                // The window opens only if loading the process state by key
                                // succeeds; otherwise that result is returned and IsMileStone is
                                // left unchanged.
                                result = Milestone_FeeType.AddOnProcessState.LoadByKey();

                                if (result.IsSuccess)
                                {
                                    IsMileStone = true;
                                    SaveStateValue("PROCESSSTATE", "Fees");
                                    SaveStateValue("CurrentPage", "PlanFeeAtCost.aspx");
                                    SaveStateValue("CurrentMode", "Add");
                                    result = OpenModalWindow(PagePath + "/PlanFeeAtCost.aspx", 560, 496, "At Cost Fee Type");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, for example from parsing a malformed node ID, are shown in an error
                // box, and the last assigned result is returned.
                OpenErrorBox(ex);
            }
            return result;
        }

        /// <summary>
        /// add a Regular fee type
        /// </summary>
        /// <returns>result</returns>
        public Result OnAddRegularFeeType()
        {
            // Same flow as OnAddAtCostFeeType, but with m_REGULARPREFIX, an 8-character lead, a
            // standard library fee type and the standard fee window.
            Result result = Result.Success;
            try
            {
                TreeSelectionState appTypeNode = GetControlValue(m_PROCESSMANAGER_TREE_ID) as TreeSelectionState;
                if (appTypeNode != null)
                {
                    string nodeId = "";
                    bool bWasClicked = false;

                    result = NodeTypeMatch(appTypeNode, "gridFeeTypes", "gcProcess1", m_REGULARPREFIX, out bWasClicked);

                    if (result.IsSuccess)
                    {
                        if (bWasClicked)
                        {
                            nodeId = appTypeNode.ActionNodeId;
                        }
                        else
                        {
                            if (GetStateValue("FeeTypeNode") != null)
                            {
                                nodeId = GetStateValue("FeeTypeNode").ToString();
                            }
                        }

                        if (nodeId.Length == 0)
                        {
                            result += new Result(21, ResultSeverity.ERROR, "Invalid Node Selection");
                        }
                        else
                        {
                            IApplicationType apptype = (IApplicationType)CompList.GetByID(m_AppTypeCompId);

                            if (apptype == null)
                            {
                                apptype = (IApplicationType)NewComponent(ApplicationTypeMoniker);
                                CompList.Add(apptype, m_AppTypeCompId);
                            }

                            // Records the fee kind as Regular under the same m_FeeType state key.
                            SaveStateValue(m_FeeType, "Regular");

                            if (nodeId.EndsWith("@APPLICATIONTYPE"))
                            {
                                IFeeType feeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(feeType, m_FeeType);

                                // Regular adds also create a standard library fee type, registered
                                // under m_FeeTypeLib after removing any earlier one, and attached
                                // as the new fee type's FeeLibraryType.
                                Welririx.CDR.IFeeType standardFeeLibraryType = (Welririx.CDR.IFeeType)NewComponent("Welririx.CDR.FeeType");
                                CompList.RemoveByID(m_FeeTypeLib);
                                CompList.Add(standardFeeLibraryType, m_FeeTypeLib);

                                feeType.FeeLibraryType = standardFeeLibraryType;

                                // The lead is 8 characters here. After it, "42@APPLICATIONTYPE"
                                // yields 42.
                                feeType.ApplicationType.ApplicationTypeKey = Int32.Parse(nodeId.Substring(8, nodeId.IndexOf("@") - 8));

                                SaveStateValue("PROCESSSTATE", "Fees");
                                IsMileStone = false;
                                SaveStateValue("CurrentMode", "Add");
                                SaveStateValue("CurrentPage", "PlanFeeStandard.aspx");

                                result = OpenModalWindow(PagePath + "/PlanFeeStandard.aspx", 590, 386, "Standard Fee Type");
                            }
                            else if (nodeId.EndsWith(m_ProcessStateNodeSuffix))
                            {
                                // The process state key sits between the 8-character lead and '*',
                                // and the application type key between '*' and '@', as in
                                // LoadRegularFeeGrid.
                                int processStateKey = Int32.Parse(nodeId.Substring(8, nodeId.IndexOf("*") - 8));

                                int appTypeStart = nodeId.IndexOf("*") + 1;
                                int AppTypeKey = Int32.Parse(nodeId.Substring(appTypeStart, nodeId.IndexOf("@") - appTypeStart));

                                apptype.ApplicationTypeKey = AppTypeKey;
                                apptype.FeeTypes.ApplicationType = AppTypeKey;
                                apptype.FeeTypes.AddOnProcessState = processStateKey;
                                result = apptype.FeeTypes.Load();

                                IFeeType Milestone_FeeType = (IFeeType)NewComponent("Welririx.CDR.Planning.FeeType");
                                CompList.RemoveByID(m_FeeType);
                                CompList.Add(Milestone_FeeType, m_FeeType);
                                Milestone_FeeType.Clear();

                                // The milestone branch creates no library fee type; it sets the
                                // product family on whatever FeeLibraryType the new fee type
                                // holds.
                                Milestone_FeeType.AddOnProcessState.ProcessStateKey = processStateKey;
                                Milestone_FeeType.ApplicationType.ApplicationTypeKey = AppTypeKey;
                                Milestone_FeeType.FeeTypeKey = 1;
                                Milestone_FeeType.FeeLibraryType.CDRProductFamily = CDRProductFamily.PlanDev;

                                result = Milestone_FeeType.AddOnProcessState.LoadByKey();

                                // As in the at-cost add, the standard fee window opens only after
                                // the process state loads by key.
                                if (result.IsSuccess)
                                {
                                    IsMileStone = true;
                                    SaveStateValue("PROCESSSTATE", "Fees");
                                    SaveStateValue("CurrentMode", "Add");
                                    SaveStateValue("CurrentPage", "PlanFeeStandard.aspx");
                                    result = OpenModalWindow(PagePath + "/PlanFeeStandard.aspx", 590, 386, "Standard Fee Type");
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are shown in an error box, and the last assigned result is returned.
                OpenErrorBox(ex);
            }
            return result;
        }

    }
}
