using System;
using System.Collections.Generic;

/// <summary>
/// Internal use only.
/// </summary>
internal interface IAssemblyProvider
{
    IEnumerable<System.Reflection.Assembly> GetAssemblies();

    /// <summary>
    /// Each tuple holds a pair of credential strings.
    /// </summary>
    IEnumerable<Tuple<string, string>> GetProductCredentials();
}
