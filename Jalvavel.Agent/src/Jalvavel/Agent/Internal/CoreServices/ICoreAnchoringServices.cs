namespace Jalvavel.Agent.Internal.CoreServices
{
    /// <summary>
    /// Core counterpart of IAnchorContext.
    /// </summary>
    public interface ICoreAnchoringServices
    {
        // ReSharper disable once IdentifierTypo
        void AddAnchorBlob(byte[] blob, string rootPath);
    }
}
