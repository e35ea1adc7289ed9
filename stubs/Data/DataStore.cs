// Stand-in for the Welririx platform: the suite's database, replaced by a DataSet
// (one table per component class) kept in an XML file, or in memory without one.
namespace Welririx.Data
{
	using System;
	using System.Data;
	using System.IO;
	using System.Linq;

	/// <summary>The store that components load from and save to.</summary>
	public class DataStore
	{
		private readonly DataSet m_Data = new DataSet("Store");
		private readonly DataSet m_Seed = new DataSet("Store");
		private readonly string m_File;
		private int m_Transactions;

		/// <summary>Opens the store kept in <paramref name="file"/> (null: in memory); seed rows fill tables the store does not hold yet.</summary>
		public DataStore(string file, Stream seed)
		{
			m_File = file;
			if (seed != null)
				m_Seed.ReadXml(seed, XmlReadMode.InferSchema);
			if (file != null && File.Exists(file))
				m_Data.ReadXml(file, XmlReadMode.Auto);
			m_Data.AcceptChanges();
		}

		/// <summary>The table of a component class, with a column for each field it keeps.</summary>
		public DataTable Table(string name, Tuple<string, Type>[] columns)
		{
			DataTable table = m_Data.Tables[name];
			bool created = table == null;
			if (created)
				table = m_Data.Tables.Add(name);
			foreach (Tuple<string, Type> column in columns)
			{
				DataColumn existing = table.Columns[column.Item1];
				if (existing == null)
				{
					table.Columns.Add(column.Item1, column.Item2);
				}
				else if (existing.DataType != column.Item2)
				{
					// a file written by hand holds text only: give the column its type
					DataColumn typed = table.Columns.Add(column.Item1 + "$", column.Item2);
					foreach (DataRow row in table.Rows)
						row[typed] = ToColumnValue(row[existing], column.Item2);
					table.Columns.Remove(existing);
					typed.ColumnName = column.Item1;
					table.AcceptChanges();
				}
			}
			if (created && m_Seed.Tables.Contains(name))
			{
				foreach (DataRow seedRow in m_Seed.Tables[name].Rows)
				{
					DataRow row = table.NewRow();
					foreach (DataColumn column in seedRow.Table.Columns)
					{
						if (table.Columns.Contains(column.ColumnName))
							row[column.ColumnName] = ToColumnValue(seedRow[column], table.Columns[column.ColumnName].DataType);
					}
					table.Rows.Add(row);
				}
				table.AcceptChanges();
			}
			return table;
		}

		private static object ToColumnValue(object value, Type type)
		{
			if (value == null || value == DBNull.Value || (value is string && (string)value == ""))
				return DBNull.Value;
			return type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The rows of a table that match a DataTable.Select filter, in the given order.</summary>
		public DataRow[] Select(DataTable table, string filter, string sort)
		{
			return table.Select(filter, sort);
		}

		/// <summary>The next free number of an integer key column.</summary>
		public int NextKey(DataTable table, string keyColumn)
		{
			return table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull(keyColumn)).Select(r => Convert.ToInt32(r[keyColumn])).DefaultIfEmpty(0).Max() + 1;
		}

		/// <summary>The relation from a column holding keys (child) to the key column of the table they point to (parent), for Parent(name) in filters.</summary>
		public string Relation(DataColumn parentKey, DataColumn child)
		{
			string name = child.Table.TableName + "_" + child.ColumnName;
			if (!m_Data.Relations.Contains(name))
				m_Data.Relations.Add(name, parentKey, child, false);
			return name;
		}

		/// <summary>Starts a transaction; one started inside another ends with the outermost.</summary>
		public void BeginTransaction()
		{
			m_Transactions++;
		}

		/// <summary>Ends a transaction; the outermost keeps the changes made since it started.</summary>
		public void CommitTransaction()
		{
			if (m_Transactions > 0)
				m_Transactions--;
			Save();
		}

		/// <summary>Undoes every change made since the outermost transaction started.</summary>
		public void RollBackTransaction()
		{
			m_Transactions = 0;
			m_Data.RejectChanges();
		}

		/// <summary>Writes the store to its file, if it has one; inside a transaction, when it ends.</summary>
		public void Save()
		{
			if (m_Transactions > 0)
				return;
			m_Data.AcceptChanges();
			if (m_File != null)
				m_Data.WriteXml(m_File, XmlWriteMode.WriteSchema);
		}
	}
}
