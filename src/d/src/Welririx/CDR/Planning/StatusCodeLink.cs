namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A status code offered to the applications of one application type.
	/// </summary>
	public interface IStatusCodeLink : IBusinessComponent
	{
		IStatusCode StatusCode { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusCodeLink component.
	/// </summary>
	public class StatusCodeLink : BusinessComponent, IStatusCodeLink
	{
		private IStatusCode m_StatusCode;
		private IApplicationType m_PlanTypeKey;

		/// <summary>The key of the link.</summary>
		public int StatusCodeLinkKey { get; set; }

		/// <summary>The status code offered.</summary>
		public IStatusCode StatusCode
		{
			get
			{
				if (m_StatusCode == null)
					m_StatusCode = new StatusCode();
				return m_StatusCode;
			}
		}

		/// <summary>The application type it is offered to.</summary>
		public IApplicationType PlanTypeKey
		{
			get
			{
				if (m_PlanTypeKey == null)
					m_PlanTypeKey = new ApplicationType();
				return m_PlanTypeKey;
			}
		}
	}

	/// <summary>
	/// All the links of status codes to application types.
	/// </summary>
	public interface IStatusCodeLinkCollection : System.Collections.IEnumerable
	{
		bool IsLoaded { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusCodeLinkCollection component.
	/// </summary>
	public class StatusCodeLinkCollection : BusinessComponentCollection<StatusCodeLink>, IStatusCodeLinkCollection
	{
	}
}
