/*
 * Valid feature names as a set, plus a membership check for a single name.
 */
using System.Collections.Generic;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    public interface IQueryLocalFeatures : IHideObjectMembers
    {
        ISet<string> Valid();
        bool ValidContains(string featureName);
    }
}
