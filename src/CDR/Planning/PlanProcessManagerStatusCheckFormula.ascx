<%@ Control language="c#" %>
<wx:EditBox id="ebPlanCheckFormula" Component="ProcessStateStatusCheck" Field="CheckFormula.HandlerDisplayName" Handler="OnFormulaTextChange" PopupHandler="OnNextStateFormulaPopup" runat="server" />
