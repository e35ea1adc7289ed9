<%@ Page language="c#" %>
<wx:EditBox id="ebAccessGroupName" Component="InspectionDetailType" Field="AccessItem.AccessName" runat="server" />
