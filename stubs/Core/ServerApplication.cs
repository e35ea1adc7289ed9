// Stand-in for the Welririx platform: the application server's component factory, its store
// and the signed-in user.
namespace Welririx.Core
{
	using System;
	using System.Linq;
	using Welririx.Data;

	/// <summary>The server that makes components and keeps the store.</summary>
	public static class ServerApplication
	{
		/// <summary>The store of the running server.</summary>
		public static DataStore Store { get; set; }

		/// <summary>The user the server runs for.</summary>
		public static UserContext CurrentUser { get; set; }

		/// <summary>Makes the component whose class's full name is the moniker; null when there is none.</summary>
		public static object NewComponent(string moniker, params object[] args)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(moniker, false))
				.FirstOrDefault(t => t != null && !t.IsAbstract);
			return type == null ? null : Activator.CreateInstance(type);
		}

		/// <summary>The date of today, as the server keeps it.</summary>
		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}
	}

	/// <summary>The signed-in user. No licence of a separately sold product has been purchased.</summary>
	public class UserContext
	{
		public UserContext(string userName)
		{
			UserName = userName;
		}

		public string UserName { get; private set; }

		/// <summary>The database the user's data is kept in.</summary>
		public Welririx.Core.Data.DataProvider GetProvider()
		{
			return new Welririx.Core.Data.DataProvider();
		}

		public object UserInfo
		{
			get { return this; }
		}

		/// <summary>Whether the server holds a purchased licence of the product: never, here.</summary>
		public bool HasPurchasedServerLicense(string product)
		{
			return false;
		}

		/// <summary>Whether the user holds a licence of the product: never, here.</summary>
		public bool HasLicense(string product)
		{
			return false;
		}
	}
}
