/*
 * Exercises the process manager grids for inspection, review and condition types, and the links
 * from inspection and review types to code violation groups. OpenDeck stores Deck with milestone
 * REVIEW and gives Deck an access group copied from a seeded source before opening the applet. The
 * tests then pick a tree node, send grid add, edit and delete commands, and read rows back through
 * Rows. Access groups named after each type code are checked with GroupOf, and formulas come from
 * event handlers stored by AddCalculation and chosen with PickFormula.
 */
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class ProcessManagerActivityTypeTests
	{
		/// <summary>The process manager over application type Deck (key 2), which has its access group, and its milestone REVIEW (key 2).</summary>
		private static AppServer OpenDeck()
		{
			// Deck and REVIEW must both be stored before the applet opens, since the tree node ids
			// used later carry their key 2.
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			ApplicationType deck = new ApplicationType { ApplicationTypeName = "Deck" };
			Assert.True(deck.Add().IsSuccess);
			ApplicationProcessState review = new ApplicationProcessState { Code = "REVIEW" };
			review.ApplicationType.ApplicationTypeKey = deck.ApplicationTypeKey;
			Assert.True(review.Add().IsSuccess);
			// the access group a type gets when it is created: a copy of the source group 2077
			// under CDR/Planning/Application Types (2178), from the seed
			int deckGroup = AddGroup("Deck", 2178, 2077);
			int last;
			// The copy must succeed before the applet opens. The tests later find per-type groups
			// below the Deck group by path.
			Assert.True(new AccessGroupCollection().CopyGroups(2077, deckGroup, out last).IsSuccess);
			host.Execute("open PlanProcessManagerApplet");
			return host;
		}

		private static int AddGroup(string name, int parent, int source)
		{
			AccessGroup group = new AccessGroup { AccessGroupName = name, SourceGroupKey = source };
			group.AccessGroupParent.AccessGroupKey = parent;
			// Passed in as 0; addAccessGrp writes the new group's key into it.
			int key = 0;
			Assert.True(group.addAccessGrp(ref key).IsSuccess);
			return key;
		}

		private static int GroupOf(string path)
		{
			Result result = Result.Success;
			// The path is relative to Deck's group. Callers pass the kind and type code, such as
			// Inspection/FOOTING, and treat 0 as absent.
			return ServerApplication.CurrentUser.GetGroupId("CDR/Planning/Application Types/Deck/" + path, ref result);
		}

		private static int AddCalculation(string name, string eventName)
		{
			Welririx.Core.EventHandler handler = new Welririx.Core.EventHandler { HandlerDisplayName = name, MethodName = name,
				ProductFamilyName = "CDR.Planning", BusinessObjectName = "PlanningApplication", EventName = eventName };
			Assert.True(handler.Add().IsSuccess);
			// Add fills HandlerKey, and that key is the row id the formula popup's CalcGrid uses.
			return handler.HandlerKey;
		}

		/// <summary>Picks a calculation in the formula popup that a picker of the grid opens.</summary>
		private static string PickFormula(AppServer host, string picker, int formula)
		{
			host.Execute("do " + picker);
			// The calculation's row is picked by its handler key, not its position.
			host.Execute("row CalcGrid " + formula);
			// Only OnNavSelect's output is returned, and it holds the SetControlValue that writes
			// the picked name into the grid cell.
			return string.Join("\n", host.Execute("do OnNavSelect"));
		}

		/// <summary>The rows of the grid shown, a line each.</summary>
		private static string[] Rows(AppServer host, string grid)
		{
			// Everything after the header line is taken, with indentation trimmed. Callers
			// therefore count on the grid being the last section shown.
			return host.Execute("show").SkipWhile(l => l != grid + ":").Skip(1).Select(l => l.Trim()).ToArray();
		}

		[Fact]
		public void InspectionTypesAreAddedWithTheirFormulaFeeAndAccessGroupChangedAndDeleted()
		{
			AppServer host = OpenDeck();
			int formula = AddCalculation("Has a foundation", "AddOnCondition");
			Welririx.CDR.FeeType entry = new Welririx.CDR.FeeType { FeeCode = "REINSP", FeeDescription = "Reinspection", CDRProductFamily = CDRProductFamily.Planning };
			Assert.True(entry.Add().IsSuccess);
			// The application type's fee points at the library entry, and its FeeTypeKey is the
			// row the fee popup lists.
			FeeType fee = new FeeType { FeeLibraryType = entry };
			fee.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(fee.Add().IsSuccess);
			host.Execute("node trProcessManagerTree ICAT_2@AT");

			// The condition and fee are picked before any row exists. The stored FOOTING row later
			// carries both, so they go to the next row added.
			Assert.Contains("SetControlValue gridInspectionTypes!gcCondition Has a foundation", PickFormula(host, "OnInspectionConditionRule", formula));
			host.Execute("do OnMaxInspFeePopup");
			host.Execute("row gFeeTypes " + fee.FeeTypeKey);
			host.Execute("add gridInspectionTypes gcType=FOOTING; gcDescription=Footing");
			host.Execute("add gridInspectionTypes gcType=FRAMING; gcDescription=Framing; gcProcessState=REVIEW");
			// FRAMING took key 3 after FOOTING's 2, and editing it must leave its access group in
			// place.
			host.Execute("edit gridInspectionTypes 3 gcDescription=Framing and sheathing");
			Assert.NotEqual(0, GroupOf("Inspection/FRAMING"));
			host.Execute("delete gridInspectionTypes 3");

			string[] rows = Rows(host, "gridInspectionTypes");
			Assert.Single(rows);
			// FOOTING was added without a milestone, so its process state is empty with key 0.
			Assert.StartsWith("2: gcKey=2, gcType=FOOTING, gcDescription=Footing, gcProcessState=, gcProcessStateKey=0, gcCondition=Has a foundation, gcConditionKey=" + formula, rows[0]);
			Assert.Contains("gcFeeCode=REINSP, gcMaxInspFee=Reinspection, gcFeeTypeKey=" + fee.FeeTypeKey, rows[0]);
			// FOOTING is on no milestone and FRAMING is gone, so REVIEW's inspection list is
			// empty.
			host.Execute("node trProcessManagerTree PSI_2@PS2");
			Assert.Empty(Rows(host, "gridInspectionTypes"));
			Assert.NotEqual(0, GroupOf("Inspection/FOOTING"));
			// Deleting FRAMING also removed its access group, while FOOTING's remains.
			Assert.Equal(0, GroupOf("Inspection/FRAMING"));
		}

		[Fact]
		public void ReviewTypesAreAddedWithTheirFormulaChangedAndDeleted()
		{
			AppServer host = OpenDeck();
			int formula = AddCalculation("Large deck", "AddOnCondition");
			host.Execute("node trProcessManagerTree PCAT_2@AT");

			Assert.Contains("SetControlValue gridReviewTypes!gcCondition Large deck", PickFormula(host, "OnReviewConditionRule", formula));
			host.Execute("add gridReviewTypes gcType=PLANS; gcDescription=Plans");
			host.Execute("add gridReviewTypes gcType=FIRE; gcDescription=Fire");
			// Changing the code of row 3 from FIRE to ZONING must rename its access group, since
			// ZONING is found below.
			host.Execute("edit gridReviewTypes 3 gcType=ZONING");
			host.Execute("delete gridReviewTypes 2");

			// Row 3 shows no condition, so the earlier pick did not reach this later-added row.
			Assert.Equal(new[] { "3: gcKey=3, gcType=ZONING, gcDescription=Fire, gcProcessState=, gcProcessStateKey=0, gcCondition=, gcConditionKey=0, gcAssignGroupFormula=, gcAssignGroupFormulaKey=0, gcEffectiveDate=, gcExpireDate=" },
				Rows(host, "gridReviewTypes"));
			Assert.NotEqual(0, GroupOf("Review/ZONING"));
			Assert.Equal(0, GroupOf("Review/PLANS"));
			host.Execute("node trProcessManagerTree PSR_2@2");
			// Adding from a milestone node ties the type to that milestone without typing it. It
			// shows as REVIEW, key 2.
			host.Execute("add gridReviewTypes gcType=SITE");
			host.Execute("node trProcessManagerTree PSR_2@2");
			Assert.Contains("gcType=SITE, gcDescription=, gcProcessState=REVIEW, gcProcessStateKey=2", Assert.Single(Rows(host, "gridReviewTypes")));
			host.Execute("node trProcessManagerTree PCAT_2@AT");
			// The type-level node lists both ZONING and SITE, whether or not they have a
			// milestone.
			Assert.Equal(2, Rows(host, "gridReviewTypes").Length);
		}

		[Fact]
		public void ConditionTypesAreAddedWithTheirFormulaChangedAndDeleted()
		{
			AppServer host = OpenDeck();
			int formula = AddCalculation("Corner lot", "AddOnCondition");
			host.Execute("node trProcessManagerTree CCAT_2@AT");

			Assert.Contains("SetControlValue gridConditionTypes!gcCondition Corner lot", PickFormula(host, "OnConditionFormulaRule", formula));
			host.Execute("add gridConditionTypes gcType=SETBACK; gcDescription=Setback");
			host.Execute("add gridConditionTypes gcType=HOURS; gcDescription=Hours; gcProcessState=REVIEW");
			host.Execute("edit gridConditionTypes 3 gcDescription=Quiet hours");
			host.Execute("delete gridConditionTypes 2");

			// HOURS was typed with milestone REVIEW, so the grid resolves it to process state key
			// 2.
			Assert.Equal(new[] { "3: gcKey=3, gcType=HOURS, gcDescription=Quiet hours, gcProcessState=REVIEW, gcProcessStateKey=2, gcCondition=, gcConditionKey=0, gcEffectiveDate=, gcExpireDate=" },
				Rows(host, "gridConditionTypes"));
			host.Execute("node trProcessManagerTree PSC_2@PS2");
			// REVIEW's condition list holds HOURS, the one condition type tied to it.
			Assert.Single(Rows(host, "gridConditionTypes"));
		}

		[Fact]
		public void AnEmptiedMilestoneBoxTakesTheTypeOffItsMilestone()
		{
			AppServer host = OpenDeck();
			// Each pair gives a tree node prefix and the middle of the grid id, so the same steps
			// run over all three kinds.
			foreach (string[] kind in new[] { new[] { "ICAT", "Inspection" }, new[] { "PCAT", "Review" }, new[] { "CCAT", "Condition" } })
			{
				host.Execute("node trProcessManagerTree " + kind[0] + "_2@AT");
				host.Execute("add grid" + kind[1] + "Types gcType=RAIL; gcProcessState=REVIEW");
				// Clearing the milestone text must also reset the stored key to 0, not keep
				// REVIEW's key.
				host.Execute("edit grid" + kind[1] + "Types 2 gcProcessState=");
				Assert.Contains("gcType=RAIL, gcDescription=, gcProcessState=, gcProcessStateKey=0", Assert.Single(Rows(host, "grid" + kind[1] + "Types")));
			}
		}

		[Fact]
		public void RefusesDuplicateTypesAndDeletingATypeInUse()
		{
			AppServer host = OpenDeck();
			host.Execute("node trProcessManagerTree ICAT_2@AT");
			host.Execute("add gridInspectionTypes gcType=FOOTING; gcDescription=Footing");
			host.Execute("add gridInspectionTypes gcType=FRAMING; gcDescription=Framing");
			// The duplicate check ignores case: footing is refused after FOOTING.
			Assert.Contains("MessageBox: Inspection type FOOTING with Application type Deck already exists.", host.Execute("add gridInspectionTypes gcType=footing"));
			// Editing another row to an existing code fails with a different message than adding
			// one.
			Assert.Contains("MessageBox: Inspection Type already exists", host.Execute("edit gridInspectionTypes 3 gcType=FOOTING"));
			host.Execute("add gridInspectionTypes gcType=RAIL; gcProcessState=REVIEW");
			// A code already tied to a milestone is refused again under that same milestone.
			Assert.Contains("MessageBox: Inspection type RAIL with Application type Deck already exists.", host.Execute("add gridInspectionTypes gcType=rail; gcProcessState=REVIEW"));
			host.Execute("node trProcessManagerTree PCAT_2@AT");
			host.Execute("add gridReviewTypes gcType=PLANS");
			Assert.Contains("MessageBox: Review type PLANS with Application type Deck already exists.", host.Execute("add gridReviewTypes gcType=PLANS"));
			// The refused PLANS add left no second row.
			Assert.Single(Rows(host, "gridReviewTypes"));

			host.Execute("node trProcessManagerTree CCAT_2@AT");
			host.Execute("add gridConditionTypes gcType=SETBACK");
			host.Execute("add gridConditionTypes gcType=HOURS");
			Assert.Contains("MessageBox: Condition type SETBACK with Application type Deck already exists.", host.Execute("add gridConditionTypes gcType=setback"));
			Assert.Contains("MessageBox: Condition Type already exists", host.Execute("edit gridConditionTypes 3 gcType=SETBACK"));
			Condition condition = new Condition();
			// A condition record pointing at key 2, SETBACK, makes that type count as in use.
			condition.ConditionType.ConditionTypeKey = 2;
			Assert.True(condition.Add().IsSuccess);
			Assert.Contains("MessageBox: SETBACK is In Use.", host.Execute("delete gridConditionTypes 2"));
			// The refused delete leaves both condition types.
			Assert.Equal(2, Rows(host, "gridConditionTypes").Length);
		}

		[Fact]
		public void CodeViolationGroupsKeepInspectionAndReviewTypesPickedInThePopup()
		{
			AppServer host = OpenDeck();
			Assert.True(new CodeViolationGroup { Code = "STRUCT" }.Add().IsSuccess);
			host.Execute("node trProcessManagerTree ICAT_2@AT");
			host.Execute("add gridInspectionTypes gcType=FOOTING");
			// OLD expired in 2020, so it serves as the expired case.
			host.Execute("add gridInspectionTypes gcType=OLD; gcExpireDate=2020-01-31");
			host.Execute("node trProcessManagerTree PCAT_2@AT");
			host.Execute("add gridReviewTypes gcType=PLANS");
			host.Execute("expand trProcessManagerTree GRP_2@AT");

			host.Execute("node trProcessManagerTree VCAT_2@AT");
			host.Execute("do CVInspTypePopup");
			// Picking row 2 of the popup writes FOOTING into the link grid's inspection type cell,
			// ready for the next add.
			Assert.Contains("SetControlValue grInspTypeCVGrps!gcInspType FOOTING", host.Execute("row gInspectionTypes 2"));
			host.Execute("add grInspTypeCVGrps gcCVGrp=STRUCT");
			host.Execute("edit grInspTypeCVGrps 1 gcExpDate=2030-12-31");
			// Dates are shown as month/day/year with a time part, whatever format was typed.
			Assert.Equal(new[] { "1: gcKey=1, gcInspType=FOOTING, gcCVGrp=STRUCT, gcEffDate=, gcExpDate=12/31/2030 00:00:00" }, Rows(host, "grInspTypeCVGrps"));

			host.Execute("node trProcessManagerTree RCAT_2@AT");
			host.Execute("do CVReviewTypePopup");
			// Row 2 is PLANS, the one review type added.
			host.Execute("row gReviewTypes 2");
			host.Execute("add grReviewTypeCVGrps gcCVGrp=STRUCT");
			host.Execute("edit grReviewTypeCVGrps 1 gcEffDate=2024-01-01");
			Assert.Equal(new[] { "1: gcKey=1, gcReviewType=PLANS, gcCVGrp=STRUCT, gcEffDate=01/01/2024 00:00:00, gcExpDate=" }, Rows(host, "grReviewTypeCVGrps"));
		}

		[Fact]
		public void RefusesLinksToUnknownGroupsExpiredTypesTwiceAndDeletingALinkedType()
		{
			AppServer host = OpenDeck();
			Assert.True(new CodeViolationGroup { Code = "STRUCT" }.Add().IsSuccess);
			host.Execute("node trProcessManagerTree ICAT_2@AT");
			host.Execute("add gridInspectionTypes gcType=FOOTING");
			host.Execute("add gridInspectionTypes gcType=OLD; gcExpireDate=2020-01-31");
			host.Execute("node trProcessManagerTree VCAT_2@AT");

			host.Execute("add grInspTypeCVGrps gcInspType=FOOTING; gcCVGrp=STRUCT");
			// The same inspection type and group pair cannot be linked twice.
			Assert.Contains("MessageBox: Unable to add Inspsection Type. The Inspection Type FOOTING already exist in Code Violation Group STRUCT.",
				host.Execute("add grInspTypeCVGrps gcInspType=FOOTING; gcCVGrp=STRUCT"));
			// An expired inspection type cannot be linked, even though it still exists under Deck.
			Assert.Contains("MessageBox: Unable to find OLD Inspection type in this Application type. Or Inspection Type is expired.",
				host.Execute("add grInspTypeCVGrps gcInspType=OLD; gcCVGrp=STRUCT"));
			Assert.Contains("MessageBox: Unable to find Code Violation Group NOPE.", host.Execute("add grInspTypeCVGrps gcInspType=FOOTING; gcCVGrp=NOPE"));
			// Only the first FOOTING to STRUCT link was stored.
			Assert.Single(Rows(host, "grInspTypeCVGrps"));

			host.Execute("node trProcessManagerTree ICAT_2@AT");
			// An inspection type with a code violation link cannot be deleted, and the message
			// counts its links.
			Assert.Contains("MessageBox: Inspection type FOOTING is linked to 1 code violation group(s). It cannot be deleted.", host.Execute("delete gridInspectionTypes 2"));
			Assert.Equal(2, Rows(host, "gridInspectionTypes").Length);
		}
	}
}
