using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Page for the planning application type data.
	/// </summary>
	public class PlanApplicationTypeData : Page
	{
		/// <summary>
		/// Both navigation bars, nbCreateBldgApplType and nbCreatePlanApplType, are bound; each
		/// needs a control with its exact ID in the markup.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbCreateBldgApplType;
		protected Welririx.UI.Web.Controls.EditBox ebApplicationType;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebAPNoPrefix;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		/// <summary>
		/// ddbDPDisplayLevel and ddlBillType are both DropDownBox controls despite their different
		/// prefixes.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddbDPDisplayLevel;
		protected Welririx.UI.Web.Controls.HTMLComments htmlcStdOpProc;
		protected Welririx.UI.Web.Controls.GroupBox gbStdOpProc;
		protected Welririx.UI.Web.Controls.NavigationBar nbCreatePlanApplType;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDateFormula;
		protected Welririx.UI.Web.Controls.EditBox ebExpDateFormulaHidden;
		protected Welririx.UI.Web.Controls.DropDownBox ddlBillType;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		/// <summary>
		/// UI resolves through the enclosing Welririx namespace to the same EditBox type as the
		/// other fields. A namespace named UI under Welririx.CDR would capture the name instead.
		/// </summary>
		protected UI.Web.Controls.EditBox ebCategory;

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
	}// end PlanApplicationTypeData

}
