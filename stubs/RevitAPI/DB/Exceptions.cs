// Stand-in for the host's API (Revit): the host's exceptions that the stand-in throws.
namespace Autodesk.Revit.Exceptions
{
    public partial class ArgumentException : System.ArgumentException
    {
        public ArgumentException(string message) : base(message) { }
    }

    public partial class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    /// <summary>A change to a document with no open transaction.</summary>
    public partial class ModificationOutsideTransactionException : System.InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
}
