using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using BraveNo.Revit.CutOpeningPro.FailureHandling;
using BraveNo.Revit.Extentions;
using Xunit;

namespace Tests.Openings
{
    /// <summary>
    /// The failure preprocessor the openings add-in hangs on its transactions, on the host's commit.
    /// </summary>
    [Collection("WinForms")]
    public class FailureHandlingTests
    {
        [Fact]
        public void Warnings_are_deleted_cut_failures_resolved_after_the_user_is_told_and_other_errors_roll_back()
        {
            var document = new Document();
            var preprocessor = new FailureHandlingPreprocessor();
            var told = new List<string>();
            // The dialog is modal: a timer of its message loop reads it and answers Ignore.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (ErrorHandlingMessage form in Application.OpenForms.OfType<ErrorHandlingMessage>().ToList())
                {
                    told.Add(form.labelErrorMessage.Text);
                    form.DialogResult = DialogResult.Ignore;
                }
            };
            timer.Start();
            try
            {
                Assert.Equal(TransactionStatus.Committed, Commit(document, preprocessor,
                    new FailureMessage(new FailureDefinitionId(System.Guid.NewGuid())).SetSeverity(FailureSeverity.Warning, "a warning"),
                    new FailureMessage(BuiltInFailures.CutFailures.CannotCutGeometry).SetSeverity(FailureSeverity.Error, "cannot cut")));
                Assert.Single(told);
                Assert.StartsWith("cannot cut", told[0]);
                Assert.True(preprocessor.ignoreError);

                // Ignored since: resolved without asking. An error of another kind is left to the host.
                Assert.Equal(TransactionStatus.Committed, Commit(document, preprocessor,
                    new FailureMessage(BuiltInFailures.CutFailures.CutoutNotCuttingAnything).SetSeverity(FailureSeverity.Error, "nothing cut")));
                Assert.Equal(TransactionStatus.RolledBack, Commit(document, preprocessor,
                    new FailureMessage(new FailureDefinitionId(System.Guid.NewGuid())).SetSeverity(FailureSeverity.Error, "other")));
                Assert.Single(told);
            }
            finally
            {
                timer.Dispose();
            }
        }

        private static TransactionStatus Commit(Document document, IFailuresPreprocessor preprocessor, params FailureMessage[] failures)
        {
            var transaction = new Transaction(document, "openings");
            FailureHandlingOptions options = transaction.GetFailureHandlingOptions();
            options.SetFailuresPreprocessor(preprocessor);
            transaction.SetFailureHandlingOptions(options);
            transaction.Start();
            foreach (FailureMessage failure in failures)
                document.PostFailure(failure);
            return transaction.Commit();
        }
    }
}
