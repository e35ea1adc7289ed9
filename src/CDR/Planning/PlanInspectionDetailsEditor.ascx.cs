using System;
using Welririx.UI.Web.Controls;
using Welririx.Core;

namespace Welririx.CDR.Planning
{
	public class PlanInspectionDetailsEditor : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// Field names must match the control IDs in the markup, or the field is never assigned and
		/// stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupBox Groupbox2;
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormula;
		protected Welririx.UI.Web.Controls.EditBox ebOrderNo;
		protected Welririx.UI.Web.Controls.EditBox ebProcessState;
		protected Welririx.UI.Web.Controls.EditBox ebConditionFormulaKey;
		protected Welririx.UI.Web.Controls.EditBox ebEffectiveDate;
		protected Welririx.UI.Web.Controls.EditBox ebExpireDate;
		protected Welririx.UI.Web.Controls.EditBox PagePathEditBox;
		protected Welririx.UI.Web.Controls.EditBox DetailPageEditBox;
		protected Welririx.UI.Web.Controls.NavigationBar nbDetail;
		private void Page_Load(object sender, System.EventArgs e)
		{
	 
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent subscribes Page_Load and must run before base.OnInit. Dropping it
		/// leaves Load unhandled.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
