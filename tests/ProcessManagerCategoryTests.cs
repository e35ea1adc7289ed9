/*
 * Tests the application type category tree of the process manager: creating, renaming and deleting
 * categories and moving an application type between them. OpenTree opens the applet and expands
 * the application types root. The tests then drive tree context menus and the category dialog
 * through text commands. Category nodes are addressed as key@AT, so the tests rely on the keys
 * each new category receives.
 */
using System.IO;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class ProcessManagerCategoryTests
	{
		private static AppServer OpenTree()
		{
			AppServer host = new AppServer(typeof(PlanProcessManagerApplet).Assembly, null, TextWriter.Null);
			// The applet opens on the tree page. The assertion also checks that the open call
			// returns that page command.
			Assert.Contains("SetViewPage Planning/PlanProcessManagerTree.aspx", host.Execute("open PlanProcessManagerApplet"));
			host.Execute("expand trProcessManagerTree treeNodeApplicationTypes");
			return host;
		}

		private static void AddCategory(AppServer host, string parentNode, string name)
		{
			host.Execute("menu trProcessManagerTree " + parentNode + " OnAddCategory");
			host.Execute("set ebCatName " + name);
			host.Execute("do OnSaveCategory");
		}

		[Fact]
		public void CreatesRenamesMovesATypeAndDeletesCategories()
		{
			AppServer host = OpenTree();
			ApplicationType deck = new ApplicationType { ApplicationTypeName = "Deck" };
			// Deck is filed under category key 1, so it has a parent before any category is made.
			deck.ApplicationTypeCategory.ApplicationTypeCategoryKey = 1;
			Assert.True(deck.Add().IsSuccess);

			AddCategory(host, "treeNodeApplicationTypes", "Residential");
			// Menu and save outputs are joined so one assertion covers both. Residential is node
			// 2@AT, and the child saved under it becomes 3@AT.
			Assert.Contains("AddTreeNode trProcessManagerTree 2@AT 3@AT \"Infill\"", string.Join("\n", host.Execute("menu trProcessManagerTree 2@AT OnAddCategory")) + Save(host, "Infill"));

			host.Execute("menu trProcessManagerTree 3@AT OnUpdateCategory");
			// Renaming replaces the node in place under the same parent and key.
			Assert.Contains("AddTreeNode trProcessManagerTree 2@AT 3@AT \"Infill lots\"", Save(host, "Infill lots"));

			// The type is moved by its own node id, built from the key Add gave it.
			host.Execute("menu trProcessManagerTree TYPE_" + deck.ApplicationTypeKey + "@AT OnChangeApplicationTypeCategory");
			host.Execute("do OnCategoryPopup");
			host.Execute("node trCategoryTree Root");
			host.Execute("node trCategoryTree 3@AT");
			host.Execute("do OnSelect");
			// The popup's Root and then 3@AT are picked, so Deck ends up under Infill lots.
			host.Execute("do OnSaveChangeApplicationTypeCategory");
			host.Execute("expand trProcessManagerTree 2@AT");
			// Expanding category 3 now lists Deck.
			Assert.Contains("AddTreeNode trProcessManagerTree 3@AT TYPE_" + deck.ApplicationTypeKey + "@AT \"Deck - \"", host.Execute("expand trProcessManagerTree 3@AT"));

			host.Execute("menu trProcessManagerTree 2@AT OnAddCategory");
			// Empty becomes category 4, and deleting it first asks for confirmation.
			Assert.Contains("MessageBox YesNo: Are you sure you want to delete this category?", Save(host, "Empty") + string.Join("\n", host.Execute("menu trProcessManagerTree 4@AT OnDeleteCategory")));
			host.Execute("answer no");
			// Answering no leaves the stored category in place.
			Assert.True(new ApplicationTypeCategory { ApplicationTypeCategoryKey = 4 }.LoadByKey().IsSuccess);
			host.Execute("menu trProcessManagerTree 4@AT OnDeleteCategory");
			host.Execute("answer yes");
			Assert.True(new ApplicationTypeCategory { ApplicationTypeCategoryKey = 4 }.LoadByKey().IsNoDataFound);
		}

		private static string Save(AppServer host, string name)
		{
			host.Execute("set ebCatName " + name);
			return string.Join("\n", host.Execute("do OnSaveCategory"));
		}

		[Fact]
		public void RefusesADuplicateNameAndACategoryThatHoldsOthers()
		{
			AppServer host = OpenTree();
			AddCategory(host, "treeNodeApplicationTypes", "Residential");
			AddCategory(host, "2@AT", "Infill");

			host.Execute("menu trProcessManagerTree 2@AT OnAddCategory");
			// The name check ignores case: infill is refused when Infill exists.
			Assert.Contains("MessageBox: Category infill already exists.", Save(host, "infill"));
			host.Execute("cancel");
			host.Execute("menu trProcessManagerTree 3@AT OnUpdateCategory");
			// Saving a category under its own unchanged name is allowed and closes the update
			// dialog.
			Assert.Contains("CloseModalView UpdateCategory", Save(host, "Infill"));

			// Residential still holds Infill, so it cannot be deleted.
			Assert.Contains("MessageBox: Remove child nodes before deleting this category.", host.Execute("menu trProcessManagerTree 2@AT OnDeleteCategory"));
		}
	}
}
