<%@ Control language="c#" %>
<wx:Grid id="gOpenCheckTypeStatus" Component="ProcessStateStatusCheck.ProcessStateCaseStatusChecks" Bind="ProcessStateCaseStatusChecks" Columns="gcKey=ProcessStateCaseStatusCheckKey,gcStatus=CaseInfoStatus" KeyColumn="gcKey" Pickers="gcStatus=OnCaseStatusCodePopup" DeleteHandler="OnCheckTypeGridDelete" runat="server" />
