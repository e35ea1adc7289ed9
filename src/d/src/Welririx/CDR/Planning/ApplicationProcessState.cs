namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A milestone of the process of an application type: the status an application reaches with it.
	/// </summary>
	public interface IApplicationProcessState : IBusinessComponent
	{
		IApplicationType ApplicationType { get; }
		IStatusCode PlanApplicationStatus { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationProcessState component.
	/// </summary>
	public class ApplicationProcessState : BusinessComponent, IApplicationProcessState
	{
		private IStatusCode m_PlanApplicationStatus;
		private IApplicationType m_ApplicationType;

		/// <summary>The key of the milestone.</summary>
		public int ApplicationProcessStateKey { get; set; }

		/// <summary>The application type whose process it belongs to.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
		}

		/// <summary>The status an application is in at this milestone.</summary>
		public IStatusCode PlanApplicationStatus
		{
			get
			{
				if (m_PlanApplicationStatus == null)
					m_PlanApplicationStatus = new StatusCode();
				return m_PlanApplicationStatus;
			}
		}
	}

	/// <summary>
	/// All the milestones of all application types.
	/// </summary>
	public interface IApplicationProcessStateCollection : System.Collections.IEnumerable
	{
		bool IsLoaded { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.ApplicationProcessStateCollection component.
	/// </summary>
	public class ApplicationProcessStateCollection : BusinessComponentCollection<ApplicationProcessState>, IApplicationProcessStateCollection
	{
	}
}
