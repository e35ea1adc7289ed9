// Stand-in for the Welririx platform: the context of a request.
namespace Welririx.Core
{
	using System;

	/// <summary>The context of a request: the instance of the applet it is for.</summary>
	public class Context
	{
		/// <summary>The id of the applet instance the request is for.</summary>
		public string InstanceId { get; } = Guid.NewGuid().ToString("N");
	}
}
