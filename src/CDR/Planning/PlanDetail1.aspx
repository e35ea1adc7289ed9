<%@ Page language="c#" %>
<wx:DropDownBox id="rbaPlanDetail1" Items="1,2,3,4" runat="server" />
