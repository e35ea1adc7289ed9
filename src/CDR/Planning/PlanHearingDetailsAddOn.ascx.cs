/*
 * Code-behind for a user control that shows hearing details in a grid with the same columns. The
 * fields get their values from the controls whose IDs match in the markup. OnInit runs
 * InitializeComponent, which subscribes Page_Load to Load before base initialization. Unlike the
 * plain details control, this Load handler calls OnPreRender with the Load event arguments, so the
 * pre-render step also runs during Load.
 */
namespace Welririx.CDR.Planning
{
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using System;
    using System.Security.Cryptography;
    using System.Web;
    using System.Web.Hosting;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public abstract class PlanHearingDetailsAddOn : UserControl
    {
        protected GridColumn gcCondition;
        protected GridColumn gcConditionKey;
        protected GridColumn gridColumn1;
        protected GridColumn gridColumn3;
        protected GridColumn gridColumn4;
        protected GridColumn gridColumn5;
        protected GridColumn gridColumn6;
        protected GridColumn gridColumn7;
        protected GridColumn gridColumn8;
        protected GridColumn gridColumn9;
        protected GridColumn gridColumn10;
        protected GridColumn gridColumn11;
        protected GridColumn gridColumn12;
        protected GridColumn gridColumn13;
        protected Grid gridHearingDetails;
        protected GridColumn gridColumn2;

        private void Page_Load(object sender, EventArgs e)
        {
            // Passes the Load EventArgs straight through, so any PreRender handler of this control
            // also runs during the Load stage.
            OnPreRender(e);
        }

        protected override void OnInit(EventArgs e)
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
