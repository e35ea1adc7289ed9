<%@ Page language="c#" %>
<wx:EditBox id="ebAccessGroupName" Component="ReviewDetailType" Field="AccessItem.AccessName" runat="server" />
