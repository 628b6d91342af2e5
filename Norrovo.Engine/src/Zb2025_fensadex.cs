using System;
using System.Security;
using System.Security.Permissions;

public static class Zb2025_fensadex
{
  /// <summary>
  /// Computed once per AppDomain and then cached; the permission set does not change while the
  /// domain is running.
  /// </summary>
  private static readonly System.Lazy<bool> unmanagedCodePermitted =
      new System.Lazy<bool>(HasUnmanagedCodePermission);

  public static bool ity()
  {
    return unmanagedCodePermitted.Value;
  }

  [SecuritySafeCritical]
  internal static bool HasUnmanagedCodePermission()
  {
    var permissions = new PermissionSet(PermissionState.None);
    permissions.AddPermission(
        new SecurityPermission(SecurityPermissionFlag.UnmanagedCode));

    // Reading the AppDomain permission set may throw MethodAccessException; this is treated as not
    // permitted.
    try
    {
      return permissions.IsSubsetOf(AppDomain.CurrentDomain.PermissionSet);
    }
    catch (MethodAccessException)
    {
      return false;
    }
  }
}
