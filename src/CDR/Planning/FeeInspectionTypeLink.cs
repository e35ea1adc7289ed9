namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// An inspection type whose inspections an at cost fee type is charged for.
	/// </summary>
	public interface IFeeInspectionTypeLink : IBusinessComponent
	{
		IFeeType FeeType { get; }
		IInspectionType InspectionType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeInspectionTypeLink component.
	/// </summary>
	public class FeeInspectionTypeLink : BusinessComponent, IFeeInspectionTypeLink
	{
		private IFeeType m_FeeType;
		private IInspectionType m_InspectionType;

		/// <summary>The key of the link.</summary>
		public int FeeInspectionTypeLinkKey { get; set; }

		/// <summary>The at cost fee type.</summary>
		public IFeeType FeeType
		{
			get
			{
				// Created on first read and read-only. Set the fee type's key on the object
				// returned.
				if (m_FeeType == null)
					m_FeeType = new FeeType();
				return m_FeeType;
			}
		}

		/// <summary>The inspection type the fee is charged for.</summary>
		public IInspectionType InspectionType
		{
			get
			{
				// Created on first read and read-only. Set the inspection type's key on the object
				// returned.
				if (m_InspectionType == null)
					m_InspectionType = new InspectionType();
				return m_InspectionType;
			}
		}
	}

	/// <summary>
	/// The inspection types of a fee type.
	/// </summary>
	public interface IFeeInspectionTypeLinkCollection : System.Collections.IEnumerable
	{
		Result Add(IFeeInspectionTypeLink link);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.FeeInspectionTypeLinkCollection component.
	/// </summary>
	public class FeeInspectionTypeLinkCollection : BusinessComponentCollection<FeeInspectionTypeLink>, IFeeInspectionTypeLinkCollection
	{
		/// <summary>The key of the fee type whose inspection types are loaded.</summary>
		public int FeeType { get; set; }

		/// <summary>Loads the inspection types of <see cref="FeeType"/>.</summary>
		public override Result Load()
		{
			// Always filtered. A FeeType of 0 gives "[FeeType] = 0", not every link.
			return Load("[FeeType] = " + FeeType, null);
		}

		Result IFeeInspectionTypeLinkCollection.Add(IFeeInspectionTypeLink link)
		{
			// The cast throws for an IFeeInspectionTypeLink of any other class.
			return Add((FeeInspectionTypeLink)link);
		}
	}
}
