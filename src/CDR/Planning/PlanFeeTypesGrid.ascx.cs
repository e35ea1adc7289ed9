namespace Welririx.CDR.Planning
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.Core.Business;
	
	/// <summary>
	///		Summary description for PlanFeeTypesGrid.
	/// </summary>
	public abstract class PlanFeeTypesGrid : System.Web.UI.UserControl
	{

		/// <summary>
		/// Each column field is bound by ID to the .ascx markup. Renaming one without its tag
		/// leaves it null.
		/// </summary>
		protected Welririx.UI.Web.Controls.GridColumn gcIsDays;
		protected Welririx.UI.Web.Controls.GridColumn gcCondition;
		protected Welririx.UI.Web.Controls.GridColumn gcConditionKey;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn1;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn2;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn4;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn5;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn6;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn7;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn8;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn9;
		protected Welririx.UI.Web.Controls.GridColumn gridColumn3;
		
		/// <summary>
		/// The class is abstract, so it is never created directly. ASP.NET instantiates the class
		/// generated from the .ascx, which derives from it.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gridFeeTypes;

		private void Page_Load(object sender, System.EventArgs e)
		{
		    
		}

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
	}
}
