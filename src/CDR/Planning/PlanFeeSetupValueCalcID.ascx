<%@ Control language="c#" %>
<wx:EditBox id="ebValueCalcID" Component="FeeType" Field="ValueFormula.HandlerDisplayName" PopupHandler="OnFeeValueCalcIDPopup" runat="server" />
