/*
 * Checks the category lookup popup: categories are added through business objects, the applet
 * opens as a modal window, nodes are expanded by key, and selecting hands back the key of the node
 * last chosen. The assembly attribute turns off parallel runs for the whole test assembly, so
 * tests that add records and expect fixed keys never run at the same time.
 */
using System.IO;
using Welririx.CDR.Planning;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.CDR.Planning.Tests
{
	public class CategoryLookupTests
	{
		private static int AddCategory(string name, int parentKey)
		{
			ApplicationTypeCategory category = new ApplicationTypeCategory { CategoryName = name };
			category.ParentCategory.ApplicationTypeCategoryKey = parentKey;
			Assert.True(category.Add().IsSuccess);
			// A parent key of 1 puts the category at the tree's Root, as the Root node's children
			// show; Add fills the new key, used in node ids as key@AT.
			return category.ApplicationTypeCategoryKey;
		}

		[Fact]
		public void BrowsesTheCategoryTreeAndHandsBackTheChosenKey()
		{
			AppServer host = new AppServer(typeof(CategoryLookupApplet).Assembly, null, TextWriter.Null);
			int residential = AddCategory("Residential", 1);
			AddCategory("Commercial", 1);
			int infill = AddCategory("Infill", residential);

			Assert.Contains("OpenModalWindow Planning/CategoryLookup.aspx \"Category Popup\"", host.Execute("open CategoryLookupApplet"));
			// Selecting before any node is chosen gives a message instead of closing the popup.
			Assert.Contains("MessageBox: Select a Category from the tree.", host.Execute("do OnSelect"));

			Assert.Contains("AddTreeNode trCategoryTree Root " + residential + "@AT \"Residential\"", host.Execute("node trCategoryTree Root"));
			var children = host.Execute("node trCategoryTree " + residential + "@AT");
			Assert.Contains("AddTreeNode trCategoryTree " + residential + "@AT " + infill + "@AT \"Infill\"", children);
			Assert.Contains("NoMoreTreeNodes trCategoryTree " + infill + "@AT", children);

			// The node last expanded, Residential, is the one handed back, not its child Infill.
			Assert.Contains("CloseModalView True [" + residential + "]", host.Execute("do OnSelect"));
		}
	}
}
