/*
 * Exports the active view as a square JPG. An outer transaction is opened first. Inside it, a
 * subtransaction sets the view scale to 1 and commits. The user then picks a file, and Revit's
 * image export writes the view fit to page at 72 DPI with a pixel size of imageSizeSquare.
 * ImageUtils.CreateImageWithNewSize then reworks the file to the same size. Every path through the
 * export ends by rolling back the outer transaction, so the scale change only lasts for the export
 * and never stays in the model. Errors are shown in a message box, and the command returns
 * Cancelled.
 */
using System;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BraveNo.Common;

using BraveNo.Utilities;
using BraveNo.Utilities.AppDomainUtils;

using BelvaTro.Revit.SmartBrowser;

namespace BelvaTro.Revit.SmartBrowser.ExternalCommands
{
    public class ExternalCommandExportImageForSell
    {
        /// <summary>
        /// Pixel size used in two places: as the export's PixelSize and as the target size passed
        /// to CreateImageWithNewSize. Changing it affects both steps.
        /// </summary>
        static int imageSizeSquare = 625;
            /// <summary>
            /// Returns Succeeded once ExportImageInvocation returns normally. This includes the
            /// case where the user cancels the save dialog, because that path also just rolls back
            /// and returns.
            /// </summary>
            internal static Autodesk.Revit.UI.Result AGAExecute(Autodesk.Revit.UI.UIApplication uiApp, ref string message, Autodesk.Revit.DB.ElementSet elements)
            {
                Document doc = uiApp.ActiveUIDocument.Document;
                Transaction trSetScaleAndDetail = new Transaction(doc);
                trSetScaleAndDetail.Start(CurrentComponent.Component.DisplayName);
                // Declared outside the try block so the outer catch can also check its status.
                SubTransaction stSetScaleAndDetail = null;
                try
                {
                    stSetScaleAndDetail = new SubTransaction(doc);
                    try
                    {
                        // The subtransaction lets the scale change be committed inside the
                        // still-open outer transaction, so the export sees the new scale.
                        stSetScaleAndDetail.Start();
                        doc.ActiveView.Scale = 1;
                        stSetScaleAndDetail.Commit();
                    }
                    catch (Exception ex)
                    {
                        // If the scale cannot be set, both the subtransaction and the outer
                        // transaction are rolled back, and the export is never attempted.
                        if (stSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                        {
                            stSetScaleAndDetail.RollBack();
                        }
                        if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                        {
                            trSetScaleAndDetail.RollBack();
                        }
                        MessageBox.Show(
                          ex.Message, ConfigAppDomain.GetComponentDisplayName(),
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return Autodesk.Revit.UI.Result.Cancelled;
                    }
                    try
                    {
                        // The outer transaction is handed over still open. ExportImageInvocation
                        // is responsible for rolling it back on every path.
                        ExportImageInvocation(doc, trSetScaleAndDetail);
                        return Autodesk.Revit.UI.Result.Succeeded;
                    }
                    catch (Exception ex)
                    {
                        // This rollback only happens if ExportImageInvocation threw while the
                        // transaction was still started. Its own error paths have already rolled
                        // back.
                        if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                        {
                            trSetScaleAndDetail.RollBack();
                        }
                        MessageBox.Show(
                          ex.Message, ConfigAppDomain.GetComponentDisplayName(),
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return Autodesk.Revit.UI.Result.Cancelled;
                    }
                }
                catch (Exception ex)
                {
                    if (stSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                    {
                        stSetScaleAndDetail.RollBack();
                    }
                    if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                    {
                        trSetScaleAndDetail.RollBack();
                    }
                    MessageBox.Show(
                      ex.Message, ConfigAppDomain.GetComponentDisplayName(),
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return Autodesk.Revit.UI.Result.Cancelled;
                }
            }
           

            /// <summary>
            /// Runs the export and the resize in sequence. If the export fails, the resize is
            /// skipped. Whether the user cancels, an error occurs or both steps succeed, the
            /// transaction is rolled back, discarding the scale change. Errors are shown here and
            /// not rethrown, so the caller still reports success.
            /// </summary>
            private static void ExportImageInvocation(Document doc, Transaction trSetScaleAndDetail)
            {
                
                var sfd = new SaveFileDialog();
                sfd.Title = "Export current view as JPG";
                // The filter limits the dialog to .jpg names; the chosen FileName is passed on as
                // the export path.
                sfd.Filter = "JPG files (*.jpg)|*.jpg";

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        ExportImageWithApi(doc, sfd);

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                          ex.Message, CurrentComponent.Component.DisplayName,
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Error);
                        if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                            trSetScaleAndDetail.RollBack();
                        return;
                    }

                    try
                    {
                        // The resize works on the file chosen in sfd after Revit has written it.
                        // It runs only if the export did not throw.
                        ImageUtils.CreateImageWithNewSize(sfd, imageSizeSquare);

                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(
                          ex.Message, CurrentComponent.Component.DisplayName,
                          MessageBoxButtons.OK,
                          MessageBoxIcon.Error);
                        if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                            trSetScaleAndDetail.RollBack();
                        return;
                    }

                    // Rolled back even on success, because the only change in the transaction is
                    // the temporary scale.
                    if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                        trSetScaleAndDetail.RollBack();
                }
                else
                {
                    if (trSetScaleAndDetail.GetStatus() == TransactionStatus.Started)
                        trSetScaleAndDetail.RollBack();
                }
            }

            /// <summary>
            /// Fills ImageExportOptions for the current view only. Both shaded and
            /// hidden-line/wireframe views use lossless JPEG. The image is fit to the page at 72
            /// DPI, with PixelSize set to imageSizeSquare (625).
            /// </summary>
            private static void ExportImageWithApi(Document doc, System.Windows.Forms.SaveFileDialog sfd)
            {
                var options = new ImageExportOptions();
                options.ExportRange = ExportRange.CurrentView;
                options.FilePath = sfd.FileName;
                options.ZoomType = ZoomFitType.FitToPage;
                options.ImageResolution = ImageResolution.DPI_72;
                options.ShadowViewsFileType = ImageFileType.JPEGLossless;
                options.HLRandWFViewsFileType = ImageFileType.JPEGLossless;
                options.PixelSize = imageSizeSquare;
                doc.ExportImage(options);
            }
    }
}
