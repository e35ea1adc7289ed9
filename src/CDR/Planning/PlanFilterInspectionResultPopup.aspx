<%@ Page language="c#" %>
<wx:EditBox id="ebCode" runat="server" />
<wx:EditBox id="ebDesc" runat="server" />
<wx:CheckBox id="cbEffectiveOnly" Checked="true" runat="server" />
<wx:Grid id="gFilterCodePopup" Component="FilterCodeCollection" Columns="gcCode=InspectionResult.Code,gcDescription=InspectionResult.Description,gcEffectiveDate=InspectionResult.EffectiveDate,gcExpireDate=InspectionResult.ExpireDate" KeyColumn="gcCode" Handler="OnSelect" AddHandler="OnRowAdd" UpdateHandler="OnRowChange" DeleteHandler="OnRowDelete" runat="server" />
