using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.CDR.Planning
{	
	public class HearingTemplateAttendee : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// ASP.NET assigns these fields from controls whose ID matches the field name, so renaming
		/// a field without its ID leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments htmlAttndComments;
		protected Welririx.UI.Web.Controls.EditBox ebAttendeeTitle;
		protected Welririx.UI.Web.Controls.EditBox ebAttendeeName;
		protected Welririx.UI.Web.Controls.EditBox ebAttndExpireDate;
		protected Welririx.UI.Web.Controls.EditBox ebAttndEffectiveDate;
		protected Welririx.UI.Web.Controls.GroupBox GroupBox1;
		protected Welririx.UI.Web.Controls.NavigationBar NavigationBar1;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Runs after InitializeComponent, so Page_Load is attached to Load before base Init
			// work.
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
