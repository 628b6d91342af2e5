using System;

using Jalvavel.Agent.Storage;

public static class ZD2025_fensadex
{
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
