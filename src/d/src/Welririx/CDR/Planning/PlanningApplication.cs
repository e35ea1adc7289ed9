namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A planning application.
	/// </summary>
	public interface IPlanningApplication : IBusinessComponent
	{
		IStatusCode PlanApplicationStatus { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanningApplication component.
	/// </summary>
	public class PlanningApplication : BusinessComponent, IPlanningApplication
	{
		private IStatusCode m_PlanApplicationStatus;

		/// <summary>The key of the application.</summary>
		public int PlanningApplicationKey { get; set; }

		/// <summary>The status the application is in.</summary>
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
	/// All the planning applications.
	/// </summary>
	public interface IPlanningApplicationCollection : System.Collections.IEnumerable
	{
		bool IsLoaded { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanningApplicationCollection component.
	/// </summary>
	public class PlanningApplicationCollection : BusinessComponentCollection<PlanningApplication>, IPlanningApplicationCollection
	{
	}
}
