namespace Welririx.CDR
{
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;
	using Welririx.CDR.Planning;

	/// <summary>
	/// An entry of the fee library of a CDR product family: the code, description and class of a fee
	/// that the product's fee types charge.
	/// </summary>
	public interface IFeeType : IFeeTypeCommon
	{
		int FeeTypeKey { get; set; }
		CDRProductFamily CDRProductFamily { get; set; }
		ApplicationFeeType FeeClass { get; set; }
		FeeTypeUsedFor UsedFor { get; set; }
		bool AutoLoad { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.FeeType component.
	/// </summary>
	public class FeeType : BusinessComponent, IFeeType
	{
		private string m_FeeCode;
		private string m_FeeDescription;

		/// <summary>The key of the library entry.</summary>
		public int FeeTypeKey { get; set; }

		/// <summary>The code of the fee.</summary>
		public string FeeCode
		{
			// A null code reads as empty, so the Trim calls in LoadByID never meet null.
			get { return m_FeeCode ?? ""; }
			set { m_FeeCode = value; }
		}

		/// <summary>The description of the fee.</summary>
		public string FeeDescription
		{
			get { return m_FeeDescription ?? ""; }
			set { m_FeeDescription = value; }
		}

		/// <summary>The product family whose library holds the entry.</summary>
		public CDRProductFamily CDRProductFamily { get; set; }

		/// <summary>How the fee is charged: flat fee, initial or additional deposit, at cost.</summary>
		public ApplicationFeeType FeeClass { get; set; }

		/// <summary>What an at cost fee is charged for: inspections or reviews.</summary>
		public FeeTypeUsedFor UsedFor { get; set; }

		/// <summary>Whether the entry is loaded as soon as its code is bound; the process manager loads it itself.</summary>
		public bool AutoLoad { get; set; }

		/// <summary>
		/// Loads the entry by its ID in the library of its product family: its code or, without a
		/// code, its description. NoDataFound when the library has no such entry.
		/// </summary>
		public override Result LoadByID()
		{
			string filter;
			// A code of only spaces counts as none, and the description is searched instead.
			if (FeeCode.Trim().Length > 0)
				filter = "[FeeCode] = " + IDOperativeByCommonID.Literal(FeeCode.Trim()) + " AND [CDRProductFamily] = " + (int)CDRProductFamily;
			else
				filter = "[FeeDescription] = " + IDOperativeByCommonID.Literal(FeeDescription.Trim()) + " AND [CDRProductFamily] = " + (int)CDRProductFamily;

			Entries entries = new Entries();
			Result result = entries.Load(filter);
			// Stop before entries[0] is read when the load failed or nothing matched.
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			// The first match is taken. Its key replaces the one held, and LoadByKey then reads
			// the full entry.
			FeeTypeKey = entries[0].FeeTypeKey;
			return LoadByKey();
		}


		/// <summary>The entries of the library that match a filter.</summary>
		private class Entries : BusinessComponentCollection<FeeType>
		{
			public Result Load(string filter)
			{
				return Load(filter, null);
			}
		}
	}
}
