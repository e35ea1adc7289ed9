<%@ Control language="c#" %>
<wx:Grid id="gdHearingTypeListAddOn" Component="PlanHearingType" Columns="gcKey=HearingTypeKey,gcHearingType=HearingType,gcDescription=Description,gcAddOnState=AddOnProcessState.Code,gcEffectiveDate=EffectiveDate,gcExpireDate=ExpireDate" KeyColumn="gcKey" DeleteHandler="OnDeleteHearingType" runat="server" />
