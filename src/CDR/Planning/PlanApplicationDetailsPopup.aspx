<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanningApplicationDetailsPopup" %>
<wx:Grid id="DetailTypeGrid" KeyColumn="ApplicationDetailType.ApplicationDetailTypeKey" Handler="OnRowSelected" runat="server" />
