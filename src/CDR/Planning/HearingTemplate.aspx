<%@ Page language="c#" %>
<wx:EditBox id="ebHearingType" Component="PlanHearingType" Field="HearingType" Required="true" runat="server" />
<wx:EditBox id="ebName" Component="PlanHearingType" Field="Description" Required="true" runat="server" />
<wx:EditBox id="ebEffective" Component="PlanHearingType" Field="EffectiveDate" runat="server" />
<wx:EditBox id="ebExpire" Component="PlanHearingType" Field="ExpireDate" runat="server" />
<wx:EditBox id="ebAddOnState" Component="PlanHearingType" Field="AddOnProcessState.Code" runat="server" />
<wx:EditBox id="ebCondFormula" Component="PlanHearingType" Field="AddOnConditionFormula.HandlerDisplayName" runat="server" />
<wx:UserControlContainer id="UserControlContainer1" Applet="Welririx.Resources.TimeSchedulingApplet" runat="server" />
