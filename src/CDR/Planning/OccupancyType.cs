namespace Welririx.CDR.Planning
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.Data;

	/// <summary>
	/// An occupancy type: the use a building is put to (dwelling, office, shop, ...). Kept by its code, which is its key;
	/// filter groups say which occupancy types may be picked.
	/// </summary>
	public interface IOccupancyType : IBusinessComponent
	{
		string Code { get; set; }
		string Description { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.OccupancyType component.
	/// </summary>
	public class OccupancyType : BusinessComponent, IOccupancyType
	{
		/// <summary>The key is the code.</summary>
		protected override string KeyField
		{
			// The code string is the key, so loading by key matches on the code rather than on a
			// number.
			get { return "Code"; }
		}

		/// <summary>The code of the occupancy type (its key).</summary>
		public string Code { get; set; }

		/// <summary>What the code means.</summary>
		public string Description { get; set; }

		/// <summary>The date from which the code may be used.</summary>
		public DateTime EffectiveDate { get; set; }

		/// <summary>The date from which the code may no longer be used.</summary>
		public DateTime ExpireDate { get; set; }
	}

	/// <summary>
	/// The occupancy types, all of them or those that match criteria.
	/// </summary>
	public interface IOccupancyTypeCollection : System.Collections.IEnumerable
	{
		int Count { get; }
		Result Load();
		Result Load(DBOperativeCollection criteria);
		Result Add(object component);
		Result Clear();
		Result FindByKey(object key, ref IComponent component);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.OccupancyTypeCollection component.
	/// </summary>
	public class OccupancyTypeCollection : BusinessComponentCollection<OccupancyType>, IOccupancyTypeCollection, IComponentCollection
	{
		/// <summary>Adds an occupancy type to the list.</summary>
		public Result Add(object component)
		{
			// Takes object to fit the collection interface. Anything that is not an OccupancyType
			// throws InvalidCastException at the cast.
			return base.Add((OccupancyType)component);
		}

		/// <summary>Empties the list.</summary>
		public new Result Clear()
		{
			// Always returns Success, because the interface expects a Result from Clear.
			base.Clear();
			return Result.Success;
		}

		/// <summary>The occupancy type of a code in the list, into <paramref name="component"/> (null when there is none).</summary>
		public Result FindByKey(object key, ref IComponent component)
		{
			component = null;
			foreach (OccupancyType code in m_Items)
			{
				// The key is turned into a string and compared exactly, so the match is
				// case-sensitive. The first match in list order wins.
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
