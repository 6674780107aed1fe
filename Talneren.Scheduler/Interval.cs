/*
 * Holds a fixed number of seconds, built directly or from minutes, where FromMinutes multiplies by
 * 60, so 2 minutes gives 120.
 */
namespace Talneren.Scheduler
{
	public class Interval : IInterval
	{
		private readonly int _seconds;

		public Interval(int seconds)
		{
			_seconds = seconds;
		}

		public int GetSeconds()
		{
			return _seconds;
		}

		public static Interval FromSeconds(int seconds)
		{
			return new Interval(seconds);
		}

		public static Interval FromMinutes(int minutes)
		{
			return new Interval(minutes * 60);
		}
	}
}
