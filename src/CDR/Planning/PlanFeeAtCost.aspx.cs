/*
 * Code-behind for an at-cost fee page: it declares protected fields for its edit boxes, navigation
 * bar, group box and a user control container, and its empty load handler adds no behaviour of its
 * own.
 */
namespace Welririx.CDR.Planning
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    public class PlanFeeAtcost : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected NavigationBar Navigationbar1;
        protected GroupBox Groupbox2;
        protected EditBox ebFeeCode;
        protected EditBox ebFeeDescription;
        protected EditBox ebFeeGroup;
        protected EditBox ebProcessState;
        protected EditBox ebConditionFormula;
        protected EditBox ebEffectiveDate;
        protected EditBox ebExpireDate;
        protected EditBox ebConditionFormulaKey;
        /// <summary>
        /// Protected so the page class built from the markup, which inherits this class, can set
        /// each field to the control whose ID matches its name.
        /// </summary>
        protected EditBox ebUsedFor;
        protected Welririx.UI.Web.Controls.UserControlContainer uccSwapInspectionReview;

        /// <summary>
        /// Handles the Load event.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
