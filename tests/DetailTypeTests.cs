/*
 * Exercises the detail-type editors of the plan process manager for each kind (application,
 * inspection, review, hearing) on the Deck type built by OpenDeck. Create chains one whole
 * creation: open the editor, set a description, pick a type through a search box and grid, make a
 * new page class in the wizard, save the detail type, then save its access group. Run executes
 * several commands and joins all their output into one string. Access items are checked by the
 * current user's access id for a path under TypePath; the tests expect a positive id while the
 * item exists and 0 once it is gone.
 */
using System.IO;
using System.Linq;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class DetailTypeTests
	{
		private const string TypePath = "CDR/Planning/Application Types/Deck/";

		/// <summary>
		/// The process manager on application type Deck (2), made through it with inspection type FOOTING, review type PLANS and
		/// hearing type Board (2 each), whose access groups come from the seed's; and Deck's milestone SITEPLAN.
		/// </summary>
		private static AppServer OpenDeck()
		{
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			Run(host, "open PlanProcessManagerApplet", "menu trProcessManagerTree treeNodeApplicationTypes OnCreateApplicationType",
				"set ebApplicationType Deck", "do OnSaveApplicationType", "node trProcessManagerTree ICAT_2@AT", "add gridInspectionTypes gcType=FOOTING",
				"node trProcessManagerTree PCAT_2@AT", "add gridReviewTypes gcType=PLANS", "node trProcessManagerTree HCAT_2@AT",
				"do OnAddHearingType", "set ebHearingType Board", "set ebName Board", "do OnSaveHearingType");
			ApplicationProcessState sitePlan = new ApplicationProcessState { Code = "SITEPLAN" };
			sitePlan.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(sitePlan.Add().IsSuccess);
			return host;
		}

		private static string Run(AppServer host, params string[] commands)
		{
			// SelectMany keeps each command's lines in order, so a message from any step of a
			// chain can be found.
			return string.Join("\n", commands.SelectMany(c => host.Execute(c)));
		}

		/// <summary>Creates a detail type of a kind in the editor opened: its description, its type (picked), a page made in the wizard.</summary>
		private static string Create(AppServer host, string kind, string pickType, string description, string page)
		{
			// pickType holds commands split on ';', with empty pieces dropped, so "" picks nothing
			// (as the Application kind needs) and "set InspectionTypeEditBox F;row
			// gInspectionTypes 2" runs two commands.
			return Run(host, new[] { "do OnCreate" + kind + "DetailType", "set ebDescription " + description }
				.Concat(pickType.Split(';').Where(c => c.Length > 0))
				.Concat(new[] { "do OnPage", "do OnNext", "set ebClassName " + page, "do OnFinish", "do OnSaveDetailType", "do OnSaveDetailAccessGroup" }).ToArray());
		}

		private static int AccessId(string path)
		{
			Result result;
			// Only the id is used; the lookup's Result is discarded.
			return ServerApplication.CurrentUser.GetAccessId((object)(TypePath + path), out result);
		}

		[Theory]
		[InlineData("Application", "", "gridApplicationDetails", "Application Detail/")]
		[InlineData("Inspection", "set InspectionTypeEditBox F;row gInspectionTypes 2", "gridInspectionDetails", "Inspection/FOOTING/Inspection Detail/")]
		[InlineData("Review", "set ReviewTypeEditBox P;row gReviewTypes 2", "gridReviewDetails", "Review/PLANS/Review Detail/")]
		[InlineData("Hearing", "set HearingTypeEditBox B;row gHearingTypes 2", "gridHearingDetails", "Hearing/Board/Hearing Detail/")]
		public void CreatesChangesAndDeletesADetailType(string kind, string pickType, string grid, string accessPath)
		{
			AppServer host = OpenDeck();
			// The node id is built from the kind, e.g. "Inspection" gives
			// INSPECTIONDETAILS_2@APPLICATIONTYPE.
			host.Execute("node trProcessManagerTree " + kind.ToUpper() + "DETAILS_2@APPLICATIONTYPE");
			// Saving with no description is refused, and OnRecordResultCancel closes the unsaved
			// editor before the real Create.
			Assert.Contains("Validation ebDescription: A value is required.", Run(host, "do OnCreate" + kind + "DetailType", "do OnSaveDetailType", "do OnRecordResultCancel"));
			Create(host, kind, pickType, "Notes", "NotesPage");
			Assert.Contains("gridColumn2=Notes", Run(host, "show"));
			// The page made in the wizard is stored as its class name prefixed with
			// CDR.PlanningApplication.
			Assert.Contains("gridColumn4=CDR.PlanningApplication.NotesPage", Run(host, "show"));
			// The description appears twice in the path, e.g. "Inspection/FOOTING/Inspection
			// Detail/Notes/Notes" under TypePath.
			Assert.True(AccessId(accessPath + "Notes/Notes") > 0);

			Run(host, "do OnEdit" + kind + "DetailType 1", "set ebDescription Site notes", "do OnSaveDetailType");
			Assert.Contains("gridColumn2=Site notes", Run(host, "show"));

			// Deleting row 1 removes the detail type and its access item, whose id then reads 0.
			Run(host, "delete " + grid + " 1");
			Assert.DoesNotContain("1: gridColumn1=1", Run(host, "show"));
			Assert.Equal(0, AccessId(accessPath + "Notes/Notes"));
		}

		[Fact]
		public void TheWizardMakesEditsChoosesAndDetachesAPage()
		{
			AppServer host = OpenDeck();
			host.Execute("node trProcessManagerTree INSPECTIONDETAILS_2@APPLICATIONTYPE");
			Create(host, "Inspection", "set InspectionTypeEditBox F;row gInspectionTypes 2", "Depths", "FootingPage");

			// Wizard option 3 chooses an existing page: selecting row 1 of DetailTypeGrid hands
			// back the page made for Depths.
			Run(host, "do OnCreateInspectionDetailType", "set ebDescription Widths", "do OnPage", "set rbaPlanDetail1 3", "do OnNext");
			Assert.Contains("CloseModalView [CDR.PlanningApplication, FootingPage, 1]", Run(host, "row DetailTypeGrid 1", "do OnSelect"));
			Assert.Contains("DetailPageEditBox = CDR.PlanningApplication.FootingPage", Run(host, "show"));

			// Option 2 with a page already chosen fills the class-name box with that page's class.
			Run(host, "do OnPage", "set rbaPlanDetail1 2");
			Assert.Contains("SetControlValue ebClassName CDR.PlanningApplication.FootingPage", Run(host, "do OnNext"));
			Run(host, "do OnSave", "cancel");

			// Option 4 detaches the page; while another detail type (Depths) uses it, the wizard
			// lists the users and leaves the page box unchanged.
			Run(host, "do OnPage", "set rbaPlanDetail1 4");
			Assert.Contains("MessageBox: Page is used by: \r\n\r\nInspection Type:\tFOOTING\r\nDetail Type:\tDepths\r\n", Run(host, "do OnNext"));
			Assert.Contains("DetailPageEditBox = CDR.PlanningApplication.FootingPage", Run(host, "show"));

			// On Depths itself, option 4 clears the page box; the output is split so the exact
			// line "DetailPageEditBox = " is matched, not a longer one.
			Run(host, "do OnRecordResultCancel", "do OnEditInspectionDetailType 1", "do OnPage", "set rbaPlanDetail1 4", "do OnNext");
			Assert.Contains("DetailPageEditBox = ", Run(host, "show").Split('\n'));
		}

		[Fact]
		public void RefusesANameTheAccessPathHoldsAndCancelsWithoutSaving()
		{
			AppServer host = OpenDeck();
			host.Execute("node trProcessManagerTree INSPECTIONDETAILS_2@APPLICATIONTYPE");
			Create(host, "Inspection", "set InspectionTypeEditBox F;row gInspectionTypes 2", "Depths", "FootingPage");

			// A second Depths under FOOTING is refused at the access-group step, and the count
			// staying 1 shows the detail type is not stored until a group name is accepted.
			Assert.Contains("Validation ebAccessGroupName: The access group name already exists for another inspection detail type for this inspection type.",
				Create(host, "Inspection", "set InspectionTypeEditBox F;row gInspectionTypes 2", "Depths", "OtherPage"));
			Assert.Equal(1, LoadCount());
			// Once the group name changes, the save goes through and the new name appears twice in
			// the access path.
			Assert.Contains("CloseModalView []", Run(host, "set ebAccessGroupName Depths again", "do OnSaveDetailAccessGroup"));
			Assert.True(AccessId("Inspection/FOOTING/Inspection Detail/Depths again/Depths again") > 0);

			// Creating from the expanded type opens PlanInspectionDetailApplet; cancelling it
			// unsaved leaves the count at 2.
			Assert.Contains("Open PlanInspectionDetailApplet", Run(host, "expand trProcessManagerTree TYPE_2@AT", "do OnCreateInspectionDetailType"));
			Run(host, "set ebDescription Unsaved", "do OnRecordResultCancel");
			Assert.Equal(2, LoadCount());
		}

		[Fact]
		public void ApplicationDetailTypesKeepTheirMilestoneShowInTheirPopupAndRefuseAGroupNameTwice()
		{
			AppServer host = OpenDeck();
			host.Execute("node trProcessManagerTree APPLICATIONDETAILS_2@APPLICATIONTYPE");
			Create(host, "Application", "set ebProcessState S;row gProcessStates SITEPLAN", "Notes", "NotesPage");
			// A new application detail editor, opened after Notes was made with milestone
			// SITEPLAN, is expected to report SITEPLAN as its milestone in show.
			Assert.Contains("ApplicationDetailType.AddOnProcessState.Code=SITEPLAN", Run(host, "do OnCreateApplicationDetailType", "do OnTest", "show"));
			// Reusing the description Notes is refused at the access-group step for the same
			// application type.
			Assert.Contains("Validation ebAccessGroupName: The access group name already exists for another application detail type for this application type.",
				Run(host, "cancel", "set ebDescription Notes", "do OnSaveDetailType", "do OnSaveDetailAccessGroup"));
		}

		[Fact]
		public void TheHearingEditorsMilestoneBoxKeepsTheDetailTypeEdited()
		{
			AppServer host = OpenDeck();
			host.Execute("node trProcessManagerTree HEARINGDETAILS_2@APPLICATIONTYPE");
			Create(host, "Hearing", "set HearingTypeEditBox B;row gHearingTypes 2", "First", "FirstPage");
			Create(host, "Hearing", "set HearingTypeEditBox B;row gHearingTypes 2", "Second", "SecondPage");
			// Editing row 1 and setting its milestone through the search box must save onto that
			// detail type, so the stored descriptions are Remarks and Second.
			Run(host, "do OnEditHearingDetailType 1", "set ebDescription Remarks", "set ebProcessState S", "row gProcessStates SITEPLAN", "do OnSaveDetailType");
			HearingDetailTypeCollection detailTypes = new HearingDetailTypeCollection();
			detailTypes.Load();
			Assert.Equal(new[] { "Remarks", "Second" }, detailTypes.Cast<HearingDetailType>().Select(d => d.Description));
		}

		[Fact]
		public void DeletingADetailTypeLeavesTheItemsOfAnother()
		{
			AppServer host = OpenDeck();
			AccessItem add = new AccessItem { AccessName = "Add" };
			add.AccessGroup.AccessGroupKey = 2076;
			// An extra access item named Add is added directly; after the second detail type is
			// deleted the test expects it still under First's path while Second's own item is
			// gone.
			Assert.True(add.Add().IsSuccess);
			host.Execute("node trProcessManagerTree APPLICATIONDETAILS_2@APPLICATIONTYPE");
			Create(host, "Application", "", "First", "FirstPage");
			Create(host, "Application", "", "Second", "SecondPage");
			Run(host, "delete gridApplicationDetails 2");
			Assert.True(AccessId("Application Detail/First/Add") > 0);
			Assert.Equal(0, AccessId("Application Detail/Second/Second"));
		}

		/// <summary>
		/// Counts every inspection detail type in the store, not only those of Deck.
		/// </summary>
		private static int LoadCount()
		{
			InspectionDetailTypeCollection detailTypes = new InspectionDetailTypeCollection();
			detailTypes.Load();
			return detailTypes.Count;
		}
	}
}
