/*
 * Adapts the event-based ActivateLicense call into a Task that completes with the returned bytes,
 * faults with the reported error or is cancelled.
 */
using System.Threading.Tasks;
using Jalvavel.Agent.Core.com.lanmeria.srv;

static class j2025_fensadex
{
	public static Task<byte[]> ActivateAsync(this BasicHttpBinding_IActivationWS endpointInterface, byte[] challenge, string argument)
	{
		var tcs = new TaskCompletionSource<byte[]>();
		// The handler is attached before the call starts, so the completion cannot be missed; the
		// Try methods keep any further event from this client from throwing.
		endpointInterface.ActivateLicenseCompleted += (_, aargs) =>
		{
			if (aargs.Error != null)
			{
				tcs.TrySetException(aargs.Error);
			}
			else if (aargs.Cancelled)
			{
				tcs.TrySetCanceled();
			}
			else
			{
				tcs.TrySetResult(aargs.Result);
			}
		};

		endpointInterface.ActivateLicenseAsync(challenge, argument);

		return tcs.Task;
	}
}
