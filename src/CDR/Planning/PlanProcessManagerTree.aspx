<%@ Page language="c#" %>
<wx:Tree id="trProcessManagerTree" RootNode="treeNodeApplicationTypes:Application Types;treeNodeProcessStates:Milestones;treeNodeFeeSchedules:Fee Schedules" ExpandHandler="LoadChildNodes" LeafNode="treeNodeProcessStates" Handler="DisplayNodeGrid" NodeMenu="treeNodeApplicationTypes:Create Application Type=OnCreateApplicationType;Create Category=OnAddCategory|treeNodeFeeSchedules:Create a Fee Group=OnAddFeeGroup" runat="server" />
<wx:UserControlContainer id="uccTypes" runat="server" />
