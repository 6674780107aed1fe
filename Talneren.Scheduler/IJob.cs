/*
 * Work the scheduler runs repeatedly, each call receiving the scheduler's shared UserConnection.
 */
using Terrasoft.Core;

namespace Talneren.Scheduler
{
	public interface IJob
	{
		void Execute(UserConnection userConnection);
	}
}
