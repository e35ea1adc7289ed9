namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A condition set on a planning application, of one condition type.
	/// </summary>
	public interface ICondition : IBusinessComponent
	{
		int ConditionKey { get; set; }
		IConditionType ConditionType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.Condition component.
	/// </summary>
	public class Condition : BusinessComponent, ICondition
	{
		private IConditionType m_ConditionType;

		/// <summary>The key of the condition.</summary>
		public int ConditionKey { get; set; }

		/// <summary>The type of the condition.</summary>
		public IConditionType ConditionType
		{
			get
			{
				// Created on first read, so ConditionType is never null. An unset type reads as a
				// new, blank ConditionType.
				if (m_ConditionType == null)
					m_ConditionType = new ConditionType();
				return m_ConditionType;
			}
		}
	}

	/// <summary>
	/// The conditions of applications, all of them or those of one condition type (to tell whether the
	/// type is in use).
	/// </summary>
	public interface IConditionCollection : System.Collections.IEnumerable
	{
		int ConditionType { get; set; }
		int Count { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ConditionCollection component.
	/// </summary>
	public class ConditionCollection : BusinessComponentCollection<Condition>, IConditionCollection
	{
		/// <summary>The key of the condition type whose conditions are loaded (0: any).</summary>
		public int ConditionType { get; set; }

		/// <summary>Loads the conditions of <see cref="ConditionType"/>; NoDataFound when there are none.</summary>
		public override Result Load()
		{
			// A key of 0 or less sets no filter and loads every condition. ConditionType 7 loads
			// with the filter "ConditionType = 7".
			return Load(ConditionType > 0 ? "ConditionType = " + ConditionType : null, null);
		}
	}
}
