namespace Welririx.CDR
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A fee group (fee schedule) of the CDR products: the code and description fee types are filed under.
	/// </summary>
	public interface IFeeGroup : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.FeeGroup component.
	/// </summary>
	public class FeeGroup : BusinessComponent, IFeeGroup
	{
		private string m_Code;
		private string m_Description;

		/// <summary>No two fee groups share a code.</summary>
		protected override string[] UniqueFields
		{
			// Because codes are unique, LoadByID can take the first group its code filter returns.
			get { return new string[] { "Code" }; }
		}

		/// <summary>The key of the fee group.</summary>
		public int FeeGroupKey { get; set; }

		/// <summary>The code of the fee group.</summary>
		public string Code
		{
			// A null code reads as empty, so Trim in LoadByID never meets null.
			get { return m_Code ?? ""; }
			set { m_Code = value; }
		}

		/// <summary>What the fee group holds.</summary>
		public string Description
		{
			get { return m_Description ?? ""; }
			set { m_Description = value; }
		}

		/// <summary>Loads the fee group by its ID, its code; NoDataFound when no group has the code.</summary>
		public override Result LoadByID()
		{
			Groups groups = new Groups();
			// The code is trimmed and written as a literal, so " B1 " finds the group coded "B1".
			Result result = groups.Load("[Code] = " + IDOperativeByCommonID.Literal(Code.Trim()));
			// Return before groups[0] is read, which an empty or failed load would not have.
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			// The key found replaces any key held, and LoadByKey then reads the whole row by it.
			FeeGroupKey = groups[0].FeeGroupKey;
			return LoadByKey();
		}

		/// <summary>The fee groups that match a filter.</summary>
		private class Groups : BusinessComponentCollection<FeeGroup>
		{
			public Result Load(string filter)
			{
				return Load(filter, null);
			}
		}
	}
}
