/*
 * Exported through MEF as the core activation service. The constructor hands the imported custom
 * stores to ExecuteMethod, and IsWellFormed reports whether an activation key parses without
 * throwing. ConnectActivationServer builds a client for the computed URL, lets a callback see the
 * attempt and then starts the license request. Retry reruns a task-producing function with rising
 * attempt numbers until it succeeds or the predicate declines, gathering the faults of every
 * attempt.
 */
using System;
using System.ComponentModel.Composition;
using Jalvavel.Agent.Configuration.Product.Activation;
using Jalvavel.Agent.Internal.CoreServices;
using System.Collections.Generic;
using System.Linq;

[ExportMetadata("PermutationId", "fensadex-4.0.2025.2")]
[Export("ICoreActivationServices", typeof(object))]
public sealed partial class vxb : ICoreActivationServices
{
	public f2025_fensadex Store;

	[ImportingConstructor]
	public vxb([ImportMany("ICustomStore")] IEnumerable<Lazy<dynamic, Dictionary<string, object>>> pair_kvalue)
	{
		Initialize(pair_kvalue);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	private void Initialize(IEnumerable<Lazy<dynamic, Dictionary<string, object>>> stores)
	{
		object[] a = new object[1] { stores };
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "92980d867ebb45348e8c6e6f0d8a63e0", "fensadex", a);
	}

	bool ICoreActivationServices.IsWellFormed(string activationKey)
	{
		// An exception of any type from parsing counts as a malformed key, and nothing is
		// rethrown.
		try
		{
			ci2025_fensadex.pxj(activationKey);
			return true;
		}
		catch
		{
			return false;
		}
	}

	[Import("cfg", AllowDefault = true)]
	public dynamic DynamicConfiguration { get; set; }

	public Tuple<System.Threading.Tasks.Task<byte[]>, Uri> ConnectActivationServer(int previousAttempts, byte[] challenge, Tuple<string, string> act)
	{
		var url = (this as ICoreActivationServices).ComputeActivationUrl(act, previousAttempts);
		// The results of ldw and ldv for the keys "pp" and "be" are cast to the proxy lookup and
		// the per-attempt callback; a value of any other type makes the cast throw
		// InvalidCastException.
		Func<Uri, System.Net.IWebProxy> FindWebProxy = (Func<Uri, System.Net.IWebProxy>)ldw(act, "pp");
		var proxy = new V2025_fensadex(url, FindWebProxy);
		Action<IActivationAttemptContext> batchExecution = (Action<IActivationAttemptContext>)ldv(act, "be");
		var cc = new b2025_fensadex(url, proxy, previousAttempts);
		// The callback runs synchronously before the request is sent, so it sees the SOAP client
		// through the attempt context before any traffic goes out.
		batchExecution(cc);
		// The request is sent with a null argument, and the tuple pairs the pending task with the
		// URL it targets.
		var task = proxy.ActivateAsync(challenge, null);
		return Tuple.Create(task, url);
	}

	public static System.Threading.Tasks.Task<T> Retry<T>(Func<int, System.Threading.Tasks.Task<T>> task, Func<Exception, int, bool> retryOnException)
	{
		// Attempts are numbered from zero, and the list of gathered faults starts out empty.
		return Retry(task, retryOnException, new System.Threading.Tasks.TaskCompletionSource<T>(), 0, Enumerable.Empty<Exception>());
	}

	private static System.Threading.Tasks.Task<T> Retry<T>(Func<int, System.Threading.Tasks.Task<T>> task, Func<Exception, int, bool> retryOnException, System.Threading.Tasks.TaskCompletionSource<T> tcs, int attempt, IEnumerable<Exception> innerExceptions)
	{
		// e.g. if attempts 0 and 1 fault and the predicate returns false for attempt 1, the
		// returned task faults with the inner exceptions of both attempts, in order.
		task(attempt).ContinueWith(t =>
		{
			if (t.IsFaulted)
			{
				var ex = t.Exception;
				var faults = innerExceptions.Concat(ex.Flatten().InnerExceptions);
				// The predicate receives the whole AggregateException and the zero-based attempt
				// number; there is no built-in limit, so the predicate alone decides when to stop.
				if (retryOnException(ex, attempt))
				{
					// The recursive call shares the same completion source, so the task returned
					// to the first caller settles when the last attempt settles.
					vxb.Retry(task, retryOnException, tcs, attempt + 1, faults);
				}
				else
				{
					tcs.SetException(faults);
				}
			}
			else
			{
				tcs.SetResult(t.Result);
			}
		}, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
		return tcs.Task;
	}
}
