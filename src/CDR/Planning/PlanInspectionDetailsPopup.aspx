<%@ Page language="c#" %>
<wx:Grid id="DetailTypeGrid" KeyColumn="InspectionDetailType.InspectionDetailTypeKey" Handler="OnRowSelected" runat="server" />
