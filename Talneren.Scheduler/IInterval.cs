/*
 * Supplies a repeat period in seconds, which the scheduler adds to a job's last run time.
 */
namespace Talneren.Scheduler
{
	public interface IInterval
	{
		int GetSeconds();
	}
}
