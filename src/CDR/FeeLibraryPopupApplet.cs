namespace Welririx.CDR
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.Search;
	using Welririx.CDR.Planning;

	/// <summary>
	/// The popup in which a user picks an entry of the fee library of a product family: the fees of one
	/// class whose code and description start with those typed.
	/// </summary>
	public class FeeLibraryPopupApplet : SearchApplet
	{
		/// <summary>The moniker of the applet.</summary>
		public const string MonikerName = "Welririx.CDR.FeeLibraryPopupApplet";

		/// <summary>
		/// The template under which the FeeType fields below are named in the criteria.
		/// </summary>
		private const string SearchTemplateID = "CDR";

		private CDRProductFamily m_ProductFamily;
		private ApplicationFeeType m_FeeClass;
		private string m_FeeCode;
		private string m_FeeDescription;

		/// <summary>
		/// Opens the popup on the library of a product family, on the fees of a class (None: of every
		/// class), searching first for the code and description given (empty: any).
		/// </summary>
		public Result InitView(CDRProductFamily productFamily, ApplicationFeeType feeClass, string feeCode, string feeDescription)
		{
			m_ProductFamily = productFamily;
			m_FeeClass = feeClass;
			m_FeeCode = feeCode;
			m_FeeDescription = feeDescription;
			// The values are kept before the page opens because InitialLoad and PerformSearch read
			// them.
			return InitView(true, PagePath + "/FeeLibraryPopup.aspx");
		}

		/// <summary>Puts the code and description given into the search boxes, then lists the fees.</summary>
		protected override Result InitialLoad()
		{
			// A null code or description starts its box blank.
			SetControlValue("ebFeeCode", m_FeeCode ?? "");
			SetControlValue("ebFeeDescription", m_FeeDescription ?? "");
			return base.InitialLoad();
		}

		/// <summary>
		/// Lists the fees of the library of the product family and class whose code and description
		/// start with those in the search boxes.
		/// </summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			// The family always filters. The class filters only when it is not None, and the code
			// and description only when typed, so blank boxes list every fee of the class.
			criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.CDRProductFamily", ComparisonOperator.Equal, (int)m_ProductFamily));
			if (m_FeeClass != ApplicationFeeType.None)
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.FeeClass", ComparisonOperator.Equal, (int)m_FeeClass));
			string feeCode = (string)GetControlValue("ebFeeCode");
			if (!string.IsNullOrEmpty(feeCode))
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.FeeCode", ComparisonOperator.StrStartsLike, feeCode));
			string feeDescription = (string)GetControlValue("ebFeeDescription");
			if (!string.IsNullOrEmpty(feeDescription))
				criteria.Add(new IDOperativeByCommonID(SearchTemplateID, "FeeType.FeeDescription", ComparisonOperator.StrStartsLike, feeDescription));
			return base.PerformSearch(criteria, true);
		}
	}
}
