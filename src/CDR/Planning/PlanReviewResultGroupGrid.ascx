<%@ Control language="c#" %>
<wx:EditBox id="ebReviewResult" Handler="OnReviewResPopup" runat="server" />
<wx:Grid id="grReviewResultGroupLink" Component="ReviewResultGroupLinkCollection" Bind="ReviewResultGroupLinkCollection" Columns="gcReviewResult=ReviewResultGroupLink.ReviewResult.Code,gcDescription=ReviewResultGroupLink.ReviewResult.Description" KeyColumn="gcReviewResult" DeleteHandler="OnDeleteReviewResultGroupLink" runat="server" />
