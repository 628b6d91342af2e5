/*
 * Checksum keeps a source object in Key and answers Verify and VerifyData through
 * PermutedExecutionServices.ExecuteMethod, casting each result to bool. ChecksumValidator accepts
 * data only when both checks pass, and it runs VerifyData only after Verify has returned true.
 */
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Core.Execution;

public sealed class Checksum
{
    public object Key;

    /// <summary>
    /// Because the constructor is private, Create is the only way to build an instance, and it
    /// always fills Key.
    /// </summary>
    private Checksum()
    {
    }

    public static Checksum Create(Sf2025_fensadex source)
    {
        return new Checksum { Key = source };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool Verify(byte[] data, string signature)
    {
        return (bool)PermutedExecutionServices.ExecuteMethod(
            this, "3150a7e1bc8d451dbea0df2d2fa975f8", "D16378FAC19807C740D2B3A03F5AEDBA", new object[2]
            {
                data, signature
            }, null, null);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool VerifyData(byte[] data)
    {
        return (bool)PermutedExecutionServices.ExecuteMethod(
            this, "6d2d6ddf809149938473354f4da46d2f", "D16378FAC19807C740D2B3A03F5AEDBA", new object[1]
            {
                data
            }, null, null);
    }
}

public sealed class ChecksumValidator
{
    public Checksum Checksum;

    public bool IsValid(byte[] data, string signature)
    {
        return Checksum.Verify(data, signature) && Checksum.VerifyData(data);
    }
}
