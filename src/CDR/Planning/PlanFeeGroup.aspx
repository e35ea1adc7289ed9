<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanFeeGroup" %>
<wx:EditBox id="ebFeeGroup" Component="FeeGroup" Field="Code" runat="server" />
<wx:EditBox id="ebFeeGroupDescription" Component="FeeGroup" Field="Description" runat="server" />
