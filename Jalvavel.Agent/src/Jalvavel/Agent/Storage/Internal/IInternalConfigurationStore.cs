/*
 * Resolves a folder by name within a configuration store and returns it as a string.
 */
namespace Jalvavel.Agent.Storage.Internal
{
    public interface IInternalConfigurationStore
    {
        string GetFolder(string name);
    }
}
