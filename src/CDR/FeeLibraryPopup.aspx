<%@ Page language="c#" %>
<wx:EditBox id="ebFeeCode" Component="CDR" Field="FeeType.FeeCode" Handler="OnSearch" runat="server" />
<wx:EditBox id="ebFeeDescription" Component="CDR" Field="FeeType.FeeDescription" Handler="OnSearch" runat="server" />
<wx:Grid id="gFeeLibrary" Component="SearchResults" Columns="gcFeeTypeKey=FeeType.FeeTypeKey,gcFeeCode=FeeType.FeeCode,gcFeeDescription=FeeType.FeeDescription" KeyColumn="gcFeeTypeKey" Handler="OnSelect" runat="server" />
