namespace Welririx.CDR.Planning {
    using Welririx.UI.Web.Controls;
    using Welririx.Core;

    /// <summary>
    ///This page allows you to change the default Submitter and Co-manager of a Work Site. <p>Police Officer Assigned - If marked, an assigned Police Officer is to issue the Permit and which Police Officer it is for the Work Site.</p>
    ///        <p>Flagger Assigned - If marked, an assigned Flagger is to issue the Permit and which Flagger is for the Work Site.</p>
    ///        <p>Denial Fee - as specified (in dollars and cents) is the amount that is to be deposited. This amount is deposited when a work site has been denied.</p>
    ///        <p>Custom Field - enter the name of the custom field you want specially added to the Work Site Maintenace Form.</p>
    ///        <p>Custom Field - enter the name of the custom field you want specially added to the Traffic Recommendation Page.</p>
    ///        <p>Periodically clicking on the Validate All Files button will evaluate all parcels in the parcel file against the site of a work site application.
    ///        During this process, the parcels in the parcel library but not yet used by the work site application are added to the work site application.</p>
    ///        <p>Police Hourly Rate - specify the police rate per hour.</p>
    ///        <p>Flagger Hourly Rate - specify the flagger rate per hour.</p>
    ///        <p>Start Days Back - determine the number of days before the execution date and time when you want parcels to be added to the work site application.</p>
    ///        <p>End Days Forward - determine the number of days after the execution date and time when you want parcels to be added to the work site application.</p>
    ///        <p>Execution Time - enter the time when the process for validating parcels is to run in 24 hour format.</p>
    ///        <p>Execution Day - enter the day of the month when the validation process is to run.</p>
    ///        <p>Budgets shoud be defined prior to creating and assigning to deposits.</p>
    ///        <p>Receipt Print Format returns the file name of a Crystal report that you want printed as the receipt the Cashier
    ///        Applet uses to issue receipts as a result of a financial transaction for work site applications.
    ///        The file name should be the name of the Crystal report minus the trailing .rpt extension so it can be associated to a process function.
    ///        For example if the name of the Crystal report file is <span class='code-quote'>&quot;Receipt1.rpt&quot;</span>, you should enter <span class='code-quote'>&quot;Receipt1&quot;</span> in the Receipt Print Format field.
    ///        If the Receipt Print Format is left <span class='code-keyword'>null</span> or blank, then the standard default receipt is printed for a work site application from the Cashier
    ///        Applet when a financial transaction occurs. Standard report Receipt5 is an example of a receipt that is used for printing for Work Sites.</p>
    ///        <p>See the Cashier User Manual for more information.</p>
    ///        <p>Deposit Refund Policy - The description of the prorating schedule and refund calculation process.</p>
    ///        <p>Notes have an indepedent storage mechanism. They are not stored in the Work Site Application table and are
    ///        only kept in the HCL of the browser. They are not deleted until you delete them or you end your session. Refresh does not delete
    ///        the notes.</p>
    ///        <p>SchedulerSidekiqUrl is the URL to the SchedulerSidekiq Web application. <p>Ex: http://127.0.0.1:8096/</p>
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
