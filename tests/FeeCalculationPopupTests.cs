/*
 * Tests the fee calculation popup, which lists event handlers of one business object and event and
 * hands back the key of the one chosen. Handlers are added directly as EventHandler records. The
 * Open command passes the owner type, the event, a title and three further numbers; the second
 * open shows the list is the same without those numbers.
 */
using System.IO;
using System.Linq;
using Welririx.CDR.Planning;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class FeeCalculationPopupTests
	{
		private const string Open = "open PlanFeeSetupCalcIDPopupApplet Welririx.CDR.Planning.PlanningApplication CalcValue Formula 1890 1891 1892";

		private static int AddCalculation(string name, string eventName)
		{
			Welririx.Core.EventHandler handler = new Welririx.Core.EventHandler { HandlerDisplayName = name, MethodName = name,
				ProductFamilyName = "CDR.Planning", BusinessObjectName = "PlanningApplication", EventName = eventName };
			Assert.True(handler.Add().IsSuccess);
			return handler.HandlerKey;
		}

		[Fact]
		public void ListsTheEventsCalculationsAndHandsBackTheOneChosen()
		{
			AppServer host = new AppServer(typeof(PlanFeeSetupCalcIDPopupApplet).Assembly, null, TextWriter.Null);
			int flat = AddCalculation("Flat", "CalcValue");
			AddCalculation("PerUnit", "CalcQuantity");

			host.Execute(Open);
			// Only the CalcValue handler is listed, since PerUnit belongs to CalcQuantity; Skip(1)
			// drops the first line of the show output.
			Assert.Equal(new[] { "CalcGrid:", "  " + flat + ": dispName=Flat, intName=" + flat }, host.Execute("show").Skip(1));
			host.Execute("row CalcGrid " + flat);
			Assert.Contains("CloseModalView [" + flat + "]", host.Execute("do OnNavSelect"));

			// opened with the owner, the event and the title alone
			host.Execute("open PlanFeeSetupCalcIDPopupApplet Welririx.CDR.Planning.PlanningApplication CalcValue Formula");
			Assert.Equal(new[] { "CalcGrid:", "  " + flat + ": dispName=Flat, intName=" + flat }, host.Execute("show").Skip(1));
		}

		[Fact]
		public void CreatesACalculationInTheEditorAndDeletesIt()
		{
			AppServer host = new AppServer(typeof(PlanFeeSetupCalcIDPopupApplet).Assembly, null, TextWriter.Null);
			host.Execute(Open);

			// The editor opened here saves a new handler and closes; the grid is expected to list
			// it under key 2 with that key as intName.
			Assert.Contains("Open CodeEventApplet", host.Execute("do CodeNewCalculation"));
			host.Execute("set MethodName AreaFee");
			host.Execute("set HandlerDisplayName Fee by area");
			Assert.Contains("CloseModalView True", host.Execute("do OnSave"));
			Assert.Contains("  2: dispName=Fee by area, intName=2", host.Execute("show"));

			// After deleting and refreshing, only the grid heading is left.
			host.Execute("delete CalcGrid 2");
			host.Execute("do RefreshGrid");
			Assert.Equal(new[] { "CalcGrid:" }, host.Execute("show").Skip(1));
		}
	}
}
