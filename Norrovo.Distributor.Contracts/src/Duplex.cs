/*
 * Duplex stores segment arrays in SegmentData, while the Segments getter returns whatever
 * ExecuteMethod yields, cast to byte[][].
 */
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

public class Duplex
{
    public byte[][] SegmentData;

    public byte[][] Segments
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return (byte[][])PermutedExecutionServices.ExecuteMethod(
                this, "fdb7cb1ae7db473d9a787480cac9a668", "D16378FAC19807C740D2B3A03F5AEDBA", new object[0], null, null);
        }
    }
}
