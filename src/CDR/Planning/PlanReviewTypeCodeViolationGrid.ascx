<%@ Control language="c#" %>
<wx:Grid id="grReviewTypeCVGrps" Component="ReviewTypeCodeViolationGroup" Columns="gcKey=ReviewTypeCodeViolationGroupKey,gcReviewType=ReviewType.Code,gcCVGrp=CodeViolationGroup.Code,gcEffDate=EffectiveDate,gcExpDate=ExpireDate" KeyColumn="gcKey" Pickers="gcReviewType=CVReviewTypePopup" AddHandler="ReviewCVGrpAdd" UpdateHandler="ReviewCVGrpUpdate" runat="server" />
