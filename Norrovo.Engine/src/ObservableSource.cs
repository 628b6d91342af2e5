/*
 * Implements IObservable<object> by sending each subscription request to
 * PermutedExecutionServices.ExecuteMethod.
 */
using System;

#pragma warning disable 1591

public class ObservableSource : System.IObservable<object>
{
    /// <summary>
    /// The returned object must be an IDisposable, otherwise the cast throws InvalidCastException;
    /// disposing it is how a subscriber stops receiving values.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public IDisposable Subscribe(IObserver<object> observer)
    {
        return (IDisposable)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "c75a390802d848f2813a93473bcaf200", "fensadex", new object[] { observer }, null, null);
    }


    public ObservableSource()
    {
    }
}
