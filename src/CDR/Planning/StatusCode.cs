namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// A status that planning applications, their milestones and status logs can be in. Each code
	/// has an access item of the same name under the "Duplicate Per Status Code" access group, and
	/// virtual items repeating it under that group's virtual copies.
	/// </summary>
	public interface IStatusCode : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		IAccessItem AccessItem { get; }
		Result Load();
		Result RemoveVirtualItems();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusCode component.
	/// </summary>
	public class StatusCode : BusinessComponent, IStatusCode
	{
		private IAccessItem m_AccessItem;
		private string m_Code;

		/// <summary>No two status codes share a code.</summary>
		protected override string[] UniqueFields
		{
			get { return new string[] { "Code" }; }
		}

		/// <summary>The key of the status code.</summary>
		public int StatusCodeKey { get; set; }

		/// <summary>The code (at most 10 characters); another code makes it a status code not yet loaded.</summary>
		public string Code
		{
			get { return m_Code; }
			set
			{
				// Only a different code clears IsLoaded; assigning the same code again leaves it
				// as it was.
				if (value != m_Code)
					IsLoaded = false;
				m_Code = value;
			}
		}

		/// <summary>What the status means.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the code may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the code may be used.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>The access item of the code.</summary>
		public IAccessItem AccessItem
		{
			get
			{
				// Created on first read, so AccessItem is never null. Nothing in this class fills
				// it, so it stays empty until a caller sets it up.
				if (m_AccessItem == null)
					m_AccessItem = new AccessItem();
				return m_AccessItem;
			}
		}

		/// <summary>Loads the status code by its code, or by its key when it has no code; NoDataFound when there is none.</summary>
		public Result Load()
		{
			// Without a code the key is the only way to find the row, so the lookup by code is
			// skipped.
			if (string.IsNullOrEmpty(Code))
				return LoadByKey();

			StatusCodeCollection statusCodes = new StatusCodeCollection();
			DBOperativeCollection criteria = new DBOperativeCollection();
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "StatusCode.Code", ComparisonOperator.Equal, Code));
			Result result = statusCodes.Load(criteria);
			// On a failure or no match the collection's result is passed back as it is, and
			// StatusCodeKey is left unchanged.
			if (result.IsNoDataFound || !result.IsSuccess)
				return result;

			// Code is one of the UniqueFields, so at most one row should match. The key is copied
			// so that LoadByKey reads every field from that row.
			StatusCodeKey = statusCodes[0].StatusCodeKey;
			return LoadByKey();
		}

		/// <summary>Deletes the virtual access items that repeat the code's access item.</summary>
		public Result RemoveVirtualItems()
		{
			Result theResult = Result.Success;

			// An access item whose id is still the NullDefault value has nothing that points to
			// it, so this returns Success without deleting anything.
			if (AccessItem.AccessId != NullDefault.IntDefault)
			{
				IAccessItemCollection theItems = new AccessItemCollection();
				DBOperativeCollection oCriteria = new DBOperativeCollection();
				// Virtual items point back to the item they repeat through SourceId.
				oCriteria.Add(new IDOperativeByCommonID("Core.AccessControl", "AccessItem.SourceId", ComparisonOperator.EqualTo, AccessItem.AccessId));

				theResult = theItems.Load(oCriteria);
				// Having no virtual items counts as done.
				if (theResult.IsNoDataFound)
					return Result.Success;

				foreach (IAccessItem theItem in theItems)
				{
					// Stops at the first failed delete and returns that result. Items deleted
					// before it stay deleted.
					theResult = theItem.Delete();
					if (!theResult.IsSuccess)
						break;
				}
			}
			return theResult;
		}
	}

	/// <summary>
	/// All the status codes.
	/// </summary>
	public interface IStatusCodeCollection : System.Collections.IEnumerable
	{
		bool IsLoaded { get; }
		Result Load();
		Result Add(IStatusCode status);
		Result Remove(IStatusCode status);
		Result Clear();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusCodeCollection component.
	/// </summary>
	public class StatusCodeCollection : BusinessComponentCollection<StatusCode>, IStatusCodeCollection
	{
		Result IStatusCodeCollection.Add(IStatusCode status)
		{
			return Add((StatusCode)status);
		}

		Result IStatusCodeCollection.Remove(IStatusCode status)
		{
			return Remove((StatusCode)status);
		}

		Result IStatusCodeCollection.Clear()
		{
			Clear();
			return Result.Success;
		}
	}
}
