<%@ Control language="c#" %>
<wx:Grid id="grOccupancyTypeGroupLink" Component="OccupancyTypeGroupLinkCollection" Bind="OccupancyTypeGroupLinkCollection" Columns="gcOccupancyType=OccupancyTypeGroupLink.OccupancyType.Code,gcDescription=OccupancyTypeGroupLink.OccupancyType.Description" KeyColumn="gcOccupancyType" DeleteHandler="OnDeleteOccupancyTypeGroupLink" runat="server" />
