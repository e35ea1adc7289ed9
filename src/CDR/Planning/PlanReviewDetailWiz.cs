/*
 * Runs a modal wizard for one review detail type's page. InitView saves the type's class name,
 * description and key in state and opens the PlanDetail1 dialog. InitialLoad restores the dialog's
 * radio choice from that state. OnNext either starts a child applet (create wizard, page editor or
 * page picker) or closes the dialog to remove the page. The Closed callbacks join a child's
 * package and class into a page name and close the dialog with it.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.CDR.Planning
{
  public class PlanReviewDetailWiz : ChildVisualApplet
	{
	private const string m_CREATEPAGETITLE = "Create Review Detail Type Page";
	private const string m_EDITPAGETITLE = "Edit Review Detail Type Page";
	private const string m_DEFAULTPATH = "CDR/PlanningApplication/";
	private const string m_REVIEWTYPEFOUND = "Page is used by: \r\n\r\n";
	private const string m_REVIEWTYPE = "Review Type";
	private const string m_DETAILTYPE = "Detail Type";

	public PlanReviewDetailWiz()
	  {
	  }

	/// <summary>
	/// Initial load method for the applet.
	/// </summary>
	/// <returns>A result object containing the completion code of the operation and any errors.</returns>
		protected override Result InitialLoad()
			{
			Result res = Result.Success;

			// we need to set the value so when ever this page shows up we will have the default value populated
			SetControlValue( "rbaPlanDetail1", (string)GetStateValue("RadioBtnSetting") );
			res = base.InitialLoad();
			return res;
			}

	public Result InitView(object val)
		{
		Result res = Result.Success;

		try
			{
			IReviewDetailType iDetailType = (IReviewDetailType)val;
			string sPageClass = iDetailType.ClassName;
			string sDescription = iDetailType.Description;
			int iSelection = 1; // create is default

			
			// An empty class name keeps create (1); any other name, e.g. "A.B", selects edit (2).
			// A null ClassName throws here, so InitView shows an error box and returns Failure.
			if( sPageClass.Length > 0 )
			  iSelection = 2; // edit

			SaveStateValue("RadioBtnSetting", iSelection.ToString());
			SaveStateValue("ClassName", sPageClass);
			SaveStateValue("Description", sDescription);
			SaveStateValue("DetailTypeKey", iDetailType.ReviewDetailTypeKey);
			// The state values must be saved first, because the dialog's InitialLoad and OnNext
			// read them back.
			res = OpenModalWindow( PagePath + "/PlanDetail1.aspx", 320, 236, "Review Details");
			}
		catch ( Exception ex)
			{
			OpenErrorBox(ex);
			res = Result.Failure;
			}
		return res;
		}


	[System.Obsolete("CSR #90437, This process is no longer required, it's now handled by the AgencyUtils Applet.")]
	private Result RemoveAgencyPageExtension( string PageClass)
	{
		Result res = Result.Success;

		return res;
	}

	/// <summary>
	/// Returns true when another detail type, with a key other than the one being edited, uses the
	/// same page class. It then shows a box with each such type's review type code and description.
	/// A failed load returns false, while any exception returns true.
	/// </summary>
	private bool IsPageInUse(string page)
	  {
	  bool found = false;
	  Result res = Result.Success;
	  string sMessage = "";
	  try
		{
		int iCurrentReviewDetailTypeKey = (int) GetStateValue("DetailTypeKey");

		IReviewDetailTypeCollection iDetailTypeCollection = (IReviewDetailTypeCollection)NewComponent("Welririx.CDR.Planning.ReviewDetailTypeCollection");
		res = iDetailTypeCollection.Load();

		if (res.IsSuccess && iDetailTypeCollection != null)
			{
			sMessage = m_REVIEWTYPEFOUND;
			foreach (IReviewDetailType iDetail in iDetailTypeCollection)
				{
				if ( iDetail.ClassName == page && iDetail.ReviewDetailTypeKey != iCurrentReviewDetailTypeKey)
					{
					sMessage = sMessage + "Review Type:\t" + iDetail.ReviewType.Code + "\r\n";
					sMessage = sMessage + "Detail Type:\t" + iDetail.Description + "\r\n";

					found = true;
					}

				}

			}

		if( found )
		  OpenMessageBox(sMessage);
		}

	  catch (Exception ex)
		{
		OpenErrorBox(ex);
		found = true;
		}

	  return found;
	  }

	public Result OnNext()
		{
		Result res = Result.Success;
		string packagePath = m_DEFAULTPATH;
		// Only values 1 to 4 are handled; any other number matches no case, and OnNext returns
		// Success without acting.
		int iSelect = int.Parse((string)GetControlValue( GetDecoratedName("rbaPlanDetail1") ));
		string sPageClass = (string)GetStateValue("ClassName");
		string sPageDesc = (string)GetStateValue("Description");

		switch(iSelect)
			{
			case 1:
				res = CallChildApplet( "Welririx.Core.AgencyUtils.CreateDetailPageWizard",
							new EventDelegate(DetailCreatePageClosed),
							new object[] { m_CREATEPAGETITLE,
												"Welririx.CDR.Planning.ReviewDetail",
												"Welririx.CDR.Planning.PlanReviewDetailsPopupApplet",
												packagePath });

				break;

			case 2:
			// edit page
			// check and see if we have a page, if so open up the page editor
				if( sPageClass.Length > 0 )
				{
				// DetailEditPageClosed only returns Success, so the dialog stays open after
				// editing.
				res = CallChildApplet( "Welririx.Content.Editor.PageEditorApplet", new EventDelegate(DetailEditPageClosed), new object[]{false, sPageClass, m_EDITPAGETITLE, sPageDesc} );
				}
				break;

			case 3:
				res = CallChildApplet("Welririx.CDR.Planning.PlanReviewDetailsPopupApplet", new EventDelegate(SelectDetailPageClosed));
			  break;
			case 4:
			  if (sPageClass.Length > 0)
				{
				// Removal closes the dialog with [page, 1, ""] while another type uses the page,
				// or with ["", 4, page] when it is free. Without a class name, nothing happens.
				object[] vals = new object[3];
				vals[0] = "";
				vals[1] = 1;
				vals[2] = "";

				if (IsPageInUse(sPageClass) == false)
				  {
				  vals[1] = 4;
				  vals[2] = sPageClass;
				  }
				else
				  vals[0] = sPageClass;
				CloseModalView( vals );
				}
				break;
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

		object[] retValues = new object[2];
		retValues[0] = "";
		retValues[1] = 3;
		// val[0] is the package, val[1] is the class
		if (val.Length > 1 && val[0].ToString().Length > 0 && val[1].ToString().Length > 0)
		  {
		  // For example, "CDR.Planning" and "MyPage" give "CDR.Planning.MyPage", returned with
		  // code 3. An empty part leaves the dialog open.
		  retValues[0] = val[0].ToString() + "." + val[1].ToString();

		  CloseModalView( retValues );
		  }
		
		return res;
		}

	  public Result DetailCreatePageClosed(params object[] val)
		{
		Result res = Result.Success;
		object[] retValues = new object[2];
		retValues[0] = "";
		retValues[1] = 1;

		// Joins the names as SelectDetailPageClosed does, but returns code 1.
		if( val[0].ToString().Length > 0 && val[1].ToString().Length > 0 )
		  {
		  retValues[0] = val[0].ToString() + "." + val[1].ToString();

		  CloseModalView( retValues );
		  }

		return res;
		}

	protected override void CleanUpStateSettings()
	  {
		base.CleanUpStateSettings();
		// Clears every key InitView wrote, so the next run starts fresh.
		ClearStateValue("RadioBtnSetting");
		ClearStateValue("ClassName");
		ClearStateValue("Description");
		ClearStateValue("DetailTypeKey");
		}
	}
  }
