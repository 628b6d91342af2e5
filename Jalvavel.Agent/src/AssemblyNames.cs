/// <summary>
/// Both name properties return the same fixed name; BuildAssemblyPattern appends "*.", the given
/// stamp and ".dll" to it, giving a wildcard file pattern.
/// </summary>
internal static class AssemblyNames {
    public static string PrimaryAssemblyName {
        get {
            return "Sp.Agent";
        }
    }

    public static string SecondaryAssemblyName {
        get {
            return "Sp.Agent";
        }
    }

    internal static string BuildAssemblyPattern ( string permutationStamp) {
        return PrimaryAssemblyName + "*." + permutationStamp + ".dll";
    }
}
