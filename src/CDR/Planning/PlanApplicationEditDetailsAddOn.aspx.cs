using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// This is the edit AddOn page used from the Page layout hub.
	/// Lets the user add Add-ons to pages, since Add-on vars can't be added like
	/// Pass-thru's in Hub.
	/// </summary>
	public class PlanApplicationEditDetailsAddOn : InfoViewerPage
	{
		#region Controls
		/// <summary>
		/// These are the controls of PlanApplicationEditDetails except Path. Each page binds its
		/// own markup, so a control added to one is not seen by the other.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.CheckBox cbStartup;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		/// <summary>
		/// ClassName keeps its name without the eb prefix; the markup ID must match it exactly for
		/// the field to be filled.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ClassName;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.Button bSelectPage;
		/// <summary>
		/// Page_Load below is empty, so these fields are only bound, never set, by this class.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		#endregion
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
	}// end PlanApplicationEditDetailsAddOn

}
