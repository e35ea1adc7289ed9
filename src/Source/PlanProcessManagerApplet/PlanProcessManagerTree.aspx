<%@ Page language="c#" %>
<wx:Tree id="trProcessManagerTree" RootNode="treeNodeApplicationTypes:Application Types;treeNodeProcessStates:Milestones" ExpandHandler="LoadChildNodes" Handler="DisplayNodeGrid" NodeMenu="treeNodeApplicationTypes:Create Application Type=OnCreateApplicationType;Create Category=OnAddCategory" runat="server" />
<wx:UserControlContainer id="uccTypes" runat="server" />
