using Autodesk.Revit.DB;

namespace BelvaTro.Revit.SmartBrowser.FailuresHandling
{
    /// <summary>
    /// Keeps the host's failure dialogs away while families are changed unattended: warnings are
    /// deleted, errors take their default resolution.
    /// </summary>
    public class FailureManager : IFailuresPreprocessor
    {
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            bool resolved = false;
            foreach (FailureMessageAccessor failure in failuresAccessor.GetFailureMessages())
            {
                if (failure.GetSeverity() == FailureSeverity.Warning)
                {
                    failuresAccessor.DeleteWarning(failure);
                }
                else
                {
                    failuresAccessor.ResolveFailure(failure);
                    resolved = true;
                }
            }
            return resolved ? FailureProcessingResult.ProceedWithCommit : FailureProcessingResult.Continue;
        }
    }
}
