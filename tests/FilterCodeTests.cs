/*
 * Tests the filter code manager and popup. The manager keeps filter groups under category roots
 * such as CAT_AWRoot, CAT_WORoot and CAT_RRRoot; a group node expands into code nodes, each
 * swapping in a grid that links the group to application types, work types, review types, review
 * results or work groups. Node ids join the group name and the root's suffix with '¯', so renaming
 * a group changes its node id. Rows reads one grid out of the show output, and CreateGroup returns
 * the save output listing the root's groups. The popup lists codes of one kind, narrowed to what
 * the application type's work groups allow.
 */
using System.IO;
using System.Linq;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class FilterCodeTests
	{
		private static AppServer NewHost()
		{
			return new AppServer(typeof(PlanFilterCodeTypeManagerApplet).Assembly, null, TextWriter.Null);
		}

		/// <summary>The rows of the grid shown, a line each.</summary>
		private static string[] Rows(AppServer host, string grid)
		{
			// Skips to the line "grid:" and takes the indented lines after it, trimmed, e.g. "
			// NEW: gcWorkType=NEW" becomes "NEW: gcWorkType=NEW".
			return host.Execute("show").SkipWhile(l => l != grid + ":").Skip(1).TakeWhile(l => l.StartsWith("  ")).Select(l => l.Trim()).ToArray();
		}

		private static void AddWorkType(string code)
		{
			// The description is the code in lower case, so NEW's description reads "new" in the
			// grids.
			Assert.True(new WorkType { Code = code, Description = code.ToLower() }.Add().IsSuccess);
		}

		/// <summary>Creates a group under a root of the manager's tree, and lists the root's groups.</summary>
		private static string CreateGroup(AppServer host, string root, string name)
		{
			host.Execute("menu trFilterGroupTree " + root + " OnCreateGroup");
			host.Execute("set ebGroupName " + name);
			return string.Join("\n", host.Execute("do OnCreateGroupSave"));
		}

		[Fact]
		public void ManagerCreatesAGroupLinksCodesRenamesAndDeletesIt()
		{
			AppServer host = NewHost();
			Assert.True(new ApplicationType { ApplicationTypeName = "Deck" }.Add().IsSuccess);
			AddWorkType("NEW");
			AddWorkType("DEMO");
			Assert.Contains("AddRootTreeNode trFilterGroupTree CAT_AWRoot \"Work Group\"", host.Execute("open PlanFilterCodeTypeManagerApplet"));

			Assert.Contains("AddTreeNode trFilterGroupTree CAT_AWRoot GROUP_Residential¯AW \"Residential\"", CreateGroup(host, "CAT_AWRoot", "Residential"));
			host.Execute("expand trFilterGroupTree GROUP_Residential¯AW");
			// Selecting the group's application-type code node swaps the application-type link
			// grid into the view.
			Assert.Contains("SwapView uccFilterCodeType Planning/PlanApplTypeGroupGrid.ascx", host.Execute("node trFilterGroupTree CODE_Residential¯ApplicationTypeAW"));
			host.Execute("add grApplTypeGroupLink gcApplType=Deck");
			// The link row is keyed by Deck's application type key, 2, and shows its empty
			// description.
			Assert.Equal(new[] { "2: gcKey=2, gcApplType=Deck, gcDescription=" }, Rows(host, "grApplTypeGroupLink"));

			host.Execute("node trFilterGroupTree CODE_Residential¯WorkTypeAW");
			host.Execute("add grWorkTypeGroupLink gcWorkType=NEW");
			host.Execute("add grWorkTypeGroupLink gcWorkType=DEMO");
			// Deleting the DEMO link leaves only NEW.
			host.Execute("delete grWorkTypeGroupLink DEMO");
			Assert.Equal(new[] { "NEW: gcWorkType=NEW, gcDescription=new" }, Rows(host, "grWorkTypeGroupLink"));

			host.Execute("menu trFilterGroupTree GROUP_Residential¯AW OnModifyGroup");
			host.Execute("set ebGroupName Houses");
			Assert.Contains("AddTreeNode trFilterGroupTree CAT_AWRoot GROUP_Houses¯AW \"Houses\"", host.Execute("do OnCreateGroupSave"));

			// Deleting asks OK_Cancel; yes removes the node, leaving the root with no groups, and
			// removes the group's work-type links.
			Assert.Contains("MessageBox OK_Cancel: Do you want to remove this group?", host.Execute("menu trFilterGroupTree GROUP_Houses¯AW OnDeleteGroup"));
			Assert.Contains("NoMoreTreeNodes trFilterGroupTree CAT_AWRoot", host.Execute("answer yes"));
			Assert.True(new WorkTypeGroupLinkCollection().Load().IsNoDataFound);
			Assert.Contains("CloseView", host.Execute("do OnFilterSetupClosed"));
		}

		[Fact]
		public void ManagerLinksTheTypesAndResultsPickedInPopups()
		{
			AppServer host = NewHost();
			ReviewType zoning = new ReviewType { Code = "ZONING", Description = "Zoning" };
			zoning.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(zoning.Add().IsSuccess);
			Assert.True(new ReviewResult { Code = "APPR", Description = "Approved" }.Add().IsSuccess);
			host.Execute("open PlanFilterCodeTypeManagerApplet");
			CreateGroup(host, "CAT_RRRoot", "Plans");
			host.Execute("expand trFilterGroupTree GROUP_Plans¯RR");

			host.Execute("node trFilterGroupTree CODE_Plans¯ReviewTypeRR");
			// Choosing a row in the review-type popup links the type at once, with no add command.
			host.Execute("do OnReviewTypePopup");
			host.Execute("row gReviewTypes " + zoning.ReviewTypeKey);
			Assert.Equal(new[] { zoning.ReviewTypeKey + ": gcKey=" + zoning.ReviewTypeKey + ", gcReviewType=ZONING, gcDescription=Zoning" }, Rows(host, "grReviewTypeGroupLink"));

			host.Execute("node trFilterGroupTree CODE_Plans¯ResultRR");
			// Typing a prefix and choosing a row fills the box with the full code APPR before the
			// add links it.
			host.Execute("set ebReviewResult A");
			Assert.Contains("SetControlValue ebReviewResult APPR", host.Execute("row gReviewResults APPR"));
			host.Execute("add grReviewResultGroupLink gcReviewResult=APPR");
			Assert.Equal(new[] { "APPR: gcReviewResult=APPR, gcDescription=Approved" }, Rows(host, "grReviewResultGroupLink"));
		}

		[Fact]
		public void ManagerRefusesMistakesInGroupsAndLinks()
		{
			AppServer host = NewHost();
			AddWorkType("NEW");
			host.Execute("open PlanFilterCodeTypeManagerApplet");
			CreateGroup(host, "CAT_AWRoot", "Residential");
			// Group names are compared without case across roots: "residential" under the
			// occupancy root is refused because Residential exists under the work root. A blank
			// name is then refused, and cancel closes the editor.
			Assert.Contains("Validation ebGroupName: Duplicate group name found.", CreateGroup(host, "CAT_WORoot", "residential"));
			host.Execute("set ebGroupName ");
			Assert.Contains("Validation ebGroupName: A value is required.", host.Execute("do OnCreateGroupSave"));
			host.Execute("cancel");

			host.Execute("expand trFilterGroupTree GROUP_Residential¯AW");
			host.Execute("node trFilterGroupTree CODE_Residential¯WorkTypeAW");
			host.Execute("add grWorkTypeGroupLink gcWorkType=NEW");
			// Link codes are also compared without case, and a code with no work type is refused.
			Assert.Contains("Validation grWorkTypeGroupLink!gcWorkType: Duplicate found.", host.Execute("add grWorkTypeGroupLink gcWorkType=new"));
			Assert.Contains("Validation grWorkTypeGroupLink!gcWorkType: Invalid work type.", host.Execute("add grWorkTypeGroupLink gcWorkType=BARN"));

			// an occupancy group takes work groups only, and a work group it takes is not deleted
			CreateGroup(host, "CAT_WORoot", "Houses");
			host.Execute("expand trFilterGroupTree GROUP_Houses¯WO");
			host.Execute("node trFilterGroupTree CODE_Houses¯WorkTypeWO");
			// An occupancy group (Houses) cannot be linked in this grid; only work groups are
			// accepted.
			Assert.Contains("Validation grApplWorkGroupLink!gcApplType: Enter an ApplicationType/WorkType group.", host.Execute("add grApplWorkGroupLink gcApplType=Houses"));
			host.Execute("set ebWorkGroup Res");
			// OnSelect with text in the box but no row chosen must not produce an error line.
			Assert.DoesNotContain(host.Execute("do OnSelect"), l => l.StartsWith("Error"));
			host.Execute("set ebWorkGroup Res");
			Assert.Contains("SetControlValue ebWorkGroup Residential", host.Execute("row gWorkGroups Residential"));
			host.Execute("add grApplWorkGroupLink gcApplType=Residential");
			// The link from Houses keeps Residential from being deleted; the refusal comes after
			// the confirmation is answered.
			host.Execute("menu trFilterGroupTree GROUP_Residential¯AW OnDeleteGroup");
			Assert.Contains("MessageBox: This group is being used by Work-Occupancy Type. Remove it before deleting this group.", host.Execute("answer yes"));
		}

		/// <summary>A work group that links application type Deck to work type NEW (and not to DEMO).</summary>
		private static void AddWorkGroup()
		{
			ApplicationType deck = new ApplicationType { ApplicationTypeName = "Deck" };
			Assert.True(deck.Add().IsSuccess);
			AddWorkType("NEW");
			AddWorkType("DEMO");
			// The group is made of the application-work kind so its links are read as a work
			// group.
			FilterGroup group = new FilterGroup { Name = "Residential", GroupType = CDRFilterCodeGroupType.FilterCodeApplWork };
			Assert.True(group.Add().IsSuccess);
			ApplTypeGroupLink type = new ApplTypeGroupLink();
			type.FilterGroup.FilterGroupKey = group.FilterGroupKey;
			type.ApplicationType.ApplicationTypeKey = deck.ApplicationTypeKey;
			Assert.True(type.Add().IsSuccess);
			WorkTypeGroupLink work = new WorkTypeGroupLink();
			work.FilterGroup.FilterGroupKey = group.FilterGroupKey;
			work.WorkType.Code = "NEW";
			Assert.True(work.Add().IsSuccess);
		}

		[Fact]
		public void PopupPicksACodeTheGroupsAllow()
		{
			AppServer host = NewHost();
			AddWorkGroup();
			// The popup takes a code kind, an application type name and a third empty argument;
			// Deck's group allows only NEW, so DEMO is left out.
			Assert.Contains("OpenModalWindow Planning/PlanFilterWorkTypePopup.aspx \"Work Types\"", host.Execute("open PlanFilterCodePopupApplet WorkType Deck \"\""));
			Assert.Equal(new[] { "NEW: gcCode=NEW, gcDescription=new, gcEffectiveDate=, gcExpireDate=" }, Rows(host, "gFilterCodePopup"));
			Assert.Contains("CloseModalView [NEW, , 1]", host.Execute("row gFilterCodePopup NEW"));

			// without a group of the application type, every code is offered
			host.Execute("open PlanFilterCodePopupApplet WorkType \"\" \"\"");
			Assert.Equal(2, Rows(host, "gFilterCodePopup").Length);
		}

		[Fact]
		public void PopupMaintainsCodesAndNarrowsTheList()
		{
			AppServer host = NewHost();
			host.Execute("open PlanFilterCodePopupApplet WorkType \"\" \"\"");
			// Cell values are given as name=value pairs separated by "; ".
			host.Execute("add gFilterCodePopup gcCode=NEW; gcDescription=New building; gcEffectiveDate=2020-01-01; gcExpireDate=2099-12-31");
			host.Execute("add gFilterCodePopup gcCode=DEMO; gcDescription=Demolition; gcEffectiveDate=2020-01-01; gcExpireDate=2099-12-31");
			Assert.Contains("Validation gFilterCodePopup!gcCode: Enter a code.", host.Execute("add gFilterCodePopup gcCode=; gcDescription=None; gcEffectiveDate=2020-01-01; gcExpireDate=2099-12-31"));
			// "new" differs from NEW only in case and passes validation, but the store refuses it
			// as an existing key.
			Assert.Contains("Result: Error 2601: A WorkType with this key already exists.", host.Execute("add gFilterCodePopup gcCode=new; gcDescription=Again; gcEffectiveDate=2020-01-01; gcExpireDate=2099-12-31"));

			// OnSearch with "build" keeps only descriptions containing it, so "New building" stays
			// and "Demolition" goes; OnClear then lets the search list both.
			host.Execute("set ebDesc build");
			host.Execute("do OnSearch");
			Assert.Equal(new[] { "NEW" }, Rows(host, "gFilterCodePopup").Select(r => r.Split(':')[0]));
			host.Execute("do OnClear");
			host.Execute("do OnSearch");
			Assert.Equal(2, Rows(host, "gFilterCodePopup").Length);

			host.Execute("edit gFilterCodePopup NEW gcDescription=New house");
			host.Execute("delete gFilterCodePopup DEMO");
			// Stored dates come back in month/day/year form with a time.
			Assert.Equal(new[] { "NEW: gcCode=NEW, gcDescription=New house, gcEffectiveDate=01/01/2020 00:00:00, gcExpireDate=12/31/2099 00:00:00" }, Rows(host, "gFilterCodePopup"));

			// a date left blank is no date
			host.Execute("edit gFilterCodePopup NEW gcExpireDate=");
			host.Execute("add gFilterCodePopup gcCode=SHED; gcDescription=Shed");
			host.Execute("do OnSearch");
			Assert.Equal(new[] { "SHED: gcCode=SHED, gcDescription=Shed, gcEffectiveDate=, gcExpireDate=", "NEW: gcCode=NEW, gcDescription=New house, gcEffectiveDate=01/01/2020 00:00:00, gcExpireDate=" }, Rows(host, "gFilterCodePopup"));
		}
	}
}
