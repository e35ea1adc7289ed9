<%@ Page language="c#" %>
<wx:EditBox id="ebFeeDescription" Component="CDR.Planning" Field="FeeType.FeeLibraryType.FeeDescription" Handler="OnSearch" runat="server" />
<wx:Grid id="gFeeTypes" Component="SearchResults" Columns="gcFeeTypeKey=FeeType.FeeTypeKey,gcFeeCode=FeeType.FeeLibraryType.FeeCode,gcFeeDescription=FeeType.FeeLibraryType.FeeDescription" KeyColumn="gcFeeTypeKey" Handler="OnFeeTypeSelect" runat="server" />
