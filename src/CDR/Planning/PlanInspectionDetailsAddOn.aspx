<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanInspectionDetailsAddOnEditor" %>
<wx:EditBox id="ebDescription" Component="InspectionDetailType" Field="Description" Required="true" runat="server" />
<wx:EditBox id="InspectionTypeEditBox" Component="InspectionDetailType" Field="InspectionType.Code" Handler="OnInspectionTypePopup" runat="server" />
<wx:EditBox id="ebProcessState" Component="InspectionDetailType" Field="InspectionType.AddOnProcessState.Code" Handler="ProcessStatePopup" runat="server" />
<wx:EditBox id="ebConditionFormula" Component="InspectionDetailType" Field="AddOnConditionFormula.HandlerDisplayName" Handler="OnDetailConditionFormulaPopup" runat="server" />
<wx:EditBox id="DetailPageEditBox" Component="InspectionDetailType" Field="ClassName" runat="server" />
