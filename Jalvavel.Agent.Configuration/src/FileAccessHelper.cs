/*
 * Grants access by building a new security object holding one allow rule and applying it, either
 * to a directory (created first if missing) for a caller-supplied SID or to a file for the
 * built-in Users group.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

internal static class FileAccessHelper
{
   public static void GrantDirectoryAccess( SecurityIdentifier sid, DirectoryInfo directory )
   {
      if(sid == null) throw new ArgumentNullException(nameof(sid));
      if (directory == null) throw new ArgumentNullException( nameof(directory) );

      // The directory is created before its access control is set, so the ACL is applied to a path
      // that exists.
      if( !directory.Exists )
         directory.Create(); // will throw if applicable

      var ds = new DirectorySecurity();
      // InheritanceFlags.None and PropagationFlags.None limit this rule to the directory itself,
      // not the files or subfolders beneath it.
      ds.AddAccessRule(new FileSystemAccessRule(sid, FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Allow));
      directory.SetAccessControl(ds);
   }

   public static void GrantBuiltinUsersFileAccess( String fi )
   {
      var fileInfo = new FileInfo(fi);
      var fs = new FileSecurity();
      // Unlike the directory rule, this grants no Delete right; the built-in Users SID needs no
      // domain, so null is passed.
      fs.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.ReadPermissions, AccessControlType.Allow));

      fileInfo.SetAccessControl( fs );
   }
}
