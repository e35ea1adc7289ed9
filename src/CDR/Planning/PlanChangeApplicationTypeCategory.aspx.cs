/*
 * Code-behind for the application type category change page, declaring its navigation bar, group
 * box and category name edit box; Page_Load does nothing.
 */
using Welririx.CDR.Planning;
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class PlanChangeApplicationTypeCategory : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar nbNavigationBar;
		protected Welririx.UI.Web.Controls.GroupBox gbCategory;
		protected Welririx.UI.Web.Controls.EditBox ebCatName;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
