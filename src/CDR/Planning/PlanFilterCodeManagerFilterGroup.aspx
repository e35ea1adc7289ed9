<%@ Page language="c#" %>
<wx:EditBox id="ebGroupName" Component="FilterGroup" Field="Name" Required="true" runat="server" />
<wx:CheckBox id="cbShowAllCode" Component="FilterGroup" Field="ShowAllCode" runat="server" />
