// Stand-in for the Welririx platform: the delegate through which a child applet hands back what it closes with.
namespace Welririx.UI.Web.Events
{
	using Welririx.Core;

	/// <summary>Called when a child applet closes, with what it hands back.</summary>
	public delegate Result EventDelegate(params object[] val);
}
