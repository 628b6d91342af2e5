/*
 * Public view of one license: its activation key, evaluation flag, tags, ValidUntil and an
 * Advanced object with detailed terms. IssueDate, Renewal and ValidFrom are marked obsolete and
 * hidden from IntelliSense, so code that uses them compiles with warnings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Jalvavel.Agent.Internal;

namespace Jalvavel.Agent.Licensing
{
    public interface ILicense : IHideObjectMembers
    {
        // ReSharper disable once IdentifierTypo
        string ActivationKey { get; }
        bool IsEvaluation { get; }

        [Obsolete("Removed for simplicity:- No known use cases")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        DateTime IssueDate { get; }

        [Obsolete("Removed for simplicity:- RevisionNumber should not be required and GracePeriod is enforced but should not be necessary to use directly")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        // ReSharper disable once UnusedMemberInSuper.Global
        ILicenseRenewal Renewal { get; }
        ILicenseAdvanced Advanced { get; }

        IDictionary<string, string> Tags { get; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Removed for simplicity:- The restriction is enforced (*Valid* APIs take it into account) but there are no known use cases where it is necessary to obtain this programmatically")]
        DateTime ValidFrom { get; }
        /// <summary>
        /// Non-nullable, unlike Advanced.ExpirationDate, so every license reports some end value
        /// here.
        /// </summary>
        DateTime ValidUntil { get; }
    }
}
