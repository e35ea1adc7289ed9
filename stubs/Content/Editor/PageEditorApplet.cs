// Stand-in for the suite's content platform: the editor of a page of details, opened on the page's
// class; closing it hands back that class name.
namespace Welririx.Content.Editor
{
	using Welririx.Core;
	using Welririx.UI.Web;

	/// <summary>The editor of a page.</summary>
	public class PageEditorApplet : ChildVisualApplet
	{
		private string m_ClassName;

		/// <summary>Opens the editor on the page of a class (<paramref name="isNew"/>: a page not yet made), under a title, with the page's description.</summary>
		public Result InitView(bool isNew, string className, string title, string description)
		{
			m_ClassName = className;
			Result result = OpenModalWindow("Content/PageEditor.aspx", 800, 600, title);
			SetControlValue("ebClassName", className);
			return result;
		}

		/// <summary>Saves the page and closes the editor, handing back the page's class name.</summary>
		public Result OnSave()
		{
			return CloseModalView(m_ClassName);
		}
	}
}
