<%@ Control language="c#" %>
<wx:EditBox id="ebWorkGroup" Handler="OnWorkGroupPopup" runat="server" />
<wx:Grid id="grApplWorkGroupLink" Component="ApplWorkGroupLinkCollection" Bind="ApplWorkGroupLinkCollection" Columns="gcKey=ApplWorkGroupLink.ApplWorkGroup.FilterGroupKey,gcApplType=ApplWorkGroupLink.ApplWorkGroup.Name" KeyColumn="gcKey" DeleteHandler="OnDeleteApplWorkGroupLink" runat="server" />
