<%@ Page language="c#" %>
<wx:EditBox id="ebDescription" Component="ReviewDetailType" Field="Description" Required="true" runat="server" />
<wx:EditBox id="ReviewTypeEditBox" Component="ReviewDetailType" Field="ReviewType.Code" Handler="OnReviewTypePopup" runat="server" />
<wx:EditBox id="ebProcessState" Component="ReviewDetailType" Field="ReviewType.AddOnProcessState.Code" Handler="ProcessStatePopup" runat="server" />
<wx:EditBox id="ebConditionFormula" Component="ReviewDetailType" Field="AddOnConditionFormula.HandlerDisplayName" Handler="OnDetailConditionFormulaPopup" runat="server" />
<wx:EditBox id="DetailPageEditBox" Component="ReviewDetailType" Field="ClassName" runat="server" />
