<%@ Page language="c#" %>
<wx:Tree id="trFilterGroupTree" ExpandHandler="MakeTree" Handler="LoadGrid" runat="server" />
<wx:UserControlContainer id="uccFilterCodeType" runat="server" />
