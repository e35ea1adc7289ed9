<%@ Control language="c#" %>
<wx:EditBox id="ebValue" Component="FeeType" Field="Value" runat="server" />
