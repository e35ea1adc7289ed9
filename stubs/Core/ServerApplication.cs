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
		public static Welririx.Core.Business.IComponent NewComponent(string moniker, params object[] args)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(moniker, false))
				.FirstOrDefault(t => t != null && !t.IsAbstract);
			return type == null ? null : (Welririx.Core.Business.IComponent)Activator.CreateInstance(type);
		}

		/// <summary>The date of today, as the server keeps it.</summary>
		public static DateTime GetDateToday()
		{
			return DateTime.Today;
		}

		/// <summary>The time now, as the server keeps it.</summary>
		public static DateTime GetDateNow()
		{
			return DateTime.Now;
		}

		/// <summary>The display texts of the enumerations.</summary>
		public static Welririx.Core.Configuration.EnumerationsConfig EnumerationsConfig { get; } = new Welririx.Core.Configuration.EnumerationsConfig();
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

		public UserContext UserInfo
		{
			get { return this; }
		}

		/// <summary>The database the user's queries run on.</summary>
		public Welririx.Core.Data.DataProvider UsersDefaultProvider
		{
			get { return GetProvider(); }
		}

		/// <summary>Whether the user may use the feature of an access id: the user the server runs for is the administrator.</summary>
		public bool HasAccess(int accessId)
		{
			return true;
		}

		/// <summary>Whether the user may use the feature of an access path (group names, then the item's name): the administrator may.</summary>
		public bool HasAccess(System.Collections.Generic.IList<string> path)
		{
			return true;
		}

		/// <summary>The access path of an access id: the names of the groups from the top of the tree, then the item's name.</summary>
		public Result GetAccessPath(int accessId, ref System.Collections.Generic.IList<string> path)
		{
			Welririx.Core.AccessControl.AccessItem item = new Welririx.Core.AccessControl.AccessItem { AccessId = accessId };
			if (item.LoadByKey() != Result.Success)
				return Result.NoDataFound;
			System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string> { item.AccessName };
			for (Welririx.Core.AccessControl.IAccessGroup group = item.AccessGroup; group.AccessGroupKey > 0; group = group.AccessGroupParent)
				steps.Insert(0, group.AccessGroupName);
			path = steps;
			return Result.Success;
		}

		/// <summary>The access id of the item at the end of an access path ("CDR/Planning/.../Group/Item"); 0 when there is none.</summary>
		public int GetAccessId(string path, ref Result result)
		{
			return GetAccessId((object)path, out result);
		}

		/// <summary>The access id of the item named by the last step of a path (text with "/" or an array of steps), in the group the other steps name; 0 when there is none.</summary>
		public int GetAccessId(object path, out Result result)
		{
			string[] steps = path as string[] ?? path.ToString().Split('/');
			result = Result.Success;
			int group = Welririx.Core.AccessControl.AccessGroup.GroupAt(steps.Take(steps.Length - 1));
			Welririx.Core.AccessControl.AccessItem item = group == 0 ? null : Welririx.Core.AccessControl.AccessGroup.Items(group)
				.FirstOrDefault(i => string.Equals(i.AccessName, steps[steps.Length - 1], StringComparison.OrdinalIgnoreCase));
			if (item == null)
				result = Result.NoDataFound;
			return item == null ? 0 : item.AccessId;
		}

		/// <summary>The key of the access group at the end of a path of group names; 0 when there is none.</summary>
		public int GetGroupId(string path, ref Result result)
		{
			int group = Welririx.Core.AccessControl.AccessGroup.GroupAt(path.Split('/'));
			if (group == 0)
				result = Result.NoDataFound;
			return group;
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
