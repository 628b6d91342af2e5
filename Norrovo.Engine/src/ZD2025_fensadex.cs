using System;

using Jalvavel.Agent.Storage;

public static class ZD2025_fensadex
{
  [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  public static System.Collections.Generic.IDictionary<string, string> qee(K2025_fensadex source, Func<co2025_fensadex> store)
  {
    return (System.Collections.Generic.IDictionary<string, string>)Jalvavel.Agent.Core.Execution.PermutedExecutionServices.ExecuteMethod(null, "00a0cf70667543c18dcdca6ff69a7044", "fensadex", new object[] { source, store }, null, null);
  }

  public sealed class Zu2025_fensadex
  {
    public byte[] ihf;
    public Func<co2025_fensadex> ihg;
    public cB2025_fensadex iun()
    {
      return ZI2025_fensadex.unb(ihf, ihg.Invoke());
    }
  }
}
