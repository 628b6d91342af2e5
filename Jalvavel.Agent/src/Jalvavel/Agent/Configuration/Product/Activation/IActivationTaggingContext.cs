/*
 * Given to the tagging action, which can read the untyped State object and add name/value tags.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration.Product.Activation
{
    public interface IActivationTaggingContext : IHideObjectMembers
    {
        object State { get; }
        void AddTag(string name, string value);
    }
}
