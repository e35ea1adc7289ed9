<%@ Control language="c#" %>
<wx:Grid id="grReviewTypeGroupLink" Component="ReviewTypeGroupLinkCollection" Bind="ReviewTypeGroupLinkCollection" Columns="gcKey=ReviewTypeGroupLink.ReviewType.ReviewTypeKey,gcReviewType=ReviewTypeGroupLink.ReviewType.Code,gcDescription=ReviewTypeGroupLink.ReviewType.Description" KeyColumn="gcKey" DeleteHandler="OnDeleteReviewTypeGroupLink" runat="server" />
