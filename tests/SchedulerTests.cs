/*
 * Tests Scheduler with a job that counts its runs, keeps the connection it was given and may
 * throw. The tests show that jobs repeat on their interval and that a throwing job does not stop
 * the rest. They also show that a month-long interval does not break its task, and how Interval
 * turns minutes into seconds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Talneren.Scheduler;
using Terrasoft.Core;
using Xunit;

namespace Talneren.Tests
{
	public class SchedulerTests
	{
		private class CountingJob : IJob
		{
			private readonly bool _throws;

			public CountingJob(bool throws)
			{
				_throws = throws;
			}

			public int Runs;

			public UserConnection UserConnection;

			public void Execute(UserConnection userConnection)
			{
				UserConnection = userConnection;
				// Interlocked is used because Runs is read from the test thread while jobs run
				// elsewhere.
				Interlocked.Increment(ref Runs);
				if (_throws)
					throw new InvalidOperationException();
			}
		}

		[Fact]
		public void JobsRunEveryIntervalEvenWhenOneThrows()
		{
			var userConnection = new UserConnection();
			var scheduler = new Scheduler.Scheduler(userConnection);
			var job = new CountingJob(false);
			var failing = new CountingJob(true);
			scheduler.AddJob(job, Interval.FromSeconds(1));
			scheduler.AddJob(failing, Interval.FromSeconds(1));

			scheduler.Start();

			// Two runs each within ten seconds, on one-second intervals, show that the throwing
			// job is neither dropped nor blocking the other.
			Assert.True(SpinWait.SpinUntil(() => job.Runs >= 2 && failing.Runs >= 2, TimeSpan.FromSeconds(10)));
			Assert.Same(userConnection, job.UserConnection);
		}

		[Fact]
		public void JobWithAMonthlyIntervalKeepsItsTask()
		{
			Exception unobserved = null;
			EventHandler<UnobservedTaskExceptionEventArgs> handler = (sender, e) => unobserved = e.Exception.InnerException;
			TaskScheduler.UnobservedTaskException += handler;
			try
			{
				var scheduler = new Scheduler.Scheduler(new UserConnection());
				// 43,200 minutes is 2,592,000 seconds, or 2,592,000,000 milliseconds. That is
				// above Int32.MaxValue of 2,147,483,647, so it does not fit an int count of
				// milliseconds.
				scheduler.AddJob(new CountingJob(false), Interval.FromMinutes(60 * 24 * 30));

				scheduler.Start();

				// Collecting lets any faulted, unobserved task be finalized and raise
				// UnobservedTaskException. The test passes when no out-of-range error shows up
				// within five seconds.
				Assert.False(SpinWait.SpinUntil(() =>
				{
					GC.Collect();
					GC.WaitForPendingFinalizers();
					return unobserved is ArgumentOutOfRangeException;
				}, TimeSpan.FromSeconds(5)));
			}
			finally
			{
				TaskScheduler.UnobservedTaskException -= handler;
			}
		}

		[Fact]
		public void FromMinutesCountsSixtySecondsAMinute()
		{
			Assert.Equal(120, Interval.FromMinutes(2).GetSeconds());
		}
	}
}
