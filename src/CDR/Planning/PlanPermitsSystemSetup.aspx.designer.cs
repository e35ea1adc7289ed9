namespace Welririx.CDR.Planning {
    using Welririx.UI.Web.Controls;
    using Welririx.Core;

    /// <summary>
    ///The controls of the page that sets up building permits.
    /// </summary>
    public partial class PlanPermitsSystemSetup
    {
        
        protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
        
        protected Welririx.UI.Web.Controls.GroupBox GroupBox2;
        
        protected Welririx.UI.Web.Controls.GroupBox GroupBox3;
        
        protected Welririx.UI.Web.Controls.EditBox ebCashBudgetNo;
        
        protected Welririx.UI.Web.Controls.EditBox ebOverpaymentBudgetNo;
        
        protected Welririx.UI.Web.Controls.EditBox ebRevenueBudgetNo;
        
        protected Welririx.UI.Web.Controls.DropDownBox dbPropertyOption;
        
        protected Welririx.UI.Web.Controls.DropDownItem address;
        
        protected Welririx.UI.Web.Controls.DropDownItem parcel;
        
        protected Welririx.UI.Web.Controls.CheckBox ebAutoConfirm;
        
        protected Welririx.UI.Web.Controls.DropDownItem property;
        
        protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
    }
}
