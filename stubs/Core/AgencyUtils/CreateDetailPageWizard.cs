// Stand-in for the suite's content platform: the wizard that makes the page of a detail type. The
// user names the page's class; the wizard hands back its package (the path given, with dots) and
// the class name.
namespace Welririx.Core.AgencyUtils
{
	using Welririx.Core;
	using Welririx.UI.Web;

	/// <summary>The wizard that makes a page of details for a business object.</summary>
	public class CreateDetailPageWizard : ChildVisualApplet
	{
		private string m_Package;

		/// <summary>Opens the wizard: its title, the business object whose details the page shows, the popup that lists such pages, and the package path of the page.</summary>
		public Result InitView(string title, string businessObject, string popupApplet, string path)
		{
			m_Package = path.Trim('/').Replace('/', '.');
			return OpenModalWindow("AgencyUtils/CreateDetailPage.aspx", 500, 300, title);
		}

		/// <summary>Makes the page of the class typed in ebClassName, handing back its package and class name.</summary>
		public Result OnFinish()
		{
			return CloseModalView(m_Package, (string)GetControlValue("ebClassName"));
		}
	}
}
