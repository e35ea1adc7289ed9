namespace Welririx.CDR.Planning {
    using Welririx.UI.Web.Controls;
    using Welririx.Core;

    /// <summary>
    ///    This is the popup screen that displays all check types.
    /// </summary>
    public partial class PlanProcessManagerAllCheckTypesPopup {
        
        protected Welririx.UI.Web.Controls.Grid gAllCheckTypes;
        
        protected Welririx.UI.Web.Controls.EditBox ebCode;
        
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
        
        protected Welririx.UI.Web.Controls.NavigationBar nbAllCheckType;
    }
}
