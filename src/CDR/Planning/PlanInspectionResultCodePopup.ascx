<%@ Control language="c#" %>
<wx:EditBox id="ebCode" Component="CDR.Planning" Field="InspectionResult.Code" Handler="OnSearch" runat="server" />
<wx:Grid id="gInspectionResults" Component="SearchResults" Columns="gcCode=InspectionResult.Code,gcDescription=InspectionResult.Description" KeyColumn="gcCode" Handler="OnSelect" runat="server" />
