<%@ Control language="c#" %>
<wx:EditBox id="ebCode" Component="CDR.Planning" Field="ReviewResult.Code" Handler="OnSearch" runat="server" />
<wx:Grid id="gReviewResults" Component="SearchResults" Columns="gcCode=ReviewResult.Code,gcDescription=ReviewResult.Description" KeyColumn="gcCode" Handler="OnSelect" runat="server" />
