using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BraveNo.ElementExtentions
{
    /// <summary>
    /// The session's current project with its links, and the transaction, sub-transaction and
    /// transaction group the add-in keeps open on it.
    /// </summary>
    public class DocumentContainer
    {
        private readonly bool _includeCopyPastedLinkInstances;
        private List<DocumentInfo> _allDocumentsInfo;
        private SubTransaction _subTransaction;
        private TransactionGroup _transactionGroup;
        private Document _transactionDoc;

        public DocumentContainer(UIApplication uiApp) : this(uiApp, false)
        {
        }

        /// <summary>
        /// With includeCopyPastedLinInstances every instance of a link gets its own entry;
        /// otherwise only the first instance of each linked model.
        /// </summary>
        public DocumentContainer(UIApplication uiApp, bool includeCopyPastedLinInstances)
        {
            UiApp = uiApp;
            _includeCopyPastedLinkInstances = includeCopyPastedLinInstances;
        }

        public UIApplication UiApp { get; }

        public UIDocument ActiveUiDocument => UiApp?.ActiveUIDocument;

        public UIDocument UiDoc => ActiveUiDocument;

        public Document Doc => ActiveUiDocument?.Document;

        public Document Document => Doc;

        public Document CurrentProjectDocument => Doc;

        public LanguageType? Language => UiApp?.Application?.Language;

        /// <summary>
        /// The current project's title; null without a document.
        /// </summary>
        public string ProjectInformationName => Doc?.Title;

        /// <summary>
        /// The current project first, then the loaded links (see the constructor).
        /// </summary>
        public List<DocumentInfo> AllDocumentsInfo
        {
            get
            {
                if (_allDocumentsInfo == null && Doc != null)
                {
                    _allDocumentsInfo = new List<DocumentInfo> { new DocumentInfo(Doc, null) };
                    foreach (var link in new FilteredElementCollector(Doc).OfClass(typeof(RevitLinkInstance)).Cast<RevitLinkInstance>())
                    {
                        var linkDoc = link.GetLinkDocument();
                        if (linkDoc != null && (_includeCopyPastedLinkInstances || !_allDocumentsInfo.Any(x => x.Doc == linkDoc)))
                        {
                            _allDocumentsInfo.Add(new DocumentInfo(linkDoc, link));
                        }
                    }
                }
                return _allDocumentsInfo;
            }
        }

        /// <summary>
        /// Each document of AllDocumentsInfo once.
        /// </summary>
        public List<Document> AllDocuments => AllDocumentsInfo?.Select(x => x.Doc).Distinct().ToList();

        /// <summary>
        /// The transaction last started by StartTransaction.
        /// </summary>
        public Transaction Transaction { get; private set; }

        public bool IsElementLinked(Element element) => element != null && element.Document != CurrentProjectDocument;

        /// <summary>
        /// The element of that id in the current project; null without one.
        /// </summary>
        public Element GetElement(int id) => CurrentProjectDocument?.GetElement(new ElementId(id));

        /// <summary>
        /// Starts a transaction on doc (default: the current project); a failures preprocessor, when
        /// given, handles its warnings and errors. True when it started.
        /// </summary>
        public bool StartTransaction(string name, IFailuresPreprocessor failuresPreprocessor = null, Document doc = null)
        {
            _transactionDoc = doc ?? CurrentProjectDocument;
            Transaction = new Transaction(_transactionDoc, name);
            if (failuresPreprocessor != null)
            {
                var options = Transaction.GetFailureHandlingOptions();
                options.SetFailuresPreprocessor(failuresPreprocessor);
                Transaction.SetFailureHandlingOptions(options);
            }
            return Transaction.Start() == TransactionStatus.Started;
        }

        /// <summary>
        /// Commits the transaction, or rolls it back when rollBack; with regenerate the document is
        /// regenerated before a commit.
        /// </summary>
        public TransactionStatus CommitTransaction(bool rollBack = false, bool regenerate = false)
        {
            if (Transaction == null || Transaction.GetStatus() != TransactionStatus.Started)
            {
                return TransactionStatus.Uninitialized;
            }
            if (rollBack)
            {
                return Transaction.RollBack();
            }
            if (regenerate)
            {
                _transactionDoc.Regenerate();
            }
            return Transaction.Commit();
        }

        public TransactionStatus StartSubTransaction(Document doc = null)
        {
            _subTransaction = new SubTransaction(doc ?? CurrentProjectDocument);
            return _subTransaction.Start();
        }

        public TransactionStatus CommitSubTransaction(bool rollBack = false, bool regenerate = false)
        {
            if (_subTransaction == null || _subTransaction.GetStatus() != TransactionStatus.Started)
            {
                return TransactionStatus.Uninitialized;
            }
            if (rollBack)
            {
                return _subTransaction.RollBack();
            }
            if (regenerate)
            {
                CurrentProjectDocument.Regenerate();
            }
            return _subTransaction.Commit();
        }

        public TransactionStatus StartTransactionGroup(string name)
        {
            _transactionGroup = new TransactionGroup(CurrentProjectDocument, name);
            return _transactionGroup.Start();
        }

        /// <summary>
        /// Merges the group's transactions into one undo step, or undoes them all when rollBack.
        /// </summary>
        public TransactionStatus CommitTransactionGroup(bool rollBack)
        {
            if (_transactionGroup == null || _transactionGroup.GetStatus() != TransactionStatus.Started)
            {
                return TransactionStatus.Uninitialized;
            }
            return rollBack ? _transactionGroup.RollBack() : _transactionGroup.Assimilate();
        }

        public void RegenerateDocument()
        {
            CurrentProjectDocument?.Regenerate();
        }

        public void RegenerateWithRefreshActiveView()
        {
            RegenerateDocument();
            ActiveUiDocument?.RefreshActiveView();
        }
    }
}
