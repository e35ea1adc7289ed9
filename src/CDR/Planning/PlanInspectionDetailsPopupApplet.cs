using System;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.CDR.Planning
{
	/// <summary>
	/// The popup of the inspection detail types in effect today, from which a detail page is chosen:
	/// the inspection detail wizard chooses an existing page here, and the inspection detail editor opens it to try it.
	/// </summary>
	public class PlanInspectionDetailsPopupApplet : ChildVisualApplet
	{
		private const string POPUPTITLE = "Inspection Detail Types";
		private const string m_DETAIL = "InspectionDetailType";
		private const string DetailTypeGridID = "DetailTypeGrid";
		private const string NavigationBarSelectButtonID = "NavBarSelectButton";

		/// <summary>The page of the popup.</summary>
		protected override string PageUrl
		{
			get { return PagePath + "/PlanInspectionDetailsPopup.aspx"; }
		}

		/// <summary>Opens the popup.</summary>
		public override Result InitView()
		{
			Result res = Result.Success;
			try
			{
				// Fixed popup size in pixels: width 625, height 296.
				res = OpenModalWindow(PageUrl, 625, 296, POPUPTITLE);
			}
			catch (Exception ex)
			{
				OpenErrorBox(ex);
			}
			return res;
		}

		/// <summary>Lists the detail types and disables the Select button until a row is picked.</summary>
		protected override Result InitialLoad()
		{
			Result res = base.InitialLoad();
			res += LoadDetailType();
			if (res.IsSuccess)
				res += Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, true));
			return res;
		}

		/// <summary>
		/// Closes the popup, handing back the page of the detail type picked: its namespace, its class
		/// name and the detail type's key (empty names and key 1 when none is picked).
		/// </summary>
		public Result OnSelect()
		{
			object[] args = new object[] { "", "", 1 };
			GridState grid = (GridState)GetControlValue(DetailTypeGridID);
			if (grid.SelectedRows.Count > 0)
			{
				string className = grid.SelectedRows[0].Cells["InspectionDetailType.ClassName"].Value.ToString();
				if (className.Length > 0)
				{
					// Splits at the last dot, e.g. "A.B.C" gives "A.B" and "C".
					args[0] = className.Substring(0, className.LastIndexOf("."));
					args[1] = className.Substring(className.LastIndexOf(".") + 1);
				}
				// The key is handed back even when the row has no class name.
				args[2] = grid.SelectedKey;
			}
			return CloseModalView(args);
		}

		/// <summary>Enables the Select button while a row is picked.</summary>
		public Result OnRowSelected()
		{
			GridState grid = (GridState)GetControlValue(DetailTypeGridID);
			// A missing grid counts as no row being picked.
			bool disable = grid == null || grid.SelectedRows.Count == 0;
			return Page.AddCommand(new CmdSetInternalButtonDisabled(NavigationBarSelectButtonID, disable));
		}

		/// <summary>Lists the detail types in effect today (effective, not expired) that have a page, by description.</summary>
		private Result LoadDetailType()
		{
			SqlBuilder sql = new SqlBuilder(CurrentUser.UserInfo.UsersDefaultProvider);
			sql.InitializeQuery();

			DBOperativeCollection operatives = new DBOperativeCollection();
			operatives.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionDetailType.ClassName", ComparisonOperator.IsNotNull, "null"));

			DBOperativeCollection effective = new DBOperativeCollection();
			effective.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionDetailType.EffectiveDate", ComparisonOperator.IsNull, "null"));
			// An effective date of today counts as already in effect.
			effective.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionDetailType.EffectiveDate", ComparisonOperator.LessThanOrEqual, ServerApplication.GetDateNow()));
			operatives.Add(new IDOpNestCollection(effective, Concatinator.AND, Concatinator.None));

			DBOperativeCollection notExpired = new DBOperativeCollection();
			notExpired.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionDetailType.ExpireDate", ComparisonOperator.IsNull, "null"));
			// GreaterThan excludes an expiry date of today, so a type expiring today is not
			// listed.
			notExpired.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionDetailType.ExpireDate", ComparisonOperator.GreaterThan, ServerApplication.GetDateToday()));
			operatives.Add(new IDOpNestCollection(notExpired, Concatinator.AND, Concatinator.None));
			sql.SetAllWhereOperatives(operatives);

			sql.AddTableToQuery("CDR.Planning", m_DETAIL);
			sql.AddSelectColumn("CDR.Planning", "InspectionDetailType.InspectionDetailTypeKey");
			sql.AddSelectColumn("CDR.Planning", "InspectionDetailType.InspectionType.Code");
			sql.AddSelectColumn("CDR.Planning", "InspectionDetailType.Description");
			sql.AddSelectColumn("CDR.Planning", "InspectionDetailType.AddOnConditionFormula.HandlerDisplayName");
			sql.AddSelectColumn("CDR.Planning", "InspectionDetailType.ClassName");
			sql.AddOrderBy("CDR.Planning", "InspectionDetailType.Description");

			DataSetPager dsPager;
			Result res = sql.ExecuteSql(out dsPager);
			// When no table comes back the grid stays empty, while the result still reports
			// success.
			if (res.IsSuccess && dsPager.Tables.Count > 0)
				((GridState)GetControlValue(DetailTypeGridID)).AddData(dsPager.Tables[0]);
			return res;
		}
	}
}
