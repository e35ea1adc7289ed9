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
		/// The process manager on application type Deck (2) with inspection type FOOTING, review type PLANS and
		/// hearing type Board (2 each), and the access groups under which their detail types get theirs.
		/// </summary>
		private static AppServer OpenDeck()
		{
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			ApplicationType deck = new ApplicationType { ApplicationTypeKey = 2, ApplicationTypeName = "Deck" };
			Assert.True(deck.Add().IsSuccess);
			InspectionType footing = new InspectionType { InspectionTypeKey = 2, Code = "FOOTING" };
			footing.ApplicationType.ApplicationTypeKey = 2;
			ReviewType plans = new ReviewType { ReviewTypeKey = 2, Code = "PLANS" };
			plans.ApplicationType.ApplicationTypeKey = 2;
			PlanHearingType board = new PlanHearingType { HearingTypeKey = 2, HearingType = "Board" };
			board.ApplicationType.ApplicationTypeKey = 2;
			Assert.True((footing.Add() + plans.Add() + board.Add()).IsSuccess);

			int type = Group(2178, "Deck");
			Group(type, "Application Detail");
			Group(Group(Group(type, "Inspection"), "FOOTING"), "Inspection Detail");
			Group(Group(Group(type, "Review"), "PLANS"), "Review Detail");
			Group(Group(Group(type, "Hearing"), "Board"), "Hearing Detail");
			host.Execute("open PlanProcessManagerApplet");
			return host;
		}

		/// <summary>Adds an access group (with its own access item) under another.</summary>
		private static int Group(int parent, string name)
		{
			AccessGroup group = new AccessGroup { AccessGroupName = name };
			group.AccessGroupParent.AccessGroupKey = parent;
			int accessId = 0;
			Assert.True(group.addAccessGrp(ref accessId).IsSuccess);
			return group.AccessGroupKey;
		}

		private static string Run(AppServer host, params string[] commands)
		{
			return string.Join("\n", commands.SelectMany(c => host.Execute(c)));
		}

		/// <summary>Creates a detail type of a kind in the editor opened: its description, its type (picked), a page made in the wizard.</summary>
		private static string Create(AppServer host, string kind, string pickType, string description, string page)
		{
			return Run(host, new[] { "do OnCreate" + kind + "DetailType", "set ebDescription " + description }
				.Concat(pickType.Split(';').Where(c => c.Length > 0))
				.Concat(new[] { "do OnPage", "do OnNext", "set ebClassName " + page, "do OnFinish", "do OnSaveDetailType", "do OnSaveDetailAccessGroup" }).ToArray());
		}

		private static int AccessId(string path)
		{
			Result result;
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
			host.Execute("node trProcessManagerTree " + kind.ToUpper() + "DETAILS_2@APPLICATIONTYPE");
			Create(host, kind, pickType, "Notes", "NotesPage");
			Assert.Contains("gridColumn2=Notes", Run(host, "show"));
			Assert.Contains("gridColumn4=CDR.PlanningApplication.NotesPage", Run(host, "show"));
			Assert.True(AccessId(accessPath + "Notes/Notes") > 0);

			Run(host, "do OnEdit" + kind + "DetailType 1", "set ebDescription Site notes", "do OnSaveDetailType");
			Assert.Contains("gridColumn2=Site notes", Run(host, "show"));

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

			Run(host, "do OnCreateInspectionDetailType", "set ebDescription Widths", "do OnPage", "set rbaPlanDetail1 3", "do OnNext");
			Assert.Contains("CloseModalView [CDR.PlanningApplication, FootingPage, 1]", Run(host, "row DetailTypeGrid 1", "do OnSelect"));
			Assert.Contains("DetailPageEditBox = CDR.PlanningApplication.FootingPage", Run(host, "show"));

			Run(host, "do OnPage", "set rbaPlanDetail1 2");
			Assert.Contains("SetControlValue ebClassName CDR.PlanningApplication.FootingPage", Run(host, "do OnNext"));
			Run(host, "do OnSave", "cancel");

			Run(host, "do OnPage", "set rbaPlanDetail1 4");
			Assert.Contains("MessageBox: Page is used by: \r\n\r\nInspection Type:\tFOOTING\r\nDetail Type:\tDepths\r\n", Run(host, "do OnNext"));
			Assert.Contains("DetailPageEditBox = CDR.PlanningApplication.FootingPage", Run(host, "show"));

			Run(host, "do OnRecordResultCancel", "do OnEditInspectionDetailType 1", "do OnPage", "set rbaPlanDetail1 4", "do OnNext");
			Assert.Contains("DetailPageEditBox = ", Run(host, "show").Split('\n'));
		}

		[Fact]
		public void RefusesANameTheAccessPathHoldsAndCancelsWithoutSaving()
		{
			AppServer host = OpenDeck();
			host.Execute("node trProcessManagerTree INSPECTIONDETAILS_2@APPLICATIONTYPE");
			Create(host, "Inspection", "set InspectionTypeEditBox F;row gInspectionTypes 2", "Depths", "FootingPage");

			Assert.Contains("Validation ebAccessGroupName: The access group name already exists for another inspection detail type for this inspection type.",
				Create(host, "Inspection", "set InspectionTypeEditBox F;row gInspectionTypes 2", "Depths", "OtherPage"));
			Assert.Equal(1, LoadCount());
			Assert.Contains("CloseModalView []", Run(host, "set ebAccessGroupName Depths again", "do OnSaveDetailAccessGroup"));
			Assert.True(AccessId("Inspection/FOOTING/Inspection Detail/Depths again/Depths again") > 0);

			Run(host, "do OnCreateInspectionDetailType", "set ebDescription Unsaved", "do OnRecordResultCancel");
			Assert.Equal(2, LoadCount());
		}

		private static int LoadCount()
		{
			InspectionDetailTypeCollection detailTypes = new InspectionDetailTypeCollection();
			detailTypes.Load();
			return detailTypes.Count;
		}
	}
}
