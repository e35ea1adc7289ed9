/*
 * Tests the planning status code applet and its search popup through an AppServer host.
 * AddStatusCode and AddLink seed codes and link them to application type keys directly through the
 * business objects, and Keys reads the row keys of the popup grid from the show output. The tests
 * cover grid edits against the redisplayed screen, renames against a copied access group, the
 * popup's type, date and text filters, and refused codes.
 */
using System;
using System.IO;
using System.Linq;
using Welririx.CDR.Planning;
using Welririx.Core.AccessControl;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class StatusCodeTests
	{
		private static AppServer NewHost()
		{
			return new AppServer(typeof(PlanStatusCodeApplet).Assembly, null, TextWriter.Null);
		}

		private static StatusCode AddStatusCode(string code, DateTime effectiveDate, DateTime expireDate)
		{
			StatusCode status = new StatusCode { Code = code, Description = code, EffectiveDate = effectiveDate, ExpireDate = expireDate };
			Assert.True(status.Add().IsSuccess);
			return status;
		}

		private static void AddLink(StatusCode status, int applicationTypeKey)
		{
			// The link's StatusCode is cast to the planning StatusCode to set its key; PlanTypeKey
			// takes the application type key.
			StatusCodeLink link = new StatusCodeLink();
			((StatusCode)link.StatusCode).StatusCodeKey = status.StatusCodeKey;
			link.PlanTypeKey.ApplicationTypeKey = applicationTypeKey;
			Assert.True(link.Add().IsSuccess);
		}

		[Fact]
		public void AddsChangesAndDeletesStatusCodesInTheGrid()
		{
			AppServer host = NewHost();
			Assert.Contains("SetViewPage Planning/PlanStatusCode.aspx", host.Execute("open PlanStatusCodeApplet"));
			// Rows are keyed by code: the edit addresses OPEN and renames it, so the row's key
			// becomes ACTIVE.
			host.Execute("add gStatusCode gcStatus=OPEN; gcDescription=Open");
			host.Execute("add gStatusCode gcStatus=HOLD; gcDescription=On hold");
			host.Execute("edit gStatusCode OPEN gcStatus=ACTIVE; gcDescription=Active");
			host.Execute("delete gStatusCode HOLD");

			var screen = host.Execute("show");
			Assert.Contains("  ACTIVE: gcKey=ACTIVE, gcStatus=ACTIVE, gcDescription=Active, gcEffectiveDate=, gcExpireDate=", screen);
			Assert.DoesNotContain(screen, l => l.Contains("HOLD") || l.Contains("OPEN"));
			// Reopening after close shows the same screen, so grid edits are stored without a
			// separate save.
			Assert.Equal(new[] { "CloseView" }, host.Execute("do OnCloseStatusCode"));

			host.Execute("open PlanStatusCodeApplet");
			Assert.Equal(screen, host.Execute("show"));
		}

		[Fact]
		public void ARenamedCodeRenamesItsItemInTheCopiesOfItsAccessGroup()
		{
			AppServer host = NewHost();
			int itemId = 0;
			AccessGroup copy = new AccessGroup { AccessGroupName = "Inspectors", SourceGroupKey = 5367 };
			// itemId is passed by ref; only items of this copy with a SourceId above zero are
			// checked below.
			Assert.True(copy.addAccessGrp(ref itemId).IsSuccess);
			host.Execute("open PlanStatusCodeApplet");
			host.Execute("add gStatusCode gcStatus=OPEN; gcDescription=Open");
			host.Execute("edit gStatusCode OPEN gcStatus=ACTIVE");

			AccessItemCollection items = new AccessItemCollection();
			items.Load();
			// After the rename the copy holds an item for ACTIVE and none for OPEN.
			Assert.Equal(new[] { "ACTIVE" }, items.Cast<AccessItem>().Where(i => i.AccessGroup.AccessGroupKey == copy.AccessGroupKey && i.SourceId > 0).Select(i => i.AccessName));
		}

		[Fact]
		public void PopupListsTheTypesEffectiveCodesAndHandsBackTheOnePicked()
		{
			AppServer host = NewHost();
			// MinValue dates leave a bound open. Opened for type 3, the popup lists OPEN, ONHOLD
			// and CLOSED in the order added: OTHER is linked to type 5, OLD expired yesterday and
			// ONCE starts tomorrow, while ONHOLD, expiring today, is still listed.
			AddLink(AddStatusCode("OPEN", DateTime.MinValue, DateTime.MinValue), 3);
			AddLink(AddStatusCode("ONHOLD", DateTime.Today, DateTime.Today), 3);
			AddLink(AddStatusCode("OLD", DateTime.MinValue, DateTime.Today.AddDays(-1)), 3);
			AddLink(AddStatusCode("ONCE", DateTime.Today.AddDays(1), DateTime.MinValue), 3);
			AddLink(AddStatusCode("OTHER", DateTime.MinValue, DateTime.MinValue), 5);
			AddLink(AddStatusCode("CLOSED", DateTime.MinValue, DateTime.MinValue), 3);

			Assert.Contains("OpenModalWindow Planning/PlanStatusCodePopup.ascx \"Search\"", host.Execute("open PlanStatusCodePopupApplet true 3"));
			Assert.Equal(new[] { "OPEN", "ONHOLD", "CLOSED" }, Keys(host));
			// The filter on is matched without regard to case: ONHOLD matches and ONCE is still
			// hidden as not yet effective.
			host.Execute("set ebStatusCode on");
			Assert.Equal(new[] { "ONHOLD" }, Keys(host));
			host.Execute("set cbEffectiveOnly false");
			Assert.Equal(new[] { "ONHOLD", "ONCE" }, Keys(host));
			// The filter o lists OPEN, ONHOLD, OLD and ONCE but not CLOSED, which contains O but
			// does not start with it, so the text match is a prefix.
			host.Execute("set ebStatusCode o");
			Assert.Equal(new[] { "OPEN", "ONHOLD", "OLD", "ONCE" }, Keys(host));

			// Picking OLD closes the popup and hands back its code.
			Assert.Equal(new[] { "CloseModalView True [OLD]" }, host.Execute("row gStatusCodes OLD"));
		}

		private static string[] Keys(AppServer host)
		{
			var screen = host.Execute("show");
			int grid = screen.IndexOf("gStatusCodes:");
			// Every line after the gStatusCodes header to the end of the screen is taken as a row,
			// so the grid must be the last block shown.
			string[] keys = new string[screen.Count - grid - 1];
			for (int i = 0; i < keys.Length; i++)
				keys[i] = screen[grid + 1 + i].Trim().Split(':')[0];
			return keys;
		}

		[Fact]
		public void RefusesTooLongDuplicateAndInUseCodes()
		{
			AppServer host = NewHost();
			StatusCode open = AddStatusCode("OPEN", DateTime.MinValue, DateTime.MinValue);
			AddLink(open, 3);
			// The access item count is taken before the refused commands so it can be compared
			// afterwards.
			AccessItemCollection items = new AccessItemCollection();
			items.Load();
			host.Execute("open PlanStatusCodeApplet");

			// WITHDRAWN01 has 11 characters, one over the limit of 10.
			Assert.Contains("Validation gStatusCode!gcStatus: Status code length exceeds maximum length of 10.", host.Execute("add gStatusCode gcStatus=WITHDRAWN01"));
			Assert.Contains("Validation gStatusCode!gcStatus: Status Code already exists", host.Execute("add gStatusCode gcStatus=OPEN"));
			// the applet compares codes as they are typed; the store's unique key refuses them without regard to case
			Assert.Contains("Validation gStatusCode!gcStatus: Status Code already exists", host.Execute("add gStatusCode gcStatus=open"));
			// OPEN is linked to type 3 above, which is why its delete is refused.
			Assert.Contains("Result: Error 2: The status code is still used by Application Type records and cannot be deleted.", host.Execute("delete gStatusCode OPEN"));

			var screen = host.Execute("show");
			// Three lines with OPEN's row at index 2 mean no refused row was added and OPEN was
			// not deleted.
			Assert.Equal(3, screen.Count);
			Assert.StartsWith("  OPEN: ", screen[2]);
			AccessItemCollection after = new AccessItemCollection();
			after.Load();
			// An equal count shows the refused adds and delete created or removed no access items.
			Assert.Equal(items.Count, after.Count);
		}
	}
}
