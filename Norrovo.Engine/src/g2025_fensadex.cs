/*
 * An observer whose completion, error and next-value notifications are each passed to
 * ExecuteMethod with this instance, a per-notification key and the permutation name. The argument
 * array carries the payload: it is empty for completion, holds the error for OnError and holds the
 * value for OnNext.
 */
using System;

public class g2025_fensadex : IObserver<object>
{
	public object State;

	/// <summary>
	/// NoInlining keeps each notification method from being inlined into its caller, so it always
	/// runs as a separate call.
	/// </summary>
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnCompleted()
	{
		object[] a = new object[0];
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "0bc980b62a214ed992eb9434978e19e7", "fensadex", a);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnError(Exception error)
	{
		object[] a = new object[1] { error };
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "0023703084ed42b28699888f97ee8e6f", "fensadex", a);
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnNext(object value)
	{
		object[] a = new object[1] { value };
		Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "af7f5855a4e64ee7ae808ce13bc14e7a", "fensadex", a);
	}
}
