namespace Welririx.CDR.Planning
{
	using System.Collections.Generic;
	using System.Data;
	using Welririx.Core;

	/// <summary>
	/// A fee group (fee schedule) that the fee types of planning application types are filed under.
	/// </summary>
	public interface IFeeGroup : Welririx.CDR.IFeeGroup
	{
		Result GetFeeGroupsByApplicationType(ref DataSet feeGroups, string applicationTypeKey);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeGroup component.
	/// </summary>
	public class FeeGroup : Welririx.CDR.FeeGroup, IFeeGroup
	{
		/// <summary>The moniker of the component.</summary>
		public const string Moniker = "Welririx.CDR.Planning.FeeGroup";

		/// <summary>
		/// The fee groups that the fee types of an application type are filed under: one table of
		/// rows (Code, Description), by code. NoDataFound when none of its fee types has a group.
		/// </summary>
		public Result GetFeeGroupsByApplicationType(ref DataSet feeGroups, string applicationTypeKey)
		{
			FeeTypeCollection feeTypes = new FeeTypeCollection();
			// A key that is not a number makes int.Parse throw. Nothing here catches it.
			feeTypes.ApplicationType = int.Parse(applicationTypeKey);
			Result result = feeTypes.Load();
			// On a failed load, feeGroups is left as it was.
			if (!result.IsSuccess)
				return result;

			SortedDictionary<string, string> groups = new SortedDictionary<string, string>();
			foreach (FeeType feeType in feeTypes)
			{
				// Fee types filed under no group have an empty code and are left out.
				if (feeType.FeeGroup.Code.Length > 0)
					groups[feeType.FeeGroup.Code] = feeType.FeeGroup.Description;
			}

			DataTable table = new DataTable("FeeGroup");
			table.Columns.Add("Code", typeof(string));
			table.Columns.Add("Description", typeof(string));
			foreach (KeyValuePair<string, string> group in groups)
				table.Rows.Add(group.Key, group.Value);
			// Replaced whenever the load succeeds, so an application type with no groups still
			// gets an empty table.
			feeGroups = new DataSet();
			feeGroups.Tables.Add(table);
			return table.Rows.Count == 0 ? Result.NoDataFound : Result.Success;
		}
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeGroupCollection component: every fee group, by code.
	/// </summary>
	public class FeeGroupCollection : Welririx.Core.Business.BusinessComponentCollection<FeeGroup>
	{
		/// <summary>Loads every fee group, by code; NoDataFound when there are none.</summary>
		public override Result Load()
		{
			// Ordered by code.
			return Load(null, "[Code]");
		}
	}
}
