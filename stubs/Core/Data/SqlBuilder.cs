// Stand-in for the Welririx platform: a query built from a table, criteria and columns, run on the store.
namespace Welririx.Core.Data
{
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using Welririx.Core.Business;
	using Welririx.Core.Data.Paging;

	/// <summary>A query of the columns of one component's table.</summary>
	public class SqlBuilder
	{
		private readonly List<string> m_Columns = new List<string>();
		private DBOperativeCollection m_Wheres = new DBOperativeCollection();
		private string m_Moniker;
		private string m_Sort;

		public SqlBuilder(DataProvider provider)
		{
		}

		public void InitializeQuery()
		{
			m_Columns.Clear();
			m_Wheres = new DBOperativeCollection();
			m_Moniker = null;
			m_Sort = null;
		}

		public void SetAllWhereOperatives(DBOperativeCollection wheres)
		{
			m_Wheres = wheres;
		}

		/// <summary>Queries the table of the component <paramref name="component"/> of the module <paramref name="commonId"/>.</summary>
		public void AddTableToQuery(string commonId, string component)
		{
			if (m_Moniker == null)
				m_Moniker = "Welririx." + commonId + "." + component;
		}

		/// <summary>Selects a field ("Component.Field", or "Component.Reference.Field": a field of a component it holds), a column named so.</summary>
		public void AddSelectColumn(string commonId, string field)
		{
			m_Columns.Add(field);
		}

		/// <summary>Orders the rows by a field ("Component.Field").</summary>
		public void AddOrderBy(string commonId, string field)
		{
			m_Sort = "[" + field.Split('.').Last() + "]";
		}

		/// <summary>Runs the query: one table of the selected columns of the matching rows.</summary>
		public Result ExecuteSql(out DataSetPager result)
		{
			result = new DataSetPager();
			DataTablePager table = new DataTablePager();
			foreach (string column in m_Columns)
				table.Columns.Add(column);
			System.Type type = ServerApplication.NewComponent(m_Moniker).GetType();
			foreach (BusinessComponent item in BusinessComponent.Select(type, m_Wheres.Count == 0 ? null : m_Wheres.Filter(type), m_Sort))
				table.Rows.Add(m_Columns.Select(c => FieldValue(item, c.Split('.').Skip(1))).ToArray());
			result.Tables.Add(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>The value at the end of a path of fields; a component's key where the path ends on a component.</summary>
		private static object FieldValue(object item, IEnumerable<string> path)
		{
			foreach (string name in path)
				item = item == null ? null : item.GetType().GetProperty(name).GetValue(item, null);
			return item is BusinessComponent ? ((BusinessComponent)item).KeyValue : item;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	using System.Collections.Generic;

	/// <summary>The tables a query returns.</summary>
	public class DataSetPager
	{
		public List<DataTablePager> Tables { get; } = new List<DataTablePager>();
	}

	/// <summary>A table of rows a query returns.</summary>
	public class DataTablePager : System.Data.DataTable
	{
	}
}
