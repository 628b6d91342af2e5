namespace Jalvavel.Agent.Internal.Contexts
{
    /// <summary>
    /// Takes an anchor blob and associates it with the given root path.
    /// </summary>
    public interface IAnchorContext
    {
        // ReSharper disable once IdentifierTypo
        void AddAnchorBlob(byte[] blob, string rootPath);
    }
}
