<%@ Page language="c#" %>
<wx:EditBox id="ebSearchFor" Handler="OnSearch" runat="server" />
<wx:Grid id="gSearchResults" Component="SearchResults" KeyColumn="gcValue" Handler="OnSelect" runat="server" />
