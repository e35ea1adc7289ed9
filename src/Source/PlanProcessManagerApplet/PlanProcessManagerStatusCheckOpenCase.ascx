<%@ Control language="c#" %>
<wx:Grid id="gOpenCheckTypeStatus" Component="ProcessStateStatusCheck.ProcessStateCaseStatusChecks" Bind="ProcessStateCaseStatusChecks" Columns="gcKey=ProcessStateCaseStatusCheckKey,gcStatus=CaseInfoStatus" KeyColumn="gcKey" Lookup="OnCaseStatusCodePopup" LookupColumn="gcStatus" DeleteHandler="OnCheckTypeGridDelete" runat="server" />
