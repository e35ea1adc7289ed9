namespace Welririx.CDR.Planning
{
	/// <summary>
	/// Starts the Planning applets in the application server's console.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			return Welririx.UI.Web.AppServer.Run(typeof(Program).Assembly, args);
		}
	}
}
