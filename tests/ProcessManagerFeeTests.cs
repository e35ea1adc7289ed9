/*
 * Tests the process manager's fee types for an application type: standard fees, deposits and
 * at-cost fees, fees on a milestone, the fee library popup, and fee groups. xUnit builds a new
 * instance for each test, so the constructor gives every test its own host, a Deck type and a
 * five-entry Planning fee library. Tests send command sequences through Run and read the fee grid
 * back with Grid. Row keys are parsed from the text before the colon of each grid line.
 */
using System.IO;
using System.Linq;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class ProcessManagerFeeTests
	{
		/// <summary>
		/// The host each test drives. It is built in the constructor and holds whatever tree node
		/// and dialog the previous command left open.
		/// </summary>
		private AppServer m_Host;
		private int m_Type;

		/// <summary>The process manager on an application type and a fee library of one fee of each class.</summary>
		public ProcessManagerFeeTests()
		{
			m_Host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			ApplicationType deck = new ApplicationType { ApplicationTypeName = "Deck" };
			deck.ApplicationTypeCategory.ApplicationTypeCategoryKey = 1;
			Assert.True(deck.Add().IsSuccess);
			m_Type = deck.ApplicationTypeKey;
			Library("PERMIT", "Permit fee", ApplicationFeeType.FlatFee, FeeTypeUsedFor.None);
			Library("PLANCHK", "Plan check fee", ApplicationFeeType.FlatFee, FeeTypeUsedFor.None);
			Library("DEPOSIT", "Initial deposit", ApplicationFeeType.InitialDeposit, FeeTypeUsedFor.None);
			Library("TOPUP", "Additional deposit", ApplicationFeeType.AdditionalDeposit, FeeTypeUsedFor.None);
			// The library entries are added in this order. Later tests pick PLANCHK as row 3 and
			// INSPHR as row 6 of the fee library popup.
			Library("INSPHR", "Inspection hours", ApplicationFeeType.AtCost, FeeTypeUsedFor.Inspection);
			m_Host.Execute("open PlanProcessManagerApplet");
		}

		private static void Library(string code, string description, ApplicationFeeType feeClass, FeeTypeUsedFor usedFor)
		{
			Assert.True(new Welririx.CDR.FeeType { FeeCode = code, FeeDescription = description, CDRProductFamily = CDRProductFamily.Planning, FeeClass = feeClass, UsedFor = usedFor }.Add().IsSuccess);
		}

		private string Run(params string[] commands)
		{
			// The commands run in the given order. All their output lines are joined, so a
			// sequence reads like one step.
			return string.Join("\n", commands.SelectMany(c => m_Host.Execute(c)));
		}

		private string[] Grid()
		{
			// Takes every line after the fee grid header, so it counts on that grid being the last
			// section shown.
			return m_Host.Execute("show").SkipWhile(l => l != "gridFeeTypes:").Skip(1).Select(l => l.Trim()).ToArray();
		}

		[Fact]
		public void AddsAStandardFeeWithAFormulaAndChangesIt()
		{
			Welririx.Core.EventHandler area = new Welririx.Core.EventHandler { HandlerDisplayName = "Area", MethodName = "Area", ProductFamilyName = "CDR.Planning", BusinessObjectName = "PlanningApplication", EventName = "CalcValue" };
			Assert.True(area.Add().IsSuccess);
			// Quantity is a typed decimal of 2 and value comes from the Area calculation, picked
			// in the calculation popup by its handler key.
			Run("node trProcessManagerTree REGULAR_" + m_Type + "@APPLICATIONTYPE", "do OnAddRegularFeeType", "set ebFeeCode PERMIT",
				"set ddbFeeQty QtyDecimalValue", "set ebQty 2", "set ddbFeeValue ValCalculationID", "popup ebValueCalcID", "row CalcGrid " + area.HandlerKey, "do OnNavSelect");
			Assert.Contains("CloseModalView SaveFeeType", Run("do OnSaveFeeType"));
			string[] rows = Grid();
			Assert.Single(rows);
			// The grid shows value 0 because the value is a formula, not a typed amount.
			Assert.EndsWith("gcFeeCode=PERMIT, gcDescription=Permit fee, gcFeeGroup=, gcProcess1=, gcQuantity=2, gcValue=0", rows[0]);
			// The row text begins with the fee type key before the first colon.
			string key = rows[0].Split(':')[0];
			FeeType fee = new FeeType { FeeTypeKey = int.Parse(key) };
			fee.Load();
			Assert.Equal("Area", fee.ValueFormula.HandlerDisplayName);

			// Editing reopens the same key, and setting the quantity mode again lets the new 3 be
			// typed.
			Run("do OnUpdateFeeType " + key, "set ddbFeeQty QtyDecimalValue", "set ebQty 3", "do OnSaveFeeType");
			Assert.EndsWith("gcQuantity=3, gcValue=0", Grid()[0]);
		}

		[Fact]
		public void AFeeTypedByItsDescriptionIsTakenFromThePlanningLibrary()
		{
			// A Building fee with the same description makes the lookup pick the Planning entry,
			// so SIGN, not BSIGN, is stored.
			Assert.True(new Welririx.CDR.FeeType { FeeCode = "BSIGN", FeeDescription = "Sign fee", CDRProductFamily = CDRProductFamily.Building, FeeClass = ApplicationFeeType.FlatFee }.Add().IsSuccess);
			Library("SIGN", "Sign fee", ApplicationFeeType.FlatFee, FeeTypeUsedFor.None);
			Run("node trProcessManagerTree REGULAR_" + m_Type + "@APPLICATIONTYPE", "do OnAddRegularFeeType", "set ebFeeDescription Sign fee", "do OnSaveFeeType");
			Assert.Contains("gcFeeCode=SIGN,", Grid().Single());
		}

		[Fact]
		public void AddsADepositOfEachKindAndAnAtCostFee()
		{
			Run("node trProcessManagerTree INITIALDEPOSIT_" + m_Type + "@APPLICATIONTYPE", "do OnAddInitialFeeType", "set ebFeeCode DEPOSIT",
				"set ddMinBalance QtyDecimalValue", "set ebMinBalance 100", "do OnSaveFeeType");
			Assert.Contains("gcFeeCode=DEPOSIT", Grid().Single());
			Run("node trProcessManagerTree ADDITIONALDEPOSIT_" + m_Type + "@APPLICATIONTYPE", "do OnAddAdditionalFeeType", "set ebFeeCode TOPUP",
				"set ddbFeeValue ValDecimalValue", "set ebValue 250", "do OnSaveFeeType");
			Assert.Contains("gcFeeCode=TOPUP", Grid().Single());
			Run("node trProcessManagerTree ATCOST_" + m_Type + "@APPLICATIONTYPE", "do OnAddAtCostFeeType", "popup ebFeeCode");
			// Picking INSPHR, which is flagged for inspections, swaps in the at-cost inspection
			// grid.
			Assert.Contains("SwapView uccSwapInspectionReview Planning/PlanFeeAtCostInspectionGrid.ascx", Run("row gFeeLibrary 6"));
			Run("do OnSaveFeeType");
			Assert.Contains("gcFeeCode=INSPHR", Grid().Single());
		}

		[Fact]
		public void AddsAFeeToAMilestone()
		{
			ApplicationProcessState review = new ApplicationProcessState { Code = "REVIEW" };
			review.ApplicationType.ApplicationTypeKey = m_Type;
			Assert.True(review.Add().IsSuccess);
			// A milestone node id joins the milestone key and the type key with an asterisk.
			Run("node trProcessManagerTree REGULAR_" + review.ProcessStateKey + "*" + m_Type + "@PROCESSSTATE", "do OnAddRegularFeeType", "set ebFeeCode PERMIT", "do OnSaveFeeType");
			Assert.EndsWith("gcFeeCode=PERMIT, gcDescription=Permit fee, gcFeeGroup=, gcQuantity=0, gcValue=0", Grid().Single());
			Run("node trProcessManagerTree REGULAR_" + m_Type + "@APPLICATIONTYPE");
			// A fee added on a milestone also shows at the type level, tagged with its milestone.
			Assert.Contains("gcProcess1=REVIEW", Grid().Single());

			Run("node trProcessManagerTree ATCOST_" + m_Type + "@APPLICATIONTYPE", "do OnAddAtCostFeeType", "popup ebFeeCode", "row gFeeLibrary 6", "do OnSaveFeeType",
				"node trProcessManagerTree ATCOST_" + review.ProcessStateKey + "*" + m_Type + "@PROCESSSTATE", "do OnAddAtCostFeeType", "popup ebFeeDescription", "set ebFeeDescription Insp");
			// The popup lists exactly one existing fee type matching Insp, the type-level INSPHR
			// added just before. Its key is taken from that row.
			Run("row gFeeTypes " + Grid("gFeeTypes").Single().Split(':')[0], "do OnSaveFeeType");
			Assert.Contains("gcFeeCode=INSPHR", Grid().Single());
			Run("node trProcessManagerTree ATCOST_" + m_Type + "@APPLICATIONTYPE");
			// After the milestone add the type level holds two at-cost rows, and the second is
			// tagged REVIEW.
			Assert.Contains("gcProcess1=REVIEW", Grid()[1]);
		}

		[Fact]
		public void TheFeeLibraryPopupListsTheFeesOfAClassNarrowedByWhatWasTyped()
		{
			Run("open FeeLibraryPopupApplet Planning FlatFee P P");
			// PERMIT and PLANCHK are the only flat fees in the library, and both are listed.
			Assert.Equal(2, Grid("gFeeLibrary").Length);
			Run("set ebFeeCode PL");
			// Typing PL narrows the list to PLANCHK, key 3.
			Assert.Equal(new[] { "3: gcFeeTypeKey=3, gcFeeCode=PLANCHK, gcFeeDescription=Plan check fee" }, Grid("gFeeLibrary"));
			Assert.Contains("CloseModalView True [3]", Run("row gFeeLibrary 3"));
		}

		private string[] Grid(string id)
		{
			// Unlike Grid(), it stops at the first line not indented by two spaces, so only the
			// named grid's rows are returned.
			return m_Host.Execute("show").SkipWhile(l => l != id + ":").Skip(1).TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToArray();
		}

		[Fact]
		public void RefusesADuplicateAFeeOfAnotherClassAndDeletingAFeeInUse()
		{
			Run("node trProcessManagerTree REGULAR_" + m_Type + "@APPLICATIONTYPE", "do OnAddRegularFeeType", "set ebFeeCode PERMIT", "do OnSaveFeeType",
				"do OnAddRegularFeeType", "set ebFeeCode PERMIT", "set ebFeeDescription Permit fee");
			// The duplicate check is on the description, and the message names it.
			Assert.Contains("MessageBox: Fee Type Permit fee already exists.", Run("do OnSaveFeeType"));
			// DEPOSIT belongs to another fee class, so a regular fee type refuses it.
			Assert.Contains("Validation ebFeeCode: The fee code is not a fee of this kind in the fee library.", Run("set ebFeeCode DEPOSIT", "do OnSaveFeeType"));
			Run("cancel");

			string key = Grid().Single().Split(':')[0];
			// A debited Fee on this fee type makes it count as in use.
			Assert.True(new Fee { FeeTypeKey = int.Parse(key), CDRProductFamily = CDRProductFamily.Planning }.Add().IsSuccess);
			Assert.Contains("MessageBox: The fee type is used by fees debited and cannot be deleted.", Run("delete gridFeeTypes " + key));
			Assert.Single(Grid());
		}

		[Fact]
		public void CreatesRenamesAndDeletesFeeGroupsButKeepsOneHoldingFees()
		{
			Run("menu trProcessManagerTree treeNodeFeeSchedules OnAddFeeGroup", "set ebFeeGroup RES", "do OnSaveFeeGroup");
			// Fee group names are compared without regard to case.
			Assert.Contains("MessageBox: Fee Group res already exists.", Run("menu trProcessManagerTree treeNodeFeeSchedules OnAddFeeGroup", "set ebFeeGroup res", "do OnSaveFeeGroup"));
			Assert.Contains("AddTreeNode trProcessManagerTree treeNodeFeeSchedules TMP@FS \"TMP\"", Run("set ebFeeGroup TMP", "do OnSaveFeeGroup"));
			Assert.Contains("AddTreeNode trProcessManagerTree treeNodeFeeSchedules TMP@FS \"TMP - Spare\"",
				Run("menu trProcessManagerTree TMP@FS OnUpdateFeeGroup", "set ebFeeGroupDescription Spare", "do OnSaveFeeGroup"));
			// A group with no fees is deleted and its node removed.
			Assert.Contains("DeleteTreeNode trProcessManagerTree TMP@FS", Run("menu trProcessManagerTree TMP@FS OnDeleteFeeGroup"));

			Run("node trProcessManagerTree REGULAR_" + m_Type + "@APPLICATIONTYPE", "do OnAddRegularFeeType", "set ebFeeCode PERMIT", "set ebFeeGroup RES", "do OnSaveFeeType");
			// RES now holds the PERMIT fee type, so its delete is refused.
			Assert.Contains("MessageBox: Remove the child nodes before deleting this fee group.", Run("menu trProcessManagerTree RES@FS OnDeleteFeeGroup"));
			// Expanding the schedules still lists RES, so the refused delete left the group in
			// place.
			Assert.Contains("AddTreeNode trProcessManagerTree treeNodeFeeSchedules RES@FS \"RES\"", Run("expand trProcessManagerTree treeNodeFeeSchedules"));
		}
	}
}
