<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanFeeSetupCalcIDPopup" %>
<wx:Grid id="CalcGrid" InternalColumnIDs="dispName=FormulaName" DeleteHandler="OnDeleteCalculation" runat="server" />
