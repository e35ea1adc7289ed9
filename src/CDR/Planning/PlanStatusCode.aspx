<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanStatusCode" %>
<wx:Grid id="gStatusCode" Component="StatusCode" Columns="gcKey=Code,gcStatus=Code,gcDescription=Description,gcEffectiveDate=EffectiveDate,gcExpireDate=ExpireDate" KeyColumn="gcKey" runat="server" />
