/*
 * Earlier name of IQueryLocalFeatures, with the same two queries: the set of valid feature names
 * and a membership test for one name. Every member is marked obsolete and hidden, so existing
 * callers compile with warnings that point to the new names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("This interface has been renamed. Please change your code to use the new name: IQueryLocalFeatures")]
    public interface IQueryFeatures : IHideObjectMembers
    {
        [Obsolete("This method has been renamed. Please change your code to use the new name: LocalFeatures.Valid")]
        ISet<string> ValidAvailable();

        [Obsolete("This method has been renamed. Please change your code to use the new name: LocalFeatures.ValidContains")]
        bool ValidAvailableContains(string featureName);
    }
}
