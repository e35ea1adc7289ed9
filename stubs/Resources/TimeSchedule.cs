// Stand-in for Welririx Resources, another product of the suite: a time schedule, the one a
// component points to by its key.
namespace Welririx.Resources
{
	using Welririx.Core.Business;

	/// <summary>A time schedule.</summary>
	public interface ITimeSchedule : IBusinessComponent
	{
		int TimeScheduleKey { get; set; }
	}

	/// <summary>The Welririx.Resources.TimeSchedule component.</summary>
	public class TimeSchedule : BusinessComponent, ITimeSchedule
	{
		/// <summary>The key of the schedule.</summary>
		public int TimeScheduleKey { get; set; }
	}
}
