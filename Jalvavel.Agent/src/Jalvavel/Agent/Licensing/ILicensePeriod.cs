/*
 * Start and end dates of a license, reached through the hidden ILicenseAdvanced.Period. The
 * interface and both of its members carry EditorBrowsable Never and Obsolete, so any use compiles
 * with warnings and does not appear in IntelliSense.
 */
using System;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    [Obsolete("Removed for simplicity:- EndDate is available as Advanced.ExpirationDate and StartDate is enforced but not exposed programmatically")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ILicensePeriod : IHideObjectMembers
    {
        // ReSharper disable once UnusedMemberInSuper.Global

        [Obsolete("Removed for simplicity:- The restriction is enforced (*Valid* APIs take it into account) but there are no known use cases where it is necessary to obtain this programmatically")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        DateTime StartDate { get; }

        /// <summary>
        /// Nullable, like the ExpirationDate that replaces it, whereas StartDate above is not.
        /// </summary>
        [Obsolete("Moved to ILicense.Advanced.ExpirationDate (for simplification purposes as StartDate is no longer exposed programmatically)")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        DateTime? EndDate { get; }
    }
}
