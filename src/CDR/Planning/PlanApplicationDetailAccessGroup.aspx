<%@ Page language="c#" %>
<wx:EditBox id="ebAccessGroupName" Component="DetailType" Field="AccessItem.AccessName" runat="server" />
