namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A hearing result: what a hearing of an application decided. Kept by its code, which is its key;
	/// filter groups say which hearing results may be picked.
	/// </summary>
	public interface IPlanHearingResult : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingResult component.
	/// </summary>
	public class PlanHearingResult : BusinessComponent, IPlanHearingResult
	{
		/// <summary>The key is the code.</summary>
		protected override string KeyField
		{
			get { return "Code"; }
		}

		/// <summary>The code of the hearing result (its key).</summary>
		public string Code { get; set; }

		/// <summary>What the code means.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the code may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The date from which the code may no longer be used.</summary>
		public DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// The hearing results, all of them or those that match criteria.
	/// </summary>
	public interface IPlanHearingResultCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result Add(object component);
		Result Clear();
		Result FindByKey(object key, ref IComponent component);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingResultCollection component.
	/// </summary>
	public class PlanHearingResultCollection : BusinessComponentCollection<PlanHearingResult>, IPlanHearingResultCollection
	{
		/// <summary>Adds a hearing result to the list.</summary>
		public Result Add(object component)
		{
			return Add((PlanHearingResult)component);
		}

		/// <summary>Empties the list.</summary>
		public new Result Clear()
		{
			base.Clear();
			return Result.Success;
		}

		/// <summary>The hearing result of a code in the list, into <paramref name="component"/> (null when there is none).</summary>
		public Result FindByKey(object key, ref IComponent component)
		{
			component = null;
			foreach (PlanHearingResult code in m_Items)
			{
				if (code.Code == Convert.ToString(key))
				{
					component = code;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}
	}
}
