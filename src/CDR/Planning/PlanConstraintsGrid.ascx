<%@ Control language="c#" %>
<wx:Grid id="gConstraintsGrid" Columns="gcConstraintKey=Constraint.ConstraintKey,gcConstraint=Constraint.ConstraintName,gcSetting=Constraint.Setting,gcApplTypeKey=Constraint.ApplicationTypeKey,gcMilestoneKey=Constraint.Milestone" UpdateHandler="OnUpdateConstraint" runat="server" />
