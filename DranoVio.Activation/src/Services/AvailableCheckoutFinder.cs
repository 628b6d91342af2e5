/*
 * Picks a license checkout whose feature ids cover a requested feature list. FindMatchingCheckout
 * splits each checkout Id into feature tokens and first looks for a checkout that holds every
 * requested feature. If none is found and several features were requested, it falls back to a
 * multi-feature checkout whose tokens all lie within the request. FindMatchingCheckoutOffline
 * applies the coverage test to one given checkout.
 */
using System.Collections.Generic;
using System.Linq;

using Jalvavel.Agent.Distributor;

namespace DranoVio.Activation.Services
{
    public class AvailableCheckoutFinder
    {
        public IAvailableCheckout FindMatchingCheckout(List<string> features, IAvailableCheckout[] availableCheckout)
        {
            var availableCheckoutAndIndexes = new Dictionary<IAvailableCheckout, List<string>>();
            foreach (var checkout in availableCheckout)
            {
                // The Id is split on commas and colons with "Execute" tokens dropped, so
                // "Execute:A,B" gives ["A","B"].
                var idSplitted = checkout.Id.Split(',', ':').ToList();
                idSplitted.RemoveAll((string s) =>
                {
                    return s == "Execute";
                });
                // Add throws if the same checkout instance appears twice in the array.
                availableCheckoutAndIndexes.Add(checkout, idSplitted);
            }

            IAvailableCheckout selectedVersion = null;
            foreach (var pvi in availableCheckoutAndIndexes)
            {
                // The last matching checkout wins, because later matches overwrite earlier ones.
                // An empty feature list matches every checkout.
                if (features.All(v => pvi.Value.Any(a => a == v)))
                {
                    // all features are part of the platform version
                    selectedVersion = pvi.Key;
                }
            }

            if (selectedVersion == null && features.Count > 1)
            {
                // Searching features which are the same as platform combined id 
                foreach (var availableCheckoutAndIndex in availableCheckoutAndIndexes)
                {
                    if (availableCheckoutAndIndex.Value.Count > 1)
                    {
                        // Subset test: a request of [A,B,C] with an Id of "A,B" is selected here.
                        if (availableCheckoutAndIndex.Value.All(v => features.Any(f => f == v)))
                        {
                            selectedVersion = availableCheckoutAndIndex.Key;
                        }
                    }
                }
            }

            return selectedVersion;
        }

        public ICheckout FindMatchingCheckoutOffline(List<string> features, ICheckout checkout)
        {
            int num = checkout.Features.Where((string x) => x != "Execute")
                                       .Where((string a) => features.Any((string x) => x == a))
                                       .Count();
            // Counts the non-Execute checkout features found in the request. For example, request
            // [A,B] with Features [Execute,A,B,C] gives 2, which is a match.
            if (num == features.Count())
            {
                return checkout;
            }

            return null;
        }
    }
}
