/*
 * Drives the plan process manager through an AppServer's text commands and checks the tree and
 * message lines it returns for each step of an application type's life: create, change, clone and
 * delete, refusing duplicate names and deleting a type in use, and linking status codes. OpenTree
 * opens the applet and expands the application-types node. Create uses that node's menu, so it
 * needs a host from OpenTree. Process states, inspection types, planning applications and status
 * codes are added straight through business objects between commands, and the applet is expected
 * to act on them.
 */
using System.IO;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class ApplicationTypeTests
	{
		private static AppServer OpenTree()
		{
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			host.Execute("open PlanProcessManagerApplet");
			host.Execute("expand trProcessManagerTree treeNodeApplicationTypes");
			return host;
		}

		private static string Create(AppServer host, string name)
		{
			host.Execute("menu trProcessManagerTree treeNodeApplicationTypes OnCreateApplicationType");
			host.Execute("set ebApplicationType " + name);
			// The returned lines are joined with newlines so Assert.Contains can find a line
			// inside one string rather than needing an exact element match.
			return string.Join("\n", host.Execute("do OnSaveApplicationType"));
		}

		[Fact]
		public void CreatesChangesClonesAndDeletesTypes()
		{
			AppServer host = OpenTree();
			// The first type created is expected to get key 2, so its node is TYPE_2@AT; with no
			// description its label ends in "Deck - ".
			Assert.Contains("AddTreeNode trProcessManagerTree treeNodeApplicationTypes TYPE_2@AT \"Deck - \"", Create(host, "Deck"));
			Create(host, "Pool");

			// Pool, made second, is key 3; show confirms the editor loaded it before its
			// description is changed.
			host.Execute("menu trProcessManagerTree TYPE_3@AT OnOpenApplicationType");
			Assert.Contains("ebApplicationType = Pool", host.Execute("show"));
			host.Execute("set ebDescription Pools");
			Assert.Contains("AddTreeNode trProcessManagerTree treeNodeApplicationTypes TYPE_3@AT \"Pool - Pools\"", host.Execute("do OnSaveApplicationType"));

			// Cloning Pool and saving under a new name makes a separate type with the next key, 4,
			// whose description starts empty.
			host.Execute("menu trProcessManagerTree TYPE_3@AT OnCloneApplicationType");
			host.Execute("set ebApplicationType Spa");
			Assert.Contains("AddTreeNode trProcessManagerTree treeNodeApplicationTypes TYPE_4@AT \"Spa - \"", host.Execute("do OnSaveApplicationType"));

			host.Execute("menu trProcessManagerTree TYPE_2@AT OnDeleteApplicationType");
			// Answering no to the delete confirmation must leave type 2 loadable by key.
			host.Execute("answer no");
			Assert.True(new ApplicationType { ApplicationTypeKey = 2 }.LoadByKey().IsSuccess);
			// Two process states, one naming the other as its default next state, and an
			// inspection type are hung on type 2, so the confirmed delete below has dependants
			// that must go with it.
			ApplicationProcessState state = new ApplicationProcessState { Code = "FINAL" };
			state.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(state.Add().IsSuccess);
			ApplicationProcessState reopen = new ApplicationProcessState { Code = "REOPEN" };
			reopen.ApplicationType.ApplicationTypeKey = 2;
			reopen.DefaultNextState.ProcessStateKey = state.ProcessStateKey;
			Assert.True(reopen.Add().IsSuccess);
			InspectionType inspection = new InspectionType { Code = "FOOTING" };
			inspection.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(inspection.Add().IsSuccess);
			host.Execute("open PlanProcessManagerApplet");
			host.Execute("expand trProcessManagerTree treeNodeApplicationTypes");
			host.Execute("menu trProcessManagerTree TYPE_2@AT OnDeleteApplicationType");
			host.Execute("answer yes");
			// After answering yes, the type, its process states and its inspection types all load
			// as no data found.
			Assert.True(new ApplicationType { ApplicationTypeKey = 2 }.LoadByKey().IsNoDataFound);
			Assert.True(new ApplicationProcessStateCollection { ApplicationType = 2 }.Load().IsNoDataFound);
			Assert.True(new InspectionTypeCollection { ApplicationType = 2 }.Load().IsNoDataFound);
		}

		[Fact]
		public void RefusesANameThatAnotherTypeHasAndDeletingATypeInUse()
		{
			AppServer host = OpenTree();
			Create(host, "Deck");
			// Names are compared without case: "deck" is refused because "Deck" exists, and the
			// message quotes the name as typed; cancel closes the editor left open.
			Assert.Contains("MessageBox: Application type deck already exists.", Create(host, "deck"));
			host.Execute("cancel");
			Create(host, "Pool");
			host.Execute("menu trProcessManagerTree TYPE_3@AT OnOpenApplicationType");
			// Renaming an existing type to another type's name is refused on save, as on create.
			host.Execute("set ebApplicationType Deck");
			Assert.Contains("MessageBox: Application type Deck already exists.", host.Execute("do OnSaveApplicationType"));
			host.Execute("cancel");

			// A planning application using type 2 makes the delete menu command refuse at once,
			// with no confirmation asked.
			PlanningApplication application = new PlanningApplication();
			application.ApplicationType.ApplicationTypeKey = 2;
			Assert.True(application.Add().IsSuccess);
			Assert.Contains("MessageBox: Unable to delete the record.  Planning Applications are currently using this type.", host.Execute("menu trProcessManagerTree TYPE_2@AT OnDeleteApplicationType"));
		}

		[Fact]
		public void LinksAndUnlinksStatusCodes()
		{
			AppServer host = OpenTree();
			Create(host, "Deck");
			StatusCode open = new StatusCode { Code = "OPEN", Description = "Open" };
			Assert.True(open.Add().IsSuccess);

			host.Execute("expand trProcessManagerTree TYPE_2@AT");
			// Selecting the status-code category node of type 2 swaps the status-code grid into
			// the view.
			Assert.Contains("SwapView uccTypes Planning/PlanStatusCodesGrid.ascx", host.Execute("node trProcessManagerTree SCAT_2@AT"));
			host.Execute("do OnStatusCodePopup");
			// Selecting in the popup with no row chosen closes it with an empty result list.
			Assert.Equal(new[] { "CloseModalView True []" }, host.Execute("do OnSelect"));
			host.Execute("do OnStatusCodePopup");
			// Choosing a search row copies its code into the grid's code cell; the add then shows
			// the row with the status code's description.
			Assert.Contains("SetControlValue gStatusCodes!gcCode OPEN", host.Execute("row gSearchResults OPEN"));
			host.Execute("add gStatusCodes");
			Assert.Contains("  OPEN: gcCode=OPEN, gcDescription=Open", host.Execute("show"));

			// A code already linked and a code with no status-code record are each refused with a
			// validation message on the code cell.
			Assert.Contains("Validation gStatusCodes!gcCode: The Status Code has already been defined for this Application Type", host.Execute("add gStatusCodes gcCode=OPEN"));
			Assert.Contains("Validation gStatusCodes!gcCode: Invalid Status Code", host.Execute("add gStatusCodes gcCode=NOPE"));

			host.Execute("delete gStatusCodes OPEN");
			Assert.DoesNotContain("  OPEN: gcCode=OPEN, gcDescription=Open", host.Execute("show"));
			// Deleting the grid row also removes the stored link for plan type 2.
			Assert.True(new StatusCodeLinkCollection { PlanTypeKey = 2 }.Load().IsNoDataFound);
		}
	}
}
