namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A group of code violations, known by its code, to which inspection and review types are linked.
	/// </summary>
	public interface ICodeViolationGroup : IBusinessComponent
	{
		int CodeViolationGroupKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.CodeViolationGroup component.
	/// </summary>
	public class CodeViolationGroup : BusinessComponent, ICodeViolationGroup
	{
		/// <summary>No two groups share a code.</summary>
		protected override string[] UniqueFields
		{
			// Code is the business ID that LoadByID looks a group up by.
			get { return new string[] { "Code" }; }
		}

		/// <summary>The key of the group.</summary>
		public int CodeViolationGroupKey { get; set; }

		/// <summary>The code of the group.</summary>
		public string Code { get; set; }

		/// <summary>What the group holds.</summary>
		public string Description { get; set; }

		/// <summary>Loads the group of <see cref="Code"/>; NoDataFound when there is none.</summary>
		public Result Load()
		{
			// The interface's Load resolves by code, not by key.
			return LoadByID();
		}

		/// <summary>Loads the group of <see cref="Code"/>; NoDataFound when there is none.</summary>
		public override Result LoadByID()
		{
			CodeViolationGroupCollection found = new CodeViolationGroupCollection();
			// A null code is searched as an empty one.
			Result result = found.LoadByCode(Code);
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				// Only the first match is used. Code is a unique field, so there should be one at
				// most.
				CodeViolationGroupKey = found[0].CodeViolationGroupKey;
				// Reloads by key so that every field comes from the group's own row.
				result = LoadByKey();
			}
			return result;
		}
	}

	/// <summary>
	/// All the code-violation groups.
	/// </summary>
	public interface ICodeViolationGroupCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.CodeViolationGroupCollection component.
	/// </summary>
	public class CodeViolationGroupCollection : BusinessComponentCollection<CodeViolationGroup>, ICodeViolationGroupCollection
	{
		/// <summary>Loads the group of a code.</summary>
		internal Result LoadByCode(string code)
		{
			// The code goes through Literal rather than being pasted into the filter text.
			return Load("Code = " + IDOperativeByCommonID.Literal(code ?? ""), null);
		}
	}
}
