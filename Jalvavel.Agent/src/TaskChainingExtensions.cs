/*
 * Runs an asynchronous step on a task's result and returns one task that finishes with that step's
 * outcome. A TaskCompletionSource is settled from two synchronous continuations. If the first task
 * faults or is canceled, that outcome passes straight through without calling next; otherwise next
 * receives the result and its task's fault, cancellation or value is copied across.
 */
using System;
using System.Threading.Tasks;

/// <summary>
/// Chains a task that depends on the result of a previous task.
/// </summary>
internal static class TaskChainingExtensions
{
    public static Task<TNext> ContinueWithThen<TFirst, TNext>(this Task<TFirst> first, Func<TFirst, Task<TNext>> next)
    {
        if (first == null)
        {
            throw new ArgumentNullException("first");
        }

        if (next == null)
        {
            throw new ArgumentNullException("next");
        }

        // This lets the returned task mirror a second task that does not exist yet; Try* setters
        // make any second attempt to settle it a harmless no-op.
        var resultSource = new TaskCompletionSource<TNext>();

        first.ContinueWith(
            completedFirst =>
            {
                if (first.IsFaulted)
                {
                    // Copying InnerExceptions keeps the original exceptions in the returned task
                    // instead of nesting an AggregateException inside another.
                    resultSource.TrySetException(first.Exception.InnerExceptions);
                    return;
                }

                if (first.IsCanceled)
                {
                    resultSource.TrySetCanceled();
                    return;
                }

                try
                {
                    var nextTask = next(first.Result);

                    if (nextTask == null)
                    {
                        // A null task from next is reported as cancellation, not as a fault.
                        resultSource.TrySetCanceled();
                    }
                    else
                    {
                        nextTask.ContinueWith(
                            completedNext =>
                            {
                                if (nextTask.IsFaulted)
                                {
                                    resultSource.TrySetException(nextTask.Exception.InnerExceptions);
                                    return;
                                }

                                if (nextTask.IsCanceled)
                                {
                                    resultSource.TrySetCanceled();
                                    return;
                                }

                                resultSource.TrySetResult(nextTask.Result);
                            },
                            TaskContinuationOptions.ExecuteSynchronously);
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown synchronously by next, or by reading the result, fault the
                    // returned task instead of escaping the continuation.
                    resultSource.TrySetException(ex);
                }
            },
            TaskContinuationOptions.ExecuteSynchronously);

        return resultSource.Task;
    }
}
