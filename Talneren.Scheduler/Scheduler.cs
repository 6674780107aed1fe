/*
 * Runs each registered job on its own background task in an endless loop, executing it once its
 * interval has passed since its last run and sleeping until then otherwise. All jobs share the one
 * UserConnection given to the constructor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Terrasoft.Core;

namespace Talneren.Scheduler
{
	public class Scheduler : IScheduler
	{
		private readonly UserConnection _userConnection;

		private readonly System.Collections.Generic.IList<JobItem> _jobItems = new System.Collections.Generic.List<JobItem>(4);

		public Scheduler(UserConnection userConnection)
		{
			_userConnection = userConnection;
		}

		public void AddJob(IJob job, IInterval interval)
		{
			// LastRun starts at the time of adding, so the first run comes one full interval
			// later, not at Start.
			_jobItems.Add(new JobItem(job, interval, DateTime.UtcNow));
		}

		public void Start()
		{
			foreach (JobItem job in _jobItems)
			{
				Task.Run(() => RunJob(job));
			}
		}

		private void RunJob(JobItem job)
		{
			while (true)
			{
				DateTime now = DateTime.UtcNow;
				DateTime nextRun = job.NextRun;
				if (nextRun <= now)
				{
					job.Run(_userConnection);
				}
				else
				{
					// Sleep takes at most int.MaxValue milliseconds (about 24.8 days); a longer wait is
					// slept in parts, the loop checking again after each.
					Thread.Sleep(TimeSpan.FromMilliseconds(Math.Min((nextRun - now).TotalMilliseconds, int.MaxValue)));
				}
			}
		}

		public class JobItem
		{
			public JobItem(IJob job, IInterval interval, DateTime lastRun)
			{
				Job = job;
				Interval = interval;
				LastRun = lastRun;
			}

			public IJob Job { get; }

			public IInterval Interval { get; }

			public DateTime LastRun { get; private set; }

			public DateTime NextRun => LastRun.AddSeconds(Interval.GetSeconds());

			public void Run(UserConnection userConnection)
			{
				// LastRun is set before Execute, so the interval counts from the start of a run,
				// and a run longer than the interval makes the next one start at once.
				LastRun = DateTime.UtcNow;
				try
				{
					Job.Execute(userConnection);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
