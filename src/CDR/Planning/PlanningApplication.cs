namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// A planning application.
	/// </summary>
	public interface IPlanningApplication : IBusinessComponent
	{
		IApplicationType ApplicationType { get; }
		IStatusCode PlanApplicationStatus { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanningApplication component.
	/// </summary>
	public class PlanningApplication : BusinessComponent, IPlanningApplication
	{
		private IStatusCode m_PlanApplicationStatus;
		private IApplicationType m_ApplicationType;

		/// <summary>The key of the application.</summary>
		public int PlanningApplicationKey { get; set; }

		/// <summary>The type of the application.</summary>
		public IApplicationType ApplicationType
		{
			get
			{
				// Created on first access, so this getter never returns null; the instance stays
				// empty until it is filled.
				if (m_ApplicationType == null)
					m_ApplicationType = new ApplicationType();
				return m_ApplicationType;
			}
		}

		/// <summary>The status the application is in.</summary>
		public IStatusCode PlanApplicationStatus
		{
			get
			{
				// Same lazy creation as ApplicationType, so callers can read the status without a
				// null check.
				if (m_PlanApplicationStatus == null)
					m_PlanApplicationStatus = new StatusCode();
				return m_PlanApplicationStatus;
			}
		}
	}

	/// <summary>
	/// The planning applications, or those of one application type.
	/// </summary>
	public interface IPlanningApplicationCollection : System.Collections.IEnumerable
	{
		int ApplicationType { get; set; }
		bool IsLoaded { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanningApplicationCollection component.
	/// </summary>
	public class PlanningApplicationCollection : BusinessComponentCollection<PlanningApplication>, IPlanningApplicationCollection
	{
		/// <summary>The key of the application type whose applications are loaded; 0: all.</summary>
		public int ApplicationType { get; set; }

		/// <summary>Loads the applications of <see cref="ApplicationType"/> (all when it is 0).</summary>
		public override Result Load()
		{
			// 0 passes no filter and loads every application; any other value becomes a filter,
			// for example 12 gives "ApplicationType = 12".
			return Load(ApplicationType == 0 ? null : "ApplicationType = " + ApplicationType, null);
		}
	}
}
