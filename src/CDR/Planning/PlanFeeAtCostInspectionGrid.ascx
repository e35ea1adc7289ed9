<%@ Control language="c#" %>
<wx:Grid id="gridFeeTypeInspection" Component="FeeType.InspectionTypes" Columns="gcInspectionTypeKey=FeeInspectionTypeLink.InspectionType.InspectionTypeKey,gcInspectionType=FeeInspectionTypeLink.InspectionType.Code,gcDescription=FeeInspectionTypeLink.InspectionType.Description" KeyColumn="gcInspectionTypeKey" PopupHandler="OnFeeInspectionTypePopup" runat="server" />
