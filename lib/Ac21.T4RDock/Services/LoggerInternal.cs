using System;
using System.IO;

namespace Ac21.T4RDock.Services.Logger
{
    public enum ErrorSeverityLevel
    {
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// Appends the dock's log lines to a file in the temp folder; logging never throws.
    /// </summary>
    public static class LoggerInternal
    {
        public static string LogFile { get; set; } = Path.Combine(Path.GetTempPath(), "DranoVio", "dock.log");

        public static void WriteLine(string message)
        {
            Write(ErrorSeverityLevel.Info, message);
        }

        public static void WriteLine(Exception ex)
        {
            Write(ErrorSeverityLevel.Error, ex?.ToString());
        }

        public static void WriteLine(Exception ex, ErrorSeverityLevel level)
        {
            Write(level, ex?.ToString());
        }

        public static void WriteLine(string message, Exception ex)
        {
            Write(ErrorSeverityLevel.Error, message + Environment.NewLine + ex);
        }

        public static void WriteLine(string message, Exception ex, int level)
        {
            Write((ErrorSeverityLevel)level, message + Environment.NewLine + ex);
        }

        private static void Write(ErrorSeverityLevel level, string text)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                File.AppendAllText(LogFile, $"{DateTime.Now:s} {level}: {text}{Environment.NewLine}");
            }
            catch
            {
            }
        }
    }
}
