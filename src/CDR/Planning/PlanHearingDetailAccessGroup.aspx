<%@ Page language="c#" %>
<wx:EditBox id="ebAccessGroupName" Component="HearingDetailType" Field="AccessItem.AccessName" runat="server" />
