/*
 * Lets a user create, edit, pick or detach the page class linked to one planning application
 * detail type. InitView saves the detail type's class name, description, key and a default radio
 * choice in state, then opens the modal step page. InitialLoad puts that choice back on the radio
 * control. OnNext reads the chosen option and either starts a child applet or closes the modal
 * with an action result. The create and select callbacks join namespace and class into one name
 * before closing, and CleanUpStateSettings clears the four state keys.
 */
using System;
using Welririx.Core;
using Welririx.Core.AgencyUtils;
using Welririx.Content;
using Welririx.Content.Editor;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
	//----------------------------------------------------------------
	/// <summary>
	/// Restricted to processes working on Planning Application workflows.
	/// </summary>
	public class PlanApplicationDetailWiz : ChildVisualApplet
	{
		private const string m_CREATEPAGETITLE = "Create Application Detail Type Page";
		private const string m_EDITPAGETITLE =   "Edit Application Detail Type Page";
		private const string m_DEFAULTPATH = "CDR/PlanningApplication/";
		private const string m_APPLICATIONTYPEFOUND = "Page is used by: \r\n\r\n";
		private const string m_APPLICATIONTYPE = "Application Type";
		private const string m_DETAILTYPE = "Detail Type";
		//----------------------------------------------------------------
		/// <summary>
		/// Constructor
		/// </summary>
		public PlanApplicationDetailWiz()
		{
		}

		//------------------------------------------------------------
		/// <summary>
		/// Called when the applet is initialized for this instance.
		/// </summary>
		/// <returns>A result to indicate whether this succeeded or not.</returns>
		override protected Result InitialLoad()
		{
			Result res = Result.Success;

			// Restores the choice that InitView saved as a string before the base load runs.
			SetControlValue("rbaPlanDetail1", (String)GetStateValue("RadioBtnSetting"));

			res = base.InitialLoad();

			return res;
		}//end InitialLoad

		//------------------------------------------------------------
		//------------------------------------------------------------
		/// <summary>
		/// Called when the applet is initialized for this instance.
		/// </summary>
		/// <returns>A result to indicate whether this succeeded or not.</returns>
		public override Welririx.Core.Result InitView(object val)
		{
			Result res = Result.Success;

			try
			{
				IApplicationDetailType detailType = ((IApplicationDetailType)(val));
				string			className = detailType.ClassName;
				string			description = detailType.Description;
				int radioSetting = 1;

				// A detail type with no linked class starts on option 1 (create), and one with a
				// class starts on option 2 (edit).
				if (className.Length > 0)
				{
					radioSetting = 2;
				}
				
				this.SaveStateValue("RadioBtnSetting", radioSetting.ToString());
				this.SaveStateValue("ClassName", className);
				this.SaveStateValue("Description", description);
				this.SaveStateValue("DetailTypeKey",detailType.ApplicationDetailTypeKey);

				// Open the modal window
                res = this.OpenModalWindow(this.PagePath + "/PlanDetail1.aspx",
                    320, 236, "Application Details");

			}
			catch (Exception ex)
			{
				// Any failure, such as a value that is not an IApplicationDetailType, shows the
				// error box and returns Failure instead of opening the window.
				OpenErrorBox(ex);
				res = Result.Failure;
			}
			return res;
		}// end InitView


		/// <summary>
		/// CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.
		/// </summary>
		/// <param name="PageClass"></param>
		/// <returns></returns>
		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result res = Result.Success;

			return res;
		}// end RemoveAgencyPageExtension

		/// <summary>
		/// Returns true when any other detail type uses the same class name, and lists each one's
		/// application type and description in a message box.
		/// </summary>
		private bool IsPageInUse(string page)
		{
			bool res = false;
			Result fetchRes = Result.Success;
			String message = "";

			try
			{

				// The current key is left out so that the record being edited is not counted as a
				// user of its own page.
				Int32 thisAppDet = (Int32)GetStateValue("DetailTypeKey");
				
				IApplicationDetailTypeCollection dets = (IApplicationDetailTypeCollection)
					NewComponent("Welririx.CDR.Planning.ApplicationDetailTypeCollection");
				fetchRes = dets.Load();

				if (fetchRes.IsSuccess && dets != null)
				{
					message = m_APPLICATIONTYPEFOUND;
					foreach (IApplicationDetailType det in dets)
					{
						// For example, if page "A.B" is used by keys 5 and 7 and the current key
						// is 5, only key 7 is reported and the result is true.
						if (det.ClassName == page && det.ApplicationDetailTypeKey!=thisAppDet)
						{
							message = message + m_APPLICATIONTYPE + ":\t"
								+ det.ApplicationType.ApplicationType + "\r\n";
							message = message + m_DETAILTYPE + ":\t"
								+ det.Description + "\r\n";

							res = true;
						}
					}
				}

				// The message box appears only when at least one other user was found.
				if (res)
				{
					OpenMessageBox(message);
				}

			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
				// An error counts as in use, so option 4 never sends action 4 after a failed
				// check.
				res = true;
			}

			return res;
		}

		//----------------------------------------------------------------
		/// <summary>
		/// Retrieve controls and execute actions.
		/// </summary>
		/// <returns></returns>
		public Result OnNext()
		{
			Result res = Result.Success;
			string nmspace	= m_DEFAULTPATH;
			int rbaSelectedIndex = -1;
					 // The radio value maps 1 to create, 2 to edit, 3 to select and 4 to remove;
					 // any other value does nothing and returns Success.
					 rbaSelectedIndex	= System.Int32.Parse(
				(String)GetControlValue(GetDecoratedName("rbaPlanDetail1")));
			String className= (String)GetStateValue("ClassName");
			String description= (String)GetStateValue("Description");

			object[] args;

			switch (rbaSelectedIndex)
			{
				// The wizard gets a title, the business class, the selection applet and the
				// default path, and its result comes back through DetailCreatePageClosed.
				case 1:
				//Load the wizard for creating page
					res = base.CallChildApplet(
						"Welririx.Core.AgencyUtils.CreateDetailPageWizard",
						new EventDelegate(DetailCreatePageClosed), 
						new object[] {
										 m_CREATEPAGETITLE,
										 "Welririx.CDR.Planning.ApplicationDetail",
										 "Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet",
										 nmspace});
					break;
				case 2:
					//Load the edit page
					if(className.Length > 0)
					{
						// This runs only when a class is linked; otherwise nothing opens and
						// Success is returned.
						res = base.CallChildApplet("Welririx.Content.Editor.PageEditorApplet", 
							new EventDelegate(DetailEditPageClosed), new object[] {
							false, className, m_EDITPAGETITLE, description});
					}
					break;
				// The popup's namespace and class come back through SelectDetailPageClosed.
				case 3:
					//Load the select page
					res = base.CallChildApplet(
						"Welririx.CDR.Planning.PlanApplicationDetailsPopupApplet", 
						new EventDelegate(SelectDetailPageClosed), new object[0]);
					break;
				case 4:
					//remove association
					if (className.Length > 0)
					{
						// The result holds the kept class name, an action code and the class name
						// to remove; by default the code is 1 and both names are empty.
						args = new object[3];
						args[0] = "";
						args[1] = 1;
						args[2] = "";
						// If no other detail type uses the page, the code becomes 4 with the class
						// in slot 2; if the page is shared, the code stays 1 and the class goes in
						// slot 0.
						if (! IsPageInUse(className))
						{
							args[1] = 4;
							args[2] = className;
						}
						else
						{
							args[0] = className;
						}

						CloseModalView(args);		
					}
					break;
			}
			return res;
		}// end OnNext

		//----------------------------------------------------------------
		/// <summary>
		/// Called when the page editor is closed.
		/// </summary>
		/// <param name="val"></param>
		/// <returns></returns>
		public Result DetailEditPageClosed(params object[] val)
		{
			Result res = Result.Success;
			
			return res;
		}// end

		//----------------------------------------------------------------
		
		public Result SelectDetailPageClosed(params object[] val)
		{
			Result res = Result.Success;
			
			// Slot 0 takes the full class name, and action code 3 marks the result as a selection.
			object[] args = new object[2];
			args[0] = "";
			args[1] = 3;

			// val[0] is the namespace and val[1] is the class, so "Welririx.CDR.Planning" and
			// "Detail" become "Welririx.CDR.Planning.Detail". If either value is empty, the modal
			// stays open.
			if (val.Length > 1 &&
				val[0].ToString().Length > 0 && 
				val[1].ToString().Length > 0)
			{
				args[0] = val[0].ToString() + "." + val[1].ToString();

				CloseModalView(args);
			}

			return res;
		}// end SelectDetailPageClosed

		//----------------------------------------------------------------
		public Result DetailCreatePageClosed(params object[] val)
		{
			Result res = Result.Success;

			// Works the same way as the select callback but reports action code 1.
			object[] args = new object[2];
			args[0] = "";
			args[1] = 1;

			if (val.Length > 1 && 
				val[0].ToString().Length > 0 &&
				val[1].ToString().Length > 0)
			{
				args[0] = val[0].ToString() + "." + val[1].ToString();

				CloseModalView(args);
			}

			return res;
		}// end DetailCreatePageClosed

		//----------------------------------------------------------------
		/// <summary>
		/// Clean up redundant state settings
		/// </summary>
		override protected void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Removes the keys that InitView saved, so no stale values carry into the next use.
			this.ClearStateValue("RadioBtnSetting");
			this.ClearStateValue("ClassName");
			this.ClearStateValue("Description");
			this.ClearStateValue("DetailTypeKey");

		}// end CleanUpStateSettings
	}
}
