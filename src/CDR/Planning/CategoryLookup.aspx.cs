/*
 * Code-behind for the category lookup popup page. It declares the form, navigation bar, group box
 * and category tree controls. Its Page_Load does nothing; the tree is filled by commands from
 * CategoryLookupApplet, which opens this page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.CDR.Planning;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class CategoryLookup : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm RequestTypeSearch;
		protected Welririx.UI.Web.Controls.NavigationBar nbNavigationBar;
		protected Welririx.UI.Web.Controls.GroupBox gbCategory;
		protected Welririx.UI.Web.Controls.Tree trCategoryTree;        

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
