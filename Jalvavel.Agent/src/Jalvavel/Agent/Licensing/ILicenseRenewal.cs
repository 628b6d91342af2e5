/*
 * Renewal details reached through the hidden ILicense.Renewal: an integer revision number and a
 * grace period that may be null. The interface and both members are marked Obsolete and
 * EditorBrowsable Never, so existing callers still compile, with warnings, while new code does not
 * see them in IntelliSense.
 */
using System;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{

    [Obsolete("Removed for simplicity:- RevisionNumber should not be required and GracePeriod is enforced but should not be necessary to use directly")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ILicenseRenewal : IHideObjectMembers
    {

        // ReSharper disable once UnusedMemberInSuper.Global

        [Obsolete("Removed for simplicity; While this is used internally, there are no known use cases for requiring this detail on a programmatic basis")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        int RevisionNumber { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        // ReSharper disable once MemberCanBeMadeStatic.Global

        [Obsolete("Removed for simplicity; period is still honored and can be inferred as: ILicense.ValidUntilDate - .Advanced.ExpirationDate")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        TimeSpan? GracePeriod { get; }
    }
}
