// Stand-in for the Welririx platform: query criteria on components, each naming a field by the
// common id of its module and a path (component, then fields), run on the store as a
// DataTable.Select filter.
namespace Welririx.Core.Data
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text.RegularExpressions;
	using Welririx.Core.Business;

	/// <summary>How a criterion compares its field with its value.</summary>
	public enum ComparisonOperator
	{
		EqualTo,
		Equal,
		LEQ,
		GEQ,
		Null,
		StrStartsLike,
		Greater,
		Is,
		Like,
		/// <summary>The field holds the value anywhere in its text.</summary>
		CONTAINS,
		IsNotNull,
		NotIn,
		EQUAL = Equal,
		IsNull = Null,
		ISNULL = Null,
		LessThanOrEqual = LEQ,
		LESSTHANEQUAL = LEQ,
		GreaterThan = Greater,
		GREATERTHAN = Greater
	}

	/// <summary>How criteria are joined; None: as their collection does by default.</summary>
	public enum Concatinator
	{
		None,
		And,
		Or,
		AND = And,
		OR = Or
	}

	/// <summary>A criterion of a query.</summary>
	public abstract class DBOperative
	{
		/// <summary>How this criterion joins the one before it.</summary>
		public Concatinator Concatinator { get; set; }

		/// <summary>The value the field is compared with.</summary>
		public object Value { get; set; }

		internal abstract string Filter(Type component);

		internal abstract IDOperativeByCommonID First { get; }
	}

	/// <summary>A field compared with a value: the field named by the common id of its module ("CDR.Planning") and its path ("StatusCodeLink.StatusCode.Code").</summary>
	public class IDOperativeByCommonID : DBOperative
	{
		public IDOperativeByCommonID(string commonId, string field, ComparisonOperator comparison, object value)
		{
			CommonID = commonId;
			Field = field;
			Comparison = comparison;
			Value = value;
		}

		/// <summary>A field alone, as a sort criterion names it.</summary>
		public IDOperativeByCommonID(string commonId, string field) : this(commonId, field, ComparisonOperator.Equal, null)
		{
		}

		public string CommonID { get; private set; }
		public string Field { get; private set; }
		public ComparisonOperator Comparison { get; private set; }

		/// <summary>The moniker of the component the criterion is on.</summary>
		internal string Moniker
		{
			get { return "Welririx." + CommonID + "." + Field.Split('.')[0]; }
		}

		internal override IDOperativeByCommonID First
		{
			get { return this; }
		}

		internal override string Filter(Type component)
		{
			string[] path = Field.Split('.').Skip(1).ToArray();
			// a path through a child collection ("FilterGroup.ApplicationTypeLinks.ApplicationType"): the rows having a child that matches
			string children = BusinessComponent.ChildrenFilter(component, path, (child, rest) => new IDOperativeByCommonID(CommonID, child.Name + "." + string.Join(".", rest), Comparison, Value).Filter(child));
			if (children != null)
				return children;
			// a "Y"/"N" flag compared with a yes/no field
			if (Value is string && BusinessComponent.FieldType(component, path) == typeof(bool))
				Value = "Y".Equals((string)Value, StringComparison.OrdinalIgnoreCase) || "true".Equals((string)Value, StringComparison.OrdinalIgnoreCase);
			string column = BusinessComponent.ColumnExpression(component, path);
			switch (Comparison)
			{
				case ComparisonOperator.CONTAINS:
					return column + " LIKE " + Literal("%" + LikeEscaped(Value) + "%");
				case ComparisonOperator.Null:
					return column + " IS NULL";
				case ComparisonOperator.IsNotNull:
					return column + " IS NOT NULL";
				case ComparisonOperator.NotIn:
					return "NOT " + column + " IN (" + string.Join(", ", ((System.Collections.IEnumerable)Value).Cast<object>().Select(Literal)) + ")";
				case ComparisonOperator.Is:
					return column + (Value == null ? " IS NULL" : " = " + Literal(Value));
				case ComparisonOperator.Greater:
					return column + " > " + Literal(Value);
				case ComparisonOperator.Like:
					return column + " LIKE " + Literal(Value);
				case ComparisonOperator.LEQ:
					return column + " <= " + Literal(Value);
				case ComparisonOperator.GEQ:
					return column + " >= " + Literal(Value);
				case ComparisonOperator.StrStartsLike:
					return column + " LIKE " + Literal(LikeEscaped(Value) + "%");
				default:
					return column + " = " + Literal(Value);
			}
		}

		/// <summary>The value as text, its LIKE wildcards taken literally.</summary>
		private static string LikeEscaped(object value)
		{
			return Regex.Replace(Convert.ToString(value), @"[\*%\[\]]", "[$0]");
		}

		/// <summary>A value as a literal of a DataTable.Select filter: text quoted, dates between #, enumerations as numbers.</summary>
		public static string Literal(object value)
		{
			if (value is string)
				return "'" + ((string)value).Replace("'", "''") + "'";
			if (value is Enum)
				return Convert.ToInt32(value).ToString(CultureInfo.InvariantCulture);
			if (value is DateTime)
				return "#" + ((DateTime)value).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Criteria in brackets, alternatives of one another unless <c>inner</c> says otherwise.</summary>
	public class IDOpNestCollection : DBOperative
	{
		private readonly DBOperativeCollection m_Items;
		private readonly Concatinator m_Inner;

		/// <summary>The criteria <paramref name="items"/>, joined to those before by <paramref name="outer"/> and to one another by <paramref name="inner"/> (None: OR).</summary>
		public IDOpNestCollection(DBOperativeCollection items, Concatinator outer, Concatinator inner)
		{
			m_Items = items;
			m_Inner = inner == Concatinator.None ? Concatinator.Or : inner;
			Concatinator = outer;
		}

		internal override IDOperativeByCommonID First
		{
			get { return m_Items.Select(i => i.First).FirstOrDefault(i => i != null); }
		}

		internal override string Filter(Type component)
		{
			return "(" + m_Items.Filter(component, m_Inner) + ")";
		}
	}

	/// <summary>The criteria of a query, joined by AND unless a criterion says otherwise.</summary>
	public class DBOperativeCollection : List<DBOperative>
	{
		/// <summary>The type of the component the first criterion is on; null without criteria.</summary>
		internal Type ComponentType()
		{
			IDOperativeByCommonID first = this.Select(i => i.First).FirstOrDefault(i => i != null);
			object component = first == null ? null : ServerApplication.NewComponent(first.Moniker);
			return component == null ? null : component.GetType();
		}

		/// <summary>The DataTable.Select filter of the criteria on the table of <paramref name="component"/>.</summary>
		internal string Filter(Type component, Concatinator join = Concatinator.And)
		{
			string filter = "";
			foreach (DBOperative item in this)
			{
				if (filter != "")
					filter += (item.Concatinator == Concatinator.None ? join : item.Concatinator) == Concatinator.Or ? " OR " : " AND ";
				filter += item.Filter(component);
			}
			return filter;
		}
	}
}
