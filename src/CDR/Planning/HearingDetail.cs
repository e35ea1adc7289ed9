namespace Welririx.CDR.Planning
{
	using Welririx.Core.Business;

	/// <summary>
	/// The details of a hearing: the values entered on the page of one of its detail types. The pages
	/// made for detail types keep their values through it.
	/// </summary>
	public interface IHearingDetail : IBusinessComponent
	{
		int HearingDetailKey { get; set; }
		IHearingDetailType HearingDetailType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.HearingDetail component.
	/// </summary>
	public class HearingDetail : BusinessComponent, IHearingDetail
	{
		private IHearingDetailType m_HearingDetailType;

		/// <summary>The key of the details.</summary>
		public int HearingDetailKey { get; set; }

		/// <summary>The detail type whose page the details were entered on.</summary>
		public IHearingDetailType HearingDetailType
		{
			get
			{
				// An empty detail type is made on first read, so callers can set its key and load
				// it without a null check. The same object is returned after that.
				if (m_HearingDetailType == null)
					m_HearingDetailType = new HearingDetailType();
				return m_HearingDetailType;
			}
		}
	}
}
