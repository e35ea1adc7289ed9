namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.UI.Web.Controls;
	
	/// <summary>
	///This feature allows you to create new screens to enter data. <p>Form/Page Title is a label that is displayed above the screen.</p>
	///        <p>Class Name is the source code of the screen. It should be the same as the form/page title with out spaces.
	///        This is a required value. Please note that screens should not be created as &apos;Public&apos;.</p>
	///        <p>Description is a description of the screen (for reference only).</p>
	///        <p>Order No is the order in which the screen should display in the Hearing Details list.
	///        This is a required value.</p>
	///        <p>Please note that the label of the button is the same as the Form/Page Title.</p>
	///        <p>Key values for this screen are PlanHearingDetailsKey, HearingDetailTypeKey. This information is stored in the
	///        Welririx Communication Layer (HCL) and can be used to reference the data in the database.</p>
	///        <p>It is recommended that this screen be hard coded. By hard coding at this level you will be able to move forward with
	///        no loss to your hard coded changes in upgrades of form 3.11.
	///        </p>
	///        <p>Font limitation: Font sizes can only be 8, 10 or 12 points.
	///        Font styles can only be Arial, Courier, TimesRoman or Tahoma only.</p>
	///        <p>Early Bind Example: Me.txtBox.Text = CType(GetDataProviderValue(ANI_PLANHEARING_DETAIL3_ORDER_NO), String)</p>
	///        <p>Late Bind Example: Me.txtBox.Text = CType(GetDataProviderValue( &quot;P.ANI_PLANHEARING_DETAIL3_ORDER_NO&quot;), String)</p>
	///        <p>Setting Legacy Field Value: AppendLegacyFields(ANI_PLANHEARING_DETAIL3_AUTHOR, CType(Me.txtAuthor.Text, Object))
	///        </p>
	///        <p>Binding Rules: CTRL.Value, CTRL.Text (same as Value), CTRL.Checked (for check and radio button),
	///        CTRL.Focus(for setting focus to a control)</p>
	///        <p>Application Type Specifier: Application Type, Application Number and Hearing Detail Key must be included in the querystring. The number 1 is for Plannings.</p>
	///        <p>A sample Query String:
	///        &lt;A href=<span class='code-quote'>&quot;Calendar3.aspx?AppType=1&amp;AppNumber=PERM-99-00000100-P01&amp;HearingDetailKey=204958&quot;</span> target=_blank&gt;
	///        Calendar Demo-<span class='code-keyword'>with</span> QueryString&lt;/A&gt; &lt;BR&gt;
	///        Call to get Hearing Key: ANI_PLANHEARING_KEY, Call to get Application Key: ANI_APPLICATION_KEY
	///        </p>
	///        <p>See Appendix F of Configuration Guide for additional information and examples on Application Type Specifier.</p>
	/// </summary>
	public partial class PlanHearingDetailsAddOnEditor : Welririx.UI.Web.Controls.InfoViewerPage
	{
		/// <summary>
		/// Load does nothing here. The page's controls, such as the edit boxes, the navigation bar
		/// and the Select Page button, are declared in the designer part of this partial class.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
		}
		
		protected override void OnInit(System.EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			this.InitializeComponent();
			// The Load handler is hooked before base.OnInit raises Init, so it exists before Load
			// fires.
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
