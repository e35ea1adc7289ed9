// Stand-in for Welririx Resources, another product of the suite: its time-scheduling applet, which
// a page holds as a child applet to set up a schedule (here: a plain applet that keeps no schedules).
namespace Welririx.Resources
{
	using Welririx.Core;
	using Welririx.UI.Web;

	/// <summary>The time-scheduling applet, held by a page as its child.</summary>
	public class TimeSchedulingApplet : ChildVisualApplet
	{
		private readonly TimeSchedule m_Schedule = new TimeSchedule();

		/// <summary>The key of the schedule set up in the applet.</summary>
		public object PrimaryKey
		{
			get { return m_Schedule.TimeScheduleKey; }
		}

		/// <summary>Validates the schedule set up in the applet: it passes.</summary>
		public Result OnValidate(bool bFinal)
		{
			return Result.Success;
		}
	}
}
