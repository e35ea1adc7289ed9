<%@ Control language="c#" %>
<wx:EditBox id="ebMinBalanceCalcID" Component="FeeType" Field="MinimumBalanceFormula.HandlerDisplayName" PopupHandler="OnFeeMinBalanceValueCalcIDPopup" runat="server" />
