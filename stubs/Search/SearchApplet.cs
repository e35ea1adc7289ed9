// Stand-in for the Welririx platform: the search popup. Its view holds criteria boxes (markup:
// Component = the common id of the searched module, Field = the path of the field searched) and a
// grid of results bound to "SearchResults"; the row the user picks goes back to the caller.
namespace Welririx.Search
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;

	/// <summary>A popup that searches components and hands back the one picked.</summary>
	public abstract class SearchApplet : ChildVisualApplet
	{
		/// <summary>The component list id of the results, to which the view's grid is bound.</summary>
		public const string ResultsID = "SearchResults";

		private DBOperativeCollection m_Wheres = new DBOperativeCollection();
		private bool m_SearchAtOnce;

		/// <summary>Opens the search view and lists the results at once.</summary>
		protected Result InitView(bool modal, string url)
		{
			return InitView(modal, true, url, new DBOperativeCollection());
		}

		/// <summary>Opens the search view; <paramref name="searchAtOnce"/>: the results are listed when it opens; <paramref name="wheres"/>: criteria every search keeps.</summary>
		protected Result InitView(bool modal, bool searchAtOnce, string url, DBOperativeCollection wheres)
		{
			m_SearchAtOnce = searchAtOnce;
			m_Wheres = wheres ?? new DBOperativeCollection();
			return modal ? OpenModalWindow(url, 0, 0, "Search") : SetViewPage(url);
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess && m_SearchAtOnce)
				result = PerformSearch(Criteria(), false);
			return result;
		}

		/// <summary>Searches with the criteria typed in the view.</summary>
		public Result OnSearch()
		{
			return PerformSearch(Criteria(), false);
		}

		/// <summary>Closes the popup, handing the results grid (its SelectedKey the row picked) to the caller.</summary>
		public Result OnSelect()
		{
			ControlInfo results = View.Items.First(i => i.Component == ResultsID);
			return CloseModalView(true, new object[] { ((Grid)results.Control).Value });
		}

		/// <summary>Lists the components that match <paramref name="wheres"/> and the criteria the popup was opened with (<paramref name="substitute"/>: instead of them).</summary>
		protected virtual Result PerformSearch(DBOperativeCollection wheres, bool substitute)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			if (!substitute)
				criteria.AddRange(m_Wheres);
			if (wheres != null)
				criteria.AddRange(wheres);
			Type component = criteria.ComponentType();
			List<BusinessComponent> results = component == null ? new List<BusinessComponent>() : BusinessComponent.Select(component, criteria.Filter(component), null);
			CompList.Add(results, ResultsID);
			return results.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>A criterion for each criteria box the user typed in.</summary>
		private DBOperativeCollection Criteria()
		{
			DBOperativeCollection wheres = new DBOperativeCollection();
			foreach (ControlInfo info in View.Items.Where(i => i.Control is EditBox && i.Field != null))
			{
				string value = (string)((EditBox)info.Control).Value;
				if (value != "")
					wheres.Add(new IDOperativeByCommonID(info.Component, info.Field, ComparisonOperator.EqualTo, value));
			}
			return wheres;
		}
	}
}
