/*
 * Extension that turns an Sf2025_fensadex into a key-to-bytes dictionary, the same shape
 * SB2025_fensadex.ohz returns. Because it is static, ExecuteMethod gets a null target.
 */
using System.Collections.Generic;

public static class Ml2025_fensadex
{
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static IDictionary<string, byte[]> oog(this Sf2025_fensadex ac)
    {
        object[] a = new object[1];
        a[0] = ac;
        return (IDictionary<string, byte[]>)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "8efbaf8887434e6782af97ef47e59518", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }
}
