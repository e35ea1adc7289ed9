/*
 * Drives the process manager's hearing-type template end to end and checks both the screen output
 * and the stored records. Each test builds a host over the applet's assembly, stores application
 * type Deck with milestone REVIEW, then opens Deck's hearing list through the tree. The tests send
 * text commands to the host and match the returned lines as text. Saves are checked against
 * PlanHearingType rows loaded by key, and against the access groups that saving and deleting a
 * hearing type create or remove under Deck/Hearing.
 */
using System.IO;
using Welririx.Core;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class HearingTemplateTests
	{
		/// <summary>
		/// The hearing access group the first test builds by hand. Each saved hearing type is
		/// expected to get a child group named after its code under it, and GroupId looks that
		/// group up by path.
		/// </summary>
		private const string DeckHearing = "CDR/Planning/Application Types/Deck/Hearing";

		/// <summary>The process manager on application type Deck (2) with milestone REVIEW (2), its hearing types listed.</summary>
		private static AppServer OpenHearings()
		{
			// A null second argument and TextWriter.Null give a host whose own writing goes
			// nowhere, so only what Execute returns is checked.
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			ApplicationType deck = new ApplicationType { ApplicationTypeName = "Deck" };
			Assert.True(deck.Add().IsSuccess);
			ApplicationProcessState review = new ApplicationProcessState { Code = "REVIEW" };
			review.ApplicationType.ApplicationTypeKey = deck.ApplicationTypeKey;
			Assert.True(review.Add().IsSuccess);
			host.Execute("open PlanProcessManagerApplet");
			// The node id hard-codes key 2, so it selects Deck's hearing list only if the new Deck
			// type was stored under that key.
			host.Execute("node trProcessManagerTree HCAT_2@AT");
			return host;
		}

		/// <summary>Types a hearing type and its name into the open template and saves it.</summary>
		private static string Save(AppServer host, string type, string name)
		{
			host.Execute("set ebHearingType " + type);
			host.Execute("set ebName " + name);
			// Execute's lines are joined with newlines so callers can search the whole save
			// response with one Assert.Contains.
			return string.Join("\n", host.Execute("do OnSaveHearingType"));
		}

		private static string Show(AppServer host)
		{
			return string.Join("\n", host.Execute("show"));
		}

		private static int GroupId(string path)
		{
			Result result = Result.Success;
			// The tests treat a returned 0 as "no group at this path".
			return ServerApplication.CurrentUser.GetGroupId(path, ref result);
		}

		[Fact]
		public void AddsChangesAndDeletesHearingTypesWithTheirAccessGroups()
		{
			AppServer host = OpenHearings();
			// The loop walks down one level per name. Deck is added under 2178 and addAccessGrp
			// overwrites group with Deck's new key. Hearing is then added under Deck. After the
			// loop, group is Hearing's key, which matches the DeckHearing path.
			int group = 2178; // CDR/Planning/Application Types, from the seed
			foreach (string name in new[] { "Deck", "Hearing" })
			{
				AccessGroup child = new AccessGroup { AccessGroupName = name };
				child.AccessGroupParent.AccessGroupKey = group;
				child.addAccessGrp(ref group);
			}
			AccessItem hearing = new AccessItem { AccessName = "Hearing" };
			hearing.AccessGroup.AccessGroupKey = group;
			hearing.Add();
			new Welririx.Core.EventHandler { HandlerKey = 2, HandlerDisplayName = "Large deck", ProductFamilyName = "CDR.Planning", BusinessObjectName = "PlanningApplication", EventName = "AddOnCondition" }.Add();

			// The formula is picked before the hearing type fields are typed. Save must keep it,
			// which is why handler key 2 is checked on the loaded PUB record.
			host.Execute("do OnAddHearingType");
			host.Execute("do OnConditionFormulaPopup");
			host.Execute("row CalcGrid 2");
			Assert.Contains("SetControlValue ebCondFormula Large deck", host.Execute("do OnNavSelect"));
			Assert.Contains("CloseModalView True [2, 1]", Save(host, "PUB", "Public hearing"));
			Assert.Contains("2: gcKey=2, gcHearingType=PUB, gcDescription=Public hearing, gcAddOnState=, ", Show(host));
			PlanHearingType pub = new PlanHearingType { HearingTypeKey = 2 };
			pub.LoadByKey();
			Assert.Equal(2, pub.AddOnConditionFormula.HandlerKey);
			// Saving PUB must have created PUB's own access group below Deck/Hearing.
			Assert.NotEqual(0, GroupId(DeckHearing + "/PUB"));

			// Moving to the REVIEW milestone's node lists only hearing types on that milestone, so
			// PUB, added at the type level, must not show.
			host.Execute("node trProcessManagerTree PSH_2@PS2");
			host.Execute("do OnAddHearingTypeFromPS");
			// Adding from a milestone fills in the milestone and locks it, so the new type is
			// always tied to REVIEW.
			Assert.Contains("ebAddOnState = REVIEW (disabled)", Show(host));
			host.Execute("set ebCondFormula Large deck");
			Assert.Contains("CloseModalView True [2, 2]", Save(host, "ADM", "Administrative hearing"));
			PlanHearingType adm = new PlanHearingType { HearingTypeKey = 3 };
			adm.LoadByKey();
			Assert.Equal(2, adm.AddOnConditionFormula.HandlerKey);
			Assert.Contains("3: gcKey=3, gcHearingType=ADM, gcDescription=Administrative hearing", Show(host));
			Assert.DoesNotContain("PUB", Show(host));

			// In edit mode the type code is locked, so only the name can change. Key 3 stays ADM
			// with a new description.
			host.Execute("do OnEditHearingTypeFromPS 3");
			Assert.Contains("ebHearingType = ADM (disabled)", Show(host));
			host.Execute("set ebName Hearing officer");
			host.Execute("do OnSaveHearingType");
			Assert.Contains("3: gcKey=3, gcHearingType=ADM, gcDescription=Hearing officer", Show(host));

			host.Execute("delete gdHearingTypeList 3");
			Assert.DoesNotContain("gcKey=3", Show(host));
			// Deleting the row removes the stored record and also PUB's sibling access group ADM.
			Assert.True(new PlanHearingType { HearingTypeKey = 3 }.LoadByKey().IsNoDataFound);
			Assert.Equal(0, GroupId(DeckHearing + "/ADM"));
			// Going back to the type-level node shows PUB is untouched by the milestone-level
			// delete.
			host.Execute("node trProcessManagerTree HCAT_2@AT");
			Assert.Contains("2: gcKey=2, gcHearingType=PUB", Show(host));
		}

		[Fact]
		public void RefusesTheSameTypeAndNameAndKeepsAHearingTypeThatHasDetails()
		{
			AppServer host = OpenHearings();
			host.Execute("do OnAddHearingType");
			Save(host, "PUB", "Public hearing");

			host.Execute("do OnAddHearingType");
			// A second PUB with the same name is refused. The same code with another name saves,
			// so uniqueness is on the pair.
			Assert.Contains("MessageBox: The record with the same hearing type and name already exists.", Save(host, "PUB", "Public hearing"));
			Assert.Contains("CloseModalView True [2, 1]", Save(host, "PUB", "Continued hearing"));
			host.Execute("do OnAddHearingType");
			// With nothing typed, the required-field check runs before any duplicate check.
			Assert.Contains("Validation ebHearingType: A value is required.", host.Execute("do OnSaveHearingType"));
			host.Execute("set ebHearingType ADM");
			// REVIEX names no milestone of Deck, so the save must not close the dialog.
			host.Execute("set ebAddOnState REVIEX");
			Assert.DoesNotContain("CloseModalView", Save(host, "ADM", "Administrative hearing"));
			host.Execute("do OnCloseHearingType");
			// PUB and Continued hearing took keys 2 and 3, so key 4 is where ADM would have landed
			// had the refused save stored it.
			Assert.True(new PlanHearingType { HearingTypeKey = 4 }.LoadByKey().IsNoDataFound);

			HearingDetailType details = new HearingDetailType { Description = "Notice" };
			details.HearingType.HearingTypeKey = 2;
			details.Add();
			// One HearingDetailType pointing at key 2 blocks the delete, and the message counts
			// the detail types.
			Assert.Contains("MessageBox: Hearing type PUB has 1 detail type(s). It cannot be deleted.", host.Execute("delete gdHearingTypeListAddOn 2"));
			Assert.Contains("2: gcKey=2", Show(host));
			host.Execute("delete gdHearingTypeListAddOn 3");
			Assert.Contains("2: gcKey=2", Show(host));
			Assert.DoesNotContain("gcKey=3", Show(host));
		}
	}
}
