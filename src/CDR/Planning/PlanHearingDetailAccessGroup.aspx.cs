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

    /// <summary>
    /// Code-behind for the access group name dialog. The applet's GetDetailTypeAccessGroupName
    /// opens it as a modal window at 470 by 211.
    /// </summary>
    public class PlanHearingDetailAccessGroup : Welririx.UI.Web.Controls.Page
    {
        protected GroupBox Groupbox2;
        protected EditBox ebAccessGroupName;
        protected Label lblExplain;
        protected NavigationBar nbDetail;

        private void Page_Load(object sender, EventArgs e)
        {
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load handler is attached before
            // the base page starts its own initialization.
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
