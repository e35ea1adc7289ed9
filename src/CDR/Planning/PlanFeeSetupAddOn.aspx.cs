/*
 * Code-behind for an add-on fee setup form with nearly the same controls as the fee type form,
 * plus a second navigation bar, label and group box. Unlike that form it sets no header title and
 * wires no TextChanged handlers; OnInit only attaches an empty Page_Load, so the class holds
 * control references and nothing more.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Business;
	using Welririx.Core;
	
	/// <summary>
	///		Summary description for PlanFeeSetupAddOn.
	/// </summary>
	public class PlanFeeSetupAddOn : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Each field receives the markup control with the matching id, so field names and control
		/// ids must stay identical.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebSourceBudgetNo;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.GroupBox gbQty;
		protected Welririx.UI.Web.Controls.EditBox ebDestBudgetNo;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.EditBox ebPayOrder;
		protected Welririx.UI.Web.Controls.CheckBox cbWaivable;
		protected Welririx.UI.Web.Controls.CheckBox cbSurcharge;
		protected Welririx.UI.Web.Controls.CheckBox cbRefundable;
		protected Welririx.UI.Web.Controls.HTMLComments ebComments;
		protected Welririx.UI.Web.Controls.EditBox ebDPDescription;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeeValue;
		protected Welririx.UI.Web.Controls.UserControlContainer uccValueSwap;
		protected Welririx.UI.Web.Controls.GroupBox gbValue;
		protected Welririx.UI.Web.Controls.UserControlContainer uccQtySwap;
		protected Welririx.UI.Web.Controls.DropDownBox ddbFeeQty;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.NavigationBar nbFeeSetup;
		protected Welririx.UI.Web.Controls.EditBox ebFeeGroup;

		/// <summary>
		/// Internal so that other classes in the assembly can reach the fee description box; it
		/// returns the field declared below, which is null until ASP.NET binds it.
		/// </summary>
		internal Welririx.UI.Web.Controls.EditBox FeeDescription
		{
			get
			{
				return this.ebFeeDescription;
			}
		}
		
		/// <summary>
		/// Navigationbar1 and Groupbox2 sit beside nbFeeSetup and GroupBox1, and the markup ids
		/// must match this exact casing.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar Navigationbar1;
		protected Welririx.UI.Web.Controls.Label Label2;
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebFeeDescription;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.CheckBox cbCashMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbCheckMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbEscrowMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbCreditMethod;
		protected Welririx.UI.Web.Controls.CheckBox cbDebitMethod;
		protected Welririx.UI.Web.Controls.Label lbPaymentMethodTxt;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// InitializeComponent runs first, then base.OnInit, which raises Init for the rest of the
		/// page.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
