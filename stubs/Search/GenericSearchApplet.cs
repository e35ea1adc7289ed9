// Stand-in for the Welririx platform: the generic search popup, which lists the components of a
// moniker by one field, narrowed to the values that start with what the user types; the row picked
// (its key the field's value) goes back to the caller.
namespace Welririx.Search
{
	using Welririx.Core;
	using Welririx.Core.Data;
	using Welririx.UI.Web.Controls;

	/// <summary>The search of the components of a moniker by one field.</summary>
	public class GenericSearchApplet : SearchApplet
	{
		private string m_CommonId;
		private string m_Field;

		/// <summary>Opens the search of the components of <paramref name="moniker"/> ("Welririx.CDR.Planning.StatusCode") by <paramref name="field"/> ("StatusCode.Code").</summary>
		public Result InitView(string moniker, string field)
		{
			m_CommonId = moniker.Substring("Welririx.".Length, moniker.LastIndexOf('.') - "Welririx.".Length);
			m_Field = field;
			Result result = InitView(true, false, "Search/GenericSearch.aspx", new DBOperativeCollection());
			((Grid)FindControl("gSearchResults")).Columns = "gcValue=" + field.Substring(field.IndexOf('.') + 1);
			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			return result.IsSuccess ? OnSearch() : result;
		}

		/// <summary>Lists the components whose field starts with the text typed.</summary>
		protected override Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.Add(new IDOperativeByCommonID(m_CommonId, m_Field, ComparisonOperator.StrStartsLike, GetControlValue("ebSearchFor")));
			return base.PerformSearch(criteria, true);
		}
	}
}
