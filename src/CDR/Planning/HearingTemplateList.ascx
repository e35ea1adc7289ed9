<%@ Control language="c#" %>
<wx:Grid id="gdHearingTypeList" Component="PlanHearingType" Columns="gcKey=HearingTypeKey,gcHearingType=HearingType,gcDescription=Description,gcEffectiveDate=EffectiveDate,gcExpireDate=ExpireDate" KeyColumn="gcKey" DeleteHandler="OnDeleteHearingTypeFromPS" runat="server" />
