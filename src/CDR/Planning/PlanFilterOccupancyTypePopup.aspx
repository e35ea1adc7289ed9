<%@ Page language="c#" %>
<wx:EditBox id="ebCode" runat="server" />
<wx:EditBox id="ebDesc" runat="server" />
<wx:CheckBox id="cbEffectiveOnly" Checked="true" runat="server" />
<wx:Grid id="gFilterCodePopup" Component="FilterCodeCollection" Columns="gcCode=OccupancyType.Code,gcDescription=OccupancyType.Description,gcEffectiveDate=OccupancyType.EffectiveDate,gcExpireDate=OccupancyType.ExpireDate" KeyColumn="gcCode" Handler="OnSelect" AddHandler="OnRowAdd" UpdateHandler="OnRowChange" DeleteHandler="OnRowDelete" runat="server" />
