<%@ Page language="c#" %>
<wx:EditBox id="ebCode" Component="CDR.Planning" Field="InspectionType.Code" Handler="OnSearch" runat="server" />
<wx:Grid id="gInspectionTypes" Component="SearchResults" Columns="InspectionType.Code=InspectionType.Code,InspectionType.Description=InspectionType.Description,InspectionType.InspectionTypeKey=InspectionType.InspectionTypeKey" KeyColumn="InspectionType.InspectionTypeKey" Handler="OnInspectionTypeSelect" runat="server" />
