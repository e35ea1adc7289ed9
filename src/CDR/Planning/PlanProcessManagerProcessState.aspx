<%@ Page language="c#" %>
<wx:EditBox id="ebProcessState" Component="ApplicationProcessState" Field="Code" Required="true" runat="server" />
<wx:EditBox id="ebDescription" Component="ApplicationProcessState" Field="Description" runat="server" />
<wx:EditBox id="ebDisplayOrder" Component="ApplicationProcessState" Field="DisplayOrder" runat="server" />
<wx:EditBox id="ebEffectiveDate" Component="ApplicationProcessState" Field="EffectiveDate" runat="server" />
<wx:EditBox id="ebExpireDate" Component="ApplicationProcessState" Field="ExpireDate" runat="server" />
<wx:CheckBox id="cbInitialProcessState" Component="ApplicationProcessState" Field="IsInitialProcessState" runat="server" />
<wx:CheckBox id="cbCompletedProcessState" Component="ApplicationProcessState" Field="IsCompletedProcessState" runat="server" />
<wx:EditBox id="ebApplicationStatus" Component="ApplicationProcessState" Field="PlanApplicationStatus.Code" PopupHandler="OnRuleStatusSearch" runat="server" />
<wx:EditBox id="ebDefaultNextState" Component="ApplicationProcessState" Field="DefaultNextState.Code" PopupHandler="OnProcessDefultMileStone" runat="server" />
<wx:EditBox id="ebNextStateFormula" Component="ApplicationProcessState" Field="NextStateFormula.HandlerDisplayName" runat="server" />
<wx:NavigationBar id="nbPlanProcessManagerProcessState" runat="server" />
