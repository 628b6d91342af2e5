/*
 * Exposes the core anchoring services as an anchor context, passing each blob and root path
 * unchanged to AddAnchorBlob.
 */
using Jalvavel.Agent.Internal.Contexts;
using Jalvavel.Agent.Internal.CoreServices;

internal class AnchorContextAdapter : IAnchorContext {
    private readonly ICoreAnchoringServices _anchoringServices;

    internal AnchorContextAdapter(ICoreAnchoringServices anchoringServices) {
        _anchoringServices = anchoringServices;
    }

    public void AddAnchorBlob(byte[] blob, string rootPath) {
        _anchoringServices.AddAnchorBlob(blob, rootPath);
    }
}
