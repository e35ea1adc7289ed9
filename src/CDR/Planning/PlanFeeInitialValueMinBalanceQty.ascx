<%@ Control language="c#" %>
<wx:EditBox id="ebMinBalance" Component="FeeType" Field="MinimumBalance" runat="server" />
