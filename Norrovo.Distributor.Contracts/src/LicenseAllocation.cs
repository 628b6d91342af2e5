/*
 * LicenseAllocation keeps five untyped state slots and offers two methods. Open takes a name and
 * returns nM2025_fensadex, and CreateChunk returns a Chunk; both results come from
 * PermutedExecutionServices.ExecuteMethod, cast to the declared type.
 */
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

public sealed class LicenseAllocation
{
    public object StateA;

    public object StateB;

    public object StateC;

    public object StateD;

    public object StateE;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public nM2025_fensadex Open(string name)
    {
        return (nM2025_fensadex)PermutedExecutionServices.ExecuteMethod(
            this, "503793460917438490508525d4eb7ec1", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
            {
                name
            }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Chunk CreateChunk()
    {
        return (Chunk)PermutedExecutionServices.ExecuteMethod(
            this, "cf8952cf5a1c42b7a7124feb2d3c4dee", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
    }
}
