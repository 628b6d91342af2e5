/*
 * Both methods are empty, and their Conditional attributes remove calls to them unless
 * INCLUDE_INTERNAL or DEBUG is defined.
 */
using System.Diagnostics;

internal sealed class MessageSizeTracer
{
    [Conditional("INCLUDE_INTERNAL")]
    internal void TraceInternal(string format, params object[] args)
    {
    }

    [Conditional("DEBUG")]
    internal void TraceDebug(string format, params object[] args)
    {
    }
}
