// Stand-in for the Welririx platform: the pages of an applet and the components they show.
namespace Welririx.UI.Web
{
	using System.Collections.Generic;

	/// <summary>A page of an applet and the component (moniker and component list id) it shows.</summary>
	public class BusObjPageItem
	{
		public BusObjPageItem(string page, string moniker, string componentId)
		{
			Page = page;
			Moniker = moniker;
			ComponentId = componentId;
		}

		public string Page { get; private set; }
		public string Moniker { get; private set; }
		public string ComponentId { get; private set; }
	}

	/// <summary>The pages of an applet.</summary>
	public class BusObjPageCollection : List<BusObjPageItem>
	{
	}
}
