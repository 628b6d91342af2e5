// Stand-in for the host's API (Revit): transactions, sub-transactions and groups, which snapshot the document.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Autodesk.Revit.DB
{
    /// <summary>A deep copy of a document's state, restored on roll-back.</summary>
    internal sealed partial class Snapshot
    {
        private readonly Document document;
        private readonly object documentState;
        private readonly Dictionary<Element, object> elementStates = new Dictionary<Element, object>();

        internal Snapshot(Document document)
        {
            this.document = document;
            var seen = new Dictionary<object, object>(ReferenceComparer.Instance);
            documentState = CloneObject(document, seen);
            foreach (Element element in document.elements.Values) elementStates[element] = CloneObject(element, seen);
        }

        internal void Restore()
        {
            CopyFields(documentState, document, null, false);
            foreach (var pair in elementStates) CopyFields(pair.Value, pair.Key, null, false);
        }

        /// <summary>Copies one object's state into another of the same class (cloning what it owns).</summary>
        internal static void CopyInto(object from, object to, bool skipIdentity) =>
            CopyFields(from, to, new Dictionary<object, object>(ReferenceComparer.Instance), skipIdentity);

        private static void CopyFields(object from, object to, Dictionary<object, object> seen, bool skipIdentity)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (skipIdentity && (field.Name.Contains("<Id>") || field.Name.Contains("<UniqueId>") || field.Name.Contains("<Document>"))) continue;
                    if (from is Document && IsDocumentOwnState(field)) continue;
                    object value = field.GetValue(from);
                    field.SetValue(to, seen == null ? value : Clone(value, seen));
                }
        }

        /// <summary>Document fields that transactions do not roll back.</summary>
        private static bool IsDocumentOwnState(FieldInfo field) =>
            field.Name == "openTransaction" || field.Name == "openSubTransactions" || field.Name == "openGroups"
            || field.Name.Contains("<Application>") || field.Name.Contains("<PathName>") || field.Name.Contains("<Settings>");

        private static object CloneObject(object source, Dictionary<object, object> seen)
        {
            object copy = FormatterServices.GetUninitializedObject(source.GetType());
            seen[source] = copy;
            CopyFields(source, copy, seen, false);
            return copy;
        }

        /// <summary>Values and shared objects stay; collections and owned stand-in objects are copied.</summary>
        private static object Clone(object value, Dictionary<object, object> seen)
        {
            if (value == null || value is string || value is ValueType || value is Type || value is Delegate
                || value is XYZ || value is UV || value is ElementId || value is Element || value is Document
                || value is Category || value is CategoryNameMap || value is ExtensibleStorage.Schema || value is ApplicationServices.Application)
                return value;
            if (seen.TryGetValue(value, out object known)) return known;
            Type type = value.GetType();
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                seen[value] = copy;
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Clone(array.GetValue(i), seen), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                seen[value] = copy;
                foreach (object item in list) copy.Add(Clone(item, seen));
                return copy;
            }
            if (value is IDictionary dictionary && type.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                seen[value] = copy;
                foreach (DictionaryEntry entry in dictionary) copy.Add(entry.Key, Clone(entry.Value, seen));
                return copy;
            }
            if (type.Assembly != typeof(Snapshot).Assembly) return value;
            return CloneObject(value, seen);
        }

        private sealed partial class ReferenceComparer : IEqualityComparer<object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    public partial class Document
    {
        internal Transaction openTransaction;
        internal List<SubTransaction> openSubTransactions = new List<SubTransaction>();
        internal List<TransactionGroup> openGroups = new List<TransactionGroup>();
        internal List<FailureMessage> postedFailures = new List<FailureMessage>();

        /// <summary>Posts a failure; the open transaction's failures preprocessor sees it at commit.</summary>
        public FailureMessageKey PostFailure(FailureMessage failure)
        {
            postedFailures.Add(failure);
            return new FailureMessageKey();
        }
    }

    public partial class Transaction : IDisposable
    {
        private readonly Document document;
        private Snapshot snapshot;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private FailureHandlingOptions failureOptions = new FailureHandlingOptions();
        private string name;

        public Transaction(Document document) { this.document = document; }
        public Transaction(Document document, string name) { this.document = document; this.name = name; }

        public bool IsValidObject => true;
        public string GetName() => name;
        public void SetName(string name) { this.name = name; }
        public TransactionStatus GetStatus() => status;

        public TransactionStatus Start(string name)
        {
            this.name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (string.IsNullOrEmpty(name)) throw new Autodesk.Revit.Exceptions.ArgumentsInconsistentException("The transaction has no name.");
            if (status == TransactionStatus.Started || document.openTransaction != null)
                throw new InvalidOperationException("Another transaction is already open on the document.");
            snapshot = new Snapshot(document);
            document.openTransaction = this;
            document.postedFailures.Clear();
            return status = TransactionStatus.Started;
        }

        /// <summary>Runs the failures preprocessor on the posted failures, then keeps the changes (or rolls back).</summary>
        public TransactionStatus Commit()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            if (document.openSubTransactions.Count > 0) throw new InvalidOperationException("A sub-transaction is still open.");
            var accessor = new FailuresAccessor(document, document.postedFailures.ToList());
            document.postedFailures.Clear();
            FailureProcessingResult result = FailureProcessingResult.Continue;
            // ProceedWithCommit runs the preprocessor again on what is left (bounded).
            for (int pass = 0; pass < 10 && failureOptions.Preprocessor != null && accessor.messages.Count > 0; pass++)
            {
                result = failureOptions.Preprocessor.PreprocessFailures(accessor);
                if (result != FailureProcessingResult.ProceedWithCommit) break;
            }
            bool hasErrors = accessor.messages.Any(m => m.GetSeverity() >= FailureSeverity.Error);
            if (result == FailureProcessingResult.ProceedWithRollBack || hasErrors)
                return RollBack();
            document.openTransaction = null;
            snapshot = null;
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The transaction has not been started.");
            snapshot.Restore();
            document.openTransaction = null;
            document.openSubTransactions.Clear();
            document.postedFailures.Clear();
            snapshot = null;
            return status = TransactionStatus.RolledBack;
        }

        public FailureHandlingOptions GetFailureHandlingOptions() => failureOptions;
        public void SetFailureHandlingOptions(FailureHandlingOptions options) { failureOptions = options; }

        /// <summary>A transaction still open when disposed is rolled back.</summary>
        public void Dispose()
        {
            if (status == TransactionStatus.Started) RollBack();
        }
    }

    public partial class SubTransaction : IDisposable
    {
        private readonly Document document;
        private Snapshot snapshot;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        public SubTransaction(Document document) { this.document = document; }

        public TransactionStatus GetStatus() => status;

        public TransactionStatus Start()
        {
            if (document.openTransaction == null) throw new InvalidOperationException("A sub-transaction needs an open transaction.");
            if (status == TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction is already started.");
            snapshot = new Snapshot(document);
            document.openSubTransactions.Add(this);
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            End();
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            End();
            snapshot.Restore();
            return status = TransactionStatus.RolledBack;
        }

        private void End()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The sub-transaction has not been started.");
            if (document.openSubTransactions.LastOrDefault() != this) throw new InvalidOperationException("An inner sub-transaction is still open.");
            document.openSubTransactions.Remove(this);
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started && document.openSubTransactions.LastOrDefault() == this) RollBack();
        }
    }

    /// <summary>Groups transactions: Assimilate keeps them, RollBack undoes them all.</summary>
    public partial class TransactionGroup : IDisposable
    {
        private readonly Document document;
        private Snapshot snapshot;
        private TransactionStatus status = TransactionStatus.Uninitialized;
        private string name;

        public TransactionGroup(Document document) { this.document = document; }
        public TransactionGroup(Document document, string name) { this.document = document; this.name = name; }

        public bool IsValidObject => true;
        public string GetName() => name;
        public void SetName(string name) { this.name = name; }
        public TransactionStatus GetStatus() => status;

        public TransactionStatus Start(string name)
        {
            this.name = name;
            return Start();
        }

        public TransactionStatus Start()
        {
            if (document.openTransaction != null) throw new InvalidOperationException("A transaction is open on the document.");
            if (status == TransactionStatus.Started) throw new InvalidOperationException("The group is already started.");
            snapshot = new Snapshot(document);
            document.openGroups.Add(this);
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Assimilate() => Commit();

        public TransactionStatus Commit()
        {
            End();
            return status = TransactionStatus.Committed;
        }

        public TransactionStatus RollBack()
        {
            End();
            snapshot.Restore();
            return status = TransactionStatus.RolledBack;
        }

        private void End()
        {
            if (status != TransactionStatus.Started) throw new InvalidOperationException("The group has not been started.");
            if (document.openTransaction != null) throw new InvalidOperationException("A transaction is still open.");
            if (document.openGroups.LastOrDefault() != this) throw new InvalidOperationException("An inner group is still open.");
            document.openGroups.Remove(this);
        }

        public void Dispose()
        {
            if (status == TransactionStatus.Started && document.openTransaction == null && document.openGroups.LastOrDefault() == this) RollBack();
        }
    }
}
