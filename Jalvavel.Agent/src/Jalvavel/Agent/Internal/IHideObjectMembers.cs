/*
 * Marker base for the public fluent interfaces: redeclaring GetType with EditorBrowsable Never
 * keeps it out of IntelliSense on values typed by these interfaces.
 */
using System;
using System.ComponentModel;

namespace Jalvavel.Agent.Internal
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IHideObjectMembers
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        Type GetType();
    }
}
