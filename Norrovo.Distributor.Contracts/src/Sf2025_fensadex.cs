/*
 * Holds product data that the static afy builds from a vendor, product and version triple, a
 * string and an Sh2025_fensadex. MT2025_fensadex.dpx calls afy with the product triple, the vendor
 * string and pig, and Ml2025_fensadex.oog turns an instance into a key-to-bytes dictionary. Each
 * property getter goes through ExecuteMethod, so every read runs a fresh call with no cached
 * result.
 */
using System;

public sealed class Sf2025_fensadex
{
    public object noj;
    public object nok;
    public object nol;

    public Sf2025_fensadex()
    {
    }

    /// <summary>
    /// Because it is static, ExecuteMethod gets a null target; the three arguments are passed in
    /// the order given.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public static Sf2025_fensadex afy(Tuple<string, string, string> x, string y, Sh2025_fensadex z)
    {
        object[] a = new object[3];
        a[0] = x;
        a[1] = y;
        a[2] = z;
        return (Sf2025_fensadex)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)null, "e7e13b356bb248da8582814b277ef095", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
    }

    public string tfx
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            object[] a = new object[0];
            return (string)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "98a781ff54eb40938bf7a44a359922b9", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
    }

    /// <summary>
    /// Returns the same three-string shape that Mc2025_fensadex.fuv builds. A result of another
    /// type makes the cast throw InvalidCastException.
    /// </summary>
    public Tuple<string, string, string> tfy
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            object[] a = new object[0];
            return (Tuple<string, string, string>)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "bde0bfa508f342a2a9ec5946a42b22e5", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
    }

    public string tfz
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        get
        {
            object[] a = new object[0];
            return (string)(object)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod((object)this, "f47675f8a64d4bb0ba4d13ac0cd73d82", "D1936E5F2A98496FB51002D6B38BEFC5", a, (System.Type[])null, (System.Type[])null);
        }
    }
}
