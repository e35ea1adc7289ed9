<%@ Page language="c#" %>
<wx:EditBox id="ebClassName" runat="server" />
