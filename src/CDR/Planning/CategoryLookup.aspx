<%@ Page language="c#" Inherits="Welririx.CDR.Planning.CategoryLookup" %>
<wx:Tree id="trCategoryTree" RootNode="Root" Handler="LoadChildNodes" runat="server" />
