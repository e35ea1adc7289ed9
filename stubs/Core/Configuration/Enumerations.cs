// Stand-in for the Welririx platform: the display texts of enumerations, as the suite's configuration names them.
namespace Welririx.Core.Configuration
{
	using System;
	using System.Text.RegularExpressions;

	/// <summary>The enumerations of the configuration.</summary>
	public class EnumerationsConfig
	{
		public EnumerationUtil GetEnumerationUtil(Type enumeration)
		{
			return new EnumerationUtil(enumeration);
		}
	}

	/// <summary>The display texts of one enumeration: its names, words split at capitals.</summary>
	public class EnumerationUtil
	{
		private readonly Type m_Type;

		public EnumerationUtil(Type enumeration)
		{
			m_Type = enumeration;
		}

		/// <summary>The text shown for a value.</summary>
		public string GetDisplayText(object value)
		{
			return Regex.Replace(Enum.GetName(m_Type, value), "([a-z])([A-Z])", "$1 $2");
		}

		/// <summary>The value of an enumeration whose name or display text is <paramref name="text"/>.</summary>
		public static T GetValue<T>(string text)
		{
			return (T)Enum.Parse(typeof(T), (text ?? "").Replace(" ", ""), true);
		}
	}
}
