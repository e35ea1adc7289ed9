<%@ Control language="c#" %>
<wx:Grid id="gridFeeTypeReview" Component="FeeType.ReviewTypes" Columns="gcReviewTypeKey=FeeReviewTypeLink.ReviewType.ReviewTypeKey,gcReviewType=FeeReviewTypeLink.ReviewType.Code,gcDescription=FeeReviewTypeLink.ReviewType.Description" KeyColumn="gcReviewTypeKey" PopupHandler="OnFeeReviewTypePopup" runat="server" />
