namespace Welririx.CDR.Planning
{
	using Welririx.Core.Business;

	/// <summary>
	/// One who attends the hearings of a hearing type (the attendee page of the hearing template).
	/// </summary>
	public interface IPlanHearingTypeAttendee : IBusinessComponent
	{
	}

	/// <summary>
	/// The Welririx.CDR.Planning.PlanHearingTypeAttendee component.
	/// </summary>
	public class PlanHearingTypeAttendee : BusinessComponent, IPlanHearingTypeAttendee
	{
		/// <summary>The key of the attendee.</summary>
		public int PlanHearingTypeAttendeeKey { get; set; }
	}
}
