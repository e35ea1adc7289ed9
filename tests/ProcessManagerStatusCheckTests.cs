/*
 * Tests the status check tab of the process manager. OpenStatusChecks seeds two application types
 * and every record a check can point at, then selects the status check node of milestone PERMIT.
 * AddCheck opens the modal status check page and picks a check type; each test then fills that
 * type's grid, saves, and reads rows back either from the show output through Rows or from the
 * store by key. Saved checks take keys in the order they are saved, which is how the tests address
 * them afterwards (2, 3, 4, 5).
 */
using System.IO;
using System.Linq;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class ProcessManagerStatusCheckTests
	{
		/// <summary>
		/// The process manager on the status checks of milestone PERMIT (2) of application type Deck (2),
		/// whose inspection types are FRAME (2) and FINAL (3), fee type BLD (3), condition type SETBACK (3),
		/// review type ZONING (2) and hearing type PC (2); application type Shed (3) has condition type
		/// SETBACK too (2). Inspection result PASS, calculation "Plans approved" (2), case statuses OPEN, HOLD.
		/// </summary>
		private static AppServer OpenStatusChecks()
		{
			// Each call builds a separate host whose writer discards output, so only Execute's
			// returned lines are checked.
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			// Deck is added before Shed, and the keys 2 and 3 used for these types below follow
			// that order.
			foreach (string name in new[] { "Deck", "Shed" })
			{
				ApplicationType type = new ApplicationType { ApplicationTypeName = name };
				type.ApplicationTypeCategory.ApplicationTypeCategoryKey = 1;
				Assert.True(type.Add().IsSuccess);
			}
			// PERMIT belongs to Deck; its status check node is PSSTACHK_2, selected at the end.
			ApplicationProcessState milestone = new ApplicationProcessState { Code = "PERMIT" };
			milestone.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(milestone.Add().IsSuccess);
			// Each inspection type gets a fixed key and its code in lower case as description,
			// which is why the grid rows show gcDescription=frame and final.
			foreach (var added in new[] { new { Key = 2, Code = "FRAME" }, new { Key = 3, Code = "FINAL" } })
			{
				InspectionType inspection = new InspectionType { InspectionTypeKey = added.Key, Code = added.Code, Description = added.Code.ToLower() };
				inspection.ApplicationType.ApplicationTypeKey = 2;
				Assert.True(inspection.Add().IsSuccess);
			}
			// Checks later type pass in lower case and the grid shows PASS, so the result lookup
			// ignores case.
			Assert.True(new InspectionResult { Code = "PASS" }.Add().IsSuccess);
			// The library fee entry is a different class from the planning FeeType that ties it to
			// Deck, hence the fully qualified name.
			Welririx.CDR.FeeType entry = new Welririx.CDR.FeeType { FeeTypeKey = 2, FeeCode = "BLD", FeeDescription = "Building fee" };
			Assert.True(entry.Add().IsSuccess);
			FeeType fee = new FeeType { FeeLibraryType = entry };
			fee.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(fee.Add().IsSuccess);
			foreach (int applicationType in new[] { 2, 3 })
			{
				// The key is 5 minus the type key: Deck (2) gets SETBACK key 3 and Shed (3) gets
				// key 2, so a lookup that finds key 3 proves it searched Deck's condition types.
				ConditionType condition = new ConditionType { ConditionTypeKey = 5 - applicationType, Code = "SETBACK", Description = "Setback" };
				condition.ApplicationType.ApplicationTypeKey = applicationType;
				Assert.True(condition.Add().IsSuccess);
			}
			ReviewType review = new ReviewType { ReviewTypeKey = 2, Code = "ZONING", Description = "Zoning" };
			review.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(review.Add().IsSuccess);
			PlanHearingType hearing = new PlanHearingType { HearingTypeKey = 2, HearingType = "PC", Description = "Planning commission" };
			hearing.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(hearing.Add().IsSuccess);
			// Registers the handler named Plans approved for the CheckFormula event of
			// PlanningApplication; formula checks, whether picked from the popup or typed, resolve
			// to this handler.
			Assert.True(new Welririx.Core.EventHandler { HandlerDisplayName = "Plans approved", ProductFamilyName = "CDR.Planning", BusinessObjectName = "PlanningApplication", EventName = "CheckFormula" }.Add().IsSuccess);
			// Case statuses come from the code enforcement StatusCode class; only OPEN and HOLD
			// exist, so CLOSED is refused in the open case grid.
			foreach (string status in new[] { "OPEN", "HOLD" })
				Assert.True(new Welririx.CDR.CodeEnforcement.StatusCode { Code = status }.Add().IsSuccess);

			host.Execute("open PlanProcessManagerApplet");
			// Asserting the swapped view fails setup early if the milestone's status check node is
			// missing.
			Assert.Contains("SwapView uccTypes Planning/PlanProcessManagerTabStatusCheck.ascx", host.Execute("node trProcessManagerTree PSSTACHK_2"));
			return host;
		}

		/// <summary>The rows of the grid shown, a line each.</summary>
		private static string[] Rows(AppServer host, string grid)
		{
			// Skips to the header line "grid:", then takes the indented lines that follow until
			// the first unindented one; for "gX:", "  1: a", "  2: b", "x:" it returns "1: a" and
			// "2: b". When the header is not shown, nothing is returned.
			return host.Execute("show").SkipWhile(l => l != grid + ":").Skip(1).TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToArray();
		}

		/// <summary>Opens the status check page and chooses a check type.</summary>
		private static void AddCheck(AppServer host, string checkType)
		{
			// The OpenModalWindow line confirms the page opened before the check type is set.
			Assert.Contains("OpenModalWindow Planning/PlanProcessManagerStatusCheck.aspx \"Status Check\"", host.Execute("do OnPlanStatusCheckAdd"));
			host.Execute("set ddbStatusChecks " + checkType);
		}

		[Fact]
		public void AddsChangesAndDeletesTheStatusChecksOfAMilestone()
		{
			AppServer host = OpenStatusChecks();
			// Picking inspection type 2 (FRAME) in the popup fills the next added row, so that row
			// gets FRAME with result PASS, while the second row names FINAL directly and has no
			// result.
			AddCheck(host, "Check Type Inspection");
			host.Execute("do OnPlanningProcessStateCheckTypesPopup");
			host.Execute("row gInspectionTypes 2");
			host.Execute("add gCheckTypeInspection gcInspectionResult=pass");
			host.Execute("add gCheckTypeInspection gcInspectionType=final");
			host.Execute("do OnProcessStateStatusCheckSave");

			// Fee row 3 is picked in the popup and the row is added with no typed values.
			AddCheck(host, "Check Type Fee");
			host.Execute("do OnFeeTypePopup");
			host.Execute("row gFeeTypes 3");
			host.Execute("add gCheckTypeFee");
			host.Execute("do OnProcessStateStatusCheckSave");

			// The formula is picked from CalcGrid row 2 and confirmed with OnNavSelect.
			AddCheck(host, "Formula");
			host.Execute("popup ebPlanCheckFormula");
			host.Execute("row CalcGrid 2");
			host.Execute("do OnNavSelect");
			host.Execute("do OnProcessStateStatusCheckSave");

			AddCheck(host, "Check Type Open Case");
			host.Execute("do OnCaseStatusCodePopup");
			host.Execute("row gSearchResults OPEN");
			host.Execute("add gOpenCheckTypeStatus");
			host.Execute("do OnProcessStateStatusCheckSave");
			// Four checks saved in order get keys 2 to 5; only the Formula check shows a formula
			// name.
			Assert.Equal(new[] { "2: gcKey=2, gcCheckType=CheckTypeInspection, gcFormula=, gcAddedBy=admin", "3: gcKey=3, gcCheckType=CheckTypeFee, gcFormula=, gcAddedBy=admin",
				"4: gcKey=4, gcCheckType=Formula, gcFormula=Plans approved, gcAddedBy=admin", "5: gcKey=5, gcCheckType=CheckTypeOpenCase, gcFormula=, gcAddedBy=admin" }, Rows(host, "gPlanStatusChecks"));

			// Selecting check 2 reloads its inspection rows; codes typed in lower case come back
			// upper case.
			host.Execute("row gPlanStatusChecks 2");
			Assert.Equal(new[] { "1: gcInspectionTypeKey=2, gcKey=1, gcInspectionType=FRAME, gcDescription=frame, gcInspectionResult=PASS", "2: gcInspectionTypeKey=3, gcKey=2, gcInspectionType=FINAL, gcDescription=final, gcInspectionResult=" },
				Rows(host, "gCheckTypeInspection"));
			// FINAL gets result PASS and FRAME's row is deleted, so after the save exactly one
			// item, FINAL/PASS, remains.
			host.Execute("edit gCheckTypeInspection 2 gcInspectionResult=PASS");
			host.Execute("delete gCheckTypeInspection 1");
			host.Execute("do OnProcessStateStatusCheckSave");
			ProcessStateStatusCheck inspectionCheck = new ProcessStateStatusCheck { ProcessStateStatusCheckKey = 2 };
			Assert.True(inspectionCheck.LoadByKey().IsSuccess);
			ProcessStateInspectionStatusCheck kept = inspectionCheck.ProcessStateInspStatusChecks.Cast<ProcessStateInspectionStatusCheck>().Single();
			Assert.Equal("FINAL/PASS", kept.InspectionType.Code + "/" + kept.InspectionResult.Code);
			// The fee check's item still loads here, in contrast to after the delete below.
			Assert.True(new ProcessStateFeeStatusCheck { ProcessStateFeeStatusCheckKey = 1 }.LoadByKey().IsSuccess);

			// Deleting a check from the grid takes effect without a save, and its fee item goes
			// with it.
			host.Execute("delete gPlanStatusChecks 3");
			Assert.Equal(3, Rows(host, "gPlanStatusChecks").Length);
			Assert.True(new ProcessStateStatusCheck { ProcessStateStatusCheckKey = 3 }.LoadByKey().IsNoDataFound);
			Assert.True(new ProcessStateFeeStatusCheck { ProcessStateFeeStatusCheckKey = 1 }.LoadByKey().IsNoDataFound);
		}

		[Fact]
		public void ConditionReviewHearingAndTypedFormulaChecksFindTheirTypesInTheApplicationType()
		{
			AppServer host = OpenStatusChecks();
			AddCheck(host, "Check Type Condition Released");
			// The condition check type swaps this control into the page.
			Assert.Contains("uccCheckTypeGridSwap: Planning/PlanProcessManagerStatusCheckConditionUnapproved.ascx", host.Execute("show"));
			// Lower-case setback resolves to key 3, Deck's SETBACK rather than Shed's key 2.
			host.Execute("add gCheckTypeCond gcConditionType=setback");
			Assert.Equal(new[] { "1: gcConditionTypeKey=3, gcKey=1, gcConditionType=SETBACK, gcDescription=Setback" }, Rows(host, "gCheckTypeCond"));
			host.Execute("do OnProcessStateStatusCheckSave");

			AddCheck(host, "Check Type Review");
			host.Execute("add gCheckTypeReview gcReviewType=ZONING");
			host.Execute("do OnProcessStateStatusCheckSave");

			// As with inspections, the hearing type picked in the popup fills the added row, which
			// starts without a result.
			AddCheck(host, "Check Type Hearing");
			host.Execute("do OnPlanningProcessStateCheckTypesPopup");
			host.Execute("row gHearingTypes 2");
			host.Execute("add gdCheckHearing");
			Assert.Equal(new[] { "1: gcKey=1, gcHearingType=PC, gcHearingTypeDesc=Planning commission, gcHearingResult=" }, Rows(host, "gdCheckHearing"));
			host.Execute("do OnProcessStateStatusCheckSave");
			// GRANTED is added only after the hearing check is saved, so the edit below sets a
			// result that did not exist earlier.
			Assert.True(new PlanHearingResult { Code = "GRANTED" }.Add().IsSuccess);
			// Check 4 is the hearing check; after saving, its row is keyed 2 rather than the 1
			// shown before the save.
			host.Execute("row gPlanStatusChecks 4");
			host.Execute("edit gdCheckHearing 2 gcHearingResult=GRANTED");
			Assert.Equal(new[] { "2: gcKey=2, gcHearingType=PC, gcHearingTypeDesc=Planning commission, gcHearingResult=GRANTED" }, Rows(host, "gdCheckHearing"));
			host.Execute("do OnProcessStateStatusCheckSave");

			AddCheck(host, "Formula");
			// A typed formula name in lower case is matched to the Plans approved handler, whose
			// HandlerKey 2 is checked below.
			host.Execute("set ebPlanCheckFormula plans approved");
			host.Execute("do OnProcessStateStatusCheckSave");

			// Checks 2 to 5 are the condition, review, hearing and formula checks in the order
			// they were saved.
			Assert.Equal(3, Loaded<ProcessStateConditionStatusCheck>(new ProcessStateConditionStatusCheckCollection { ProcessStateStatusCheck = 2 }).ConditionType.ConditionTypeKey);
			Assert.Equal(2, Loaded<ProcessStateReviewStatusCheck>(new ProcessStateReviewStatusCheckCollection { ProcessStateStatusCheck = 3 }).ReviewType.ReviewTypeKey);
			Assert.Equal(2, Loaded<ProcessStateHearingStatusCheck>(new ProcessStateHearingStatusCheckCollection { ProcessStateStatusCheck = 4 }).HearingType.HearingTypeKey);
			ProcessStateStatusCheck formula = new ProcessStateStatusCheck { ProcessStateStatusCheckKey = 5 };
			formula.LoadByKey();
			Assert.Equal(PlanningProcessStateCheckType.Formula + "/2", formula.CheckType + "/" + formula.CheckFormula.HandlerKey);
		}

		/// <summary>The only item check a collection loads.</summary>
		private static T Loaded<T>(System.Collections.IEnumerable checks)
		{
			((Welririx.Core.Business.IReadOnlyComponent)checks).Load();
			// The collection is loaded through IReadOnlyComponent since the parameter is only
			// IEnumerable; Single fails the test if the load yields zero or several items.
			return checks.Cast<T>().Single();
		}

		[Fact]
		public void RefusesMistakesAndOffersNoCodeEnforcementCheck()
		{
			AppServer host = OpenStatusChecks();
			// Opening the page removes the APINTERDIVISIONVALUE entry from the drop-down, and
			// setting it afterwards is rejected.
			Assert.Contains("RemoveDropDownSelection ddbStatusChecks APINTERDIVISIONVALUE", host.Execute("do OnPlanStatusCheckAdd"));
			Assert.Contains("Error: APINTERDIVISIONVALUE is not offered in ddbStatusChecks.", host.Execute("set ddbStatusChecks APINTERDIVISIONVALUE"));

			host.Execute("set ddbStatusChecks Check Type Condition Required");
			host.Execute("add gCheckTypeCond gcConditionType=SETBACK");
			// The same code in another case counts as an existing check, and FENCE is not a
			// condition type of Deck; neither refused row is added.
			Assert.Contains("Validation gCheckTypeCond!gcConditionType: Found existing Condition Type check", host.Execute("add gCheckTypeCond gcConditionType=setback"));
			Assert.Contains("Validation gCheckTypeCond!gcConditionType: Invalid value for Condition Type", host.Execute("add gCheckTypeCond gcConditionType=FENCE"));
			Assert.Single(Rows(host, "gCheckTypeCond"));

			host.Execute("set ddbStatusChecks Check Type Hearing");
			// A row with a result but no hearing type is refused.
			Assert.Contains("Validation gdCheckHearing!gcHearingType: Invalid value for hearing type.", host.Execute("add gdCheckHearing gcHearingResult=APPROVED"));
			host.Execute("set ddbStatusChecks Check Type Fee");
			Assert.Contains("Validation gCheckTypeFee!gcFeeCode: Invalid value for Fee Type", host.Execute("add gCheckTypeFee gcFeeCode=XYZ"));
			host.Execute("set ddbStatusChecks Check Type Open Case");
			// CLOSED is not a seeded case status, so the open case grid stays empty.
			Assert.Contains("Validation gOpenCheckTypeStatus!gcStatus: Invalid value for Status Code", host.Execute("add gOpenCheckTypeStatus gcStatus=CLOSED"));
			Assert.Empty(Rows(host, "gOpenCheckTypeStatus"));
		}
	}
}
