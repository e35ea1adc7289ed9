/*
 * Checks that the permits system setup screen offers only its listed property options, stores what
 * is saved, and shows the stored values when reopened. Two saves in a row confirm that a later
 * save replaces the earlier value.
 */
using System.IO;
using Welririx.CDR.Planning;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.CDR.Planning.Tests
{
	public class PermitsSystemSetupTests
	{
		[Fact]
		public void SavesTheSetupAndShowsItWhenReopened()
		{
			AppServer host = new AppServer(typeof(PlanPermitsSystemSetupApplet).Assembly, null, TextWriter.Null);
			host.Execute("open PlanPermitsSystemSetupApplet");
			// The default choice is printed first, followed by the offered options in brackets.
			Assert.Contains("dbPropertyOption = Addresses [Addresses, Parcels, Properties]", host.Execute("show"));
			// A value outside the bracketed list is turned down at set time, before any save.
			Assert.Contains("Error: Assets is not offered in dbPropertyOption.", host.Execute("set dbPropertyOption Assets"));

			host.Execute("set ebCashBudgetNo 100-200");
			host.Execute("set ebAutoConfirm true");
			host.Execute("set dbPropertyOption Parcels");
			Assert.Contains("CloseView", host.Execute("do OnPermitsSetupSave"));

			// Opening the applet again reads the stored setup, so these values can only come from
			// the earlier save.
			host.Execute("open PlanPermitsSystemSetupApplet");
			var shown = host.Execute("show");
			Assert.Contains("ebCashBudgetNo = 100-200", shown);
			Assert.Contains("ebAutoConfirm = True", shown);
			Assert.Contains("dbPropertyOption = Parcels [Addresses, Parcels, Properties]", shown);

			// Changing one box and saving again must replace 100-200. The third open shows
			// 100-300.
			host.Execute("set ebCashBudgetNo 100-300");
			Assert.Contains("CloseView", host.Execute("do OnPermitsSetupSave"));
			host.Execute("open PlanPermitsSystemSetupApplet");
			Assert.Contains("ebCashBudgetNo = 100-300", host.Execute("show"));
		}
	}
}
