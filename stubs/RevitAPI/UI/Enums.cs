// Stand-in for the host's API (Revit): UI and attribute enumerations with the host's numeric values.

namespace Autodesk.Revit.Attributes
{
    public enum JournalingMode
    {
        UsingCommandData = 0,
        NoCommandData = 1,
    }

    public enum RegenerationOption
    {
        Manual = 0,
    }

    public enum TransactionMode
    {
        Manual = 1,
        ReadOnly = 2,
    }
}

namespace Autodesk.Revit.UI
{
    public enum ContextualHelpType
    {
        ChmFile = 3,
    }

    public enum DockPosition
    {
        Left = 59420,
        Floating = 59423,
    }

    public enum ExternalEventRequest
    {
        Accepted = 0,
        Pending = 1,
        Denied = 2,
        TimedOut = 3,
    }

    public enum Result
    {
        Failed = -1,
        Succeeded = 0,
        Cancelled = 1,
    }

    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8,
    }
}
