<%@ Control language="c#" %>
<wx:Grid id="gStatusCodes" Component="ApplicationType" Field="StatusCodes" Columns="gcCode=StatusCode.Code,gcDescription=StatusCode.Description" KeyColumn="gcCode" AddHandler="OnAddStatusCode" DeleteHandler="OnDeleteStatusCode" Pickers="gcCode=OnStatusCodePopup" runat="server" />
