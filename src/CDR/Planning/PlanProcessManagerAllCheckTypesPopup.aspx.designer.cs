namespace Welririx.CDR.Planning {
    using Welririx.UI.Web.Controls;
    using Welririx.Core;

    /// <summary>
    ///    This is the popup screen that displays all classifications <p>Electrical Trades are a list of Electrical trades that will deactivate the Work Site Approval Requirement record by setting Status to Denied and Disable Reactivate to &apos;Y&apos;.</p>
    /// </summary>
    public partial class PlanProcessManagerAllCheckTypesPopup {
        
        protected Welririx.UI.Web.Controls.Grid gAllCheckTypes;
        
        protected Welririx.UI.Web.Controls.EditBox ebCode;
        
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        protected Welririx.UI.Web.Controls.NavigationBar nbAllCheckType;
    }
}
