<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanApplicationTypeData" %>
<wx:EditBox id="ebApplicationType" Component="ApplType" Field="ApplicationTypeName" runat="server" />
<wx:EditBox id="ebDescription" Component="ApplType" Field="Description" runat="server" />
<wx:EditBox id="ebEffectiveDate" Component="ApplType" Field="EffectiveDate" runat="server" />
<wx:EditBox id="ebExpireDate" Component="ApplType" Field="ExpireDate" runat="server" />
<wx:EditBox id="ebCategory" Component="ApplType" Field="ApplicationTypeCategory.CategoryName" Visible="false" runat="server" />
<wx:DropDownBox id="ddlBillType" Visible="false" runat="server" />
<wx:DropDownBox id="ddbDPDisplayLevel" Component="ApplType" Field="DynamicPORTALDisplayLevel" Items="NotDisplayed,GeneralPublic,RegisteredUsers" runat="server" />
<wx:DropDownBox id="ddbRespAccountHolder" Component="ApplType" Field="RespAccountHolder" Items="Applicant,Owner,Contractor" runat="server" />
<wx:EditBox id="ebExpireDateFormula" Component="ApplType" Field="ExpirationDateFormula.HandlerDisplayName" PopupHandler="OnExpireDateFormulaPopup" runat="server" />
