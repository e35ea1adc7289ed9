using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	/// <summary>Opens a popup as the Planning applets do, and keeps what it hands back.</summary>
	public class PopupCallerApplet : VisualApplet
	{
		/// <summary>
		/// Set by InitView, because the host creates the instance. It holds the caller opened last.
		/// </summary>
		internal static PopupCallerApplet Current;
		internal object[] HandedBack;

		public override Result InitView()
		{
			Current = this;
			return Result.Success;
		}

		internal static PopupCallerApplet Open(AppServer host, string moniker, params object[] args)
		{
			host.Execute("open PopupCallerApplet");
			// The callback keeps whatever array the popup hands back when a row is picked.
			Current.CallChildApplet(moniker, val => { Current.HandedBack = val; return Result.Success; }, args);
			return Current;
		}
	}

	public class TypePopupTests
	{
		private static AppServer NewHost()
		{
			return new AppServer(typeof(PlanInspectionTypePopupApplet).Assembly, null, TextWriter.Null);
		}

		/// <summary>The rows of the grid shown, a line each.</summary>
		private static string[] Rows(AppServer host, string grid)
		{
			// Every line after the grid header counts as a row, so the grid must be shown last.
			return host.Execute("show").SkipWhile(l => l != grid + ":").Skip(1).Select(l => l.Trim()).ToArray();
		}

		/// <summary>The value of a cell of the picked row, found by the bind of its column.</summary>
		private static object Cell(GridState state, string bind)
		{
			// First throws if no column has that bind.
			return state.SelectedRows[0].Cells.First(c => c.Column.Bind == bind).Value;
		}

		private static int AddInspectionType(string code, int applicationType, int milestone)
		{
			InspectionType type = new InspectionType { Code = code, Description = code.ToLower() };
			type.ApplicationType.ApplicationTypeKey = applicationType;
			type.AddOnProcessState.ProcessStateKey = milestone;
			Assert.True(type.Add().IsSuccess);
			return type.InspectionTypeKey;
		}

		[Fact]
		public void InspectionTypesOfTheTypeAndMilestoneAreSearchedAndPicked()
		{
			AppServer host = NewHost();
			AddInspectionType("FINAL", 2, 10);
			int footing = AddInspectionType("FOOTING", 2, 11);
			AddInspectionType("ROOF", 3, 10);

			// Without a milestone, the types of every milestone for application type 2 are listed.
			// ROOF belongs to type 3.
			Assert.Contains("OpenModalWindow Planning/PlanInspectionTypePopup.aspx \"Search\"", host.Execute("open PlanInspectionTypePopupApplet true 2"));
			Assert.Equal(new[] { "2: InspectionType.Code=FINAL, InspectionType.Description=final, InspectionType.InspectionTypeKey=2",
				"3: InspectionType.Code=FOOTING, InspectionType.Description=footing, InspectionType.InspectionTypeKey=3" }, Rows(host, "gInspectionTypes"));
			host.Execute("set ebCode fo");
			Assert.Single(Rows(host, "gInspectionTypes"));
			// FINAL was filtered out by "fo", so picking it does nothing and nothing closes.
			Assert.Empty(host.Execute("row gInspectionTypes 2"));
			Assert.Equal(new[] { "CloseView" }, host.Execute("cancel"));
			host.Execute("open PlanInspectionTypePopupApplet true 4");
			Assert.Empty(Rows(host, "gInspectionTypes"));
			host.Execute("cancel");

			// The third argument narrows the list to milestone 11, which leaves FOOTING.
			PopupCallerApplet caller = PopupCallerApplet.Open(host, "Welririx.CDR.Planning.PlanInspectionTypePopupApplet", true, 2, 11);
			Assert.Single(Rows(host, "gInspectionTypes"));
			host.Execute("row gInspectionTypes " + footing);
			// The popup hands back a single grid state for the picked row.
			GridState state = (GridState)caller.HandedBack.Single();
			Assert.Equal(footing, (int)state.SelectedKey);
			Assert.Equal("FOOTING", Cell(state, "InspectionType.Code"));
			Assert.Equal(footing, Cell(state, "InspectionType.InspectionTypeKey"));
		}

		[Fact]
		public void ReviewTypesOfTheTypeArePickedAndThoseOfEveryTypeForTheReservedType()
		{
			AppServer host = NewHost();
			foreach (var added in new[] { new { Code = "PLAN", Type = 2 }, new { Code = "FIRE", Type = 2 }, new { Code = "ZONING", Type = 3 } })
			{
				ReviewType type = new ReviewType { Code = added.Code };
				type.ApplicationType.ApplicationTypeKey = added.Type;
				Assert.True(type.Add().IsSuccess);
			}

			// Type 1 lists the review types of every application type.
			host.Execute("open PlanReviewTypePopupApplet true 1");
			Assert.Equal(3, Rows(host, "gReviewTypes").Length);

			PopupCallerApplet caller = PopupCallerApplet.Open(host, "Welririx.CDR.Planning.PlanReviewTypePopupApplet", true, 2);
			host.Execute("set ebCode f");
			// Description stays empty because it was never set.
			Assert.Equal(new[] { "3: ReviewType.Code=FIRE, ReviewType.Description=, ReviewType.ReviewTypeKey=3" }, Rows(host, "gReviewTypes"));
			Assert.Equal(new[] { "CloseModalView True [3]" }, host.Execute("row gReviewTypes 3"));
			Assert.Equal("FIRE", Cell((GridState)caller.HandedBack[0], "ReviewType.Code"));
		}

		[Fact]
		public void ConditionTypesOfTheTypeArePickedByTheColumnIdsOfTheirBinds()
		{
			AppServer host = NewHost();
			foreach (var added in new[] { new { Code = "SETBACK", Type = 2 }, new { Code = "HOURS", Type = 3 } })
			{
				ConditionType type = new ConditionType { Code = added.Code };
				type.ApplicationType.ApplicationTypeKey = added.Type;
				Assert.True(type.Add().IsSuccess);
			}

			PopupCallerApplet caller = PopupCallerApplet.Open(host, "Welririx.CDR.Planning.PlanConditionTypePopupApplet", true, 3);
			Assert.Equal(new[] { "3: ConditionType.Code=HOURS, ConditionType.Description=, ConditionType.ConditionTypeKey=3" }, Rows(host, "gConditionTypes"));
			host.Execute("row gConditionTypes 3");
			GridState state = (GridState)caller.HandedBack[0];
			// the status check reads the code by the column's id
			Assert.Equal("HOURS", state.SelectedRows[0].Cells[state.Columns.FindIndex(c => c.ID == "ConditionType.Code")].Value);
			Assert.Equal(3, (int)state.SelectedKey);
		}

		[Fact]
		public void HearingTypesAreSearchedByTheDescriptionGivenAndPicked()
		{
			AppServer host = NewHost();
			foreach (var added in new[] { new { Code = "PC", Name = "Planning commission", Type = 2, Milestone = 10 },
				new { Code = "CC", Name = "City council", Type = 2, Milestone = 10 }, new { Code = "PB", Name = "Planning board", Type = 3, Milestone = 10 },
				new { Code = "PX", Name = "Planning extra", Type = 2, Milestone = 11 } })
			{
				PlanHearingType type = new PlanHearingType { HearingType = added.Code, Description = added.Name };
				type.ApplicationType.ApplicationTypeKey = added.Type;
				type.AddOnProcessState.ProcessStateKey = added.Milestone;
				Assert.True(type.Add().IsSuccess);
			}

			// This popup takes the application type before the flag.
			host.Execute("open PlanningHearingTypePopupApplet 2 true");
			Assert.Equal(3, Rows(host, "gHearingTypes").Length);

			// Description "Planning", type 2 and milestone 10 leave only PC. PB is type 3 and PX
			// is milestone 11.
			PopupCallerApplet caller = PopupCallerApplet.Open(host, "Welririx.CDR.Planning.PlanningHearingTypePopupApplet", "Planning", 2, 10);
			Assert.Equal(new[] { "2: gcHearingType=PC, DESCRIPT=Planning commission, gcHearingTypeKey=2" }, Rows(host, "gHearingTypes"));
			// Clearing the description keeps the type and milestone filters, so PC and CC remain.
			host.Execute("set ebDescription ");
			Assert.Equal(2, Rows(host, "gHearingTypes").Length);
			host.Execute("row gHearingTypes 3");
			GridState state = (GridState)caller.HandedBack[0];
			Assert.Equal(3, (int)state.SelectedKey);
			Assert.Equal("City council", state.SelectedRows[0].Cells["DESCRIPT"].Value);
		}

		[Fact]
		public void FeeTypesOfTheFeeTypesApplicationTypeAreSearchedByDescriptionAndPicked()
		{
			AppServer host = NewHost();
			foreach (var added in new[] { new { Code = "BLD", Name = "Building fee", Type = 2 }, new { Code = "DEP", Name = "Deposit", Type = 2 },
				new { Code = "BLX", Name = "Building extra", Type = 3 } })
			{
				// The fully qualified name picks the fee library entry. The bare FeeType is the
				// per-type one that refers to it.
				Welririx.CDR.FeeType entry = new Welririx.CDR.FeeType { FeeCode = added.Code, FeeDescription = added.Name };
				Assert.True(entry.Add().IsSuccess);
				FeeType fee = new FeeType { FeeLibraryType = entry };
				fee.ApplicationType.ApplicationTypeKey = added.Type;
				Assert.True(fee.Add().IsSuccess);
			}

			host.Execute("open PlanFeeDescPopupApplet true 2");
			Assert.Equal(new[] { "3: gcFeeTypeKey=3, gcFeeCode=BLD, gcFeeDescription=Building fee", "5: gcFeeTypeKey=5, gcFeeCode=DEP, gcFeeDescription=Deposit" },
				Rows(host, "gFeeTypes"));

			// The fee type passed in seeds the search. "dep" matches Deposit regardless of case.
			FeeType asked = new FeeType { FeeDescription = "dep" };
			asked.ApplicationType.ApplicationTypeKey = 2;
			PopupCallerApplet caller = PopupCallerApplet.Open(host, FeeDescPopupMoniker, asked);
			Assert.Single(Rows(host, "gFeeTypes"));
			host.Execute("row gFeeTypes 5");
			GridState state = (GridState)caller.HandedBack[0];
			// The description is the third cell.
			Assert.Equal("Deposit", state.SelectedRows[0].Cells[2].Value);
			Assert.Equal("DEP", Cell(state, "FeeType.FeeLibraryType.FeeCode"));
			Assert.Equal(5, Cell(state, "FeeType.FeeTypeKey"));
		}

		/// <summary>
		/// Taken from the applet so the moniker follows any rename.
		/// </summary>
		private const string FeeDescPopupMoniker = PlanFeeDescPopupApplet.MonikerName;
	}
}
