<%@ Page language="c#" %>
<wx:EditBox id="ebFeeCode" Component="FeeType" Field="FeeCode" PopupHandler="OnFeeLibraryPopup" runat="server" />
<wx:EditBox id="ebFeeDescription" Component="FeeType" Field="FeeDescription" runat="server" />
<wx:EditBox id="ebFeeGroup" Component="FeeType" Field="FeeGroup.Code" PopupHandler="OnFeeGroupPopup" runat="server" />
<wx:EditBox id="ebProcessState" Component="FeeType" Field="AddOnProcessState.Code" runat="server" />
<wx:EditBox id="ebConditionFormula" Component="FeeType" Field="AddOnConditionFormula.HandlerDisplayName" PopupHandler="OnFeeConditionFormulaPopup" runat="server" />
<wx:EditBox id="ebEffectiveDate" Component="FeeType" Field="EffectiveDate" runat="server" />
<wx:EditBox id="ebExpireDate" Component="FeeType" Field="ExpireDate" runat="server" />
<wx:EditBox id="ebConditionFormulaKey" Visible="false" runat="server" />
<wx:DropDownBox id="ddbFeeQty" Items="QtyDecimalValue,QtyCalculationID" DefaultValue="QtyDecimalValue" Handler="OnAdditionalDepositQtyValueSwap" runat="server" />
<wx:UserControlContainer id="uccQtySwap" runat="server" />
<wx:DropDownBox id="ddbFeeValue" Items="ValDecimalValue,ValCalculationID" DefaultValue="ValDecimalValue" Handler="OnAdditionalDepositQtyValueSwap" runat="server" />
<wx:UserControlContainer id="uccValueSwap" runat="server" />
<wx:CheckBox id="cbDelinquencyExempt" Visible="false" runat="server" />
