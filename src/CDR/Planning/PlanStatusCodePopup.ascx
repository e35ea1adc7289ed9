<%@ Control language="c#" %>
<wx:EditBox id="ebStatusCode" Component="CDR.Planning" Field="StatusCodeLink.StatusCode.Code" Handler="OnSearch" runat="server" />
<wx:CheckBox id="cbEffectiveOnly" Checked="true" Handler="OnSearch" runat="server" />
<wx:Grid id="gStatusCodes" Component="SearchResults" Columns="gcCode=StatusCode.Code,gcDescription=StatusCode.Description,gcEffectiveDate=StatusCode.EffectiveDate,gcExpireDate=StatusCode.ExpireDate" KeyColumn="gcCode" Handler="OnSelect" runat="server" />
