namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// The link of an inspection type to a code-violation group, for a period.
	/// </summary>
	public interface IInspectionTypeCodeViolationGroup : IBusinessComponent
	{
		int InspectionTypeCodeViolationGroupKey { get; set; }
		IInspectionType InspectionType { get; set; }
		ICodeViolationGroup CodeViolationGroup { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionTypeCodeViolationGroup component.
	/// </summary>
	public class InspectionTypeCodeViolationGroup : BusinessComponent, IInspectionTypeCodeViolationGroup
	{
		private IInspectionType m_InspectionType;
		private ICodeViolationGroup m_CodeViolationGroup;

		/// <summary>The key of the link.</summary>
		public int InspectionTypeCodeViolationGroupKey { get; set; }

		/// <summary>The inspection type linked.</summary>
		public IInspectionType InspectionType
		{
			get
			{
				// Created on first read, so callers can set keys without a null check. A null
				// given to the setter is replaced on the next read.
				if (m_InspectionType == null)
					m_InspectionType = new InspectionType();
				return m_InspectionType;
			}
			set { m_InspectionType = value; }
		}

		/// <summary>The code-violation group the inspection type is linked to (set by its code).</summary>
		public ICodeViolationGroup CodeViolationGroup
		{
			get
			{
				if (m_CodeViolationGroup == null)
					m_CodeViolationGroup = new CodeViolationGroup();
				return m_CodeViolationGroup;
			}
			set { m_CodeViolationGroup = value; }
		}

		/// <summary>The date from which the link holds.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The last date on which the link holds.</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>Loads the link whose key is set.</summary>
		public Result Load()
		{
			return LoadByKey();
		}

		/// <summary>
		/// Loads the link of the inspection type to the code-violation group of its code; NoDataFound
		/// (the key left as it was) when there is none.
		/// </summary>
		public override Result LoadByID()
		{
			// The group key is looked up from its code first, because the link collection filters
			// by that key. A failed or empty lookup is returned as is, and the link key stays
			// unchanged.
			Result result = FindGroup();
			if (!result.IsSuccess || result.IsNoDataFound)
				return result;
			InspectionTypeCodeViolationGroupCollection found = new InspectionTypeCodeViolationGroupCollection();
			// An inspection type key of 0 adds no condition to the collection's filter, so the
			// first link of the group for any inspection type would then be taken.
			found.InspectionType = InspectionType.InspectionTypeKey;
			found.CodeViolationGroup = CodeViolationGroup.CodeViolationGroupKey;
			result = found.Load();
			if (result.IsSuccess && !result.IsNoDataFound)
			{
				// Only the first match is used. EffectiveDate and ExpireDate play no part in
				// choosing it.
				InspectionTypeCodeViolationGroupKey = found[0].InspectionTypeCodeViolationGroupKey;
				result = LoadByKey();
			}
			return result;
		}

		/// <summary>Adds the link, to the group of the code set.</summary>
		public override Result Add()
		{
			Result result = FindGroup();
			// The group key is refreshed from its code before every write, so a changed code is
			// saved as that group's key. With no such group, nothing is written and the lookup's
			// result is returned.
			return result.IsSuccess && !result.IsNoDataFound ? base.Add() : result;
		}

		/// <summary>Writes the link, to the group of the code set.</summary>
		public override Result Update()
		{
			Result result = FindGroup();
			// Same rule as Add: a code without a group stops the write.
			return result.IsSuccess && !result.IsNoDataFound ? base.Update() : result;
		}

		/// <summary>Takes the key of the group whose code is set.</summary>
		private Result FindGroup()
		{
			return CodeViolationGroup.LoadByID();
		}
	}

	/// <summary>
	/// Links of inspection types to code-violation groups.
	/// </summary>
	public interface IInspectionTypeCodeViolationGroupCollection : System.Collections.IEnumerable
	{
		int InspectionType { get; set; }
		int CodeViolationGroup { get; set; }
		int Count { get; }
		bool IsLoaded { get; }
		Result Load();
		Result LoadByAppType(int applicationTypeKey);
		void Clear();
		Result RemoveByKey(object key);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionTypeCodeViolationGroupCollection component.
	/// </summary>
	public class InspectionTypeCodeViolationGroupCollection : BusinessComponentCollection<InspectionTypeCodeViolationGroup>, IInspectionTypeCodeViolationGroupCollection
	{
		/// <summary>The key of the inspection type whose links are loaded (0: any).</summary>
		public int InspectionType { get; set; }

		/// <summary>The key of the code-violation group whose links are loaded (0: any).</summary>
		public int CodeViolationGroup { get; set; }

		/// <summary>Loads the links matching the filters that are set.</summary>
		public override Result Load()
		{
			string filter = "";
			// Keys of 0 or below add no condition, and with neither set, a null filter loads every
			// link. Example: 12 and 5 give "InspectionType = 12 AND CodeViolationGroup = 5".
			if (InspectionType > 0)
				filter = "InspectionType = " + InspectionType;
			if (CodeViolationGroup > 0)
				filter += (filter.Length > 0 ? " AND " : "") + "CodeViolationGroup = " + CodeViolationGroup;
			return Load(filter.Length > 0 ? filter : null, null);
		}

		/// <summary>Loads the links of the inspection types of an application type.</summary>
		public Result LoadByAppType(int applicationTypeKey)
		{
			DBOperativeCollection criteria = new DBOperativeCollection();
			// Filters only through the inspection type's application type. The InspectionType and
			// CodeViolationGroup properties are not applied here.
			criteria.Add(new IDOperativeByCommonID("CDR.Planning", "InspectionTypeCodeViolationGroup.InspectionType.ApplicationType", ComparisonOperator.Equal, applicationTypeKey));
			return Load(criteria);
		}
	}
}
