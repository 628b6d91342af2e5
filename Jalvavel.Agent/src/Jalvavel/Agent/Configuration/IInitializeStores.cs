/*
 * Three parameterless store lifecycle operations: initialize, uninitialize and verify.
 */
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Configuration
{
    public interface IInitializeStores : IHideObjectMembers
    {
        void Initialize();
        void Uninitialize();
        void Verify();
    }
}
