<%@ Control language="c#" %>
<wx:EditBox id="ebPlanCheckFormula" Component="ProcessStateStatusCheck" Field="CheckFormula.HandlerDisplayName" Handler="OnFormulaTextChange" Lookup="OnNextStateFormulaPopup" runat="server" />
