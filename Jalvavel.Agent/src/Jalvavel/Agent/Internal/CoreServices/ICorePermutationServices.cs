/*
 * Core-level source of the vendor name, with the same signature as
 * IPermutationContext.FetchVendorName.
 */
namespace Jalvavel.Agent.Internal.CoreServices
{
    public interface ICorePermutationServices
    {
        string FetchVendorName();
    }
}
