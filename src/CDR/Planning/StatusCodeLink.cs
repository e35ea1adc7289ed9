namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A status code offered to the applications of one application type.
	/// </summary>
	public interface IStatusCodeLink : IBusinessComponent
	{
		IStatusCode StatusCode { get; set; }
		IApplicationType PlanTypeKey { get; set; }
		Result AddStatusLink();
		Result DeleteStatusLink();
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
				// Created on first read, so the getter never gives null. Setting it to null makes
				// the next read create a new, empty status code.
				if (m_StatusCode == null)
					m_StatusCode = new StatusCode();
				return m_StatusCode;
			}
			set { m_StatusCode = value; }
		}

		/// <summary>The application type it is offered to.</summary>
		public IApplicationType PlanTypeKey
		{
			get
			{
				// Same pattern: setting null here gives a fresh ApplicationType on the next read.
				if (m_PlanTypeKey == null)
					m_PlanTypeKey = new ApplicationType();
				return m_PlanTypeKey;
			}
			set { m_PlanTypeKey = value; }
		}

		/// <summary>Stores the link, offering the status code to the application type.</summary>
		public Result AddStatusLink()
		{
			return Add();
		}

		/// <summary>Removes the link: the status code is no longer offered to the application type.</summary>
		public Result DeleteStatusLink()
		{
			return Delete();
		}
	}

	/// <summary>
	/// The links of status codes to application types, or to one application type.
	/// </summary>
	public interface IStatusCodeLinkCollection : System.Collections.IEnumerable
	{
		int PlanTypeKey { get; set; }
		bool IsLoaded { get; }
		int Count { get; }
		Result Load();
		Result Add(IStatusCodeLink link);
		Result Remove(IStatusCodeLink link);
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusCodeLinkCollection component.
	/// </summary>
	public class StatusCodeLinkCollection : BusinessComponentCollection<StatusCodeLink>, IStatusCodeLinkCollection
	{
		/// <summary>The key of the application type whose links are loaded; 0: all.</summary>
		public int PlanTypeKey { get; set; }

		/// <summary>Loads the links of <see cref="PlanTypeKey"/> (all when it is 0).</summary>
		public override Result Load()
		{
			// With key 0 there is no filter, so every link is loaded. Key 12 gives the filter
			// "PlanTypeKey = 12".
			return Load(PlanTypeKey == 0 ? null : "PlanTypeKey = " + PlanTypeKey, null);
		}

		Result IStatusCodeLinkCollection.Add(IStatusCodeLink link)
		{
			// The cast throws InvalidCastException for any other IStatusCodeLink implementation.
			return Add((StatusCodeLink)link);
		}

		Result IStatusCodeLinkCollection.Remove(IStatusCodeLink link)
		{
			return Remove((StatusCodeLink)link);
		}
	}
}
