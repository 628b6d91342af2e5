// Stand-in for the outside programs the family browser starts and that are not shipped: the
// external browser (BelvaTro.Revit.SmartBrowserExternal.exe) and the DWFX viewer
// (BelvaTro.Revit.DwfxViewer.exe). It appends the arguments it was given, one line a start, to
// "ExternalProgram.log" beside itself, or to the file the environment variable
// EXTERNALPROGRAM_LOG names.
using System;
using System.IO;

namespace ExternalProgram
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string log = Environment.GetEnvironmentVariable("EXTERNALPROGRAM_LOG");
            if (string.IsNullOrEmpty(log))
            {
                log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExternalProgram.log");
            }
            File.AppendAllText(log, string.Join("|", args) + Environment.NewLine);
            return 0;
        }
    }
}
