/*
 * Three license queries returning sequences: all licenses, the valid ones, and those due for
 * renewal at the time of the call.
 */
using System.Collections.Generic;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    public interface IQueryLicenses : IHideObjectMembers
    {
        IEnumerable<ILicense> All();
        IEnumerable<ILicense> Valid();
        // ReSharper disable once IdentifierTypo
        IEnumerable<ILicense> DueForRenewalNow();
    }
}
