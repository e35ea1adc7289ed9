/*
 * Code-behind for the add-on variant of the details user control. It declares the same grid fields
 * as the plain details control plus gridColumn13. Its Load handler calls OnPreRender, so
 * pre-render handling also runs during Load.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Planning
{
    public abstract class PlanningApplicationDetailsAddOn : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.Grid gridLicenseDetails;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn10;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn11;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn12;
        /// <summary>
        /// Column that only this add-on variant has; it must match a column ID in the add-on
        /// markup.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn gridColumn13;
		protected Welririx.UI.Web.Controls.Grid gridApplicationDetails;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;

		private void Page_Load(object sender, System.EventArgs e)
		{
            // Raises the control's pre-render handling from inside Load. PreRender subscribers
            // therefore run at this point as well as at the normal pre-render stage later in the
            // page lifecycle.
            OnPreRender(e);
		}

		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion
	}
}
