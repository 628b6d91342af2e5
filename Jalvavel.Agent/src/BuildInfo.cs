/// <summary>
/// Build information.
/// </summary>
internal static class BuildInfo
{
    /// <summary>
    /// The version of the runtime.
    /// </summary>
    public const string Version = "4.0.2025.2";
}
