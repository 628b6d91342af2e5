using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Jalvavel.Agent.Configuration
{
   /// <summary>
   /// This type is not meant for consumption by end configuration they are public for documentation purposes.
   /// </summary>
   public static class LocalStoreInitialization
   {
      /// <summary>
      /// Ensures that the provided directory has been created and grants access for the provided security identifier.
      /// It is made public for documentation clarity.
      /// </summary>
      /// <param name="sid">The non-null security identifier to be granted access</param>
      /// <param name="directory">The non-null directory to which the SID will be added to the ACLs</param>
      public static void EnsureExistsAndConfigureAccessFor( SecurityIdentifier sid, DirectoryInfo directory )
      {
         // Both creating the directory and granting access happen inside the helper; this method
         // only forwards to it.
         FileAccessHelper.GrantDirectoryAccess( sid, directory );
      }
   }
}
