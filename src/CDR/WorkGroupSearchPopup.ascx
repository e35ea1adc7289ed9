<%@ Control language="c#" %>
<wx:EditBox id="ebName" Component="CDR.Planning" Field="FilterGroup.Name" Handler="OnSearch" runat="server" />
<wx:Grid id="gWorkGroups" Component="SearchResults" Columns="gcName=FilterGroup.Name" KeyColumn="gcName" Handler="OnSelect" runat="server" />
