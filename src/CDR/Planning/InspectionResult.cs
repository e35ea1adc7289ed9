namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A result an inspection can have, keyed by its code.
	/// </summary>
	public interface IInspectionResult : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		Result CheckInDatabase();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionResult component.
	/// </summary>
	public class InspectionResult : BusinessComponent, IInspectionResult, IComponentCode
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
			InspectionResultCollection results = new InspectionResultCollection();
			Result result = results.LoadByCode(Code);
			// NoDataFound is tested apart from IsSuccess, so an empty load returns before
			// results[0] is read.
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			// Code is the key field, so it is replaced before LoadByKey. The load then uses the
			// code as it is kept, not as it was typed.
			Code = results[0].Code;
			return LoadByKey();
		}
	}

	/// <summary>
	/// The inspection results, all of them or those that match criteria.
	/// </summary>
	public interface IInspectionResultCollection : System.Collections.IEnumerable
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
	/// The Welririx.CDR.Planning.InspectionResultCollection component.
	/// </summary>
	public class InspectionResultCollection : BusinessComponentCollection<InspectionResult>, IInspectionResultCollection, IComponentCollection
	{
		/// <summary>Adds an inspection result to the list.</summary>
		public Result Add(object component)
		{
			return base.Add((InspectionResult)component);
		}

		/// <summary>Empties the list.</summary>
		public new Result Clear()
		{
			// This hides the base Clear in order to return a Result, and it always returns
			// Success. Called through a base-class reference, the base Clear runs instead.
			base.Clear();
			return Result.Success;
		}

		/// <summary>The inspection result of a code in the list, into <paramref name="component"/> (null when there is none).</summary>
		public Result FindByKey(object key, ref IComponent component)
		{
			component = null;
			foreach (InspectionResult code in m_Items)
			{
				// Unlike LoadByCode, this compares codes exactly, case included. The key is passed
				// through Convert.ToString before the comparison.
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
			// A null code is looked up as the empty code.
			return Load("Code = " + IDOperativeByCommonID.Literal(code ?? ""), null);
		}
	}
}
