namespace Welririx.CDR.Planning {
    using System;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using Welririx.CDR;
    
    /// <summary>
    ///This page sets up building permits: the budget numbers, what the site of an application is chosen from and whether permits are confirmed automatically.
    /// </summary>
    public partial class PlanPermitsSystemSetup : Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        /// Empty: the controls are filled by PlanPermitsSystemSetupApplet, which shows this page.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        protected override void OnInit(System.EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
            // Page_Load is wired before the base init runs.
            base.OnInit(e);
        }
        
        /// <summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent() {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}
