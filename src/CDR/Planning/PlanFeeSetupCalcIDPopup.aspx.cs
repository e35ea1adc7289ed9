namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


	/// <summary>
	///		Summary description for PlanFeeSetupCalcIDPopup.
	/// </summary>
	public class PlanFeeSetupCalcIDPopup : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Gives callers access to CalcGrid. It is null until the control tree exists, so read it
		/// only after Init has begun.
		/// </summary>
		public  Welririx.UI.Web.Controls.Grid SelectionGrid
		{
			get { return CalcGrid;  }
		}

		protected Welririx.UI.Web.Controls.GridColumn intName;

		protected Welririx.UI.Web.Controls.NavigationBar PageNavBar;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected Welririx.UI.Web.Controls.Button button3;
		protected Welririx.UI.Web.Controls.Grid CalcGrid;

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
