<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanFeeSetupCalcIDPopup" %>
<wx:Grid id="CalcGrid" DeleteHandler="OnDeleteCalculation" runat="server" />
