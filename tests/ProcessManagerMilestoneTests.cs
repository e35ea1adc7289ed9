/*
 * Drives the plan process manager through an AppServer host with text commands and checks both the
 * lines each command returns and what the business objects load back from the store. OpenType
 * builds a new application type with two linked status codes and expands it in the tree. Create,
 * Milestone and Load wrap the create-and-save dialog steps, a load by key and a count by type.
 * Every test starts from OpenType, so tree node ids built from the returned key (TYPE_n@AT,
 * IPS_n@PS) match the host's tree.
 */
using System.IO;
using System.Linq;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class ProcessManagerMilestoneTests
	{
		/// <summary>Opens the process manager on a new type "Deck" (linked to the status codes OPEN and INREVIEW) and expands it.</summary>
		private static AppServer OpenType(out int type)
		{
			// Each call builds its own host over the assembly holding PlanProcessManagerApplet,
			// with a writer that discards output, so assertions see only what Execute returns.
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			ApplicationType deck = new ApplicationType { ApplicationTypeName = "Deck" };
			deck.ApplicationTypeCategory.ApplicationTypeCategoryKey = 1;
			Assert.True(deck.Add().IsSuccess);
			// The key is read only after Add, and every tree node id used later is built from it.
			type = deck.ApplicationTypeKey;
			// Linking OPEN and INREVIEW to the type is what lets the milestone dialog accept them;
			// a code not linked, such as CLOSED, is refused as not a status code of the type.
			foreach (string code in new[] { "OPEN", "INREVIEW" })
			{
				StatusCode status = new StatusCode { Code = code };
				Assert.True(status.Add().IsSuccess);
				StatusCodeLink link = new StatusCodeLink();
				link.StatusCode.PrimaryKey = status.StatusCodeKey;
				link.PlanTypeKey.PrimaryKey = type;
				Assert.True(link.Add().IsSuccess);
			}
			// Nodes are expanded from the root down; the delete step in the first test reopens the
			// applet and repeats this sequence before it reaches a milestone node.
			host.Execute("open PlanProcessManagerApplet");
			host.Execute("expand trProcessManagerTree treeNodeApplicationTypes");
			host.Execute("expand trProcessManagerTree TYPE_" + type + "@AT");
			return host;
		}

		/// <summary>Creates a milestone under the type; returns what the save printed.</summary>
		private static string Create(AppServer host, int type, string code, int order)
		{
			// The output lines are joined into one string, so Assert.Contains on the result is a
			// substring match, while asserting on Execute's list directly matches a whole line.
			host.Execute("menu trProcessManagerTree IPS_" + type + "@PS OnCreateProcessState");
			host.Execute("set ebProcessState " + code);
			host.Execute("set ebDisplayOrder " + order);
			return string.Join("\n", host.Execute("do OnProcessStateSave"));
		}

		/// <summary>
		/// Asserts that the load by key succeeded, so calling this for a deleted key fails the test
		/// here instead of returning an empty object.
		/// </summary>
		private static ApplicationProcessState Milestone(int key)
		{
			ApplicationProcessState state = new ApplicationProcessState { ProcessStateKey = key };
			Assert.True(state.LoadByKey().IsSuccess);
			return state;
		}

		/// <summary>The number of milestones of a type.</summary>
		private static int Load(int type)
		{
			// Filtering is by the type key alone; Count is read only after Load fills the
			// collection.
			ApplicationProcessStateCollection states = new ApplicationProcessStateCollection { ApplicationType = type };
			states.Load();
			return states.Count;
		}

		[Fact]
		public void CreatesOpensUpdatesAndDeletesMilestones()
		{
			int type;
			AppServer host = OpenType(out type);
			// SUBMIT is entered by hand to set a description and pick OPEN through the status
			// popup; the assertions pin SUBMIT to node PS@2 and REVIEW to PS@3, and later steps
			// address SUBMIT as PS@2 and Milestone(2).
			host.Execute("menu trProcessManagerTree IPS_" + type + "@PS OnCreateProcessState");
			host.Execute("set ebProcessState SUBMIT");
			host.Execute("set ebDescription Submitted");
			host.Execute("popup ebApplicationStatus");
			host.Execute("row gStatusCodes OPEN");
			Assert.Contains("AddTreeNode trProcessManagerTree IPS_" + type + "@PS PS@2 \"SUBMIT\"", host.Execute("do OnProcessStateSave"));
			Assert.Contains("AddTreeNode trProcessManagerTree IPS_" + type + "@PS PS@3 \"REVIEW\"", Create(host, type, "REVIEW", 2));

			// The edit dialog shows OPEN, which proves the status picked while creating was saved.
			host.Execute("menu trProcessManagerTree PS@2 OnEditProcessState");
			Assert.Contains("ebApplicationStatus = OPEN", host.Execute("show"));
			host.Execute("set ebDescription Submitted online");
			host.Execute("popup ebApplicationStatus");
			host.Execute("row gStatusCodes INREVIEW");
			// REVIEW can be chosen as default next milestone only because it was created just
			// above.
			host.Execute("popup ebDefaultNextState");
			host.Execute("row gProcessStates REVIEW");
			// An edit save prints UpdateProcessState where a create save prints an AddTreeNode
			// line.
			Assert.Contains("CloseModalView UpdateProcessState", host.Execute("do OnProcessStateSave"));
			Assert.Equal("Submitted online", Milestone(2).Description);
			Assert.Equal("REVIEW", Milestone(2).DefaultNextState.Code);
			Assert.Equal("INREVIEW", Milestone(2).PlanApplicationStatus.Code);

			// Cancel prints only CloseModalView, and the description typed before it is not
			// stored.
			host.Execute("menu trProcessManagerTree PS@2 OnEditProcessState");
			host.Execute("set ebDescription Changed");
			Assert.Equal(new[] { "CloseModalView" }, host.Execute("do OnProcessStateCancel"));
			Assert.Equal("Submitted online", Milestone(2).Description);
			// An unchanged edit dialog still saves through the update path.
			host.Execute("menu trProcessManagerTree PS@2 OnEditProcessState");
			Assert.Contains("CloseModalView UpdateProcessState", host.Execute("do OnProcessStateSave"));

			host.Execute("open PlanProcessManagerApplet");
			host.Execute("expand trProcessManagerTree treeNodeApplicationTypes");
			host.Execute("expand trProcessManagerTree TYPE_" + type + "@AT");
			host.Execute("expand trProcessManagerTree IPS_" + type + "@PS");
			Assert.Contains("DeleteTreeNode trProcessManagerTree PS@2", string.Join("\n", host.Execute("menu trProcessManagerTree PS@2 OnDeleteProcessState")));
			// The delete removes the milestone row and leaves no constraint rows loaded for
			// ApplicationTypeKey 1 and milestone 2.
			Assert.True(new ApplicationProcessState { ProcessStateKey = 2 }.LoadByKey().IsNoDataFound);
			Assert.True(new ConstraintCollection { ApplicationTypeKey = 1, Milestone = 2 }.Load().IsNoDataFound);
			Assert.Empty(host.Execute("expand trProcessManagerTree treeNodeProcessStates"));
			// The milestone list node and treeNodeProcessStates each print this one line, so the
			// concatenated output is exactly two equal lines.
			string empty = "SwapView uccTypes Planning/PlanProcessManagerCheckTypeGridEmpty.ascx";
			Assert.Equal(new[] { empty, empty }, host.Execute("node trProcessManagerTree IPS_" + type + "@PS").Concat(host.Execute("node trProcessManagerTree treeNodeProcessStates")));
		}

		[Fact]
		public void RefusesADuplicateOrEmptyCodeAStatusOfAnotherTypeASecondInitialMilestoneAndDeletingADefaultNextMilestone()
		{
			int type;
			AppServer host = OpenType(out type);
			// SUBMIT becomes the type's initial milestone, which is why marking REVIEW initial is
			// refused below.
			host.Execute("menu trProcessManagerTree IPS_" + type + "@PS OnCreateProcessState");
			host.Execute("set ebProcessState SUBMIT");
			host.Execute("set cbInitialProcessState true");
			host.Execute("do OnProcessStateSave");

			// Lower-case submit is refused as existing, so the duplicate check ignores case while
			// the message echoes the code as typed.
			Assert.Contains("MessageBox: Milestone submit already exists.", Create(host, type, "submit", 2));
			Assert.Contains("Validation ebProcessState: A value is required.", Create(host, type, "", 2));
			// REVIEW is stored under ApplicationTypeKey 1 outside the dialog; the dialog's own
			// REVIEW save further down still succeeds.
			ApplicationProcessState other = new ApplicationProcessState { Code = "REVIEW" };
			other.ApplicationType.ApplicationTypeKey = 1;
			Assert.True(other.Add().IsSuccess);
			// A refused save leaves its dialog open, so these steps keep correcting the dialog
			// that Create left with an empty code.
			host.Execute("set ebProcessState REVIEW");
			host.Execute("set ebApplicationStatus CLOSED");
			Assert.Contains("Validation ebApplicationStatus: Status code CLOSED is not a status code of application type Deck.", host.Execute("do OnProcessStateSave"));
			host.Execute("set ebApplicationStatus INREVIEW");
			host.Execute("set cbInitialProcessState true");
			Assert.Contains("MessageBox: Application Type already has an Initial Milestone", host.Execute("do OnProcessStateSave"));
			host.Execute("set cbInitialProcessState false");
			// The default next milestone is typed into its box here instead of being picked
			// through the popup.
			host.Execute("set ebDefaultNextState SUBMIT");
			Assert.Contains("CloseModalView AddProcessState", host.Execute("do OnProcessStateSave"));
			Assert.Equal(2, Load(type));

			// SUBMIT is REVIEW's default next milestone, so its delete is refused and it still
			// loads afterwards.
			Assert.Contains("MessageBox: Milestone is being used as a default milestone.", host.Execute("menu trProcessManagerTree PS@2 OnDeleteProcessState"));
			Assert.True(Milestone(2).IsLoaded);
		}

		[Fact]
		public void ThePopupListsTheMilestonesOfATypeAndHandsBackTheRowPicked()
		{
			int type;
			AppServer host = OpenType(out type);
			// REVIEW (order 2) is created before SUBMIT (order 1) and so gets key 2, yet the popup
			// lists SUBMIT first: rows follow display order, not creation order.
			Create(host, type, "REVIEW", 2);
			Create(host, type, "SUBMIT", 1);
			// OTHER, stored under ApplicationTypeKey 1, is absent from the list asserted below.
			ApplicationProcessState other = new ApplicationProcessState { Code = "OTHER" };
			other.ApplicationType.ApplicationTypeKey = 1;
			Assert.True(other.Add().IsSuccess);

			PopupCallerApplet caller = PopupCallerApplet.Open(host, "Welririx.CDR.Planning.PlanProcessStatePopupApplet", true, type);
			// Grid rows are the show lines indented by two spaces; the text before the first colon
			// is the row key.
			Assert.Equal(new[] { "SUBMIT", "REVIEW" }, host.Execute("show").Where(l => l.StartsWith("  ")).Select(l => l.Trim().Split(':')[0]));
			host.Execute("row gProcessStates REVIEW");
			// Picking a row hands the grid state back to the caller: the selected key and the
			// selected row's cells, found by column binding.
			GridState picked = (GridState)caller.HandedBack[0];
			Assert.Equal("REVIEW", picked.SelectedKey);
			Assert.Equal("REVIEW", picked.SelectedRows[0].Cells.First(c => c.Column.Bind == "ApplicationProcessState.Code").Value);
			Assert.Equal(2, picked.SelectedRows[0].Cells.First(c => c.Column.Bind == "ApplicationProcessState.ProcessStateKey").Value);
		}

		[Fact]
		public void AChangedMilestoneConstraintIsSavedAndAppliedToTheLaterMilestones()
		{
			int type;
			AppServer host = OpenType(out type);
			Create(host, type, "SUBMIT", 1);
			Create(host, type, "REVIEW", 2);
			// Expanding SUBMIT (PS@2) makes its constraints node reachable; selecting it shows the
			// constraints grid.
			host.Execute("expand trProcessManagerTree IPS_" + type + "@PS");
			host.Execute("expand trProcessManagerTree PS@2");
			host.Execute("node trProcessManagerTree PSCS_" + type + "@2");
			// The edited row 1 is the Status constraint; no separate save is issued, yet the store
			// check below sees the change.
			host.Execute("edit gConstraintsGrid 1 gcSetting=Required");
			Assert.Contains("  1: gcConstraint=Status, gcConstraintKey=1, gcApplTypeKey=1, gcMilestoneKey=2, gcSetting=Required", host.Execute("show"));
			// Milestone 3 is REVIEW, the later milestone: its Status constraint is now Required
			// while Action keeps Default, so only the edited control is carried forward.
			ConstraintCollection later = new ConstraintCollection { ApplicationTypeKey = 1, Milestone = 3 };
			later.Load();
			Assert.Equal(CDRConstraintsEnum.Required, later.Cast<Constraint>().Single(c => c.ConstraintControlType == CDRConstraintControlEnum.Status).Setting);
			Assert.Equal(CDRConstraintsEnum.Default, later.Cast<Constraint>().Single(c => c.ConstraintControlType == CDRConstraintControlEnum.Action).Setting);

			// Type-level constraints are added and saved through the business object before the
			// type's constraints node is shown.
			ApplicationType deck = new ApplicationType { ApplicationTypeKey = type, ProcessCollectionsRecursively = true };
			deck.LoadByKey();
			deck.AddConstraints();
			Assert.True(deck.Update().IsSuccess);
			host.Execute("node trProcessManagerTree CSCAT_" + type + "@AT");
			// Row 6 of the type-level grid is the Contact constraint, and its row carries this
			// type's key.
			host.Execute("edit gConstraintsGrid 6 gcSetting=NotPresent");
			Assert.Contains("  6: gcConstraint=Contact, gcConstraintKey=18, gcApplTypeKey=" + type + ", gcMilestoneKey=1, gcSetting=NotPresent", host.Execute("show"));
		}
	}
}
