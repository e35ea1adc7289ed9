<%@ Page language="c#" %>
<wx:EditBox id="ebCatName" Component="ApplicationTypeCategory" Field="CategoryName" runat="server" />
