namespace Welririx.CDR.Planning
{
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// An entry of the log of the statuses a planning application has been in.
	/// </summary>
	public interface IStatusLog : IBusinessComponent
	{
		IStatusCode PlanApplicationStatus { get; }
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusLog component.
	/// </summary>
	public class StatusLog : BusinessComponent, IStatusLog
	{
		private IStatusCode m_PlanApplicationStatus;

		/// <summary>The key of the log entry.</summary>
		public int StatusLogKey { get; set; }

		/// <summary>The status logged.</summary>
		public IStatusCode PlanApplicationStatus
		{
			get
			{
				// There is no setter, so callers fill the logged status through this object rather
				// than replacing it.
				if (m_PlanApplicationStatus == null)
					m_PlanApplicationStatus = new StatusCode();
				return m_PlanApplicationStatus;
			}
		}
	}

	/// <summary>
	/// All the status log entries.
	/// </summary>
	public interface IStatusLogCollection : System.Collections.IEnumerable
	{
		bool IsLoaded { get; }
		Result Load();
	}

	/// <summary>
	/// The Welririx.CDR.Planning.StatusLogCollection component.
	/// </summary>
	public class StatusLogCollection : BusinessComponentCollection<StatusLog>, IStatusLogCollection
	{
	}
}
