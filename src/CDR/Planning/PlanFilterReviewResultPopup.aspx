<%@ Page language="c#" %>
<wx:EditBox id="ebCode" runat="server" />
<wx:EditBox id="ebDesc" runat="server" />
<wx:CheckBox id="cbEffectiveOnly" Checked="true" runat="server" />
<wx:Grid id="gFilterCodePopup" Component="FilterCodeCollection" Columns="gcCode=ReviewResult.Code,gcDescription=ReviewResult.Description,gcEffectiveDate=ReviewResult.EffectiveDate,gcExpireDate=ReviewResult.ExpireDate" KeyColumn="gcCode" Handler="OnSelect" AddHandler="OnRowAdd" UpdateHandler="OnRowChange" DeleteHandler="OnRowDelete" runat="server" />
