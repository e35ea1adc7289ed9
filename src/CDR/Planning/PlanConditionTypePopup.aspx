<%@ Page language="c#" %>
<wx:EditBox id="ebCode" Component="CDR.Planning" Field="ConditionType.Code" Handler="OnSearch" runat="server" />
<wx:Grid id="gConditionTypes" Component="SearchResults" Columns="ConditionType.Code=ConditionType.Code,ConditionType.Description=ConditionType.Description,ConditionType.ConditionTypeKey=ConditionType.ConditionTypeKey" KeyColumn="ConditionType.ConditionTypeKey" Handler="OnConditionTypeSelect" runat="server" />
