/*
 * Preprocesses the Revit failures raised when a transaction commits. Warnings are deleted. A fixed
 * set of cut failures is resolved with its default resolution, after an optional dialog that the
 * user can dismiss with Ignore to silence further dialogs from this instance. Any other error is
 * left untouched and processing returns Continue.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using Autodesk.Revit.Exceptions;
using BraveNo.ElementUtils;
using BraveNo.Utilities;
using AppDomainUtils = BraveNo.Utilities.AppDomainUtils;
using BraveNo.Revit.Extentions;

namespace BraveNo.Revit.CutOpeningPro.FailureHandling
{
    public class FailureHandlingPreprocessor : IFailuresPreprocessor
    {
        /// <summary>
        /// Set once the user picks Ignore in the dialog. It stays true for later calls on the same
        /// instance, so cut failures are then resolved without a dialog.
        /// </summary>
        public bool ignoreError;
		public UIApplication _uiApp;
        public FailureHandlingPreprocessor()
        {

        }
        public FailureHandlingPreprocessor(UIApplication uiApp)
        {
			_uiApp = null;
			_uiApp = uiApp;
		}
		public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            IList<FailureMessageAccessor> messageAccessors = failuresAccessor.GetFailureMessages();
            //Get list of failures
            foreach (var fma in messageAccessors)
            {
                int resolutionsAttempted = failuresAccessor.GetAttemptedResolutionTypes(fma).Count;
                // If resolution of a failure has already been attempted three or more times,
                // preprocessing stops here with a notice and ProceedWithCommit, and the remaining
                // messages are not examined.
                if (resolutionsAttempted >= 3)
                {
					TaskDialog.Show(AppDomainUtils.ConfigAppDomain.GetComponentName(), Ac.Mui.Localization.GetString("messageFailureResolveFail"));
					return FailureProcessingResult.ProceedWithCommit;
                }
                if (fma.GetSeverity() == FailureSeverity.Warning)
                {
                    // Just delete Warnings!
                    failuresAccessor.DeleteWarning(fma);
                }
                else
                {
                    FailureDefinitionId failuredID = fma.GetFailureDefinitionId();
                    if (failuredID == BuiltInFailures.CutFailures.CannotCutGeometry ||
                        failuredID == BuiltInFailures.CutFailures.CantCutHostWithInstance ||
                        failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOut ||
                        failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOutError ||
                        failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOutGen ||
                        failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOutGenError ||
                        failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOutGenWarn ||
                        failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOutWarn ||
                        failuredID == BuiltInFailures.CutFailures.CutoutNotCuttingAnything ||
                        failuredID == BuiltInFailures.CutFailures.HostCutoutForInsertionFailure)
                    {
                        if (ignoreError == false)
                        {
                            var errorMessage = new ErrorHandlingMessage();
                            // The progress display is hidden so the modal dialog is not covered.
                            // Its earlier visibility is remembered so it is shown again only if it
                            // was visible before.
                            bool isShown = BraveNo.Revit.Extentions.Utilities.ProgressUtilities.IsShown();
                            BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Hide(false);
                            // For this one failure id, localized text replaces Revit's own
                            // description of the failure.
                            if (failuredID == BuiltInFailures.CutFailures.CannotCutInstanceOutGenError)
                            {
								errorMessage.labelErrorMessage.Text = Ac.Mui.Localization.GetString("messageCantCutInstance")
									+ Ac.Mui.Localization.GetString("messageSkipMessage");
							}
                            else
                            {
                                errorMessage.labelErrorMessage.Text = fma.GetDescriptionText()
                                    + Ac.Mui.Localization.GetString("messageSkipMessage");
                            }
                            if (_uiApp != null)
                            {
								ICollection<ElementId> problemCuttingElements = fma.GetFailingElementIds();
								// The view zooms only when two or more failing ids are reported,
								// going to the first one that still resolves to an element in the
								// active document. A single failing id is not shown.
								if(problemCuttingElements != null && problemCuttingElements.Count > 1)
                                {
									var probElementsList = problemCuttingElements.ToList();
									for (int i = 0; i < probElementsList.Count; i++)
									{
										var tmpElement = CollectorUtils.GetElement(_uiApp.ActiveUIDocument.Document, probElementsList[i]);
										if(tmpElement != null)
                                        {
											_uiApp.ActiveUIDocument.ShowElements(tmpElement);
											break;
										}
                                    }

                                }
                            }
                            System.Threading.Thread.Sleep(100);
                            if (errorMessage.ShowDialog() == DialogResult.Ignore)
                            {
                                ignoreError = true;
                            }
                            if (isShown == true)
                            {
                                BraveNo.Revit.Extentions.Utilities.ProgressUtilities.Show();
                            }
                        }
                        // Resolution uses the failure's current default resolution type. Returning
                        // right after it means later messages in this list are not visited in this
                        // call.
                        failuresAccessor.ResolveFailure(fma);
                        return FailureProcessingResult.ProceedWithCommit;
                    }

                }
            }
            // Reached when no attempt limit was hit and no listed cut failure was found. By then
            // warnings have been deleted and other errors are left to Revit's normal handling.
            return FailureProcessingResult.Continue;
        }
    }
}
