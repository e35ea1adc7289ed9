using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Summary description for PlanFeeAdditionalSetup.
	/// </summary>
	public class PlanFeeAdditionalSetup : Page
	{
		// Controls
		protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup;
		/// <summary>
		/// Each field binds to the markup control with the same ID; the class sets none of them
		/// itself.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebFeeDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeeValue;
		protected Welririx.UI.Web.Controls.UserControlContainer uccValueSwap;
		protected Welririx.UI.Web.Controls.GroupBox gbValue;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeeQty;
		protected Welririx.UI.Web.Controls.UserControlContainer uccQtySwap;
		protected Welririx.UI.Web.Controls.GroupBox gbQty;
		protected Welririx.UI.Web.Controls.EditBox ebDestBudgetNo;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebPayOrder;
		protected Welririx.UI.Web.Controls.EditBox ebInitialDeposit;
		protected Welririx.UI.Web.Controls.Label Label1;
		/// <summary>
		/// Despite its eb prefix, ebComments is an HTMLComments control, not an EditBox; the markup
		/// control must be of this type.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments ebComments;
		protected Welririx.UI.Web.Controls.EditBox ebDPDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		/// <summary>
		/// The five payment-method check boxes are separate fields; each needs its own control ID
		/// in the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.CheckBox cbCashMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbEscrowMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod;
		protected Welririx.UI.Web.Controls.Label lbPaymentMethodTxt;
		/// <summary>
		/// Fully qualified because System.Web.UI.WebControls is not imported here; it is the only
		/// field whose type is not a Welririx control.
		/// </summary>
		protected System.Web.UI.WebControls.AdRotator AdRotator1;
		//----------------------------------------------------------------
		/// <summary>
		/// Called when the page is loaded.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">A EventArgs that contains the event data.</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}// end Page_Load
		//----------------------------------------------------------------
		/// <summary>
		/// Called when the page is initialized.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data.</param>
		protected override void OnInit(System.EventArgs e)
		{
			// Add any page initializations here.
			InitializeComponent();
			
			// Now call the base form after initializing the objects.
			base.OnInit(e);
		}// end OnInit Method

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}// end PlanFeeAdditionalSetup

}
