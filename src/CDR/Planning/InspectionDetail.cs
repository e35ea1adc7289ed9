namespace Welririx.CDR.Planning
{
	using Welririx.Core.Business;

	/// <summary>
	/// The details of an inspection: the values entered on the page of one of its detail types. The pages
	/// made for detail types keep their values through it.
	/// </summary>
	public interface IInspectionDetail : IBusinessComponent
	{
		int InspectionDetailKey { get; set; }
		IInspectionDetailType InspectionDetailType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.InspectionDetail component.
	/// </summary>
	public class InspectionDetail : BusinessComponent, IInspectionDetail
	{
		private IInspectionDetailType m_InspectionDetailType;

		/// <summary>The key of the details.</summary>
		public int InspectionDetailKey { get; set; }

		/// <summary>The detail type whose page the details were entered on.</summary>
		public IInspectionDetailType InspectionDetailType
		{
			get
			{
				// Never null: on first read a new InspectionDetailType is made and kept, and later
				// reads return that same one.
				if (m_InspectionDetailType == null)
					m_InspectionDetailType = new InspectionDetailType();
				return m_InspectionDetailType;
			}
		}
	}
}
