<%@ Page language="c#" %>
<wx:EditBox id="ebDescription" Component="CDR.Planning" Field="PlanHearingType.Description" Handler="OnSearch" runat="server" />
<wx:Grid id="gHearingTypes" Component="SearchResults" Columns="gcHearingType=PlanHearingType.HearingType,DESCRIPT=PlanHearingType.Description,gcHearingTypeKey=PlanHearingType.HearingTypeKey" KeyColumn="gcHearingTypeKey" Handler="OnHearingTypeSelect" runat="server" />
