<%@ Page language="c#" %>
<wx:Grid id="DetailTypeGrid" KeyColumn="ReviewDetailType.ReviewDetailTypeKey" Handler="OnRowSelected" runat="server" />
