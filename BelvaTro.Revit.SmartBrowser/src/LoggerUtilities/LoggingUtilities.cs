using System;
using System.IO;
using BraveNo.Utilities.AppDomainUtils;

namespace BelvaTro.Revit.SmartBrowser.LoggerUtilities
{
    /// <summary>
    /// Appends the browser's messages to its log file in the application data folder; a failing
    /// write is ignored.
    /// </summary>
    public static class LoggingUtilities
    {
        public const string LogFileName = "SmartBrowser_LogFile.txt";

        public static void WriteToLogFile(string message)
        {
            Write(message);
        }

        /// <summary>
        /// A message about a file, with the number of families read so far.
        /// </summary>
        public static void WriteToLogFile(string message, string path, int count)
        {
            Write(message + " | " + path + " | " + count);
        }

        public static void WriteToLogFileMessage(string message, string path)
        {
            Write(message + " " + path);
        }

        /// <summary>
        /// Records a family loaded into the project (when StartUp.OnFamilyLoadWriteToLog).
        /// </summary>
        public static void WriteEntryOfLoadedFamily(string familyName)
        {
            Write(familyName.TrimEnd());
        }

        private static void Write(string text)
        {
            try
            {
                File.AppendAllText(ApplicationData.GetFileName(LogFileName, false),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch
            {
            }
        }
    }
}
