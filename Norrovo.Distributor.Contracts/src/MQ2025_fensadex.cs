/*
 * Exported MEF part whose importing constructor takes the export named "gu" and passes it straight
 * to ovv before the object is returned. Its ovw method hands a factory over MR2025_fensadex to
 * ExecuteMethod.
 */
using System.ComponentModel.Composition;

[Export]
public sealed class MQ2025_fensadex
{
    /// <summary>
    /// Unlike most calls to ExecuteMethod in this code, this one passes "fensadex" as the second
    /// argument and plain nulls for both type arrays.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public object ovw(System.Func<MR2025_fensadex, object> factory)
    {
        return Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(this, "feb62621068840c28538b22635cf151d", "fensadex", new object[] { factory }, null, null);
    }

    public object vbk;
    public object vbl;

    [ImportingConstructor]
    public MQ2025_fensadex(
        [Import("gu")]
        object ct)
    {
        ovv(ct);
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void ovv(object cu)
    {
        object[] a = new object[1];
        a[0] = cu;
        Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "181cfadfef8a43c2be34553f2158227d", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }
}
