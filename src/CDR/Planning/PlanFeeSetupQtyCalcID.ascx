<%@ Control language="c#" %>
<wx:EditBox id="ebQtyCalcID" Component="FeeType" Field="QuantityFormula.HandlerDisplayName" PopupHandler="OnFeeQtyCalcIDPopup" runat="server" />
