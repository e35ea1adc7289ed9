/*
 * Runs the first step of a modal wizard that chooses or creates the detail page of an inspection
 * detail type. InitView stores the type's class name, description and key in state and opens
 * PlanDetail1.aspx, and InitialLoad then presets the radio choice from state. OnNext acts on the
 * chosen option, either calling a child applet or closing the wizard. The child callbacks close
 * the wizard with an argument array whose second item is an option code. CleanUpStateSettings
 * clears the four state values that InitView sets.
 */
using System;
using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Content.Editor;
using Welririx.Core.AgencyUtils;

namespace Welririx.CDR.Planning
{
	public class PlanInspectionDetailWiz : ChildVisualApplet
	{		
		const string m_CREATEPAGETITLE = "Create Inspection Detail Type Page";
		const string m_EDITPAGETITLE = "Edit Inspection Detail Type Page";
		const string m_DEFAULTPATH = "CDR/PlanningApplication/";
		/// <summary>
		/// Header of the in-use warning. IsPageInUse appends one Inspection Type line and one
		/// Detail Type line for each other detail type using the page.
		/// </summary>
		const string m_INSPECTIONTYPEFOUND = "Page is used by: \r\n\r\n"; 
		const string m_INSPECTIONTYPE = "Inspection Type";
		const string m_DETAILTYPE = "Detail Type";
		#region Public Methods
		public PlanInspectionDetailWiz() : base()
		{	
		}

		protected override Result InitialLoad()
		{
			Result myResult = Result.Success;  
			
			// The radio control is set from the value InitView saved, before base.InitialLoad
			// runs.
			SetControlValue("rbaPlanDetail1", (string) GetStateValue("RadioBtnSetting"));
			myResult = base.InitialLoad();
			return myResult;
		}

		public Result InitView(System.Object val)
		{
			Result myResult = Result.Success;
			
			try
			{
				IInspectionDetailType myInspectionDetailType = (IInspectionDetailType) val;
				string PageClassName = myInspectionDetailType.ClassName;
				string PageDescription = myInspectionDetailType.Description;

				// Option 1 is preselected for a type with no class name, and option 2 when one
				// exists.
				int myRadioButton = 1;
				if(PageClassName.Length > 0)
				{
					myRadioButton = 2;
				}
				
				SaveStateValue("RadioBtnSetting",myRadioButton.ToString());
				SaveStateValue("ClassName",PageClassName);
				SaveStateValue("Description",PageDescription);
				SaveStateValue("DetailTypeKey",myInspectionDetailType.InspectionDetailTypeKey);

				myResult = OpenModalWindow(this.PagePath + "/PlanDetail1.aspx",320,236,"Inspection Details");
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
			}
			return myResult;
		}
		#endregion
		#region Private Methods
        [Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
		private Result RemoveAgencyPageExtension(string PageClass)
		{
			Result myResult = Result.Success;

            // 
            // CSR #90437, this  page extension process has been moved to AgencyUtils component
            //
 
			return myResult;
		}
		
		/// <summary>
		/// Returns true when any detail type other than the one in DetailTypeKey state uses page as
		/// its class name, and shows a message listing those types. Any exception shows an error
		/// box and also returns true.
		/// </summary>
		private bool IsPageInUse(string page)
		{
			bool Found = false;
			Result myResult = Result.Success;
			string warningMessage = "";
			
			try
			{
				int detailTypeKey = (int) GetStateValue("DetailTypeKey");
				IInspectionDetailTypeCollection collection = (IInspectionDetailTypeCollection) base.NewComponent("Welririx.CDR.Planning.InspectionDetailTypeCollection");
				
				myResult = collection.Load();
				if (myResult.IsSuccess && collection != null)
				{
					warningMessage = m_INSPECTIONTYPEFOUND;
					
					foreach (IInspectionDetailType detailType in collection)
					{
						if (detailType.ClassName == page)
						{
							if (detailType.InspectionDetailTypeKey != detailTypeKey)
							{	
								warningMessage = warningMessage + m_INSPECTIONTYPE + ":\t" + detailType.InspectionType.Code +"\r\n";
								warningMessage = warningMessage + m_DETAILTYPE + ":\t"  + detailType.Description + "\r\n";

								Found = true;
							}
						}
					}
				}  

				if (Found == true)
				{
					OpenMessageBox(warningMessage);
				}
			}
			catch(System.Exception e)
			{
				OpenErrorBox(e);
				Found = true;
			}
			return Found;
		}
		#endregion

		#region Event Handlers
		public Result OnNext()
		{
			Result myResult = Result.Success;

			string strPath = m_DEFAULTPATH;
			// The radio value is read through the decorated control name and parsed as an int, so
			// it must be a number string.
			int myRadioButton = int.Parse((string) GetControlValue(GetDecoratedName("rbaPlanDetail1")));
			string className = (string) GetStateValue("ClassName");
			string description = (string) GetStateValue("Description");
			
			switch(myRadioButton)
			{
				case 1:
					myResult = CallChildApplet("Welririx.Core.AgencyUtils.CreateDetailPageWizard",
						new EventDelegate(DetailCreatePageClosed), 
						new object[] { m_CREATEPAGETITLE,
										 "Welririx.CDR.Planning.InspectionDetail",
										 "Welririx.CDR.Planning.PlanInspectionDetailsPopupApplet",
										 strPath }); 
					break;
				case 2:
					// Editing needs an existing class name; with none, nothing happens and Success
					// is returned.
					if (className.Length > 0)
					{
						myResult = CallChildApplet("Welririx.Content.Editor.PageEditorApplet",
							new EventDelegate(DetailEditPageClosed), 
							new object[] { false, className, m_EDITPAGETITLE, description });
					}
					break;
				case 3:
					myResult = CallChildApplet("Welririx.CDR.Planning.PlanInspectionDetailsPopupApplet",
						new EventDelegate(SelectDetailPageClosed)); 
					break;
				case 4:
					// Closes with {className, 1, ""} when another detail type uses the page,
					// otherwise with {"", 4, className}.
					if (className.Length > 0)
					{
						object [] myArgs = new object[3] {"",1,""};
							
						if(IsPageInUse(className))
						{
							myArgs[0] = className;
						}
						else
						{
							myArgs[1] = 4;
							myArgs[2] = className;
						}	
	
						CloseModalView(myArgs);
					}
					break;
			}
			return myResult;
		}

		public Result DetailEditPageClosed(params object [] val)
		{
			Result myResult = Result.Success;
			
			return myResult;
		}	
		/// <summary>
		/// When the child returns at least two non-empty values, such as {"A", "B"}, closes with
		/// {"A.B", 3}; otherwise the wizard stays open.
		/// </summary>
		public Result SelectDetailPageClosed(params object [] val)
		{
			Result myResult = Result.Success;

			object [] myArgs = new object[2] {"",3};
	
			if(val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0 )
			{
				myArgs[0] = val[0].ToString() + "." + val[1].ToString();

				CloseModalView(myArgs);
			}	
			return myResult;
		}

		/// <summary>
		/// Works like SelectDetailPageClosed, but closes with code 1 instead of 3.
		/// </summary>
		public Result DetailCreatePageClosed(params object [] val)
		{
			Result myResult = Result.Success;

			object [] myArgs = new object[2] {"",1};

			if(val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0 )
			{
				myArgs[0] = val[0].ToString() + "." + val[1].ToString();

				CloseModalView(myArgs);
			}	
			return myResult;
		}

		/// <summary>
		/// Clears the values InitView saved so a later run of the wizard does not inherit them.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("RadioBtnSetting");
			ClearStateValue("ClassName");
			ClearStateValue("Description");
			ClearStateValue("DetailTypeKey");
		}
	}
	#endregion

}
