/*
 * Jobs are registered with their intervals through AddJob, then Start begins running them.
 */
namespace Talneren.Scheduler
{
	public interface IScheduler
	{
		void AddJob(IJob job, IInterval interval);

		void Start();
	}
}
