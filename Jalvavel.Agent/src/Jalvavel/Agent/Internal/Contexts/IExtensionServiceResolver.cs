/*
 * Looks up a service of the requested type by extension name.
 */
namespace Jalvavel.Agent.Internal.Contexts
{

    public interface IExtensionServiceResolver
    {
        T Resolve<T>(string extensionName);
    }
}
