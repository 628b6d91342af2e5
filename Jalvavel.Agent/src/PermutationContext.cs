/*
 * Fetches the vendor name from the permutation services on first request only and returns that
 * cached value on every later call.
 */
using System;
using Jalvavel.Agent.Internal.Contexts.Permutations;
using Jalvavel.Agent.Internal.CoreServices;

internal class PermutationContext : IPermutationContext {
    private readonly Lazy<string> _lazyVendorname;

    public PermutationContext(ICorePermutationServices permutationServices) {
        _lazyVendorname = new Lazy<string>(permutationServices.FetchVendorName);
    }

    string IPermutationContext.FetchVendorName() {
        return _lazyVendorname.Value;
    }
}
