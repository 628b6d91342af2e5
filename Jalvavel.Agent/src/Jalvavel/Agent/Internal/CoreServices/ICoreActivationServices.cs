/*
 * Activation operations that take the product identity explicitly: check that a key is well
 * formed, build a request blob or manual request text, send a blob asynchronously, and compute the
 * endpoint for a given count of earlier attempts. Building requests uses a three-string product
 * tuple plus store type ids and caller state, while sending and URL computation use only a
 * two-string tuple.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Jalvavel.Agent.Internal.CoreServices
{
    [CLSCompliant(false)]
    public interface ICoreActivationServices
    {
        bool IsWellFormed(string activationKey);
        byte[] CreateRequest(string activationKey, Tuple<string, string, string> productId, ReadOnlyCollection<Guid> storeTypeIds, object state);
        string CreateManualActivationRequest(string activationKey, Tuple<string, string, string> productId, ReadOnlyCollection<Guid> storeTypeIds, object state);
        Task<byte[]> SendRequestAsync(byte[] requestBlob, Tuple<string, string> productId);
        Uri ComputeActivationUrl(Tuple<string, string> productId, int previousAttempts);
    }
}
