// Stand-in for the Welririx platform: what the code may ask of the database it runs on.
namespace Welririx.Core.Data
{
	/// <summary>The database products the suite runs on.</summary>
	public enum PlatformVendor
	{
		SqlServer,
		Oracle
	}

	/// <summary>The database of the signed-in user.</summary>
	public class DataProvider
	{
		/// <summary>The store stands in for SQL Server (its keys compare text without regard to case).</summary>
		public PlatformVendor PlatformVendor
		{
			get { return PlatformVendor.SqlServer; }
		}

		/// <summary>A value read from the database as a whole number; 0 for none.</summary>
		public int GetInt(object value)
		{
			return value == null || value == System.DBNull.Value || System.Convert.ToString(value) == "" ? 0 : System.Convert.ToInt32(value);
		}
	}
}
