namespace Welririx.CDR.Planning {
    using System;
    using Welririx.UI.Web.Controls;
    using Welririx.Core;
    using Welririx.CDR;
    
    /// <summary>
    ///    This is the popup screen that displays all check types.
    /// </summary>
    public partial class PlanProcessManagerAllCheckTypesPopup : Welririx.UI.Web.Controls.Page {
        
        /// <summary>
        /// Empty handler; it is attached in InitializeComponent so the page still hooks the Load
        /// event.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// Designer handlers are attached before base initialization runs, so Page_Load is in place
        /// before the Load event can fire.
        /// </summary>
        protected override void OnInit(System.EventArgs e) {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            this.InitializeComponent();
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
