/*
 * Drives the hearing detail type wizard. InitView stores the detail type's class name, description
 * and key in state and opens the PlanDetail1.aspx modal. InitialLoad presets the radio group from
 * that state, and OnNext acts on the chosen option. Choices 1 and 3 start child applets whose
 * close callbacks end the modal with a result. Choice 4 ends the modal directly, after checking
 * whether other detail types share the page. CleanUpStateSettings removes the state keys.
 */
namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;

	public class PlanHearingDetailWiz : ChildVisualApplet
	{
		private const string m_CREATEPAGETITLE = "Create Hearing Detail Type Page";
		private const string m_EDITPAGETITLE = "Edit Reveiw Detail Type Page";
		private const string m_DEFAULTPATH = "CDR/PlanningApplication/";
		private const string m_HEARINGTYPEFOUND = "Page is used by: \r\n\r\n";
		private const string m_HEARINGTYPE = "Hearing Type";
		private const string m_DETAILTYPE = "Detail Type";
		
		public PlanHearingDetailWiz()
		{
		}
		
		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			// InitView saved "1" or "2" here; the control must be set before base.InitialLoad
			// runs.
			SetControlValue("rbaPlanDetail1", ((string)(this.GetStateValue("RadioBtnSetting"))));
			
			res = base.InitialLoad();
			
			return res;
		}
	
		public override Welririx.Core.Result InitView(object val)
		{
			Result res = Result.Success;
			
			try
			{
				IHearingDetailType detailType = ((IHearingDetailType)(val));
				string classname = detailType.ClassName;
				string description = detailType.Description;

				// A detail type with no page class defaults to create (1), and any class name
				// defaults to update (2).
				int choice = 1;
				
				if(classname.Length > 0)
				{
					choice = 2;
				}
				
				this.SaveStateValue("RadioBtnSetting", choice.ToString());
				
				this.SaveStateValue("ClassName", classname);
				this.SaveStateValue("Description", description);			
				this.SaveStateValue("DetailTypeKey", detailType.HearingDetailTypeKey);
				res = OpenModalWindow(base.PagePath + "/PlanDetail1.aspx", 320, 236, "Hearing Details");
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
				res = Result.Failure;
			}
			
			return res;
		}

		[Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet."  )]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			return Result.Success;
		}

		/// <summary>
		/// Returns true when another hearing detail type, one with a different key, uses the same
		/// page class. It first shows a message listing the hearing type and description of each
		/// one found. A failed load gives false, while an exception gives true.
		/// </summary>
		private bool IsPageInUse(string page)
		{
			bool inUse = false;
			Result res = Result.Success;
			string msg = "";
			
			try
			{
				int detailKey = (int)this.GetStateValue("DetailTypeKey");
				
				IHearingDetailTypeCollection detailTypes = (IHearingDetailTypeCollection)NewComponent("Welririx.CDR.Planning.HearingDetailTypeCollection");
				
				res = detailTypes.Load();
				
				if(res.IsSuccess && detailTypes != null)
				{
					msg = m_HEARINGTYPEFOUND;

					foreach(IHearingDetailType hdt in detailTypes)
					{
						if(hdt.ClassName == page)
						{
							if(hdt.HearingDetailTypeKey != detailKey)
							{
								msg = msg + m_HEARINGTYPE + ":\t" + hdt.HearingType + "\r\n";
								msg = msg + m_DETAILTYPE + ":\t" + hdt.Description + "\r\n";
								
								inUse = true;
							}
						}
					}
				}
				
				if(inUse)
				{
					OpenMessageBox(msg);
				}			
			}
			catch (System.Exception e)
			{
				OpenErrorBox(e);
				inUse = true;
			}
			
			return inUse;
		}
		
		public Result OnNext()
		{
			Result res = Result.Success;
			
			string defaultPath = m_DEFAULTPATH;
			// A value that is not an integer makes int.Parse throw; a number outside 1 to 4
			// matches no case and returns Success with no action.
			int radioSel = int.Parse((string)this.GetControlValue(GetDecoratedName("rbaPlanDetail1")));

			string className = (string)this.GetStateValue("ClassName");
			string description = (string)this.GetStateValue("Description");

			switch (radioSel)
			{
				case 1:	// Create Hearing Detail Type
				{
					// The wizard gets the title, the detail class, the selection popup applet and
					// the default page path.
					res = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard", new EventDelegate(DetailCreatePageClosed), new object[]{m_CREATEPAGETITLE, "Welririx.CDR.Planning.HearingDetail", "Welririx.CDR.Planning.PlanHearingDetailsPopupApplet", defaultPath});
					break;
				}
				case 2:	// Update Hearing Detail Type
				{
					if (className.Length > 0)
					{
						// The editor opens only when a class name is attached; its close callback
						// returns Success without closing this modal.
						res = CallChildApplet("Welririx.Content.Editor.PageEditorApplet" , new EventDelegate(DetailEditPageClosed), new object[]{false, className, m_EDITPAGETITLE, description});
					}
					break;
				}	
				case 3:		// Select Existing Hearing Detail Type
				{
					res = CallChildApplet("Welririx.CDR.Planning.PlanHearingDetailsPopupApplet", new EventDelegate(SelectDetailPageClosed));
					
					break;
				}
				case 4: // Unattach Detail from Page
				{
					if(className.Length > 0)
					{
						// Starts as {"", 1, ""}. If no other type uses the page, it becomes {"",
						// 4, className}. Otherwise it becomes {className, 1, ""}, after
						// IsPageInUse has shown its message.
						object[] args = new object[]{"", 1, ""};
						if(!IsPageInUse(className))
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
			}
			
			return res;
		}
		
		public Result DetailEditPageClosed(params object[] val)
		{
			Result res = Result.Success;
			return res;
		}
		
		public Result SelectDetailPageClosed(params object[] val)
		{
			Result res = Result.Success;
			object[] args = new object[]{"", 3};
			
			// Needs at least two non-empty values, which are joined with a dot: {"Ns", "Page"}
			// closes with {"Ns.Page", 3}. Otherwise the modal stays open.
			if(val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
			{
				args[0] = val[0].ToString() + "." + val[1].ToString();
				
				CloseModalView(args);
			}
				
			return res;
		}
		
		public Result DetailCreatePageClosed(params object[] val)
		{
			Result res = Result.Success;
			object[] args = new object[]{"", 1};
			
			// Same rule as SelectDetailPageClosed, but the number returned is 1.
			if(val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
			{
				args[0] = val[0].ToString() + "." + val[1].ToString();
				
				CloseModalView(args);
			}
				
			return res;
		}
		
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			
			this.ClearStateValue("RadioBtnSetting");
			this.ClearStateValue("ClassName");
			this.ClearStateValue("Description");
			this.ClearStateValue("DetailTypeKey");
		}
	}
}
