<%@ Page language="c#" %>
<wx:EditBox id="ebDescription" Component="DetailType" Field="Description" Required="true" runat="server" />
<wx:EditBox id="ebProcessState" Component="DetailType" Field="AddOnProcessState.Code" Handler="ProcessStatePopup" runat="server" />
<wx:EditBox id="ebConditionFormula" Component="DetailType" Field="AddOnConditionFormula.HandlerDisplayName" Handler="OnDetailConditionFormulaPopup" runat="server" />
<wx:EditBox id="ClassName" Component="DetailType" Field="ClassName" runat="server" />
<wx:EditBox id="ebOrderNo" Component="DetailType" Field="DisplayOrder" runat="server" />
<wx:CheckBox id="cbStartup" Component="DetailType" Field="IsShownInStartApplication" runat="server" />
