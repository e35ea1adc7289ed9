<%@ Control language="c#" %>
<wx:Grid id="grWorkTypeGroupLink" Component="WorkTypeGroupLinkCollection" Bind="WorkTypeGroupLinkCollection" Columns="gcWorkType=WorkTypeGroupLink.WorkType.Code,gcDescription=WorkTypeGroupLink.WorkType.Description" KeyColumn="gcWorkType" DeleteHandler="OnDeleteWorkTypeGroupLink" runat="server" />
