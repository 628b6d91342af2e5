using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Jalvavel.Agent.Configuration;

/// <summary>
/// This class contains an obsolete extension method of the External Storage phase of configuration.
/// </summary>
internal static class ExternalStorageObsoleteExtensions
{
   /// <summary>
   /// This method disables all external storage and moves on to the embedded licenses phase.
   /// </summary>
   /// <param name="that">The cannot be null extension target</param>
   /// <returns>The next configuration phase</returns>
   [Obsolete( "This method has been deprecated. To disable all external storage (Removable+Distributor), use DisableExternalStorage. If using the Sp.Agent.Removable store package, its configuration needs to precede that of Sp.Agent.Distributor." )]
   [EditorBrowsable( EditorBrowsableState.Never )]
   public static IAgentEmbeddedLicensesConfigurationPhase ToEmbeddedLicensesPhase(this IAgentExternalStorageConfigurationPhase that)
   {
      // Kept only so older configuration chains still compile; it now simply disables all external
      // storage.
      return that.DisableExternalStorage();
   }
}
