// Stand-in for the Welririx platform: the base of business components. Each component class
// keeps its public properties of plain types in the store table named after the class; a
// property that holds another component keeps that component's key.
namespace Welririx.Core.Business
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Reflection;
	using Welririx.Data;

	/// <summary>What every business component offers.</summary>
	public interface IBusinessComponent
	{
		Result Add();
		Result Update();
		Result Delete();
		Result LoadByKey();
		void Clear();
	}

	/// <summary>A component kept as one row of its class's table.</summary>
	public abstract class BusinessComponent : IBusinessComponent
	{
		/// <summary>The name of the key property: by default the class name followed by "Key".</summary>
		protected virtual string KeyField
		{
			get { return GetType().Name + "Key"; }
		}

		/// <summary>The key value of this component.</summary>
		public object KeyValue
		{
			get { return GetType().GetProperty(KeyField).GetValue(this, null); }
		}

		internal DataTable Table
		{
			get { return ServerApplication.Store.Table(GetType().Name, Columns(GetType())); }
		}

		/// <summary>Adds this component as a new row; an integer key left at 0 is numbered.</summary>
		public virtual Result Add()
		{
			DataTable table = Table;
			PropertyInfo key = GetType().GetProperty(KeyField);
			if (key.PropertyType == typeof(int) && (int)key.GetValue(this, null) == 0)
				key.SetValue(this, ServerApplication.Store.NextKey(table, KeyField), null);
			if (FindRow(table) != null)
				return new Result(2601, ResultSeverity.Error, "A " + GetType().Name + " with this key already exists.");
			DataRow row = table.NewRow();
			WriteRow(row);
			table.Rows.Add(row);
			ServerApplication.Store.Save();
			return Result.Success;
		}

		/// <summary>Writes this component over its row.</summary>
		public virtual Result Update()
		{
			DataRow row = FindRow(Table);
			if (row == null)
				return Result.NoDataFound;
			WriteRow(row);
			ServerApplication.Store.Save();
			return Result.Success;
		}

		/// <summary>Removes the row of this component.</summary>
		public virtual Result Delete()
		{
			DataRow row = FindRow(Table);
			if (row == null)
				return Result.NoDataFound;
			row.Delete();
			ServerApplication.Store.Save();
			return Result.Success;
		}

		/// <summary>Loads the row whose key is this component's key.</summary>
		public virtual Result LoadByKey()
		{
			DataRow row = FindRow(Table);
			if (row == null)
				return Result.NoDataFound;
			ReadRow(row);
			return Result.Success;
		}

		/// <summary>Sets every property back to its empty value.</summary>
		public virtual void Clear()
		{
			foreach (PropertyInfo property in Stored(GetType()))
			{
				if (property.PropertyType.IsInterface)
					((BusinessComponent)property.GetValue(this, null)).ClearValues();
				else
					property.SetValue(this, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null, null);
			}
		}

		private void ClearValues()
		{
			foreach (PropertyInfo property in Stored(GetType()).Where(p => !p.PropertyType.IsInterface))
				property.SetValue(this, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null, null);
		}

		private DataRow FindRow(DataTable table)
		{
			object key = KeyValue;
			return table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Equals(r[KeyField], key is Enum ? Convert.ToInt32(key) : key));
		}

		internal void WriteRow(DataRow row)
		{
			foreach (PropertyInfo property in Stored(GetType()))
			{
				object value = property.GetValue(this, null);
				if (value is BusinessComponent)
					value = ((BusinessComponent)value).KeyValue;
				if (value is Enum)
					value = Convert.ToInt32(value);
				row[property.Name] = value ?? DBNull.Value;
			}
		}

		internal void ReadRow(DataRow row)
		{
			foreach (PropertyInfo property in Stored(GetType()))
			{
				object value = row[property.Name];
				if (property.PropertyType.IsInterface)
				{
					BusinessComponent reference = (BusinessComponent)property.GetValue(this, null);
					reference.ClearValues();
					if (value != DBNull.Value)
					{
						reference.GetType().GetProperty(reference.KeyField).SetValue(reference, value, null);
						reference.LoadByKey();
					}
				}
				else if (value == DBNull.Value)
				{
					property.SetValue(this, property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null, null);
				}
				else
				{
					property.SetValue(this, property.PropertyType.IsEnum ? Enum.ToObject(property.PropertyType, value) : value, null);
				}
			}
		}

		private static IEnumerable<PropertyInfo> Stored(Type type)
		{
			return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.DeclaringType != typeof(BusinessComponent) && p.GetIndexParameters().Length == 0
					&& (p.CanWrite || typeof(IBusinessComponent).IsAssignableFrom(p.PropertyType))
					&& ColumnType(p.PropertyType) != null);
		}

		private static Type ColumnType(Type type)
		{
			if (type.IsEnum)
				return typeof(int);
			if (type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal))
				return type;
			if (typeof(IBusinessComponent).IsAssignableFrom(type) && type.IsInterface)
				return typeof(int);
			return null;
		}

		internal static Tuple<string, Type>[] Columns(Type type)
		{
			return Stored(type).Select(p => Tuple.Create(p.Name, ColumnType(p.PropertyType))).ToArray();
		}
	}

	/// <summary>A list of components loaded from their class's table.</summary>
	public abstract class BusinessComponentCollection<T> : IEnumerable where T : BusinessComponent, new()
	{
		protected readonly List<T> m_Items = new List<T>();

		public int Count
		{
			get { return m_Items.Count; }
		}

		public T this[int index]
		{
			get { return m_Items[index]; }
		}

		/// <summary>Loads every component of the class.</summary>
		public virtual Result Load()
		{
			return Load(null, null);
		}

		/// <summary>Loads the components whose rows match a DataTable.Select filter; NoDataFound when none do.</summary>
		protected Result Load(string filter, string sort)
		{
			m_Items.Clear();
			T prototype = new T();
			foreach (DataRow row in ServerApplication.Store.Select(prototype.Table, filter, sort))
			{
				T item = new T();
				item.ReadRow(row);
				m_Items.Add(item);
			}
			return m_Items.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
