// Stand-in for the host's API (Revit): failure messages posted in a transaction and their preprocessing at commit.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>An id by GUID; equal when the GUIDs are.</summary>
    public partial class GuidEnum
    {
        public GuidEnum(Guid guid) { Guid = guid; }

        public Guid Guid { get; }

        public override bool Equals(object obj) => obj is GuidEnum other && other.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
        public static bool operator ==(GuidEnum left, GuidEnum right) => left is null ? right is null : left.Equals(right);
        public static bool operator !=(GuidEnum left, GuidEnum right) => !(left == right);
    }

    public partial class FailureDefinitionId : GuidEnum
    {
        public FailureDefinitionId(Guid guid) : base(guid) { }
    }

    public static partial class BuiltInFailures
    {
        public static partial class CutFailures
        {
            private static FailureDefinitionId Id(int n) => new FailureDefinitionId(new Guid(0x2c4a0c10 + n, 0x3b1e, 0x4d7a, 0x9e, 0x51, 0x6c, 0x0f, 0x1d, 0x7a, 0x22, 0x01));

            public static FailureDefinitionId CannotCutGeometry => Id(1);
            public static FailureDefinitionId CannotCutInstanceOut => Id(2);
            public static FailureDefinitionId CannotCutInstanceOutError => Id(3);
            public static FailureDefinitionId CannotCutInstanceOutGen => Id(4);
            public static FailureDefinitionId CannotCutInstanceOutGenError => Id(5);
            public static FailureDefinitionId CannotCutInstanceOutGenWarn => Id(6);
            public static FailureDefinitionId CannotCutInstanceOutWarn => Id(7);
            public static FailureDefinitionId CantCutHostWithInstance => Id(8);
            public static FailureDefinitionId CutoutNotCuttingAnything => Id(9);
            public static FailureDefinitionId HostCutoutForInsertionFailure => Id(10);
        }
    }

    /// <summary>A failure to post to a document (Document.PostFailure).</summary>
    public partial class FailureMessage
    {
        public FailureMessage(FailureDefinitionId id) { Id = id; }

        internal FailureDefinitionId Id { get; }
        internal FailureSeverity Severity { get; set; } = FailureSeverity.Error;
        internal string Description { get; set; } = "";
        internal List<ElementId> FailingElements { get; } = new List<ElementId>();

        public FailureMessage SetFailingElements(ICollection<ElementId> ids)
        {
            FailingElements.Clear();
            FailingElements.AddRange(ids);
            return this;
        }

        /// <summary>Stand-in only: the message's severity and text (the host takes them from the definition).</summary>
        public FailureMessage SetSeverity(FailureSeverity severity, string description)
        {
            Severity = severity;
            Description = description;
            return this;
        }
    }

    public partial class FailureMessageKey { }

    public partial class FailureMessageAccessor
    {
        internal FailureMessageAccessor(FailureMessage message) { Message = message; }

        internal FailureMessage Message { get; }
        internal List<FailureResolutionType> Attempted { get; } = new List<FailureResolutionType>();

        public FailureSeverity GetSeverity() => Message.Severity;
        public string GetDescriptionText() => Message.Description;
        public ICollection<ElementId> GetFailingElementIds() => Message.FailingElements.ToList();
        public FailureDefinitionId GetFailureDefinitionId() => Message.Id;
    }

    public partial class FailuresAccessor
    {
        internal readonly List<FailureMessageAccessor> messages;

        internal FailuresAccessor(Document document, List<FailureMessage> posted)
        {
            Document = document;
            messages = posted.Select(m => new FailureMessageAccessor(m)).ToList();
        }

        public Document GetDocument() => Document;
        internal Document Document { get; }

        public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToList();
        public FailureSeverity GetSeverity() => messages.Count == 0 ? FailureSeverity.None : messages.Max(m => m.GetSeverity());

        public IList<FailureResolutionType> GetAttemptedResolutionTypes(FailureMessageAccessor failure) => failure.Attempted.ToList();

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() != FailureSeverity.Warning) throw new InvalidOperationException("The failure is not a warning.");
            messages.Remove(failure);
        }

        public void DeleteAllWarnings() => messages.RemoveAll(m => m.GetSeverity() == FailureSeverity.Warning);

        /// <summary>Applies the default resolution: the failure is settled and removed.</summary>
        public void ResolveFailure(FailureMessageAccessor failure)
        {
            failure.Attempted.Add(FailureResolutionType.Default);
            messages.Remove(failure);
        }
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public partial class FailureHandlingOptions
    {
        internal IFailuresPreprocessor Preprocessor { get; private set; }
        internal bool ClearAfterRollback { get; private set; }

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            Preprocessor = preprocessor;
            return this;
        }

        public FailureHandlingOptions SetClearAfterRollback(bool clearAfterRollback)
        {
            ClearAfterRollback = clearAfterRollback;
            return this;
        }
    }
}
