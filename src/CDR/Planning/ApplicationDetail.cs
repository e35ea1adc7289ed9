namespace Welririx.CDR.Planning
{
	using Welririx.Core.Business;

	/// <summary>
	/// The details of an application: the values entered on the page of one of its detail types. The pages
	/// made for detail types keep their values through it.
	/// </summary>
	public interface IApplicationDetail : IBusinessComponent
	{
		int ApplicationDetailKey { get; set; }
		IApplicationDetailType ApplicationDetailType { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationDetail component.
	/// </summary>
	public class ApplicationDetail : BusinessComponent, IApplicationDetail
	{
		private IApplicationDetailType m_ApplicationDetailType;

		/// <summary>The key of the details.</summary>
		public int ApplicationDetailKey { get; set; }

		/// <summary>The detail type whose page the details were entered on.</summary>
		public IApplicationDetailType ApplicationDetailType
		{
			get
			{
				// Created empty on first read, so the getter never returns null and callers can
				// set the type's key through it.
				if (m_ApplicationDetailType == null)
					m_ApplicationDetailType = new ApplicationDetailType();
				return m_ApplicationDetailType;
			}
		}
	}
}
