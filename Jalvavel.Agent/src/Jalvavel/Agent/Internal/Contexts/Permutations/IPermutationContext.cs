/*
 * Supplies a vendor name through a single parameterless call.
 */
namespace Jalvavel.Agent.Internal.Contexts.Permutations
{
    public interface IPermutationContext
    {
        string FetchVendorName();
    }
}
