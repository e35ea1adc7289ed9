<%@ Page language="c#" %>
<wx:EditBox id="ebCode" runat="server" />
<wx:EditBox id="ebDesc" runat="server" />
<wx:CheckBox id="cbEffectiveOnly" Checked="true" runat="server" />
<wx:Grid id="gFilterCodePopup" Component="FilterCodeCollection" Columns="gcCode=WorkType.Code,gcDescription=WorkType.Description,gcEffectiveDate=WorkType.EffectiveDate,gcExpireDate=WorkType.ExpireDate" KeyColumn="gcCode" Handler="OnSelect" AddHandler="OnRowAdd" UpdateHandler="OnRowChange" DeleteHandler="OnRowDelete" runat="server" />
