// Stand-in for the Welririx platform: conversions of stored and posted values.
namespace Welririx.Core
{
	using System;
	using System.Globalization;

	/// <summary>Converts values, giving the "no value" default for null.</summary>
	public static class Converter
	{
		/// <summary>The value as text; NullDefault.StringDefault when there is none.</summary>
		public static string CastToString(object value)
		{
			return value == null || value == DBNull.Value ? NullDefault.StringDefault : value.ToString();
		}

		/// <summary>The value as an integer; NullDefault.IntDefault when there is none.</summary>
		public static int CastToInt(object value)
		{
			if (value == null || value == DBNull.Value || "".Equals(value))
				return NullDefault.IntDefault;
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}
