<%@ Page language="c#" %>
<wx:EditBox id="ebCode" Component="CDR.Planning" Field="ReviewType.Code" Handler="OnSearch" runat="server" />
<wx:Grid id="gReviewTypes" Component="SearchResults" Columns="ReviewType.Code=ReviewType.Code,ReviewType.Description=ReviewType.Description,ReviewType.ReviewTypeKey=ReviewType.ReviewTypeKey" KeyColumn="ReviewType.ReviewTypeKey" Handler="OnReviewTypeSelect" runat="server" />
