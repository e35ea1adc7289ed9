<%@ Control language="c#" %>
<wx:EditBox id="ebQty" Component="FeeType" Field="Quantity" runat="server" />
