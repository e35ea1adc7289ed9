/*
 * Code-behind for a standard fee page: it declares protected fields for the page's controls,
 * including a penalty assessment code box, and, unlike the other fee pages, exposes one control
 * through a property.
 */
namespace Welririx.CDR.Planning
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web.Controls;

    public class PlanFeeStandard : Page
    {
        #region Fields (13) 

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
        protected EditBox ebPenaltyAssessmentCode;
        protected Welririx.UI.Web.Controls.CheckBox cbDelinquencyExempt;
        protected EditBox ebConditionFormulaKey;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Internal, so only code in the same assembly can reach the description box; it returns
        /// the control itself, so callers work on that same instance rather than on a copy of its
        /// value.
        /// </summary>
        internal EditBox FeeDescription
        {
            get { return ebFeeDescription; }
        }

        #endregion Properties 

        #region Methods (1) 

        // Protected Methods (1) 

        /// <summary>
        /// Handles the Load event.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        #endregion Methods 
    }
}
