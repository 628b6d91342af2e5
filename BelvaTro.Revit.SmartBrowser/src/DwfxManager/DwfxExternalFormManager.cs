/*
 * Starts and watches a separate viewer program, found next to the add-in assembly. It passes the
 * viewer localized captions and DWFX file paths on the command line, and finds the running viewer
 * again by its process name. Every launch builds the program path the same way: it swaps the
 * assembly file name for the viewer's, then runs the result through
 * SBGlobalConstants.ExternalProgram with a fixed key. The handle methods return either a boxed int
 * or null, so callers must check for null before unboxing. Exceptions are caught throughout, and
 * the caller gets false, null or no launch instead.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ac.Mui;
using Ac.ProgressBar;
using BelvaTro.Revit.SmartBrowser.Properties;
using BelvaTro.SmartBrowser.Models.FamilyLibrary;
using BraveNo.Utilities.StorageClasses;

namespace BelvaTro.Revit.SmartBrowser.DwfxManager
{
    /// <summary>
    /// Holds no fields, so the viewer's process name is the only link between the methods that
    /// launch it and the methods that query it.
    /// </summary>
    public class DwfxExternalFormManager
    {
        #region Methods

        /// <summary>
        /// Returns the stored flag, or false when the file can't be read, holds another type, or
        /// deserialization throws.
        /// </summary>
        public static bool GetViewerStatus()
        {
            try
            {
                // The `as` cast gives null for a wrong type, and the null check below handles that
                // case.
                var saver = BraveNo.Utilities.SerializationUtils.Serializer.DeserializeFromToolAppFolder(typeof(BooleanValue), "DWFXViewerStatus.xml",
                    Resources.ApplicationData_ProductC70,
                    Resources.ApplicationData_SubProductC70) as BooleanValue;

                if (saver != null)
                {
                    return saver.Value;
                }

            }
            catch { }
            return false;
        }

        public static void StartHiddenDwfxViewForm()
        {
            try
            {


                // The captions go out as one quoted argument joined by "+++++"; for example,
                // captions A, B, C and D become "A+++++B+++++C+++++D" inside quotes.
                string strCommand =
                    "\"" + Localization.GetString("DdwfForm") +
                    "+++++" + Localization.GetString("labelSelectDWFXFile") +
                    "+++++" + Localization.GetString("labelSelectView") +
                    "+++++" + Localization.GetString("buttonClose") + "\"";

                var c = new Process();

                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                // If the assembly's file name differs from the searched text, the path stays
                // unchanged; the value returned by ExternalProgram for this key and default is
                // what gets started.
                path = path.Replace("BelvaTro.Revit.SmartBrowser.dll", "BelvaTro.Revit.DwfxViewer.exe");
                path = SBGlobalConstants.ExternalProgram("SMARTBROWSER_DWFXVIEWER", path);

                c.StartInfo.FileName = path;
                c.StartInfo.Arguments = strCommand;
                c.StartInfo.CreateNoWindow = true;
                // Unlike the two ShowDwfxViewForm overloads, this launch uses the shell, and it
                // passes no file paths.
                c.StartInfo.UseShellExecute = true;
                c.Start();
            }
            catch
            { }
        }

        /// <summary>
        /// Sleeps once for threadSleepTime milliseconds, then checks up to 30 times with no delay
        /// between tries. WaitForInputIdle has no timeout here, so each try can block until the
        /// viewer is idle. Returns the first matching process's positive window handle, or null
        /// after 30 misses or an exception.
        /// </summary>
        public static object GetStartedProcessWithProceseCountCheckLoopHWND(int threadSleepTime)
        {
            try
            {
                int loopCounter = 30;
                System.Threading.Thread.Sleep(threadSleepTime);
                while (loopCounter > 0)
                {
                    loopCounter--;
                    var process = Process.GetProcessesByName("BelvaTro.Revit.DwfxViewer");
                    if (process.Count() > 0)
                    {
                        process[0].WaitForInputIdle();
                        if (process[0].MainWindowHandle.ToInt32() > 0)
                        {
                            return process[0].MainWindowHandle.ToInt32();
                        }

                    }
                }

            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Makes a single check that waits at most 1 ms for idle and accepts any nonzero handle,
        /// where the polling method above requires a positive one.
        /// </summary>
        public static object GetStartedProcessHWND()
        {
            try
            {
                var process = Process.GetProcessesByName("BelvaTro.Revit.DwfxViewer");
                if (process.Count() > 0)
                {
                    process[0].WaitForInputIdle(1);
                    if (process[0].MainWindowHandle.ToInt32() != 0)
                    {
                        return process[0].MainWindowHandle.ToInt32();
                    }

                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Shows the progress bar only when it is hidden, but hides it at the end whenever it is
        /// shown, even when a caller showed it first. Because the try swallows launch errors, the
        /// hide still runs.
        /// </summary>
        public static void ShowDwfxViewForm(oFamily SelectedFamily)
        {
            if (!Progress.IsShown)
            {
                Progress.Show(Localization.GetString("messageBoxCaptionPreparingContent"), true);
            }

            try
            {
                var c = new Process();

                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                path = path.Replace("BelvaTro.Revit.SmartBrowser.dll", "BelvaTro.Revit.DwfxViewer.exe");
                path = SBGlobalConstants.ExternalProgram("SMARTBROWSER_DWFXVIEWER", path);

                c.StartInfo.FileName = path;

                string strCommand =
                    "\"" + Localization.GetString("DdwfForm") +
                    "+++++" + Localization.GetString("labelSelectDWFXFile") +
                    "+++++" + Localization.GetString("labelSelectView") +
                    "+++++" + Localization.GetString("buttonClose") + "\"";

                // The main file is DWFXPath when set; otherwise it is Path plus ".dwfx" when that
                // file exists. For example, Path "C:\lib\Door.rfa" gives "C:\lib\Door.rfa.dwfx".
                // If neither applies, only the caption argument is passed.
                if (!string.IsNullOrEmpty(SelectedFamily.DWFXPath) || 
                    (string.IsNullOrEmpty(SelectedFamily.DWFXPath) && BraveNo.Utilities.InputOutputUtilities.FileExists(SelectedFamily.Path + ".dwfx")))
                {
                    if (!string.IsNullOrEmpty(SelectedFamily.DWFXPath))
                    {
                        strCommand = strCommand + " \"" + SelectedFamily.DWFXPath + "\"";
                    }
                    else
                    {
                        strCommand = strCommand + " \"" + SelectedFamily.Path + ".dwfx\"";
                    }
                }

                // Each DWFXFiles entry is added after the main file as its own quoted argument, in
                // list order, so a path listed in both places is passed twice.
                if (SelectedFamily.DWFXFiles != null && SelectedFamily.DWFXFiles.Count > 0)
                {
                    for (int i = 0; i < SelectedFamily.DWFXFiles.Count; i++)
                    {
                        strCommand = strCommand + " \"" + SelectedFamily.DWFXFiles[i] + "\"";
                    }
                }

                c.StartInfo.Arguments = strCommand;
                c.StartInfo.CreateNoWindow = true;
                c.StartInfo.UseShellExecute = false;
                c.Start();
            }
            catch { }
            if (Progress.IsShown)
            {
                Progress.Hide(true);
            }

        }

        /// <summary>
        /// Has the same progress handling and launch as the family overload, but takes one path; a
        /// null or empty path starts the viewer with captions only.
        /// </summary>
        public static void ShowDwfxViewForm(string dwfxPath)
        {
            if (!Progress.IsShown)
            {
                Progress.Show(Localization.GetString("messageBoxCaptionPreparingContent"), true);
            }

            try
            {
                var c = new Process();

                string path = System.Reflection.Assembly.GetExecutingAssembly().Location;
                path = path.Replace("BelvaTro.Revit.SmartBrowser.dll", "BelvaTro.Revit.DwfxViewer.exe");
                path = SBGlobalConstants.ExternalProgram("SMARTBROWSER_DWFXVIEWER", path);

                c.StartInfo.FileName = path;

                string strCommand =
                    "\"" + Localization.GetString("DdwfForm") +
                    "+++++" + Localization.GetString("labelSelectDWFXFile") +
                    "+++++" + Localization.GetString("labelSelectView") +
                    "+++++" + Localization.GetString("buttonClose") + "\"";

                if (!string.IsNullOrEmpty(dwfxPath))
                {
                    strCommand = strCommand + " \"" + dwfxPath + "\"";

                }

                c.StartInfo.Arguments = strCommand;
                c.StartInfo.CreateNoWindow = true;
                c.StartInfo.UseShellExecute = false;
                c.Start();
            }
            catch { }
            if (Progress.IsShown)
            {
                Progress.Hide(true);
            }

        }

        /// <summary>
        /// Looks only at the first process with the viewer's name; it counts as visible if it has
        /// not exited and has a nonzero main window handle.
        /// </summary>
        internal static bool CheckForDwfViewerProcessVisible()
        {
            try
            {
                var process = Process.GetProcessesByName("BelvaTro.Revit.DwfxViewer");
                if (process.Count() > 0 && !process[0].HasExited)
                {
                    if (process[0].MainWindowHandle.ToInt32() != 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Like the check above, but returns the handle as a boxed int when it is positive and null
        /// otherwise, including when an exception occurs.
        /// </summary>
        internal static object CheckForDwfViewerProcesVisibleAndReturnHWND()
        {
            try
            {
                var process = Process.GetProcessesByName("BelvaTro.Revit.DwfxViewer");
                if (process.Count() > 0 && !process[0].HasExited)
                {
                    int processHwnd = process[0].MainWindowHandle.ToInt32();
                    if (processHwnd > 0)
                    {
                        return processHwnd;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Reports only whether the first process with the viewer's name is still running; it
        /// ignores the window.
        /// </summary>
        internal static bool CheckForDwfViewerProcess()
        {
            try
            {
                var process = Process.GetProcessesByName("BelvaTro.Revit.DwfxViewer");

                if (process.Count() > 0 && !process[0].HasExited)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        #endregion methods
    }


}
