<%@ Control language="c#" %>
<wx:Grid id="gPlanStatusChecks" Component="ApplicationProcessState.ProcessStateStatusChecks" Bind="ProcessStateStatusChecks" Columns="gcKey=ProcessStateStatusCheckKey,gcCheckType=CheckType,gcFormula=CheckFormula.HandlerDisplayName,gcAddedBy=AddedBy" KeyColumn="gcKey" Handler="OnPlanStatusCheckChange" DeleteHandler="OnPlanStatusCheckDelete" runat="server" />
