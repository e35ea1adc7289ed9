<%@ Control language="c#" %>
<wx:EditBox id="ebInspectionResult" Handler="OnInspectionResPopup" runat="server" />
<wx:Grid id="grInspectionResultGroupLink" Component="InspectionResultGroupLinkCollection" Bind="InspectionResultGroupLinkCollection" Columns="gcInspectionResult=InspectionResultGroupLink.InspectionResult.Code,gcDescription=InspectionResultGroupLink.InspectionResult.Description" KeyColumn="gcInspectionResult" DeleteHandler="OnDeleteInspectionResultGroupLink" runat="server" />
