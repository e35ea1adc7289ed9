using System;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	public class HearingTemplate : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET fills each protected field from the markup control with the same ID. If a field
		/// is renamed on one side only, it stays null.
		/// </summary>
		protected Welririx.UI.Web.Controls.EditBox ebHearingType;
		protected Welririx.UI.Web.Controls.EditBox ebEffective;
		protected Welririx.UI.Web.Controls.EditBox ebExpire;
		protected Welririx.UI.Web.Controls.EditBox ebAddOnState;
		protected Welririx.UI.Web.Controls.EditBox ebCondFormula;
		protected Welririx.UI.Web.Controls.EditBox ebMaxLoad;
		protected Welririx.UI.Web.Controls.EditBox ebName;
		protected Welririx.UI.Web.Controls.EditBox ebLocation;
		protected Welririx.UI.Web.Controls.GroupBox gbRecurrence;
		protected Welririx.UI.Web.Controls.GroupBox gbSOP;
		protected Welririx.UI.Web.Controls.HTMLComments htmlSOP;
		protected Welririx.UI.Web.Controls.GridColumn gcKey;
		protected Welririx.UI.Web.Controls.Grid gdAttendee;
		protected Welririx.UI.Web.Controls.UserControlContainer UserControlContainer1;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;
		private void Page_Load(object sender, System.EventArgs e)
		{
	 
		}
		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so Page_Load is already subscribed when the
		/// Init handlers run. Without this call, Page_Load never fires.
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
