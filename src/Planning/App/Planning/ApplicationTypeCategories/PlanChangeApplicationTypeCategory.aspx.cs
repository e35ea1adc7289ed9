using Welririx.CDR.Planning;
using System;
using Welririx.Core;
using Welririx.Core.SearchLib;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.PackageEngine;
using Welririx.Core.Security;
using Welririx.Data.Layout.Store;
using Welririx.Core.Messages;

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
