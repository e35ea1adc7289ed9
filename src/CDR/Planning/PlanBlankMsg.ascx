<%@ Control language="c#" %>
<wx:Label id="lblShowAllCode" Text="The group shows all codes." runat="server" />
