<%@ Control language="c#" %>
<wx:Grid id="gridFeeTypes" Component="ApplType.FeeTypes" Filter="FeeClass=FlatFee" Bind="FeeTypes.Standard" Columns="gcKey=FeeType.FeeTypeKey,gcFeeCode=FeeType.FeeCode,gcDescription=FeeType.FeeDescription,gcFeeGroup=FeeType.FeeGroup.Code,gcQuantity=FeeType.Quantity,gcValue=FeeType.Value" KeyColumn="gcKey" DeleteHandler="OnDeleteFeeType" runat="server" />
