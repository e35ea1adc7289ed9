<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanHearingDetailsAddOnEditor" %>
<wx:EditBox id="ebDescription" Component="HearingDetailType" Field="Description" Required="true" runat="server" />
<wx:EditBox id="HearingTypeEditBox" Component="HearingDetailType" Field="HearingType.HearingType" Handler="OnHearingTypePopup" runat="server" />
<wx:EditBox id="ebProcessState" Component="HearingDetailType" Field="HearingType.AddOnProcessState.Code" Handler="ProcessStatePopup" runat="server" />
<wx:EditBox id="ebConditionFormula" Component="HearingDetailType" Field="AddOnConditionFormula.HandlerDisplayName" Handler="OnDetailConditionFormulaPopup" runat="server" />
<wx:EditBox id="ClassName" Component="HearingDetailType" Field="ClassName" runat="server" />
