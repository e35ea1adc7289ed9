using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
/// <summary>
	/// This page is used when the input type is detail and the
	///  selection was to create a new detail page.
	/// </summary>
	public class PlanApplicationEditDetails : InfoViewerPage
	{
		/// <summary>
		/// ASP.NET fills each of these protected fields from the markup control whose ID matches
		/// its name; a field renamed without its control stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox  ClassName;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.CheckBox cbStartup;
		/// <summary>
		/// Path and ClassName keep their names as they stand, without the eb prefix; the markup IDs
		/// must match them exactly.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox Path;		
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;

		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.Button bSelectPage;
		/// <summary>
		/// No handler in this class is attached to nbDetail or bSelectPage.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;

		//----------------------------------------------------------------
		/// <summary>
		/// Called when the page is loaded.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">A EventArgs that contains the event data.</param>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}// end Page_Load

		//----------------------------------------------------------------
		/// <summary>
		/// Called when the page is initialized.
		/// </summary>
		/// <param name="e">A EventArgs that contains the event data.</param>
		protected override void OnInit(System.EventArgs e)
		{
			// Add any page initializations here.
			InitializeComponent();
			
			// Now call the base form after initializing the objects.
			base.OnInit(e);
		}// end OnInit Method

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
