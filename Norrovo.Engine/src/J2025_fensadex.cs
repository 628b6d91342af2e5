/*
 * Wraps a task so that its fault is translated by a caller-supplied mapping, while results and
 * cancellation pass through unchanged.
 */
using System;
using System.Threading.Tasks;

public static class J2025_fensadex
{
	public static Task<T> WithMappedException<T>(this Task<T> task, Func<Exception, Exception> map)
	{
		if (task == null)
		{
			throw new ArgumentNullException(typeof(Task<T>).Name);
		}
		if (map == null)
		{
			throw new ArgumentNullException(typeof(Action<Exception>).Name);
		}

		var tcs = new TaskCompletionSource<T>();

		// The continuation runs once the task reaches a final state; no scheduler is given, so the
		// current task scheduler is used.
		task.ContinueWith(t =>
		{
			switch (t.Status)
			{
				case TaskStatus.RanToCompletion:
					tcs.SetResult(task.Result);
					return;
				case TaskStatus.Canceled:
					tcs.SetCanceled();
					return;
				case TaskStatus.Faulted:
					// Only the first inner exception of the AggregateException is passed to map,
					// so any further inner exceptions are not carried over.
					tcs.SetException(map(t.Exception.InnerException));
					return;
				// A finished task has one of the three statuses above, so this branch is not
				// reached by them.
				default:
					tcs.SetException(new InvalidOperationException("Invalid state:" + t.Status));
					return;
			}
		});

		return tcs.Task;
	}
}
