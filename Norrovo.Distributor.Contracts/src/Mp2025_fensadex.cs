/*
 * Exported configuration provider whose constructor runs tfm at once, so any failure there
 * surfaces as a failed construction.
 */
using System;
using System.ComponentModel.Composition;

[Export]
public sealed class Mp2025_fensadex
{
    public object iph;

    public Mp2025_fensadex()
    {
        tfm();
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void tfm()
    {
        object[] a = new object[0];
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "1673521b03254da894996bc0195b59ee", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    /// <summary>
    /// MZ2025_fensadex wraps this method as a Func&lt;object&gt; and uses it as the configuration
    /// store id. A result that is not a string makes the cast throw.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public string tfn()
    {
        object[] a = new object[0];
        return (string)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "bf3e46227abe4834be0f6710f417c847", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }
}
