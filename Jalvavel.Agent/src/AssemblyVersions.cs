/// <summary>
/// Appends a fixed version suffix to the given name, joined by a hyphen.
/// </summary>
internal static class AssemblyVersions {
    public static string VersionedAssemblyName ( string that) {
        return that + "-4.0.2025.2";
    }
}
