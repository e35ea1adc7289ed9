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
		Result Clear();
		Result BeginTransaction(string name);
		Result CommitTransaction(string name);
		Result RollBackTransaction(string name);
		Result BeginTransaction();
		Result CommitTransaction();
		Result RollBackTransaction();
		object PrimaryKey { get; set; }
		bool IsLoaded { get; }
		bool ProcessCollectionsRecursively { get; set; }
		Result LoadByID();
		Result SetProperty(string bind, object value);
	}

	/// <summary>A component as rules see it: whether it is in effect today.</summary>
	public interface IComponent
	{
		bool IsEffective { get; }
	}

	/// <summary>A component kept by a code.</summary>
	public interface IComponentCode
	{
		string Code { get; set; }
	}

	/// <summary>A collection of components, as code that does not know their kind uses it.</summary>
	public interface IComponentCollection : IEnumerable
	{
		Result Clear();
		Result Add(object component);
		Result FindByKey(object key, ref IComponent component);
		Result Load(Welririx.Core.Data.DBOperativeCollection criteria);
	}

	/// <summary>What code that holds a component as an IComponent may ask of it.</summary>
	public static class ComponentExtensions
	{
		/// <summary>Loads a business component by its key.</summary>
		public static Result LoadByKey(this IComponent component)
		{
			return ((IBusinessComponent)component).LoadByKey();
		}
	}

	/// <summary>A component or collection that can be loaded.</summary>
	public interface IReadOnlyComponent
	{
		Result Load();
	}

	/// <summary>The order of a sort.</summary>
	public enum OrderByDirection
	{
		Ascending,
		Descending
	}

	/// <summary>A collection of the components that belong to another (its child collection), saved with it.</summary>
	public interface IChildCollection
	{
		Result SaveItems(BusinessComponent parent);
		Result DeleteItems();
	}

	/// <summary>A component kept as one row of its class's table.</summary>
	public abstract class BusinessComponent : IBusinessComponent, IComponent
	{
		/// <summary>The name of the key property: by default the class name followed by "Key".</summary>
		protected virtual string KeyField
		{
			get { return GetType().Name + "Key"; }
		}

		/// <summary>The fields no two rows may share, as a unique key of the database would refuse.</summary>
		protected virtual string[] UniqueFields
		{
			get { return new string[0]; }
		}

		/// <summary>The key value of this component.</summary>
		public object KeyValue
		{
			get { return GetType().GetProperty(KeyField).GetValue(this, null); }
		}

		/// <summary>The key value, set as any type the key converts from.</summary>
		public object PrimaryKey
		{
			get { return KeyValue; }
			set
			{
				PropertyInfo key = GetType().GetProperty(KeyField);
				key.SetValue(this, value == null ? Empty(key.PropertyType) : Convert.ChangeType(value, key.PropertyType), null);
			}
		}

		/// <summary>Whether the component has been loaded from, or added to, the store.</summary>
		public bool IsLoaded { get; protected set; }

		/// <summary>Whether the component is in effect today: after its EffectiveDate and before its ExpireDate, where it has them.</summary>
		public bool IsEffective
		{
			get
			{
				PropertyInfo effective = GetType().GetProperty("EffectiveDate");
				PropertyInfo expire = GetType().GetProperty("ExpireDate");
				DateTime today = ServerApplication.GetDateToday();
				DateTime from = effective == null ? DateTime.MinValue : (DateTime)effective.GetValue(this, null);
				DateTime to = expire == null ? DateTime.MinValue : (DateTime)expire.GetValue(this, null);
				return from <= today && (to == DateTime.MinValue || to > today);
			}
		}

		/// <summary>Whether Add, Update and Delete also save the child collections of the component.</summary>
		public bool ProcessCollectionsRecursively { get; set; }

		/// <summary>The name of the component's table: by default its class name.</summary>
		protected virtual string TableName
		{
			get { return GetType().Name; }
		}

		internal DataTable Table
		{
			get { return ServerApplication.Store.Table(TableName, Columns(GetType())); }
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
			Result duplicate = Duplicate(table, null);
			if (duplicate != null)
				return duplicate;
			DataRow row = table.NewRow();
			WriteRow(row);
			table.Rows.Add(row);
			IsLoaded = true;
			Result result = ProcessCollectionsRecursively ? SaveChildren() : Result.Success;
			ServerApplication.Store.Save();
			return result;
		}

		/// <summary>Writes this component over its row.</summary>
		public virtual Result Update()
		{
			DataRow row = FindRow(Table);
			if (row == null)
				return Result.NoDataFound;
			Result duplicate = Duplicate(row.Table, row);
			if (duplicate != null)
				return duplicate;
			WriteRow(row);
			Result result = ProcessCollectionsRecursively ? SaveChildren() : Result.Success;
			ServerApplication.Store.Save();
			return result;
		}

		/// <summary>Removes the row of this component (with the rows of its child collections, when recursive).</summary>
		public virtual Result Delete()
		{
			DataRow row = FindRow(Table);
			if (row == null)
				return Result.NoDataFound;
			if (ProcessCollectionsRecursively)
			{
				foreach (IChildCollection children in Children())
				{
					Result result = children.DeleteItems();
					if (!result.IsSuccess)
						return result;
				}
			}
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
			IsLoaded = true;
			return Result.Success;
		}

		/// <summary>Loads the component by its key (PrimaryKey).</summary>
		public virtual Result LoadByID()
		{
			return LoadByKey();
		}

		/// <summary>Sets the field named by a bind ("Component.Field" or "Field"); a field holding a component takes its key, and loads it.
		/// A bind through a field holding a component ("InspectionType.Code") sets the field of that component.</summary>
		public Result SetProperty(string bind, object value)
		{
			string[] path = bind.Split('.');
			// a bind may start with the name of the component's class
			int first = path.Length > 1 && path[0] == GetType().Name && GetType().GetProperty(path[0]) == null ? 1 : 0;
			PropertyInfo through = path.Length - first > 1 ? GetType().GetProperty(path[first]) : null;
			if (through != null && through.PropertyType.IsInterface && typeof(IBusinessComponent).IsAssignableFrom(through.PropertyType))
				return ((BusinessComponent)through.GetValue(this, null)).SetProperty(string.Join(".", path.Skip(first + 1)), value);
			string name = path[path.Length - 1];
			PropertyInfo property = GetType().GetProperty(name);
			if (property == null)
				return new Result(-1, ResultSeverity.Error, GetType().Name + " has no field " + name + ".");
			if (property.PropertyType.IsInterface && typeof(IBusinessComponent).IsAssignableFrom(property.PropertyType))
			{
				BusinessComponent reference = (BusinessComponent)property.GetValue(this, null);
				reference.ClearValues();
				if (value == null || value == DBNull.Value || Convert.ToString(value) == "")
					return Result.Success;
				reference.PrimaryKey = value;
				reference.LoadByKey();
				return Result.Success;
			}
			if (value == null || value == DBNull.Value || (Convert.ToString(value) == "" && property.PropertyType != typeof(string)))
				value = Empty(property.PropertyType);
			else if (property.PropertyType.IsEnum)
				value = value is string ? Enum.Parse(property.PropertyType, (string)value, true) : Enum.ToObject(property.PropertyType, value);
			else if (property.PropertyType == typeof(bool) && !(value is bool))
				value = "true".Equals(Convert.ToString(value), StringComparison.OrdinalIgnoreCase) || "1".Equals(Convert.ToString(value)) || "Y".Equals(Convert.ToString(value), StringComparison.OrdinalIgnoreCase);
			else
				value = Convert.ChangeType(value, property.PropertyType, System.Globalization.CultureInfo.InvariantCulture);
			property.SetValue(this, value, null);
			return Result.Success;
		}

		/// <summary>The child collections of the component.</summary>
		private IEnumerable<IChildCollection> Children()
		{
			return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.DeclaringType != typeof(BusinessComponent) && p.GetIndexParameters().Length == 0 && p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType))
				.Select(p => p.GetValue(this, null) as IChildCollection).Where(c => c != null);
		}

		private Result SaveChildren()
		{
			Result result = Result.Success;
			foreach (IChildCollection children in Children())
				result += children.SaveItems(this);
			return result;
		}

		/// <summary>Makes this component point to <paramref name="parent"/> through its field that holds a component of the parent's kind.</summary>
		internal void LinkTo(BusinessComponent parent)
		{
			foreach (PropertyInfo property in Stored(GetType()).Where(p => p.PropertyType.IsInterface && p.PropertyType.IsInstanceOfType(parent)))
				((BusinessComponent)property.GetValue(this, null)).PrimaryKey = parent.KeyValue;
		}

		/// <summary>Copies the fields of another component of the class, the key left empty.</summary>
		internal void CopyValues(BusinessComponent source)
		{
			foreach (PropertyInfo property in Stored(GetType()))
			{
				if (property.PropertyType.IsInterface)
					((BusinessComponent)property.GetValue(this, null)).PrimaryKey = ((BusinessComponent)property.GetValue(source, null)).KeyValue;
				else if (property.Name != KeyField)
					property.SetValue(this, property.GetValue(source, null), null);
			}
		}

		internal bool Exists()
		{
			return FindRow(Table) != null;
		}

		/// <summary>Sets every property back to its empty value.</summary>
		public virtual Result Clear()
		{
			foreach (PropertyInfo property in Stored(GetType()).Where(p => p.PropertyType.IsInterface))
				((BusinessComponent)property.GetValue(this, null)).ClearValues();
			ClearValues();
			IsLoaded = false;
			return Result.Success;
		}

		/// <summary>Sets the properties of plain types back to their empty value, leaving the components held.</summary>
		private void ClearValues()
		{
			foreach (PropertyInfo property in Stored(GetType()).Where(p => !p.PropertyType.IsInterface))
				property.SetValue(this, Empty(property.PropertyType), null);
		}

		/// <summary>The empty value of a field: "" for text (NullDefault.StringDefault).</summary>
		private static object Empty(Type type)
		{
			if (type == typeof(string))
				return NullDefault.StringDefault;
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		/// <summary>Starts a transaction of the store (named for the reader; transactions nest).</summary>
		public Result BeginTransaction(string name)
		{
			ServerApplication.Store.BeginTransaction();
			return Result.Success;
		}

		/// <summary>Ends a transaction of the store.</summary>
		public Result CommitTransaction(string name)
		{
			ServerApplication.Store.CommitTransaction();
			return Result.Success;
		}

		/// <summary>Undoes the changes made since the outermost transaction started.</summary>
		public Result RollBackTransaction(string name)
		{
			ServerApplication.Store.RollBackTransaction();
			return Result.Success;
		}

		public Result BeginTransaction()
		{
			return BeginTransaction(null);
		}

		public Result CommitTransaction()
		{
			return CommitTransaction(null);
		}

		public Result RollBackTransaction()
		{
			return RollBackTransaction(null);
		}

		/// <summary>The refusal of a value of a unique field that another row holds (text compared without regard to case, as SQL Server does); null when there is none.</summary>
		private Result Duplicate(DataTable table, DataRow own)
		{
			foreach (string field in UniqueFields)
			{
				string value = Convert.ToString(GetType().GetProperty(field).GetValue(this, null));
				if (table.Rows.Cast<DataRow>().Any(r => r != own && r.RowState != DataRowState.Deleted && string.Equals(Convert.ToString(r[field]), value, StringComparison.OrdinalIgnoreCase)))
					return new Result(2627, ResultSeverity.Error, GetType().Name + "." + field + " " + value + ": Record already exists.");
			}
			return null;
		}

		/// <summary>The row of this component's key (a code compared without regard to case, as SQL Server does).</summary>
		private DataRow FindRow(DataTable table)
		{
			object key = KeyValue;
			if (key is string)
				return table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && string.Equals(r[KeyField] as string, (string)key, StringComparison.OrdinalIgnoreCase));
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
				if ((value is DateTime && (DateTime)value == DateTime.MinValue) || "".Equals(value))
					value = null;
				row[property.Name] = value ?? DBNull.Value;
			}
		}

		/// <summary>The rows being read, so that components that point to each other are not loaded round and round.</summary>
		[ThreadStatic]
		private static HashSet<DataRow> s_Reading;

		internal void ReadRow(DataRow row)
		{
			if (s_Reading == null)
				s_Reading = new HashSet<DataRow>();
			if (!s_Reading.Add(row))
				return;
			try
			{
				ReadFields(row);
			}
			finally
			{
				s_Reading.Remove(row);
			}
		}

		private void ReadFields(DataRow row)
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
					property.SetValue(this, Empty(property.PropertyType), null);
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

		/// <summary>The components of a class whose rows match a DataTable.Select filter.</summary>
		internal static List<BusinessComponent> Select(Type type, string filter, string sort)
		{
			BusinessComponent prototype = (BusinessComponent)Activator.CreateInstance(type);
			List<BusinessComponent> items = new List<BusinessComponent>();
			foreach (DataRow row in ServerApplication.Store.Select(prototype.Table, filter, sort))
			{
				BusinessComponent item = (BusinessComponent)Activator.CreateInstance(type);
				item.ReadRow(row);
				items.Add(item);
			}
			return items;
		}

		/// <summary>The filter expression of a field path of a component class: a field, or a field of the component it holds.</summary>
		internal static string ColumnExpression(Type type, string[] path)
		{
			if (path.Length == 1)
				return "[" + path[0] + "]";
			BusinessComponent prototype = (BusinessComponent)Activator.CreateInstance(type);
			BusinessComponent reference = (BusinessComponent)type.GetProperty(path[0]).GetValue(prototype, null);
			if (path.Length == 2 && path[1] == reference.KeyField)
				return "[" + path[0] + "]";
			// the key of a component that the held one holds is the held one's column
			BusinessComponent inner = path.Length == 3 ? reference.GetType().GetProperty(path[1]).GetValue(reference, null) as BusinessComponent : null;
			if (inner != null && path[2] == inner.KeyField)
				path = path.Take(2).ToArray();
			string relation = ServerApplication.Store.Relation(reference.Table.Columns[reference.KeyField], prototype.Table.Columns[path[0]]);
			return "Parent(" + relation + ")." + string.Join(".", path.Skip(1));
		}

		private static readonly Dictionary<Type, Tuple<string, Type>[]> s_Columns = new Dictionary<Type, Tuple<string, Type>[]>();

		/// <summary>The columns of a component class (worked out once a class); a field holding a component takes the type of that component's key.</summary>
		internal static Tuple<string, Type>[] Columns(Type type)
		{
			Tuple<string, Type>[] columns;
			lock (s_Columns)
			{
				if (!s_Columns.TryGetValue(type, out columns))
				{
					BusinessComponent prototype = (BusinessComponent)Activator.CreateInstance(type);
					columns = Stored(type).Select(p => Tuple.Create(p.Name, p.PropertyType.IsInterface ? KeyType((BusinessComponent)p.GetValue(prototype, null)) : ColumnType(p.PropertyType))).ToArray();
					s_Columns[type] = columns;
				}
			}
			return columns;
		}

		private static Type KeyType(BusinessComponent reference)
		{
			return ColumnType(reference.GetType().GetProperty(reference.KeyField).PropertyType);
		}

		/// <summary>The type of the field at the end of a path of a component class; null when the path names none.</summary>
		internal static Type FieldType(Type type, string[] path)
		{
			object target = Activator.CreateInstance(type);
			for (int i = 0; i < path.Length; i++)
			{
				PropertyInfo property = target == null ? null : target.GetType().GetProperty(path[i]);
				if (property == null)
					return null;
				if (i == path.Length - 1)
					return property.PropertyType;
				target = property.GetValue(target, null);
			}
			return null;
		}

		/// <summary>The filter of a field path that goes through a child collection of the component ("ApplicationTypeLinks.ApplicationType"):
		/// the rows having a child that matches <paramref name="childFilter"/> (given the child class and the rest of the path); null when the path starts with no collection.</summary>
		internal static string ChildrenFilter(Type type, string[] path, Func<Type, string[], string> childFilter)
		{
			PropertyInfo property = path.Length > 1 ? type.GetProperty(path[0]) : null;
			if (property == null || property.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(property.PropertyType))
				return null;
			BusinessComponent prototype = (BusinessComponent)Activator.CreateInstance(type);
			Type collection = property.GetValue(prototype, null).GetType();
			while (!collection.IsGenericType || collection.GetGenericTypeDefinition() != typeof(BusinessComponentCollection<>))
				collection = collection.BaseType;
			Type child = collection.GetGenericArguments()[0];
			HashSet<string> matching = new HashSet<string>(Select(child, childFilter(child, path.Skip(1).ToArray()), null).Select(c => Convert.ToString(c.KeyValue)));
			List<string> keys = new List<string>();
			foreach (BusinessComponent owner in Select(type, null, null))
			{
				if (((IEnumerable)property.GetValue(owner, null)).Cast<BusinessComponent>().Any(c => matching.Contains(Convert.ToString(c.KeyValue))))
					keys.Add(Welririx.Core.Data.IDOperativeByCommonID.Literal(owner.KeyValue));
			}
			return keys.Count == 0 ? "1 = 0" : "[" + prototype.KeyField + "] IN (" + string.Join(", ", keys) + ")";
		}
	}

	/// <summary>A list of components loaded from their class's table.</summary>
	public abstract class BusinessComponentCollection<T> : IEnumerable, IChildCollection, IReadOnlyComponent, IComponent where T : BusinessComponent, new()
	{
		/// <summary>A collection is always in effect.</summary>
		public bool IsEffective
		{
			get { return true; }
		}

		protected readonly List<T> m_Items = new List<T>();
		private readonly List<T> m_Removed = new List<T>();
		private string m_Sort;

		/// <summary>Whether the collection has been loaded.</summary>
		public bool IsLoaded { get; private set; }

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
			IsLoaded = true;
			m_Items.Clear();
			m_Removed.Clear();
			m_Items.AddRange(BusinessComponent.Select(typeof(T), filter, sort ?? m_Sort).Cast<T>());
			return m_Items.Count == 0 ? Result.NoDataFound : Result.Success;
		}

		/// <summary>Loads the components that match the criteria; NoDataFound when none do.</summary>
		public Result Load(Welririx.Core.Data.DBOperativeCollection criteria)
		{
			return Load(criteria.Filter(typeof(T)), null);
		}

		/// <summary>Adds a component to the list (the component itself is stored by its own Add).</summary>
		public Result Add(T item)
		{
			m_Items.Add(item);
			return Result.Success;
		}

		/// <summary>Takes a component out of the list; a recursive save of the parent deletes it.</summary>
		public Result Remove(T item)
		{
			if (!m_Items.Remove(item))
				return Result.NoDataFound;
			m_Removed.Add(item);
			return Result.Success;
		}

		/// <summary>Takes the component of a key out of the list (after it has been deleted).</summary>
		public Result RemoveByKey(object key)
		{
			T item = m_Items.FirstOrDefault(i => Equals(Convert.ToString(i.KeyValue), Convert.ToString(key)));
			return item != null && m_Items.Remove(item) ? Result.Success : Result.NoDataFound;
		}

		/// <summary>Empties the list; a recursive save of the parent deletes what it held.</summary>
		public void Clear()
		{
			m_Removed.AddRange(m_Items);
			m_Items.Clear();
		}

		/// <summary>Fills the list with copies of the components of another, keys included.</summary>
		public Result CopyFrom(BusinessComponentCollection<T> source)
		{
			foreach (T item in source.m_Items)
			{
				T copy = new T();
				copy.CopyValues(item);
				copy.PrimaryKey = item.KeyValue;
				m_Items.Add(copy);
			}
			return Result.Success;
		}

		/// <summary>The order Load lists the components in: a field, ascending unless <paramref name="descending"/>.</summary>
		public void SetOrderBy(string field, bool descending = false)
		{
			m_Sort = "[" + field.Split('.').Last() + "]" + (descending ? " DESC" : "");
		}

		public void SetOrderBy(string field, OrderByDirection direction)
		{
			SetOrderBy(field, direction == OrderByDirection.Descending);
		}

		/// <summary>Saves the list with its parent: deletes what was taken out, adds new components and updates the others.</summary>
		public Result SaveItems(BusinessComponent parent)
		{
			Result result = Result.Success;
			foreach (T item in m_Removed)
			{
				if (item.Exists())
					result += item.Delete();
			}
			m_Removed.Clear();
			foreach (T item in m_Items)
			{
				item.LinkTo(parent);
				item.ProcessCollectionsRecursively = true;
				result += item.Exists() ? item.Update() : item.Add();
			}
			return result;
		}

		/// <summary>Deletes every component of the list (loading it first) with its own children.</summary>
		public Result DeleteItems()
		{
			if (!IsLoaded)
				Load();
			Result result = Result.Success;
			foreach (T item in m_Items.Concat(m_Removed).ToList())
			{
				item.ProcessCollectionsRecursively = true;
				if (item.Exists())
					result += item.Delete();
			}
			m_Items.Clear();
			m_Removed.Clear();
			return result;
		}

		public IEnumerator GetEnumerator()
		{
			return m_Items.GetEnumerator();
		}
	}
}
