<%@ Page language="c#" %>
<wx:DropDownBox id="ddbStatusChecks" Component="ProcessStateStatusCheck" Field="CheckType" Handler="OnStatusCheckOptionSelect" Items="Check Type Condition Required,Check Type Condition Released,Check Type Fee,Check Type Inspection,Check Type Review,Formula,None,Check Type Hearing,Check Type Open Case,APINTERDIVISIONVALUE" runat="server" />
<wx:UserControlContainer id="uccCheckTypeGridSwap" runat="server" />
<wx:NavigationBar id="nbPlanProcessStateStatusCheck" runat="server" />
