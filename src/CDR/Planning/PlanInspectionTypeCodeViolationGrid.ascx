<%@ Control language="c#" %>
<wx:Grid id="grInspTypeCVGrps" Component="InspectionTypeCodeViolationGroup" Columns="gcKey=InspectionTypeCodeViolationGroupKey,gcInspType=InspectionType.Code,gcCVGrp=CodeViolationGroup.Code,gcEffDate=EffectiveDate,gcExpDate=ExpireDate" KeyColumn="gcKey" Pickers="gcInspType=CVInspTypePopup" AddHandler="InspCVGrpAdd" UpdateHandler="InspCVGrpUpdate" runat="server" />
