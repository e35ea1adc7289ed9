// Stand-in for the Welririx platform: the parts of a component moniker.
namespace Welririx.Core
{
	/// <summary>Reads a moniker "Company.Family.Component", e.g. "Welririx.CDR.Planning.PlanningApplication".</summary>
	public static class Moniker
	{
		/// <summary>The product family: what lies between the company and the component ("CDR.Planning").</summary>
		public static string GetFamilyName(string moniker)
		{
			int first = moniker.IndexOf('.');
			return moniker.Substring(first + 1, moniker.LastIndexOf('.') - first - 1);
		}

		/// <summary>The component: the last part ("PlanningApplication").</summary>
		public static string GetCompName(string moniker)
		{
			return moniker.Substring(moniker.LastIndexOf('.') + 1);
		}
	}
}
