using System;
using System.Diagnostics;
using System.IO;
using Ac21.T4RDock.Models;
using Ac21.T4RDock.Services.Logger;
using Prism.Events;

namespace Ac21.T4RDock.Cs.CloudPackages
{
    /// <summary>
    /// Completes an installed app from its assembly file.
    /// </summary>
    public class ReadAppFromDtx
    {
        private IEventAggregator _eventAggregator;

        public ReadAppFromDtx(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Sets the assembly location and, where the registry gave none, the file's version.
        /// </summary>
        public void ReadApp(AppModel app, string assemblyPath)
        {
            try
            {
                app.AssemblyLocation = assemblyPath;
                if (string.IsNullOrWhiteSpace(app.Version) && File.Exists(assemblyPath))
                {
                    app.Version = FileVersionInfo.GetVersionInfo(assemblyPath).FileVersion;
                }
            }
            catch (Exception ex)
            {
                LoggerInternal.WriteLine($"Reading app {app?.Name} failed.", ex);
            }
        }
    }
}
