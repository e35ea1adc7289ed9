<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanPermitsSystemSetup" %>
<wx:EditBox id="ebCashBudgetNo" Component="TemplateSetup" Field="CashBudgetNo" runat="server" />
<wx:EditBox id="ebOverpaymentBudgetNo" Component="TemplateSetup" Field="OverpaymentBudgetNo" runat="server" />
<wx:EditBox id="ebRevenueBudgetNo" Component="TemplateSetup" Field="RevenueBudgetNo" runat="server" />
<wx:DropDownBox id="dbPropertyOption" Items="Addresses,Parcels,Properties,Assets" Handler="OnPropertyOptionSelect" runat="server" />
<wx:CheckBox id="ebAutoConfirm" Component="TemplateSetup" Field="AutoConfirm" runat="server" />
