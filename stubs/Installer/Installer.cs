// Stand-in for Windows Installer (msiexec), which cannot run here: takes msiexec's arguments
// (/i <package> [/qn] [/norestart] [TARGETDIR=<folder>]), "installs" by unpacking the package (a zip)
// or copying it (any other file) into the folder, and records its arguments in <folder>/installer.log.
// Without TARGETDIR msiexec installs where the package says; a stand-in package says nothing, so the
// folder is the package's own.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Installer
{
    public static class Program
    {
        /// <summary>msiexec's exit codes: success, fatal error, bad arguments.</summary>
        private const int Success = 0, FatalError = 1603, InvalidCommandLine = 1639;

        public static int Main(string[] args)
        {
            int install = Array.IndexOf(args, "/i");
            string target = args.FirstOrDefault(a => a.StartsWith("TARGETDIR=", StringComparison.OrdinalIgnoreCase))?.Substring("TARGETDIR=".Length);
            if (install < 0 || install + 1 >= args.Length)
            {
                Console.Error.WriteLine("usage: Installer.exe /i <package> [/qn] [/norestart] [TARGETDIR=<folder>]");
                return InvalidCommandLine;
            }
            string package = Path.GetFullPath(args[install + 1]);
            if (string.IsNullOrWhiteSpace(target))
                target = Path.GetDirectoryName(package);
            try
            {
                Directory.CreateDirectory(target);
                File.AppendAllText(Path.Combine(target, "installer.log"), string.Join(" ", args.Select(a => a.Contains(' ') ? "\"" + a + "\"" : a)) + Environment.NewLine);
                if (string.Equals(Path.GetExtension(package), ".zip", StringComparison.OrdinalIgnoreCase))
                {
                    using (ZipArchive archive = ZipFile.OpenRead(package))
                        foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name.Length > 0))
                        {
                            string file = Path.Combine(target, entry.FullName);
                            Directory.CreateDirectory(Path.GetDirectoryName(file));
                            entry.ExtractToFile(file, true);
                        }
                }
                else
                {
                    string copy = Path.GetFullPath(Path.Combine(target, Path.GetFileName(package)));
                    if (copy != package)
                        File.Copy(package, copy, true);
                }
                return Success;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return FatalError;
            }
        }
    }
}
