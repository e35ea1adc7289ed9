namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A result a hearing can have, keyed by its code.
	/// </summary>
	public interface IPlanHearingResult : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		Result CheckInDatabase();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingResult component.
	/// </summary>
	public class PlanHearingResult : BusinessComponent, IPlanHearingResult, IComponentCode
	{
		/// <summary>The key is the code.</summary>
		protected override string KeyField
		{
			get { return "Code"; }
		}

		/// <summary>The code of the result.</summary>
		public string Code { get; set; } = NullDefault.StringDefault;

		/// <summary>What the result means.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the result may be given.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the result may be given.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>
		/// Loads the result whose code is <see cref="Code"/> (without regard to case, the code then
		/// written as it is kept); NoDataFound when there is none.
		/// </summary>
		public Result CheckInDatabase()
		{
			// LoadByCode compares the code without regard to case, so a stored code can differ in
			// case from the one typed.
			PlanHearingResultCollection results = new PlanHearingResultCollection();
			Result result = results.LoadByCode(Code);
			// On failure or when no row matches, Code is left as the caller gave it.
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			// The stored spelling is copied in before LoadByKey, which looks up the exact key.
			// When several rows match, the first one is used.
			Code = results[0].Code;
			return LoadByKey();
		}
	}

	/// <summary>
	/// The hearing results, all of them or those that match criteria.
	/// </summary>
	public interface IPlanHearingResultCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result Add(object component);
		Result Clear();
		Result FindByKey(object key, ref IComponent component);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingResultCollection component.
	/// </summary>
	public class PlanHearingResultCollection : BusinessComponentCollection<PlanHearingResult>, IPlanHearingResultCollection, IComponentCollection
	{
		/// <summary>Adds a hearing result to the list.</summary>
		public Result Add(object component)
		{
			return base.Add((PlanHearingResult)component);
		}

		/// <summary>Empties the list.</summary>
		public new Result Clear()
		{
			// This always reports success once the list is emptied.
			base.Clear();
			return Result.Success;
		}

		/// <summary>The hearing result of a code in the list, into <paramref name="component"/> (null when there is none).</summary>
		public Result FindByKey(object key, ref IComponent component)
		{
			component = null;
			foreach (PlanHearingResult code in m_Items)
			{
				// This comparison is exact and case-sensitive, unlike LoadByCode. The first match
				// wins.
				if (code.Code == Convert.ToString(key))
				{
					component = code;
					return Result.Success;
				}
			}
			return Result.NoDataFound;
		}

		/// <summary>Loads the result of a code, compared without regard to case.</summary>
		internal Result LoadByCode(string code)
		{
			// A null code is searched as an empty one, so the filter always carries a value.
			return Load("Code = " + IDOperativeByCommonID.Literal(code ?? ""), null);
		}
	}
}
