namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.UI.Web.Controls;
	
	public partial class PlanInitialDepositTypesGridMileStone : System.Web.UI.UserControl
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.InitializeComponent();
			// Calling base last raises Init after InitializeComponent has already hooked
			// Page_Load, so the later Load event reaches it.
			base.OnInit(e);
		}
		
		/// <summary>
		///Required method for Designer support - do not modify
		///the contents of this method with the code editor.
		///</summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
