<%@ Page language="c#" Inherits="Welririx.CDR.Planning.PlanChangeApplicationTypeCategory" %>
<wx:EditBox id="ebCatName" Component="ApplType" Field="ApplicationTypeCategory.CategoryName" runat="server" />
