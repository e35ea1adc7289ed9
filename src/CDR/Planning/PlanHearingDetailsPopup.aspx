<%@ Page language="c#" %>
<wx:Grid id="DetailTypeGrid" KeyColumn="HearingDetailType.HearingDetailTypeKey" Handler="OnRowSelected" runat="server" />
