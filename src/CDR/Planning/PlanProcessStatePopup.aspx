<%@ Page language="c#" %>
<wx:Grid id="gProcessStates" Component="ApplicationProcessStates" Columns="gcCode=ApplicationProcessState.Code,gcDescription=ApplicationProcessState.Description,gcProcessStateKey=ApplicationProcessState.ProcessStateKey" KeyColumn="gcCode" Handler="OnProcessStateSelect" runat="server" />
